/*
 * Drives a player search screen: the screen's buttons open selection modals, and the modals call
 * back into the static Set*ToSearch methods. Those methods store each criterion in static fields,
 * rewrite the button label and mark a slot in selectedAmount. The search button starts the search
 * coroutine, which runs getResults through CielaSpike's StartCoroutineAsync. getResults hops to
 * the Unity main thread only to read UI state and to filter by value, then does the rest of the
 * filtering on a background task. drawSearchResults then builds up to 30 clickable rows, and the
 * header buttons re-sort those rows in place by sibling index, using the shared multiplyer as the
 * sort direction. resetSearch restores every criterion to its default, and drawTransferList and
 * drawLoanList reuse the same row drawing without the criteria filters.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using CielaSpike;

namespace cyberio
{
public class ClubSearchScreen : MonoBehaviour
{

    private static Dictionary<int, CountryData> nationalityList = null;
    /// <summary>
    /// Leagues of the chosen country, rebuilt by PopulateLeagues and handed to the leagues modal;
    /// static, so the list lives beyond any one screen instance.
    /// </summary>
    private static Dictionary<int, LeagueData> leagueList = new Dictionary<int, LeagueData>();
    /// <summary>
    /// Clubs of the current league, rebuilt by PopulateClubs and handed to the clubs modal.
    /// </summary>
    private static Dictionary<int, Club> clubList = new Dictionary<int, Club>();
    private List<int> playersAlreadyAdded;
    /// <summary>
    /// Sign applied to every sort comparison; both sort methods flip it on each header click, so it
    /// alternates across all columns. Starting at 1, the first click makes it -1 and sorts
    /// descending.
    /// </summary>
    private static int multiplyer = 1;
    /// <summary>
    /// Hex colour strings assigned in drawClubSearchScreen and converted by Helpers.HexToColour;
    /// the static position-button methods read them, so they need that method to have run first.
    /// </summary>
    public static string unselectedColour;
    public static string selectedColour;
    /// <summary>
    /// Position values chosen in the position modal, in the order they were picked; getResults
    /// matches each one against a player's position with a bitwise AND.
    /// </summary>
    public static List<int> selectedPositions = new List<int>();
    /// <summary>
    /// Filter ids where 0 means no filter in getResults, except roleID, whose use is gated by
    /// selectedAmount[1] instead.
    /// </summary>
    public static int roleID = 0;
    public static int natID = 0;
    public static int countryID = 0;
    public static int leagueID = 0;
    public static int clubID = 0;

    /// <summary>
    /// Defaults, repeated in resetSearch. A maxAge of 35 or a maxVal of 99999 makes getResults skip
    /// that upper bound. minVal and maxVal are held in thousands and multiplied back by 1000 when
    /// compared.
    /// </summary>
    public static int minRating = 61;
    public static int maxRating = 99;
    public static int minAge = 15;
    public static int maxAge = 35;
    public static int minVal = 0;
    public static int maxVal = 99999;
    public static int transferStatus = 0;

    /// <summary>
    /// One flag per criterion: 0 position, 1 role, 2 nationality, 3 country, 4 league, 5 club, 6
    /// rating, 7 age, 8 value, 9 transfer status. Country stores 2 and the others store 1, and the
    /// sum of the flags gates the search button.
    /// </summary>
    public static int [] selectedAmount = new int [10];
    /// <summary>
    /// True while the search coroutine runs; it stops a second search from starting and suppresses
    /// the options toast during a search.
    /// </summary>
    public static bool searching = false;

    /// <summary>
    /// Filled by getResults off the main thread and read by search only after the task's Wait has
    /// finished.
    /// </summary>
    private Dictionary<int, PlayerData> results = new Dictionary<int, PlayerData>();

    /// <summary>
    /// Switches from the results view back to the criteria view and restores the Search button,
    /// leaving every chosen criterion in place, unlike resetSearch.
    /// </summary>
    public static void backToSearchScreen()
    {
      GameObject searchScreen = UI.screens[(int)Constants.Screens.SEARCH_SCREEN];
      GameObject container = searchScreen.transform.Find("Container").gameObject;
      container.SetActive(true);
      GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
      searchResults.SetActive(false);
      searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
      searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);


    }

    /// <summary>
    /// Wires the screen's buttons and labels, then resets all criteria. The panel buttons are
    /// cleared of listeners before new ones are added; the Search, Back and Reset buttons get
    /// theirs added straight away.
    /// </summary>
    public void drawClubSearchScreen()
    {
     
      Game game = Game.instance;
      GameObject overlayCanvas = GameObject.Find("OverlayCanvas");
      GameObject searchScreen = UI.screens[(int)Constants.Screens.SEARCH_SCREEN];
      GameObject container = searchScreen.transform.Find("Container").gameObject;
      GameObject Panel = container.transform.Find("Panel/PanelLeft").gameObject;
      GameObject Panel2 = container.transform.Find("Panel/PanelRight").gameObject;
      container.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.GetText("player-search");
      Toast toast = GameObject.Find("Toast").GetComponent<Toast>();      

      searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
      searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);



      searchScreen.transform.Find("BackSearchBtn").GetComponent<Button>().onClick.AddListener(() =>
      {
           backToSearchScreen();
      });





      // A search starts when the flags sum to at least 2 or a name is typed. For example, country
      // alone gives 2 and is enough, while position alone gives 1 and shows the toast unless the
      // name field has text.
      searchScreen.transform.Find("SearchBtn").GetComponent<Button>().onClick.AddListener(() => 
      {
           if (selectedAmount.Sum() >= 2 || container.transform.Find("InputField").gameObject.GetComponent<InputField>().text != string.Empty)
           {
               // Ignores clicks while a search is already running, so two coroutines never write
               // to results at once.
               if(searching == false)
               { 
                StartCoroutine(search()); 
               }

           }
           else
           {
               if(!searching)
               {
                   toast.ShowToast(Translation.GetText("select-search-options"));
               }
           }
      });

      searchScreen.transform.Find("ResetBtn").GetComponent<Button>().onClick.AddListener(() =>
      {
           resetSearch();
      });



     searchScreen.transform.Find("SearchBtn/Text").GetComponent<Text>().text = Translation.GetText("search");
     searchScreen.transform.Find("BackSearchBtn/Text").GetComponent<Text>().text = Translation.GetText("search");
     searchScreen.transform.Find("ResetBtn/Text").GetComponent<Text>().text = Translation.GetText("reset");
     // Removes listeners from every panel button so that repeated calls don't stack several
     // handlers on one button.
     Button[] childBtns = container.transform.Find("Panel").GetComponentsInChildren<Button>();
     foreach (Button btn in childBtns)
     {
          btn.onClick.RemoveAllListeners();
     }

      // Player attributes search buttons
     Panel.transform.Find("PositionSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
     {
          ModalController.Instance().ShowPlayerPosModal();
     });
     Panel2.transform.Find("RoleSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
     {
          ModalController.Instance().ShowPlayerRolesModal();
     });
          // Nationality
      Panel.transform.Find("NationalitySearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowPlayerNatModal();
      });
      Panel2.transform.Find("CountrySearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowCountryModal();
      });
      Panel2.transform.Find("LeagueSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowLeaguesModal(leagueList);
      });
      Panel2.transform.Find("ClubSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowClubsModal(clubList);
      });
          // Rating
      Panel2.transform.Find("RatingSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowPlayerRatingModal(minRating, maxRating);
      });

         // age
      Panel.transform.Find("AgeSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowPlayerAgeModal(minAge, maxAge);
      });

        // Listing status
      Panel.transform.Find("TransferStatusSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowTransferStatusModal();
      });

         // Squad value search
      Panel2.transform.Find("ValueSearch/Button").GetComponent<Button>().onClick.AddListener(() =>
      {
          ModalController.Instance().ShowPlayerValueModal(minVal, maxVal);
      });

      // League stays disabled until a country is chosen; SetCountryToSearch enables it, and
      // resetSearch disables it again.
      Panel2.transform.Find("LeagueSearch/Button").GetComponent<Button>().interactable = false;
     Panel.transform.Find("PositionSearch/Text").GetComponent<Text>().text = Translation.GetText("position");
     Panel.transform.Find("NationalitySearch/Text").GetComponent<Text>().text = Translation.GetText("nationality");
     Panel2.transform.Find("CountrySearch/Text").GetComponent<Text>().text = Translation.GetText("country");
     Panel2.transform.Find("LeagueSearch/Text").GetComponent<Text>().text = Translation.GetText("league");
     Panel.transform.Find("AgeSearch/Text").GetComponent<Text>().text = Translation.GetText("Squad-Age");
     Panel.transform.Find("TransferStatusSearch/Text").GetComponent<Text>().text = Translation.GetText("transfer-status");
     Panel2.transform.Find("ValueSearch/Text").GetComponent<Text>().text = Translation.GetText("Squad-Value");

     container.transform.Find("InputField/Placeholder").GetComponentInChildren<Text>().text = Translation.GetText("enter-text");
     unselectedColour = "565656FF";
     selectedColour = "00ac7bff";
     // Runs after the colours are set, so every criterion and label starts from its default.
     resetSearch();
    }

    /// <summary>
    /// Toggles one position in or out of the selection and recolours its modal button; -1 stands
    /// for the Any button and clears the whole selection. The label joins the picks in selection
    /// order, so choosing A and then B shows "A, B".
    /// </summary>
    public static void SetPositionToSearch(int position, GameObject btn)
    {
        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        // The static methods find the screen by its object name under the game canvas, not through
        // UI.screens.
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;

        if(position != -1)
        { 
            if (selectedPositions.Contains(position))
            {
                selectedPositions.Remove(position);
                btn.GetComponent<UnityEngine.UI.Image>().color = Helpers.HexToColour(unselectedColour);
            }
            else
            {
                selectedPositions.Add(position);
                // Picking any concrete position turns off the highlight on the modal's Any button.
                SetAnyBtnUnselected();
                btn.GetComponent<UnityEngine.UI.Image>().color = Helpers.HexToColour(selectedColour);
            }


            // Removing the last position falls through to the same Any state as the -1 path, with
            // slot 0 cleared.
            if(selectedPositions.Count > 0)
            {
                string positions = string.Empty;
                int j = 0;
                foreach(int pos in selectedPositions)
                {
                    if(j > 0)
                    {
                        positions += ", ";
                    }
                    positions += Helpers.GetPlayerPositionString(pos);
                    j++;
                }
          
                searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = positions;
                selectedAmount[0] = 1;
            }
            else
            {
                searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
                ResetSelectedPositions();
                selectedAmount[0] = 0;
            }
        }
        else
        {
            selectedPositions = new List<int>();
            searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            ResetSelectedPositions();
            selectedAmount[0] = 0;
        }
    }

    /// <summary>
    /// Slot 1 records that a role was chosen, because role id 0 is a valid choice and can't serve
    /// as "none".
    /// </summary>
    public static void SetRoleToSearch(int role, string roleName)
    {
        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
        searchScreen.transform.Find("Container/Panel/PanelRight/RoleSearch/Button/Text").GetComponent<Text>().text = roleName;
        roleID = role;
        selectedAmount[1] = 1;
    }

      /// <summary>
      /// A non-zero natID turns on the nationality filter, which compares against each player's
      /// CountryDataID.
      /// </summary>
      public static void SetNatToSearch (int associd, string countryName)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          searchScreen.transform.Find("Container/Panel/PanelLeft/NationalitySearch/Button/Text").GetComponent<Text>().text = countryName;
          natID = associd;
          selectedAmount[2] = 1;
     }
       /// <summary>
       /// The country label is written by PopulateLeagues, not here. Slot 3 is set to 2, so a
       /// country alone is enough to start a search, and the league button is unlocked.
       /// </summary>
       public static void SetCountryToSearch (int associd, string countryName)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          countryID = associd;
          selectedAmount[3] = 2;
          searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button").GetComponent<Button>().interactable = true;
     }
          /// <summary>
          /// Sets the league label and id. leagueID may already have been set by PopulateLeagues.
          /// </summary>
          public static void SetLeagueIdToSearch (int leagueId, string leagueName)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button/Text").GetComponent<Text>().text = leagueName;
          leagueID = leagueId;
          selectedAmount[4] = 1;
     }
          public static void SetClubIdToSearch (int clubId, string clubName)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          searchScreen.transform.Find("Container/Panel/PanelRight/ClubSearch/Button/Text").GetComponent<Text>().text = clubName;
          clubID = clubId;
          selectedAmount[5] = 1;
     }
     /// <summary>
     /// The label shows a single number when both ends match, otherwise "min-max", for example
     /// "70-85". Slot 6 switches the rating filter on in getResults.
     /// </summary>
     public static void SetRatingToSearch (int minRat, int maxRat)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          searchScreen.transform.Find("Container/Panel/PanelRight/RatingSearch/Button/Text").GetComponent<Text>().text = minRat == maxRat ? minRat.ToString() : minRat.ToString() + "-" + maxRat.ToString();
          minRating = minRat;
          maxRating = maxRat;
          selectedAmount[6] = 1;
     }
     /// <summary>
     /// Same label format as rating, with "+" added when either end is 35: (20,35) gives "20-35+",
     /// and (35,35) gives "35+".
     /// </summary>
     public static void SetAgeToSearch(int minA, int maxA)
     {

     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
        searchScreen.transform.Find("Container/Panel/PanelLeft/AgeSearch/Button/Text").GetComponent<Text>().text = minA == maxA ? minA.ToString() : minA.ToString() + "-" + maxA.ToString();
        if(minA == 35 || maxA == 35)
        {
            searchScreen.transform.Find("Container/Panel/PanelLeft/AgeSearch/Button/Text").GetComponent<Text>().text += "+";
        }

        minAge = minA;
        maxAge = maxA;
        selectedAmount[7] = 1;
     }
      /// <summary>
      /// Takes raw amounts, labels them with Helpers.GetValueText, and stores them in thousands
      /// with integer division, so 1,250,500 becomes 1250 and the filter compares against
      /// 1,250,000.
      /// </summary>
      public static void SetValueToSearch(int minA, int maxA)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          searchScreen.transform.Find("Container/Panel/PanelRight/ValueSearch/Button/Text").GetComponent<Text>().text = minA == maxA ? Helpers.GetValueText(minA, true) : Helpers.GetValueText(minA, true) + "-" + Helpers.GetValueText(maxA, true);
          if(minA == 99999 || maxA == 99999)
          {
            searchScreen.transform.Find("Container/Panel/PanelRight/ValueSearch/Button/Text").GetComponent<Text>().text += "+";
          }        
          minVal = minA/1000;
          maxVal = maxA/1000;
          selectedAmount[8] = 1;
     }
      /// <summary>
      /// 0 means any and clears slot 9, and 1 to 4 pick a listing filter and set the slot. Any
      /// other number leaves the label and slot alone but is still stored, and getResults's switch
      /// ignores it.
      /// </summary>
      public static void SetTransferStatusToSearch(int status)
     {
     GameObject gameCanvas = UI.GetInstance().gameCanvas;
     GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
          if(status == 0)
          {
            searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            selectedAmount[9] = 0;
          }
          else if(status == 1)
          {
            searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("not-listed");
            selectedAmount[9] = 1;
          }
          else if(status == 2)
          {
             searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("transfer-listed");
             selectedAmount[9] = 1;
          }
          else if(status == 3)
          {
              searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("loan-listed");
              selectedAmount[9] = 1;
          }
          else if(status == 4)
          {
              searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("free-agent");
              selectedAmount[9] = 1;
          }
          transferStatus = status;
     }

    /// <summary>
    /// Recolours every position button in the modal as unselected and highlights Any. It assumes
    /// the Content children hold one button per entry of Constants.GetAllPlayerPositions, in that
    /// order, after the leading children.
    /// </summary>
    public static void ResetSelectedPositions()
    {
        GameObject playerPosModal = ModalController.Instance().playerPosModal;
        GameObject Content = playerPosModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
        int[] positions = Constants.GetAllPlayerPositions();
        for (int i = 0; i < positions.Length; i++)
        {
            GameObject positionBtn = Content.transform.GetChild(i + 2).gameObject; // +2 offset to ignore positioGroup scoreboard and Any btn
            positionBtn.GetComponent<UnityEngine.UI.Image>().color = Helpers.HexToColour(unselectedColour);
        }
        Content.transform.Find("AnyBtn").GetComponent<UnityEngine.UI.Image>().color = Helpers.HexToColour(selectedColour);
    }

    /// <summary>
    /// Clears only the Any highlight; the concrete position buttons keep their colours.
    /// </summary>
    public static void SetAnyBtnUnselected()
    {
        GameObject playerPosModal = ModalController.Instance().playerPosModal;
        GameObject Content = playerPosModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
        Content.transform.Find("AnyBtn").GetComponent<UnityEngine.UI.Image>().color = Helpers.HexToColour(unselectedColour);
    }

    /// <summary>
    /// Rebuilds leagueList with every league whose AssociationID matches, then takes the first
    /// entry in enumeration order as the default league. That entry sets the league label, the club
    /// list and leagueID. It expects at least one matching league, since First() throws on an empty
    /// dictionary.
    /// </summary>
    public static void PopulateLeagues(int associd)
    {

        // Remove all previous leagues in list
        leagueList.Clear();
        foreach (int leagueDataId in Game.instance.g_LeagueData.Keys)
        {
            LeagueData league = Game.instance.g_LeagueData[leagueDataId];
            if(league.AssociationID == associd)
            {
                leagueList.Add(leagueDataId, league);
            }
        }
	    GameObject gameCanvas = UI.GetInstance().gameCanvas;
	    GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
      searchScreen.transform.Find("Container/Panel/PanelRight/CountrySearch/Button/Text").GetComponent<Text>().text = CountryData.GetName(associd);
      searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button/Text").GetComponent<Text>().text = leagueList.First().Value.Name;
      PopulateClubs(leagueList.First().Value);
      // Sets leagueID directly, so the league filter applies in getResults even though slot 4 is
      // not flagged.
      leagueID = leagueList.First().Value.LeagueID;
    }

    /// <summary>
    /// Rebuilds clubList from the league's ClubIDs and looks up each club in g_ClubData, expecting
    /// every id to be present. It resets the club label and clubID, so a club picked under an
    /// earlier league no longer filters.
    /// </summary>
    public static void PopulateClubs(LeagueData league)
    {
        clubList.Clear();
        foreach (short clubId in league.ClubIDs)
        {
            Club club = Game.instance.g_ClubData[clubId];
            clubList.Add(clubId, club);
        }

	    GameObject gameCanvas = UI.GetInstance().gameCanvas;
	    GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
      searchScreen.transform.Find("Container/Panel/PanelRight/ClubSearch/Button/Text").GetComponent<Text>().text = "Any";
      clubID = 0;
      
    }

	/// <summary>
	/// Coroutine behind the Search button: marks searching, swaps the button icon for a spinner and
	/// runs getResults as a CielaSpike task. After the task finishes it draws the rows and restores
	/// the icon.
	/// </summary>
	public IEnumerator  search()
    {
        searching = true;
	    Game game = Game.instance;
	    GameObject gameCanvas = UI.GetInstance().gameCanvas;
	    GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
        searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(false);
        searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);
        // Cleared before the task starts, so a finished search never shows leftovers from the one
        // before it.
        results.Clear();
        CielaSpike.Task resultGather;
        this.StartCoroutineAsync(getResults(), out resultGather);
        yield return resultGather.Wait(); // waits until thread1 is done
        drawSearchResults(results);
        searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(false);
        searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(true);
        searching = false;
    }

    /// <summary>
    /// Runs as an async coroutine. Each yield of Ninja.JumpToUnity moves onto the Unity main
    /// thread, and each Ninja.JumpBack returns to the background thread. Filters run in a fixed
    /// order, and each one rebuilds results as a new dictionary from the previous one.
    /// </summary>
    protected IEnumerator getResults()
    {
	    Game game = Game.instance;
        // The InputField and other scene objects are read on the main thread, as Unity's API
        // requires.
        yield return Ninja.JumpToUnity;
	    GameObject gameCanvas = UI.GetInstance().gameCanvas;
	    GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
	    GameObject container = searchScreen.transform.Find("Container").gameObject;
        searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);
        GameObject PlayerNameSearch = container.transform.Find("InputField").gameObject;

        int[] positions = Constants.GetAllPlayerPositions();
        // Lowercased here, and diacritics are stripped after the jump back, so "Jose" and "José"
        // match each other.
        string searchString = PlayerNameSearch.GetComponent<InputField>().text.ToLower();
        yield return Ninja.JumpBack;
        // We only want players who exist and whose status is not 1
        Dictionary<int, PlayerData> playerData = game.g_PlayerData;
        results =  playerData.Where(kvp => PlayerData.PlayerExists(kvp.Key)
                                    && kvp.Value.Status != 1)
                               .ToDictionary(i => i.Key, i => i.Value);

        // Fix string for search
        searchString = Helpers.RemoveDiacritics(searchString);

        // Search player names if there is a query
        if (searchString != string.Empty)
        {
            // Keeps a player when the query appears in the forename, in the surname, or across
            // "forename surname". For example, "n sm" matches "John Smith". Players with a null
            // forename or surname are dropped whenever a query is given.
            results = results.Where(kvp => (kvp.Value.Forename != null && kvp.Value.Surname != null) && (Helpers.RemoveDiacritics(kvp.Value.Forename).ToLower().Contains(searchString) ||
                                                                                                       Helpers.RemoveDiacritics(kvp.Value.Surname).ToLower().Contains(searchString) ||
                                                                                                       Helpers.RemoveDiacritics(kvp.Value.Forename.ToLower() + " " + Helpers.RemoveDiacritics(kvp.Value.Surname.ToLower())).Contains(searchString)))
                                     .ToDictionary(i => i.Key, i => i.Value);
        }

        //Search player position
        if (selectedPositions.Count > 0)
        {
            // Builds a union: for each selected position it adds the players whose position shares
            // a bit with it, and grouping by key keeps a player who matches two positions only
            // once.
            Dictionary<int, PlayerData> allSelectedPosResults = new Dictionary<int, PlayerData>();
            foreach (int pos in selectedPositions)
            {
                allSelectedPosResults = (from e in allSelectedPosResults.Concat(results.Where(kvp => (Player.GetPosition(kvp.Key) & pos) > 0).ToDictionary(i => i.Key, i => i.Value))
                group e by e.Key into g
                select new { key = g.Key, value = g.First().Value }).ToDictionary(i => i.key, i => i.value);
            }
            results = allSelectedPosResults;
        }


        // Only checks nationality if it is not default value
        if (natID != 0)
        {

            results = results.Where(kvp => kvp.Value.CountryDataID == natID)
                                    .ToDictionary(i => i.Key, i => i.Value);
        }


       if(countryID != 0)
        {
            // Country filters by the association of the player's club on the current game date,
            // not by the player's nationality.
            results = results.Where(kvp => countryID == Club.GetAssociationID(Player.GetClubID(kvp.Key, game.CurrentDate)))
                                     .ToDictionary(i => i.Key, i => i.Value);
        } 

        // Values follow SetTransferStatusToSearch: 1 not listed, 2 transfer listed, 3 loan listed,
        // 4 free agent. 0 applies no filter.
        switch(transferStatus)
        {
            case 1: //not-listed
            results = results.Where(kvp => !Transfers.IsPlayerOnTransferList(kvp.Key, true) &&
                                           !Transfers.isPlayerOnLoanList(kvp.Key))
                                     .ToDictionary(i => i.Key, i => i.Value);
            break;
            
            case 2: //transfer-listed
            results = results.Where(kvp => Transfers.IsPlayerOnTransferList(kvp.Key, true))
                                     .ToDictionary(i => i.Key, i => i.Value);
            break;

            case 3://loan-listed
            results = results.Where(kvp => Transfers.isPlayerOnLoanList(kvp.Key))
                                     .ToDictionary(i => i.Key, i => i.Value);
            break;
            
            case 4: //free agent
            // Setting the shared clubID to 0 is the value compared against each player's club id,
            // and it makes the club filter below skip. It stays 0 for later searches.
            clubID = 0;
            results = results.Where(kvp => clubID == Player.GetClubID(kvp.Key, game.CurrentDate) && Player.GetAge(kvp.Key) < 37)
                                     .ToDictionary(i => i.Key, i => i.Value);
            break;      
        }

        if(leagueID != 0)
        {
            results = results.Where(kvp => leagueID == Club.GetLeagueDataId(Player.GetClubID(kvp.Key, game.CurrentDate)))
                                     .ToDictionary(i => i.Key, i => i.Value);
        }        

        if(clubID != 0)
        {
            results = results.Where(kvp => clubID == Player.GetClubID(kvp.Key, game.CurrentDate))
                                     .ToDictionary(i => i.Key, i => i.Value);
        }

        // Role 0 is the goalkeeper, so a chosen role is told by its slot in selectedAmount.
        if(selectedAmount[1] != 0)
        {
            results = results.Where(kvp => roleID == PlayerData.GetDescription(kvp.Key))
                                     .ToDictionary(i => i.Key, i => i.Value);
        }

        // The rating range applies once it is chosen: the reset default of 61 is no lower bound.
        if(selectedAmount[6] != 0)
        {
            results = results.Where(kvp => Player.GetRating(kvp.Key) >= minRating && Player.GetRating(kvp.Key) <= maxRating)
                                     .ToDictionary(i => i.Key, i => i.Value);
        }
        
        // The minimum age always applies, even at its default of 15; the maximum applies only when
        // it isn't 35, so 35 means no upper limit.
        results = results.Where(kvp => Player.GetAge(kvp.Key) >= minAge)
                                     .ToDictionary(i => i.Key, i => i.Value);
        if(maxAge != 35)
        {
            results = results.Where(kvp => Player.GetAge(kvp.Key) <= maxAge)
                                     .ToDictionary(i => i.Key, i => i.Value);

        }
        // The value filters run on the main thread.
        yield return Ninja.JumpToUnity;
        // minVal is in thousands, so a stored 250 keeps players valued at 250,000 or more.
        results = results.Where(kvp => Player.GetValue(kvp.Key, false, Game.instance.CurrentDate) >= minVal * 1000)
                         .ToDictionary(i => i.Key, i => i.Value);

        if(maxVal != 99999)
        {
            results = results.Where(kvp => Player.GetValue(kvp.Key, false, Game.instance.CurrentDate) <= maxVal * 1000)
                             .ToDictionary(i => i.Key, i => i.Value);

        }


        yield return Ninja.JumpBack;
        // Orders by value, highest first. drawSearchResults takes its rows in the dictionary's
        // enumeration order, which follows insertion order for a dictionary that has only had
        // additions.
        results = results.OrderByDescending(kvp => Player.GetValue(kvp.Key, false, Game.instance.CurrentDate)).ToDictionary(i => i.Key, i => i.Value);
        yield return null;
    }

    private static Dictionary<int, PlayerData> attributesSearch(Dictionary<int, PlayerData> resultsIn)
    {
        return resultsIn;
    }

    /// <summary>
    /// Switches to the results view, rebinds the header sort buttons to this result set, and
    /// rebuilds the player rows. At most 30 rows are made, and each row is named after its player
    /// so the sort methods can find it.
    /// </summary>
    private static void drawSearchResults(Dictionary<int, PlayerData> results)
     {
        Game game = Game.instance;

        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;

        GameObject container = searchScreen.transform.Find("Container").gameObject;
        GameObject SearchResults = searchScreen.transform.Find("SearchResults").gameObject;
        GameObject resultsContainer = SearchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
        GameObject resultsHeader = SearchResults.transform.Find("Header").gameObject;
        GameObject playerRow = resultsContainer.transform.Find("PlayerRow").gameObject;
        GameObject noPlayersRow = resultsContainer.transform.Find("NoPlayersRow").gameObject;

        searchScreen.transform.Find("SearchBtn").gameObject.SetActive(false);
        searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(true);
		resultsHeader.transform.Find("PlayerPos/Text").GetComponent<Text>().text = Translation.GetText("Squad-Position");
		resultsHeader.transform.Find("PlayerName/Text").GetComponent<Text>().text = Translation.GetText("Squad-Name");
		resultsHeader.transform.Find("PlayerClub/Text").GetComponent<Text>().text = Translation.GetText("Squad-Club");
		resultsHeader.transform.Find("PlayerAge/Text").GetComponent<Text>().text = Translation.GetText("Squad-Age");
		resultsHeader.transform.Find("PlayerNation/Text").GetComponent<Text>().text = Translation.GetText("Squad-Nat");
		resultsHeader.transform.Find("PlayerValue/Text").GetComponent<Text>().text = Translation.GetText("Squad-Value");
        noPlayersRow.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("gn-No-Results");
        // Old header listeners are removed first, so a click sorts only the current result set and
        // never an earlier one.
        resultsHeader.transform.Find("PlayerPos").GetComponent<Button>().onClick.RemoveAllListeners();
        resultsHeader.transform.Find("PlayerName").GetComponent<Button>().onClick.RemoveAllListeners();
        resultsHeader.transform.Find("PlayerClub").GetComponent<Button>().onClick.RemoveAllListeners();
        resultsHeader.transform.Find("PlayerValue").GetComponent<Button>().onClick.RemoveAllListeners();
        resultsHeader.transform.Find("PlayerAge").GetComponent<Button>().onClick.RemoveAllListeners();
        resultsHeader.transform.Find("PlayerNation").GetComponent<Button>().onClick.RemoveAllListeners();
        // event listeners for results tables.
         resultsHeader.transform.Find("PlayerPos").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByInt("Pos", results);
         });  
         resultsHeader.transform.Find("PlayerName").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByString("PlayerName", results);
         });
         resultsHeader.transform.Find("PlayerClub").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByString("ClubName", results);
         });
        resultsHeader.transform.Find("PlayerValue").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByInt("Value", results);
         });
        resultsHeader.transform.Find("PlayerAge").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByInt("Age", results);
         });
        resultsHeader.transform.Find("PlayerNation").GetComponent<Button>().onClick.AddListener(() =>
         {
             sortListByInt("Nat", results);
         });
         // Removes rows from earlier searches; the first two children are kept, and the sort
         // methods place rows after them.
         int numChildren = resultsContainer.transform.childCount; // remove any existing player rows
         for (int n = 2; n < numChildren; n++)
         {
             GameObject child = resultsContainer.transform.GetChild(n).gameObject;
             Destroy(child);
         }
         container.SetActive(false);
         SearchResults.SetActive(true);
 
         // Caps the rows at 30: 45 results draw 30, and 12 draw 12.
         int max = 30;
 
         int resultCount = results.Count;
         if (max > resultCount)
         {
             max = resultCount;
         }
 
         int i = 0;
         if (max > 0)
         {
             noPlayersRow.SetActive(false);
             foreach (KeyValuePair<int, PlayerData> kvp in results)
             {
                 // i counts only drawn rows, so skipped numeric names don't use up the 30 slots
                 // and the loop can read past 30 entries.
                 if (max <= i) break;
                 PlayerData pd = kvp.Value;
                 int playerID = kvp.Key;
                 
                 int dummy = 0;
                 if (int.TryParse(Player.GetName(playerID), out dummy)) continue; // skip players whose name is only a number
                 GameObject playerResult = UnityEngine.Object.Instantiate(playerRow);
                 playerResult.transform.SetParent(resultsContainer.transform);
                 playerResult.transform.localScale = playerRow.transform.localScale;
                 playerResult.SetActive(true);
                 Color c = Player.GetPositionColour(playerID);
                 playerResult.name = Player.GetName(playerID);
                 playerResult.transform.Find("POSImage").GetComponent<Image>().color = c;
                 playerResult.transform.Find("PlayerPos").GetComponent<Text>().color = c;
                 playerResult.transform.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                 playerResult.transform.Find("PlayerClub").GetComponent<Text>().text = Player.GetClubID(playerID) != Club.NOCLUB ? Club.GetName(Player.GetClubID(playerID)) : Translation.GetText("free-agent");
                 playerResult.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID);
                 playerResult.transform.Find("PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
                 playerResult.transform.Find("PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
                 playerResult.transform.Find("PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, DateTime.MinValue), true);
                 
                 // playerID is declared inside the loop, so each row's handler opens its own
                 // player.
                 playerResult.GetComponent<Button>().onClick.AddListener(() =>
                 {
                     UI.GetInstance().ShowPlayerPage(playerID);
                 });
                 
                 i++;
             }
             // When every candidate was skipped as a numeric name, the no-results row is shown
             // instead of an empty list.
             if(i == 0)
             {
                noPlayersRow.SetActive(true);
             }
         }
         else
         {
             noPlayersRow.SetActive(true);
         }
     }

    /// <summary>
    /// Re-orders the drawn rows by a text column. It rebuilds the same set drawSearchResults drew:
    /// the first 30 entries whose names aren't numeric. It flips multiplyer, sorts, and moves each
    /// row by name to sibling index f + 2, after the two leading children.
    /// </summary>
    public static void sortListByString(string ColumnName, Dictionary<int, PlayerData> results)
    {
        Game game = Game.instance;
        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
        GameObject container = searchScreen.transform.Find("Container").gameObject;
        GameObject SearchResults = searchScreen.transform.Find("SearchResults").gameObject;
        GameObject resultsContainer = SearchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
        Dictionary<int, string> resultsToOrder = new Dictionary<int, string>();

        // j mirrors drawSearchResults' row count, so only drawn rows are sorted and each Find
        // below has a row to find.
        int j = 0;
        foreach(KeyValuePair<int,PlayerData> kvp in results)
        {
            if (int.TryParse(Player.GetName(kvp.Key), out _)) continue; // no row is drawn for numeric names
            if(j < 30)
            { 
            int playerID = kvp.Key;
                if(ColumnName == "PlayerName")
                {
                    resultsToOrder.Add(playerID, Player.GetName(playerID));
                }
                else if(ColumnName == "ClubName")
                {
                    resultsToOrder.Add(playerID, Player.GetClubID(playerID) != Club.NOCLUB ? Club.GetName(Player.GetClubID(playerID)) : Translation.GetText("free-agent"));
                }
            j++;
            }
            else
            {
                break;
            }
        }

        multiplyer *=-1;

        List<KeyValuePair<int, string>> list = resultsToOrder.ToList();

        // multiplyer flips the comparison: at -1, names run from Z to A.
        list.Sort((x, y) => multiplyer*x.Value.CompareTo(y.Value));

        for (int f = 0; f < list.Count; f++)
        {
            int pId = list[f].Key;
            string playerName = Player.GetName(pId);

            resultsContainer.transform.Find(playerName).SetSiblingIndex(f + 2);
        }
    }

    /// <summary>
    /// Numeric counterpart of sortListByString over the same 30 drawn rows. Pos sorts by the raw
    /// position value, Value by value on the current date, Age by age, and Nat by country data id.
    /// The rows are then moved by name in the same way.
    /// </summary>
    protected static void sortListByInt(string ColumnName, Dictionary<int, PlayerData> results)
    {
        Dictionary<int, int> resultsToOrder = new Dictionary<int, int>();

        int j = 0;
        foreach(KeyValuePair<int,PlayerData> kvp in results)
        {
            if (int.TryParse(Player.GetName(kvp.Key), out _)) continue; // no row is drawn for numeric names
            if(j < 30)
            {
            int playerID = kvp.Key;
            // The attribute lookup runs for every player, whatever the column; only PlayerRating
            // reads its result.
            PlayerAttributes plAttr = Attributes.GetAttributesForDisplay(playerID, null);
            int gk_rating = 0;
            int outfield_rating =0;
            int rating =0;
            if(plAttr.isKeeper)
            {
                gk_rating = plAttr.groupedAttrs[0];
                outfield_rating = plAttr.groupedAttrs[2];
                rating = plAttr.groupedAttrs[1];
            }
            else
            {
                gk_rating = plAttr.groupedAttrs[0];
                outfield_rating = plAttr.groupedAttrs[2];
                rating = plAttr.groupedAttrs[1];
            }

            if(ColumnName == "Pos")
            {
                resultsToOrder.Add(playerID, Player.GetPosition(playerID));
            }
            else if(ColumnName == "Value")
            {
                resultsToOrder.Add(playerID, (int)Player.GetValue(playerID, false, Game.instance.CurrentDate));
            }
            else if(ColumnName == "Age")
            {
                resultsToOrder.Add(playerID, (int)Player.GetAge(playerID));
            }
            else if(ColumnName == "Nat")
            {
                resultsToOrder.Add(playerID, (int)PlayerData.GetCountryDataID(playerID));
            }
            else if(ColumnName == "PlayerRating")
            {
                resultsToOrder.Add(playerID, gk_rating);
            }
            j++;
            }
            else
            {
                break;
            }
        }
        // Shares multiplyer with the string sort, so the direction alternates on every header
        // click, whichever column is clicked.
        multiplyer *=-1;

        List<KeyValuePair<int, int>> list = resultsToOrder.ToList();

        list.Sort((x, y) => multiplyer*x.Value.CompareTo(y.Value));

        Game game = Game.instance;
        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
        GameObject container = searchScreen.transform.Find("Container").gameObject;
        GameObject SearchResults = searchScreen.transform.Find("SearchResults").gameObject;
        GameObject resultsContainer = SearchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;

        for (int f = 0; f < list.Count; f++)
        {
            int pId = list[f].Key;
            string playerName = Player.GetName(pId);

            resultsContainer.transform.Find(playerName).SetSiblingIndex(f + 2);
        }
    }

    /// <summary>
    /// Puts every criterion back to the defaults of the field initializers, clears all ten flags
    /// and the name field, and sets each label to "any". It locks the league button again and shows
    /// the criteria view. leagueList, clubList and the position modal's colours are left as they
    /// are.
    /// </summary>
    public static void resetSearch()
     {

        Game game = Game.instance;
        GameObject gameCanvas = UI.GetInstance().gameCanvas;
        GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
	    GameObject mainScreen = searchScreen.transform.Find("SearchResults/TitlePanel").gameObject;
	    mainScreen.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("player-search");
        GameObject container = searchScreen.transform.Find("Container").gameObject;
        GameObject Panel = container.transform.Find("Panel/PanelLeft").gameObject;
        GameObject Panel2 = container.transform.Find("Panel/PanelRight").gameObject;
        GameObject SearchResults = searchScreen.transform.Find("SearchResults").gameObject;
        container.transform.Find("Panel/PanelRight/LeagueSearch/Button").GetComponent<Button>().interactable = false;
        searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
        searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);
        GameObject PlayerNameSearch = searchScreen.transform.Find("Container/InputField").gameObject;
        selectedPositions = new List<int>();
        roleID = 0;
        natID = 0;
        countryID = 0;
        leagueID = 0;
        clubID = 0;
        minRating = 61;
        maxRating = 99;
        minAge = 15;
        maxAge = 35;
        minVal = 0;
        maxVal = 99999;
        transferStatus = 0;
        Array.Clear(selectedAmount,0,10);
        PlayerNameSearch.GetComponent<InputField>().text = string.Empty;
        Panel.transform.Find("PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("RoleSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel.transform.Find("NationalitySearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("CountrySearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("LeagueSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("ClubSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("RatingSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel.transform.Find("AgeSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel2.transform.Find("ValueSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        Panel.transform.Find("TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
        container.SetActive(true);
        SearchResults.SetActive(false);
         
     }

     /// <summary>
     /// Lists every existing player on the transfer list, ignoring the search criteria and with no
     /// status check, unlike getResults. The order follows g_PlayerData, and drawSearchResults caps
     /// it at 30 rows.
     /// </summary>
     public void drawTransferList()
     {
         // Called first so the criteria view shows defaults when the user goes back from this
         // list.
         resetSearch();
         Dictionary<int, PlayerData> results = Game.instance.g_PlayerData;
         results = results.Where(kvp => PlayerData.PlayerExists(kvp.Key))
                               .ToDictionary(i => i.Key, i => i.Value);

         results = results.Where(kvp => Transfers.IsPlayerOnTransferList(kvp.Key, true)) //only include those on the transfer list
                          .ToDictionary(i => i.Key, i => i.Value);
         drawSearchResults(results);
    }

     /// <summary>
     /// Same as drawTransferList, but selects players on the loan list.
     /// </summary>
     public void drawLoanList()
     {
         resetSearch();
         Dictionary<int, PlayerData> results = Game.instance.g_PlayerData;
         results = results.Where(kvp => PlayerData.PlayerExists(kvp.Key))
                               .ToDictionary(i => i.Key, i => i.Value);

         results = results.Where(kvp => Transfers.isPlayerOnLoanList(kvp.Key)) //only include those on the loan list
                          .ToDictionary(i => i.Key, i => i.Value);
         drawSearchResults(results);
    }

    /// <summary>
    /// Returns true only when the position string from GetPosition(playerID) differs from the one
    /// from GetPosition(playerID, true) and one of its comma-separated pieces equals pos exactly.
    /// Pieces are not trimmed, and when the two strings are equal the result is false even if pos
    /// matches.
    /// </summary>
    public bool checkPositions(int playerID, string pos)
    {
        string playerpos = Helpers.GetPlayerPositionString(Player.GetPosition(playerID));
        if (playerpos != Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true)))
        {
            string[] player = playerpos.Split(',');

            foreach (string playerpositions in player)
            {
                if (playerpositions == pos)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
}
