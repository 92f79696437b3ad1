using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CielaSpike;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

#pragma warning disable 1712
#pragma warning disable 0067

namespace cyberio
{
	public class ClubPickerScreen : MonoBehaviour
	{
        // The current displayed country (indexed by countriesSelected 0-3)
        static int countryIndex = 0;

        // Currently selected leagues (indexed by leaguesSelected)
        static int leagueIndex = 0;

        // Currently selected club (indexed by clubsSelected)
        static int clubIndex = 0;

        // Information about team support selections.
        static int countryCodeSelected = 0;
        static int leagueCodeSelected = 0;
        static int clubCodeSelected = 0;

        // Most recently selected club ID.
        static short clubIdPicked = 0;
        //arrays of countries (indexed 0-3), and dictionaries of leagues & clubs for easy access.
        static List<int> countriesSelected = new List<int>();
        static Dictionary<int, List<int>> leaguesSelected = new Dictionary<int, List<int>>();
        static Dictionary<int, List<short>> clubsSelected = new Dictionary<int, List<short>>();
        private static UI ui;
        private GameObject clubList;
        public Sprite StarOn;
        public Sprite StarOff;
        public Sprite StarHalf;

		// store information relating to which countries the user can suport in this seasons mode.
		public class CountryBoxInfo : MonoBehaviour
		{
			public int CountryID;
			public int StartMonth;			// the month the country's season starts.
			public bool CurrentlySelectable = true; // True if the country is available to the user to select.
		};

		private void Start()
		{
			// This runs after Awake, so ui is already set when the panel is looked up.
			clubList = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel/ClubsDropDown").gameObject;
		}

		private void Awake()
		{
			int deviceMemory = SystemInfo.systemMemorySize;

			// systemMemorySize is in megabytes: under 1500 allows one country, under 2500 allows
			// three, otherwise four.
			if (deviceMemory < 1500) // 1Gb RAM limit
			{
                Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE = 1; // on a device with low memory reduce the number of countries we can select to 1
            }
			else if (deviceMemory < 2500) // 2Gb RAM limit
			{
				Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE = 3; // on a device with low memory reduce the number of countries we can select to 3
			}
			else
			{
				Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE = 4; // standard number of selectable countries
			}

            ui = GameObject.Find("UI").GetComponent<UI>();

        }
        private void Update()
		{
			// Unity creates the "Dropdown List" child only while a dropdown is open, so the search
			// dropdown is hidden once it has closed.
			if (clubList.activeInHierarchy && clubList.transform.Find("Dropdown List") == null)
			{
				clubList.SetActive(false);
			}
		}

        // lets us update the sub title of the team selection screen to reflect how many countries can still be selected.
		private void UpdateSelectedCountryCount()
		{
			string selectCountriesText = Translation.TemplateReplace(Translation.GetText("select-countries-prompt"), new Dictionary<string, string>()
			{ { "count", Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE.ToString() }});

			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("CountryList/Heading/Text").GetComponent<Text>().text = selectCountriesText + " - [" + countriesSelected.Count + " / " + Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE + "]";
		}

