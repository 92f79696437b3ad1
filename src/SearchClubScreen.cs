/*
 * Drives a club search screen. Every frame, Update compares the input field with the last seen
 * term, and once the text is longer than two characters it starts the Search coroutine. Search
 * shows a spinner, runs GetResults through the CielaSpike async coroutine runner, and passes the
 * filled results dictionary to drawSearchResults, which rebuilds the result rows from template
 * rows. resetSearch and resetInput restore the default view, and drawSearchClubScreen sets the
 * translated labels and wires the reset button before calling both. State shared across calls
 * lives in static fields plus the instance fields searchTerm and results.
 */
using UnityEngine;
using System;
using System.Net.Mail;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using F = UnityEngine.GameObject;
using G = cyberio.Game;
using CielaSpike;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Facebook.Unity;
using UnityEngine.EventSystems;

namespace cyberio
{
	public class SearchClubScreen : MonoBehaviour
	{
		static Dictionary<int,CountryData> nationalityList;

		private static Dictionary<int,LeagueData> leagueList = new Dictionary<int,LeagueData>();
		private static Dictionary<int,Club> clubList = new Dictionary<int,Club>();
		static UnityEngine.Events.UnityAction bkp;
		public static int clubID = 0;
		/// <summary>
		/// Holds ten entries, and resetSearch zeroes exactly these ten.
		/// </summary>
		public static int[] selectedAmount = new int[10];
		public static bool searched = false;
		public static bool searching = false;
		public static bool searchChanged = false;
		/// <summary>
		/// The last input text seen by Update; comparing the field against it is how typing is
		/// detected.
		/// </summary>
		protected string searchTerm = string.Empty;

		/// <summary>
		/// GetResults fills this and Search reads it once that coroutine finishes, so the two
		/// methods share it per screen instance.
		/// </summary>
		Dictionary<short,Club> results = new Dictionary<short,Club>();

		void Update(){
			G G = G.instance;
			// find search screen container
			F searchScreen = UI.screens[(int)SCREENS.SEARCH_CLUB];
			F container = searchScreen.transform.Find("Container").gameObject;

			// check if user is typing
			if (container.transform.Find("InputField").gameObject.GetComponent<InputField>().text != searchTerm)
			{
				// Any difference from the stored term marks a pending change, even if the text is
				// then too short to search.
				searchChanged = true;
			}
				
			// user has stopped typing...ready to search
			if (searchChanged == true)
			{
				// The term is stored before the length check. A two-character text such as "ar" is
				// remembered, but searchChanged stays true until at least three characters, such
				// as "ars", are present.
				searchTerm = container.transform.Find("InputField").gameObject.GetComponent<InputField>().text;

				// inputfield must be at least 3 chars long before initiating search
				if (container.transform.Find("InputField").gameObject.GetComponent<InputField>().text.Length > 2 && searching == false)
				{				
					StartCoroutine(Search()); // do search
					searched = true;
					searchChanged = false;
				}
			}

			// screen is not searched and the searchterm is not set
			if (searchTerm == string.Empty && container.transform.Find("InputField").gameObject.GetComponent<InputField>().text.Length == 0)
			{
				// The stored term and the field are both empty, so the screen returns to its
				// default view.
				resetSearch();
				resetInput();
			}
			else// user has deleted search term so give time to type out new one before resetting
			if (searched == true && searchTerm.Length == 2)
			{
				// Runs when a search has been made and the term has shrunk back to two characters;
				// the results are hidden but the input text is kept.
				searched = false;
				resetSearch();
			}
		}

		public void drawSearchClubScreen(){
			G G = G.instance;	
			PopulateClubs(G.instance.ManagedClub[0].AssociationID); // populate all clubs
			F ol = GameObject.Find("OverlayCanvas");
			F searchScreen = UI.screens[(int)SCREENS.SEARCH_CLUB];
			F container = searchScreen.transform.Find("Container").gameObject;
			container.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.GetText("club") + " " + Translation.GetText("search");

			Toast toast = GameObject.Find("Toast").GetComponent<Toast>();

			// *********************** SEARCH BUTTONS **************************
			searchScreen.transform.Find("ResetBtn").GetComponent<Button>().onClick.AddListener(delegate ()
				{
					// Only the default view is restored here; the input text is left as it is,
					// unlike the pair of calls at the end of this method.
					resetSearch();
				});
				
			searchScreen.transform.Find("SearchBtn/Text").GetComponent<Text>().text = Translation.GetText("search");
			searchScreen.transform.Find("ResetBtn/Text").GetComponent<Text>().text = Translation.GetText("reset");
				
			container.transform.Find("InputField/Placeholder").GetComponentInChildren<Text>().text = Translation.GetText("enter-text");

			PopulateClubs(Game.instance.ManagedClub[Game.instance.g_currUser].AssociationID);

			resetSearch(); // reset screen dropdown values and input text
			resetInput(); // reset inputfield
		}

