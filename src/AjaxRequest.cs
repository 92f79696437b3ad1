using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Posts form fields, "action" among them, to the game's server and hands the reply to the callback.
    /// </summary>
    public class AjaxRequest : MonoBehaviour
    {
        public void Post(Dictionary<string, string> formFields, AjaxRequestWWWCallback callback)
        {
            throw new NotImplementedException();
        }
    }
}
