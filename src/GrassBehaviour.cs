/*
 * Alternates a Spine skeleton between playing and frozen phases of random length. Update counts a
 * timer down, and when it runs out it flips the state: Play restores the speed captured in Start,
 * and Idle sets timeScale to zero. Each switch draws a new duration from the matching range.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using GARRETRA.Utility;

public class GrassBehaviour : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation _skeleton;
    [SerializeField]
    private RangeValueFloat _playingTime;
    [SerializeField]
    private RangeValueFloat _idleTime;

    private string _currentAnimation;
    private float _lastTimeScale;
    private float _durationCounter;

    private bool _isIdle
    {
        // Idle is read straight from the skeleton, so a zero timeScale set by any other code also
        // counts as idle here.
        get { return _skeleton.timeScale == 0f; }
    }

    private void Start()
    {
        // Play restores exactly this value, so a skeleton whose timeScale is already 0 at Start
        // stays frozen in both phases.
        _lastTimeScale = _skeleton.timeScale;
    }

    private void Update()
    {
        // The counter starts at zero, so the first Update switches at once; a skeleton that starts
        // moving goes to Idle first.
        if (_durationCounter <= 0f)
        {
            if (_isIdle)
                Play();
            else
                Idle();
        }
        else
            _durationCounter -= Time.deltaTime;
    }

    private void OnDestroy()
    {
        _skeleton = null;

        _playingTime = null;
        _idleTime = null;
    }

    private void Play()
    {
        _durationCounter = UnityEngine.Random.Range(_playingTime.Min, _playingTime.Max);
        _skeleton.timeScale = _lastTimeScale;
    }

    private void Idle()
    {
        _durationCounter = UnityEngine.Random.Range(_idleTime.Min, _idleTime.Max);
        _skeleton.timeScale = 0;
    }
}
