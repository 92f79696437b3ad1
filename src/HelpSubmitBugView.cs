using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The bug report form of the help modal: Submit sends the text in the field to
    /// Help.SubmitBug, once there is some.
    /// </summary>
    public class HelpSubmitBugView : MonoBehaviour
    {
        InputField input;
        Button submit;

        void Start()
        {
            input = transform.Find("InfoPanel/InputField").GetComponent<InputField>();
            submit = transform.Find("InfoPanel/InputField/SubmitBtn").GetComponent<Button>();
            submit.onClick.AddListener(() => GetComponentInParent<Help>().SubmitBug(input.text));
        }

        void Update()
        {
            submit.interactable = input.text.Trim().Length > 0;
        }
    }
}