		// populate club lists with data from all associations
		public static void PopulateClubs(int associd){
			// Cleared first so that adding the same keys again with Dictionary.Add does not throw
			// on duplicates.
			clubList.Clear();
			foreach (short key in Game.instance.g_ClubData.Keys)
			{
				// loop through clubs
				Club club = Game.instance.g_ClubData[key];
				// Each entry of the game's club data is copied under its own key.
				clubList.Add(key, club);
			}
		}

		// resets the dropdown lists back to original values
		public static void resetSearch(){
			G G = G.instance;
			F gameCanvas = UI.GetInstance().gameCanvas;
			F searchClubScreen = gameCanvas.transform.Find("searchClubScreen").gameObject;
			searchClubScreen.transform.Find("SearchResults/TitlePanel/Text").GetComponent<Text>().text = Translation.GetText("club") + " " + Translation.GetText("search");
			F Container = searchClubScreen.transform.Find("Container").gameObject;
			F searchResults = searchClubScreen.transform.Find("SearchResults").gameObject;
			searchClubScreen.transform.Find("SearchBtn").GetComponent<Button>().interactable = true;

			SearchClubScreen.clubID = 0;

			// Clears all ten counts, matching the array's fixed size.
			Array.Clear(SearchClubScreen.selectedAmount, 0, 10);

			// set back to default value
			Container.SetActive(true);
			// Shows the input container and hides the result list, the reverse of what
			// drawSearchResults does.
			searchResults.SetActive(false);
		}

		// resets the inputfield back to empty
		public static void resetInput(){
			F gameCanvas = UI.GetInstance().gameCanvas;
			F searchClubScreen = gameCanvas.transform.Find("searchClubScreen").gameObject;
			F children = searchClubScreen.transform.Find("Container/InputField").gameObject;
			
			// set back to empty
			children.GetComponent<InputField>().text = string.Empty;
		}
		// Searches the locally stored clubs by name.
		// The search displays a list of clubs to the user, which can be viewed in more detail.
		public IEnumerator Search()
		{
			// show loading state on search button
			G g = G.instance;
			F gameCanvas = UI.GetInstance().gameCanvas;
			F searchScreen = gameCanvas.transform.Find("searchClubScreen").gameObject;
			searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(false); // hide search text
			searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);  // show circle spin

			// Emptied before the lookup so that drawing never shows the previous search's clubs if
			// GetResults assigns nothing.
			results.Clear();
			// StartCoroutineAsync runs GetResults off the Unity main thread; yielding on it waits
			// until the filtering has finished before the rows are drawn.
			yield return this.StartCoroutineAsync(GetResults());
			drawSearchResults(results);
			searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(false);  // hide circle spin
			searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(true); // show search text
		}
		IEnumerator GetResults(){
			G g = G.instance;
			// UI objects are read on the main thread, so the coroutine jumps there to read the
			// input text and then jumps back to the background for the filtering.
			yield return Ninja.JumpToUnity;

			F gameCanvas = UI.GetInstance().gameCanvas;
			F searchScreen = gameCanvas.transform.Find("searchClubScreen").gameObject;
			F container = searchScreen.transform.Find("Container").gameObject;
			searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);

			F ClubNameSearch = container.transform.Find("InputField").gameObject;

			// The term is lowercased here and later passed through Helpers.RemoveDiacritics, and
			// club names go through the same two steps, so both sides are compared in the same
			// form.
			string searchString = ClubNameSearch.GetComponent<InputField>().text.ToLower();

			yield return Ninja.JumpBack;

