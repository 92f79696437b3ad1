/*
 * Runs an in-game help panel with three screens under a "BottomPanel" child: FAQ, bug report and
 * support ticket. Init must run before anything else: it caches the child objects and calls
 * HelpMenuScreen to fetch the menu buttons and wire their listeners. It then posts two server
 * requests whose callbacks set the ticket and bug-report buttons and build the FAQ category
 * buttons. ShowScreens leaves at most one of the three screens active, while the help menu itself
 * is toggled separately through helpMenuOption. SubmitBug posts a report, and its callback shows a
 * toast and, on success, may upload the newest save for the returned ticket id. The serializable
 * classes at the end give JsonUtility the shape of the ticket response.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;
using SimpleJSON;

namespace cyberio 
{
	/// <summary>
	/// Unity component that owns the help UI and exposes itself through a static instance for other
	/// code.
	/// </summary>
	public class Help : MonoBehaviour
	{
		//Static Instance of the class
		private static Help _instance = null;
		
		//GameObject to disable or enable
		private GameObject currentView;
		private GameObject faqView;
		private GameObject questionView;
		private GameObject questionContainer;
		private GameObject helpMenu;
		private GameObject supportTicketScreen;
		private GameObject submitBugScreen;
		private GameObject helpMenuOption;
		private GameObject bottomPanel;
		
		/// <summary>
		/// These are assigned in HelpMenuScreen, not in Init directly, so GetInitialDataCallback
		/// only works once HelpMenuScreen has run; Init calls it before posting the request.
		/// </summary>
		private GameObject bugReportBtn;
		private GameObject SupportTicketBtn;
		private GameObject FaqBtn;

		private HelpModel helpModel;
		private HelpSubmitBugView submitBugView;
		private HelpSupportTicketView supportTicketView;

		//ScreenID
		private const int FAQ_SCREEN = 1;
		/// <summary>
		/// Any other value passed to ShowScreens, such as 0 or -1, matches none of these and hides
		/// all three screens.
		/// </summary>
		private const int SUBMIT_BUG_SCREEN = 2;
		private const int VIEW_TICKET_SCREEN = 3;

		/// <summary>
		/// Set by DefaultToReportBug and read by SubmitBug; nothing in this class clears them, so
		/// they apply to every later submission from this instance.
		/// </summary>
		private string bugReportDefaultMsg = string.Empty;
		private bool defaultToBugReport = false;

	    /// <summary>
	    /// GetInstance falls back to FindObjectOfType when it is called before Start has stored the
	    /// instance.
	    /// </summary>
	    void Start() {
	    	_instance = this;
	    }

		/// <summary>
		/// The order matters: the Find calls must fill faqView, questionView, helpMenu and the
		/// screen objects before HelpMenuScreen reads them. The supportTicketView must be
		/// initialised before a ticket callback can draw into it.
		/// </summary>
		public void Init(HelpSubmitBugView submitBugView, HelpSupportTicketView supportTicketView, HelpModel helpModel)
		{
			this.helpModel = helpModel;
			this.submitBugView = submitBugView;
			this.supportTicketView = supportTicketView;

			faqView = transform.Find("BottomPanel/FaqView").gameObject;
			questionView = transform.Find("BottomPanel/FaqView/QuestionsView").gameObject;
			questionContainer = transform.Find("BottomPanel/FaqView/QuestionsView/QuestionContainer").gameObject;

			helpMenu = transform.Find("BottomPanel/HelpMenu/HelpPanel/HelpMenuView").gameObject;
			supportTicketScreen = transform.Find("BottomPanel/SupportTicketView").gameObject;
			submitBugScreen = transform.Find("BottomPanel/ScrollView").gameObject;
			helpMenuOption = transform.Find("BottomPanel/HelpMenu").gameObject;

			bottomPanel = transform.Find("BottomPanel").gameObject;

			// 0 matches no screen id, so the ShowScreens call below hides the FAQ, ticket and bug
			// screens and leaves the help menu state as the scene has it.
			int screen = 0/*HelpMenu*/;

			supportTicketView.init();
			HelpMenuScreen();
			
			GetInitialData();
			GetFAQData();
			ShowScreens(screen);
			
		}

		/// <summary>
		/// Hides the menu and opens the bug form directly. The next submission is then sent as
		/// category 2, with defaultMessage appended to the report.
		/// </summary>
		public void DefaultToReportBug(string defaultMessage = "")
		{
			defaultToBugReport = true;
			bugReportDefaultMsg	= defaultMessage;
			helpMenuOption.gameObject.SetActive(false);
			ShowScreens(SUBMIT_BUG_SCREEN);
		}

		public void GetInitialData() // retrieve support ticket data if it exist.
		{
			AjaxRequest ajaxRequest = new AjaxRequest();
			var parameters = new Dictionary<string, string>();
			parameters.Add("action", "getSupportInitialData");

			// PlayerPrefs.GetString returns an empty string when the key has never been set, so
			// the request is still sent without a customer id.
			parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));

			ajaxRequest.Post(parameters, GetInitialDataCallback);
		}

		/// <summary>
		/// Fills helpModel.ticketData from the response and chooses which of the two mutually
		/// exclusive buttons the menu shows.
		/// </summary>
		public void GetInitialDataCallback(WWW response)
		{

			JSONNode responseNode = JSON.Parse(response.text);
			var responseText = response.text;

			// Needed this until we upgrade to unity >= 2017 because JSON.net doesn't work properly with ints.
			InitialSupportData initialSupportResponse = JsonUtility.FromJson<InitialSupportData>(responseText);

			helpModel.ticketData = initialSupportResponse.ticketData;

			// A ticket only counts as existing when it is non-null and has at least one message.
			// In that case the bug-report button is hidden so a second report cannot be opened
			// alongside it.
			if (helpModel.ticketData != null && helpModel.ticketData.messages.Count > 0)  // if ticket exist, display it
			{
				supportTicketView.DrawTicket(helpModel.ticketData);
				bugReportBtn.SetActive(false);
				SupportTicketBtn.SetActive(true);

			}
			else // show bug report if no ticket exist, both bug report and support ticket cannot be open at the same time.
			{
				bugReportBtn.SetActive(true);
				SupportTicketBtn.SetActive(false);
			}

			// Beta modes override the choice above and hide both buttons whatever the response
			// held.
			if((Game.isInternational && Constants.INTERNATIONAL_BETA_MODE) || Constants.CYBERIO_BETA_MODE) {
				bugReportBtn.SetActive(false);
				SupportTicketBtn.SetActive(false);
			}


		}

		/// <summary>
		/// International games ask for a different FAQ set; the callback handles both the same way.
		/// </summary>
		public void GetFAQData() 
		{
			AjaxRequest ajaxRequest = new AjaxRequest();
			var parameters = new Dictionary<string, string>();
			if (Game.isInternational) {
				parameters.Add("action", "getInternationalFAQInitialData");
			} else {
				parameters.Add("action", "getFAQInitialData");
			}

			parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));

			ajaxRequest.Post(parameters, GetFAQInitialDataCallback);
		}

		/// <summary>
		/// Clones the hidden HelperBtn template once per category in "faqData" and names the clones
		/// "Category 0", "Category 1" and so on.
		/// </summary>
		public void GetFAQInitialDataCallback(WWW response)
		{

			// simplejson was used because there is no field name in the question array(array of array). jsonutil doesn't support it.
			// so json data is parsed manually.

			var infoPanel = faqView.transform.Find("InfoPanel").gameObject;
			var helperBtn = infoPanel.transform.Find("HelperBtn").gameObject;
			GameObject gameCanvas = GameObject.Find("GameCanvas");

			JSONNode responseNode = JSON.Parse (response.text);
			JSONNode FAQCategoryNode = responseNode ["faqData"];
		
			for (int i = 0; i < FAQCategoryNode.Count ; i++) 
			{
				// category is declared inside the loop body, so each button's listener captures
				// its own node rather than the last one.
				JSONNode category = FAQCategoryNode [i];

				var button = GameObject.Instantiate (helperBtn);
				RectTransform rtSprite = button.GetComponent<RectTransform> ();
				button.transform.parent = infoPanel.transform;
				button.transform.localScale = helperBtn.transform.localScale;
				rtSprite.localPosition = new Vector3 (transform.position.x, transform.position.y, 0);
				button.SetActive (true);

				button.name = "Category " + i;

				button.transform.Find ("Text").GetComponent<Text>().text = category ["title"];
				button.transform.GetComponent<Button>().onClick.AddListener(() => 
				{
					DrawQuestions(category["questions"]);

					infoPanel.gameObject.SetActive(false); 

					questionView.gameObject.SetActive(true);
				});

				// The extra international button is only added after the last category, so a
				// response with zero categories adds none. With 3 categories, i is 2 here and the
				// extra button becomes "Category 3".
				if (Game.isInternational && i == FAQCategoryNode.Count - 1) {
					AddInternationalFaq(i);
				}
			}

		}

		/// <summary>
		/// Builds one more category button the same way, but its listener draws the fixed,
		/// translation-based question set instead of server data.
		/// </summary>
		private void AddInternationalFaq(int i) {

			var infoPanel = faqView.transform.Find("InfoPanel").gameObject;
			var helperBtn = infoPanel.transform.Find("HelperBtn").gameObject;
			GameObject gameCanvas = GameObject.Find("GameCanvas");

			var button = GameObject.Instantiate (helperBtn);
			RectTransform rtSprite = button.GetComponent<RectTransform> ();
			button.transform.parent = infoPanel.transform;
			button.transform.localScale = helperBtn.transform.localScale;
			rtSprite.localPosition = new Vector3 (transform.position.x, transform.position.y, 0);
			button.SetActive (true);
			button.name = "Category " + ++i;

			button.transform.Find ("Text").GetComponent<Text>().text = Translation.GetText("world-cup-name");
			button.transform.GetComponent<Button>().onClick.AddListener(() => 
			{
				DrawQuestions();

				infoPanel.gameObject.SetActive(false); 

				questionView.gameObject.SetActive(true);
			});
		}

		/// <summary>
		/// Draws five questions whose text comes from translation keys "int-faq-N-q" and
		/// "int-faq-N-a", with N running from 1 to 5.
		/// </summary>
		public void DrawQuestions()
		{
			var questionCard = questionContainer.transform.Find("Question").gameObject;

			int numberOfQuestions = 5;

			// Every card except the "Question" template is removed. Destroy is deferred until the
			// end of the frame, so childCount does not shrink while this loop walks the children
			// by index.
			for (int i = 0; i < questionContainer.transform.childCount; i++)
			{
				GameObject child = questionContainer.transform.GetChild(i).gameObject;
                if (child.name != "Question")
					Destroy(child);
			}

			for (int i = 1; i <= numberOfQuestions; i++)
			{
				var button = GameObject.Instantiate(questionCard);
				RectTransform rtSprite = button.GetComponent<RectTransform>();
				button.transform.SetParent(questionContainer.transform);
				rtSprite.localPosition = new Vector3(transform.position.x, transform.position.y, 0);
				button.transform.localScale = questionCard.transform.localScale;
				button.SetActive(true);

				button.name = "Question" + i;

				button.transform.Find("QText").GetComponent<Text>().text = Translation.GetText("int-faq-" + i + "-q");

				// Question 4 needs four answer lines, so its single answer text is hidden and
				// cloned below.
				if (i != 4) {
					button.transform.Find("AText").GetComponent<Text>().text = Translation.GetText("int-faq-" + i + "-a");
				// get rid of the A text since we need more A text for faq 4
				} else {
					button.transform.Find("AText").gameObject.SetActive(false);

					for (int j = 1; j < 5; j ++) {
					
					
		            	var questionCardA = button.transform.Find("AText").gameObject;

		            	// The clone is made from the hidden AText, so it starts inactive and needs
		            	// the SetActive(true) further down.
		            	var buttonA = GameObject.Instantiate(questionCardA);
						RectTransform rtSpriteA = buttonA.GetComponent<RectTransform>();
						buttonA.transform.SetParent(button.transform);
		            	rtSpriteA.localPosition = new Vector3(transform.position.x,transform.position.y, 0);
		            	buttonA.transform.localScale =  questionCard.transform.localScale;
		            	buttonA.SetActive(true);

						buttonA.name = "AText" + j;


		            	switch (j)
		            	{
						    case 1:
						        buttonA.transform.GetComponent<Text>().text = Translation.GetText("int-faq-" + i + "-a" + j);
						        break;
						    case 2:
						        buttonA.transform.GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("int-faq-" + i + "-a" + j), new Dictionary<string ,string>{
		    							{"Product Name", Translation.GetText("international-ticket")}
		    						});
						        break;
						    case 3:
						        buttonA.transform.GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("int-faq-" + i + "-a" + j), new Dictionary<string ,string>{
		    							{"Product Name", Translation.TemplateReplace(Translation.GetText("nday-international-pass"),new Dictionary<string ,string>{
		    									{"number", "7"},
		    									{"International Pass", Translation.GetText("international-pass")}
		    								})},
		    							{"Number", "7"}
		    						});
						        break;
						    case 4:
						        buttonA.transform.GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("int-faq-" + i + "-a" + 3), new Dictionary<string ,string>{
		    							{"Product Name", Translation.TemplateReplace(Translation.GetText("nday-international-pass"),new Dictionary<string ,string>{
		    									{"number", "30"},
		    									{"International Pass", Translation.GetText("international-pass")}
		    								})},
		    							{"Number", "30"}
		    						});

						        break;
						}

					}


				}
				

			}
		}

		/// <summary>
		/// Rebuilds the question list from a category's "questions" array, using each entry's "q"
		/// and "a" fields. An empty array only clears the previous cards.
		/// </summary>
		public void DrawQuestions(JSONNode QuestionData)
		{
			var questionCard = questionContainer.transform.Find("Question").gameObject;

			for (int i = 0; i < questionContainer.transform.childCount; i++)
			{
				GameObject child = questionContainer.transform.GetChild(i).gameObject;
                if (child.name != "Question")
					Destroy(child);
			}

			for(int i = 0; i < QuestionData.Count; i++)
			{
				JSONNode question = QuestionData [i];
				var button = GameObject.Instantiate (questionCard);
				RectTransform rtSprite = button.GetComponent<RectTransform> ();
				button.transform.SetParent(questionContainer.transform);
				rtSprite.localPosition = new Vector3 (transform.position.x, transform.position.y, 0);
				button.transform.localScale =  questionCard.transform.localScale;
				button.SetActive (true);

				button.name = "Question" + i;

				button.transform.Find ("QText").GetComponent<Text>().text = question ["q"];
				button.transform.Find ("AText").GetComponent<Text>().text = question ["a"];

			}
		}
		
		/// <summary>
		/// Fetches the menu buttons and adds every listener. Unity's AddListener accumulates, so
		/// calling this more than once would run each handler several times per click.
		/// </summary>
		public void HelpMenuScreen()
		{
			var HelpInfoPanel = helpMenu.transform.Find("HelpInfoPanel").gameObject;
			
			bugReportBtn = HelpInfoPanel.transform.Find("BugReportBtn").gameObject;
			SupportTicketBtn = HelpInfoPanel.transform.Find("SupportTicketBtn").gameObject;
			FaqBtn = HelpInfoPanel.transform.Find("FaqBtn").gameObject;

			var BugReportReturnBtn = submitBugScreen.transform.Find("ReturnBtn").gameObject;
			var SupportTicketReturnBtn = supportTicketScreen.transform.Find("BugReportReturnBtn").gameObject;
			
			var infoPanelScreen = faqView.transform.Find("InfoPanel").gameObject;
			var QuestionsView = faqView.transform.Find("QuestionsView").gameObject;
			var FaqReturnBtn = faqView.transform.Find("FaqReturnBtn").gameObject;
			var FaqBackToQBtn = questionView.transform.Find("BackToFaq").gameObject;
			// Opening the FAQ also reports a "faq" event with the customer id to three analytics
			// services.
			FaqBtn.GetComponent<Button>().onClick.AddListener(() => 
			{
				helpMenuOption.gameObject.SetActive(false); 
				ShowScreens(FAQ_SCREEN); 
				
				AppsFlyerPluginWrapper.TrackEvent("faq", PlayerPrefs.GetString("prefservercid")); 
				
				Analytics.CustomEvent("faq", new Dictionary<string, object>
										{
											{"custId", PlayerPrefs.GetString("prefservercid")}
								      	});
				FacebookManager.CustomEvent("faq", new Dictionary<string, object>
										{
											{"custId", PlayerPrefs.GetString("prefservercid")}
								      	});
			});

			// In CYBERIO beta mode the bug and ticket buttons are hidden and never get listeners.
			if(Constants.CYBERIO_BETA_MODE) 
			{
				bugReportBtn.SetActive(false);
				SupportTicketBtn.SetActive(false);
			} else {
				// Both buttons hide the menu and open their screen, and ShowScreens closes any
				// other screen that was open.
				bugReportBtn.GetComponent<Button>().onClick.AddListener(() => {helpMenuOption.gameObject.SetActive(false); ShowScreens(SUBMIT_BUG_SCREEN);});
				SupportTicketBtn.GetComponent<Button>().onClick.AddListener(() => {helpMenuOption.gameObject.SetActive(false); ShowScreens(VIEW_TICKET_SCREEN);});
			}
			
			BugReportReturnBtn.GetComponent<Button>().onClick.AddListener(() => {submitBugScreen.gameObject.SetActive(false); helpMenuOption.gameObject.SetActive(true);});
			SupportTicketReturnBtn.GetComponent<Button>().onClick.AddListener(() => {supportTicketScreen.gameObject.SetActive(false); helpMenuOption.gameObject.SetActive(true);});

			// Returning is a two-step action: from a question list it goes back to the category
			// panel, and from the category panel it closes the FAQ and shows the menu again.
			FaqReturnBtn.GetComponent<Button>().onClick.AddListener(() => { if (infoPanelScreen.activeSelf) { faqView.gameObject.SetActive(false); helpMenuOption.gameObject.SetActive(true); } else { infoPanelScreen.SetActive(true); QuestionsView.SetActive(false); }});
			FaqBackToQBtn.GetComponent<Button>().onClick.AddListener(() => { questionView.gameObject.SetActive(false); ShowScreens(FAQ_SCREEN); infoPanelScreen.gameObject.SetActive(true);});
		}

		/// <summary>
		/// Each screen is active only when its id equals ScreenToShow. For example, ShowScreens(2)
		/// leaves only the bug form active.
		/// </summary>
		private void ShowScreens(int ScreenToShow)
		{
			faqView.SetActive(ScreenToShow == FAQ_SCREEN);
			supportTicketScreen.SetActive(ScreenToShow == VIEW_TICKET_SCREEN);
			submitBugScreen.SetActive(ScreenToShow == SUBMIT_BUG_SCREEN);
		}

		/// <summary>
		/// Appends the stored default message after " ###". For example, "crash" with "Shop"
		/// becomes "crash ###Shop". The category is 1 unless DefaultToReportBug was called, in
		/// which case it is 2.
		/// </summary>
		public void SubmitBug(string report) //bugreport
		{
			AjaxRequest ajaxRequest = new AjaxRequest();
			var parameters = new Dictionary<string, string>();

			if(bugReportDefaultMsg != string.Empty)
				report = report + " ###" + bugReportDefaultMsg;

			int category = 1;
			if(defaultToBugReport)
				category = 2;

			parameters.Add("action", "sendSupportMessage");
			parameters.Add("supportname", PlayerPrefs.GetString("playerusernamekey1234"));
			parameters.Add("supportmessage", report);
			parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
			parameters.Add("bugcategory", category.ToString());

			//Dismiss the modal
			ModalController.Instance().CloseModal();

			ajaxRequest.Post(parameters, SubmitBugCallback);
		}

		public void SubmitBugCallback(WWW response)
		{
			JSONNode responseNode = JSON.Parse(response.text);
			// The server sends these fields as strings, so they are converted after casting the
			// nodes to string.
			bool success = Convert.ToBoolean((string)responseNode["success"]);

			int ticketid = Convert.ToInt32((string)responseNode["ticketData"]["ticketID"]);
			
			string toastMsg = string.Empty;
			if(success)
			{
				toastMsg = Translation.TemplateReplace(Translation.GetText("bug-report-success"), new Dictionary<string ,string>{
		    							{"Bug Report", Translation.GetText("bug-report")}
		    						});
				// -1 means there is no save to attach. Otherwise the save name is "SM2019_save_"
				// followed by the id, for example "SM2019_save_3". When the application identifier
				// contains the checked string, the customer id is put before the save id, giving
				// "SM2019_save_abc_3" for custId "abc".
				int mostRecentID = Save.GetMostRecentSaveID();
				if (mostRecentID != -1)
                {
                    string custId = PlayerPrefs.GetString("prefservercid"); 
                    string saveName = "SM2019_save_" + mostRecentID;
                    if (Application.identifier.Contains("com.jallevik.sm2018"))
                        saveName = "SM2019_save_" + custId + "_" + mostRecentID; 

					Game.instance.upload.StartTicketFileUpload(saveName, mostRecentID, ticketid);
                }
			}
			else
			{
				toastMsg = Translation.TemplateReplace(Translation.GetText("bug-report-failure"), new Dictionary<string ,string>{
		    							{"Bug Report", Translation.GetText("bug-report")}
		    						});
			}
				
			Helpers.ShowToast(toastMsg);
		}

		/// <summary>
		/// Does the same as the bug-report button's listener; 2 is SUBMIT_BUG_SCREEN.
		/// </summary>
		public void SwitchToSubmitBug()
		{
			helpMenuOption.gameObject.SetActive(false);
			ShowScreens(2);
		}

		/// <summary>
		/// Shows submitBugView only when view is that view's GameObject. In that case the support
		/// ticket's InputBox and ConversationPanel are hidden; otherwise they are shown.
		/// </summary>
		public void SwitchView(GameObject view)
		{
			submitBugView.gameObject.SetActive(view == submitBugView.gameObject);
			supportTicketView.transform.Find("InputBox").gameObject.SetActive(view != submitBugView.gameObject);
			supportTicketView.transform.Find("ConversationPanel").gameObject.SetActive(view != submitBugView.gameObject);

			currentView = view;
		}

	    /// <summary>
	    /// -1 matches no screen id, so all three screens are hidden before the menu is shown.
	    /// </summary>
	    public void switchToHelpMenu()
	    {
			ShowScreens(-1);
			helpMenuOption.gameObject.SetActive(true);
	    }

	    /// <summary>
	    /// Returns the instance stored in Start, or searches the scene once and caches the result,
	    /// which may be null when no Help exists.
	    /// </summary>
	    public static Help GetInstance()
	    {
	    	if(_instance != null)
	    		return _instance;
	    	
			_instance = FindObjectOfType<Help>();
			return _instance;
		} 
	}

	[Serializable]
	public class FAQData
	{
	  	public List<string> catTitle = new List<string>();
		public List<int> catCnt = new List<int>();
		public List<string> title = new List<string>();
		public List<string> answer = new List<string>();
	}

	public class FAQDataDownload
	{
	    public FAQData faqData;
	}

	/// <summary>
	/// One entry in a ticket's conversation, as listed in TicketData.messages.
	/// </summary>
	[Serializable]
	public class SupportMessage
	{
	    public bool isCust;
	    public string message;
	    public int timestamp;
	}
	
	/// <summary>
	/// JsonUtility maps these fields by name from the response's "ticketData" object, which is why
	/// the numeric fields are declared as int.
	/// </summary>
	[Serializable]
	public class TicketData 
	{
		public int debug;
		public int ticketID;
		public int lastMessageTime;
		public int status;
		public List<SupportMessage> messages = new List<SupportMessage>();
	}

	/// <summary>
	/// Wrapper matching the top-level "ticketData" key so JsonUtility can parse the response in
	/// GetInitialDataCallback.
	/// </summary>
	[Serializable]
	public class InitialSupportData 
	{
	  	public TicketData ticketData;
	}
	
}
