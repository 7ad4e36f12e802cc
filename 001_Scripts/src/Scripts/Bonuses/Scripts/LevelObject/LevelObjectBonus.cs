/*
 * Decides whether a bonus applies to a level object. Each AffectedLevelObject entry pairs a
 * reference GameObject with a list of allowed states. An object matches an entry when its tag
 * collection equals the reference's and its current state name is in that list. A LevelObjectBonus
 * applies when any entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    [Serializable]
    public class AffectedLevelObject
    {
        [SerializeField] private GameObject _targetGameObject;
        [SerializeField] [StatesListSelector("_targetGameObject")] private LevelObjectStatesList _levelObjectStatesList;

        private LevelObject.LevelObject _targetLevelObject;

        public bool IsLevelObjectAffected(LevelObject.LevelObject levelObject)
        {
            // The reference's LevelObject component is looked up on the first call and cached, so
            // later calls skip GetComponent.
            if (_targetLevelObject == null)
            {
                _targetLevelObject = _targetGameObject.GetComponent<LevelObject.LevelObject>();
            }

            return
                levelObject.TagCollection.Equals(_targetLevelObject.TagCollection) &&
                _levelObjectStatesList.Contains(levelObject.CurrentStateName);
        }
    }

    public abstract class LevelObjectBonus : Bonus
    {
        [SerializeField] protected List<AffectedLevelObject> _affectedLevelObjects;

        public bool IsLevelObjectAffected(LevelObject.LevelObject levelObject)
        {
            // An empty list gives false, so a bonus with no entries affects nothing.
            return _affectedLevelObjects.Any(affectedLevelObject =>
                affectedLevelObject.IsLevelObjectAffected(levelObject));
        }
    }
}