			// using club data stored on user's machine
			Dictionary<short, Club> club = g.g_ClubData;
			// Any exception in the filtering is caught and ignored, leaving results with whatever
			// it held when the exception occurred.
			try
			{
				// Starts with every club for which Club.Exists holds. A nonempty term then
				// replaces this set with name matches drawn from the full club data, skipping
				// clubs whose Name is null.
				results = club.Where(kvp => Club.Exists (kvp.Key))
					.ToDictionary(i => i.Key, i => i.Value);

				// find club matching name
				searchString = Helpers.RemoveDiacritics(searchString);
				if ( searchString != string.Empty ) {
					results = club.Where (
						kvp => (kvp.Value.Name!=null && Helpers.RemoveDiacritics(kvp.Value.Name).ToLower().Contains(searchString)))
						.ToDictionary(i => i.Key, i => i.Value);
				}
			}catch(Exception ){
			}

			yield return null;
		}

		static void drawSearchResults(Dictionary<short,Club> results){

			G G = G.instance;
			F gameCanvas = UI.GetInstance().gameCanvas;
			F searchScreen = gameCanvas.transform.Find("searchClubScreen").gameObject;

			F container = searchScreen.transform.Find("Container").gameObject;
			F searchResults = searchScreen.transform.Find("SearchResults").gameObject;
			F results_parent = searchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
			F headerRow = searchResults.transform.Find("Header").gameObject;
			F prefabRow = results_parent.transform.Find("ClubRow").gameObject;
			F prefabNoRow = results_parent.transform.Find("NoClubRow").gameObject;

			headerRow.transform.Find("ClubName").GetComponent<Text>().text = Translation.GetText("Squad-Club");
			headerRow.transform.Find("ClubNation").GetComponent<Text>().text = Translation.GetText("nation");
			headerRow.transform.Find("ClubLeague").GetComponent<Text>().text = Translation.GetText("league");
			prefabNoRow.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("gn-No-Results");

			// clean up old results
			int childCount = results_parent.transform.childCount;
			// The first two children of the panel are left in place, and every later row from an
			// earlier search is destroyed.
			for (int i = 2; i < childCount; ++i){ 
				F child = results_parent.transform.GetChild(i).gameObject;
				Destroy(child);
			}
				
			// draw new results
			searchResults.SetActive(true);
				
			int length = 30;
			int countD = results.Count;

			// Caps the drawn rows at 30: with 45 matches length is 30, and with 12 it is 12.
			if (length > countD) length = countD; 

			int count = 0;

			if ( length > 0 ) {
				prefabNoRow.SetActive(false);
				// show results or "no results" message
				foreach(KeyValuePair<short,Club> kvp in results)
				{
					// Once the cap is reached, the loop keeps going but draws nothing more.
					if ( length <= count ) continue;
					// create result row GameObject
					Club club = kvp.Value;
					short clubID = (short)kvp.Key;
					int clubNameIsInt = 0;

					// Clubs whose name parses as a whole number, such as "123", are skipped and do
					// not count toward the cap, so more than 30 entries may be visited.
					if ( Int32.TryParse(Club.GetName(clubID), out clubNameIsInt) ) continue;

					F resultRow = Instantiate(prefabRow);
					resultRow.transform.SetParent(results_parent.transform);
					// Reapplies the template's scale after SetParent.
					resultRow.transform.localScale = prefabRow.transform.localScale;
					resultRow.SetActive(true);

					DateTime dt = Game.instance.CurrentDate;
					int lid = Club.GetLeagueDataId(clubID);

					// result row header
					resultRow.transform.Find ("ClubName").GetComponent<Text> ().text = Club.GetName (clubID);
					resultRow.transform.Find("ClubLeague").GetComponent<Text>().text = LeagueData.GetName (lid);
					resultRow.transform.Find("ClubNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(Club.GetCountryDataID(clubID)));

					string fileName = Game.instance.g_ClubData[clubID].LogoFilename;

					// The logo loads in a coroutine on the game instance, so the row appears
					// before its image arrives.
					Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(fileName), fileName, 
						resultRow.transform.Find("ClubImage").GetComponent<Image>(),
						Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));

					// bind
					resultRow.GetComponent<Button> ().onClick.AddListener (delegate {
						// clubID is declared inside the loop body, so each row's listener captures
						// its own club's id.
						UI.GetInstance().DrawClubScreen(clubID);
					});
					count++;
				}
				// no results so show message
				if ( count == 0 ){
					// Every visited club was skipped for having a numeric name, so the no-results
					// row is shown.
					prefabNoRow.SetActive(true);
				}
			}else
				// no results so show message
				prefabNoRow.SetActive(true);
		}

	}
}
