/*
 * A MonoBehaviour component that declares no fields or methods of its own.
 */
using UnityEngine;

namespace cyberio
{
    public class ExampleClass : MonoBehaviour
    {
    }
}
