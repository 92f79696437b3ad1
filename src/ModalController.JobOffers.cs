/*
 * Builds the job-offer modals and three range-picker modals. When the user is sacked,
 * showSackedJobOffersModal collects clubs rated below the current club. It draws up to three of
 * them at random under the game's stored seed and fills one panel per club with drawJobOfferSquad,
 * calculateStarRating and a logo coroutine. Accepting calls TakeJobOffer and then
 * SendSackedTrackingEvent. showJobOffersModal gets a single club from the job application manager
 * and hands it to fillJobOfferInfo, whose reject button leads to rejectJobOffer. The rating, age
 * and value modals each keep two sliders ordered and pass the range to ClubSearchScreen on
 * confirm.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// Fills a squad panel with one row for each of the first five entries of the club's squad
		/// after SquadList.SortSquadByRating. The "PlayerRow" template is switched on before
		/// cloning, because Instantiate copies the active state. It is switched off at the end so
		/// only the clones show. The club must have at least five players, or indexing squadRating
		/// throws.
		/// </summary>
		public void drawJobOfferSquad(GameObject panel, short clubID)
		{
			Game game = Game.instance;
			GameObject recordRow = panel.transform.Find("PlayerRow").gameObject;
			recordRow.SetActive(true);
			List<int> squad = Club.GetPlayers(clubID);
			List<KeyValuePair<int, int>> squadRating = SquadList.SortSquadByRating(squad);
			for (int squadNo = 0; squadNo < 5; squadNo++)
			{
				int playerId = squadRating[squadNo].Key;

				// With worldPositionStays false the clone takes local coordinates under the panel,
				// and its scale is then copied from the template so every row matches it.
				GameObject row = Object.Instantiate(recordRow, panel.transform, false);
				row.transform.localScale = recordRow.transform.localScale;

				System.DateTime currentDate = Game.instance.CurrentDate;

				// One position colour tints both the row image and the position label, so the two
				// always agree.
				Color color = Player.GetPositionColour(playerId);
				row.transform.Find("Image").GetComponent<Image>().color = color;
				row.transform.Find("Pos").GetComponent<Text>().color = color;
				row.transform.Find("Pos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerId));
				row.transform.Find("Name").GetComponent<Text>().text = Player.GetName(playerId);
				// The value is computed at the current game date with the second argument false,
				// and Helpers.GetValueText formats it.
				row.transform.Find("Value").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(playerId, false, currentDate));
			}
			recordRow.SetActive(false);
		}

		/// <summary>
		/// Shown after the user is sacked. The title names the club just left, and up to three
		/// clubs rated below it are offered. The exit button quits the game rather than rejecting
		/// an offer.
		/// </summary>
		public void showSackedJobOffersModal()
		{
			string modalTitle = Translation.TemplateReplace(Translation.GetText("msg-sacked-title"),
				new Dictionary<string, string> {
					{"Club Name", Club.GetName(Game.GetCurrentUserClubID())}
				});

			GameObject modalPrefab = null;
			// Both job-offer flows load the same "JobOffersModal" prefab and fill its three
			// JobOffer slots by path.
			modalPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalPrefab, "JobOffersModal", "Modals");

			//TEMPORARILY SEED THE RNG
			int originalSeed = Game.instance.Random.GetSeed();
			// The shared RNG is reseeded with the game's stored Seed, so the draws below follow
			// that seed rather than the state play has reached. originalSeed is put back at the
			// end.
			Game.instance.Random.SetSeed(Game.instance.Seed);
			disableModalPanelClosing = true;

			// An early return here must put back the RNG seed and disableModalPanelClosing
			// itself, because the main restore only runs at the end of the method.
			GameObject modal = DisplayModal(modalPrefab, modalTitle);
			if (modal == null)
			{
				disableModalPanelClosing = false;
				Game.instance.Random.SetSeed(originalSeed);
				return;
			}

			// The current club's average rating is the bar: a club is offered only if its own
			// average rating is strictly lower.
			double userClubRating = Club.GetAverageRating(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID); ;
			List<short> possibleNewClubs = new List<short>(); ;
			List<int> countriesToSelectJob = Game.instance.ChosenCountries;
			// Clubs in the manager's career history are skipped by the filter below, so a club
			// managed before is not offered through this path.
			List<short> historyClubs = Game.instance.ManagedProfile.CareerHistory.Keys.ToList();
			foreach (int country in countriesToSelectJob)
			{
				List<short> clubList = Association.GetClubList(country);
				foreach (short club in clubList) {
					int clubRating = Club.GetAverageRating(club);
					// Trace: with a current rating of 72.0, a club rated 72 is rejected, while one
					// rated 71 is kept unless it appears in the career history.
					if(userClubRating > clubRating && !historyClubs.Contains(club)) {
						possibleNewClubs.Add(club);
					}
				}
				
			}
			possibleNewClubs.Remove(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID); //should never happen since managed club should never be higher ranked than the current users
			// Runs only when no club passed the filter. It scans the managed country's clubs,
			// minus the current one, by GetTopFifteenTeamRating and keeps the lowest. Because min
			// starts at 100 and the test is <=, ties go to the later club: ratings 70, 65, 65 pick
			// the second 65. If the list is empty or every rating is above 100, newClubId stays 0
			// and club 0 is offered.
			if (possibleNewClubs.Count == 0) {
				// Couldnt find target club so we need to add the highest teir club we can
				// should never happen since if we get sacked we should have  alower ranked team available
				short newClubId = 0;
				int minClubRating = 100;
				int clubRating = 0;
				List<short> selectedCountryClubs = Association.GetClubList(Game.instance.ManagedCountry);
				selectedCountryClubs.Remove(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
				foreach (short selectableClub in selectedCountryClubs) {
					clubRating = Club.GetTopFifteenTeamRating(selectableClub);
					if (clubRating <= minClubRating)
					{
						minClubRating = clubRating;
						newClubId = selectableClub;
					}
				}
				possibleNewClubs.Add(newClubId);
			}

			
			// Each drawn club is removed from the list, so the next slot draws from what is left.
			// The later slots are filled only while clubs remain.
			short randClub = possibleNewClubs[Game.instance.Random.GetRand(possibleNewClubs.Count - 1)];
			possibleNewClubs.Remove(randClub);

			modal.transform.Find("BottomPanel/JobOffer1/TitleBox/Title").GetComponent<Text>().text = Club.GetName(randClub);
			modal.transform.Find("BottomPanel/JobOffer1/Pos/League").GetComponent<Text>().text = LeagueData.GetName(Club.GetLeagueDataId(randClub));
			modal.transform.Find("BottomPanel/JobOffer1/Pos/Pos").GetComponent<Text>().text = "(" + Helpers.GetOrdinalString(Club.GetLeaguePosition(randClub)) + ")";
			// A coroutine loads the logo into the panel image through the club image cache, so it
			// can appear after the rest of the panel is filled.
			string str = Game.instance.g_ClubData[randClub].LogoFilename;
			StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(str), str, modal.transform.Find("BottomPanel/JobOffer1/Image").GetComponent<Image>(), Game.instance.cachedClubImages,
				"SM2019_club_image_cache", "https://img.example/images/logos/clubs/"));
			calculateStarRating(modal.transform.Find("BottomPanel/JobOffer1/Rating").gameObject, randClub);
			drawJobOfferSquad(modal.transform.Find("BottomPanel/JobOffer1/SquadList").gameObject, randClub);
			modal.transform.Find("BottomPanel/JobOffer1/SquadList/TitleBox (1)/Title").GetComponent<Text>().text = Translation.GetText("top-players");
			modal.transform.Find("BottomPanel/JobOffer1/Button/Text").GetComponent<Text>().text = Translation.GetText("accept-offer");
			// Clearing existing listeners first ties the accept button to this club alone.
			modal.transform.Find("BottomPanel/JobOffer1/Button").GetComponent<Button>().onClick.RemoveAllListeners();
			modal.transform.Find("BottomPanel/JobOffer1/Button").GetComponent<Button>().onClick.AddListener(() =>
			{
				// Accepting moves the user from their current club to the offered one and then
				// reports the sacked takeover.
				Game.instance.TakeJobOffer(randClub, Game.GetCurrentUserClubID());
				SendSackedTrackingEvent(randClub);
			});

			string newClubNames = Club.GetName(randClub);
			if (possibleNewClubs.Count > 0)
			{
				// The second draw uses the same seeded RNG right after the first, so its result
				// depends on the first draw having happened.
				short randClub1 = possibleNewClubs[Game.instance.Random.GetRand(possibleNewClubs.Count - 1)];
				newClubNames = newClubNames + ", " + Club.GetName(randClub1);
				possibleNewClubs.Remove(randClub1);
				modal.transform.Find("BottomPanel/JobOffer2/TitleBox/Title").GetComponent<Text>().text = Club.GetName(randClub1);
				modal.transform.Find("BottomPanel/JobOffer2/Pos/League").GetComponent<Text>().text = LeagueData.GetName(Club.GetLeagueDataId(randClub1));
				modal.transform.Find("BottomPanel/JobOffer2/Pos/Pos").GetComponent<Text>().text = "(" + Helpers.GetOrdinalString(Club.GetLeaguePosition(randClub1)) + ")";
				str = Game.instance.g_ClubData[randClub1].LogoFilename;
				StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(str), str, modal.transform.Find("BottomPanel/JobOffer2/Image").GetComponent<Image>(), Game.instance.cachedClubImages, 
					"SM2019_club_image_cache", "https://img.example/images/logos/clubs/"));
				calculateStarRating(modal.transform.Find("BottomPanel/JobOffer2/Rating").gameObject, randClub1);
				drawJobOfferSquad(modal.transform.Find("BottomPanel/JobOffer2/SquadList").gameObject, randClub1);
				modal.transform.Find("BottomPanel/JobOffer2/SquadList/TitleBox (1)/Title").GetComponent<Text>().text = Translation.GetText("top-players");
				modal.transform.Find("BottomPanel/JobOffer2/Button/Text").GetComponent<Text>().text = Translation.GetText("accept-offer");
				modal.transform.Find("BottomPanel/JobOffer2/Button").GetComponent<Button>().onClick.RemoveAllListeners();
				modal.transform.Find("BottomPanel/JobOffer2/Button").GetComponent<Button>().onClick.AddListener(() =>
				{
					Game.instance.TakeJobOffer(randClub1, Game.GetCurrentUserClubID());
					SendSackedTrackingEvent(randClub1);
				});
			}
			else
			{
				// With no clubs left, the second panel is hidden rather than shown empty.
				modal.transform.Find("BottomPanel/JobOffer2").gameObject.SetActive(false);
			}
			if (possibleNewClubs.Count > 0)
			{
				short randClub2 = possibleNewClubs[Game.instance.Random.GetRand(possibleNewClubs.Count - 1)];
				possibleNewClubs.Remove(randClub2);
				newClubNames = newClubNames + ", " + Club.GetName(randClub2);
				modal.transform.Find("BottomPanel/JobOffer3/TitleBox/Title").GetComponent<Text>().text = Club.GetName(randClub2);
				modal.transform.Find("BottomPanel/JobOffer3/Pos/League").GetComponent<Text>().text = LeagueData.GetName(Club.GetLeagueDataId(randClub2));
				modal.transform.Find("BottomPanel/JobOffer3/Pos/Pos").GetComponent<Text>().text = "(" + Helpers.GetOrdinalString(Club.GetLeaguePosition(randClub2)) + ")";
				modal.transform.Find("BottomPanel/JobOffer3/SquadList/TitleBox (1)/Title").GetComponent<Text>().text = Translation.GetText("top-players");
				drawJobOfferSquad(modal.transform.Find("BottomPanel/JobOffer3/SquadList").gameObject, randClub2);
				str = Game.instance.g_ClubData[randClub2].LogoFilename;
				StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(str), str, modal.transform.Find("BottomPanel/JobOffer3/Image").GetComponent<Image>(), Game.instance.cachedClubImages,
					"SM2019_club_image_cache", "https://img.example/images/logos/clubs/"));
				calculateStarRating(modal.transform.Find("BottomPanel/JobOffer3/Rating").gameObject, randClub2);
				modal.transform.Find("BottomPanel/JobOffer3/Button/Text").GetComponent<Text>().text = Translation.GetText("accept-offer");
				modal.transform.Find("BottomPanel/JobOffer3/Button").GetComponent<Button>().onClick.RemoveAllListeners();
				modal.transform.Find("BottomPanel/JobOffer3/Button").GetComponent<Button>().onClick.AddListener(() =>
				{
					Game.instance.TakeJobOffer(randClub2, Game.GetCurrentUserClubID());
					SendSackedTrackingEvent(randClub2);
				});
			}
			else
			{
				// The third panel is hidden when fewer than three clubs were available.
				modal.transform.Find("BottomPanel/JobOffer3").gameObject.SetActive(false);
			}

			// Message1 is hidden in both job-offer flows, and Message holds the explanatory text.
			modal.transform.Find("BottomPanel/Message/Title (1)").GetComponent<Text>().text = Translation.GetText("msg-sacked-1-1");
			modal.transform.Find("BottomPanel/Message1").gameObject.SetActive(false);
			modal.transform.Find("BottomPanel/ExitButton/Text").GetComponent<Text>().text = Translation.GetText("exit");
			// Leaving this modal without accepting calls ExitGame, so the sacked user either takes
			// an offer or ends the game.
			modal.transform.Find("BottomPanel/ExitButton").GetComponent<Button>().onClick.AddListener(() =>
			{
				Instance().ExitGame();
			});

			// Restores the state set before the draws. It must stay after the last GetRand call so
			// all three draws use the stored seed.
			disableModalPanelClosing = false;
			Game.instance.Random.SetSeed(originalSeed);
		}

		/// <summary>
		/// Sends the same "clubtakeover-sacked" event to three analytics services. Each event
		/// carries the club's data ID, not the runtime clubID, as a string.
		/// </summary>
		private void SendSackedTrackingEvent(short clubID)
		{
			AppsFlyerPluginWrapper.TrackRichEvent("clubtakeover-sacked", new Dictionary<string, string>()
			{
				{
					"ClubDataID", Club.GetClubDataID(clubID).ToString()
				}
			});
			Analytics.CustomEvent("clubtakeover-sacked", new Dictionary<string, object>()
			{
				{
					"ClubDataID", Club.GetClubDataID(clubID).ToString()
				}
			});
			FacebookManager.CustomEvent("clubtakeover-sacked", new Dictionary<string, object>()
			{
				{
					"ClubDataID", Club.GetClubDataID(clubID).ToString()
				}
			});
		}

		/// <summary>
		/// Offers a single job while the user is employed. GetRandomOffer is first asked at the
		/// current club's rating. If nothing comes back, the rating is lowered by 1 up to four
		/// times: 70 with no results tries 69, 68, 67 and 66, then stops. If the list is still
		/// empty, the modal just opened is closed and nothing is offered.
		/// </summary>
		public void showJobOffersModal()
		{
			GameObject modalPrefab = null;
			modalPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalPrefab, "JobOffersModal", "Modals");

			GameObject modal = DisplayModal(modalPrefab, Translation.GetText("msg-job-offer-title"));
			if (modal == null)
			{
				return;
			}

			int clubOverallRating = Club.GetAverageRating(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
			List<int> clubsToApply = Game.instance.jobApplicationManager.GetRandomOffer(clubOverallRating);
			Helpers.NotFullyPorted("No time limit to job offers. Need to make sure job odffers arent provided for atleast 6 months from the start of the game");
			clubsToApply.Remove(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID); //should never happen since managed club should never be higher ranked than the current users
			for (int ratingBuffer = 1; clubsToApply.Count == 0 && ratingBuffer < 5; ratingBuffer++) {
				clubsToApply = Game.instance.jobApplicationManager.GetRandomOffer(clubOverallRating - ratingBuffer);
			}

			if (clubsToApply.Count > 0)
			{
				// One club is picked at random from the returned ints and cast to short, the ID
				// type the club helpers take.
				short newClubID = (short)clubsToApply[Game.instance.Random.GetRand(clubsToApply.Count - 1)];
				fillJobOfferInfo(modal, newClubID);
			}
			else
			{
				Instance().CloseModal();
			}
		}

		/// <summary>
		/// Fills the first offer panel for newClubID and hides slots 2 and 3. The offer is recorded
		/// with the current date through AddRandomOffer as soon as it is shown, before the user
		/// answers. The exit button is relabelled as reject and leads to rejectJobOffer.
		/// </summary>
		public void fillJobOfferInfo(GameObject modal, short newClubID)
		{
			Game.instance.jobApplicationManager.AddRandomOffer(newClubID, Game.instance.CurrentDate);
			modal.transform.Find("BottomPanel/JobOffer1/TitleBox/Title").GetComponent<Text>().text = Club.GetName(newClubID);
			modal.transform.Find("BottomPanel/JobOffer1/Pos/League").GetComponent<Text>().text = LeagueData.GetName(Club.GetLeagueDataId(newClubID));
			modal.transform.Find("BottomPanel/JobOffer1/Pos/Pos").GetComponent<Text>().text = "(" + Helpers.GetOrdinalString(Club.GetLeaguePosition(newClubID)) + ")";
			string str = Game.instance.g_ClubData[newClubID].LogoFilename;
			StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(str), str, modal.transform.Find("BottomPanel/JobOffer1/Image").GetComponent<Image>(), Game.instance.cachedClubImages,
				"SM2019_club_image_cache", "https://img.example/images/logos/clubs/"));
			calculateStarRating(modal.transform.Find("BottomPanel/JobOffer1/Rating").gameObject, newClubID);
			drawJobOfferSquad(modal.transform.Find("BottomPanel/JobOffer1/SquadList").gameObject, newClubID);
			modal.transform.Find("BottomPanel/JobOffer1/SquadList/TitleBox (1)/Title").GetComponent<Text>().text = Translation.GetText("top-players");
			modal.transform.Find("BottomPanel/JobOffer1/Button/Text").GetComponent<Text>().text = Translation.GetText("accept-offer");
			modal.transform.Find("BottomPanel/JobOffer1/Button").GetComponent<Button>().onClick.RemoveAllListeners();
			// Accepting takes the job and reports it to the same three analytics services as the
			// sacked flow, under the event name "clubtakeover-joboffer".
			modal.transform.Find("BottomPanel/JobOffer1/Button").GetComponent<Button>().onClick.AddListener(() =>
			{
				Game.instance.TakeJobOffer(newClubID, Game.GetCurrentUserClubID());
				AppsFlyerPluginWrapper.TrackRichEvent("clubtakeover-joboffer", new Dictionary<string, string>()
				{
					{
						"ClubDataID", Club.GetClubDataID(newClubID).ToString()
					}
				});
				Analytics.CustomEvent("clubtakeover-joboffer", new Dictionary<string, object>()
				{
					{
						"ClubDataID", Club.GetClubDataID(newClubID).ToString()
					}
				});
				FacebookManager.CustomEvent("clubtakeover-joboffer", new Dictionary<string, object>()
				{
					{
						"ClubDataID", Club.GetClubDataID(newClubID).ToString()
					}
				});
			});
			modal.transform.Find("BottomPanel/JobOffer2").gameObject.SetActive(false);
			modal.transform.Find("BottomPanel/JobOffer3").gameObject.SetActive(false);

			modal.transform.Find("BottomPanel/Message1").gameObject.SetActive(false);
			// The "Club Name" placeholder in the translated message is replaced with the offered
			// club's name.
			string message = Translation.TemplateReplace(Translation.GetText("msg-job-offer-1-1"),
				new Dictionary<string, string> {
					{"Club Name", Club.GetName(newClubID)}
				});

			modal.transform.Find("BottomPanel/Message/Title (1)").GetComponent<Text>().text = message;
			modal.transform.Find("BottomPanel/ExitButton/Text").GetComponent<Text>().text = Translation.GetText("reject-offer");
			modal.transform.Find("BottomPanel/ExitButton").GetComponent<Button>().onClick.AddListener(() =>
			{
				rejectJobOffer(newClubID);
			});
		}

		/// <summary>
		/// Closes the open modal first, then posts message 11 with the club ID as its only
		/// argument.
		/// </summary>
		public void rejectJobOffer(short ClubID)
		{
			CloseModal();
			Messages.Add(11, new object[]
			{
			ClubID
			});
		}

		/// <summary>
		/// Picks a rating range for the club search. The starting values are set before any
		/// listener is added, so the labels are written by hand here.
		/// </summary>
		public void ShowPlayerRatingModal(int minVal, int maxVal)
		{
			GameObject screenPrefab = null;
			screenPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screenPrefab, "PlayerRatingModal", "Modals");

			GameObject modal = DisplayModal(screenPrefab, Translation.GetText("Squad-Rating"));
			if (modal == null)
			{
				return;
			}

			Button confirmBtn = modal.transform.Find("BottomPanel/Content/ConfirmBtn").GetComponent<Button>();
			Slider minSlider = modal.transform.Find("BottomPanel/Content/MinRatingSlider").GetComponent<Slider>();
			Slider maxSlider = modal.transform.Find("BottomPanel/Content/MaxRatingSlider").GetComponent<Slider>();
			Text minText = modal.transform.Find("BottomPanel/Content/MinRatingText").GetComponent<Text>();
			Text maxText = modal.transform.Find("BottomPanel/Content/MaxRatingText").GetComponent<Text>();
			minSlider.value = minVal;
			maxSlider.value = maxVal;
			minText.text = minSlider.value.ToString();
			maxText.text = maxSlider.value.ToString();

			// Keeps min no greater than max: raising min above max pulls max up with it. Setting
			// maxSlider.value fires the max listener, which finds the values equal, leaves min
			// alone and updates the max label, so the listeners do not loop. Trace: min 60 and max
			// 70, with min dragged to 75, end with both at 75.
			minSlider.onValueChanged.AddListener(delegate
			{
				if (minSlider.value > maxSlider.value)
				{
					maxSlider.value = minSlider.value;
				}
				minText.text = minSlider.value.ToString();
			});

			// Mirror of the min listener: lowering max below min pulls min down with it.
			maxSlider.onValueChanged.AddListener(delegate
			{
				if (maxSlider.value < minSlider.value)
				{
					minSlider.value = maxSlider.value;
				}
				maxText.text = maxSlider.value.ToString();
			});

			// The float slider values are truncated to int before they reach the search.
			confirmBtn.onClick.AddListener(delegate
			{
				ClubSearchScreen.SetRatingToSearch((int)minSlider.value, (int)maxSlider.value);
				CloseModal();
			});
		}

		/// <summary>
		/// The same range picker, for age. Two flags choose among four prefabs. Desktop builds load
		/// a desktop variant straight from Resources, and other builds go through the asset bundle
		/// loader. The international flag picks the _Int variant of either.
		/// </summary>
		public void ShowPlayerAgeModal(int minVal, int maxVal)
		{
			GameObject screenPrefab = null;
			if (Game.isInternational)
			{
				if (!Game.isDesktop)
				{
					screenPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screenPrefab, "PlayerAgeModal_Int", "Modals");
				}
				else
				{
					screenPrefab = Resources.Load<GameObject>("Modals/PlayerAgeModal_Desktop_Int");
				}
			}
			else if(Game.isDesktop)
			{
				screenPrefab = Resources.Load<GameObject>("Modals/PlayerAgeModal_Desktop");
            }
			else
			{
				screenPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screenPrefab, "PlayerAgeModal", "Modals");
			}

			GameObject modal = DisplayModal(screenPrefab, Translation.GetText("Squad-Age"));
			if (modal == null)
			{
				return;
			}

			Button confirmBtn = modal.transform.Find("BottomPanel/Content/ConfirmBtn").GetComponent<Button>();
			Slider minSlider = modal.transform.Find("BottomPanel/Content/MinAgeSlider").GetComponent<Slider>();
			Slider maxSlider = modal.transform.Find("BottomPanel/Content/MaxAgeSlider").GetComponent<Slider>();
			Text minText = modal.transform.Find("BottomPanel/Content/MinAgeText").GetComponent<Text>();
			Text maxText = modal.transform.Find("BottomPanel/Content/MaxAgeText").GetComponent<Text>();
			// Titles are built as the translated "max" or "min" plus the translated age label,
			// with a space between them.
			modal.transform.Find("BottomPanel/Content/MaxAgeTitle").GetComponent<Text>().text = Translation.GetText("max") + " " + Translation.GetText("Squad-Age");
			modal.transform.Find("BottomPanel/Content/MinAgeTitle").GetComponent<Text>().text = Translation.GetText("min") + " " + Translation.GetText("Squad-Age");
			confirmBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("confirm");

			minSlider.value = minVal;
			maxSlider.value = maxVal;
			minText.text = minSlider.value.ToString();
			maxText.text = maxSlider.value.ToString();

			minSlider.onValueChanged.AddListener(delegate
			{
				if (minSlider.value > maxSlider.value)
				{
					maxSlider.value = minSlider.value;
				}
				// A value of exactly 35 gets a trailing plus sign, and any other value is shown as
				// is.
				minText.text = minSlider.value == 35f ? minSlider.value.ToString() + "+" : minSlider.value.ToString();
			});

			maxSlider.onValueChanged.AddListener(delegate
			{
				if (maxSlider.value < minSlider.value)
				{
					minSlider.value = maxSlider.value;
				}
				maxText.text = maxSlider.value == 35f ? maxSlider.value.ToString() + "+" : maxSlider.value.ToString();
			});

			confirmBtn.onClick.AddListener(delegate
			{
				ClubSearchScreen.SetAgeToSearch((int)minSlider.value, (int)maxSlider.value);
				CloseModal();
			});
		}

		/// <summary>
		/// Range picker for player value, with the same prefab choice as the age modal. The sliders
		/// work in thousands: minVal and maxVal go onto the sliders unchanged, the labels show
		/// value * 1000, and confirm passes value * 1000. Trace: a slider at 250 shows
		/// GetValueText(250000) and searches from 250000.
		/// </summary>
		public void ShowPlayerValueModal(int minVal, int maxVal)
		{
			GameObject screenPrefab = null;
			if (Game.isInternational)
			{
				if (!Game.isDesktop)
				{
					screenPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screenPrefab, "PlayerValueModal_Int", "Modals");
				}
				else
				{
					screenPrefab = Resources.Load<GameObject>("Modals/PlayerValueModal_Desktop_Int");
				}
			}
			else if (Game.isDesktop)
			{
				screenPrefab = Resources.Load<GameObject>("Modals/PlayerValueModal_Desktop");
			}
			else
			{
				screenPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screenPrefab, "PlayerValueModal", "Modals");
			}

			GameObject modal = DisplayModal(screenPrefab, Translation.GetText("Squad-Value"));
			if (modal == null)
			{
				return;
			}

			Button confirmBtn = modal.transform.Find("BottomPanel/Content/ConfirmBtn").GetComponent<Button>();
			Slider minSlider = modal.transform.Find("BottomPanel/Content/MinValueSlider").GetComponent<Slider>();
			Slider maxSlider = modal.transform.Find("BottomPanel/Content/MaxValueSlider").GetComponent<Slider>();
			Text minText = modal.transform.Find("BottomPanel/Content/MinValueText").GetComponent<Text>();
			Text maxText = modal.transform.Find("BottomPanel/Content/MaxValueText").GetComponent<Text>();
			modal.transform.Find("BottomPanel/Content/MaxValueTitle").GetComponent<Text>().text = Translation.GetText("max") + " " + Translation.GetText("Squad-Value");
			modal.transform.Find("BottomPanel/Content/MinValueTitle").GetComponent<Text>().text = Translation.GetText("min") + " " + Translation.GetText("Squad-Value");
			confirmBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("confirm");

			minSlider.value = minVal;
			maxSlider.value = maxVal;
			minText.text = Helpers.GetValueText(minSlider.value * 1000);
			maxText.text = Helpers.GetValueText(maxSlider.value * 1000);
			FinanceScreen finance = new FinanceScreen();
			minSlider.onValueChanged.AddListener(delegate
			{
				if (minSlider.value > maxSlider.value)
				{
					maxSlider.value = minSlider.value;
				}
				// Exactly 99999 gets a plus sign, marking 99,999,000 as the top of the range.
				minText.text = minSlider.value == 99999f ? Helpers.GetValueText(minSlider.value * 1000) + "+" : Helpers.GetValueText(minSlider.value * 1000);
			});

			maxSlider.onValueChanged.AddListener(delegate
			{
				if (maxSlider.value < minSlider.value)
				{
					minSlider.value = maxSlider.value;
				}
				maxText.text = maxSlider.value == 99999f ? Helpers.GetValueText(maxSlider.value * 1000) + "+" : Helpers.GetValueText(maxSlider.value * 1000);
			});

			confirmBtn.onClick.AddListener(delegate
			{
				// The cast happens before the multiplication, so the float is cut to whole
				// thousands first. 99999 * 1000 = 99,999,000 still fits in an int.
				ClubSearchScreen.SetValueToSearch((int)minSlider.value * 1000, (int)maxSlider.value * 1000);
				CloseModal();
			});
		}
	}
}
