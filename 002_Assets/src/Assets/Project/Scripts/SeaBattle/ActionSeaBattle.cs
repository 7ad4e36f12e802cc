/*
 * Describes one sea-battle action placed in the scene. It reports its spawn tag and looks up its
 * chance from the manager's current pirate battle data by action kind. It also hides the
 * navigation point it is bound to for as long as it exists. On Start it passes its resource value
 * to the level when that value names a resource.
 */
using Belmera.Game.NavGraph;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;


namespace SeaBattle
{
    public class ActionSeaBattle : MonoBehaviour
    {
        [SerializeField]
        private string tagSpawnAction;
        [SerializeField]
        private EnumActionSeaButtle enumActionSeaButtle;

        [SerializeField]
        protected ResourceValue resourceValue;

        private NavGraphPoint _point;

        /// <summary>
        /// Skipped when no resource is set, so an action without a resource leaves the level's
        /// counts alone.
        /// </summary>
        protected virtual void Start()
        {
            if (resourceValue.Resource != null)
            {
                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue, false);
            }
        }

        public string GetTagToAction()
        {
            return tagSpawnAction;
        }

        /// <summary>
        /// The point's GameObject stays inactive until this component is destroyed, and OnDestroy
        /// turns it back on.
        /// </summary>
        public void SetNavGraphPoint(NavGraphPoint point)
        {
            _point = point;
            _point.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads the field of the current pirate battle that matches the configured action kind; a
        /// kind with no case here yields 0.
        /// </summary>
        public float GetProbability()
        {
            PirateSeaButtle pirateSeaButtle = SceneSingleton<SeaButtleManadger>.Instance.GetPirateSeaBattle();

            switch (enumActionSeaButtle)
            {
                case EnumActionSeaButtle.Shot_Hole:
                    return pirateSeaButtle.ShotHole;
                case EnumActionSeaButtle.Ship_Fire:
                    return pirateSeaButtle.ShipFire;
                case EnumActionSeaButtle.Blocage:
                    return pirateSeaButtle.Blocage;
                case EnumActionSeaButtle.Shipboard_Hole:
                    return pirateSeaButtle.ShipboardHole;
                case EnumActionSeaButtle.Flood:
                    return pirateSeaButtle.Flood;
                case EnumActionSeaButtle.Grapnel:
                    return pirateSeaButtle.Grapnel;
            }

            return 0;
        }

        /// <summary>
        /// The null check covers actions that were never given a point.
        /// </summary>
        private void OnDestroy()
        {
            if (_point != null)
            {
                 _point.gameObject.SetActive(true);
            }
        }
    }
}
