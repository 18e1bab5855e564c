using System;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// A character's name and the faces shown beside its lines, each in the plain dialog box and in
    /// the grid dialog.
    /// </summary>
    public class CharacterProfile : MonoBehaviour
    {
        [Serializable]
        public class CharacterIcon
        {
            public string Name;
            public Sprite Icon;
            public Sprite GridIcon;
        }

        [SerializeField] private string _name;
        [SerializeField] private CharacterIcon[] _icons;

        public string Name { get { return _name; } }
        public CharacterIcon[] Icons { get { return _icons; } }

        /// <summary>
        /// The face of that name for the dialog box, or null when the character has none.
        /// </summary>
        public Sprite GetIcon(string iconName)
        {
            CharacterIcon icon = Find(iconName);
            return icon != null ? icon.Icon : null;
        }

        /// <summary>
        /// The face of that name for the grid dialog, or null when the character has none.
        /// </summary>
        public Sprite GetGridIcon(string iconName)
        {
            CharacterIcon icon = Find(iconName);
            return icon != null ? icon.GridIcon : null;
        }

        private CharacterIcon Find(string iconName)
        {
            return Array.Find(_icons, i => i.Name == iconName);
        }
    }
}
