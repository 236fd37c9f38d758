/*
 * Delayed text trigger: a Player entering arms it, Update counts delay down, and once delay drops
 * below zero it shows the text as a plain line, a timed series of figlet words or a prompter,
 * optionally plays the prompter sound, then destroys its GameObject. UseLocalizedText routes the
 * text through T() in every branch.
 */
namespace Assets.Scripts.Triggers
{
#pragma warning disable 0612
    using System.Collections.Generic;
    using Assets.Scripts.Utilities;
    using UnityEngine;

    public class CyberTextTrigger : MonoBehaviour
    {
        public string text;
        public bool UseLocalizedText;

        public float delay;
        private bool activated;

        public bool isPrompter;
        public bool isFiglet;
        public bool isRed;
        public bool WithSound;

        public bool useUnscaledTime = true;
        public float destroyFigletAfter = 1f;

        List<string> figletList = new List<string>();

        private void Update()
        {
            if (activated)
            {
                // delay is consumed in place, so with delay 0 the text appears on the first Update
                // after activation, as soon as any positive frame time makes it negative.
                delay -= !useUnscaledTime ? Time.deltaTime : Time.unscaledDeltaTime;

                if (delay < 0)
                {
                    // Returning here skips Destroy, so the trigger stays armed and retries every
                    // frame until the game instance exists.
                    if (AppAsciiGame.Instance == null)
                        return;
                    if (!isPrompter)
                    {
                        if (!isFiglet)
                        {
                           var TextView = AppAsciiGame.Instance.DisplayText(" " + (UseLocalizedText ? text.T() : text)+ " ");

                            if (isRed)
                                TextView.SetColorRecursive('r');
                        }
                        else
                        {
                           // Words separated by '|' are queued destroyFigletAfter seconds apart
                           // and each is shown for that long; with 1 second and "A|B|C", A shows
                           // at 0, B at 1 and C at 2, one after another.
                           string[] words = (UseLocalizedText ? text.T() : text).Split(new char[] { '|' });
                            for (int i = 0; i < words.Length; i++)
                            {
                                // Copying into a local gives each queued lambda its own word
                                // rather than the loop variable.
                                string s = words[i];
                                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                                {
                                    MonoBehaviourSingleton<SHGUI>.Instance.DisplayFiglet(s, destroyFigletAfter, FigletFontType.Alphabet, true, null);
                                }, destroyFigletAfter * i, true);
                            }


                        }

                    }
                    else
                    {

                       var Prompter = AppAsciiGame.Instance.DisplayPrompter(UseLocalizedText ? text.T() : text);

                    }
                    if (WithSound)
                        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["CyberPrompter"], null, 1, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128,
                        true, false, false, true);
                    Destroy(gameObject);
                }
            }
        }
        private void OnTriggerEnter(Collider col)
        {

            // activated is never cleared, so re-entering just sets it again.
            if (col.gameObject.tag == "Player")
            {
                activated = true;
            }
        }

    }
}
