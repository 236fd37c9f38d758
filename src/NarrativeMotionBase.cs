/*
 * Animates a text label in and out. It slides the object to local z -0.1 and back while fading its
 * top-left text colour to transparent, on unscaled time so a slowed or paused timescale does not
 * stall it. Every tween is tracked so Kill can stop them before destroying the object. When the
 * fade ends, the caller's callback runs and the object is then destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class NarrativeMotionBase : MonoBehaviour
{
    private List<Tweener> _tweeners = new List<Tweener>();

    public void Kill()
    {
        foreach (Tweener tweener in _tweeners)
        {
            tweener.Kill();
        }
        if (gameObject)
        {
            Destroy(gameObject);
        }
    }

    public void Play(Action onComplete, Color color, float fadeIn = 0.2f, float duration = 1f, float fadeOut = 0.4f)
    {
        TypogenicText mesh = transform.GetComponent<TypogenicText>();
        MeshRenderer meshRenderer = mesh.GetComponent<MeshRenderer>();
        // Clones the material so this label's colour changes don't alter other renderers that
        // share it.
        Material material = new Material(meshRenderer.sharedMaterial);
        meshRenderer.sharedMaterial = material;
        
        Color transparent = color;
        transparent.a = 0;
        Color cores = color;
        cores.a = 1;
        mesh.ColorTopLeft = cores;
       
        // Both slide directions use fadeIn, so with the defaults the slide is back at z 0 after
        // 0.2 + 1 + 0.2 = 1.4 s.
        Tweener moveIn = transform.DOLocalMove(new Vector3(0, 0, -0.1f), fadeIn).SetUpdate(true).SetEase(Ease.OutExpo);
        _tweeners.Add(moveIn);
        Tweener moveOut = transform.DOLocalMove(new Vector3(0, 0, 0), fadeIn).SetUpdate(true).SetEase(Ease.InOutExpo);
        _tweeners.Add(moveOut);

        Sequence sequence = DOTween.Sequence();
        sequence.SetUpdate(true);
        sequence.SetAutoKill(true);
        sequence.Append(moveIn);
        sequence.AppendInterval(duration);
        sequence.Append(moveOut);
        sequence.Play();


        Tweener tweeenIn = DOTween.To(delegate() { return mesh.ColorTopLeft; }, delegate(Color x) { mesh.ColorTopLeft = x; }, cores, fadeIn).SetEase(Ease.OutExpo).SetUpdate(true).SetAutoKill(true);
        // With the defaults the fade ends at 0.2 + 1 + 0.4 = 1.6 s, after the slide, and only then
        // does the completion path run.
        Tweener tweenOut = DOTween.To(delegate () { return mesh.ColorTopLeft; }, delegate (Color x) { mesh.ColorTopLeft = x; }, transparent, fadeOut).SetEase(Ease.InOutExpo).SetUpdate(true).OnComplete(() => EndAlphaComplete(onComplete));
        _tweeners.Add(tweeenIn);
        _tweeners.Add(tweenOut);

        Sequence sequenceIn = DOTween.Sequence();
        sequenceIn.SetUpdate(true);
        sequenceIn.SetAutoKill(true);
        sequenceIn.Append(tweeenIn);
        sequenceIn.AppendInterval(duration);
        sequenceIn.Append(tweenOut);
        sequenceIn.Play();
    }

    private void EndAlphaComplete(Action onComplete)
    {
        // With a null callback the object is left in place rather than destroyed.
        if (onComplete != null)
        {
            onComplete();

            if (gameObject != null)
            {
                Kill();
            }
        }
    }
}
