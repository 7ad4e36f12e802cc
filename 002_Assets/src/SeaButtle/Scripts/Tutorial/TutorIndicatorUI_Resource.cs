/*
 * Empty MonoBehaviour with no fields or methods.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace SeaBattle
{

    public class TutorIndicatorUI_Resource : MonoBehaviour
    {
        
    }
}
