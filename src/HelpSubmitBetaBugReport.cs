/*
 * Unity component exposing one method that takes a default error message string.
 */
using System;
using UnityEngine;

namespace cyberio
{
    public class HelpSubmitBetaBugReport : MonoBehaviour
    {
        public void DefaultToReportBug(string defaultErrorMessage)
        {
            throw new NotImplementedException();
        }
    }
}
