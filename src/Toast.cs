using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// The short messages that pop up over the screen (GameCanvas/Toast, OverlayCanvas/SaveToast
    /// and OverlayCanvas/MusicToast).
    /// </summary>
    public class Toast : MonoBehaviour
    {
        public void ShowToast(string text)
        {
            throw new NotImplementedException();
        }

        public void ShowSaveToast()
        {
            throw new NotImplementedException();
        }

        public void ShowSaveToastDone()
        {
            throw new NotImplementedException();
        }

        public void ShowSaveToastFailed()
        {
            throw new NotImplementedException();
        }

        public void ShowMusicToast(string songName)
        {
            throw new NotImplementedException();
        }
    }
}
