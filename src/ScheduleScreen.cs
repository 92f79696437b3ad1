using System;
using UnityEngine;

namespace cyberio
{
    public class ScheduleScreen : MonoBehaviour
    {
        public void drawScheduleScreen(short clubID)
        {
            throw new NotImplementedException();
        }
    }
}
