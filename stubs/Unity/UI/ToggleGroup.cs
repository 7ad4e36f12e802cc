// Stand-in for Unity UI: a group of toggles of which one is on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// NotifyToggleOn accepts a toggle that is not in the group, whereas Unity throws an
    /// ArgumentException.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal bool AllowSwitchOff => m_AllowSwitchOff;

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.Where(toggle => toggle != null && toggle.isOn);
        }

        internal bool AnyTogglesOn()
        {
            return ActiveToggles().Any();
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle && other != null)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
