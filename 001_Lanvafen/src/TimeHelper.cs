/*
 * Idle timer driven by the caller's per-frame OnUpdate calls. TimeOutEvent fires each time
 * intervalTime seconds pass since the last start or firing. Holding the left mouse button pauses
 * the timer, and releasing it restarts the count.
 */
using UnityEngine;
using System;

public class TimeHelper
{
    private float intervalTime;
    public Action TimeOutEvent;

    private bool estimateTime = false;
    private float currentTime;

    public TimeHelper(float intervalTime = 5)
    {
        this.intervalTime = intervalTime;
        StartTimer();
    }

    public float IntervalTime
    {
        get { return intervalTime; }
        set { intervalTime = value; }
    }

    public void OnUpdate()
    {
        if (estimateTime && Time.time - currentTime > intervalTime)
        {
            // currentTime resets on each firing, so with the default interval of 5 the event
            // repeats about every 5 seconds while the user is idle.
            currentTime = Time.time;
            if (TimeOutEvent != null)
            {
                TimeOutEvent();
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            StopTimer();
        }
        if (Input.GetMouseButtonUp(0))
        {
            StartTimer();
        }
    }

    public void StartTimer()
    {
        currentTime = Time.time;
        estimateTime = true;
    }

    public void StopTimer()
    {
        estimateTime = false;
    }
}
