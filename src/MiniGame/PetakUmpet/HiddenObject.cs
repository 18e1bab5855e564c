using System.Collections;
using UnityEngine;

namespace GARRETRA.MiniGame.PetakUmpet
{
    public class HiddenObject : MonoBehaviour
    {
        #region PRIVATE FIELDS

        private bool _hadFound;
        private bool _startShowing;
        /// <summary>
        /// The emerge distance grows linearly over 3 s. After 1.5 s the object sits 0.5 local units
        /// along its direction.
        /// </summary>
        private float _showDuration = 3.0f;
        private float _timeRemaining;
        private float _movement;
        private int _direction;

        #endregion

        #region PUBLIC FIELDS

        public bool HadFound
        {
            get
            {
                return _hadFound;
            }
        }

        /// <summary>
        /// Set every frame by the owning SpawnPoint. The values 0 to 3 mean up, right, down and
        /// left.
        /// </summary>
        public int Direction
        {
            set
            {
                _direction = value;
            }
        }

        #endregion

        #region UNITY METHODS

        // Initialization
        private void Awake()
        {
            _hadFound = false;
            _startShowing = false;
        }

        private void Update()
        {
            // The object freezes while the game is paused or finished, so its emerge progress is
            // kept.
            if (GameManager.Instance.Enabled)
            {
                if (!_hadFound)
                {
                    // Handling hidden object moving out from spawn point
                    if (_startShowing)
                    {
                        _timeRemaining += Time.deltaTime;
                        _movement = _timeRemaining / _showDuration;

                        switch (_direction)
                        {
                            case 0:
                                transform.localPosition = Vector2.up * _movement;
                                break;
                            case 1:
                                transform.localPosition = Vector2.right * _movement;
                                break;
                            case 2:
                                transform.localPosition = Vector2.down * _movement;
                                break;
                            case 3:
                                transform.localPosition = Vector2.left * _movement;
                                break;
                        }

                        // When the show ends, the spawn lock is released. On the next frame the
                        // else branch hides the object.
                        if (_timeRemaining >= _showDuration)
                        {
                            _startShowing = false;
                            _timeRemaining = 0;
                            GameManager.Instance.LockSpawn(false);
                        }
                    }                    
                    // Handling hidden object out of spawn point
                    else
                    {
                        gameObject.SetActive(false);
                        // Apakah harus mengubah posisi ke home position juga? (Tidak perlu karena di set active sebagai false, dan pada saat kembali muncul, otomatis posisinya akan benar)
                    }
                }
                else
                {
                    // A found object is kept active until the Hide coroutine switches it off.
                    gameObject.SetActive(true);
                    // Apakah harus mengubah posisi dan sorting? (Tidak perlu, hanya harus showing saja karena pada sat muncul sorting otomatis benar juga)
                }
            }
        }

        #endregion

        #region PUBLIC METHODS

        // IN ASSOCIATION WITH TOUCH INPUT
        public void FoundThis()
        {
            // Mengatur supaya sprite yang ditemukan merupakan yang paling muda
            _hadFound = true;
            int sortOrder = GetComponent<SpriteRenderer>().sortingOrder;
            // Raising the order by 2 brings the found sprite in front of its spawn point so the
            // player can see it.
            GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 2; // Masing-masing item memiliki sorting order +2
            // *Catatan: jadi background paling bawah dengan +0 di spawnpoint, untuk lukisan dan spawnpoint di atasnya background +2, item hidden object +4 lukisan valuenya masih +2

            GameManager.Instance.LockSpawn(false);

            // The object stays visible for 1.5 s after being found, then deactivates.
            StartCoroutine(Hide(1.5f));
        }

        public void StartHide()
        {
            // Locks spawning until this object finishes showing or is found. That way only one
            // object emerges at a time.
            _startShowing = true;
            gameObject.SetActive(true);
            GameManager.Instance.LockSpawn(true);
        }

        public void SetSortingOrder(int sortOrder)
        {
            GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        }
        #endregion

        #region PRIVATE METHODS

        private IEnumerator Hide(float seconds)
        {            
            yield return new WaitForSeconds(seconds);
            gameObject.SetActive(false);
        }
        #endregion
    }
}
