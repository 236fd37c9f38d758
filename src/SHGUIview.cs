using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A view on the terminal: it fades in, updates and draws its sub views at its own offset, and fades out when killed;
/// a view whose fade-out is over is removed by its parent or by SHGUI.
/// </summary>
public class SHGUIview
{
    public int x;
    public int y;
    public bool hidden;
    public bool fadingOut;
    public bool remove;
    public bool allowCursorDraw = true;
    public bool dontDrawViewsBelow = true;
    public bool interactable = true;
    public bool UpdateOnlyWhenVisible;
    public bool DisregardParentsFadeSpeeds;
    public float fade;
    public float overrideFadeInSpeed = -1f;
    public float overrideFadeOutSpeed = -1f;
    public char color = 'w';
    public SHGUIview parent;
    public List<SHGUIview> children = new List<SHGUIview>();

    private const float FadeSpeed = 4f;

    protected void Init()
    {
        fade = 0f;
        fadingOut = false;
        remove = false;
    }

    public SHGUIview AddSubView(SHGUIview view)
    {
        view.parent = this;
        children.Add(view);
        return view;
    }

    public SHGUIview AddSubViewBottom(SHGUIview view)
    {
        view.parent = this;
        children.Insert(0, view);
        return view;
    }

    public void RemoveView(SHGUIview view)
    {
        children.Remove(view);
    }

    public SHGUIview PunchIn(float startFade = 0f)
    {
        fade = startFade;
        return this;
    }

    public void ForceFadeRecursive(float value)
    {
        fade = value;
        foreach (SHGUIview child in children)
            child.ForceFadeRecursive(value);
    }

    public void SetColorRecursive(char newColor)
    {
        color = newColor;
        foreach (SHGUIview child in children)
            child.SetColorRecursive(newColor);
    }

    private float FadeInSpeed
    {
        get
        {
            if (overrideFadeInSpeed > 0f)
                return overrideFadeInSpeed;
            if (parent != null && !DisregardParentsFadeSpeeds)
                return parent.FadeInSpeed;
            return FadeSpeed;
        }
    }

    private float FadeOutSpeed
    {
        get
        {
            if (overrideFadeOutSpeed > 0f)
                return overrideFadeOutSpeed;
            if (parent != null && !DisregardParentsFadeSpeeds)
                return parent.FadeOutSpeed;
            return FadeSpeed;
        }
    }

    public virtual void Update()
    {
        if (fadingOut)
        {
            fade -= Time.unscaledDeltaTime * FadeOutSpeed;
            if (fade <= 0f)
            {
                fade = 0f;
                remove = true;
            }
        }
        else if (fade < 1f)
        {
            fade = Mathf.Min(1f, fade + Time.unscaledDeltaTime * FadeInSpeed);
        }
        foreach (SHGUIview child in children.ToArray())
        {
            if (child.UpdateOnlyWhenVisible && child.hidden)
                continue;
            child.Update();
        }
        children.RemoveAll(c => c.remove);
    }

    public virtual void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        foreach (SHGUIview child in children.ToArray())
            child.Redraw(offx + x, offy + y);
    }

    public virtual void ReactToInputKeyboard(SHGUIinput key)
    {
    }

    public virtual void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
    }

    public virtual void OnEnter()
    {
    }

    public virtual void Kill()
    {
        fadingOut = true;
        foreach (SHGUIview child in children)
            child.Kill();
    }

    public virtual void KillWithoutChildren()
    {
        fadingOut = true;
    }

    public void KillInstant()
    {
        fadingOut = true;
        fade = 0f;
        remove = true;
    }

    // The view's fade as drawn: a child is never more visible than its parent.
    protected float VisibleFade
    {
        get { return parent == null ? fade : Mathf.Min(fade, parent.VisibleFade); }
    }
}
