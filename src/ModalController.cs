/*
 * Shows a stack of popup modals over a shared input-blocking panel and fills in several specific
 * modals: play-offline, VIP offer, music tracks and language choice. Every modal is opened through
 * DisplayModal, which creates the blocking panel for the first modal, parents each modal under it,
 * pushes it onto activeModals and starts a scale-in animation. CloseModal and CloseAllModals pop
 * from the top of that stack and destroy the panel when the count reaches zero. A loadingModal
 * flag refuses new modals until the current open animation ends. Choosing a language reloads
 * translations, clears shared caches and reloads the generated scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using cyberio;

namespace cyberio
{

	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// Stack of open modals, with the newest last; closing always removes the last entry.
		/// </summary>
		private List<GameObject> activeModals = new List<GameObject>();
		/// <summary>
		/// Cached singleton that Instance() resolves on first use.
		/// </summary>
		private static ModalController modalController;
		// The panel to block user input while modals are visible.
		public GameObject modalPanel;
		// The currently active modal panel.
		private GameObject activeModalPanel;
		// Used to help prevent multiple modals from being created while the current one is still loading.
		private bool loadingModal = false;

		/// <summary>
		/// Count of open modals. CloseModal and CloseAllModals use it as the index of the top of
		/// activeModals, so it must stay equal to activeModals.Count.
		/// </summary>
		private int numModals;

		public bool modalPanelActive = false;
		public bool settingsPanelActive = false;
		public PlayerProfileScreen playerProfileScreen = null;
		public InboxScreen inboxScreen = null;

		public FacebookRewardData facebookRewardData = new FacebookRewardData();

		[HideInInspector]
		public bool waitingForAjaxRequest = false;
		/// <summary>
		/// Set when a modal opens but never in the code here; closing that modal clears
		/// limitedTimeModalShown, which stops the countdown updates in Update.
		/// </summary>
		private Coroutine ajaxWaitOverride;
		private bool limitedTimeModalShown = false;
		private float timeSinceLastTimerUpdate;
		private DateTime currentDateTime;
		private GameObject limitedTimeModal;


		private DateTime RegDate;
		private float pressTime;
		private bool InterLaunchModalUpdate = false;
		private DateTime InterExpireDate;
		private GameObject InterLaunchModal;

		private int gameRestart = 1; //Checks When The Game Is Restarted

		//JobOffers
		Dictionary<int, DateTime> prevJobOffers = new Dictionary<int, DateTime>();

		//new modal managamentTools;
		Dictionary<string, GameObject> modalGameObjects = new Dictionary<string, GameObject>();
		/// <summary>
		/// Resource paths for row and button prefabs used to build modal content.
		/// </summary>
		private string infoRowText = "Modals/InfoTextPanel";
		private string infoRowTextUpdate = "Modals/InfoRowTextUpdatePanel";
		private string infoRowVideo = "Modals/InfoVideoPanel";
		private string loadMoreButton = "Modals/loadMoreButton";

		public ModalController()
		{

		}

		void Start()
		{
			facebookImgDir = Path.Combine(Application.persistentDataPath, "Facebook");
		}

		/// <summary>
		/// While the limited-time modal is shown, refreshes currentDateTime and calls
		/// updateLimitedTimeCountdown about twice a second. The accumulator is reset to 0 rather
		/// than reduced by 0.5, so each interval runs slightly over 0.5 s by up to one frame.
		/// </summary>
		void Update()
		{
			if (limitedTimeModalShown)
			{
				if (timeSinceLastTimerUpdate > 0.5f)
				{
					currentDateTime = DateTime.UtcNow;
					timeSinceLastTimerUpdate = 0;
					updateLimitedTimeCountdown();
				}
				else
				{
					timeSinceLastTimerUpdate += Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// Unix epoch in UTC.
		/// </summary>
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		/// <summary>
		/// Checks if an instance of the ModalController exists and returns it.
		/// </summary>
		/// <returns>The modal controller instance.</returns>
		public static ModalController Instance()
		{
			// On first access, asks UI to check for the modal controller overlay element before
			// searching the scene.
			if (modalController == null)
			{
				UI.GetInstance().CheckForOverlayElement(Constants.OverlayElement.MODAL_CONTROLLER);
			}
			// Unity's overloaded bool test treats a destroyed controller as missing, so a stale
			// reference is replaced by a scene search.
			if (!modalController)
			{
				modalController = FindObjectOfType(typeof(ModalController)) as ModalController;
			}
			return modalController;
		}

		/// <summary>
		/// Shows the modal panel.
		/// </summary>
		private void ShowModalPanel()
		{
			// The blocking panel is placed beside the controller under its parent and sized to the
			// parent's rect so it covers the whole area.
			var parent = transform.parent as RectTransform;


			activeModalPanel = Instantiate(modalPanel, parent, false);
			activeModalPanel.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(parent.rect.width, parent.rect.height);
			activeModalPanel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			// Read only when the panel is created, so changing disableModalPanelClosing affects
			// the next panel, not one already shown. Clicking the panel closes only the top modal.
			if (!disableModalPanelClosing)
			{
				activeModalPanel.GetComponent<Button>().onClick.AddListener(() => { CloseModal(); });
			}
			modalPanelActive = true;
		}

		/// <summary>
		/// Displays the modal and sets up the button to close it.
		/// </summary>
		/// <param name="modalPrefab">The modal panel prefab to display.</param>
		/// <param name="title">The title to appear on the modal border.</param>
		private GameObject DisplayModal(GameObject modalPrefab, string title)
		{

			// Returns null while a previous modal is still animating open, so every caller must
			// check the result; the flag is cleared only at the end of OpenModalAnimation.
			if (loadingModal)
			{
				return null;
			}
			loadingModal = true;


			// Post-increment: only the first modal (count 0 before increment) creates the blocking
			// panel; later modals reuse it.
			if (numModals++ == 0)
			{
				ShowModalPanel();
			}
			GameObject modalOpening = Instantiate(modalPrefab, activeModalPanel.transform, false);
			modalOpening.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			StartCoroutine(OpenModalAnimation(modalOpening));
			// Requires the prefab to have a TopPanel child; the title goes into the first Text
			// found under it.
			if (modalOpening.transform.Find("TopPanel").GetComponentInChildren<Text>() != null)
			{
				modalOpening.transform.Find("TopPanel").GetComponentInChildren<Text>().text = title;
			}
			if (modalOpening.transform.Find("TopPanel/CloseBtn") != null)
			{
				modalOpening.transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(() => { CloseModal(); });
			}
			activeModals.Add(modalOpening);
			// A Button with no transition on the modal itself handles clicks on its body, so they
			// do not bubble up to the panel's Button and close the modal.
			Button modalButton = modalOpening.AddComponent<Button>();
			modalButton.transition = Selectable.Transition.None;

			// Set screen margin on Ultra Thin displays
			if (UI.GetInstance().isUltraThinScreen && title != Translation.GetText("choose-data-pack"))
			{
				// Insets both sides by screenMargin and zeroes the vertical offsets. Example:
				// margin 40 with offsets 0 gives offsetMin.x 40 and offsetMax.x -40. The data pack
				// chooser is left full width.
				modalOpening.GetComponent<RectTransform>().offsetMin = new Vector2(UI.GetInstance().screenMargin + modalOpening.GetComponent<RectTransform>().offsetMin.x, 0f);
				modalOpening.GetComponent<RectTransform>().offsetMax = new Vector2(-(UI.GetInstance().screenMargin - modalOpening.GetComponent<RectTransform>().offsetMax.x), 0f);
			}
			UI.GetInstance().AddButtonClickSounds(modalOpening);

			return modalOpening;
		}

		/// <summary>
		/// Hides the modal at zero scale for 0.3 s, then grows it from 90% to full size over about
		/// 0.2 s with a cubic ease-out, and finally lets new modals open.
		/// </summary>
		private IEnumerator OpenModalAnimation(GameObject modalOpening)
		{
			var modalRect = modalOpening.transform.GetComponent<RectTransform>();

			var currentScale = modalOpening.transform.localScale;
			var startScale = currentScale * 0.9f;

			modalOpening.transform.localScale = new Vector3(0f, 0f, 0f);
			yield return new WaitForSeconds(0.3f);
			// Mimic tweening using Cubic.EaseOut.
			float t = 0;
			float ext = 0;
			while (t < 1)
			{
				t += Time.deltaTime / 0.2f;
				// Cubic ease-out: t 0.5 gives 1 - 0.5^3 = 0.875. On the last frame t can pass 1,
				// but Vector3.Lerp clamps, so the final scale is exactly the original.
				ext = 1 - Mathf.Pow(1 - t, 3);
				// The modal may be destroyed during the animation. The loop still runs to the end
				// so that loadingModal is reset.
				if (modalOpening != null)
				{
					modalOpening.transform.localScale = Vector3.Lerp(startScale, currentScale, ext);
				}
				yield return new WaitForEndOfFrame();
			}

			loadingModal = false;
		}

		/// <summary>
		/// Shown after a failed login. Play offline calls InitGame and retry calls GameStart, and
		/// each then closes this modal.
		/// </summary>
		public void ShowPlayOfflineModal()
		{
			GameObject prefab = null;
			prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "PlayOfflineModal", "Modals");
			GameObject newGo = DisplayModal(prefab, "Login Failed");
			if (newGo == null)
			{
				return;
			}


			Transform BottomPanel = newGo.transform.Find("BottomPanel/ScrollView/InfoPanel");
			BottomPanel.Find("PlayOfflineBtn").GetComponent<Button>().onClick.AddListener(() => { Game.instance.InitGame(); CloseModal(); });
			BottomPanel.Find("TryAgainBtn").GetComponent<Button>().onClick.AddListener(() => { Game.instance.GameStart(); CloseModal(); });


		}

		public bool IsModalDisplayed()
		{
			return numModals > 0;
		}

		/// <summary>
		/// Pops and destroys modals from the top until the stack is empty, clearing the countdown
		/// flags for the limited-time and inter-launch modals when they go. Unlike CloseModal, it
		/// ignores waitingForAjaxRequest.
		/// </summary>
		public void CloseAllModals()
		{
			while (activeModals.Count > 0)
			{
				GameObject activeModal = activeModals[numModals - 1];
				activeModals.RemoveAt(numModals - 1);
				Destroy(activeModal);
				numModals--;
				if (activeModal == limitedTimeModal)
				{
					limitedTimeModalShown = false;
				}
				if (activeModal == InterLaunchModal)
				{
					InterLaunchModalUpdate = false;
				}
				if (numModals == 0)
				{
					Destroy(activeModalPanel);
				}

			}
			Instance().modalPanelActive = false;
		}

		public void CloseModal()
		{
			// Does nothing while waitingForAjaxRequest is set, so a modal cannot be closed during
			// a pending request.
			if (activeModals.Count > 0 && !waitingForAjaxRequest)
			{
				GameObject activeModal = activeModals[numModals - 1];
				activeModals.RemoveAt(numModals - 1);
				Destroy(activeModal);
				numModals--;

				if (activeModal == limitedTimeModal)
				{
					limitedTimeModalShown = false;
				}
				if (activeModal == InterLaunchModal)
				{
					InterLaunchModalUpdate = false;
				}
				// The last modal closing also removes the blocking panel and resets the panel
				// state flags.
				if (numModals == 0)
				{
					Destroy(activeModalPanel);
					modalPanelActive = false;
					settingsPanelActive = false;					
				}
			}
		}

		/// <summary>
		/// Opens the VIP offer as limitedTimeModal, so closing it clears limitedTimeModalShown. On
		/// desktop the first perk row is hidden; otherwise it shows the ad-free text.
		/// </summary>
		public void ShowVIPModal()
		{
			GameObject prefab = null;
			string ressourcePath = Game.isDesktop ? "Modals/VIPShopOffer_Desktop" : "Modals/VIPShopOffer";
			prefab = Resources.Load<GameObject>(ressourcePath);
			string t = "";
			limitedTimeModal = DisplayModal(prefab, t);
			if (limitedTimeModal == null) return;
			var BottomPanel = limitedTimeModal.transform.Find("BottomPanel").gameObject;

			GameObject vipOffer = BottomPanel.transform.Find("VIPOffer").gameObject;
			vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("buy-now");
			vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton/Price").gameObject.SetActive(false);
			if (Game.isDesktop)
			{
				vipOffer.transform.Find("vipcontainer/BottomPanel/Info/image1").gameObject.SetActive(false);
				vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text1").gameObject.SetActive(false);
			}
			else
			{
				vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text1").GetComponent<Text>().text = Translation.GetText("ad-free");
			}
			vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text2").GetComponent<Text>().text = Translation.GetText("double-bonus");
			vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text3").GetComponent<Text>().text = "5 x " + Translation.GetText("save-game-slots");
			// Existing prefab listeners are removed so the buy button only closes the modal and
			// opens the shop front screen.
			vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
			vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton").GetComponent<Button>().onClick.AddListener(() =>
			{
				CloseModal();
				UI.GetInstance().ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Front);
			});
		}

		/// <summary>
		/// Clones the template row six times, hides each row's toggle, and gives each index a fixed
		/// artist, track and external link. The template is hidden afterwards so only the clones
		/// show.
		/// </summary>
		public void ShowMusicTracksModal()
		{
			GameObject prefab = null;
			prefab = Resources.Load<GameObject>("Modals/PlaylistlModal");
			GameObject newGo = DisplayModal(prefab, "");
			if (newGo == null) return;
			GameObject template = newGo.transform.Find("BottomPanel/ScrollView/Content/SongPanel").gameObject;

			for (int i = 0; i < 6; i++)
			{
				GameObject newSongRow = GameObject.Instantiate(template, newGo.transform.Find("BottomPanel/ScrollView/Content").transform);
				newSongRow.SetActive(true);
				newSongRow.transform.Find("ON-0FF").gameObject.SetActive(false);

				switch (i)
				{
					case 0:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "Ronda";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Numbers";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/1UC8tKmSJHGGZFyfk6zaSj?si=FXj0vZN9RACYlD84srHfrQ"); });
						break;
					case 1:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "Saytr Play";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Fragile";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/169EIOeeLOUF8KPn0hAvzG?si=8U0WusUZTrOCxgN2R8Fhsw"); });
						break;
					case 2:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "Sly Antics";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Bin Juice";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/3qcTlTcPJdeUA7ErOyFS3D?si=ZyiLwXy9Timq_DX5xq4PHA"); });
						break;
					case 3:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "The Empire Police";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Modern Obsession";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/1wywbtI5PQjtJaINE7GvUA?si=4FAZQ4AYRx-XuwMIe-x1tw"); });
						break;
					case 4:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "Dear Caroline";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Caroline";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/2FwmCvdHp9E0Y7PtRayv9b?si=k97UA0q8SP-G6MKHh94Kag"); });
						break;
					case 5:
						newSongRow.transform.Find("BandName").GetComponent<Text>().text = "Sugarstone";
						newSongRow.transform.Find("TrackName").GetComponent<Text>().text = "Five Earth-Like Worlds";
						newSongRow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { Application.OpenURL("https://open.spotify.com/artist/5h5xAMMNy2Nz3dB0c9T8MR?si=SX-mb-vTQ2-0BefoJYUNzg"); });
						break;
					default:
						break;
				}
			}
			template.SetActive(false);
		}

		/// <summary>
		/// Adds one button per entry in Constants.AVAILABLE_LANGUAGES, cloned from the template,
		/// and picks a flag by language code.
		/// </summary>
		public void ShowLanguageModal()
		{
			GameObject prefab = null;
			prefab = Game.isDesktop ? Resources.Load<GameObject>("Modals/LanguageModal_Desktop") : Resources.Load<GameObject>("StartUpfiles/LanguageModal");
			GameObject newGo = DisplayModal(prefab, Translation.GetText("language"));
			if (newGo == null) return;
			GameObject template = newGo.transform.Find("BottomPanel/ScrollView/Content/LangBtn").gameObject;

			foreach (KeyValuePair<string, string> entry in Constants.AVAILABLE_LANGUAGES)
			{
				// Declared inside the loop, so each button's click handler captures its own code.
				var langCode = entry.Key;
				var langName = entry.Value;
				GameObject langButton = GameObject.Instantiate(template);
				langButton.transform.SetParent(template.transform.parent);
				// SetParent keeps world position by default, so the template's local scale is
				// copied back onto the clone.
				langButton.transform.localScale = template.transform.localScale;
				langButton.GetComponentInChildren<Text>().text = langName;
				langButton.GetComponent<Button>().onClick.AddListener(() => { Instance().ChangeLanguage(langCode); });
				langButton.SetActive(true);

				switch (langCode)
				{
					case "en_EN":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ENG");
						break;
					case "es_ES":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ESP");
						break;
					case "fr_FR":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("FRA");
						break;
					case "de_DE":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("GER");
						break;
					case "it_IT":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ITA");
						break;
					case "ja_JP":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("JPN");
						break;
					case "ko_KR":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("KOR");
						break;
					case "nl_NL":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("NED");
						break;
					case "pt_PT":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("POR");
						break;
					case "ru_RU":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("RUS");
						break;
					case "th_TH":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("THA");
						break;
					case "tr_TR":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("TUR");
						break;
					// All three Chinese codes share one flag. Codes with no case keep the
					// template's image.
					case "zh_ZH":
					case "zh_TW":
					case "zh_CN":
						langButton.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("CHN");
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Closes every modal, shows the loading spinner, stores the choice in PlayerPrefs under
		/// PrefLang and on the running game, then reloads asynchronously. The loading text is
		/// translated before the reload coroutine calls Translation.LoadTranslationFromFile.
		/// </summary>
		public void ChangeLanguage(string langCode)
		{
			CloseAllModals();
			GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner").gameObject.SetActive(true);
			GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
			PlayerPrefs.SetString("PrefLang", langCode);
			if (Game.instance != null)
			{
				Game.instance.CustomerLang = langCode;
			}
			TranslateLoading();
			StartCoroutine(ExecuteChangeLanguage());
		}

		public void TranslateLoading()
		{
			GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
		}

		/// <summary>
		/// After a one-second wait, destroys the game container, reloads translations, clears
		/// screen, bar and image caches, resets run-once, transfer and save-slot state, and reloads
		/// the generated scene so everything is rebuilt in the new language.
		/// </summary>
		static IEnumerator ExecuteChangeLanguage()
		{
			yield return new WaitForSeconds(1);
			GameObject gameContainer = GameObject.Find("GameContainer").gameObject;
			Game.instance = null;
			Destroy(gameContainer);
			Translation.LoadTranslationFromFile();
			// Unload scene
			UI.screens.Clear();
			UI.bottomBars.Clear();
			ImageController.Clear();
			Constants.runOnce = true;
			Transfers.ResetTransferData();
			Save.currentSlot = -1;
			// The unload is asynchronous and not awaited; the synchronous LoadScene in single mode
			// replaces the loaded scenes.
			SceneManager.UnloadSceneAsync("SP_Generated_Scene");
			SceneManager.LoadScene("SP_Generated_Scene");

			yield return null;
		}

		public bool ShouldExitAfterCloudSave = false;
		/// <summary>
		/// Copied into the panel only when ShowModalPanel runs; while true, clicking the blocking
		/// panel does not close modals.
		/// </summary>
		private bool disableModalPanelClosing = false;

		public List<string> facebookIDs = new List<string>();

		public GameObject playerPosModal;
		public int currentMaxInfoPanels;
		public int currentNewsArticle;

		private GameObject objectToDrag;


		/// <summary>
		/// Tab identifiers for the message and news feed displays.
		/// </summary>
		public const int MESSAGE_TAB_DISPLAY = 1;
		public const int NEWSFEED_TAB_DISPLAY = 2;

		GameObject messageTab;
		GameObject newsTab;
		private GameObject msgBlob;
		private GameObject newsFeedBlob;
		public int msgReadCount;
		private int _newsFeedCount;

		public int serverTimeDifference;
		public string facebookImgDir;
	}
}