        // draws the list of countries and controls the selectability of different countries.
		private void PopulateCountryList()
		{
			UpdateSelectedCountryCount();

			string selectCountriesText = Translation.TemplateReplace(Translation.GetText("select-countries-prompt"), new Dictionary<string, string>()
			{ { "count", Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE.ToString() }});

			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("Top/Text").GetComponent<Text>().text = selectCountriesText + "\n" + Translation.GetText("game-country-performance");
			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("LeagueList/LeagueHeading/Text").GetComponent<Text>().text = Translation.GetText("choose-league");

			// array of countries the user has selected list.
			countriesSelected = new List<int>();

			GameObject gameCanvas = UI.GetInstance().gameCanvas;
			GameObject countryPickerScreen = gameCanvas.transform.Find("countryPickerScreen").gameObject;
			
			GameObject countryListPanel = countryPickerScreen.transform.Find("CountryList/ScrollView/CountryListPanel").gameObject;
			GameObject countryBox = countryListPanel.transform.Find("CountryBox").gameObject;

			// reset country list
			List<GameObject> countryBoxes = new List<GameObject>();

			// countries to display, ordered by continent for the China build
			List<string> countriesToDisplay = new List<string>();

			// China builds list countries grouped by continent in the order 4, 6, 2, 3, 5, 1; a
			// country whose continent is outside 1-6 is left out.
			if (Game.instance.IsChinaBuild)
			{
				List<string> continent1 = new List<string>();
				List<string> continent2 = new List<string>();
				List<string> continent3 = new List<string>();
				List<string> continent4 = new List<string>();
				List<string> continent5 = new List<string>();
				List<string> continent6 = new List<string>();

				// work out what continent all the countries that the user can support are located in.
				foreach (string countryCode in Constants.g_countrydata_playable_list)
				{
					switch (CountryData.GetContinent(CountryData.GetCountryIDFromCode(countryCode)))
					{
						case 1:
							continent1.Add(countryCode);
							break;
						case 2:
							continent2.Add(countryCode);
							break;
						case 3:
							continent3.Add(countryCode);
							break;
						case 4:
							continent4.Add(countryCode);
							break;
						case 5:
							continent5.Add(countryCode);
							break;
						case 6:
							continent6.Add(countryCode);
							break;
					}
				}

				countriesToDisplay.AddRange(continent4);
				countriesToDisplay.AddRange(continent6);
				countriesToDisplay.AddRange(continent2);
				countriesToDisplay.AddRange(continent3);
				countriesToDisplay.AddRange(continent5);
				countriesToDisplay.AddRange(continent1);
			}
			else // non-chinese builds
			{
				// This is the constant list itself, not a copy.
				countriesToDisplay = Constants.g_countrydata_playable_list; // list of all countries playable in this game.
            }

            for (int i = 0; i < countriesToDisplay.Count; i++)
			{
				// Copied into a local so each listener below keeps its own index rather than the
				// final loop value.
				int j = i;
				int currentCountryID = CountryData.GetCountryIDFromCode(countriesToDisplay[j]);

				GameObject countryBoxClone = Instantiate(countryBox);
				countryBoxClone.transform.SetParent(countryListPanel.transform);
				countryBoxClone.transform.localScale = countryListPanel.transform.localScale;
				countryBoxClone.name = "CountryBox" + j;

				countryBoxClone.GetComponentInChildren<Text>().text = CountryData.GetName(currentCountryID);
				countryBoxClone.transform.Find("CountryFlag").GetComponent<Image>().sprite = ImageController.GetCountryFlag(countriesToDisplay[j]);
                 
				countryBoxClone.SetActive(true);

				CountryBoxInfo countryBoxInfo = countryBoxClone.AddComponent<CountryBoxInfo>();
				countryBoxInfo.StartMonth = Association.GetFirstSeasonDetails(currentCountryID).StartDate.Month;
				countryBoxInfo.CountryID = currentCountryID;

				// The listener captures countryBoxes, which is local to this call, so the count
				// limit applies only to boxes toggled since the list was last built.
				countryBoxClone.GetComponent<Toggle>().onValueChanged.AddListener((bool bIsOn) =>
				{
					CountryBoxInfo currentCountry = countryBoxClone.GetComponent<CountryBoxInfo>();
					if (!currentCountry.CurrentlySelectable)
					{
						Helpers.ShowToast(Translation.GetText("country-selection-not-allowed"));
						return;
					}

					// if the country picker check box is selected
					if (countryBoxClone.GetComponent<Toggle>().isOn)
					{
						countryBoxClone.GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
						countryBoxClone.transform.Find("CountryName").GetComponent<Text>().color = new Color(1, 1, 1);

						// countryBoxes holds the toggled boxes in click order, which the limit
						// check below relies on.
						countryBoxes.Add(countryBoxClone);
						countriesSelected.Add(currentCountryID);
					}
                    // Else the check box has been unchecked
					else
					{
						countryBoxClone.GetComponent<Image>().color = Helpers.HexToColour("565656FF");
						countryBoxClone.transform.Find("CountryName").GetComponent<Text>().color = new Color(1, 1, 1);

						// keep track of the selected countries
						countryBoxes.Remove(countryBoxClone);
						countriesSelected.Remove(currentCountryID);
					}

					// update the UI to tell the user how many countries they can still select.
					UpdateSelectedCountryCount();

					// whenever we make a change to the choice of countries made on country picker,
					//  update the possible choices of leaugues based on the countries chosen
					drawLeaguesFromSelectedCountries();

					// limit the number of selected countries
					if (countryBoxes.Count > Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE)
					{
						// Once the list is over the limit this unchecks the box at index limit-1
						// (the third box when the limit is 4 and five are ticked), which re-enters
						// this listener with isOn false and removes that box.
						countryBoxes[Constants.CONST_MAX_NUM_COUNTRIES_SELECTABLE - 1].GetComponent<Toggle>().isOn = false;
					}

					// only countries whose season starts in the same month as the selected one stay selectable
					Component[] listComponents = countryListPanel.transform.GetComponentsInChildren<Component>();
					foreach (Component component in listComponents)
					{
						// The "CountryBox" template is skipped by its exact name; clones are named
						// "CountryBox0", "CountryBox1" and so on.
						if (component.name != "CountryBox" && component.name.Contains("CountryBox"))
						{
							CountryBoxInfo currentCountryInfo = component.GetComponent<CountryBoxInfo>();
							if (currentCountryInfo != null) // This is a country box
							{
								// The month is compared against the box that was just toggled, not
								// against those still selected, and every box becomes selectable
								// again when the selection is empty.
								if (countriesSelected.Count == 0 || currentCountryInfo.StartMonth == currentCountry.StartMonth)
								{
									currentCountryInfo.CurrentlySelectable = true;

									// Boxes that stay selected keep their selected colour; only
									// unselected ones are repainted grey.
									if (!countriesSelected.Contains(currentCountryInfo.CountryID))
									{
                                        component.GetComponent<Image>().color = Helpers.HexToColour("565656FF");
									}
								}
								else
								{
									currentCountryInfo.CurrentlySelectable = false;

									component.GetComponent<Image>().color = (component.GetComponent<Toggle>()).colors.disabledColor;
								}
							}
						}
					}
				});
			}
        }

        // when the selected countries have changed, we need to redraw the list of available leagues that the user can select, as they change. 
		private void drawLeaguesFromSelectedCountries()
		{
			GameObject leagueListPanel = UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("LeagueList/ScrollView/LeagueListPanel").gameObject;
			GameObject leagueBox = leagueListPanel.transform.Find("leagueBox").gameObject;

			// reset/clear away possible old league orders
			for (int i = leagueListPanel.transform.childCount, j = 1; j < i; j++) // remember to skip the header index 0 is the starting point)
			{
				GameObject child = leagueListPanel.transform.GetChild(j).gameObject;
				Destroy(child);
			}

			// draw the list of available leagues
			foreach (int currentCountry in countriesSelected)
			{
				foreach (int currentLeague in Game.instance.g_LeagueData.Keys)
				{
					if (currentCountry == Game.instance.g_LeagueData[currentLeague].AssociationID)
					{
						GameObject leagueBoxClone = Instantiate(leagueBox);
						leagueBoxClone.transform.SetParent(leagueListPanel.transform);
						leagueBoxClone.transform.localScale = leagueBox.transform.localScale;
						leagueBoxClone.SetActive(true);
						leagueBoxClone.name = "League" + currentLeague;

						string lpURL = Game.instance.g_LeagueData[currentLeague].PhotoFilename;

						string newName = LeagueData.GetName(currentLeague);
						leagueBoxClone.transform.Find("leagueName").GetComponent<Text>().text = newName;

						Game.instance.StartCoroutine(Game.instance.LoadImage(
							Helpers.GetLeagueImageUrl(lpURL), 
							lpURL,
							leagueBoxClone.transform.Find("leagueFlag").GetComponent<Image>(),
							Game.instance.cachedLeagueImages,
							"SM2018_league_image_cache",
							"https://logo-cdn.example/images/logos/leagues/"));

						leagueBoxClone.transform.Find("countryName").GetComponent<Text>().text = CountryData.GetName(currentCountry);
						leagueBoxClone.transform.Find("countryFlag").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(currentCountry));

						// The clone is new, so clearing the listeners first only matters if the
						// template already carries any.
						leagueBoxClone.GetComponent<Button>().onClick.RemoveAllListeners();
						leagueBoxClone.GetComponent<Button>().onClick.AddListener(() =>
						{
							// Each listener takes the league and country it was built for, so
							// choosing a league jumps straight to it in the club picker.
							if (countriesSelected.Count != 0) // at least one country must be selected before moving to the next screen in the game.
							{
								PopulateAvailableLeaguesClubs();
								
								DrawClubPicker(currentLeague, currentCountry);

								GameObject backButton = GameObject.Find("ClubPickerScreen").transform.Find("BackBtn").gameObject;
								backButton.SetActive(false);

								GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
								GameObject clubPickerPanel = GameObject.Find("ClubPickerPanel");
								clubPickerPanel.SetActive(false);
								loadingPanel.SetActive(true);
								loadingPanel.transform.Find("Image").gameObject.SetActive(true);

								loadingPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("downloading-game-data");

								StartCoroutine(GrabImagesThenShowClubPicker(currentLeague, currentCountry));
							}
							else
							{
								Helpers.ShowToast("Please select a country");
							}
						});
					}
				}
			}
		}

