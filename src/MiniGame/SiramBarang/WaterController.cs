/*
 * Passes hits from the water particle system to any object that has a Barang component, by calling
 * its AddWater.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramBarang
{
    [RequireComponent(typeof(ParticleSystem))]
    public class WaterController : MonoBehaviour
    {
        private void OnParticleCollision(GameObject other)
        {
            if (other.gameObject.GetComponent<Barang>() != null)
                other.gameObject.GetComponent<Barang>().AddWater();
        }
    }
}
