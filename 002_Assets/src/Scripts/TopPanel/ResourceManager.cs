/*
 * Builds the top-panel resource rows for the level, one ResourceContainer per entry in
 * AcceptabilityResources, and exposes four sprites through read-only properties. After a 0.15 s
 * wait, it freezes the layout and reverses the sibling order of parent's children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;
using Belmera.Utils;
using Belmera.Game.Resources;
using Belmera.Game.LevelSaving;
using Belmera.Game.LevelSaving.PersistantState;
using Belmera.Game.LevelObject.Inventory;
using Belmera.Game.LevelObject.Turret;
using Belmera.Game.LevelObject.Turret.Capture;
using TeamsComponent = Belmera.Game.LevelObject.Components.TeamsComponent;

namespace TopPanel
{
    public class ResourceManager : MonoBehaviour
    {
        [SerializeField]
        private VerticalLayoutGroup verticalLayoutGroup;
        [SerializeField]
        private ResourceContainer resourceContainer;
        [SerializeField]
        private Transform parent;
        [SerializeField]
        private Sprite idle;
        [SerializeField]
        private Sprite low;
        [SerializeField]
        private Sprite middle;
        [SerializeField]
        private Sprite high;

        public Sprite Idle { get => idle; }
        public Sprite Low { get => low; }
        public Sprite Middle { get => middle; }
        public Sprite High { get => high; }

        private List<ResourceContainer> _listResourceContainer;
        public List<ResourceContainer> ListResourceContainer { get => _listResourceContainer; }

        private void Start()
        {
            _listResourceContainer = new List<ResourceContainer>();

            PiratesLevelConfig piratesLevelConfig = (PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;

            // Walking backwards and moving each new row to the front leaves the rows in config
            // order. Example: for A, B, C the rows are made as C, then B, then A, giving A, B, C,
            // while _listResourceContainer holds C, B, A.
            for (int i = piratesLevelConfig.AcceptabilityResources.Count - 1; i >= 0; i--)
            {
                ResourceContainer resourceContainer = Instantiate(this.resourceContainer, parent);
                resourceContainer.transform.SetAsFirstSibling();
                resourceContainer.AcceptabilityResource = piratesLevelConfig.AcceptabilityResources[i];
                _listResourceContainer.Add(resourceContainer);
            }
            StartCoroutine(Delay());
        }
        private IEnumerator Delay()
        {
            // Once the layout group is disabled, the rows keep the positions it last computed, and
            // later sibling changes no longer move them.
            yield return new WaitForSeconds(0.15f);

            if (verticalLayoutGroup != null)
            {
                verticalLayoutGroup.enabled = false;
            }

            if (parent == null)
            {
                yield break;
            }

            // Moving each child to the end, starting from the last, reverses the order of all of
            // parent's children. Example: A, B, C becomes A, C, B and then C, B, A. Positions stay
            // put, so only draw order changes, and the first row now renders over the rest.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                parent.GetChild(i).transform.SetAsLastSibling();
            }
        }
    }
}
