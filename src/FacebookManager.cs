/*
 * Wraps the Facebook Unity SDK for the game. It initialises the SDK on Awake and on resume, logs
 * in while saving the user id under "preffacebookid", and logs analytics events and Graph queries.
 * Several methods post to the game server through AjaxRequest, and their callbacks update
 * Game.instance and the overview screen buttons. Canvas payments run in two steps: InitTransaction
 * opens the pay dialog, then CheckForFacebookPurchase polls the server before granting the
 * product. Server calls read "preffacebookid" and "prefservercid" from PlayerPrefs, so login and
 * the server customer id should be set first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;
using System.Text.RegularExpressions;

namespace cyberio
{
	public class FacebookManager : MonoBehaviour
	{
		private static FacebookManager instance;
		/// <summary>
		/// Overwritten for each entry in GetFacebookAppRequestCallback, so after the loop it holds
		/// the last request processed.
		/// </summary>
		public FacebookInviteData facebookInviteData = new FacebookInviteData();
		public int numFacebookInvitesReceived;

		/// <summary>
		/// Awake registers nothing into instance, so this getter adds a component on a new
		/// GameObject when none is stored, and keeps returning it while it exists.
		/// </summary>
		public static FacebookManager Instance
		{ 
			get {
				if (instance == null)
				{
					instance = new GameObject("FacebookManager").AddComponent<FacebookManager>();
				}

				return instance;
			}
		}

		public void Awake()
		{
			// AddComponent in the Instance getter runs Awake before the field is assigned, so a
			// component created there still calls Initialise.
			if (instance == null) {
				Initialise ();
			}
		}

		public void OnApplicationPause (bool pause)
		{
			// Resuming the app (pause false) calls Initialise again, which logs an app activation
			// once the SDK is ready.
			if (!pause) {
				Initialise ();
			}
		}

		public static bool Initialised
		{
			get {
				return FB.IsInitialized;
			}
		}

		public static void Initialise()
		{
			// The first call starts FB.Init with InitCallback. Once the SDK is initialised, later
			// calls only record an app activation.
			if (!FB.IsInitialized)
			{
				FB.Init(InitCallback, null);
			}
			else
			{
				FB.ActivateApp();
			}
		}

		private static void InitCallback()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
		}

		public static bool IsLoggedIn()
		{
			return FB.IsLoggedIn;
		}

		public static void FacebookLogin(FacebookCallback callback)
		{
			// With the SDK not yet initialised, the callback runs at once with false and a null
			// result.
			if (FB.IsInitialized)
			{
				List<string> perms = new List<string>() { "public_profile", "user_friends", "email" };
				FB.LogInWithReadPermissions(perms, delegate (ILoginResult result)
				{

					// The user id is stored before the callback runs, so server posts made from
					// the callback can read "preffacebookid".
					if (FB.IsLoggedIn) {
						AccessToken accessToken = AccessToken.CurrentAccessToken;
						PlayerPrefs.SetString ("preffacebookid", accessToken.UserId);
					}

					// The callback's flag is FB.IsLoggedIn, so a cancelled or failed login reports
					// false while still passing the result.
					callback(FB.IsLoggedIn, result);
				});
			}
			else
			{
				callback(false, null);
			}
		}

		//record custom events
		public static void CustomEvent(string eventName)
		{
			print("Facebook analytics: " + eventName);
			FB.LogAppEvent(eventName);
		}

		public static void CustomEvent(string eventName, Dictionary<string, object> parameters)
		{
			print("Facebook analytics: " + eventName);
			FB.LogAppEvent(eventName, null, parameters);
		}

		public static void PurchaseEvent(string productID, float purchaseAmount, string currency)
		{
			Dictionary<string, object> extraParams = new Dictionary<string, object>();
			extraParams["productid"] = productID;
			// The product id travels as the extra "productid" parameter next to the amount and
			// currency.
			FB.LogPurchase(purchaseAmount, currency, extraParams);
		}

		public void LogCompletedTutorialEvent(string contentId, bool success)
		{
			var completedTutorialParameters = new Dictionary<string, object>();
			// The success flag is sent as 1 or 0.
			completedTutorialParameters["fb_success"] = (success) ? 1 : 0; 
			FB.LogAppEvent("fb_mobile_tutorial_completion",null, completedTutorialParameters);
		}

		public static string GetFacebookID () {
			if (FB.IsInitialized && FB.IsLoggedIn) {
				AccessToken accessToken = AccessToken.CurrentAccessToken;
				return accessToken.UserId;
			} else {
				// Reports "0" when there is no session, whereas GetFacebookAccessToken returns an
				// empty string.
				return "0";
			}
		}

		public static string GetFacebookAccessToken () {
			if (FB.IsInitialized && FB.IsLoggedIn) {
				AccessToken accessToken = AccessToken.CurrentAccessToken;
				return accessToken.TokenString;
			} else {
				return string.Empty;
			}
		}

		public static void GetPermissions(FacebookCallback callback)
		{
			// The callback always receives true, so callers must inspect result.Error themselves.
			FB.API("me/permissions", HttpMethod.GET, delegate (IGraphResult result) {
				callback(true, result);
			});
		}

		public static void GetEmailAddress(FacebookCallback callback)
		{
			FB.API("me?fields=email", HttpMethod.GET, delegate (IGraphResult result) {
				callback(true, result);
			});
		}

		public static void SetAchievement (AchievementType achievement) {
		}

		public static void GetAllAchievements () {

			FB.API(FB.AppId + "/achievements", HttpMethod.GET, null, null);
		}

		public static void GetAwardedAchievement () {

			FB.API("/me/achievements", HttpMethod.GET, null, null);
		}

		public static void GetGameroomInitialData(FacebookCallback callback)
		{
			FB.API("me?fields=email,name,currency", HttpMethod.GET, delegate (IGraphResult result) {
				callback(true, result);
			});
		}

		public static void LogOut(FacebookCallback callback)
		{
			// Logging out also deletes the stored id, so later GetString calls for it return an
			// empty string.
			if (FB.IsInitialized && FB.IsLoggedIn)
			{
				FB.LogOut();
				PlayerPrefs.DeleteKey("preffacebookid");
				callback(true, null);
			}
			else
			{
				callback(false, null);
			}
		}

		public static void SaveFacebookEmailAddress (string emailAddress)
		{
			// Posts the same "facebookreward" action as AwardFacebookLoginReward, but with the
			// real-email flag fixed at "1", no loading overlay and a reply that is ignored.
			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "facebookreward");
			post_parameters.Add("facebookid", PlayerPrefs.GetString("preffacebookid"));
			post_parameters.Add("facebookemail", emailAddress);
			post_parameters.Add("facebookisrealemail", "1");
			AjaxRequest request = new AjaxRequest();
			request.Post(post_parameters, new AjaxRequestWWWCallback((response) => {
				return;
			}));
		}

		public static void AwardFacebookLoginRewardCallback (WWW response)
		{
			JSONNode reply = JSON.Parse(response.text);
			bool success = reply["success"].AsBool;
			int test = reply["test"].AsInt;
			JSONNode CustomerSPData = reply["CustomerSPData"];
			// GiftsWaiting is refreshed from CustomerSPData before success is checked, so it
			// updates on failed replies too.
			Game.instance.GiftsWaiting = Convert.ToInt32((string)CustomerSPData["GiftsWaiting"]);

			if (success)
			{
				//award the smcredits and hide the faceboook button
				Game.instance.AddSMCredits(100);

				// The save-slot count is stored as a string and is only incremented when the key
				// already exists.
				if (PlayerPrefs.HasKey ("prefserversaveslots")) {
					int serversaveslots = Convert.ToInt32(PlayerPrefs.GetString ("prefserversaveslots"));
					serversaveslots = serversaveslots + 1;
					PlayerPrefs.SetString ("prefserversaveslots", serversaveslots.ToString ());
				}
				UI.GetInstance().updateBottomBar();
				UI.GetInstance().HideGenericLoading();

				// The overview screen holds the Rewards/Slots buttons. These paths must match the prefab
				// names, or Find returns null.
				if (UI.screens.ContainsKey((int)Constants.Screens.OVERVIEW_SCREEN))
				{
					// Hides the Facebook slot and shows AddFriends on non-desktop builds. The same
					// UI update appears in RecordFacebookIDCallback.
					UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/Facebook").gameObject.SetActive(false);
					if (!Game.isDesktop)
					{
						UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/AddFriends").gameObject.SetActive(true);
					}
					GameObject addFriendsButton = UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/AddFriends").gameObject;
					addFriendsButton.transform.Find("Image/Title").GetComponent<Text>().text = Translation.GetText("friends-leaderboard");
					// Clearing listeners before adding one keeps repeated calls from stacking
					// several invite-modal handlers.
					addFriendsButton.GetComponent<Button>().onClick.RemoveAllListeners();
					addFriendsButton.GetComponent<Button>().onClick.AddListener(delegate
					{
						ModalController.Instance().FacebookInviteModal();
					});

					if (Game.isDesktop == false)
					{
						// The "ball" badge shows the gift count only when it is non-zero.
						if (Game.instance.GiftsWaiting == 0)
						{
							addFriendsButton.transform.Find("ball").gameObject.SetActive(false);
						}
						else
						{
							addFriendsButton.transform.Find("ball").gameObject.SetActive(true);
							addFriendsButton.transform.Find("ball/MessageBlob/Text").GetComponent<Text>().text = Game.instance.GiftsWaiting.ToString();
						}
					}
				}

				// GameObject.Find only returns active objects, so a hidden SocialMedia panel keeps
				// its Facebook button.
				GameObject SocialMedia = GameObject.Find("SocialMedia");
				if (SocialMedia)
				{
					SocialMedia.transform.Find("Facebook").gameObject.SetActive(false);
				}

				Game game = Game.instance;

				Helpers.ShowToast(Translation.GetText("daily-login-reward-claimed"));

				// The PlayerPrefs flag limits the FacebookLogin analytics events to the first
				// successful reward on this device.
				if (!PlayerPrefs.HasKey("prefanalyticsfacebooklogin")) {
					AppsFlyerPluginWrapper.TrackEvent ("FacebookLogin", "true");
					UnityEngine.Analytics.Analytics.CustomEvent ("FacebookLogin");
					PlayerPrefs.SetInt ("prefanalyticsfacebooklogin", 1);
				}

			}
			else
			{
				// On failure the overlay is hidden without a toast or reward.
				UI.GetInstance().HideGenericLoading();
			}
		}

		public static void ClaimFBReward()
		{
			AjaxRequest request = new AjaxRequest();
			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "setFacebookFreePackClaimed");
			post_parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));

			request.Post(post_parameters, ClaimFBRewardCallback);
		}

		public static void ClaimFBRewardCallback(WWW response)
		{
			Game Game = Game.instance;
			// The reply is parsed but not read, so the pack is marked claimed on any response.
			UI.GetInstance().HideGenericLoading();
			JSONNode reply = JSON.Parse(response.text);

			Game.SetFacebookConnectFreePackClaimed();
		}

		/// <summary>
		/// A loading overlay stays up until AwardFacebookLoginRewardCallback hides it, on success
		/// or failure.
		/// </summary>
		public static void AwardFacebookLoginReward (string emailAddress, int realEmail)
		{
			UI.GetInstance().ShowGenericLoading();

			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "facebookreward");
			post_parameters.Add("facebookid", PlayerPrefs.GetString("preffacebookid"));
			post_parameters.Add("facebookemail", emailAddress);
			// realEmail is sent as its integer text, such as "0" or "1".
			post_parameters.Add("facebookisrealemail", realEmail.ToString());

			AjaxRequest request = new AjaxRequest();
			request.Post(post_parameters, new AjaxRequestWWWCallback(AwardFacebookLoginRewardCallback));
		}

		/// <summary>
		/// Differs from AwardFacebookLoginReward: it posts "facebookconnect" with the customer id,
		/// grants no credits, and its callback shows the "facebook-connect" toast.
		/// </summary>
		public static void RecordFacebookID(string emailAddress, int realEmail)
		{
			UI.GetInstance().ShowGenericLoading();
			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "facebookconnect");
			post_parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
			post_parameters.Add("facebookid", PlayerPrefs.GetString("preffacebookid"));
			post_parameters.Add("facebookemail", emailAddress);
			post_parameters.Add("facebookisrealemail", realEmail.ToString());
			AjaxRequest request = new AjaxRequest();
			request.Post(post_parameters, new AjaxRequestWWWCallback(RecordFacebookIDCallback));
		}

		public static void RecordFacebookIDCallback(WWW response)
		{
			// The overlay is hidden first, before the reply is parsed.
			UI.GetInstance().HideGenericLoading();
			JSONNode reply = JSON.Parse(response.text);

			JSONNode CustomerSPData = reply["CustomerSPData"];
			Game.instance.GiftsWaiting = Convert.ToInt32((string)CustomerSPData["GiftsWaiting"]);

			if (UI.screens.ContainsKey((int)Constants.Screens.OVERVIEW_SCREEN))
			{
				UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/Facebook").gameObject.SetActive(false);

				if (!Game.isDesktop)
				{
					UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/AddFriends").gameObject.SetActive(true);
				}

				GameObject addFriendsButton = UI.screens[(int)Constants.Screens.OVERVIEW_SCREEN].transform.Find("Rewards/Slots/AddFriends").gameObject;
				addFriendsButton.transform.Find("Image/Title").GetComponent<Text>().text = Translation.GetText("friends-leaderboard");
				addFriendsButton.GetComponent<Button>().onClick.RemoveAllListeners();
				addFriendsButton.GetComponent<Button>().onClick.AddListener(delegate
				{
					ModalController.Instance().FacebookInviteModal();
				});

				if (Game.isDesktop == false)
				{
					if (Game.instance.GiftsWaiting == 0)
					{
						addFriendsButton.transform.Find("ball").gameObject.SetActive(false);
					}
					else
					{
						addFriendsButton.transform.Find("ball").gameObject.SetActive(true);
						addFriendsButton.transform.Find("ball/MessageBlob/Text").GetComponent<Text>().text = Game.instance.GiftsWaiting.ToString();
					}
				}
			}

			GameObject SocialMedia = GameObject.Find("SocialMedia");
			if (SocialMedia)
			{
				SocialMedia.transform.Find("Facebook").gameObject.SetActive(false);
			}

			Helpers.ShowToast(Translation.GetText("facebook-connect"));

		}

		public static void InitTransaction(string productId)
		{

			string cancelUrl = AjaxRequest.GAME_SERVER_URL + "sp-ajax19.php";
			// Keeps only the scheme and host of GAME_SERVER_URL and appends the product page path
			// with productId. Without a match the method returns and no pay dialog opens.
			Regex rgx = new Regex(@"(https?:\/\/[^\/]+)");
			Match match = rgx.Match(cancelUrl);
			if (match.Success)
			{
				cancelUrl = match.Value + "/facebook-cyberio-product-og.php?productId="+productId;
			}
			else
			{
				return;
			}

			// Opens the Canvas pay dialog for the "purchaseitem" action with quantity 1.
			FB.Canvas.Pay (cancelUrl, "purchaseitem", 1, null, null, null, null, null, (IPayResult response) => {

				Debug.Log("Facebook Payment Complete for " + productId);
				Debug.Log(response.RawResult);

				IDictionary<string, object> resultDict = response.ResultDictionary;
				if (resultDict != null && resultDict.ContainsKey("status") && resultDict["status"] != null)
				{
					string status = resultDict["status"].ToString();
					string payment_id = resultDict["payment_id"].ToString();

					// Both "completed" and "initiated" start polling. The coroutine runs on
					// Game.instance because this static method has no MonoBehaviour of its own.
					if (status == "completed" || status == "initiated")
					{
						Game.instance.StartCoroutine(CheckForFacebookPurchase(productId, payment_id));
					}
				}
			});
		}

		public static IEnumerator CheckForFacebookPurchase(string productId, string paymentId)
		{
			Debug.Log("CheckForFacebookPurchase: Start");

			bool paymentSuccess = false;
			// Up to 12 checks, each preceded by a 10 second wait, so the server is watched for
			// about two minutes.
			int attempts = 12;
			while (attempts > 0 && !paymentSuccess)
			{
				Debug.Log("CheckForFacebookPurchase: attempts " + attempts);

				yield return new WaitForSeconds(10f);

				if (!paymentSuccess)
				{
					Debug.Log("CheckForFacebookPurchase: firing web request...");
					
					var post_parameters = new Dictionary<string, string>();
					post_parameters.Add("action", "checkpaymentsuccess");
					post_parameters.Add("purchaseid", paymentId);
					post_parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));

					AjaxRequest request = new AjaxRequest();
					// The callback writes the captured paymentSuccess, and the while condition
					// reads it on its next check.
					request.Post(post_parameters, response =>
					{
						Debug.Log("CheckForFacebookPurchase: web response = "+response.text);
						
						var reply = JSON.Parse(response.text);
						if (reply != null)
						{
							paymentSuccess = reply["success"].AsBool;
						}
					});
				}

				attempts--;
			}

			Debug.Log("CheckForFacebookPurchase: paymentSuccess = " + paymentSuccess);

			// The product is granted only after the server reports success, never on the dialog
			// result alone.
			if (paymentSuccess)
			{
				Shop.GivePurchasedProduct(productId, false, true);
			}
		}

		public void FacebookGiftSend()
		{
			string title = Translation.GetText("fb-gift");
			string description = Translation.TemplateReplace(Translation.GetText("fb-play-sm"), new Dictionary<string, string> { { "Soccer Manager 2019", "Touchline Tycoon" } });

			// In AppRequest's parameter order, the "fb-gift" text is the message and the
			// description is the dialog title.
			FB.AppRequest(
				title,
				null,
				null,
				null,
				null,
				null,
                description,
				FacebookGiftSendCallBack
			);
		}

		public void FacebookGiftSendCallBack (IAppRequestResult result)
		{
		}

		public void FacebookGameRequest()
		{
			string title = Translation.GetText("fb-join");
			string description = Translation.TemplateReplace(Translation.GetText("fb-play-sm"), new Dictionary<string, string> { { "Soccer Manager 2019", "Touchline Tycoon" } });

			FB.AppRequest(
				title,
				null,
				null,
				null,
				null,
				null,
				description,
				FacebookRequestCallBack
			);
		}

		public void FacebookRequestCallBack (IAppRequestResult result)
		{
			// Reads the request id and recipient from the raw dialog result and records them on
			// the server with the sender's stored id.
			JSONNode CustomerSPData = JSON.Parse(result.RawResult);
			string requestid = (string)CustomerSPData["request"];
			string requestto = (string)CustomerSPData["to"];

			AjaxRequest request = new AjaxRequest();
			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "facebookinvite");
			post_parameters.Add("requestid", requestid);
			post_parameters.Add("requestto", requestto);
			post_parameters.Add("inviterid", PlayerPrefs.GetString("preffacebookid"));
			request.Post(post_parameters, new AjaxRequestWWWCallback(SaveFacebookRequestData));
		}

		public void SaveFacebookRequestData (WWW response)
		{

		}

		public void GetFacebookAppRequest()
		{
			if (FB.IsInitialized)
			{
				// Does nothing until the SDK is initialised.
				FB.API("/me/apprequests", HttpMethod.GET, GetFacebookAppRequestCallback);
			}
		}

		public void GetFacebookAppRequestCallback(IGraphResult result)
		{
			if (result.Error == null)
			{
				IDictionary<string, object> resultDict = result.ResultDictionary;
				List<object> dataArray = resultDict["data"] as List<object>;

				// Each pending app request posts "acceptedInvites" with the sender's id and the
				// recipient's id.
				for (int i = 0; i < dataArray.Count; i++)
				{
					Dictionary<string, object> dataDict = dataArray[i] as Dictionary<string, object>;
					this.facebookInviteData.fromString = dataDict["from"] as Dictionary<string, object>;
					this.facebookInviteData.toString = dataDict["to"] as Dictionary<string, object>;
					facebookInviteData.fromFacebookID = facebookInviteData.fromString["id"].ToString();
					facebookInviteData.fromFacebookName = facebookInviteData.fromString["name"].ToString();
					facebookInviteData.objectID = dataDict["id"].ToString();
					AjaxRequest request = new AjaxRequest();
					var post_parameters = new Dictionary<string, string>();

					post_parameters.Add("action", "acceptedInvites");
					post_parameters.Add("inviterid", facebookInviteData.fromFacebookID);
					post_parameters.Add("requestto", facebookInviteData.toString["id"].ToString());
					request.Post(post_parameters, new AjaxRequestWWWCallback(AcceptedFriendsCallback));
				}
			}
		}

		public void AcceptedFriendsCallback (WWW response)
		{

		}

		public void GetFriendRequestData(string requestID, string facebookID)
		{
			AjaxRequest request = new AjaxRequest();
			// The facebookID argument is replaced by the stored id before it is sent.
			facebookID = PlayerPrefs.GetString("preffacebookid");
			var post_parameters = new Dictionary<string, string>();
			post_parameters.Add("action", "getFriendRequestData");
			post_parameters.Add("facebookid", facebookID);
			post_parameters.Add("requestid", requestID);
			request.Post(post_parameters, new AjaxRequestWWWCallback(GetFriendRequestDataCallback));
		}

		public void GetFriendRequestDataCallback (WWW response)
		{

			JSONNode reply = JSON.Parse(response.text);
			if (reply != null)
			{
				JSONNode FriendRequestData = reply["FriendRequestData"];
			}
		}

		public static Dictionary<string, string> facebookImageUrl = new Dictionary<string, string>();

		private static void ShareCallback(IShareResult result)
		{
		}

		public static void ShareToFeed(string post, object[] param)
		{
			// Names are written into a copy, so the caller's id array stays unchanged.
			object[] clone = (object[])param.Clone();

			// Each case swaps ids at fixed indexes for display names. Club ids must be boxed
			// shorts and player, league and cup ids boxed ints, or unboxing throws
			// InvalidCastException. For example, TRANSFER_PLAYER with {playerId, clubId} becomes
			// {player name, club name}. LEAGUE_FINISH_POS and unknown keys pass their values
			// through.
			switch (post)
			{
				case "JOB_NEW_MANAGER_1":
					clone[0] = Club.GetName((short)param[0]);
					break;

				case "JOB_NEW_MANAGER_2":
					clone[0] = Club.GetName((short)param[0]);
					break;

				case "TRANSFER_PLAYER":
					clone[0] = Player.GetName((int)param[0]);
					clone[1] = Club.GetName((short)param[1]);
					break;

				case "LEAGUE_WIN_1":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = LeagueData.GetName((int)param[1]);
					break;

				case "LEAGUE_WIN_2":
					clone[0] = LeagueData.GetName((int)param[0]);
					break;

				case "CUP_WIN_1":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality((int)param[2]));
					break;

				case "CUP_WIN_2":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality((int)param[2]));
					break;

				case "CUP_WIN_3":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality((int)param[2]));
					break;

				case "CONT_CUP_WIN_1":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = ContinentalComp.GetName((int)param[1]);
					break;

				case "CONT_CUP_WIN_2":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = ContinentalComp.GetName((int)param[1]);
					break;

				case "CONT_CUP_WIN_3":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = ContinentalComp.GetName((int)param[1]);
					break;

				case "LEAGUE_PROMOTION":
					clone[0] = LeagueData.GetName((int)param[0]);
					break;

				case "LEAGUE_FINISH_POS":
					break;

				case "CUP_QUAL_1":
					// Index 2 holds a club id (a short); the nationality is that of its association.
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality(Club.GetAssociationID((short)param[2])));
					clone[2] = Club.GetName((short)param[2]);
					break;

				case "CUP_QUAL_2":
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality(Club.GetAssociationID((short)param[2])));
					clone[2] = Club.GetName((short)param[2]);
					break;

				case "CUP_GROUP":
					clone[0] = Club.GetName((short)param[0]);
					clone[1] = Club.GetName((short)param[1]);
					clone[2] = Club.GetName((short)param[2]);
					clone[3] = Club.GetName((short)param[3]);
					break;

				case "PLAYER_GOLDEN_BOOT":
					clone[0] = Player.GetName((int)param[0]);
					clone[1] = CountryData.GetCupName((int)param[1], CountryData.GetNationality((int)param[2]));
					break;

				case "PLAYER_RETIREMENT":
					clone[0] = Player.GetName((int)param[0]);
					// Index 1 is left as passed.
					clone[2] = Club.GetName((short)param[2]);
					break;
			}
			// Values are appended as &paramN=value without URL encoding, so names containing & or
			// spaces change the query.
			if (clone != null && clone.Length >= 1)
			{
				// For example, LEAGUE_WIN_2 with one league name becomes "LEAGUE_WIN_2&param0="
				// followed by the name.
				for (int i = 0; i < clone.Length; i++)
				{
					post = post + "&param" + i + "=" + clone[i].ToString();
				}
			}

			string language = string.Empty;
			// Only six locale codes map to a language name. Any other code adds no language
			// parameter.
			switch (Game.instance.CustomerLang)
			{
				case "es_ES":
					language = "Spanish";
					break;
				case "fr_FR":
					language = "French";
					break;
				case "de_DE":
					language = "German";
					break;
				case "tr_TR":
					language = "Turkish";
					break;
				case "pt_PT":
					language = "Portuguese";
					break;
				case "it_IT":
					language = "Italian";
					break;
			}

			// The post key and its parameters become the value of the text query on the share
			// page.
			post = "https://www.game-server.example/games/touchline-tycoon/?text=" + post;

			if (language != string.Empty)
			{
				post = post + "&language=" + language;
			}
            
			print(post);
			// Shares with an empty title and description, and ShareCallback ignores the result.
			FB.ShareLink(new Uri(post), string.Empty, string.Empty, null, ShareCallback);
		}
	}
}
