/*
 * Keeps a two-way link between this area and the visibility components it covers. When activation
 * completes or the areas change, it compares the base class's current AffectedComponents with the
 * set it touched last time. Components no longer covered get RemoveArea, and every covered
 * component gets AddArea. On deactivation it removes itself from each component in the last set.
 * Both activation and deactivation are announced through the scene EventManager as a
 * VisibilityAreaComponentEvent.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreaComponent :
        AbstractAreaComponent<VisibilityAreaComponentState, Visibility.VisibilityComponent>
    {
        public VisibilityAreaEffect VisibilityAreaEffect => CurrentState.VisibilityAreaEffect;
        /// <summary>
        /// Components this area was last added to; it is the reference for the next comparison and
        /// for removal on deactivation.
        /// </summary>
        private HashSet<Visibility.VisibilityComponent> _lastAffectedComponents;
        public IEnumerable<Area> areas => CurrentState.Areas;

        protected override void Awake()
        {
            base.Awake();
            // Created in Awake so the set exists before any activation or area change reads it.
            _lastAffectedComponents = new HashSet<Visibility.VisibilityComponent>();
        }

        protected override void OnActivationComplete()
        {
            base.OnActivationComplete();
            UpdateAffectedObjects();
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(
                new VisibilityAreaComponentEvent(VisibilityAreaComponentEventType.Activate, this));
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            foreach (var visibilityComponent in _lastAffectedComponents)
                visibilityComponent.RemoveArea(this);
            // The null-conditional on Instance lets deactivation still finish when no EventManager
            // instance is available.
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.DispatchEvent(new VisibilityAreaComponentEvent(
                VisibilityAreaComponentEventType.Diactivate, this));
        }

        protected override void OnAreasChanged()
        {
            base.OnAreasChanged();
            UpdateAffectedObjects();
        }

        private void UpdateAffectedObjects()
        {
            // After ExceptWith the set holds only components that were affected before but are not
            // now; for example, last {A,B} and now {B,C} leaves {A}, and only A gets RemoveArea.
            _lastAffectedComponents.ExceptWith(AffectedComponents);
            foreach (var visibilityComponent in _lastAffectedComponents)
                visibilityComponent.RemoveArea(this);
            _lastAffectedComponents.Clear();
            // The set is rebuilt from the full current list, so AddArea is called for B again as
            // well as for C.
            _lastAffectedComponents.UnionWith(AffectedComponents);
            foreach (var visibilityComponent in _lastAffectedComponents)
                visibilityComponent.AddArea(this);
        }
    }
}
