/*
 * A scene singleton whose Init does nothing, so it carries no state or behavior.
 */
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Ability
{
    public class ManagerAbility : SceneSingleton<ManagerAbility>
    {
        protected override void Init()
        {
        }
    }
}
