/*
 * Holds the look of one level of the snake round as a ScriptableObject asset: background and
 * baseground sprites, whether borders are drawn (true by default), and an optional decorative
 * prefab that GameManager instantiates when it is set.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    public class LevelConfiguration: ScriptableObject
    {
        [SerializeField] protected Sprite background;
        [SerializeField] protected Sprite baseground;
        [SerializeField] protected bool drawBorders = true;
        [SerializeField] protected GameObject decorativePrefab;

        public Sprite Background { get { return background; } set { background = value; } }
        public Sprite Baseground { get { return baseground; } set { baseground = value; } }
        public bool DrawBorders { get { return drawBorders; } set { drawBorders = value; } }
        /// <summary>
        /// DecorativePrefab has no setter, so it changes only through its serialized field.
        /// </summary>
        public GameObject DecorativePrefab { get { return decorativePrefab; } }
    }

}
