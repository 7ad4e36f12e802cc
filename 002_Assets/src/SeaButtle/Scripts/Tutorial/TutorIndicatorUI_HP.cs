/*
 * Empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace SeaBattle
{

    public class TutorIndicatorUI_HP : MonoBehaviour
    {
        
    }
}
