using UnityEngine;

namespace GARRETRA.MiniGame.Runner
{
    /// <summary>
    /// A coin on the track. Once hit it is taken off the track and cannot be hit again until it
    /// is spawned anew, which clears its hit state.
    /// </summary>
    public class Coin : MonoBehaviour
    {
        public void SetHit(bool isHit)
        {
            GetComponent<Collider2D>().enabled = !isHit;
        }
    }
}
