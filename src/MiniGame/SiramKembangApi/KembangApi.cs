/*
 * Runs one firework: lighting starts the fuse particles and a timed sequence in which, unless the
 * fire is put out first, the firework bursts and then counts as a fail. PutOutFire only clears
 * _isLit. Update then stops both particle systems on every frame the firework is unlit, and the
 * isPlaying checks in LightFire are how that cancels the later stages.
 */
using com.kleberswf.lib.core;
using System;
using System.Collections;
using UnityEngine;

namespace GARRETRA.MiniGame.SiramKembangApi
{
    public class KembangApi : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _apiParticle;
        [SerializeField] private ParticleSystem _kembangApiParticles;
        [SerializeField] private float _litDelay;

        [Header("SFX")]
        [SerializeField] private AudioDetail _fireStartSFX;
        [SerializeField] private AudioDetail _fireBurstSFX;
        [SerializeField] private AudioDetail _fireExplodeSFX;

        private bool _isLit;

        public bool IsLit
        {
            get { return _isLit; }
        }

        private void Start()
        {
            _apiParticle.Stop(true);
            _kembangApiParticles.Stop(true);
            _isLit = false;
        }

        private void Update()
        {
            if (!_isLit)
            {
                _apiParticle.Stop(true);
                _kembangApiParticles.Stop(true);
            }
        }

        public void LightFirework()
        {
            _isLit = true;
            _apiParticle.Play(true);
            Singleton<AudioManager>.Instance.PlaySFX(_fireStartSFX);
            StartCoroutine(LightFire());
        }

        public void PutOutFire()
        {
            _isLit = false;
        }

        private IEnumerator LightFire()
        {
            // The burst comes 3 to _litDelay seconds after lighting; for example, _litDelay 6
            // gives between 3 and 6 seconds.
            float litAfter = UnityEngine.Random.Range(3f, _litDelay);
            yield return new WaitForSeconds(litAfter);
            if (_apiParticle.isPlaying)
            {
                _kembangApiParticles.Play(true);
                Singleton<AudioManager>.Instance.PlaySFX(_fireBurstSFX);
            }

            // After the burst, the player has 3 more seconds before it counts as a fail.
            yield return new WaitForSeconds(3f);
            if (_kembangApiParticles.isPlaying)
            {
                // Particles still playing means the firework was not extinguished, so a life is
                // lost and the firework goes back to unlit.
                GameManager.Instance.IncreaseFail();
                PutOutFire();
                Singleton<AudioManager>.Instance.PlaySFX(_fireExplodeSFX);
            }
        }
    }
}
