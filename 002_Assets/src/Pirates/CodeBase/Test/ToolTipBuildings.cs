/*
 * Scene-wide tooltip that shows a building task's costs and rewards. Each Calculate method finds
 * the BuildingToolTip entry whose Task equals the given task and destroys the rows built for the
 * previous tooltip. It then instantiates new ToolTipContainer rows under parentNormal, places the
 * panel on screen and animates its scale up to one. DisableToolTip animates the scale to zero and
 * destroys the rows only once the shrink ends. _listGameObjects tracks the spawned rows, and
 * _scaleCoroutine keeps a single scale animation running at a time.
 */
using Level;
using Belmera.Game.TaskManagement;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipBuildings : SceneSingleton<ToolTipBuildings>
{
    [SerializeField]
    [LocalizationKey]
    private string keyLocalizationNotResource;
    [SerializeField]
    private Sprite spriteNormal;
    [SerializeField]
    private Sprite spriteNoResource;
    [SerializeField]
    private Color colorNormal;
    [SerializeField]
    private Color colorGreen;
    [SerializeField]
    private BuildingToolTip configBuilding;
    [SerializeField]
    private ToolTipContainer toolTipContainer;
    [SerializeField]
    private TextMeshProUGUI targetName;
    [SerializeField]
    private Image parentNormal;

    [SerializeField]
    private AnimationCurve animationCurveOpen;
    [SerializeField]
    private AnimationCurve animationCurveClose;

    /// <summary>
    /// Rows spawned for the tooltip on screen; created in Start, so the Calculate methods must not
    /// run before Start.
    /// </summary>
    private List<GameObject> _listGameObjects;

    /// <summary>
    /// Handle of the running scale animation, stopped before each new one so two lerps never drive
    /// the same scale.
    /// </summary>
    private Coroutine _scaleCoroutine;

    private void Start()
    {
        _listGameObjects = new List<GameObject>();
        // Starts hidden; the open animation grows from whatever scale is current.
        parentNormal.transform.localScale = Vector3.zero;
    }

    protected override void Init()
    {

    }

    /// <summary>
    /// Builds the "not enough resources" variant: the no-resource background, no title, one row
    /// with the message and one row with each cost icon and amount. pointToolTip must be supplied
    /// despite its default, because its position is read.
    /// </summary>
    public void CalculateNoResource(Task task, Transform pointToolTip = null)
    {
        List<Container> taskData = configBuilding.ListContainer;
        Container containerSelected = null;
        // Linear search that keeps the first match, so a duplicate entry for the same task is
        // never shown.
        for (int i = 0; i < taskData.Count; i++)
        {
            if (taskData[i].Task == task)
            {
                containerSelected = taskData[i];
                break;
            }
        }
        // An unknown task leaves the current tooltip, its rows and its scale untouched.
        if (containerSelected == null)
        {
            return;
        }
        if (_listGameObjects.Count > 0)
        {
            // Old rows are destroyed before the new ones are built, so rows from two tooltips
            // never stack.
            for (int i = _listGameObjects.Count - 1; i >= 0; i--)
            {
                Destroy(_listGameObjects[i]);
            }
            _listGameObjects.Clear();
        }
        parentNormal.sprite = spriteNoResource;
        targetName.gameObject.SetActive(false);
        ToolTipContainer toolTipCost = Instantiate(toolTipContainer, parentNormal.transform);
        _listGameObjects.Add(toolTipCost.gameObject);
        toolTipCost.SetText(LocalizationManager.Instance.GetString(keyLocalizationNotResource), colorNormal);
        ToolTipContainer rewardContainer = Instantiate(toolTipContainer, parentNormal.transform);
        _listGameObjects.Add(rewardContainer.gameObject);
        // All costs go into the same row as icon and amount pairs, and Mathf.Abs drops the sign,
        // so a cost of -3 shows as "3".
        for (int i = 0; i < containerSelected.Task.CurrentTaskCosts.Count; i++)
        {
            rewardContainer.SetImage(containerSelected.Task.CurrentTaskCosts[i].Resource.SpriteResource);
            rewardContainer.SetText(Mathf.Abs(containerSelected.Task.CurrentTaskCosts[i].ResourceCount).ToString("f0"), colorNormal);
        }
        // The panel is positioned before it grows, so it never animates at its old location.
        PositionToolTip(pointToolTip.position);
        if (_scaleCoroutine != null)
        {
            StopCoroutine(_scaleCoroutine);
        }
        _scaleCoroutine = StartCoroutine(OpenCloseToolTip(Vector3.one, animationCurveOpen));
    }

    /// <summary>
    /// Builds the normal variant. It shows the localized task description as the title and a cost
    /// row headed by the demand label. The reward row starts with the income label and each added
    /// resource in green, followed by the "and" text and the removed resources in the normal
    /// colour.
    /// </summary>
    public void CalculateToolTip(Task task, Vector3 pointToolTip)
    {
        List<Container> taskData = configBuilding.ListContainer;
        Container containerSelected = null;
        for (int i = 0; i < taskData.Count; i++)
        {
            if (taskData[i].Task == task)
            {
                containerSelected = taskData[i];
                break;
            }
        }
        if (containerSelected == null)
        {
            return;
        }
        if (_listGameObjects.Count > 0)
        {
            for (int i = _listGameObjects.Count - 1; i >= 0; i--)
            {
                Destroy(_listGameObjects[i]);
            }
            _listGameObjects.Clear();
        }
        parentNormal.sprite = spriteNormal;
        targetName.gameObject.SetActive(true);
        targetName.text = LocalizationManager.Instance.GetString(task.TaskDescription);
        ToolTipContainer toolTipCost = Instantiate(toolTipContainer, parentNormal.transform);
        _listGameObjects.Add(toolTipCost.gameObject);
        toolTipCost.SetText(LocalizationManager.Instance.GetString(containerSelected.ResourceDemand) + ":", colorNormal);
        for (int i = 0; i < task.CurrentTaskCosts.Count; i++)
        {
            toolTipCost.SetImage(task.CurrentTaskCosts[i].Resource.SpriteResource);
            // With "f0" a fractional amount is rounded, so 12.6 shows as "13".
            toolTipCost.SetText(Mathf.Abs(task.CurrentTaskCosts[i].ResourceCount).ToString("f0"), colorNormal);
        }
        ToolTipContainer rewardContainer = Instantiate(toolTipContainer, parentNormal.transform);
        _listGameObjects.Add(rewardContainer.gameObject);
        rewardContainer.SetText(LocalizationManager.Instance.GetString(containerSelected.ResourceIncome) + ":", colorNormal);
        // Each added resource appends three parts, so one entry with Count 5 shows as a green "+",
        // its sprite and a green "5".
        for (int i = 0; i < containerSelected.ListAddResource.Count; i++)
        {
            rewardContainer.SetText("+", colorGreen);
            rewardContainer.SetImage(containerSelected.ListAddResource[i].Sprite);
            rewardContainer.SetText(containerSelected.ListAddResource[i].Count.ToString("f0"), colorGreen);
        }
        rewardContainer.SetText(LocalizationManager.Instance.GetString(containerSelected.AndKeyLocalization), colorNormal);
        for (int i = 0; i < containerSelected.ListRemoveResource.Count; i++)
        {
            rewardContainer.SetImage(containerSelected.ListRemoveResource[i].Sprite);
            rewardContainer.SetText(containerSelected.ListRemoveResource[i].Count.ToString("f0"), colorNormal);
        }
        PositionToolTip(pointToolTip);
        if (_scaleCoroutine != null)
        {
            StopCoroutine(_scaleCoroutine);
        }
        _scaleCoroutine = StartCoroutine(OpenCloseToolTip(Vector3.one, animationCurveOpen));
    }

    /// <summary>
    /// Rows are destroyed in the completion callback, so the content stays visible while the panel
    /// shrinks. If a Calculate call stops this animation, the callback never runs, but that call
    /// clears the rows itself.
    /// </summary>
    public void DisableToolTip()
    {
        if (_scaleCoroutine != null)
        {
            StopCoroutine(_scaleCoroutine);
        }
        _scaleCoroutine = StartCoroutine(OpenCloseToolTip(Vector3.zero, animationCurveClose,()=> 
        {
            if (_listGameObjects.Count > 0)
            {
                for (int i = _listGameObjects.Count - 1; i >= 0; i--)
                {
                    Destroy(_listGameObjects[i]);
                }
                _listGameObjects.Clear();
            }
        }));
    }

    private void PositionToolTip(Vector3 point)
    {
        // Converts the world point with the main camera, then lets ScreenLimiterUI place the panel
        // using its size; the pivot is passed by ref so the limiter can change it.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
        Vector2 pivotToolTip = Vector2.down;
        SceneSingleton<ScreenLimiterUI>.Instance.CalculatePositionLimiter(parentNormal.transform, screenPoint, parentNormal.rectTransform.rect.width, parentNormal.rectTransform.rect.height, ref pivotToolTip);
    }

    /// <summary>
    /// Scales over 0.3 seconds of scaled time, so it does not advance while Time.timeScale is 0.
    /// Starting from the current scale lets an interrupted animation reverse smoothly.
    /// LerpUnclamped lets curve values above 1 overshoot the target. The last frame can sample past
    /// the curve's end: a time of 0.31 evaluates the curve at about 1.03.
    /// </summary>
    private System.Collections.IEnumerator OpenCloseToolTip(Vector3 endScale, AnimationCurve curve, System.Action onDestroy = null)
    {
        float time = 0;
        Vector3 startScale = parentNormal.transform.localScale;
        while (time < 0.30f)
        {
            time += Time.deltaTime;
            parentNormal.transform.localScale = Vector3.LerpUnclamped(startScale, endScale, curve.Evaluate(time / 0.30f));
            yield return null;
        }
        onDestroy?.Invoke();
    }
}
