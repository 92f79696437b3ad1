/*
 * Builds and wires ModalController's confirmation, text, save/load, rate-app and settings dialogs.
 * The Show methods choose a prefab from the platform flags Game.isInternational and
 * Game.isDesktop, load it from Resources or through UI.LoadScreenFromAssetBundleOrResources, and
 * pass it to DisplayModal with a title. When DisplayModal returns a modal, most of them fill named
 * children under BottomPanel or TopPanel with translated text and add button listeners. The static
 * helpers reach the shared controller through Instance() and send shop and signing confirmations
 * through the four-argument ShowConfirmModal. Closing is left to CloseModal, CloseAllModals or the
 * caller's callbacks, and the settings dialog reads PlayerPrefs and game state to decide which
 * rows to show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        #region Shop Modals
        /// <summary>
        /// Shows a purchase confirmation with the price on the confirm button. International builds
        /// load Modals/PurchaseConfirmModal_Int and other builds load
        /// StartUpFiles/PurchaseConfirmModal. An empty btnText falls back to the translated
        /// "confirm" label. The confirm listener only invokes confirmOnclick and does not close the
        /// modal, so that action has to close it; cancel closes it through CloseModal.
        /// </summary>
        public void ShowPurchaseConfrimModal(string title, string message, Action confirmOnclick, int cost, string btnText = "")
        {
            GameObject InAppModal;
            InAppModal = (Game.isInternational) ? Resources.Load<GameObject>("Modals/PurchaseConfirmModal_Int") : Resources.Load<GameObject>("StartUpFiles/PurchaseConfirmModal");
            GameObject inappModal = DisplayModal(InAppModal, title);

            // DisplayModal can return null. Stopping here keeps the Find calls below from running
            // on a missing object.
            if (inappModal == null)
            {
                return;
            }
            inappModal.transform.Find("BottomPanel/ModalText ").GetComponent<UnityEngine.UI.Text>().text = message;
            inappModal.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = btnText == string.Empty ? Translation.GetText("confirm") : btnText;
            // The cost is shown as a plain integer with no currency or grouping: 250 becomes
            // "250".
            inappModal.transform.Find("BottomPanel/ConfirmBtn/Amount").GetComponent<UnityEngine.UI.Text>().text = cost.ToString();
            inappModal.transform.Find("BottomPanel/ConfirmBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                confirmOnclick();
            });
            inappModal.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("cancel");
            inappModal.transform.Find("BottomPanel/CancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                CloseModal();
            });
        }


        /// <summary>
        /// Shows the standard two-button confirmation. International builds load ConfirmModal_Int
        /// from the Resources root, desktop builds load Modals/ConfirmModal_Desktop, and all others
        /// load StartUpFiles/ConfirmModal. isInternational is checked first, so a build with both
        /// flags gets the international prefab. Confirm runs only confirmOnclick and leaves the
        /// modal open; cancel closes it via CloseModal.
        /// </summary>
        public void ShowConfirmModal(string title, string message, Action confirmOnclick, string btnText = "")
        {

            string resourcePath = "Modals";
            string resourceName = "ConfirmModal";

            if (Game.isInternational)
            {
                resourceName = "ConfirmModal_Int";
            }
            else if (Game.isDesktop)
            {
                // resourcePath is used only in this branch. The other two branches build their
                // full paths directly.
                resourceName = resourcePath + "/ConfirmModal_Desktop";
            }
            else
            {
                resourceName = "StartUpFiles/" + "ConfirmModal";
            }

            GameObject ConfirmModal = Resources.Load<GameObject>(resourceName);
            GameObject confirmModal = DisplayModal(ConfirmModal, title);


            if (confirmModal == null)
            {
                return;
            }

            confirmModal.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            // An empty btnText, which is the default, uses the translated "confirm" label; any
            // other value is shown as given.
            confirmModal.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = btnText == string.Empty ? Translation.GetText("confirm") : btnText;
            confirmModal.transform.Find("BottomPanel/ConfirmBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                confirmOnclick();
            });

            confirmModal.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("cancel");
            confirmModal.transform.Find("BottomPanel/CancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                CloseModal();
            });

        }

        /// <summary>
        /// Overload with caller-supplied cancel behaviour and button labels. Desktop loads
        /// ConfirmModal_Desktop from the Resources root and other platforms load
        /// StartUpFiles/ConfirmModal; the international flag is not consulted here. Neither button
        /// closes the modal by itself, so confirmOnclick and CancelOnclick must do that. Empty
        /// label strings fall back to the translated "confirm" and "cancel" texts.
        /// </summary>
        public void ShowConfirmModal(string title, string message, Action confirmOnclick, string confirmBtnText, Action CancelOnclick, string cancelBtnText)
        {
            if (Game.isDesktop)
            {
                GameObject ConfirmModal = Resources.Load<GameObject>("ConfirmModal_Desktop");
                GameObject confirmModal = DisplayModal(ConfirmModal, title);

                // Both branches return early when no modal is displayed.
                if (confirmModal == null)
                {
                    return;
                }

                confirmModal.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
                confirmModal.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = confirmBtnText == string.Empty ? Translation.GetText("confirm") : confirmBtnText;
                confirmModal.transform.Find("BottomPanel/ConfirmBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                    confirmOnclick();
                });

                confirmModal.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = cancelBtnText == string.Empty ? Translation.GetText("cancel") : cancelBtnText;
                confirmModal.transform.Find("BottomPanel/CancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                    // Unlike the shorter overload, cancel does not call CloseModal. A
                    // CancelOnclick that doesn't close the modal leaves it on screen.
                    CancelOnclick();
                });
            }
            else
            {
                // Same wiring as the desktop branch; only the prefab path differs.
                GameObject ConfirmModal = Resources.Load<GameObject>("StartUpFiles/ConfirmModal");
                GameObject confirmModal = DisplayModal(ConfirmModal, title);

                if (confirmModal == null)
                {
                    return;
                }

                confirmModal.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
                confirmModal.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = confirmBtnText == string.Empty ? Translation.GetText("confirm") : confirmBtnText;
                confirmModal.transform.Find("BottomPanel/ConfirmBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                    confirmOnclick();
                });

                confirmModal.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = cancelBtnText == string.Empty ? Translation.GetText("cancel") : cancelBtnText;
                confirmModal.transform.Find("BottomPanel/CancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                    CancelOnclick();
                });
            }
        }

        /// <summary>
        /// Confirms an in-app product purchase. Only purchaseType 0 and 3 show a modal, and both do
        /// the same thing; any other value returns without showing anything. The title, message and
        /// button label are all the translated "confirm" text. On confirm the purchase starts
        /// first, and then CloseAllModals closes the whole stack rather than just this modal.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(string purchaseName, GameObject transform, int purchaseType)
        {
            switch (purchaseType)
            {
                case 0:
                    Instance().ShowConfirmModal(Translation.GetText("confirm"),
                                                Translation.GetText("confirm"),
                                                () => {
                                                    // On a GameObject, .gameObject returns that same
                                                    // object, so the passed-in object goes to
                                                    // Shop.PurchaseInAppProduct unchanged.
                                                    Shop.PurchaseInAppProduct(purchaseName, transform.gameObject);
                                                    Instance().CloseAllModals();
                                                }, Translation.GetText("confirm")
                    );
                    break;
                case 3:
                    Instance().ShowConfirmModal(Translation.GetText("confirm"),
                                                Translation.GetText("confirm"),
                                                () => {
                                                    Shop.PurchaseInAppProduct(purchaseName, transform.gameObject);
                                                    Instance().CloseAllModals();
                                                }, Translation.GetText("confirm")
                    );
                    break;
            }
        }

        /// <summary>
        /// Confirms a cash injection. Here the order is reversed from the product overload: the
        /// confirmation modal closes first, and only then does Shop.GiveCashInjection run with the
        /// amount, object and value as given.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(double amount, GameObject obj, short value)
        {
            Instance().ShowConfirmModal(Translation.GetText("confirm"),
                                        Translation.GetText("confirm"),
                                        () => {
                                            Instance().CloseModal();
                                            Shop.GiveCashInjection(amount, obj, value);
                                        }, Translation.GetText("confirm")
            );
        }

        /// <summary>
        /// Same pattern for club points: close the confirmation, then call Shop.GiveClubPoints with
        /// the points, the credits to take and the object.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(int clubPoints, int creditsToTake, GameObject obj)
        {
            Instance().ShowConfirmModal(Translation.GetText("confirm"),
                                        Translation.GetText("confirm"),
                                        () => {
                                            Instance().CloseModal();
                                            Shop.GiveClubPoints(clubPoints, creditsToTake, obj);
                                        }, Translation.GetText("confirm")
            );
        }

        #endregion

        #region General Modals

        /// <summary>
        /// Confirms signing a player. Only purchaseType 4 is handled; other values show nothing.
        /// The clubID goes through Player.GetClubID before Player.SignPlayer is called with true as
        /// its third argument.
        /// </summary>
        public static void ShowConfirmModalToConfirmPurchase(int playerID, int clubID, int purchaseType)
        {
            switch (purchaseType)
            {
                case 4:
                    Instance().ShowConfirmModal(Translation.GetText("confirm"),
                                                Translation.GetText("confirm"),
                                                () => {
                                                    // The modal is closed before signing. If CloseModal
                                                    // or SignPlayer throws, the exception is swallowed
                                                    // and a "Failed" toast appears instead; unless
                                                    // CloseModal itself threw, the confirmation is
                                                    // already gone by then.
                                                    try
                                                    {
                                                        Instance().CloseModal();
                                                        Player.SignPlayer(playerID, Player.GetClubID(clubID), true);
                                                    }
                                                    catch
                                                    {
                                                        Helpers.ShowToast("Failed");
                                                    }
                                                }, Translation.GetText("confirm")
                    );
                    break;
            }
        }

        /// <summary>
        /// Shows the cloud backup prompt, loading CloudBackupModal from the Modals folder through
        /// the UI helper, which can take it from an asset bundle or from Resources. The button
        /// labels are always the translated "confirm" and "cancel", and confirm runs only
        /// confirmOnclick.
        /// </summary>
        public void ShowCloudBackupModal(string title, string message, Action confirmOnclick, Action cancelOnclick = null)
        {
            GameObject CloudBackupModalObj = null;
            // The helper takes the variable by ref and also returns the loaded object. The return
            // value is what gets displayed.
            CloudBackupModalObj = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref CloudBackupModalObj, "CloudBackupModal", "Modals");
            GameObject obj = DisplayModal(CloudBackupModalObj, title);

            // If there's no parameter assigned then set it to close the modal
            if (cancelOnclick == null)
            {
                cancelOnclick = () => {
                    CloseModal();
                };
            }

            obj.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            obj.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("confirm");
            obj.transform.Find("BottomPanel/ConfirmBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                confirmOnclick();
            });

            obj.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("cancel");
            obj.transform.Find("BottomPanel/CancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                cancelOnclick();
            });

        }

        /// <summary>
        /// Shows a message on its own. Desktop uses ConfirmModal_Desktop from the Resources root,
        /// and other platforms load NotificationModal from the Modals folder through the
        /// asset-bundle-or-Resources loader. Only the ModalText child is filled, so any buttons in
        /// the prefab get no listeners from this method.
        /// </summary>
        public void ShowTextModal(string title, string message)
        {
            GameObject ConfirmModal = null;
            GameObject confirmModal = null;


            if (Game.isDesktop)
            {
                ConfirmModal = Resources.Load<GameObject>("ConfirmModal_Desktop");
                confirmModal = DisplayModal(ConfirmModal, title);

                if (confirmModal == null)
                {
                    return;
                }

                confirmModal.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            }
            else
            {
                ConfirmModal = null;
                ConfirmModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref ConfirmModal, "NotificationModal", "Modals");
                confirmModal = DisplayModal(ConfirmModal, title);

                if (confirmModal == null)
                {
                    return;
                }

                confirmModal.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            }
        }

        /// <summary>
        /// Shows the save/load slot list, using Modals/SaveLoadModal_Desktop on desktop and
        /// StartUpFiles/SaveLoadModal elsewhere. isLoadGame picks load mode when true and save mode
        /// when false, which is how the settings Save and Load buttons call it.
        /// </summary>
        public void ShowSaveLoadModal(bool isLoadGame, bool isNewGame = false)
        {
            string path = Game.isDesktop ? "Modals/SaveLoadModal_Desktop" : "StartUpFiles/SaveLoadModal";
            GameObject SaveLoadModal = Resources.Load<GameObject>(path);
            GameObject saveLoadModal = DisplayModal(SaveLoadModal, Translation.GetText("save-load-game"));

            if (saveLoadModal == null)
            {
                return;
            }

            // SaveLoadScreen.init takes isNewGame first and isLoadGame second, the reverse of this
            // method's parameter order. The slots are then drawn through SaveLoadScreen.instance
            // right after init.
            SaveLoadScreen.init(isNewGame, isLoadGame);
            SaveLoadScreen.instance.drawSaveSlots();

            // Reached only when the modal was displayed; the early return above leaves
            // modalPanelActive as it was.
            modalPanelActive = false;
        }

        /// <summary>
        /// Reports whether any entry in activeModals has a name containing "SaveLoadModal". The
        /// substring match covers both SaveLoadModal and SaveLoadModal_Desktop, and an empty list
        /// gives false.
        /// </summary>
        public bool IsSaveLoadModalActive()
        {
            bool foundModal = false;
            foreach (GameObject modal in activeModals)
            {
                if (modal.name.Contains("SaveLoadModal"))
                {
                    foundModal = true;
                    break;
                }

            }
            return foundModal;
        }

        /// <summary>
        /// Shows the rate prompt unless the player opted out. PlayerPrefs.GetInt returns 0 for a
        /// missing key, so an unset RATE_DONT_SHOW_STATUS converts to false and the prompt shows;
        /// any nonzero value hides it. Passing pressedInSettings as true bypasses that flag.
        /// Desktop loads RateAppModal_Desktop from the Resources root and others load
        /// StartUpFiles/RateAppModal.
        /// </summary>
        public void ShowRateAppModal(bool pressedInSettings = false)
        {
            if (Game.isDesktop)
            {
                if (!Convert.ToBoolean(PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS")) || pressedInSettings)
                {
                    GameObject RateAppModal = Resources.Load<GameObject>("RateAppModal_Desktop");
                    GameObject rateAppModal = DisplayModal(RateAppModal, Translation.GetText("rate-app"));
                }
            }
            else
            {
                if (!Convert.ToBoolean(PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS")) || pressedInSettings)
                {
                    GameObject RateAppModal = Resources.Load<GameObject>("StartUpFiles/RateAppModal");
                    GameObject rateAppModal = DisplayModal(RateAppModal, Translation.GetText("rate-app"));
                }
            }
        }

        /// <summary>
        /// Returns the Resources path of the settings prefab. International is checked before
        /// desktop, so a build with both flags gets Modals/SettingsModal_Int.
        /// </summary>
        public string GetCorrectSettingsModalString()
        {
            if (Game.isInternational)
            {
                return "Modals/SettingsModal_Int";
            }
            else if (Game.isDesktop)
            {
                return "Modals/SettingsModal_Desktop";
            }
            else
            {
                return "StartUpFiles/SettingsModal";
            }
        }

    /// <summary>
    /// Builds the settings dialog from the prefab named by GetCorrectSettingsModalString and fills
    /// its rows from PlayerPrefs, translations and game state. Rows are shown or hidden by
    /// platform, by build flags, and by whether a game is loaded, which is a nonzero current club
    /// ID. The toggle buttons pass their whole row's GameObject to the Settings helpers.
    /// </summary>
    public void ShowSettingsModal()
		{
            string resourcePath = GetCorrectSettingsModalString();

            GameObject SettingsModal = Resources.Load<GameObject>(resourcePath);
			GameObject settingsModal = DisplayModal (SettingsModal, Translation.GetText ("settings"));

			if (settingsModal == null) {
				return;
			}

			// Set only after the modal has been displayed; a null result returns before the flag
			// changes.
			settingsPanelActive = true;

			//Sets name of the Model to remove from the list of active modals
			settingsModal.name = "SettingsModal";

			// *Customer ID
			var customerID = PlayerPrefs.GetString("prefservercid", string.Empty);
			// A stored customer ID is shown as "#D", then its value in upper-case hexadecimal,
			// then "X". For example, "255" becomes 255, then "ff", then "#DFFX". Convert.ToInt32
			// throws on a value that is not a decimal integer. With no stored ID the label is left
			// empty.
			if(!string.IsNullOrEmpty(customerID))
				customerID = "#D" + Convert.ToString(Convert.ToInt32(customerID), 16).ToUpper() + "X";
			settingsModal.transform.Find("TopPanel/CustomerID").GetComponent<Text>().text = customerID;

			// Every row lookup after this point is relative to BottomPanel/SettingsContents. If a
			// named child is missing, Find returns null and the chained call on it throws.
			var settingsContents = settingsModal.transform.Find("BottomPanel/SettingsContents").gameObject;

			//Language
			var languageButton = settingsContents.transform.Find("Language/Button").gameObject;
			// The language button opens ShowLanguageModal. Its label is set further down by
			// looking up the saved language in Constants.AVAILABLE_LANGUAGES.
			languageButton.GetComponent<Button>().onClick.AddListener(() => {
                Instance().ShowLanguageModal();
			});

			//Get Current Language based on Local Storage
			var currentLanguage =  Translation.GetSavedLanguage();

			//Tutorial
			settingsContents.transform.Find("Tutorial").gameObject.SetActive(false);

			//Rate App
			if (!Game.isDesktop) {
				// Rate App is offered only on non-desktop builds. Its button calls
				// ShowRateAppModal(true), so the opt-out preference is ignored when the player
				// asks from here.
				var rateAppBtn = settingsContents.transform.Find("RateAppBtn/Button").GetComponent<Button> ();
				rateAppBtn.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("rate-app");

				var rateAppLabel = settingsContents.transform.Find ("RateAppBtn/Text").gameObject;
				rateAppLabel.transform.GetComponent<Text> ().text = Translation.GetText ("rate-app");

				settingsContents.transform.Find ("RateAppBtn").gameObject.SetActive (true);

				rateAppBtn.onClick.AddListener (() => {
					ShowRateAppModal (true);
				});
			} else {
				settingsContents.transform.Find ("RateAppBtn").gameObject.SetActive (false);
			}

			//Link Device
			settingsContents.transform.Find("LinkDevice").gameObject.SetActive(false);

			//PlayCentre
			settingsContents.transform.Find("PlayCentre").gameObject.SetActive(false);

			//Set Language
			settingsContents.transform.Find("Language/Button/Text").GetComponent<Text>().text = Constants.AVAILABLE_LANGUAGES[currentLanguage];
			settingsContents.transform.Find("Music/Text").GetComponent<Text>().text = Translation.GetText("music");

			//Set Music according to Local Storage (Saved Game Stats)
			if(PlayerPrefs.GetInt("Music") == 1) {
				// Music counts as on only when the stored value is exactly 1. A missing key reads
				// as 0, so music shows as off by default.
				settingsContents.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			} else {
				settingsContents.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				settingsContents.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
			}

			settingsContents.transform.Find("Music/Button").GetComponent<Button>().onClick.AddListener(() => {
				// Settings.ToggleMusic receives the whole Music row rather than just its button.
				Settings.ToggleMusic(settingsContents.transform.Find("Music").gameObject);
			});

			//Set SFX According to Local Storage(Saved Game Stats)
			if(PlayerPrefs.GetInt("SFX") == 0) {
				// SFX uses the opposite convention from Music: 0 means on. A missing key reads as
				// 0, so sound effects show as on by default.
				settingsContents.transform.Find("SFX/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			} else {
				settingsContents.transform.Find("SFX/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				settingsContents.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
			}

			settingsContents.transform.Find("SFX/Button").GetComponent<Button>().onClick.AddListener(() => {
				Settings.ToggleSFX(settingsContents.transform.Find("SFX").gameObject);
			});

			//Shadows
			if (PlayerPrefs.GetInt ("ShadowsEnabled") == 0) {
				// For shadows, 0 means off, and a missing key also reads as 0; any other value
				// means on.
				settingsContents.transform.Find("Shadows/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				settingsContents.transform.Find("Shadows/Button").GetComponent<Image> ().color = Helpers.HexToColour ("FF0000FF");
			} else {
				settingsContents.transform.Find("Shadows/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("Shadows/Button").GetComponent<Image> ().color = Helpers.HexToColour ("00AC7BFF");
			}

			settingsContents.transform.Find("Shadows/Button").GetComponent<Button>().onClick.AddListener(() => {
				Settings.ToggleShadows(settingsContents.transform.Find("Shadows").gameObject);
			});

			//Facebook Connect
			var facebookBtn = settingsContents.transform.Find("FacebookConnect/Button").GetComponent<Button>();

			string ConnectText;
			// Facebook counts as connected when preffacebookid exists and is not "0". A stored
			// empty string therefore also counts as connected.
			if (PlayerPrefs.HasKey ("preffacebookid") && PlayerPrefs.GetString ("preffacebookid").ToLower () != "0") {
				ConnectText = Translation.GetText ("settings-connected");
				facebookBtn.GetComponent<Image> ().color = Helpers.HexToColour ("00AC7BFF");
			} else {
				ConnectText = Translation.GetText ("settings-disconnected");
				facebookBtn.GetComponent<Image> ().color = Helpers.HexToColour ("FF0000FF");
			}

			settingsContents.transform.Find("FacebookConnect/FacebookText").GetComponent<Text>().text = Translation.GetText("facebook");
			facebookBtn.transform.Find("FacebookConnectText").GetComponent<Text>().text = ConnectText;

			// The whole FacebookConnect row is set inactive at the end of this method, after its
			// labels, colour and this listener have been set.
			facebookBtn.onClick.AddListener(() => {
				Settings.FacebookConnectToggle(facebookBtn);
			});

			//Set Text Last as these get manipulated above
			settingsContents.transform.Find("SFX/Text").GetComponent<Text>().text = Translation.GetText("sfx");
			settingsContents.transform.Find("Shadows/Text").GetComponent<Text>().text = Translation.GetText("shadows");
			settingsContents.transform.Find("Language/Text").GetComponent<Text>().text = Translation.GetText("language");
			// The Tutorial row was set inactive above, but its label is still translated here.
			settingsContents.transform.Find("Tutorial/Text").GetComponent<Text>().text = Translation.GetText("tutorial");
			settingsContents.transform.Find("Exit/Text").GetComponent<Text>().text = Translation.GetText("exit");
			settingsContents.transform.Find("Exit/Button/Text").GetComponent<Text>().text = Translation.GetText("exit");
			settingsContents.transform.Find("Save/Text").GetComponent<Text>().text = Translation.GetText("save");
			settingsContents.transform.Find("Save/Button/Text").GetComponent<Text>().text = Translation.GetText("save");
			// The Help button label is the translated "select" text, whether or not the Help row
			// ends up shown.
			settingsContents.transform.Find("Help/Button/Text").GetComponent<Text>().text = Translation.GetText("select");
			settingsContents.transform.Find ("ChangeName/Text").GetComponent<Text> ().text = Translation.GetText ("change-name");
			// Pressing the change-name button opens ShowUsernameChangeModal(false), and its label
			// shows the name returned by ManagerData.GetName(0).
			settingsContents.transform.Find ("ChangeName/Button").GetComponent<Button> ().onClick.AddListener (() => {
                Instance ().ShowUsernameChangeModal (false);
			});
			settingsContents.transform.Find ("ChangeName/Button/Text").GetComponent<Text> ().text = ManagerData.GetName(0);

            //Music Tracks
            if (Game.isDesktop)
            {
                // Music tracks are hidden on desktop. Other platforms get a "view" button that
                // opens ShowMusicTracksModal.
                settingsContents.transform.Find("MusicTracks").gameObject.SetActive(false);
            }
            else
            {
                settingsContents.transform.Find("MusicTracks").gameObject.SetActive(true);
                settingsContents.transform.Find("MusicTracks/Button/Text").GetComponent<Text>().text = Translation.GetText("view");
                Button musicTracksBtn = settingsContents.transform.Find("MusicTracks/Button").GetComponent<Button>();
                musicTracksBtn.onClick.AddListener(() => {
                    Instance().ShowMusicTracksModal();
                });
            }

            // Help/Support
            if (Game.instance.IsChinaBuild)
            {
                // China builds hide the Help row. Elsewhere its button opens ShowHelpModal with an
                // empty string and its label is translated.
                settingsContents.transform.Find("Help").gameObject.SetActive(false);
            }
            else
            {
                settingsContents.transform.Find("Help").gameObject.SetActive(true);
                Button helpBtn = settingsContents.transform.Find("Help/Button").GetComponent<Button>();
                helpBtn.onClick.AddListener(() => {
                    Instance().ShowHelpModal(string.Empty);
                });
                settingsContents.transform.Find("Help/Text").GetComponent<Text>().text = Translation.GetText("help");
            }

            // The support blob images are refreshed before the unread count is read below.
            UI.GetInstance().UpdateSupportBlobImages(true);

            // The blob shows the unread support message count: 3 unread gives a visible blob
            // reading "3", and zero hides it. In a China build the blob sits under the inactive
            // Help row, so setting it active does not make it visible.
            if (Game.instance.NumUnreadSupportMsgs > 0)
            {
                settingsContents.transform.Find("Help/Button/HelpBlob").gameObject.SetActive(true);
                settingsContents.transform.Find("Help/Button/HelpBlob/Text").GetComponent<Text>().text = Game.instance.NumUnreadSupportMsgs.ToString();
            }
            else
            {
                settingsContents.transform.Find("Help/Button/HelpBlob").gameObject.SetActive(false);
            }

            // Submit Bug
            Button submitBugBtn = settingsContents.transform.Find("SubmitBug/Button").GetComponent<Button>();
            // Submit Bug is wired on all platforms, both in and out of a game, and opens
            // showSubmitBugModal.
            submitBugBtn.onClick.AddListener(() => {
                Instance().showSubmitBugModal();
            });
            submitBugBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("submit-bug");
            settingsContents.transform.Find("SubmitBug/Text").GetComponent<Text>().text = Translation.GetText("submit-bug");

            //Where the player is in a Game
            if (Game.GetCurrentUserClubID() != 0)
            {
                // A nonzero club ID means a game is in progress. MatchdayType, ChangeClub,
                // ForceResults, TrainingDebug, DataPack and Load are hidden and Save is shown.
                // Exit goes through ExitGame here instead of quitting the application.
                settingsContents.transform.Find("MatchdayType").gameObject.SetActive(false);
                settingsContents.transform.Find("ChangeClub").gameObject.SetActive(false);
                settingsContents.transform.Find("ForceResults").gameObject.SetActive(false);
                settingsContents.transform.Find("TrainingDebug").gameObject.SetActive(false);
                settingsContents.transform.Find("DataPack").gameObject.SetActive(false);
                settingsContents.transform.Find("Save").gameObject.SetActive(true);
                settingsContents.transform.Find("Load").gameObject.SetActive(false);

                // Save opens the slot list in save mode (false) and Load opens it in load mode
                // (true).
                settingsContents.transform.Find("Save/Button").GetComponent<Button>().onClick.AddListener(() => {
                    Instance().ShowSaveLoadModal(false);
                });

                settingsContents.transform.Find("Load/Button").GetComponent<Button>().onClick.AddListener(() => {
                    Instance().ShowSaveLoadModal(true);
                });

                settingsContents.transform.Find("Exit/Button").GetComponent<Button>().onClick.AddListener(() => {
                    Instance().ExitGame();
                });

                settingsContents.transform.Find("Save/Text").GetComponent<Text>().text = Translation.GetText("save");
                settingsContents.transform.Find("Save/Button/Text").GetComponent<Text>().text = Translation.GetText("save");

                // Enter Beta Bug
                if (Constants.CYBERIO_BETA_MODE)
                {
                    // The BETA row is filled only when Constants.CYBERIO_BETA_MODE is set, and its
                    // visibility just below follows the same constant.
                    Button submitBetaBugBtn = settingsContents.transform.Find("BETA/Button").GetComponent<Button>();
                    submitBetaBugBtn.onClick.AddListener(() => {
                        Instance().ShowSubmitBetaBugModal(string.Empty);
                    });
                    submitBetaBugBtn.transform.Find("Text").GetComponent<Text>().text = "BETA: " + Translation.GetText("submit-bug");
                    settingsContents.transform.Find("BETA/Text").GetComponent<Text>().text = "BETA: " + Translation.GetText("submit-bug");

                }
                settingsContents.transform.Find("BETA").gameObject.SetActive(Constants.CYBERIO_BETA_MODE);

            }
            else
            {
                // With no club loaded (ID 0), the in-game rows and BETA are hidden and Exit quits
                // the application directly. The DataPack row shows
                // Game.instance.CurrentNamePackName and opens ShowDataPackModal(false, true). Save
                // and Load are not touched in this branch, so they keep the state the prefab gives
                // them.
                settingsContents.transform.Find("MatchdayType").gameObject.SetActive(false);
                settingsContents.transform.Find("ChangeClub").gameObject.SetActive(false);
                settingsContents.transform.Find("ForceResults").gameObject.SetActive(false);
                settingsContents.transform.Find("TrainingDebug").gameObject.SetActive(false);
                settingsContents.transform.Find("Exit").gameObject.SetActive(true);
                settingsContents.transform.Find("BETA").gameObject.SetActive(false);

                settingsContents.transform.Find("Exit/Button").GetComponent<Button>().onClick.AddListener(() => {
                    Application.Quit();
                });


                //DataPack name
                settingsContents.transform.Find("DataPack").gameObject.SetActive(true);
                Button packButton = settingsContents.transform.Find("DataPack/Button").GetComponent<Button>();
                packButton.transform.Find("Text").GetComponent<Text>().text = Game.instance.CurrentNamePackName;
                packButton.onClick.AddListener(() => {
                    Instance().ShowDataPackModal(false, true);
                });
                settingsContents.transform.Find("DataPack/Text").GetComponent<Text>().text = Translation.GetText("data-packs");

            }

            // Runs after both branches and after all the Facebook setup above, so the Facebook row
            // ends hidden whatever connection state it was given.
            settingsContents.transform.Find("FacebookConnect").gameObject.SetActive(false);
        }
        #endregion
    }
}
