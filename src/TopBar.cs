using System;
using UnityEngine;

namespace cyberio
{
    public class TopBar : MonoBehaviour
    {
        public void Init()
        {
            throw new NotImplementedException();
        }

        public void ShowManagedClub()
        {
            throw new NotImplementedException();
        }

        public void ShowUnmanagedClub(short clubID)
        {
            throw new NotImplementedException();
        }
    }
}
