/*
 * Empty component with no fields or behaviour; attaching it adds nothing.
 */
using UnityEngine;
using Belmera.Game.TaskManagement;
using UnityEngine.EventSystems;
using Belmera.Utils.Singleton;
using Belmera.Platform;
using TMPro;

public class TutorialButtonBuildings : MonoBehaviour
{
    
}
