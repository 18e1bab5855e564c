/*
 * Lists the GerakanShalat assets of one level in question order; GameManager shows and asks about
 * them in exactly this sequence.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    public class LevelConfiguration : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private GerakanShalat[] _gerakanShalats;

        #endregion Fields

        #region Properties

        public GerakanShalat[] GerakanShalats { get { return _gerakanShalats; } set { _gerakanShalats = value; } }

        #endregion Properties
    }
}
