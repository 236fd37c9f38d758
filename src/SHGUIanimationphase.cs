/*
 * A timed animation step configured fluently, with optional callbacks for start, update, redraw
 * and end and an optional end condition. The owner calls Update each frame. timer starts at minus
 * the delay, and the first Update with a non-negative timer calls Start. The phase finishes when
 * timer passes duration, or when the end condition returns true. onUpdate runs each frame until
 * then; End is left to the owner.
 */
using System;
using UnityEngine;

public class SHGUIanimationphase
{
	public SHGUIanimationphase(string name = "")
	{
		this.name = name;
	}

	public void Start()
	{
		// Reset clears finished and started and rewinds the timer to -delay before onStart runs.
		this.Reset();
		this.started = true;
		if (this.onStart != null)
		{
			this.onStart.Invoke();
		}
	}

	public void Update()
	{
		this.timer += Time.unscaledDeltaTime;
		// A negative timer means the delay is still running.
		if (this.timer < 0f)
		{
			return;
		}
		if (!this.started)
		{
			this.Start();
		}
		// Without an end condition the phase ends once timer passes duration. The default duration
		// of 0 ends it on the first frame with positive time.
		if (this.overrideEndCondition == null)
		{
			if (this.timer > this.duration)
			{
				this.finished = true;
			}
		}
		else if (this.overrideEndCondition.Invoke())
		{
			this.finished = true;
		}
		// onUpdate is skipped on the frame the phase finishes.
		if (this.onUpdate != null && !this.finished)
		{
			this.onUpdate.Invoke();
		}
	}

	public void ForceUpdate()
	{
		// Runs onUpdate regardless of timer or finished.
		if (this.onUpdate != null)
		{
			this.onUpdate.Invoke();
		}
	}

	public float GetProgress()
	{
		// A timer of 0.5 with duration 2 gives 0.25; a negative timer during the delay gives 0.
		return Mathf.Clamp01(this.timer / this.duration);
	}

	public void Redraw()
	{
		if (this.onRedraw != null)
		{
			this.onRedraw.Invoke();
		}
	}

	public void End()
	{
		// Update does not call this; the owner must.
		this.started = false;
		if (this.onEnd != null)
		{
			this.onEnd.Invoke();
		}
	}

	public SHGUIanimationphase Delay(float delay)
	{
		this.delay = delay;
		// Stores the delay for later Reset calls and rewinds the timer now.
		this.timer = -delay;
		return this;
	}

	public SHGUIanimationphase OnStart(Action method)
	{
		this.onStart = method;
		return this;
	}

	public SHGUIanimationphase OnUpdate(Action method)
	{
		this.onUpdate = method;
		return this;
	}

	public SHGUIanimationphase OnRedraw(Action method)
	{
		this.onRedraw = method;
		return this;
	}

	public SHGUIanimationphase OnEnd(Action method)
	{
		this.onEnd = method;
		return this;
	}

	public SHGUIanimationphase EndCondition(Func<bool> method)
	{
		this.overrideEndCondition = method;
		return this;
	}

	public SHGUIanimationphase SetDuration(float duration)
	{
		this.duration = duration;
		return this;
	}

	public SHGUIanimationphase SetName(string name)
	{
		this.name = name;
		return this;
	}

	public SHGUIanimationphase EndAfter(float duration)
	{
		this.duration = duration;
		return this;
	}

	public SHGUIanimationphase EndInstantly()
	{
		// With no delay, the first Update finds timer 0 above -1, so the phase finishes and
		// onUpdate never runs.
		this.duration = -1f;
		return this;
	}

	public SHGUIanimationphase Reset()
	{
		this.finished = false;
		this.timer = -this.delay;
		this.started = false;
		return this;
	}

	public SHGUIanimationphase Skip()
	{
		// Moving timer past duration makes GetProgress return 1 while onUpdate runs this one last
		// time.
		this.timer = this.duration + 0.1f;
		if (this.onUpdate != null)
		{
			this.onUpdate.Invoke();
		}
		this.finished = true;
		return this;
	}

	private Action onStart;
	private Action onEnd;
	private Action onUpdate;
	private Action onRedraw;
	private Func<bool> overrideEndCondition;
	private float duration;
	private float timer;
	private float delay;
	public bool finished;
  public bool started;
	public string name = string.Empty;

}
