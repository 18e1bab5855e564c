/*
 * A Trophy that also keeps a list of strings for collected toy boxes. It starts empty and can be
 * replaced through the property.
 */
using System.Collections.Generic;

namespace GARRETRA
{
    public class ToyBoxTrophy : Trophy
    {
        private List<string> _toyBoxCollected = new List<string>();

        #region Properties

        public List<string> ToyBoxCollected
        {
            get
            {
                return _toyBoxCollected;
            }
            set
            {
                _toyBoxCollected = value;
            }
        }

        #endregion
    }
}
