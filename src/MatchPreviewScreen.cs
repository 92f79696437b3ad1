using System;
using UnityEngine;

namespace cyberio
{
    public class MatchPreviewScreen : MonoBehaviour
    {
        public void DrawMatchPreview()
        {
            throw new NotImplementedException();
        }
    }
}
