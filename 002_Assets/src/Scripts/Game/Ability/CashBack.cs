/*
 * Cashback ability where level objects register through a static delegate. Each activation pays
 * countGold of one resource at every registered object that the first bonus, read as a
 * LevelObjectBonus, affects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using UnityEngine;

namespace Ability
{
    public class CashBack : BaseAbility
    {
        /// <summary>
        /// Static, so every CashBack instance shares it; a registration only arrives once some
        /// instance has subscribed in Awake.
        /// </summary>
        public static Action<AddLevelObjectCaskBack> onAddLevelObject;


        [SerializeField] private Belmera.Game.Resources.Resource resourceGoldLevel;

        [SerializeField] private float countGold = 3f;

        [SerializeField] private List<AddLevelObjectCaskBack> listObjectCaskBacks;

        private void Awake()
        {
            onAddLevelObject += AddLevelObject;
        }

        protected override void ActivateBonus()
        {
            // The payout below runs on each call, even when the base call found the ability
            // already active.
            base.ActivateBonus();

            LevelObjectBonus levelObjectBonus =
                bonus.First() as LevelObjectBonus;

            if (levelObjectBonus == null)
                return;

            for (int i = 0; i < listObjectCaskBacks.Count; i++)
            {
                if (levelObjectBonus.IsLevelObjectAffected(listObjectCaskBacks[i].GetLevelObject()))
                {
                    listObjectCaskBacks[i].AddGoldLvl(resourceGoldLevel, countGold,
                        listObjectCaskBacks[i].transform);
                }
            }
        }

        private void AddLevelObject(AddLevelObjectCaskBack caskBack)
        {
            // Duplicates are ignored, so an object pays out once per activation.
            if (listObjectCaskBacks.Contains(caskBack))
                return;

            listObjectCaskBacks.Add(caskBack);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            onAddLevelObject -= AddLevelObject;
        }
    }
}
