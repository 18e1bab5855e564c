/*
 * Spawns snake pickups and stones at random whole-number cells inside the rectangle between two
 * corner transforms, keeping them off the snake's body and off cells where stones were already
 * placed. Awake places the stones once, Start sets each timed item's first spawn time to its start
 * time, and each Update advances Timer and then checks every schedule. A timed item spawns once
 * Timer reaches its next spawn time, and that time then moves forward by a random interval. Speed
 * boosters and drugs also stop spawning at their caps, but their schedules keep advancing. All
 * placement goes through TheInstantiator, which also records stone cells in the blacklist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GARRETRA.MiniGame.Snake
{
    public class SpawnManager : MonoBehaviour
    {
        #region + Components +
        /// <summary>
        /// snakeMovement supplies the body segments that spawns avoid; snakeManager's IsDead flag
        /// freezes the timer.
        /// </summary>
        public SnakeMovement snakeMovement;
        public SnakeManager snakeManager;
        #endregion

        #region + Let me see +
        /// <summary>
        /// The corners bound the spawn area: x runs from UpperLeftCorner.x to BottomRightCorner.x
        /// and y from BottomRightCorner.y to UpperLeftCorner.y.
        /// </summary>
        public Transform UpperLeftCorner;
        public Transform BottomRightCorner;
        public Text timerText;
        public bool IsTimeStop = false;
        /// <summary>
        /// Timer moves toward EndTime at one unit per second of frame time, in either direction,
        /// and stops once it gets there; every spawn schedule is compared against it.
        /// </summary>
        public float Timer = 0;
        public float EndTime = 0;
        private float _minute;
        private float _seconds;
        #endregion

        #region + Food + + Vitamin + + Drug + + Stone +
        [Header("Item")]
        public GameObject SpeedBooster;
        public GameObject RegularFood;
        public GameObject SuperFood;
        public GameObject Vitamin;
        public GameObject Drugs;
        public GameObject Stone;
        [Header("Food Spawn Setting")]

        [Header("Super Food")]
        public float SF_StartTime;
        public float SF_MinTimeInterval;
        public float SF_MaxTimeInterval;
        /// <summary>
        /// Timer value at which the next super food appears; it starts at SF_StartTime and grows by
        /// a random interval after each spawn.
        /// </summary>
        private float SF_TimeTosSpawn;

        [Header("SpeedBooster")][Space(4)]
        public float SB_StartTime;
        public float SB_MinTimeInterval;
        public float SB_MaxTimeInterval;
        /// <summary>
        /// SB_Counter counts boosters spawned so far; once it reaches SB_MaxSpawned no more spawn,
        /// though the schedule still advances.
        /// </summary>
        public int SB_MaxSpawned;
        [HideInInspector] public int SB_Counter;
        private float SB_TimeTosSpawn;

        [Header("Vitamin")][Space(4)]
        public float V_StartTime;
        public float V_MinTimeInterval;
        public float V_MaxTimeInterval;
        private float V_TimeTosSpawn;

        [Header("Drug")][Space(4)]
        public float D_StartTime;
        public float D_MinTimeInterval;
        public float D_MaxTimeInterval;
        public int D_MaxSpawned;
        [HideInInspector] public int D_Counter;
        private float D_TimeTosSpawn;

        [Header("Stone")]
        public Transform S_Transform;
        /// <summary>
        /// Number of stones placed once in Awake, each parented under S_Transform.
        /// </summary>
        public int S_MaxSpawned;

        [Header("Regular Food")]
        public int RF_SpawnCount;
        #endregion

        #region + Other Variables +

        /// <summary>
        /// Rounded stone positions kept as two parallel lists, where entry i of the X list pairs
        /// with entry i of the Y list.
        /// </summary>
        private List<float> _PosXBlackListed = new List<float>();
        private List<float> _PosYBlackListed = new List<float>();
        #endregion

        #region : Built-in Methodes :
        /// <summary>
        /// Stones are placed before any food exists, so every later spawn checks them through the
        /// blacklist.
        /// </summary>
        private void Awake()
        {
            ObstacleSpawnGenerator();
        }

        /// <summary>
        /// Each timed item first spawns when Timer reaches its own start time.
        /// </summary>
        private void Start()
        {
            SF_TimeTosSpawn = SF_StartTime;
            SB_TimeTosSpawn = SB_StartTime;
            V_TimeTosSpawn = V_StartTime;
            D_TimeTosSpawn = D_StartTime;
        }

        private void Update()
        {
            #region Time Management Flow : 
            // The timer moves first, so this frame's spawn checks use the updated value.
            timeMangement();
            #endregion

            SpawnGenerator();
        }

        private void OnDestroy()
        {
            snakeMovement = null;
            snakeManager = null;
            UpperLeftCorner = null;
            BottomRightCorner = null;
            timerText = null;
            SpeedBooster = null;
            RegularFood = null;
            SuperFood = null;
            Vitamin = null;
            Drugs = null;
            Stone = null;
            S_Transform = null;
            _PosXBlackListed = null;
            _PosYBlackListed = null;
        }
        #endregion

        #region : Custom Methodes :
        private void timeMangement()
        {
            // Both flags are read on every call because the single & does not short-circuit, so
            // snakeManager must be assigned even while IsTimeStop is set.
            if (!IsTimeStop & !snakeManager.IsDead)
            {
                Timer = Mathf.MoveTowards(Timer, EndTime, Time.deltaTime * 1);
            }

            _minute = Mathf.Floor(Timer / 60);
            _seconds = Timer % 60;

            // Only the whole part is shown, so 12.7 displays as "12".
            timerText.text = (int)Timer + "";
        }

        private void SpawnGenerator()
        {
            if (RF_SpawnCount == 0)
            {
                TheInstantiator(RegularFood, transform);
                RF_SpawnCount++;
            }

            // At most one super food spawns per frame; with SF_StartTime 10 and an interval of 5
            // to 8, one spawns at 10 and the next at a random time such as 16.3.
            if (Timer >= SF_StartTime && Timer >= SF_TimeTosSpawn)
            {
                TheInstantiator(SuperFood, transform);

                SF_TimeTosSpawn += Random.Range(SF_MinTimeInterval, SF_MaxTimeInterval);
            }

            if (Timer >= SB_StartTime && Timer >= SB_TimeTosSpawn)
            {
                // A full counter only skips the spawn, so if SB_Counter is lowered again, spawning
                // resumes at the next scheduled time.
                if (SB_Counter < SB_MaxSpawned)
                {
                    TheInstantiator(SpeedBooster, transform);
                    SB_Counter++;
                }

                SB_TimeTosSpawn += Random.Range(SB_MinTimeInterval, SB_MaxTimeInterval);
            }

            if (Timer >= V_StartTime && Timer >= V_TimeTosSpawn)
            {
                TheInstantiator(Vitamin, transform);

                V_TimeTosSpawn += Random.Range(V_MinTimeInterval, V_MaxTimeInterval);
            }

            if (Timer >= D_StartTime && Timer >= D_TimeTosSpawn)
            {
                // Drugs follow the same capped rule as speed boosters, using D_Counter and
                // D_MaxSpawned.
                if (D_Counter < D_MaxSpawned)
                {
                    TheInstantiator(Drugs, transform);
                    D_Counter++;
                }

                D_TimeTosSpawn += Random.Range(D_MinTimeInterval, D_MaxTimeInterval);
            }
        }

        private void ObstacleSpawnGenerator()
        {
            // Each stone blacklists its cell as it is placed, so later stones avoid earlier ones.
            for (int i = 0; i < S_MaxSpawned; i++)
            {
                TheInstantiator(Stone, S_Transform);
            }
        }

        /// <summary>
        /// Draws random cells until one passes both the body check and the stone check, then
        /// instantiates TheItem there and parents it under SpawnTransformLocation.
        /// </summary>
        public void TheInstantiator(GameObject TheItem, Transform SpawnTransformLocation)
        {
            #region + Spawning Setting Area +
            bool isWaitingInstantiateDone = false;
            float posX;
            float posY;

            List<float> SBList_PosX = new List<float>();
            List<float> SBList_PosY = new List<float>();
            #endregion
            #region + The Snake's Body Position Added to List including their x, y +
            // Body positions are rounded once before the retry loop, so they can be compared with
            // the whole-number cells drawn below.
            foreach (Transform item in snakeMovement.BodyList)
            {
                SBList_PosX.Add(Mathf.Round(item.position.x));
                SBList_PosY.Add(Mathf.Round(item.position.y));
            }
            #endregion
            #region + Spawn Position Cross the Whole Area but will Filter the Item will be Spawned based on Snake Body Position +
            do
            {
                posX = SpawnXArea();
                posY = SpawnYArea();

                #region + snake body + foods +
                // The flag starts set and any matching body segment clears it, so the loop retries.
                isWaitingInstantiateDone = true;
                for (int i = 0; i < SBList_PosX.Count || i < SBList_PosY.Count; i++) //Will filter random postion so item wont be spawned on top of snake body
                {
                    // A cell is rejected when its x equals a segment's x and its y is within one
                    // unit of that segment's y, so a segment at (3,5) blocks (3,4), (3,5) and
                    // (3,6) but not (4,5).
                    if (posX == SBList_PosX[i] & (posY <= SBList_PosY[i] + 1 & posY >= SBList_PosY[i] - 1))
                    {
                        isWaitingInstantiateDone = false; //On the snake body, so another random position will be created
                        break;
                    }
                    else
                    {
                        isWaitingInstantiateDone = true; //Off the snake body, so the item can be created here
                    }
                }
                #endregion

                #region + black listed +
                // The blacklist is only consulted when the body check passed, and any matching
                // entry clears the flag.
                if (isWaitingInstantiateDone) //Double check against the black listed positions
                {
                    // A stone blocks only its own cell, and only when both coordinates match
                    // exactly.
                    for (int i = 0; i < _PosXBlackListed.Count || i < _PosYBlackListed.Count; i++)
                    {
                        if (posX == _PosXBlackListed[i] & posY == _PosYBlackListed[i])
                        {
                            isWaitingInstantiateDone = false; //Mean generating is still continued 
                            break;
                        }
                        else
                        {
                            isWaitingInstantiateDone = true; //Random position is not within the black listed area
                        }
                    }
                }
                #endregion
            } while (!isWaitingInstantiateDone);
            #endregion

            #region + The Very End : where the spawn will actually runs +
            float instpos_X = posX;
            float instpos_Y = posY;
            // The item takes this object's z, so all spawns share one depth.
            Vector3 SpawnLocation = new Vector3(instpos_X, instpos_Y, transform.position.z);
            GameObject instantiate = Instantiate(TheItem, SpawnLocation, Quaternion.identity);
            // SetParent keeps the world position by default, so the item stays at the chosen cell.
            instantiate.transform.SetParent(SpawnTransformLocation);

            #region + super food based on timer +
            if (instantiate.GetComponent<SelfDestroy>())
            {
                SelfDestroy selfDestroy = instantiate.GetComponent<SelfDestroy>();
                // Items that carry SelfDestroy get a reference to the SpawnManager on this object.
                selfDestroy.spawnManager = transform.GetComponent<SpawnManager>();
            }
            #endregion

            #region + Stones to Black Listed ++
            if (TheItem == Stone)
            {
                // Only stones are recorded, so food cells can be reused by later spawns.
                _PosXBlackListed.Add(Mathf.Round(posX));
                _PosYBlackListed.Add(Mathf.Round(posY));
            }
            #endregion
            #endregion
        }

        private float SpawnXArea()
        {
            float x_spacePosition = 0;

            // Random.Range on floats can return either bound, and rounding snaps the result to a
            // cell, so corner x values of -8.4 and 8.4 give cells from -8 to 8.
            x_spacePosition = Random.Range(UpperLeftCorner.position.x, BottomRightCorner.position.x);
            x_spacePosition = Mathf.Round(x_spacePosition);

            return (x_spacePosition);
        }

        private float SpawnYArea()
        {
            float y_spacePosition = 0;

            // y is drawn from the bottom corner up to the top corner, which assumes
            // UpperLeftCorner lies above BottomRightCorner.
            y_spacePosition = Random.Range(BottomRightCorner.position.y, UpperLeftCorner.position.y);
            y_spacePosition = Mathf.Round(y_spacePosition);

            return (y_spacePosition);
        }
        #endregion
    }
}
