using System.Collections.Generic;
using UnityEngine;

namespace Utilities.CameraEffects
{
    /// <summary>
    /// The camera effects by name; an effect is made the first time its name is asked for, and
    /// every effect's time runs on real time.
    /// </summary>
    public class CameraEffectsManager : MonoBehaviourSingleton<CameraEffectsManager>
    {
        private readonly Dictionary<string, CameraEffectsInterpolator> effects = new Dictionary<string, CameraEffectsInterpolator>();

        public CameraEffectsInterpolator this[string effectName]
        {
            get
            {
                CameraEffectsInterpolator effect;
                if (!effects.TryGetValue(effectName, out effect))
                {
                    effect = new CameraEffectsInterpolator();
                    effects[effectName] = effect;
                }
                return effect;
            }
        }

        private void Update()
        {
            foreach (CameraEffectsInterpolator effect in effects.Values)
                effect.Advance(UnityEngine.Time.unscaledDeltaTime);
        }
    }
}
