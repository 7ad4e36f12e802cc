/*
 * Inspector asset with four generation times and several percentage sliders limited to 0 to 100.
 * The properties return each percentage as a fraction by multiplying by 0.01, so a slider at 25
 * reads as 0.25. The generation times are returned unchanged.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Pirates/SeaButtle"))]
public class PirateSeaButtle : ScriptableObject
{
    [SerializeField] 
    private float generation_1_Time;
    [SerializeField]
    [Range(0,100)] 
    private float shot_Hole;
    [SerializeField]
    [Range(0, 100)] 
    private float ship_Fire;
    [SerializeField]
    [Range(0, 100)] 
    private float blocage;
    
    [SerializeField] 
    private float generation_2_Time;
    [SerializeField]
    [Range(0, 100)] 
    private float shipboard_Hole;
    [SerializeField]
    [Range(0, 100)] 
    private float flood;
    
    [SerializeField] 
    private float generation_3_Time;
    
    [SerializeField]
    [Range(0, 100)]
    private float grapnel;
    
    [SerializeField] 
    private float generation_4_Time;

    
    public float Generation_1_Time => generation_1_Time;
    /// <summary>
    /// For example, shot_Hole set to 40 gives ShotHole 0.4.
    /// </summary>
    public float ShotHole => shot_Hole*0.01f;
    public float ShipFire => ship_Fire*0.01f;
    public float Blocage => blocage * 0.01f;
    
    public float Generation_2_Time => generation_2_Time;
    public float ShipboardHole => shipboard_Hole*0.01f;

    public float Flood => flood * 0.01f;

    public float Generation_3_Time => generation_3_Time;

    public float Grapnel => grapnel * 0.01f;
    
    
    public float Generation_4_Time => generation_4_Time;
}
