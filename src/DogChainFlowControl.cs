/*
 * Holds a chain-broken flag for other code, and plays the effect on every SculptureDisappearEffect
 * in the scene with a random start delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DogChainFlowControl : MonoBehaviour {

    bool chainBroken = false;
    public bool ChainBroken
    {
        get { return chainBroken; }
        set { chainBroken = value; }
    }

    List<SculptureDisappearEffect> figures;

    public void DisappearAllFigures(float effectTime =  0.5f, float offset = 0f)
    {
        if(figures == null)
        {
            // Searched once and cached, so effects created after the first call are skipped.
            figures = FindObjectsOfType<SculptureDisappearEffect>().ToList();
        }

        foreach(var figure in figures)
        {
            // Each figure's delay is random in [0, offset]; with the default 0 all start together.
            figure.Play(effectTime, Random.Range(0f, offset));
        }
    }
}
