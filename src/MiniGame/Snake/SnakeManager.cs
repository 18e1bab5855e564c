/*
 * Applies what the snake head touches: hazards end the round, food adds score and body length, and
 * speed boosters and drugs start timed effects. Contacts in the first 0.8 seconds after Start are
 * ignored. Each frame, SpeedManagement and DrugsManagement count their timers down, write the
 * results into SnakeMovement and SkillEffect, and IsDead is copied to SnakeMovement. Eaten items
 * go to FoodHap.LetsEat, and some item types also lower a SpawnManager counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    public class SnakeManager : MonoBehaviour
    {
        public SnakeMovement snakeMovement;
        public GameManager gameManager;
        public SpawnManager spawnManager;
        public SkillEffect skillEffect;

        /// <summary>
        /// A local running total, kept alongside the score in GameManager's scoring system.
        /// </summary>
        public int CurrentScore;

        public bool IsDead;

        /// <summary>
        /// Stays false until TriggerStarter has waited 0.8 seconds, and until then every trigger is
        /// ignored.
        /// </summary>
        bool _IsTriggerOn;

        [Header("Speed Booster")]
        [Header("Item Effect")]
        public int SpeedPoints;                        //Point that you earn when collecting "SpeedBooster Items"
        public float SpeedPointsEnhancer;              //Point Enhancer that will give the players more spead of the snake
        public float MaxSpeedEffectiveness;            //The time of Speed Effectiveness
        float _speedEffectiveness;                     //The time that left for Speed Effectiveness
        /// <summary>
        /// Boosters stacked in the current speed window; 0 to 3 after each clamp.
        /// </summary>
        int _SpeedBoosterCounter;

        [Header("Regular Food")]

        public int RegularPoints;                      //Points that you get when take "Regular Food Items"
        public int RegularGrowthPoints;                //The snake body increase if players collected this items

        [Header("Super Food")]
        public int SuperPoints;                        //Point that you got for Super Food
        public int SuperGrowthPoints;                  //Increase players snake body

        [Header("Vitamin")]
        public int VitaminPoints;                      //Points that you get when take "Vitamin Items"
        public int GrowthVitaminPoint;                 //The snake body increase faster when take the vitamin

        [Header("Drug")]
        public int DrugPoints;                         //Points that you get when take "Drugs Items"
        public float MaxDrugsEffectiveness;            //The max time of items effectivity
        float _DrugEffectiveness;                      //The time that left for Drug Effectivity

        [SerializeField]
        [Header("Audio")]
        AudioDetail _LeafSoundCLip;
        [SerializeField]
        AudioDetail _AppleSoundCLip;
        [SerializeField]
        AudioDetail _ChiliSoundCLip;
        [SerializeField]
        AudioDetail _MushroomSoundCLip;
        [SerializeField]
        AudioDetail _VitaminSoundCLip;
        [SerializeField]
        AudioDetail _HitSoundCLip;


        void Start()
        {
            // SnakeMovement is taken from this object, replacing any inspector value.
            snakeMovement = gameObject.GetComponent<SnakeMovement>();
            _IsTriggerOn = false;
            StartCoroutine(TriggerStarter());
        }

        void Update()
        {
            SpeedManagement();
            DrugsManagement();
            // IsDead is pushed to SnakeMovement after both timers run each frame.
            snakeMovement.IsDead = IsDead;
        }

        private void OnDestroy()
        {
            snakeMovement = null;
            gameManager = null;
            spawnManager = null;
            skillEffect = null;
            _LeafSoundCLip = null;
            _AppleSoundCLip = null;
            _ChiliSoundCLip = null;
            _MushroomSoundCLip = null;
            _VitaminSoundCLip = null;
            _HitSoundCLip = null;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_IsTriggerOn == false)
            {
                return;
            }

            string trigger = string.Empty;

            // Objects without PrefabName are ignored.
            if (other.GetComponent<PrefabName>())
            {
                trigger = other.GetComponent<PrefabName>().ObjectName;
                switch (trigger)
                {
                    // Hitting the snake's own body or an obstacle ends the round at once.
                    case "bodypart":
                        gameManager.PlaySFX(_HitSoundCLip);
                        IsDead = true;
                        gameManager.ShowTheResult();
                        break;
                    case "obs":
                        gameManager.PlaySFX(_HitSoundCLip);
                        IsDead = true;
                        gameManager.ShowTheResult();
                        break;
                    case "speedbooster":
                        CurrentScore += SpeedPoints;
                        gameManager.AddTheScore(SpeedPoints);
                        // Each booster refills the timer to its full maximum and adds one stack.
                        _speedEffectiveness = MaxSpeedEffectiveness;
                        _SpeedBoosterCounter++;
                        spawnManager.SB_Counter--;
                        gameManager.PlaySFX(_ChiliSoundCLip);
                        // Each eaten item goes through FoodHap.LetsEat, which disables its
                        // collider so it cannot trigger twice, so these objects must carry
                        // FoodHap.
                        other.GetComponent<FoodHap>().LetsEat();
                        break;
                    case "regularfood":
                        CurrentScore += RegularPoints;
                        gameManager.AddTheScore(RegularPoints);
                        snakeMovement.BodyLength += RegularGrowthPoints;
                        // Regular food lowers RF_SpawnCount; superfood and vitamin lower no
                        // counter.
                        spawnManager.RF_SpawnCount--;
                        gameManager.PlaySFX(_LeafSoundCLip);
                        other.GetComponent<FoodHap>().LetsEat();
                        break;
                    case "superfood":
                        CurrentScore += SuperPoints;
                        gameManager.AddTheScore(SuperPoints);
                        snakeMovement.BodyLength += SuperGrowthPoints;
                        gameManager.PlaySFX(_AppleSoundCLip);
                        other.GetComponent<FoodHap>().LetsEat();
                        break;
                    case "vitamin":
                        CurrentScore += VitaminPoints;
                        gameManager.AddTheScore(VitaminPoints);
                        snakeMovement.BodyLength += GrowthVitaminPoint;
                        gameManager.PlaySFX(_VitaminSoundCLip);
                        other.GetComponent<FoodHap>().LetsEat();
                        break;
                    case "drug":
                        CurrentScore += DrugPoints;
                        gameManager.AddTheScore(DrugPoints);
                        _DrugEffectiveness = MaxDrugsEffectiveness;
                        spawnManager.D_Counter--;
                        gameManager.PlaySFX(_MushroomSoundCLip);
                        other.GetComponent<FoodHap>().LetsEat();
                        break;
                    default:
                        break;
                }
            }
        }

        void SpeedManagement()
        {
            // Values go to SkillEffect before this frame's clamp and countdown, so the display
            // shows the previous state.
            skillEffect.CurrentHotLevel = _SpeedBoosterCounter;
            skillEffect.HotEffectiveness = _speedEffectiveness;
            skillEffect.MaxHotEffectiveness = MaxSpeedEffectiveness;

            // The clamp caps stacking at 3.
            _SpeedBoosterCounter = Mathf.Clamp(_SpeedBoosterCounter, 0, 3);
            _speedEffectiveness = Mathf.MoveTowards(_speedEffectiveness, 0f, 1 * Time.deltaTime);
            // When the window runs out, speed returns to NormalSpeed and the stack resets, so
            // stacks build only from boosters eaten while an earlier one is still active.
            if (_speedEffectiveness == 0)
            {
                snakeMovement.IsHot = false;
                snakeMovement.CurrentSpeed = snakeMovement.NormalSpeed;
                _SpeedBoosterCounter = 0;
            }
            else
            {
                snakeMovement.IsHot = true;
                // Speed grows linearly with stacks: NormalSpeed 5, SpeedPointsEnhancer 1.5 and 2
                // stacks give 8. While dead, the assignment inside the conditional makes the
                // result 0 either way.
                snakeMovement.CurrentSpeed = IsDead == false ? snakeMovement.NormalSpeed + (SpeedPointsEnhancer * _SpeedBoosterCounter) : snakeMovement.CurrentSpeed = 0;
            }
        }

        void DrugsManagement()
        {
            skillEffect.DrugEffectiveness = _DrugEffectiveness;
            skillEffect.MaxDrugEffectiveness = MaxDrugsEffectiveness;

            // Same one-per-second countdown; MoveTowards stops exactly at 0, which the equality
            // check below relies on.
            _DrugEffectiveness = Mathf.MoveTowards(_DrugEffectiveness, 0f, 1 * Time.deltaTime);

            // Controls stay confused while any drug time remains.
            if (_DrugEffectiveness == 0f)
            {
                snakeMovement.IsConfusing = false;
            }
            else snakeMovement.IsConfusing = true;
        }

        IEnumerator TriggerStarter()
        {
            yield return new WaitForSeconds(0.8f);
            _IsTriggerOn = true;
        }
    }
}
