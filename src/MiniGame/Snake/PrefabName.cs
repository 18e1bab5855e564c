/*
 * Holds the type name that SnakeManager and SelfDestroy switch on to decide how an object is
 * handled.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    public class PrefabName : MonoBehaviour
    {
        public string ObjectName;

        private void OnDestroy()
        {
            ObjectName = null;
        }
    }
}
