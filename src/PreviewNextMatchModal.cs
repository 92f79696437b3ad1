/*
 * A Unity component whose one method takes an opponent club id and a parameter array.
 */
using System;
using UnityEngine;

namespace cyberio
{
    public class PreviewNextMatchModal : MonoBehaviour
    {
        public void DrawNextMatchPreview(short oppID, object[] Params)
        {
            throw new NotImplementedException();
        }
    }
}
