using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Plays the background music and sound effects. Named effects are loaded from Resources under
    /// "Audio/SFX/"; music and effects can each be switched off, and the choice is saved.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private const string SFXPath = "Audio/SFX/";
        private const string BGMPath = "Audio/BGM/";
        private const string SFXKey = "SFX";

        private AudioSource _bgmSource;
        private readonly List<AudioSource> _sfxSources = new List<AudioSource>();

        public bool OnBGM { get; set; }
        public bool OnSFX { get; set; }

        protected override void Awake()
        {
            base.Awake();

            _bgmSource = gameObject.AddComponent<AudioSource>();
            _bgmSource.loop = true;

            OnBGM = PlayerPrefs.GetInt(PlayerPrefsKey.BGM(), 1) == 1;
            OnSFX = PlayerPrefs.GetInt(SFXKey, 1) == 1;
            _bgmSource.mute = !OnBGM;
        }

        public void PlayBGM(AudioDetail audio)
        {
            if (audio == null || audio.Clip == null)
                return;

            _bgmSource.clip = audio.Clip;
            _bgmSource.volume = audio.Volume;
            _bgmSource.Play();
        }

        /// <summary>
        /// Music by name, loaded from Resources under "Audio/BGM/".
        /// </summary>
        public void PlayBGM(string bgmName)
        {
            PlayBGM(new AudioDetail { Clip = Resources.Load<AudioClip>(BGMPath + bgmName), Volume = _bgmSource.volume });
        }

        public void SetVolumeBGM(float volume)
        {
            _bgmSource.volume = volume;
        }

        public void PlaySFX(string sfxName, bool restart = true)
        {
            AudioClip clip = Resources.Load<AudioClip>(SFXPath + sfxName);
            if (clip == null)
            {
                Debug.LogWarningFormat("SFX {0} is not found", sfxName);
                return;
            }

            PlaySFX(new AudioDetail { Clip = clip }, restart);
        }

        /// <summary>
        /// With restart the clip stops where it still plays before it starts again; without, the
        /// two play over each other. Returns the source that plays it (muted while effects are
        /// off), so its clip's length can be waited for.
        /// </summary>
        public AudioSource PlaySFX(AudioDetail audio, bool restart = true)
        {
            if (audio == null || audio.Clip == null)
                return null;

            if (restart)
            {
                foreach (var playing in _sfxSources.FindAll(s => s.isPlaying && s.clip == audio.Clip))
                    playing.Stop();
            }

            AudioSource source = _sfxSources.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                _sfxSources.Add(source);
            }

            source.clip = audio.Clip;
            source.volume = audio.Volume;
            source.loop = audio.Loop;
            source.mute = !OnSFX;
            source.Play();
            return source;
        }

        public void StopSFX(AudioDetail audio)
        {
            if (audio == null)
                return;

            foreach (var source in _sfxSources.FindAll(s => s.clip == audio.Clip))
                source.Stop();
        }

        /// <summary>
        /// Plays the effect as if it had started startTime seconds ago.
        /// </summary>
        public AudioSource PlaySFXAtSpesificTime(AudioDetail audio, float startTime)
        {
            AudioSource source = PlaySFX(audio);
            if (source != null)
                source.time = startTime;
            return source;
        }

        public void PlaySFXAtSpesificTime(AudioSource source, AudioDetail audio, float startTime)
        {
            source.clip = audio.Clip;
            source.Play();
            source.time = startTime;
        }

        /// <summary>
        /// Moves the source's volume from one value to another over the duration.
        /// </summary>
        public void FadeSFX(AudioSource source, float from, float to, float duration)
        {
            StartCoroutine(Fade(source, from, to, duration));
        }

        private IEnumerator Fade(AudioSource source, float from, float to, float duration, UnityEngine.Events.UnityAction onCompleted = null)
        {
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(from, to, time / duration);
                yield return null;
            }

            source.volume = to;
            if (onCompleted != null)
                onCompleted();
        }

        public void StopAllSFX()
        {
            foreach (var source in _sfxSources)
                source.Stop();
        }

        /// <summary>
        /// Brings the music's volume to the given one over the duration, then calls onCompleted.
        /// </summary>
        public void FadeBGM(float volume, float duration, UnityEngine.Events.UnityAction onCompleted = null)
        {
            StartCoroutine(Fade(_bgmSource, _bgmSource.volume, volume, duration, onCompleted));
        }

        /// <summary>
        /// Sets the volume of the sources that play the effect's clip.
        /// </summary>
        public void SetVolumeSFX(AudioDetail audio, float volume)
        {
            if (audio == null)
                return;

            foreach (var source in _sfxSources.FindAll(s => s.clip == audio.Clip))
                source.volume = volume;
        }

        public void StopAll()
        {
            _bgmSource.Stop();
            StopAllSFX();
        }

        public void Pause()
        {
            _bgmSource.Pause();
            foreach (var source in _sfxSources)
                source.Pause();
        }

        public void UnPause()
        {
            _bgmSource.UnPause();
            foreach (var source in _sfxSources)
                source.UnPause();
        }

        public void SetOnBGM(bool isOn)
        {
            OnBGM = isOn;
            _bgmSource.mute = !isOn;
            PlayerPrefs.SetInt(PlayerPrefsKey.BGM(), isOn ? 1 : 0);
        }

        public void SetOnSFX(bool isOn)
        {
            OnSFX = isOn;
            if (!isOn)
                StopAllSFX();
            PlayerPrefs.SetInt(SFXKey, isOn ? 1 : 0);
        }
    }
}
