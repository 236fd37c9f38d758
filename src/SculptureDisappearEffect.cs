using System.Collections;
using UnityEngine;

/// <summary>
/// A sculpture that vanishes: after its delay it shrinks away over the effect time and is switched off.
/// </summary>
public class SculptureDisappearEffect : MonoBehaviour
{
    public void Play(float effectTime, float delay)
    {
        StartCoroutine(Disappear(effectTime, delay));
    }

    private IEnumerator Disappear(float effectTime, float delay)
    {
        yield return new WaitForSeconds(delay);
        Vector3 scale = transform.localScale;
        for (float t = 0f; t < effectTime; t += Time.deltaTime)
        {
            transform.localScale = scale * (1f - t / effectTime);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
