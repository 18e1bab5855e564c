/*
 * Controls one whack-a-mole hole, which can show a mole (sometimes a king), a time-up item, a
 * time-down item or a haste item. The manager's spawner calls SpawnRandom on holes whose _isActive
 * is false; this starts ObjectStay, which removes the object as a miss if it isn't clicked in
 * time. HandleClick stops that timeout, reports the outcome to the manager and starts the matching
 * exit coroutine. The exit coroutines play a Hit or Hide animation, then deactivate the object and
 * clear _isActive so the spawner can reuse the hole; _isEnabled blocks clicks and _isAnimating
 * stops a second exit from running at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.WhackAMole
{
    public class WhackAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// How long a mole stays up before it counts as missed; the other items always stay 1 s.
        /// </summary>
        [SerializeField] float _timeStay;

        [SerializeField] GameObject _mole;

        /// <summary>
        /// The mole's Image, fetched when a mole spawns and used by the mole exit coroutines to
        /// swap to the hit or miss sprite.
        /// </summary>
        Image _imageState;

        [SerializeField] GameObject _timeUp;
        [SerializeField] GameObject _timeDown;
        [SerializeField] GameObject _haste;

        [Header("Image Mole")]
        [SerializeField] Sprite _moleStay;
        [SerializeField] Sprite _moleHit;
        [SerializeField] Sprite _moleMiss;

        [Header("Image Mole King")]
        [SerializeField] Sprite _moleKingStay;
        [SerializeField] Sprite _moleKingHit;
        [SerializeField] Sprite _moleKingMiss;

        [Header("Image Gota")]
        [SerializeField] Sprite _gotaStay;
        [SerializeField] Sprite _gotaHit;
        [SerializeField] Sprite _gotaMiss;

        GameObject _onHitParticle;

        /// <summary>
        /// Guards the exit coroutines so only one exit sequence runs at a time.
        /// </summary>
        bool _isAnimating;
        /// <summary>
        /// While false, HandleClick ignores input, including during exit animations.
        /// </summary>
        bool _isEnabled = true;
        bool _isKing;

        /// <summary>
        /// Read by the manager's spawner to skip busy holes; true from spawn until the exit
        /// sequence finishes.
        /// </summary>
        public bool _isActive;

        void Start()
        {
            _onHitParticle = GameManager.Instance.OnHitParticle;
        }

        void OnDestroy()
        {
            _mole = null;
            _imageState = null;
            _timeUp = null;
            _timeDown = null;
            _haste = null;
            _moleStay = null;
            _moleHit = null;
            _moleMiss = null;
            _moleKingStay = null;
            _moleKingHit = null;
            _moleKingMiss = null;
            _gotaStay = null;
            _gotaHit = null;
            _gotaMiss = null;
            _onHitParticle = null;
        }

        IEnumerator MoleExitHit()
        {
            // Clicks are blocked even when another exit is already animating and this one does
            // nothing.
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;

                StopCoroutine(MoleExitMiss());
                StopCoroutine(ObjectStay());

                if (_isKing)
                {
                    _imageState.sprite = _moleKingHit;
                    _isKing = false;
                }
                else
                    _imageState.sprite = _moleHit;
                _mole.GetComponent<Animator>().SetTrigger("Hide");

                yield return new WaitForSeconds(.5f);

                _mole.SetActive(false);

                // The hole remains marked active for 2 more seconds after the mole disappears, a
                // cooldown before it can spawn again.
                yield return new WaitForSeconds(2f);

                _isActive = false;
                _isEnabled = true;
                yield return null;
                _isAnimating = false;
            }
        }

        IEnumerator MoleExitMiss()
        {
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;

                StopCoroutine(MoleExitHit());

                if (_isKing)
                {
                    _imageState.sprite = _moleKingMiss;
                    _isKing = false;
                }
                else
                    _imageState.sprite = _moleMiss;

                _mole.GetComponent<Animator>().SetTrigger("Hide");

                yield return new WaitForSeconds(.5f);

                _mole.SetActive(false);

                // A mole that escapes breaks the combo and plays the miss sound, without a score
                // penalty.
                GameManager.Instance.ResetCombo();

                yield return new WaitForSeconds(2f);

                _isActive = false;
                _isEnabled = true;
                _isAnimating = false;


                yield return null;
            }
            
        }

        IEnumerator GotaExitHit()
        {
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;

                _timeDown.GetComponent<Image>().sprite = _gotaHit;
                _timeDown.GetComponent<Animator>().SetTrigger("Hide");

                yield return new WaitForSeconds(.5f);

                // Unlike mole exits, an item frees its hole right after its 0.5 s hide animation.
                _isActive = false;
                _isEnabled = true;
                _isAnimating = false;

                _timeDown.SetActive(false);

                yield return new WaitForSeconds(.5f);
                // The default sprite is restored after hiding so the next time-down spawn starts
                // with it.
                _timeDown.GetComponent<Image>().sprite = _gotaStay;
            }
        }

        IEnumerator GotaExitMiss()
        {
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;

                _timeDown.GetComponent<Image>().sprite = _gotaMiss;
                _timeDown.GetComponent<Animator>().SetTrigger("Hide");

                yield return new WaitForSeconds(.5f);

                _isActive = false;
                _isEnabled = true;
                _isAnimating = false;

                _timeDown.SetActive(false);

                yield return null;
            }
        }

        IEnumerator ItemExitHit(GameObject item)
        {
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;

                item.GetComponent<Animator>().SetTrigger("Hit");

                yield return new WaitForSeconds(.5f);

                _isActive = false;
                _isEnabled = true;
                _isAnimating = false;
                item.SetActive(false);

                yield return null;
            }
        }

        IEnumerator ItemExitMiss(GameObject item)
        {
            _isEnabled = false;
            if (!_isAnimating)
            {
                _isAnimating = true;
                item.GetComponent<Animator>().SetTrigger("Hide");

                yield return new WaitForSeconds(.5f);

                _isActive = false;
                _isEnabled = true;
                _isAnimating = false;

                item.SetActive(false);

                yield return null;
            }
        }

        IEnumerator ObjectStay()
        {
            // The branch depends on which object SpawnRandom activated; a mole still visible after
            // _timeStay counts as a miss.
            if (_mole.activeInHierarchy)
            {
                yield return new WaitForSeconds(_timeStay);

                if (_mole.activeInHierarchy)
                    yield return StartCoroutine(MoleExitMiss());

            }
            else
            {
                yield return new WaitForSeconds(1f);

                if (_timeUp.activeInHierarchy)
                {
                    yield return StartCoroutine(ItemExitMiss(_timeUp));
                }
                else if (_timeDown.activeInHierarchy)
                {
                    yield return StartCoroutine(GotaExitMiss());
                    // Restores the time-down item's default sprite after its miss exit.
                    _timeDown.GetComponent<Image>().sprite = _gotaStay;
                }
                else if (_haste.activeInHierarchy)
                {
                    yield return StartCoroutine(ItemExitMiss(_haste));
                }
            }
            yield return null;
        }

        public void SpawnRandom()
        {
            if (GameManager.Instance.Enabled == true)
            {
                if (!_isActive)
                {
                    // Draws 0–15: 0 is a king mole (1/16), 1–11 a normal mole (11/16), 12 time-up
                    // (1/16), 13–14 time-down (2/16) and 15 haste (1/16).
                    int rand = Random.Range(0, 16);
                    if (rand <= 11)
                    {
                        _mole.SetActive(true);
                        _imageState = _mole.GetComponent<Image>();
                        if (rand == 0)
                        {
                            _isKing = true;
                            _imageState.sprite = _moleKingStay;
                        }
                        else
                        {
                            _imageState.sprite = _moleStay;
                        }
                    }

                    else if (rand == 12)
                        _timeUp.SetActive(true);
                    else if (rand <= 14)
                        _timeDown.SetActive(true);
                    else
                        _haste.SetActive(true);

                    // Starts the timeout that turns an unclicked object into a miss.
                    StartCoroutine(ObjectStay());

                    _isActive = true;
                }
            }
        }

        public void HandleClick()
        {
            if (_isEnabled)
            {
                if (_isActive)
                {
                    // Cancels the pending ObjectStay timeout so a clicked object isn't also
                    // treated as missed.
                    StopAllCoroutines();

                    if (_mole.activeInHierarchy)
                    {
                        Instantiate(_onHitParticle, _mole.transform.position,Quaternion.identity);
                        if (_isKing)
                        {
                            GameManager.Instance.HitMole(true);
                        }
                        else
                        {
                            GameManager.Instance.HitMole(false);
                        }
                        StartCoroutine(MoleExitHit());
                    }
                    else if (_timeUp.activeInHierarchy)
                    {
                        GameManager.Instance.TimeUp();
                        Debug.Log("Time Up");
                        StartCoroutine(ItemExitHit(_timeUp));
                    }
                    else if (_timeDown.activeInHierarchy)
                    {
                        Debug.Log("Time Down");
                        GameManager.Instance.TimeDown();
                        StartCoroutine(GotaExitHit());
                    }
                    else if (_haste.activeInHierarchy)
                    {
                        Debug.Log("Haste");
                        GameManager.Instance.Haste();
                        StartCoroutine(ItemExitHit(_haste));
                    }
                }
                else
                {
                    // Clicking an empty hole is penalised through the manager's Miss.
                    GameManager.Instance.Miss();
                    Debug.Log("Miss");
                }
            }
        }
    }
}
