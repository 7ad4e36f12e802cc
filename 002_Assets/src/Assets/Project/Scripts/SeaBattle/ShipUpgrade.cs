/*
 * Applies a ship's upgraded look. ShipUpgrade reads the applied upgrade level from the active
 * profile and runs the matching one of ten inspector-configured Upgrade sets. Each Upgrade
 * switches on its guns and colonists and swaps the sail, front, bracket, rail, gun and nose
 * sprites. SetUpgrade runs at Init and again from ShipUpgradeManager.UpgradeShip.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class ShipUpgrade:SceneSingleton<ShipUpgrade>
    {
        [SerializeField] private Resource resourceUpgrade;
        [SerializeField] private Upgrade Level_1;
        [SerializeField] private Upgrade Level_2;
        [SerializeField] private Upgrade Level_3;
        [SerializeField] private Upgrade Level_4;
        [SerializeField] private Upgrade Level_5;
        [SerializeField] private Upgrade Level_6;
        [SerializeField] private Upgrade Level_7;
        [SerializeField] private Upgrade Level_8;
        [SerializeField] private Upgrade Level_9;
        [SerializeField] private Upgrade Level_10;

        protected override void Init()
        {
            SetUpgrade();
        }

        /// <summary>
        /// Only the set matching the stored level runs; the sets for lower levels are not applied
        /// first.
        /// </summary>
        public void SetUpgrade()
        {
            var playerProfile = ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>();

            // The value is truncated to int, and a missing entry reads as 0. A value of 0 or above
            // 10 matches no branch and leaves the ship unchanged.
            int currentUpgrade = (int) playerProfile.GetPersistentResourceCount(resourceUpgrade.name);

            if (currentUpgrade == 1)
            {
                Level_1.SelectUpgrade();
            }
            if (currentUpgrade == 2)
            {
                Level_2.SelectUpgrade();
            }
            if (currentUpgrade == 3)
            {
                Level_3.SelectUpgrade();
            }
            if (currentUpgrade == 4)
            {
                Level_4.SelectUpgrade();
            }
            if (currentUpgrade == 5)
            {
                Level_5.SelectUpgrade();
            }
            if (currentUpgrade == 6)
            {
                Level_6.SelectUpgrade();
            }
            if (currentUpgrade == 7)
            {
                Level_7.SelectUpgrade();
            }
            if (currentUpgrade == 8)
            {
                Level_8.SelectUpgrade();
            }
            if (currentUpgrade == 9)
            {
                Level_9.SelectUpgrade();
            }
            if (currentUpgrade == 10)
            {
                Level_10.SelectUpgrade();
            }
        }
    }

    /// <summary>
    /// One level's visual configuration, edited in the inspector as part of ShipUpgrade.
    /// </summary>
    [Serializable]
    public class Upgrade 
    {
        [SerializeField] private List<GameObject> listGun;
        [SerializeField] private List<GameObject> listColonist;
        
        [SerializeField] private SpriteRenderer spriteRenderSail;
        [SerializeField] private Sprite spriteSail;
        
        [SerializeField] private List<SpriteRenderer> listSpriteRenderFront;
        [SerializeField] private List<Sprite> listSpriteFront;

        [SerializeField] private SpriteRenderer spriteRenderBracket;
        [SerializeField] private Sprite spriteBracket;
        
        [SerializeField] private List<SpriteRenderer> listSpriteRenderRailBlocs;
        [SerializeField] private List<Sprite> listSpriteRailBlocs;
        
        [SerializeField] private List<SpriteRenderer> spriteRenderGun;
        [SerializeField] private Sprite spriteGun;
        
        [SerializeField] private SpriteRenderer spriteRenderNose;
        [SerializeField] private Sprite spriteNose;
        
        /// <summary>
        /// Only switches objects on and overwrites sprites; nothing here deactivates objects
        /// enabled by an earlier call.
        /// </summary>
        public void SelectUpgrade()
        {
            for (int i = 0; i < listGun.Count; i++)
            {
                // A GameObject's gameObject property returns itself, so this activates each listed
                // object.
                listGun[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < listColonist.Count; i++)
            {
                listColonist[i].gameObject.SetActive(true);
            }

            // An unassigned sprite field clears the renderer's sprite.
            spriteRenderSail.sprite = spriteSail;

            // Renderers and sprites are paired by index, so listSpriteFront needs at least as many
            // entries as listSpriteRenderFront.
            for (int i = 0; i < listSpriteRenderFront.Count; i++)
            {
                listSpriteRenderFront[i].sprite = listSpriteFront[i];
            }

            spriteRenderBracket.sprite = spriteBracket;

            // The same index pairing applies here: listSpriteRailBlocs must be at least as long as
            // listSpriteRenderRailBlocs.
            for (int i = 0; i < listSpriteRenderRailBlocs.Count; i++)
            {
                listSpriteRenderRailBlocs[i].sprite = listSpriteRailBlocs[i];
            }
            
            // Every gun renderer gets the same gun sprite.
            for (int i = 0; i < spriteRenderGun.Count; i++)
            {
                spriteRenderGun[i].sprite = spriteGun;
            }

            spriteRenderNose.sprite = spriteNose;

        }
    }
}
