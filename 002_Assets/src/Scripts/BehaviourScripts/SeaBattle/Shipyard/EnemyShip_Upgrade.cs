/*
 * Dresses the enemy ship for the current level. It picks a sprite set by the level number taken
 * from the scene name, enables one random cursed pirate and lets action generation run.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyShip_Upgrade : MonoBehaviour
{
    [SerializeField] private List<SpriteRenderer> listSpriteRender;
    [SerializeField] private List<Sprite> listSprite_lvl_1;
    [SerializeField] private List<Sprite> listSprite_lvl_2;
    [SerializeField] private List<Sprite> listSprite_lvl_3;
    [SerializeField] private List<GameObject> listCursedPirate;
    private void Start()
    {
        string levelDigits =  "";
        string scene = SceneManager.GetActiveScene().name;
        // Every digit in the name is concatenated, so Level7 gives 7; a name with no digits makes
        // the conversion throw.
        foreach (char c in scene)
        {
            if (char.IsDigit(c))
            {
                levelDigits += c;
            }
        }

        int shipIndex = System.Convert.ToInt32(levelDigits) + 1;
        
        // Levels 0 to 3 use set 1, 4 to 7 use set 2 and 8 to 11 use set 3, while higher numbers
        // keep the current sprites; each set needs one sprite per renderer.
        if (shipIndex <= 4)
        {
            for (int i = 0; i < listSpriteRender.Count; i++)
            {
                listSpriteRender[i].sprite = listSprite_lvl_1[i];
            }
        }
        else if (shipIndex <= 8)
        {
            for (int i = 0; i < listSpriteRender.Count; i++)
            {
                listSpriteRender[i].sprite = listSprite_lvl_2[i];
            }
        }
        else if (shipIndex <= 12)
        {
            for (int i = 0; i < listSpriteRender.Count; i++)
            {
                listSpriteRender[i].sprite = listSprite_lvl_3[i];
            }
        }
        
        listCursedPirate[Random.Range(0, listCursedPirate.Count)].SetActive(true);
        SeaBattle.GenerationActionToGraph.isStopGeneration = false;
    }
}
