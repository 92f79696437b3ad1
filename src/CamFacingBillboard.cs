/*
 * Toggles enabled on every Renderer beneath this object, including those on inactive children.
 */
using System;
using UnityEngine;

namespace cyberio
{
    public class CamFacingBillboard : MonoBehaviour
    {
        public void SetVisible(bool visible)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                r.enabled = visible;
        }
    }
}
