/*
 * Serializable per-state data for a visibility area: the base area state plus one
 * VisibilityAreaEffect set in the inspector and exposed read-only.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Areas;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    [Serializable]
    public class VisibilityAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField] private VisibilityAreaEffect _visibilityAreaEffect;

        public VisibilityAreaEffect VisibilityAreaEffect => _visibilityAreaEffect;
    }
}
