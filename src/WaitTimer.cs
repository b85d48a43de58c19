using System;

/// <summary>
/// Calls back once after a given number of seconds of frame time. The owner calls Update every
/// frame. A new timer is paused, and it pauses again when it calls back, so the callback may Start
/// it again.
/// </summary>
public class WaitTimer
{
    private float mWaitTime;
    private float mElapsedTime;
    private Action mEndCallback;
    private bool mIsPaused = true;

    /// <summary>
    /// True until Start, after Pause, and once the callback has run.
    /// </summary>
    public bool IsPaused
    {
        get { return mIsPaused; }
    }

    /// <summary>
    /// Starts waiting wait_time seconds from now, replacing any wait that is under way.
    /// </summary>
    public void Start(float wait_time, Action end_callback)
    {
        mWaitTime = wait_time;
        mElapsedTime = 0.0f;
        mEndCallback = end_callback;
        mIsPaused = false;
    }

    /// <summary>
    /// Stops the wait; the callback does not run.
    /// </summary>
    public void Pause()
    {
        mIsPaused = true;
    }

    public void Update()
    {
        if (mIsPaused)
        {
            return;
        }

        mElapsedTime += UnityEngine.Time.deltaTime;
        if (mElapsedTime < mWaitTime)
        {
            return;
        }

        // Paused before the call, so a Start inside the callback keeps the timer running.
        mIsPaused = true;
        Action callback = mEndCallback;
        if (callback != null)
        {
            callback();
        }
    }
}
