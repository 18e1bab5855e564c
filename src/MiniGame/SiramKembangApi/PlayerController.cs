/*
 * Controls the player in the firework round. While the pointer is held, a swipe effect follows it,
 * the water effect plays and the player slides sideways under it; release stops both effects.
 * Touching a lit KembangApi by trigger puts it out with the same check and scoring as
 * WaterController. Input is read only while GameManager.Enabled is true.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramKembangApi
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private Camera _minigameCamera;
        [SerializeField] private ParticleSystem _swipeFX;
        [SerializeField] private ParticleSystem _waterFX;
        [SerializeField] private Transform _lowerLeft;
        [SerializeField] private Transform _upperRight;

        private Rigidbody2D _rb;
        private Animator _anim;
        private Collider2D _collider;
        private bool _touchHold;

        private void Start()
        {
            _rb = GetComponent<Rigidbody2D>();
            _anim = GetComponent<Animator>();
            _collider = GetComponent<Collider2D>();
            // The referenced swipe effect is replaced by a new copy, and every later call acts on
            // that copy.
            _swipeFX = Instantiate(_swipeFX);
            _swipeFX.Stop(true);
            // The collider starts disabled, and OnTriggerEnter2D can fire only while it is
            // enabled.
            _collider.enabled = false;
            _touchHold = false;
        }

        private void Update()
        {
            if (GameManager.Instance.Enabled)
                CheckInput();
            else
            {
                if (_swipeFX.isPlaying)
                    _swipeFX.Stop(true);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            var kembangApi = other.gameObject.GetComponent<KembangApi>();
            // The IsLit check keeps a firework that is already out from scoring again.
            if (kembangApi != null && kembangApi.IsLit)
            {
                kembangApi.PutOutFire();
                GameManager.Instance.AddScore();
                Debug.Log("Extinguished " + kembangApi.name);
            }
        }

        private void CheckInput()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                _touchHold = true;
                _swipeFX.Play(true);
                Vector3 mousePos = _minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 worldPosition = _minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 swipePosition = _swipeFX.transform.position;
                // The swipe effect takes the pointer's x and y but keeps its own z depth.
                mousePos.z = swipePosition.z;
                _swipeFX.transform.position = mousePos;
                if (_anim != null)
                    _anim.SetBool("Extinguish", true);
                _waterFX.Play(true);
                Vector3 newPosition = transform.position;
                // Only x follows the pointer, clamped between the _lowerLeft and _upperRight
                // markers.
                newPosition.x = Mathf.Clamp(worldPosition.x, _lowerLeft.position.x, _upperRight.position.x);
                transform.position = newPosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                _touchHold = false;
                _swipeFX.Stop(true);
                _waterFX.Stop(true);
                // Release also disables the collider again, as at start.
                _collider.enabled = false;
                if (_anim != null)
                    _anim.SetBool("Extinguish", false);
            }
        }
    }
}
