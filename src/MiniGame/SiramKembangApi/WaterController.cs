/*
 * Water particles that hit a lit firework put it out and add one extinguish score. Hits on an
 * unlit firework do nothing, so a stream of particles scores once per lighting.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiramKembangApi
{
    [RequireComponent(typeof(ParticleSystem))]
    public class WaterController : MonoBehaviour
    {
        private void OnParticleCollision(GameObject other)
        {
            var kembangApi = other.GetComponent<KembangApi>();
            if (kembangApi != null && kembangApi.IsLit)
            {
                kembangApi.PutOutFire();
                GameManager.Instance.AddScore();
                Debug.Log("Extinguished " + kembangApi.name);
            }
        }
    }
}
