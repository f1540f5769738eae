using System;
using UnityEngine;

/// <summary>
/// Measures a duration in game time from its creation.
/// </summary>
public class Timer
{
    private readonly float duration;
    private readonly float startTime;
    private readonly bool active;

    public Timer(float duration, bool activeFromCreation)
    {
        this.duration = duration;
        startTime = Time.time;
        active = activeFromCreation;
    }

    /// <summary>
    /// The elapsed part of the duration, from 0 to 1.
    /// </summary>
    public float progress { get { return active ? Math.Min(1f, Math.Max(0f, (Time.time - startTime) / duration)) : 0f; } }

    /// <summary>
    /// True while the timer is active and has not run out.
    /// </summary>
    public static implicit operator bool(Timer timer)
    {
        return timer.active && Time.time - timer.startTime < timer.duration;
    }
}
