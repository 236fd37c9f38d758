using System;
using UnityEngine;

/// <summary>
/// One step of a level timeline: starts, updates until its duration passes (scaled or real time) or its end
/// condition holds, then ends. A duration of -1 ends it on its first update.
/// </summary>
public class LevelPhase
{
    public string name = string.Empty;
    public bool realtime;
    public bool started;
    public bool finished;

    private float duration = -1f;
    private float timer;
    private Action onStart;
    private Action onUpdate;
    private Action onEnd;
    private Func<bool> endCondition;

    public void Start()
    {
        timer = 0f;
        started = true;
        finished = false;
        if (onStart != null)
        {
            onStart();
        }
    }

    public void Update()
    {
        if (!started)
        {
            Start();
        }
        if (endCondition != null)
        {
            finished = endCondition();
        }
        else
        {
            finished = timer >= duration;
        }
        timer += realtime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!finished && onUpdate != null)
        {
            onUpdate();
        }
    }

    public void End()
    {
        started = false;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    public float GetProgress()
    {
        return duration <= 0f ? 1f : Mathf.Clamp01(timer / duration);
    }

    public LevelPhase OnStart(Action method)
    {
        onStart += method;
        return this;
    }

    public LevelPhase OnUpdate(Action method)
    {
        onUpdate += method;
        return this;
    }

    public LevelPhase OnEnd(Action method)
    {
        onEnd += method;
        return this;
    }

    public LevelPhase EndCondition(Func<bool> condition)
    {
        endCondition = condition;
        return this;
    }

    public LevelPhase EndInstantly()
    {
        endCondition = null;
        duration = -1f;
        return this;
    }

    public LevelPhase EndAfter(float seconds)
    {
        endCondition = null;
        duration = seconds;
        return this;
    }

    public LevelPhase SetDuration(float seconds)
    {
        duration = seconds;
        return this;
    }

    public LevelPhase Name(string phaseName)
    {
        name = phaseName;
        return this;
    }
}
