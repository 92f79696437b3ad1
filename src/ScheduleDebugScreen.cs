/*
 * A Unity component with no fields or methods of its own.
 */
using UnityEngine;

namespace cyberio
{
    public class ScheduleDebugScreen : MonoBehaviour
    {
    }
}
