/*
 * Manages changing the manager name. Update enables the confirm button only for text of three or
 * more characters, ChangeUsername applies the new name locally at once and posts it to the server,
 * and ChangeUsernameCallback handles the reply. On a failed reply the name is rolled back to the
 * one saved before the change, except for a "bannedwords" error, where a translated default name
 * is stored and the change modal reopens. The static fields carry state from the request to its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

namespace cyberio
{
	public class UsernameChange : MonoBehaviour
	{
		public Button confirmUserButton;
		public Text usernameInput;
		/// <summary>
		/// Passed to ShowUsernameChangeModal when a banned name is rejected; set only through
		/// SetStartGameStatus.
		/// </summary>
		static bool startGame = false;
		/// <summary>
		/// Saved by ChangeUsername just before the overwrite so the callback can restore it; a
		/// second call before the first reply replaces it.
		/// </summary>
		static string previousUsername = string.Empty;

		private void Start () {
		}

		private void Update() {
            if (usernameInput != null)
            {
                // Counts the characters of the displayed text, so "ab" disables the button and
                // "abc" enables it.
                if (usernameInput.text.Length < 3)
                {
                    confirmUserButton.interactable = false;
                }
                else
                {
                    confirmUserButton.interactable = true;
                }
            }
		}

		public static void ChangeUsername(string username, bool showToast = true)
		{
			AjaxRequest ajaxRequest = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();

			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("action", "savemanagername");
			dictionary.Add("managername", username);
			dictionary.Add("custid", PlayerPrefs.GetString("prefservercid"));

			// The local name and profile are updated before the server answers, and the callback
			// undoes this on failure.
			ModalController.Instance().CloseModal();
			previousUsername = PlayerPrefs.GetString("playerusernamekey1234");
			PlayerPrefs.SetString("playerusernamekey1234", username);

            if(Game.GetInstance().ManagedProfile != null){
                Game.GetInstance().ManagedProfile.managerName = username;
            }

			// Returns before the reply arrives, so the UI refresh below shows the new name
			// straight away.
			ajaxRequest.Post(dictionary, new AjaxRequestWWWCallback(ChangeUsernameCallback));
			

			if (GameObject.Find("BottomBar"))
				UI.GetInstance().updateBottomBar();      
            if (GameObject.Find("SettingsModal"))
            {
                GameObject.Find("ChangeName").transform.Find("Button/Text").GetComponent<Text>().text = ManagerData.GetName();
            }
        }

        public static void ChangeUsernameCallback(WWW response)
        {
            
            JSONNode resultObj = JSON.Parse(response.text);
            // Convert.ToBoolean accepts only "true" or "false" in any letter case and throws on
            // any other text.
            bool success = System.Convert.ToBoolean((string)resultObj["success"]);
			Game.LogConsole("###ChangeUsernameCallback response.text: "+ response.text);
            if (!success) {
                string error = string.Empty;
                if (resultObj["error"] != null) {
                    error = System.Convert.ToString((string)resultObj["error"]);
                    if (error == "bannedwords") 
                    {
                        Helpers.ShowToast(Translation.GetText("name-not-allowed"));
                        PlayerPrefs.SetString("playerusernamekey1234", Translation.GetText("Squad-Manager"));
                        ModalController.Instance().ShowUsernameChangeModal(startGame);
                        if (GameObject.Find("TopBar"))
                            UI.GetInstance().UpdateTopBar();
                        if (GameObject.Find("BottomBar"))
                            UI.GetInstance().updateBottomBar();
                        if (GameObject.Find("SettingsModal"))
                        {
                            GameObject.Find("ChangeName").transform.Find("Button/Text").GetComponent<Text>().text = ManagerData.GetName();
                        }
                        
                    }
                }
				Game.LogConsole("Name Change previous name = "+previousUsername);
				// Skipped for bannedwords because that branch has already stored the default name;
				// a saved name of "null", in any letter case, is also not restored.
				if(previousUsername != null && previousUsername.ToLower() != "null" && error != "bannedwords"){
					PlayerPrefs.SetString("playerusernamekey1234", previousUsername);
                    if(Game.GetInstance().ManagedProfile != null){
                        Game.GetInstance().ManagedProfile.managerName = previousUsername;
                    }
				}
                // Runs for every failure, so the settings button shows previousUsername, even
                // after the bannedwords branch has set it above.
                if (GameObject.Find("SettingsModal"))
                {
                    GameObject.Find("ChangeName").transform.Find("Button/Text").GetComponent<Text>().text = previousUsername;
                }
            }
    }

    /// <summary>
    /// Stores the flag that the banned-name path later passes when it reopens the change modal.
    /// </summary>
    public static void SetStartGameStatus(bool isStartGame)
    {
        startGame = isStartGame;
    }
}
}
