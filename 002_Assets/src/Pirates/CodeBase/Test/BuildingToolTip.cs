/*
 * Tooltip content asset that ToolTipBuildings reads. Each Container pairs a Task with localization
 * keys and two resource lists. ToolTipBuildings finds the Container whose Task matches the hovered
 * task. It then shows the ResourceDemand label over the task's costs, and the ResourceIncome label
 * with each added resource as a green "+" entry. After those it shows the AndKeyLocalization text
 * and then the removed resources.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = ("Pirates/BuildingToolTip"))]
public class BuildingToolTip : ScriptableObject
{
    [SerializeField]
    private List<Container> listContainer;
    
    public List<Container> ListContainer => listContainer;
}

/// <summary>
/// Keys default to an empty string, so an unset key is still passed to localization rather than
/// being null.
/// </summary>
[System.Serializable]
public class Container
{
    [SerializeField]
    private Belmera.Game.TaskManagement.Task task;
    
    [SerializeField]
    private List<ContainerResource> listAddResource;
    [SerializeField]
    private List<ContainerResource> listRemoveResource;
    [SerializeField] [Belmera.Common.Localization.LocalizationKey]
    private string resourceDemand = string.Empty;
    public string ResourceDemand => resourceDemand;

    public Belmera.Game.TaskManagement.Task Task => task;
    
    [SerializeField] [Belmera.Common.Localization.LocalizationKey]
    private string resourceIncome = string.Empty;

    public string ResourceIncome => resourceIncome;
    public List<ContainerResource> ListAddResource => listAddResource;
    
    [SerializeField] [Belmera.Common.Localization.LocalizationKey]
    private string andKeyLocalization = string.Empty;
    public string AndKeyLocalization => andKeyLocalization;
    public List<ContainerResource> ListRemoveResource => listRemoveResource;
}
/// <summary>
/// One icon and amount row entry; Count is shown formatted with "f0", so 7 shows as "7".
/// </summary>
[System.Serializable]
public class ContainerResource
{
    [SerializeField]
    private Sprite sprite;
    [SerializeField]
    private int count;

    public Sprite Sprite => sprite;
    public int Count => count;
}
