/*
 * Marks a level object for the cashback ability. On Start it stores its parent LevelObject and
 * announces itself through CashBack.onAddLevelObject. AddGoldLvl shows a flying coin indicator and
 * adds the given amount to a level resource.
 */
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Ability
{
    public class AddLevelObjectCaskBack : MonoBehaviour
    {
        [SerializeField] private FlyResource flyResource;

        private LevelObject _levelObject;

        private void Start()
        {
            _levelObject = GetComponentInParent<LevelObject>();
            CashBack.onAddLevelObject?.Invoke(this);
        }

        public LevelObject GetLevelObject()
        {
            return _levelObject;
        }

        public void AddGoldLvl(Belmera.Game.Resources.Resource resource, float count, Transform point)
        {
            // Without a FlyResource, neither the indicator nor the resource change happens.
            if (flyResource == null)
                return;

            flyResource.CreateCoinsResourceIndicator(resource, point);
            Belmera.Game.Level.Level.Instance.ModifyResourceCount(resource, count, false);
        }
    }
}
