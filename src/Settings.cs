using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The switches of the settings modal. Each gets its row (or button), keeps the new state in
    /// PlayerPrefs and redraws the row as ShowSettingsModal draws it: on in green, off in red.
    /// Music is on at 1, SFX is on at 0, shadows are on at 1 ("ShadowsEnabled").
    /// </summary>
    public class Settings
    {
        public static void ToggleMusic(GameObject music)
        {
            bool on = PlayerPrefs.GetInt("Music") != 1;
            PlayerPrefs.SetInt("Music", on ? 1 : 0);
            DrawSwitch(music, on);
            // The menu music is loaded again so the new setting takes effect.
            GameObject.Find("AudioController").GetComponent<AudioController>().LoadBackgroundMusic(AudioController.SoundToPlay.MENU_BACKGROUND);
        }

        public static void ToggleSFX(GameObject sfx)
        {
            bool on = PlayerPrefs.GetInt("SFX") != 0;
            PlayerPrefs.SetInt("SFX", on ? 0 : 1);
            DrawSwitch(sfx, on);
        }

        public static void ToggleShadows(GameObject shadows)
        {
            bool on = PlayerPrefs.GetInt("ShadowsEnabled") == 0;
            PlayerPrefs.SetInt("ShadowsEnabled", on ? 1 : 0);
            DrawSwitch(shadows, on);
        }

        // Connected: signs out of Facebook and shows the button disconnected. Otherwise the connect
        // modal offers the login (and its reward).
        public static void FacebookConnectToggle(Button facebookButton)
        {
            if (PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0")
            {
                FacebookManager.LogOut((success, result) =>
                {
                    facebookButton.transform.Find("FacebookConnectText").GetComponent<Text>().text = Translation.GetText("settings-disconnected");
                    facebookButton.GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
                });
            }
            else
            {
                ModalController.Instance().ConnectToFacebookModal();
            }
        }

        static void DrawSwitch(GameObject row, bool on)
        {
            row.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText(on ? "on" : "off");
            row.transform.Find("Button").GetComponent<Image>().color = Helpers.HexToColour(on ? "00AC7BFF" : "FF0000FF");
        }
    }
}
