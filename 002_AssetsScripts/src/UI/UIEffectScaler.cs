/*
 * Scales the distance of each Shadow-type effect on this object (Outline derives from Shadow) by
 * how the screen's physical height compares with an authored 10.14-inch screen at 96 dpi. This is
 * done once, at Start. Each Effect keeps its shadow's first-read distance, so repeated scaling
 * does not compound.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI {

    [DisallowMultipleComponent]
    public class UIEffectScaler : MonoBehaviour {

        const float AUTHORED_DPI = 96f;
        const float AUTHORED_HEIGHT = 10.14f; // In inches

        Effect[] effects;

        void Start() {
            Apply();
        }

        private void Apply() {
            // Height is in inches; Screen.dpi can be zero on some devices, so the authored dpi
            // stands in for it then (it cancels out below).
            float dpi = Screen.dpi > 0 ? Screen.dpi : AUTHORED_DPI;
            float deviceHeight = Screen.height / dpi;
            float multiplier = deviceHeight / AUTHORED_HEIGHT;
            // Example: a screen 1946 pixels tall gives multiplier = 1946 / (10.14 * 96), which is
            // about 2, so shadow distances double.
            multiplier *= dpi / AUTHORED_DPI;

            foreach(var effect in GetEffects()) {
                effect.SetMultiplier(multiplier);
            }
        }

        Effect[] GetEffects() {
            if(effects == null) {
                // Built once and cached, keeping each shadow's original distance as the base.
                effects = GetComponents<Shadow>().Select(s => new Effect(s)).ToArray();
            }
            return effects;
        }

    }

    class Effect {

        private Shadow effect;
        private Vector2 normalSize;

        public Effect(Shadow effect) {
            this.effect = effect;
            normalSize = effect.effectDistance;
        }

        public void SetMultiplier(float multiplier) {
            effect.effectDistance = normalSize * multiplier;
        }

    }

}
