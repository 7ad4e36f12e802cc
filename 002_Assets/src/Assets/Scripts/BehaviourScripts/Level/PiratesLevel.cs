/*
 * Runs a pirate level's end-of-level flow. Init starts the end and goal trigger handlers named in
 * the level config and subscribes to trigger events. When the end trigger completes, the win menu
 * opens and the level stops. When the goal trigger completes, the star record and gold totals are
 * written to the active profile and saved. OnDestroy removes the subscription.
 */
using System;
using System.IO;
using System.Linq;
using Profile;
using Level;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Markert;
using UnityEngine;
using GameCursor;

public class PiratesLevel : Belmera.Game.Level.Level
{
    public Action onCheckGoldAchieves;
    [SerializeField] private Resource resourceLevel;

    public Resource ResourceLevel
    {
        get => resourceLevel;
    }
    private ITriggerHandler _endTrigger;
    private ITriggerHandler _goalTrigger;
    
    protected override void Init()
    {
        base.Init();
        // A PirateCheat.txt file in StreamingAssets switches cheats on for the session.
        if(File.Exists(Path.Combine(Application.streamingAssetsPath, "PirateCheat.txt")))
        {
            Belmera.Common.Cheats.Enabled = true;
        }
        AdvancedHighlight.ConcurrentGlows = 0;

        SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        var endTrigger = ((PiratesLevelConfig)LevelConfig).LevelEndTrigger;
        var goalTrigger = ((PiratesLevelConfig)LevelConfig).LevelGoalTrigger;
        
        // The goal trigger is only started when an end trigger exists; with no end trigger,
        // neither handler runs.
        if(endTrigger == null) return;
        
        _endTrigger = endTrigger.GetHandler();
        _endTrigger.Start();
        
        if(goalTrigger == null) return;
        _goalTrigger = goalTrigger.GetHandler();
        _goalTrigger.Start();
    }

    private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
    {
        // Any subtype other than completion is ignored.
        if(triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerComplete)return;

        if (triggerHandlerEvent.Target == _endTrigger)
        {
            WinMenuBase menu = FindObjectOfType<WinMenuBase>();
            // Guards against showing the win menu twice if completion is reported again.
            if (menu.IsOpen) return;
            menu.Show();
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = false;
        }

        if (triggerHandlerEvent.Target == _goalTrigger)
        {
            if (resourceLevel == null) return;
            PiratesPlayerProfile profileWin = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // Keeps the better of the menu's star count and the saved one: 2 stars now against 3
            // saved stores 3.
            float value = ((WinMenuLevel)FindObjectOfType<WinMenuBase>()).GetCountStar() >
                          profileWin.GetPersistentResourceCount(resourceLevel.name)
                ? ((WinMenuLevel)FindObjectOfType<WinMenuBase>()).GetCountStar()
                : profileWin.GetPersistentResourceCount(resourceLevel.name);
            profileWin.SavePersistentResourceCount(resourceLevel.name, value);
            FindObjectOfType<MarketManager>().BuyAll();
            SceneSingleton<ParticalWin>.Instance?.Partical();
            Started = false;

            // Gold earned is the level's count of the first on-level resource, and it is added to
            // both the Gold and GoldAchieves totals; for example, 40 earned with 100 saved gives
            // 140.
            float countResource = GetResourceCount(((PiratesLevelConfig)LevelConfig).OnLevelResources.First().Resource);

            profileWin.SavePersistentResourceCount(((PiratesLevelConfig)LevelConfig).Gold.name, countResource + profileWin.GetPersistentResourceCount(((PiratesLevelConfig)LevelConfig).Gold.name));
            profileWin.SavePersistentResourceCount(((PiratesLevelConfig)LevelConfig).GoldAchieves.name, countResource + profileWin.GetPersistentResourceCount(((PiratesLevelConfig)LevelConfig).GoldAchieves.name));
            onCheckGoldAchieves?.Invoke();
            SceneSingleton<CursorManager>.Instance.MoveCursor(CursorMove.Normal);
            
            // Persists everything written above in one save.
            SceneSingleton<ProfileManager>.Instance.SaveActiveProfile();
        }
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The null-conditional covers the event manager already being destroyed during scene
        // teardown.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
    }
}
