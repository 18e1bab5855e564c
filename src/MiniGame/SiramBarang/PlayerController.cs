/*
 * Moves the player sideways while the mouse button or a touch is held, and plays a water particle
 * effect during the hold. Each frame, Update checks the GameManager's Enabled flag: when it is
 * true, CheckInput follows the pointer; otherwise the water effect is stopped.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramBarang
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private Camera _minigameCamera;
        [SerializeField] private ParticleSystem _waterFX;
        [SerializeField] private Transform _lowerLeft;
        [SerializeField] private Transform _upperRight;
        private const string WATER = "Water";

        private Rigidbody2D _rb;
        private Animator _anim;
        private bool _touchHold;

        private void Start()
        {
            // The Animator is optional and may be null here, so each later use of it is guarded.
            _rb = GetComponent<Rigidbody2D>();
            _anim = GetComponent<Animator>();
            _touchHold = false;
        }

        private void Update()
        {
            if (GameManager.Instance.Enabled)
                CheckInput();
            else
                _waterFX.Stop(true);
        }

        private void OnDestroy()
        {
            _minigameCamera = null;
            _waterFX = null;
            _lowerLeft = null;
            _upperRight = null;
            _rb = null;
            _anim = null;
        }

        private void CheckInput()
        {
            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
            {
                _touchHold = true;
                // ScreenToWorldPoint turns the pointer into world space; only its x is used below.
                Vector3 mousePos = _minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                if (_anim != null)
                    _anim.SetBool(WATER, _touchHold);
                _waterFX.Play(true);
                Vector3 newPosition = transform.position;
                // Only x follows the pointer, clamped between the two marker transforms, while y
                // and z stay put. For example, markers at x = -3 and 3 with the pointer at x = 5
                // give x = 3.
                newPosition.x = Mathf.Clamp(mousePos.x, _lowerLeft.position.x, _upperRight.position.x);
                transform.position = newPosition;
            }
            // Release stops the spray and clears the Animator bool; the hold branch above turns
            // both on again at the next press.
            if (Input.GetMouseButtonUp(0))
            {
                _touchHold = false;
                _waterFX.Stop(true);
                if (_anim != null)
                    _anim.SetBool(WATER, _touchHold);
            }
        }
    }
}
