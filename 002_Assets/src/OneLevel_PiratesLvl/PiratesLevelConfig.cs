/*
 * Holds one level's inspector-set data as an asset that can be created from the asset menu, and
 * exposes all of it through read-only properties. Win conditions, dialogs and tutorials are
 * returned as sequences of LevelCondition for the base LevelConfig to consume. Resources are
 * reported as unlimited, the cheat resource name list is empty, and there are no loss conditions.
 * The star times, triggers and resources are only stored here for other code to read.
 */
using System.Linq;
using System.Collections.Generic;
using Level;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Conditions;
using Belmera.Game.Level;
using UnityEngine;
using Belmera.Game.Resources;
using Belmera.Common.Localization;

[CreateAssetMenu(menuName = ("Pirates/LevelConfig"))]
public class PiratesLevelConfig : LevelConfig
{
    [SerializeField] [LocalizationKey]
    private string _levelPrefixKey;

    [SerializeField]
    private string _levelNum;

    [SerializeField]
    private float _threeStarsTime;

    [SerializeField]
    private float _twoStarsTime;
    
    [SerializeField]
    private float _oneStarTime;

    [SerializeField]
    private List<AcceptabilityResource> _acceptabilityResources;
    
    [SerializeField]
    private List<LevelGoal> _winConditions;

    [SerializeField]
    private Bonus[] _restrictedBonuses;

    [SerializeField] 
    private List<Level.Dialogs.Dialog> _dialogs;
    
    [SerializeField] 
    private List<Level.Tutorial.Tutorial> _tutorials;

    [SerializeField]
    private BaseTrigger _levelGoalTrigger;

    [SerializeField]
    private BaseTrigger _levelStartTrigger;

    [SerializeField]
    private BaseTrigger _levelEndTrigger;
    
    [Header("PersistenResource")]

    [SerializeField] 
    private Resource gold;
    [SerializeField]
    private Resource goldAchieves;

    [Header("Expedition Resource")] 
    [SerializeField]
    private Resource winExpeditionResource;
    
    private LevelConfig _levelConfigImplementation;
    /// <summary>
    /// Fixed to false, so this config never limits resources.
    /// </summary>
    public override bool ResourcesAreLimited => false;
    /// <summary>
    /// The empty sequence is created once when the asset is constructed and shared by every read.
    /// </summary>
    public override IEnumerable<string> CheatResourcesNames { get; } = Enumerable.Empty<string>();
    public override IEnumerable<LevelCondition> WinConditions => _winConditions;
    /// <summary>
    /// Always empty, so this config gives the level no way to be lost through conditions.
    /// </summary>
    public override IEnumerable<LevelCondition> LooseConditions => Enumerable.Empty<LevelCondition>();
    /// <summary>
    /// The serialized dialog list is returned as-is, so every dialog entry counts as a level
    /// condition.
    /// </summary>
    public override IEnumerable<LevelCondition> Dialogs => _dialogs;
    public override IEnumerable<LevelCondition> Tutorials => _tutorials;
    /// <summary>
    /// Returns the serialized array itself, so writes to its elements change the asset's data.
    /// </summary>
    public Bonus[] RestrictedBonuses => _restrictedBonuses;
    
    public string LevelPrefixKey => _levelPrefixKey;
    public string LevelNum => _levelNum;
    public float ThreeStarsTime => _threeStarsTime;
    public float TwoStarsTime => _twoStarsTime;
    public float OneStarTime => _oneStarTime;
    /// <summary>
    /// Returns the serialized list itself rather than a copy.
    /// </summary>
    public List<AcceptabilityResource> AcceptabilityResources => _acceptabilityResources;
    public BaseTrigger LevelGoalTrigger => _levelGoalTrigger;
    public BaseTrigger LevelStartTrigger => _levelStartTrigger;
    public BaseTrigger LevelEndTrigger => _levelEndTrigger;
    public Resource Gold => gold;
    public Resource GoldAchieves => goldAchieves;
    public Resource WinExpeditionResource => winExpeditionResource;
}
