using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The short messages that pop up over the screen (GameCanvas/Toast, OverlayCanvas/SaveToast
    /// and OverlayCanvas/MusicToast): the message goes in the child "Text", the toast shows and
    /// hides the message again after a few seconds.
    /// </summary>
    public class Toast : MonoBehaviour
    {
        const float SHOW_SECONDS = 3f;
        Coroutine hiding;

        public void ShowToast(string text)
        {
            transform.Find("Text").GetComponent<Text>().text = text;
            transform.Find("Text").gameObject.SetActive(true);
            gameObject.SetActive(true);
            if (hiding != null)
            {
                StopCoroutine(hiding);
            }
            hiding = StartCoroutine(HideAfterShowing());
        }

        IEnumerator HideAfterShowing()
        {
            yield return new WaitForSeconds(SHOW_SECONDS);
            hiding = null;
            // The toast itself stays active, as the screens find it by name (GameObject.Find("Toast")).
            transform.Find("Text").gameObject.SetActive(false);
        }

        public void ShowSaveToast()
        {
            ShowToast(Translation.GetText("saving"));
        }

        public void ShowSaveToastDone()
        {
            ShowToast(Translation.GetText("saved"));
        }

        public void ShowSaveToastFailed()
        {
            ShowToast(Translation.GetText("save-failed"));
        }

        public void ShowMusicToast(string songName)
        {
            ShowToast(songName);
        }
    }
}