        // this draws the available countries that the user can continue to the club picker with 
		public void DrawCountryList()
		{
			UI.screens[(int)Screens.SELECT_A_COUNTRY].SetActive(true);
			
			// The country list is built only once; a later visit reuses the existing boxes and
			// keeps their toggle state.
			if (GameObject.Find("CountryBox0") == null)
			{
				PopulateCountryList();
			}

			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("ConfirmBtn/Text").GetComponent<Text>().text = Translation.GetText("confirm");

			// AddListener is called on every visit; Back keeps the earlier handlers, while
			// Confirm's are cleared first so only one handler runs.
			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() =>
			{
				UI.screens[(int)Screens.SELECT_A_COUNTRY].SetActive(false);
				UI.screens[(int)Screens.START_SCREEN].SetActive(true);
			});

			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("ConfirmBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			UI.screens[(int)Screens.SELECT_A_COUNTRY].transform.Find("ConfirmBtn").GetComponent<Button>().onClick.AddListener(() =>
			{
				if(countriesSelected.Count != 0) 
				{ 
					PopulateAvailableLeaguesClubs();
					// PopulateAvailableLeaguesClubs has just set leagueCodeSelected and
					// countryCodeSelected to the first selected country and its first league.
					DrawClubPicker(leagueCodeSelected, countryCodeSelected);

					GameObject backButton = GameObject.Find("ClubPickerScreen").transform.Find("BackBtn").gameObject;
					backButton.SetActive(false);
					
					GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
					loadingPanel.transform.Find("Image").gameObject.SetActive(true);

					GameObject clubPickerPanel = GameObject.Find("ClubPickerPanel");
					clubPickerPanel.SetActive(false);
					loadingPanel.SetActive(true);

					loadingPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("downloading-game-data");

					StartCoroutine(GrabImagesThenShowClubPicker(leagueCodeSelected, countryCodeSelected));
				}
                else
				{
					Helpers.ShowToast(Translation.GetText("please-select-country"));
				}
			});
		}
        
		// opens the club picker directly with China preselected.
		public void DrawClubPickerChina()
		{
			if (GameObject.Find("CountryBox0") == null)
			{
				PopulateCountryList();
			}
			
			// A fresh list replaces any countries ticked in the country list.
			countriesSelected = new List<int>(){42}; // selects China (country ID 42) as the only country
			PopulateAvailableLeaguesClubs();
			DrawClubPicker(18, 42); // preselects league 18 in China

			transform.Find("LoadingPanel").gameObject.SetActive(false);

			transform.Find("BackBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			transform.Find("BackBtn").GetComponent<Button>().onClick.AddListener(() => {
				UI.screens[(int)Screens.PRESEASON].SetActive(false);
				UI.screens[(int)Screens.START_SCREEN].SetActive(true);
			});

			gameObject.SetActive(true);
		}

		/// <summary>
		/// A default of -1 for either id makes GetChosenCountryClubImageInfo take all leagues of
		/// the chosen countries.
		/// </summary>
		public IEnumerator GrabImagesThenShowClubPicker(int leagueID = -1, int countryID = -1, bool showClubPicker = true)
		{
			IEnumerator downloadClubImagesCoroutine = Game.instance.GetClubImages(GetChosenCountryClubImageInfo(leagueID, countryID), Game.instance.cachedClubImages,
				"SM2019_club_image_cache");

			Task task;
			// The crests for the chosen league are downloaded first and waited for, so the picker
			// can show crests straight away.
			this.StartCoroutineAsync(downloadClubImagesCoroutine, out task);
			yield return task.Wait();
			
            // A failed cache save is ignored so the picker still opens.
            try
            {
                //Save images to device cache
                ES2.Save(Game.instance.cachedClubImages, "SM2019_club_image_cache");
            }
            catch { }

			// The crests for every chosen country and continental club then load in the background
			// without being waited on; task is reused and no longer tracked.
			IEnumerator downloadRemainingClubImagesCoroutine = Game.instance.GetClubImages(GetChosenCountryClubImageInfo(-1, -1), Game.instance.cachedClubImages, "SM2019_club_image_cache");
			this.StartCoroutineAsync(downloadRemainingClubImagesCoroutine, out task);

			// tell the server that the forced club image update has been completed
			if (Game.forceClubImageUpdate)
			{
				Game.forceClubImageUpdate = false;
				AjaxRequest forceUpdateRequest = new AjaxRequest();
				Dictionary<string, string> postData = new Dictionary<string, string>();
				postData.Add("action", "forceUpdateComplete");
				postData.Add("custid", PlayerPrefs.GetString("prefservercid"));
				forceUpdateRequest.Post(postData, new AjaxRequestWWWCallback(forceUpdateCallback));
			}
			
			//Display club picker
			if (showClubPicker)
			{
				GameObject clubPickerScreen = GameObject.Find("ClubPickerScreen");
				clubPickerScreen.transform.Find("LoadingPanel").gameObject.SetActive(false);
				clubPickerScreen.transform.Find("ClubPickerPanel").gameObject.SetActive(true);
				clubPickerScreen.transform.Find("BackBtn").gameObject.SetActive(true);
			}

			yield return null;
		}

		public void forceUpdateCallback(WWW response)
		{
		}

		// loads the crest images for all the clubs of the chosen countries.
		private object GetAllImagesInBackground()
		{
			Game.instance.GetClubImages(GetChosenCountryClubImageInfo(-1, -1), Game.instance.cachedClubImages, "SM2019_club_image_cache");

			return true;
		}

		// callback for background image loading.
		private void DoneWithImageLoading(object res)
		{
			print("DONE BACKGROUND LOADING IMAGES");
		}

        // builds the leagues and clubs available for the selected countries.
		private void PopulateAvailableLeaguesClubs()
		{
			// Clean memory
			countryIndex = 0;
			countryCodeSelected = 0;
			leagueCodeSelected = 0;
			leagueIndex = 0;
			clubIndex = 0;

			// to save memory we only load the leagues and clubs of the countries the user has chosen
			Game.instance.ChosenCountries = new List<int>();

			leaguesSelected = new Dictionary<int, List<int>>();
			clubsSelected = new Dictionary<int, List<short>>();

			// This loop variable hides the static countryIndex, so the static field stays at the 0
			// set above.
			for (int countryIndex = 0; countryIndex < countriesSelected.Count; countryIndex++)
			{
				int countryID = countriesSelected[countryIndex];

				Game.instance.ChosenCountries.Add(countryID);

				// check all the leagues in this country
				foreach (int currentLeague in Game.instance.g_LeagueData.Keys)
				{
					if (Game.instance.g_LeagueData[currentLeague].AssociationID != countryID)
					{
						continue;
					}

					if (leaguesSelected.ContainsKey(countryID))
					{
						leaguesSelected[countryID].Add(currentLeague);
					}
					else
					{
						leaguesSelected.Add(countryID, new List<int>() { currentLeague });
					}

					foreach (short currentClub in Game.instance.g_LeagueData[currentLeague].ClubIDs)
					{
						if (clubsSelected.ContainsKey(currentLeague))
						{
							clubsSelected[currentLeague].Add(currentClub);
						}
						else
						{
							clubsSelected.Add(currentLeague, new List<short>() { currentClub });
						}
					}

					// sorts clubs by their database ID when no name pack is in use
					if (clubsSelected.ContainsKey(currentLeague) && Game.instance.CurrentNamePackID == -1)
					{
						clubsSelected[currentLeague] = clubsSelected[currentLeague].OrderBy(cls => Club.GetClubDataID(cls)).ToList();
                    }
				}
			}

			// After the loop the static countryIndex is still 0, so the default selection is
			// always the first selected country, its first league and that league's first club.
			countryCodeSelected = countriesSelected[countryIndex];
			// Throws if the first selected country has no league in g_LeagueData, since
			// leaguesSelected only gets a key once a league is found for that country.
			leagueCodeSelected = leaguesSelected[countryCodeSelected][0];
            // Throws if that league has no clubs, because clubsSelected only gets a key for a
            // league once one of its clubs is added.
            clubIdPicked = clubsSelected[leagueCodeSelected][0];
		}

        // this function sets up the club picker.
        public void DrawClubPicker(int leagueID = 0, int countryID = 0)
		{
			// map the given country and league to their indexes in countriesSelected and leaguesSelected
			if (leagueID > 0 && countryID > 0)
			{
				countryCodeSelected = countryID;
				leagueCodeSelected = leagueID;

				// If an id is not in the list, countryIndex and leagueIndex keep their old values.
				for (int i = 0; i < countriesSelected.Count; i++)
				{
					if (countriesSelected[i] == countryCodeSelected)
					{
						countryIndex = i;
					}
				}

				// Throws if countryCodeSelected has no entry in leaguesSelected.
				for (int i = 0; i < leaguesSelected[countryCodeSelected].Count; i++)
				{
					if (leaguesSelected[countryCodeSelected][i] == leagueCodeSelected)
					{
						leagueIndex = i;
					}
				}
			}

			Translation.TranslateClubPicker(this.gameObject); //translate titles for club picker screen

			UI.screens[(int)Screens.SELECT_A_COUNTRY].SetActive(false);
			UI.screens[(int)Screens.PRESEASON].SetActive(true);

			DrawClubPickerCountries();
			DrawLeagues();
			DrawClubs();

			Button closeBtn = GameObject.Find("TakeControlBtn").GetComponent<Button>();
			Button backBtn = UI.screens[(int)Screens.PRESEASON].transform.Find("BackBtn").GetComponent<Button>();

			// Listeners are cleared before each draw so repeated draws do not stack handlers.
			closeBtn.onClick.RemoveAllListeners();
			backBtn.onClick.RemoveAllListeners();

			backBtn.onClick.AddListener(() =>
			{
				UI.screens[(int)Screens.PRESEASON].SetActive(false);
				UI.screens[(int)Screens.SELECT_A_COUNTRY].SetActive(true);
			});

			// With no existing saves the new game goes into slot 0; otherwise the player first
			// picks a slot in the save/load modal.
			if (Save.isSaveSlotsEmpty())
			{
				Save.currentSlot = 0; // the game saves in the first slot.

				// The lambda reads the static clubIdPicked when clicked, so it starts the club
				// picked last rather than the one picked when the listener was added.
				closeBtn.onClick.AddListener(() => { UI.GetInstance().StartCoroutine(PromptForAssetBundleDownload(clubIdPicked)); });
				
			}
			else
			{
				closeBtn.onClick.AddListener(() => { ModalController.Instance().ShowSaveLoadModal(false, true); }); 
			}

			Button searchButton = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel/SearchBtn").GetComponent<Button>();
			// Listeners are never removed here, so each DrawClubPicker call adds another search
			// handler.
			searchButton.onClick.AddListener(() => {
				SearchForClub(UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel/ClubSearch/Input").GetComponent<InputField>().text);
			});
		}

		public void SearchForClub(string searchString)
		{
			searchString = searchString.ToUpper();

			Dictionary<short, string> searchResults = new Dictionary<short, string>();
			// clubCount is unused, but the lookup still throws if leagueCodeSelected has no clubs.
			int clubCount = clubsSelected[leagueCodeSelected].Count - 1;

			foreach (int leagueId in clubsSelected.Keys)
			{
				for (int i = 0; i < clubsSelected[leagueId].Count; i++)
				{
					short clubId = clubsSelected[leagueId][i];

					// The name is read before Club.Exists is checked.
					string clubName = Club.GetName(clubId);
					clubName = clubName.ToUpper();

					if (Club.Exists(clubId))
					{
						// A prefix match on the upper-cased name; an empty search string matches
						// every club.
						if (SearchString(clubName, searchString))
						{
							// Throws on a club id that appears in two leagues, because
							// Dictionary.Add rejects a duplicate key.
							searchResults.Add(clubId, clubName);
						}
					}
				}
			}

			if (searchResults.Count > 0)
			{
				clubList.SetActive(true);

				Dropdown clubListDropDown = clubList.GetComponent<Dropdown>();

				clubListDropDown.ClearOptions();
				// The "pick-a-club" entry at index 0 is a placeholder, so a real club choice
				// changes the value and fires onValueChanged.
				clubListDropDown.options.Add(
					new Dropdown.OptionData()
					{
						text = Translation.GetText("pick-a-club")
					}
				);

				foreach (short clubId in searchResults.Keys)
				{
					string nameOfClub = searchResults[clubId];
					clubListDropDown.options.Add(
						new Dropdown.OptionData()
						{
							text = nameOfClub
						}
					);
				}

				clubListDropDown.Show();

				clubListDropDown.onValueChanged.RemoveAllListeners();
				clubListDropDown.captionText.text = Translation.GetText("search-Clubs");

				clubListDropDown.onValueChanged.AddListener(delegate {
					// The club is found again by its display text, so two clubs with the same
					// upper-cased name resolve to whichever comes first.
					SelectClubFromSearch(clubListDropDown.options[clubListDropDown.value].text, searchResults);
				});
			}
		}

		public void SelectClubFromSearch(string value, Dictionary<short, string> searchResults)
		{
			// The placeholder text is not in searchResults, so picking it changes nothing.
			if (searchResults.ContainsValue(value))
			{

				short foundClubKey = searchResults.FirstOrDefault(x => x.Value == value).Key;
				clubIdPicked = foundClubKey;
				
				leagueCodeSelected = Club.GetLeagueDataId(foundClubKey);
				countryCodeSelected = Game.instance.g_LeagueData[leagueCodeSelected].AssociationID;

				// FindIndex returns -1 when the club's league or country was not among those
				// selected; arrow clicks then start from that -1.
				countryIndex = countriesSelected.FindIndex(x => x == countryCodeSelected);
				leagueIndex = leaguesSelected[countryCodeSelected].FindIndex(x => x == leagueCodeSelected);
				clubIndex = clubsSelected[leagueCodeSelected].FindIndex(x => x == clubIdPicked);

				ResetText();
			}
		}

		static bool SearchString(string clubName, string searchString)
		{
			return clubName.StartsWith(searchString);
		}

		private void ResetText()
		{
			GameObject clubPickerPanel = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel").gameObject;

			GameObject countryPanel = clubPickerPanel.transform.Find("ClubPickerCountry").gameObject;
			GameObject leaguePanel = clubPickerPanel.transform.Find("ClubPickerLeague").gameObject;
			GameObject clubPanel = clubPickerPanel.transform.Find("ClubPickerClub").gameObject;

			GameObject searchDropDown = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel/ClubsDropDown").gameObject;

			// Remove the dropdown options after they've been selected
			Destroy(searchDropDown.transform.Find("Dropdown List").gameObject);
			searchDropDown.SetActive(false);

			countryPanel.GetComponentInChildren<Text>().text = Game.instance.g_CountryData[countryCodeSelected].Name;
			leaguePanel.GetComponentInChildren<Text>().text = Game.instance.g_LeagueData[leagueCodeSelected].Name;
			// Only the country, league and club name and the crest are refreshed; the star rating
			// is not redrawn.
			clubPanel.GetComponentInChildren<Text>().text = Club.GetName(clubIdPicked);

			string clubphotoUrl = Game.instance.g_ClubData[clubIdPicked].LogoFilename; 
			StartCoroutine(Game.instance.LoadImage(
				Helpers.GetClubImageUrl(clubphotoUrl), 
				clubphotoUrl,
				clubPickerPanel.transform.Find("Image").GetComponent<Image>(),
				Game.instance.cachedClubImages,
				"SM2019_club_image_cache",
				"https://logo-cdn.example/images/logos/clubs/"));
		}

        // draws the selected country and the arrows to cycle through the selected countries.
        private void DrawClubPickerCountries()
		{
			GameObject clubPickerPanel = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel").gameObject;
			GameObject countryPanel = clubPickerPanel.transform.Find("ClubPickerCountry").gameObject;
			GameObject leftBtn = clubPickerPanel.transform.Find("CountryLeftBtn").gameObject;
			GameObject rightBtn = clubPickerPanel.transform.Find("CountryRightBtn").gameObject;

			leftBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			rightBtn.GetComponent<Button>().onClick.RemoveAllListeners();

			countryPanel.GetComponentInChildren<Text>().text = CountryData.GetName(countryCodeSelected);

			if (countriesSelected.Count > 1)
			{
				leftBtn.SetActive(true);
				rightBtn.SetActive(true);

				leftBtn.GetComponent<Button>().onClick.AddListener(() => {
					countryPanel.GetComponentInChildren<Text>().text = ChangeCountry(countryIndex - 1) ;
					DrawLeagues();
					DrawClubs();
				});

				rightBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					countryPanel.GetComponentInChildren<Text>().text = ChangeCountry(countryIndex + 1);
					DrawLeagues();
					DrawClubs();
				});
			}
			else // with only one country the arrows are hidden.
			{
				leftBtn.SetActive(false);
				rightBtn.SetActive(false);
			}

		}

		/// <summary>
		/// Out-of-range indexes wrap around: -1 goes to the last country, Count goes to 0.
		/// </summary>
		private string ChangeCountry(int countrySelectedIndex)
		{
			// cycling loops back around the edges of the list of selected countries.
            if (countrySelectedIndex > countriesSelected.Count - 1)
			{
				countrySelectedIndex = 0;
			}
			else if(countrySelectedIndex < 0)
			{
				countrySelectedIndex = countriesSelected.Count - 1;
			}

			// The league is reset to the country's first, but clubIndex is not reset here;
			// DrawClubs only shows club 0.
			leagueIndex = 0; // reset the league index after cycling between countries
			countryIndex = countrySelectedIndex;
			countryCodeSelected = countriesSelected[countryIndex];
			leagueCodeSelected = leaguesSelected[countryCodeSelected][0]; // default to the first league of the country
			
			return CountryData.GetName(countryCodeSelected);
		}

        // this updates and draws the list of leagues that the user can select to play in, given the countries that they have chosen in teh country picker screen.
		private void DrawLeagues()
		{
			GameObject clubPickerPanel = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel").gameObject;
			GameObject leaguePanel = clubPickerPanel.transform.Find("ClubPickerLeague").gameObject;
			GameObject leftBtn = clubPickerPanel.transform.Find("LeagueLeftBtn").gameObject;
			GameObject rightBtn = clubPickerPanel.transform.Find("LeagueRightBtn").gameObject;

			// Remove old listeners
			leftBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			rightBtn.GetComponent<Button>().onClick.RemoveAllListeners();

			int leagueSelectedIndex = 0;

			// find the index of the selected league in the list of leagues for the selected country
			for (int i = 0; i < leaguesSelected[countryCodeSelected].Count; i++)
			{
				if (leaguesSelected[countryCodeSelected][i] == leagueCodeSelected)
				{
					leagueSelectedIndex = i;
				}
			}

			// A league not found in the country's list falls back to the first one for the name
			// shown.
			leaguePanel.GetComponentInChildren<Text>().text = Game.instance.g_LeagueData[leaguesSelected[countryCodeSelected][leagueSelectedIndex]].Name;

			if (leaguesSelected[countryCodeSelected].Count > 1)
			{
				leftBtn.SetActive(true);
				rightBtn.SetActive(true);

				leftBtn.GetComponent<Button>().onClick.AddListener(() => {
					leaguePanel.GetComponentInChildren<Text>().text = ChangeLeague(leagueIndex - 1);
					DrawClubs();
				});
				
				rightBtn.GetComponent<Button>().onClick.AddListener(() => {
					leaguePanel.GetComponentInChildren<Text>().text = ChangeLeague(leagueIndex + 1);
					DrawClubs();
				});
			}
			else
			{
				leftBtn.SetActive(false);
				rightBtn.SetActive(false);
			}

			// This uses leagueCodeSelected as it is, even if that league was not found above.
			clubIdPicked = clubsSelected[leagueCodeSelected][0];
		}

		private string ChangeLeague(int leagueSelectedIndex)
		{
			// Wraps around the same way ChangeCountry does.
			if (leagueSelectedIndex > leaguesSelected[countryCodeSelected].Count - 1)
			{
				leagueSelectedIndex = 0;
			}
			else if (leagueSelectedIndex < 0)
			{
				leagueSelectedIndex = leaguesSelected[countryCodeSelected].Count - 1;
			}
			clubIndex = 0;
			leagueIndex = leagueSelectedIndex;
			leagueCodeSelected = leaguesSelected[countryCodeSelected][leagueIndex];
			return Game.instance.g_LeagueData[leagueCodeSelected].Name;
		}

        // this function draws the list of clubs on the club picker screen, and loads the clubs that are relevant for the selected leagues in the previous screens.
		private void DrawClubs()
		{
			GameObject clubPickerPanel = UI.screens[(int)Screens.PRESEASON].transform.Find("ClubPickerPanel").gameObject;
			GameObject clubPanel = clubPickerPanel.transform.Find("ClubPickerClub").gameObject;
			GameObject leftBtn = clubPickerPanel.transform.Find("ClubLeftBtn").gameObject;
			GameObject rightBtn = clubPickerPanel.transform.Find("ClubRightBtn").gameObject;
			
			// draw the first club name, then load its image.
			clubPanel.GetComponentInChildren<Text>().text = Club.GetName(clubsSelected[leagueCodeSelected][0]);

			string photoURL = Game.instance.g_ClubData[clubsSelected[leagueCodeSelected][0]].LogoFilename;
			StartCoroutine(Game.instance.LoadImage(
				Helpers.GetClubImageUrl(photoURL), 
				photoURL,
				clubPickerPanel.transform.Find("Image").GetComponent<Image>(),
				Game.instance.cachedClubImages,
				"SM2019_club_image_cache",
				"https://logo-cdn.example/images/logos/clubs/"));

			// The rating reads clubIndex, so it is set to the first club shown.
			clubIndex = 0;
			calculateStarRating(clubPickerPanel.transform.Find("StarRatingContainer").gameObject);

			// Remove old listeners
			leftBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			rightBtn.GetComponent<Button>().onClick.RemoveAllListeners();

			leftBtn.GetComponent<Button>().onClick.AddListener(() => {
				
				clubPanel.GetComponentInChildren<Text>().text = ChangeClubs(clubIndex - 1);

                // ChangeClubs has already updated clubIndex, so this loads the crest of the club
                // now shown.
                string photoURL2 = Game.instance.g_ClubData[clubsSelected[leagueCodeSelected][clubIndex]].LogoFilename;
                StartCoroutine(Game.instance.LoadImage(
					Helpers.GetClubImageUrl(photoURL2), 
					photoURL2,
					clubPickerPanel.transform.Find("Image").GetComponent<Image>(),
					Game.instance.cachedClubImages,
					"SM2019_club_image_cache",
					"https://logo-cdn.example/images/logos/clubs/"));

			    calculateStarRating(clubPickerPanel.transform.Find("StarRatingContainer").gameObject);
			});

			rightBtn.GetComponent<Button>().onClick.AddListener(() => {
				
				clubPanel.GetComponentInChildren<Text>().text = ChangeClubs(clubIndex + 1);

                string photoURL3 = Game.instance.g_ClubData[clubsSelected[leagueCodeSelected][clubIndex]].LogoFilename;
                StartCoroutine(Game.instance.LoadImage(
					Helpers.GetClubImageUrl(photoURL3), 
					photoURL3,
					clubPickerPanel.transform.Find("Image").GetComponent<Image>(),
					Game.instance.cachedClubImages,
					"SM2019_club_image_cache",
					"https://logo-cdn.example/images/logos/clubs/"));

			    calculateStarRating(clubPickerPanel.transform.Find("StarRatingContainer").gameObject);
                
			});

			clubIdPicked = clubsSelected[leagueCodeSelected][0];
		}

		// makes sure the right number of stars are displayed for any given team in the club picker screen.
		private void calculateStarRating(GameObject container)
		{
			// The rating maps to half-star steps, for example 66 gives 1.5 stars, 80 gives 3 and
			// anything under 60 gives 0.
			byte overallRating = Club.GetTopFifteenTeamRating(clubsSelected[leagueCodeSelected][clubIndex]);
			
			double stars = 0;

			if(overallRating >= 60 && overallRating < 65)
            {
				stars = 1;
			}

			if (overallRating >= 65 && overallRating < 70)
			{
				stars = 1.5;
			}

			if (overallRating >= 70 && overallRating < 74)
			{
				stars = 2;
			}

			if (overallRating >= 74 && overallRating < 78)
			{
				stars = 2.5;
			}

			if (overallRating >= 78 && overallRating < 82)
			{
				stars = 3;
			}

			if (overallRating >= 82 && overallRating < 87)
			{
				stars = 3.5;
			}

			if (overallRating >= 87 && overallRating < 91)
			{
				stars = 4;
			}

			if (overallRating >= 91 && overallRating < 94)
			{
				stars = 4.5;
			}

			if (overallRating >= 94)
			{
				stars = 5;
			}

            // turns each star on, half or off
			for (int j = 1; j < 6; j++)
			{
				if (stars >= 1)
				{
					container.transform.Find("Star" + j).GetComponent<Image>().sprite = StarOn;
				}
				else if (stars >= 0.5f)
				{
					container.transform.Find("Star" + j).GetComponent<Image>().sprite = StarHalf;
				}
				else
				{
					container.transform.Find("Star" + j).GetComponent<Image>().sprite = StarOff;
				}

				stars--;
			}
		}

		private string ChangeClubs(int clubSelectedIndex)
		{
			// Wraps around: past the last club goes to 0, below 0 goes to the last club.
			if (clubSelectedIndex > clubsSelected[leagueCodeSelected].Count - 1)
			{
				clubSelectedIndex = 0;
			}
			else if (clubSelectedIndex < 0)
			{
				clubSelectedIndex = clubsSelected[leagueCodeSelected].Count - 1;
			}

			clubIndex = clubSelectedIndex;
			clubIdPicked = clubsSelected[leagueCodeSelected][clubIndex];

			return Club.GetName(clubsSelected[leagueCodeSelected][clubIndex]);
		}

		public void LaunchPickClubCoroutine(short clubID)
		{
			StartCoroutine(PickClub(clubID));
		}

        // gathers the image urls and filenames of the clubs for the chosen countries, league or all chosen leagues.
        private Dictionary<string, string> GetChosenCountryClubImageInfo(int selectedLeagueID = -1, int selectedCountryID = -1)
		{
			bool isLocalCache = false; 

			// url -> filename of the club images
			Dictionary<string, string> clubFullImageUrlWithFilename = new Dictionary<string, string>();

			// If the selection maps are empty they are rebuilt from Game.instance.ChosenCountries,
			// without the club sort used in PopulateAvailableLeaguesClubs.
			if (leaguesSelected.Count == 0 || clubsSelected.Count == 0)
			{
				leaguesSelected = new Dictionary<int, List<int>>();
				clubsSelected = new Dictionary<int, List<short>>();

				for (int i = 0; i < Game.instance.ChosenCountries.Count; i++)
				{
					int countryID = Game.instance.ChosenCountries[i];
					foreach (int currentLeague in Game.instance.g_LeagueData.Keys)
					{
						if (Game.instance.g_LeagueData[currentLeague].AssociationID == countryID)
						{
							if (leaguesSelected.ContainsKey(countryID))
							{
								leaguesSelected[countryID].Add(currentLeague);
							}
							else
							{
								leaguesSelected.Add(countryID, new List<int>() { currentLeague });
							}

							foreach (short currentClub in Game.instance.g_LeagueData[currentLeague].ClubIDs)
							{
								if (clubsSelected.ContainsKey(currentLeague))
								{
									clubsSelected[currentLeague].Add(currentClub);
								}
								else
								{
									clubsSelected.Add(currentLeague, new List<short>() { currentClub });
								}
							}
						}
					}
				}
			}

			// selectedCountryID at -1 means every league of every chosen country, then continental
			// clubs; selectedLeagueID at -1 alone means every league of that country; otherwise
			// just that one league.
			if (selectedCountryID == -1)
			{
				// all clubs of all selected leagues
				foreach (int leagueKey in leaguesSelected.Keys)
				{
					// The outer key here is a country id and val is a league id.
					foreach (int val in leaguesSelected[leagueKey])
					{
						foreach (short leagueClubId in clubsSelected[val])
						{
							string imageName = Game.instance.g_ClubData[leagueClubId].LogoFilename;
							// Keys are full image URLs, so clubs sharing a crest file are fetched
							// once and clubs with no filename are skipped.
							if (imageName != null && imageName.Length > 0 && !clubFullImageUrlWithFilename.ContainsKey(Helpers.GetClubImageUrl(imageName)))
							{
								clubFullImageUrlWithFilename.Add(Helpers.GetClubImageUrl(imageName), imageName);
							}
						}
					}
				}

				isLocalCache = true;
			}
			else if (selectedLeagueID == -1)
			{
				foreach (int val in leaguesSelected[selectedCountryID])
				{
					foreach (short leagueClubId in clubsSelected[val])
					{
						string imageName = Game.instance.g_ClubData[leagueClubId].LogoFilename;
						if (imageName != null && imageName.Length > 0 && !clubFullImageUrlWithFilename.ContainsKey(Helpers.GetClubImageUrl(imageName)))
						{
							clubFullImageUrlWithFilename.Add(Helpers.GetClubImageUrl(imageName), imageName);
						}
					}
				}

			}
			else
			{
				foreach (short leagueClubId in clubsSelected[selectedLeagueID])
				{
					string imageName = Game.instance.g_ClubData[leagueClubId].LogoFilename;
					if (imageName != null && imageName.Length > 0 && !clubFullImageUrlWithFilename.ContainsKey(Helpers.GetClubImageUrl(imageName)))
					{
						clubFullImageUrlWithFilename.Add(Helpers.GetClubImageUrl(imageName), imageName);
					}
				}
			}
			
			// also include the clubs of the continental competitions
			if (isLocalCache)
			{
				foreach (ContinentalComp continentalComp in Game.instance.g_continentalCompetitions.Values)
				{
					foreach (short clubId in continentalComp.clubs)
					{
						string imageName = Game.instance.g_ClubData[clubId].LogoFilename;
						if (imageName != null && imageName.Length > 0 && !clubFullImageUrlWithFilename.ContainsKey(Helpers.GetClubImageUrl(imageName)) && !clubFullImageUrlWithFilename.ContainsKey(Helpers.GetClubImageUrl(imageName)))
						{
							clubFullImageUrlWithFilename.Add(Helpers.GetClubImageUrl(imageName), imageName);
						}
					}
				}
			}

			return clubFullImageUrlWithFilename;
		}

		private void TakeUserBackToStartScreen()
		{
			UI.screens[(int)Screens.START_SCREEN].SetActive(true);
			UI.screens[(int)Screens.PRESEASON].SetActive(false);
		}


		private IEnumerator PromptForAssetBundleDownload(short id)
		{
			if (!AssetBundleController.CheckCachedVersionUpToDate("prefabs_19"))
			{
			}

			AssetBundleAcceptedOrExists(id);

			yield return null;
		}

		private void AssetBundleAcceptedOrExists(short id)
		{
				UI.GetInstance().StartCoroutine(PickClub(id));
		}

        // starts a new game with the picked club.
		public IEnumerator PickClub(short clubID)
		{
			GameObject backButton = GameObject.Find("ClubPickerScreen").transform.Find("BackBtn").gameObject;
			backButton.SetActive(false);

			GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
			loadingPanel.transform.Find("Image").gameObject.SetActive(true);

			GameObject clubPickerPanel = GameObject.Find("ClubPickerPanel");
			clubPickerPanel.SetActive(false);
			loadingPanel.SetActive(true);
				
			loadingPanel.transform.Find("ProgressBar").gameObject.SetActive(true);
			loadingPanel.transform.Find("LoadSpin").gameObject.SetActive(false);
	
			UI.SetLoadingScreenStatus(Translation.GetText("loading-schedule-data"), 0.05f);

			// version of the structure of the save game file format
			Save.saveVersion = 5;
					
			// Game version needs to be relevant to game's Bundle Version
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Save.buildVersion = Application.version;
			}
			else
			{
				Save.buildVersion = Application.version;
			}

			Save.saveDataPack = "DataFile-2018-11";

			// The image caches are emptied before the game loads, and UnloadUnusedAssets then
			// frees what they held.
			Game.instance.cachedPlayerImages = new Dictionary<string, Cache>();
			Game.instance.cachedClubImages = new Dictionary<string, Cache>();
			Game.instance.cachedCupImages = new Dictionary<string, Cache>();
			Game.instance.cachedLeagueImages = new Dictionary<string, Cache>();

			AsyncOperation unloading = Resources.UnloadUnusedAssets();
			
			// load the game for the picked club
			Task task;
			// Game.Init runs through Thread Ninja and is waited on before any in-game UI is drawn.
			this.StartCoroutineAsync(Game.instance.Init(clubID), out task);
			yield return task.Wait();

			ImageController.LoadTrophyImages();
			ManagerTraits.fillLevelManagerTraits();
			ui.DrawInGameUI();
			// The new career offers the tutorial (its first stage asks) while the install has it on.
			if (Game.instance.tutorial.getEnableTutorial()) {
				Game.instance.tutorial.InitTutorial();
				Game.instance.tutorial.DrawCurrentStage();
			}

			HideClubPickerUI();

			// Log analytics event of starting with the picked club
			AppsFlyerPluginWrapper.TrackRichEvent("NewGameClub", new Dictionary<string, string>()
			{
				{"Club", Club.GetName(clubID)},
				{"ClubDataID", Club.GetClubDataID(clubID).ToString()}
			});

			Analytics.CustomEvent("NewGameClub", new Dictionary<string, object>()
			{
				{"Club", Club.GetName(clubID)},
				{"ClubDataID", Club.GetClubDataID(clubID)}
			});

			FacebookManager.CustomEvent("NewGameClub", new Dictionary<string, object>()
			{
				{"Club", Club.GetName(clubID)},
				{"ClubDataID", Club.GetClubDataID(clubID)}
			});

			// Auto-save is switched on once a new game has started.
			PlayerPrefs.SetInt("Auto-Save", 1);
		}

		// hides the club picker screen
		private void HideClubPickerUI()
		{
			GameObject clubPickerScreen = UI.GetInstance().clubPickerScreen.gameObject;

			GameObject loadingPanel = clubPickerScreen.transform.Find("LoadingPanel").gameObject;
			loadingPanel.transform.Find("Image").gameObject.SetActive(true);

			loadingPanel.SetActive(false);

			clubPickerScreen.SetActive(false);
		}

		private enum OptionsButtons
		{
			leftButton,
			rightButton
		}

        public static short getPickedClubID()
        {
            return clubIdPicked;
        }
    }
}
