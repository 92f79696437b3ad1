using System;
using UnityEngine;

namespace cyberio
{
    public class ClubListScreen : MonoBehaviour
    {
        public void drawClubList(int opts)
        {
            throw new NotImplementedException();
        }
    }
}
