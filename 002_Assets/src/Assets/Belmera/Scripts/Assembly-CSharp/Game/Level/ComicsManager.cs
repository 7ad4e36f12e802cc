/*
 * On Start, each ComicsResource entry checks a persistent resource in the active profile and
 * switches to its comic scene once the count reaches the entry's threshold. A companion key
 * records that the comic has been played: the resource name with "ComicsResource" appended, set to
 * 100.
 */
using Profile;
using System.Collections.Generic;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за комиксы в панели
    /// </summary>
    public class ComicsManager : MonoBehaviour
    {
        [SerializeField] private List<ComicsResource> listResource;

        private void Start()
        {
            // The loop runs every entry in list order.
            for (var i = 0; i < listResource.Count; i++)
            {
                listResource[i].CheckResourceToLoadingScene();
            }
        }
    }

    [System.Serializable]
    public class ComicsResource
    {
        [SerializeField] private Resource resourcePersisten;
        [SerializeField] private SceneField loadingScene;
        [SerializeField] private float countResourceToLoading;

        public void CheckResourceToLoadingScene()
        {
            var profiler = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            
            if(resourcePersisten == null)
                return;

            // A companion value of exactly 100 means the comic was already played.
            if (profiler.GetPersistentResourceCount(resourcePersisten.name + "ComicsResource") == 100)
                return;
            
            // The threshold is inclusive: with countResourceToLoading at 5, a count of 5 triggers
            // the switch. The flag is written right after the switch is requested.
            if(profiler.GetPersistentResourceCount(resourcePersisten.name) >= countResourceToLoading)
            {
                SceneSingleton<SceneSwitcher>.Instance.SwitchScene(loadingScene);
                profiler.SavePersistentResourceCount(resourcePersisten.name + "ComicsResource", 100);
            }
        }
    }
}
