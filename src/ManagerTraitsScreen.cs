/*
 * A Unity MonoBehaviour component type with no members of its own.
 */
using UnityEngine;

namespace cyberio
{
    public class ManagerTraitsScreen : MonoBehaviour
    {
    }
}
