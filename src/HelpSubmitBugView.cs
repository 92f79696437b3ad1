using UnityEngine;

namespace cyberio
{
    public class HelpSubmitBugView : MonoBehaviour
    {
    }
}
