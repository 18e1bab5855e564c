using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.TulisHuruf
{
    /// <summary>
    /// One stroke of a letter: the dots under it, in the order they are to be connected. It
    /// records the dots in the order the player connects them, and once every dot is connected it
    /// asks the manager to check the whole set.
    /// </summary>
    public class SetOfDotCoordinator : MonoBehaviour
    {
        DotHijaiyah[] _dots;
        List<DotHijaiyah> _connected = new List<DotHijaiyah>();

        /// <summary>
        /// True once every dot of the stroke has been connected, in whatever order.
        /// </summary>
        public bool IsComplete
        {
            get { return _connected.Count == _dots.Length; }
        }

        /// <summary>
        /// True when the dots were connected in their order, first to last.
        /// </summary>
        public bool IsValid
        {
            get
            {
                for (int i = 0; i < _connected.Count; i++)
                {
                    if (_connected[i] != _dots[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetUp()
        {
            _dots = GetComponentsInChildren<DotHijaiyah>();
            _connected.Clear();
        }

        /// <summary>
        /// A dot is connected once; the stroke is checked when its last dot is connected.
        /// </summary>
        public void Connect(DotHijaiyah dot)
        {
            if (_connected.Contains(dot))
            {
                return;
            }

            _connected.Add(dot);
            if (IsComplete)
            {
                TulisHurufManager.Instance.StartCoroutine(TulisHurufManager.Instance.CheckCorrectness());
            }
        }
    }
}
