using System;
using UnityEngine;

namespace cyberio
{
    public class CamFacingBillboard : MonoBehaviour
    {
        public void SetVisible(bool visible)
        {
            throw new NotImplementedException();
        }
    }
}
