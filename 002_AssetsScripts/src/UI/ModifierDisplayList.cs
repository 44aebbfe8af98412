/*
 * Shows summed modifiers as percent lines in a fixed set of text slots, one line per readable
 * name. All slots are hidden first, and names past the last slot are dropped.
 */
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.Util.Extensions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI {
    public class ModifierDisplayList : MonoBehaviour {

        [SerializeField]
        private Text[] m_slots;

        public void UpdateModifiers(IEnumerable<IModifierDefinition> modifiers) {
            var groups = modifiers.GroupBy(mod => mod.ReadableName);
            int i = 0;
            m_slots.ForEach(s => s.gameObject.SetActive(false));
            foreach (var group in groups) {
                if (i >= m_slots.Length)
                    break;
                // Non-float values add 0. A sum of 1.25 gives "+" and 0.25, shown as a percent
                // near 25, while 0.8 gives "-" and 20. A zero sum is skipped without using a slot,
                // because i only advances when a slot is filled.
                float sum = group.Sum(mod => (float)((mod.Value as FloatValue) ?? (FloatValue)0f));
                float abs = Mathf.Abs(1 - sum);
                if (Mathf.Approximately(sum, 0f))
                    continue;
                m_slots[i].gameObject.SetActive(true);
                m_slots[i++].text = string.Format("{0}{1:p} {2}", sum >= 1 ? "+" : "-", abs, group.Key);
            }
        }
    }
}
