/*
 * Points an on-screen marker at the nearest active object that carries the configured tag. Each
 * Update rescans the tagged objects and picks the one closest to this object as the target. Each
 * FixedUpdate recomputes the padded camera bounds, then either places the marker or, once the
 * target is gone, deactivates it and rescans. Inside the camera view the marker sits above the
 * target with its animation playing; outside it, the marker is pinned to a padded screen edge and
 * rotated by direction. The marker's sprite stays hidden until ShowTracker is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.AntarBarang
{
    public class Tracker : MonoBehaviour
    {
        [SerializeField]
        private GameObject _trackerObject;
        [SerializeField]
        private string _targetTag = "Score Object";

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes
        /// and after it is destroyed.
        /// </summary>
        private static Tracker _instance;
        private GameObject[] _targets;
        private GameObject _target;
        private GameObject _tracker;
        private List<Transform> _targetLocations;
        private Vector3 _player;
        private Vector3 _lowerLeft;
        private Vector3 _upperRight;
        private bool _isAllSet;

        /// <summary>
        /// Reset to float.MaxValue before each nearest search, so any finite distance beats it on
        /// the first comparison.
        /// </summary>
        private float _nearestDist = float.MaxValue;
        private int _chosenIndex = -1;
        private float _trackerX, _trackerY;

		/// <summary>
		/// Singleton instance
		/// </summary>
		public static Tracker Instance
		{
			get { return _instance; }
		}

        #region UNITY CALLBACK

        void Awake()
        {
            _instance = this;
            // The marker is created as a separate root object rather than a child, so its position
            // is always set in world space.
            _tracker = Instantiate(_trackerObject);
            _tracker.SetActive (false);
            _tracker.name = "Home tracker";
            // Disabling the SpriteRenderer keeps the marker invisible even while SetActive turns
            // the object on; only ShowTracker makes it visible again.
            HideTracker ();
        }

        void Start()
        {
            _targetLocations = new List<Transform>();
        }

        void FixedUpdate()
        {
            UpdateBoundaries ();
            // Unity's null check is also true once the target object has been destroyed, so a
            // collected target falls into the else branch on the next step.
            if (_target != null)
            {
                SetTracker (_target);
            }
            else
            {
                _tracker.SetActive (false);
                _chosenIndex = -1;
                _nearestDist = float.MaxValue;
                // Rescanning at once lets a new nearest target be chosen in the same physics step
                // in which the old one vanished.
                UpdateTargets ();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!_isAllSet)
            {
                // On the first frame the targets are collected and their names are logged once;
                // the unconditional call below then runs every frame, including this one.
                UpdateTargets ();
                foreach (Transform t in _targetLocations)
                {
                    Debug.Log (t.gameObject.name);
                }
                _isAllSet = true;
            }
            UpdateTargets ();
        }

		void OnDestroy()
		{
			_trackerObject = null;
			_instance = null;
			_targets = null;
			_target = null;
			_tracker = null;
			_targetLocations = null;
		}

        #endregion

        private void FindNearestGoal(Vector3 from)
        {
           // _chosenIndex is not reset here; with a non-empty list the first finite distance
           // overwrites it, so it points into the current list.
           _nearestDist = float.MaxValue;
            if (_targetLocations.Count > 0)
            {
                for (int i = 0; i < _targetLocations.Count; i++)
                {
                    float distance = Vector3.Distance (from, _targetLocations[i].position);
                    if (distance < _nearestDist)
                    {
                        _nearestDist = distance;
                        _chosenIndex = i;
                    }
                }
                // With no active targets this block is skipped and _target keeps its previous
                // value.
                _target = _targetLocations[_chosenIndex].gameObject;
                _tracker.SetActive (true);
            }
        }

        private void UpdateBoundaries()
        {
            // The padding pulls the bounds inward by 1.5 units on the left, right and bottom and
            // by 2 units at the top. For a view spanning x -10..10 and y -5..5, the marker is
            // clamped to x -8.5..8.5 and y -3.5..3.
            _lowerLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, 0f)) + new Vector3 (1.5f, 1.5f, 0f);
            _upperRight = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, 0f)) - new Vector3 (1.5f, 2f, 0f);
        }

        private void SetTracker(GameObject toward)
        {
            if (!_tracker.activeInHierarchy)
            {
                _tracker.SetActive (true);
            }

            if (IsWithinViewport (toward.transform.position))
            {
                _tracker.GetComponent<Animator>().enabled = true;
                // A visible target gets an upright marker placed 1.9 units above it, with its
                // animation playing.
                _tracker.transform.up = Vector2.up;
                _tracker.transform.position = toward.transform.position + new Vector3 (0f, 1.9f, 0f);

                return;
            }

            _tracker.GetComponent<Animator>().enabled = false;
            // Off screen, the animation is stopped and the marker's up axis is set to the unit
            // direction pointing from the target back to this object.
            _tracker.transform.up = -(toward.transform.position - transform.position).normalized;
            // Each axis is clamped separately, which pins the marker to the nearest point of the
            // padded rectangle. In the example view, a target at (20, 0) puts the marker at (8.5,
            // 0). The new position has a z of 0.
            _trackerX = Mathf.Clamp (toward.transform.position.x, _lowerLeft.x, _upperRight.x);
            _trackerY = Mathf.Clamp (toward.transform.position.y, _lowerLeft.y, _upperRight.y);

            _tracker.transform.position = new Vector3 (_trackerX, _trackerY);
        }

        /// <summary>
        /// Collects the active targets and picks the nearest one
        /// </summary>
        public void UpdateTargets()
        {
            _player = transform.position;
            _targetLocations.Clear ();
            _targets = GameObject.FindGameObjectsWithTag (_targetTag);
            for (int i = 0; i < _targets.Length; i++)
            {
                // Only objects active in the hierarchy are kept as candidates.
                if (_targets[i].activeInHierarchy)
                {
                    _targetLocations.Add (_targets[i].transform);
                }
            }

            FindNearestGoal (_player);
        }
        public void ShowTracker()
        {
            _tracker.GetComponent<SpriteRenderer>().enabled = true;
        }
        public void HideTracker()
        {
            _tracker.GetComponent<SpriteRenderer>().enabled = false;
        }

        private bool IsWithinViewport (Vector3 pos)
        {
            // The check uses the unpadded view corners and strict comparisons, so a target exactly
            // on an edge counts as off screen. Only x and y are compared.
            Vector3 vLowerLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, 0f));
            Vector3 vUpperRight = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, 1f));

            return (pos.x > vLowerLeft.x) && (pos.x < vUpperRight.x) &&
            (pos.y > vLowerLeft.y) && (pos.y < vUpperRight.y);
        }
    }
}
