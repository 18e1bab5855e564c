/*
 * Plays skill effects when a Spine animation fires a "freeze" event. The event names bones, and
 * the skill is chosen by the current animation's name. The skeleton is frozen while the effect's
 * first animation clip plays, then restored in Update. OnEvent finds the skill and positions its
 * effect, Freeze stops the skeleton and starts the countdown, and ShowEffect and EffectDone lift
 * the camera and character by _additionalPos and later put them back. These methods share the
 * active skill index, the effect's Animator and the saved time scale, so they must run in that
 * order.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class GotaSkill : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation _skeleton = default;
        [SerializeField] private Skill[] _skills = default;
        [SerializeField] private Vector3 _additionalPos = new Vector3(0, 10f, 0);
        /// <summary>
        /// Index into _skills of the skill whose effect is playing; -1 means no match, and then
        /// ShowEffect and EffectDone do nothing.
        /// </summary>
        private int _activeSkillIndex = -1;
        private bool _freeze = false;
        private Animator _anim;
        /// <summary>
        /// Skeleton time scale from before the first freeze, restored when the countdown ends.
        /// </summary>
        private float _lastTimeScale = default;
        private float _freezeDuration = default;
        private Vector3 _cameraPos;
        private Vector3 _myLastPos;
        const string _freezeKey = "freeze";
        private GameObject _environment = null;

        private void Awake()
        {
            _environment = GameObject.Find("Environment");
        }

        private void Start()
        {
            // Subscribes in Start, after Awake on every object has run, so the skeleton's
            // animation state is set up first.
            _skeleton.state.Event += OnEvent;
        }

        private void Update()
        {
            if (!_freeze) return;

            // Counts down in scaled time, so a zero Time.timeScale also pauses the freeze.
            _freezeDuration -= Time.deltaTime;

            if (_freezeDuration <= 0f)
            {
                _freeze = false;
                // Restores the speed saved by the first Freeze, then hides the effect and undoes
                // the lift.
                _skeleton.timeScale = _lastTimeScale;
                _anim.gameObject.SetActive(false);
                EffectDone();
            }
        }

        private void OnDestroy()
        {
            _skeleton = null;
            _skills = null;
            _anim = null;
        }

        /// <summary>
        /// Linear search by exact animation name; returns the first match or -1.
        /// </summary>
        int GetSkillIndex(string animationName)
        {
            for (int i = 0; i < _skills.Length; i++)
            {
                if (_skills[i].AnimationName == animationName)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Handles Spine events. Only events whose data name is "freeze" are used, and their string
        /// value is a ';'-separated list of bone names, each handled in turn.
        /// </summary>
        private void OnEvent(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.Name == _freezeKey)
            {
                Debug.Log(e.stringValue);
                var boneNames = e.stringValue.Split(';');
                foreach (var boneName in boneNames)
                {
                    var bone = _skeleton.Skeleton.FindBone(boneName);
                    // An unknown bone stops the whole event, so bones later in the list are
                    // skipped too.
                    if (bone == null)
                    {
                        Debug.LogErrorFormat("Bone {0} not found", e.stringValue);
                        return;
                    }

                    // Converts the bone's skeleton-space position to world space, with a small
                    // negative z.
                    var effectPos = _skeleton.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, -0.001f));
                    
                    _activeSkillIndex = GetSkillIndex(trackEntry.Animation.Name);
                    if (_activeSkillIndex != -1)
                    {
                        var activeSkill = _skills[_activeSkillIndex];
                        // Creates the effect once per skill, parented under this object and
                        // hidden. Later events reuse the instance.
                        if (activeSkill.Effect == null)
                        {
                            var effect = Instantiate(activeSkill.Prefab);
                            // Keeps the prefab's own local scale, because reparenting alone would
                            // not keep it as a local value.
                            var scale = effect.transform.localScale;
                            effect.transform.parent = transform;
                            effect.transform.localPosition = Vector3.zero;
                            effect.transform.localScale = scale;
                            effect.gameObject.SetActive(false);

                            activeSkill.Effect = effect;
                        }

                        _anim = activeSkill.Effect.GetComponent<Animator>();
                        _anim.transform.position = effectPos;
                        Freeze();
                    }
                }
            }
        }

        private void Freeze()
        {
            // A repeat freeze while one is running resets the duration but keeps the first saved
            // time scale. Otherwise it would save 0 and the skeleton would stay frozen after the
            // countdown.
            var wasFrozen = _freeze;
            _freeze = true;
            if (!wasFrozen) _lastTimeScale = _skeleton.timeScale;
            _skeleton.timeScale = 0f;
            // The freeze lasts as long as the first clip on the effect's Animator controller.
            _freezeDuration = _anim.runtimeAnimatorController.animationClips[0].length;
            _anim.gameObject.SetActive(true);
            if (!wasFrozen) ShowEffect();
        }

        /// <summary>
        /// Runs once per freeze. Skills 0 and 1 disable camera following and character control and
        /// move both up by _additionalPos. Skill 1 also switches world mode. With the default (0,
        /// 10, 0), both move up 10 units.
        /// </summary>
        void ShowEffect()
        {
            switch (_activeSkillIndex)
            {
                case 0:
                    Singleton<CameraController>.Instance.enabled = false;
                    Singleton<CameraController>.Instance.transform.position += _additionalPos;
                    transform.position += _additionalPos;
                    GetComponent<SpineCharacterController>().enabled = false;
                    break;
                case 1:
                    Singleton<CameraController>.Instance.enabled = false;
                    Singleton<CameraController>.Instance.transform.position += _additionalPos;
                    transform.position += _additionalPos;
                    GetComponent<SpineCharacterController>().enabled = false;
                    Singleton<GameManager>.Instance.ChangeWorldMode();
                    break;
            }
        }

        /// <summary>
        /// Undoes the ShowEffect shift by the same offset and re-enables control and the camera.
        /// Skill 1's world mode change is not undone here.
        /// </summary>
        void EffectDone()
        {
            switch (_activeSkillIndex)
            {
                case 0:
                    Singleton<CameraController>.Instance.transform.position -= _additionalPos;
                    transform.position -= _additionalPos;
                    GetComponent<SpineCharacterController>().enabled = true;
                    Singleton<CameraController>.Instance.enabled = true;
                    break;
                case 1:
                    Singleton<CameraController>.Instance.transform.position -= _additionalPos;
                    transform.position -= _additionalPos;
                    GetComponent<SpineCharacterController>().enabled = true;
                    Singleton<CameraController>.Instance.enabled = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Links a Spine animation name to an effect prefab. It also caches the instance created from
    /// that prefab in Effect.
    /// </summary>
    [System.Serializable]
    public class Skill
    {
        [SpineAnimation("_skeleton"), SerializeField] private string _animationName = default;
        [SerializeField] private GameObject _prefab = default;
        [SerializeField] private GameObject _effect = default;

        public string AnimationName { get { return _animationName; } set { _animationName = value; } }
        public GameObject Prefab { get { return _prefab; } set { _prefab = value; } }
        public GameObject Effect { get { return _effect; } set { _effect = value; } }
    }
}
