/*
 * Holds a list of objects that other code reads through GetListGameObject and can test whether the
 * mouse is over any UI element; Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Walkthrough_MoveImage : MonoBehaviour
{
    [SerializeField] private float speedMove;
    [SerializeField] private List<GameObject> listGameObject;

    private Image _image;
    private RectTransform _rectTransform;

    private Vector3 _startPoint;
    private Vector3 _delta;
    private Vector3 _savePoint;
    
    private void Start()
    {
    }

    public List<GameObject> GetListGameObject()
    {
        return listGameObject;
    }
    
    private void Update()
    {
    }
    
    private bool IsPointerOverUIObject() 
    {
        PointerEventData eventPosition = new PointerEventData(EventSystem.current); 
        eventPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y); 
        List<RaycastResult> results = new List<RaycastResult>(); 
        
        // Needs an active EventSystem; raycasts through all of its raycasters at the mouse
        // position, and a hit on any UI element gives true.
        EventSystem.current.RaycastAll(eventPosition, results); 
        
        return results.Count > 0; 
    } 
}
