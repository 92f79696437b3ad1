/*
 * Builds and maintains the scouting screen's UI from the global game state: scout rows, country
 * and player report rows, and the report modals. drawScoutScreen finds the screen under the game
 * canvas, caches the report panels through DrawScoutReports and wires the toggle between the
 * assignment view and the inherited tech tree. Rows are cloned from hidden template rows and named
 * by scout id or report search id. Later updates, completions and removals find them again by that
 * name with Transform.Find. Reports are read by index from Game.instance.g_ScoutingSearch and
 * scouts from Game.instance.g_Scouts, while the static methods build report text and modals
 * without needing the screen to be drawn.
 */
using System.Collections;using System.Collections.Generic;using System.Linq;using UnityEngine;using UnityEngine.SocialPlatforms;using UnityEngine.UI;using System;using System.Threading;using System.Reflection;using System.Text;using System.Text.RegularExpressions;using System.Globalization;using SimpleJSON;namespace cyberio{
/// <summary>
/// Inherits DrawTechTree from FacilitiesTechTree, which drawScoutScreen uses to render the scout
/// tree next to the report lists.
/// </summary>
public class ScoutScreen : FacilitiesTechTree 
{
#region Variables

    /// <summary>
    /// Root of the scout screen under the game canvas. It is set by drawScoutScreen and is the base
    /// of every scout-row and report-panel lookup, so those methods fail on a null reference until
    /// it has run.
    /// </summary>
    private GameObject scoutScreen;
    /// <summary>
    /// The BottomPanel that holds both report tabs. DrawScoutReports sets it, and IsDrawn reports
    /// whether it is non-null.
    /// </summary>
    private GameObject scoutReportsPanel;
    /// <summary>
    /// Tab buttons found under ScoutNavBar: the ProfileTab object serves country reports and the
    /// AwardsTab object serves player reports.
    /// </summary>
    private GameObject countryScoutReportsTab;
    private GameObject playerScoutReportsTab;
    /// <summary>
    /// Report list containers: CurrentContainer holds country report rows and PastContainer holds
    /// player report rows. Each has a PlayerRow template and a NoResultsRow placeholder under
    /// ScrollView/SquadPanel.
    /// </summary>
    private GameObject countryScoutReportsPanel;
    private GameObject playerScoutReportsPanel;

#endregion

#region ScoutScreen

    /// <summary>
    /// Entry point for showing the screen. Every later step looks up children of scoutScreen, so
    /// the canvas lookup must come first, and a missing scoutScreen child throws at the .gameObject
    /// access.
    /// </summary>
    public void drawScoutScreen()
    {
		Game game = Game.instance;
        GameObject gameCanvas = UI.GetInstance().gameCanvas;

        scoutScreen = gameCanvas.transform.Find("scoutScreen").gameObject;

        // Translates static labels on this component's own game object, not on scoutScreen.
        Translation.TranslateScoutScreen(gameObject);

        // Caches the report panels and resets their templates. This must come before anything that
        // adds report rows, because AddCountryScoutReport and AddPlayerScoutReport read those
        // cached fields.
        DrawScoutReports();

		Scouting.InitScoutScreen();

        Button toggleBtn = scoutScreen.transform.Find("toggleBtn").GetComponent<Button>();
		// Clearing listeners first stops repeated draws from stacking several switchScreens
		// handlers on the same button, which would toggle the view more than once per click.
		toggleBtn.onClick.RemoveAllListeners();
        // forceScreen 0 flips between the assignment view and the tech tree rather than forcing
        // one of them.
        toggleBtn.onClick.AddListener(() => { switchScreens(0); });
        toggleBtn.GetComponentInChildren<Text>().text = Translation.GetText("scout-assign");

        // Renders the inherited tech tree into TrainingTreeContainer, passing 4 as the tree
        // argument.
        DrawTechTree(scoutScreen, scoutScreen.transform.Find("TrainingTreeContainer").gameObject, 4);

        // For one specific application identifier, the toggle button's image is replaced with a
        // sprite loaded from Resources. This lookup is relative to this component's transform, not
        // to scoutScreen.
        if (Application.identifier.Contains("com.jallevik.sm2018"))
        {
            transform.Find("toggleBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
        }
    }

    /// <summary>
    /// True once drawScoutScreen has found the screen's panels, so rows can be added.
    /// </summary>
    public bool IsDrawn()
    {
        return scoutReportsPanel != null;
    }

    /// <summary>
    /// Refreshes scout and report data through Scouting, then recounts the unviewed-report badges
    /// so they match the refreshed state.
    /// </summary>
    public void ScoutScreenRefresh()
    {
        Scouting.RefreshScouts();
        Scouting.RefreshScoutReports();

        UpdateScoutBlobs();
    }

    /// <summary>
    /// Updates the unread-count badges on the two report tabs. Each badge is optional: when its
    /// path is not found under this component, that count is neither computed nor shown.
    /// </summary>
    public void UpdateScoutBlobs()
    {
        // The country count goes on the ProfileTab badge, matching DrawScoutReports' use of
        // ProfileTab for country reports.
        Transform countryBlobTransform = transform.transform.Find("ScoutAssignments/BottomPanel/ScoutNavBar/ProfileTab/CountryBlob");
        if (countryBlobTransform != null)
        {
            int numUnviewedCountryReports = Scouting.GetNumUnviewedCountryScoutReports();
            UI.GetInstance().UpdateCountBlob(countryBlobTransform.gameObject, numUnviewedCountryReports);
        }

        // The player count goes on the AwardsTab badge, the tab that DrawScoutReports binds to
        // player reports.
        Transform playerBlobTransform = transform.transform.Find("ScoutAssignments/BottomPanel/ScoutNavBar/AwardsTab/PlayerBlob");
        if (playerBlobTransform != null)
        {
            int numUnviewedPlayerReports = Scouting.GetNumUnviewedPlayerScoutReports();
            UI.GetInstance().UpdateCountBlob(playerBlobTransform.gameObject, numUnviewedPlayerReports);
        }
    }

#endregion

#region Scouts

    /// <summary>
    /// Adds one scout row by cloning the HelperRow template, which stays as the first child of the
    /// list. The clone's name must be set before the status helpers run, because they find the row
    /// by the path ScoutList/Scout-&lt;id&gt;.
    /// </summary>
    public void AddScout(int scoutId)
    {
        GameObject scoutListPanel = scoutScreen.transform.Find("ScoutAssignments/Scouts/ScoutList").gameObject;
        GameObject playerRow = scoutListPanel.transform.Find("HelperRow").gameObject;

        // The clone is made without a parent, then SetParent is called and the template's
        // localScale copied, so the clone keeps the template's size inside the list.
        GameObject newRow = GameObject.Instantiate(playerRow) as GameObject;

        newRow.transform.SetParent(scoutListPanel.transform);
        newRow.transform.localScale = playerRow.transform.localScale;
        newRow.SetActive(true);

        // Rows are named Scout-<id>, e.g. Scout-12; RemoveScouts later reads 12 back from the
        // first run of digits.
        newRow.name = "Scout-" + scoutId;

        Scout scout = Game.instance.g_Scouts[scoutId];

        newRow.transform.Find("ScoutName").GetComponent<Text>().text = scout.GetName();

        // An index of -1 or lower means the scout has no current assignment. Any other value
        // indexes g_ScoutingSearch and shows the recall button instead of assign.
        int reportIdx = scout.GetCurrentAssignmentIndex();
        if (reportIdx > -1)
        {
            SetScoutOnAssignment(scoutId, reportIdx);
        }
        else
        {
            SetScoutAvailable(scoutId);
        }

        // The lambdas capture scoutId, so each row's buttons act on that row's own scout.
        newRow.transform.Find("AssignBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            DrawAssignScoutPopup(scoutId);
        });

        newRow.transform.Find("RecallBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Only requests the recall and shows a toast; this handler does not change the row's
            // status or buttons.
            Scouting.RecallScout(scoutId);
            Helpers.ShowToast(Translation.GetText("scout-assignment-recall"));
        });

        newRow.transform.Find("RecallBtn/Text").GetComponent<Text>().text = Translation.GetText("scout-recall");
    }

    /// <summary>
    /// Opens the assign modal and passes the scout id to its ScoutStartAssignmentModal. When the
    /// controller returns null, nothing further happens.
    /// </summary>
    public void DrawAssignScoutPopup(int scoutId)
    {
        GameObject scoutModal = ModalController.Instance().ShowAssignScoutModal();
        if (scoutModal == null)
        {
            return;
        }

        ScoutStartAssignmentModal assignmentModal = scoutModal.GetComponent<ScoutStartAssignmentModal>();
        assignmentModal.DrawAssignScoutPopup(scoutId);
    }

    /// <summary>
    /// Marks a scout row as idle: the status text fills the {Status Message} placeholder with the
    /// available text, and only the assign button is visible. Throws if no Scout-&lt;id&gt; row
    /// exists.
    /// </summary>
    public void SetScoutAvailable(int scoutId)
    {
        GameObject scoutRow = scoutScreen.transform.Find("ScoutAssignments/Scouts/ScoutList/Scout-" + scoutId).gameObject;
        scoutRow.transform.Find("Status").GetComponent<Text>().text = Translation.GetText("status").Replace("{Status Message}", Translation.GetText("status-available"));
        scoutRow.transform.Find("AssignBtn").gameObject.SetActive(true);
        scoutRow.transform.Find("RecallBtn").gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks a scout row as busy. The status reads the in-progress text, ' - ' and the assignment
    /// type label, e.g. the in-progress text followed by the country label for a country search.
    /// reportIdx must be a valid index into g_ScoutingSearch.
    /// </summary>
    public void SetScoutOnAssignment(int scoutId, int reportIdx)
    {
        GameObject scoutRow = scoutScreen.transform.Find("ScoutAssignments/Scouts/ScoutList/Scout-" + scoutId).gameObject;
        // The stored type integer is cast to ScoutAssignmentTypes; values outside the named cases
        // fall back to the player label in GetReportTypeText.
        string status = Translation.GetText("scout-report-in-progress") + " - " + GetReportTypeText((ScoutAssignmentTypes)Game.instance.g_ScoutingSearch[reportIdx].type);
        scoutRow.transform.Find("Status").GetComponent<Text>().text = Translation.GetText("status").Replace("{Status Message}", status);
        scoutRow.transform.Find("AssignBtn").gameObject.SetActive(false);
        scoutRow.transform.Find("RecallBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes scout rows whose ids are no longer in g_Scouts and hides the template at sibling
    /// index 0. It only removes rows; new scouts must still be added through AddScout.
    /// </summary>
    public void RemoveScouts()
    {
        GameObject scoutListPanel = scoutScreen.transform.Find("ScoutAssignments/Scouts/ScoutList").gameObject;
        List<int> scoutIds = Game.instance.g_Scouts.Keys.ToList();
        // Unity delays Destroy until after the current update loop, so destroying children inside
        // this loop does not disturb the enumeration.
        foreach (Transform child in scoutListPanel.transform)
        {
            if (child.GetSiblingIndex() > 0)
            {
                // Takes the first run of digits in the row name, e.g. Scout-12 gives 12. int.Parse
                // throws if a non-template child's name contains no digits.
                int scoutId = int.Parse(Regex.Match(child.name, @"\d+").Value);
                if (scoutIds.IndexOf(scoutId) == -1)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }
    
#endregion

#region ScoutReports

    /// <summary>
    /// Removes report rows in both lists whose names no longer match a search id in
    /// g_ScoutingSearch, and hides the PlayerRow and NoResultsRow templates. Rows that still match
    /// are left as they are.
    /// </summary>
    public void RemoveScoutReports()
    {
        GameObject bottomPanel = scoutScreen.transform.Find("ScoutAssignments/BottomPanel").gameObject;
        // Search ids are strings, and each report row is named after its report's searchid when
        // AddCountryScoutReport or AddPlayerScoutReport creates it.
        List<string> reportIds = Game.instance.g_ScoutingSearch.Select(i => i.searchid).ToList();

        foreach (Transform transform in bottomPanel.transform.Find("CurrentContainer/ScrollView/SquadPanel").transform)
        {
            if (transform.name != "PlayerRow" && transform.name != "NoResultsRow")
            {
                // The first run of digits in the name is compared with whole search ids, so a row
                // is kept only when that digit run equals an id exactly, e.g. row 4021 while 4021
                // is still listed.
                string reportId = Regex.Match(transform.name, @"\d+").Value;
                if (reportIds.IndexOf(reportId) == -1)
                {
                    GameObject.Destroy(transform.gameObject);
                }
            }
            else
            {
                transform.gameObject.SetActive(false);
            }
        }

        // Applies the same pruning to the player report list in PastContainer.
        foreach (Transform transform in bottomPanel.transform.Find("PastContainer/ScrollView/SquadPanel").transform)
        {
            if (transform.name != "PlayerRow" && transform.name != "NoResultsRow")
            {
                string reportId = Regex.Match(transform.name, @"\d+").Value;
                if (reportIds.IndexOf(reportId) == -1)
                {
                    GameObject.Destroy(transform.gameObject);
                }
            }
            else
            {
                transform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caches the report panels and tabs, rewires the tab buttons and labels both lists. The
    /// template rows get their texts and finish cost before any cloning, so every report row cloned
    /// later starts with them. It ends with the templates hidden and both NoResultsRow placeholders
    /// shown, as for empty lists.
    /// </summary>
    public void DrawScoutReports()
    {
        // Country report tab
        scoutReportsPanel = scoutScreen.transform.Find("ScoutAssignments/BottomPanel").gameObject;
        countryScoutReportsTab = scoutReportsPanel.transform.Find("ScoutNavBar/ProfileTab").gameObject;
        playerScoutReportsTab = scoutReportsPanel.transform.Find("ScoutNavBar/AwardsTab").gameObject;

        countryScoutReportsPanel = scoutReportsPanel.transform.Find("CurrentContainer").gameObject;
        playerScoutReportsPanel = scoutReportsPanel.transform.Find("PastContainer").gameObject;

        // Removing listeners before adding new ones stops a redraw from attaching a second switch
        // handler to each tab.
        countryScoutReportsTab.GetComponent<Button>().onClick.RemoveAllListeners();
        playerScoutReportsTab.GetComponent<Button>().onClick.RemoveAllListeners();

        countryScoutReportsTab.GetComponent<Button>().onClick.AddListener(() => { SwitchScoutReportTab(ScoutReportTabs.Country); });
        playerScoutReportsTab.GetComponent<Button>().onClick.AddListener(() => { SwitchScoutReportTab(ScoutReportTabs.Player); });

        countryScoutReportsTab.GetComponentInChildren<Text>().text = Translation.GetText("country");
        playerScoutReportsTab.GetComponentInChildren<Text>().text = Translation.GetText("Squad-Player");

        // Country headers & no results
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/ScoutHeader").GetComponent<Text>().text =  Translation.GetText("staff-type-scout");
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/LocationHeader").GetComponent<Text>().text = Translation.GetText("country");
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/SquadstatusHeader").GetComponent<Text>().text = Translation.GetText("squad-status");
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/PositionsHeader").GetComponent<Text>().text = Translation.GetText("position");
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/AttributesHeader").GetComponent<Text>().text = Translation.GetText("player-attribues");
        countryScoutReportsPanel.transform.Find("ScoutGeneralHeaders/VerdictHeader").GetComponent<Text>().text = Translation.GetText("result");
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/ViewReport/Text").GetComponent<Text>().text = Translation.GetText("view");
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/FinishAssignment/Text").GetComponent<Text>().text = Translation.GetText("finish");
        // The instant-finish cost is read once here and copied into each clone. A change in the
        // cost reaches new rows only after the next DrawScoutReports, and existing rows keep the
        // old text.
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/FinishAssignment/Cost").GetComponent<Text>().text = Scouting.GetInstantReportCost().ToString();
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow/Content/Text").GetComponent<Text>().text = Translation.GetText("None");

        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/ScoutHeader").GetComponent<Text>().text = Translation.GetText("staff-type-scout");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/PlayerHeader").GetComponent<Text>().text = Translation.GetText("Squad-Player");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/NationalityHeader").GetComponent<Text>().text = Translation.GetText("nationality");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/AgeHeader").GetComponent<Text>().text = Translation.GetText("Squad-Age");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/PositionHeader").GetComponent<Text>().text = Translation.GetText("position");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/ClubHeader").GetComponent<Text>().text = Translation.GetText("club");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/ValueHeader").GetComponent<Text>().text = Translation.GetText("Squad-Value");
        playerScoutReportsPanel.transform.Find("ScoutGeneralHeaders/VerdictHeader").GetComponent<Text>().text = Translation.GetText("result");
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/ViewReport/Text").GetComponent<Text>().text = Translation.GetText("view");
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/FinishAssignment/Text").GetComponent<Text>().text = Translation.GetText("finish");
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow/PlayerContent/FinishAssignment/Cost").GetComponent<Text>().text = Scouting.GetInstantReportCost().ToString();
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow/Content/Text").GetComponent<Text>().text = Translation.GetText("None");

        // Templates are hidden and the no-results rows shown regardless of existing rows; adding a
        // row hides its list's placeholder again.
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow").gameObject.SetActive(false);
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/PlayerRow").gameObject.SetActive(false);

        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(true);
        playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(true);
    }

    /// <summary>
    /// Deselects both tabs, selects the requested one and shows only its panel. If no TabsBlue
    /// component is found on the country tab or its parents, nothing changes, panels included.
    /// </summary>
    public void SwitchScoutReportTab(ScoutReportTabs tab)
    {
        TabsBlue tabParent = countryScoutReportsTab.GetComponentInParent<TabsBlue>();
        if (tabParent)
        {
            tabParent.UnselectTab(countryScoutReportsTab);
            tabParent.UnselectTab(playerScoutReportsTab);

            if (tab == ScoutReportTabs.Country) {
                tabParent.SelectTab(countryScoutReportsTab);
            } else if (tab == ScoutReportTabs.Player) {
                tabParent.SelectTab(playerScoutReportsTab);
            }

            countryScoutReportsPanel.SetActive(tab == ScoutReportTabs.Country);
            playerScoutReportsPanel.SetActive(tab == ScoutReportTabs.Player);
        }
    }

    /// <summary>
    /// Adds a row for the report at reportIdx to the matching list, then refreshes the remaining
    /// days on every open report row. Types other than Country and Player add nothing, but the
    /// duration refresh still runs.
    /// </summary>
    public void AddScoutReport(int reportIdx, ScoutAssignmentTypes type)
    {
        switch (type)
        {
            case ScoutAssignmentTypes.Country:
                AddCountryScoutReport(reportIdx);
                break;
            case ScoutAssignmentTypes.Player:
                AddPlayerScoutReport(reportIdx);
                break;
        }

        RefreshScoutReportDurations();
    }

    /// <summary>
    /// Builds a country report row. It returns without adding anything when reportIdx is past the
    /// end of g_ScoutingSearch or a row with the report's searchid already exists, so repeated
    /// calls for the same report add it once.
    /// </summary>
    void AddCountryScoutReport(int reportIdx)
    {
        if (reportIdx >= Game.instance.g_ScoutingSearch.Count)
        {
            return;
        }

        ScoutSearch report = Game.instance.g_ScoutingSearch[reportIdx];
        // A report whose scout id is not in g_Scouts is still shown, with the Unknown label as the
        // scout name.
        Scout scout = Game.instance.g_Scouts.ContainsKey(report.staffid) ? Game.instance.g_Scouts[report.staffid] : null;

        // Give us a comma separated string of what positions we're scouting for
        string[] squadTypes = report.scoutfor.Select((val, idx) => val ? Helpers.GetScoutForString(idx) : string.Empty).Where(i => i != string.Empty).ToArray();
        string scoutForString = string.Join(",", squadTypes);

        // Get what position were scouting for
        int[] positions = Constants.GetAllPlayerPositions().Where(i => (report.positions & i) > 0).ToArray();
        string playerPositionDetails = Helpers.GetPlayerPositionString(positions[0]).Replace("(", String.Empty).Replace(")", String.Empty) + (positions.Length > 1 ? " " + (positions.Length - 1) + "+" : String.Empty);
        // Counts as a goalkeeper only when the mask is exactly 1; this selects the goalkeeper
        // variant of the attribute names.
        bool isGoalKeeper = (report.positions == 1);

        // Attribute
        string attributeDetails = string.Empty;
        // Attributes use the same first-plus-count format, e.g. four attributes give the first
        // name and ' 3+'. An empty list shows the None text.
        if (report.attributes.Length > 0)
        {
            attributeDetails = AttributesFunctions.GetAttributeName(report.attributes[0], isGoalKeeper) + (report.attributes.Length > 1 ? " " + (report.attributes.Length - 1) + "+" : String.Empty);
        }
        else
        {
            attributeDetails = Translation.GetText("None");
        }

        GameObject scrollView = countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        if (scrollView.transform.Find(report.searchid))
        {
            return;
        }

        GameObject playerRow = scrollView.transform.Find("PlayerRow").gameObject;
        // Cloned with worldPositionStays false, so the clone keeps the template's local layout
        // inside the list.
        GameObject newPlayerRow = (GameObject)GameObject.Instantiate(playerRow, scrollView.transform, false);

        // The newest report is placed first, above older rows and the templates.
        newPlayerRow.transform.SetAsFirstSibling();
        newPlayerRow.SetActive(true);

        // The searchid name is the key used by the duplicate check above and by
        // RefreshScoutReportDurations and the Complete and Remove methods.
        newPlayerRow.name = report.searchid;

        // The flag found here belongs to the clone, so the template row keeps its single flag. One
        // copy is made per country id in report.id and the original is then hidden, leaving one
        // visible flag per country.
        GameObject flagImage = newPlayerRow.transform.Find("PlayerContent/Locationdetails/CountryFlag").gameObject;
        foreach(int id in report.id) {
            GameObject newFlagImage = GameObject.Instantiate(flagImage, flagImage.transform.parent, false);
            newFlagImage.GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(id));
        }

        flagImage.SetActive(false);

        // Other Content
        newPlayerRow.transform.Find("PlayerContent/ScoutName").GetComponent<Text>().text = scout == null ? Translation.GetText("Unknown") : scout.GetName();
        newPlayerRow.transform.Find("PlayerContent/SquadDetails").GetComponent<Text>().text = scoutForString;
        newPlayerRow.transform.Find("PlayerContent/PositionDetails").GetComponent<Text>().text = playerPositionDetails;
        newPlayerRow.transform.Find("PlayerContent/AttributeDetails").GetComponent<Text>().text = attributeDetails;

        // A new row is in progress: finish and remaining days are shown, and view stays hidden
        // until CompleteCountryScoutReport swaps them.
        newPlayerRow.transform.Find("PlayerContent/ViewReport").gameObject.SetActive(false);
        newPlayerRow.transform.Find("PlayerContent/FinishAssignment").gameObject.SetActive(true);
        newPlayerRow.transform.Find("PlayerContent/DurationDetails").gameObject.SetActive(true);

        // Add buttons
        newPlayerRow.transform.Find("PlayerContent/FinishAssignment").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Buying an instant finish needs a connection. Offline, it only shows the server error
            // toast. Online, it asks for confirmation, then closes all modals and requests the
            // purchase with 0 as the second argument.
            if (!Game.ShowOffineText && Helpers.HasInternetConnection())
            {
                ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                {
                    ModalController.Instance().CloseAllModals();
                    Scouting.BuyFinishReport(report.searchid, 0);
                }, string.Empty);
            }
            else
            {
                Helpers.ShowToast(Translation.GetText("error-server"));
            }
        });

        newPlayerRow.transform.Find("PlayerContent/ViewReport").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Captures report.searchid rather than reportIdx, so the view looks the report up by
            // id at click time.
            ViewCountryScoutReport(report.searchid);
        });

        // Any added row makes the list non-empty, so the placeholder is hidden.
        countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a player report row. Unlike the country row, it is skipped when the scout is not in
    /// g_Scouts. It is also skipped when reportIdx is out of range or a row with the searchid
    /// already exists.
    /// </summary>
    void AddPlayerScoutReport(int reportIdx)
    {
        if (reportIdx >= Game.instance.g_ScoutingSearch.Count)
        {
            return;
        }

        ScoutSearch report = Game.instance.g_ScoutingSearch[reportIdx];
        Scout scout = Game.instance.g_Scouts.ContainsKey(report.staffid) ? Game.instance.g_Scouts[report.staffid] : null;
        if (scout == null)
        {
            return;
        }

        GameObject scrollView = playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        if (scrollView.transform.Find(report.searchid))
        {
            return;
        }

        GameObject row = scrollView.transform.Find("PlayerRow").gameObject;
        GameObject newRow = GameObject.Instantiate(row, scrollView.transform, false);
        newRow.transform.SetAsFirstSibling();
        newRow.SetActive(true);
		newRow.name = report.searchid;
        // For player assignments, the first entry of report.id is the scouted player's id.
        int playerId = report.id[0];
		// Other Content
		newRow.transform.Find("PlayerContent/ScoutName").GetComponent<Text>().text = scout == null ? Translation.GetText("Unknown") : scout.GetName();
		newRow.transform.Find("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerId, false);
		// Clicking the player name opens that player's profile modal.
		newRow.transform.Find("PlayerContent/PlayerName").GetComponent<Button>().onClick.AddListener(() =>
		{
			ModalController.Instance().ShowPlayerProfileModal(playerId);
		});
        newRow.transform.Find("PlayerContent/Nationality").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerId)));
		newRow.transform.Find("PlayerContent/Age").GetComponent<Text>().text = Player.GetAge(playerId).ToString();
        newRow.transform.Find("PlayerContent/Position").GetComponent<Text>().text = Helpers.GetPlayerPositionString(PlayerData.GetPreferredPosition(playerId));
        newRow.transform.Find("PlayerContent/Club").GetComponent<Text>().text = Club.GetName(Player.GetClubID(playerId));
		newRow.transform.Find("PlayerContent/Value").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(playerId, false, Game.instance.CurrentDate), true);
        // Shows the scout's full duration for this assignment type at first.
        // RefreshScoutReportDurations, which AddScoutReport calls right after, replaces it with
        // the days left.
        newRow.transform.Find("PlayerContent/Duration").GetComponent<Text>().text = Translation.GetText("number-of-days").Replace("{number}", scout.GetAssignmentDuration((ScoutAssignmentTypes)report.type).ToString());

		newRow.transform.Find("PlayerContent/ViewReport").gameObject.SetActive(false);
		newRow.transform.Find("PlayerContent/FinishAssignment").gameObject.SetActive(true);
	    newRow.transform.Find("PlayerContent/Duration").gameObject.SetActive(true);

        // Add buttons
		newRow.transform.Find("PlayerContent/FinishAssignment").GetComponent<Button>().onClick.AddListener(() =>
		{
		    Scouting.BuyFinishReport(report.searchid, 0);
		});

		playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(false);

    }

    /// <summary>
    /// Recomputes the days left on the report each scout is currently working on. Only reports
    /// whose dateend is DateTime.MaxValue, meaning still open, are updated; finished ones keep
    /// their row unchanged.
    /// </summary>
    public void RefreshScoutReportDurations()
    {
        foreach (KeyValuePair<int, Scout> pair in Game.instance.g_Scouts)
        {
            Scout scout = pair.Value;

            int reportIdx = scout.GetCurrentAssignmentIndex();
            if (reportIdx > -1)
            {
                ScoutSearch report = Game.instance.g_ScoutingSearch[reportIdx];
                if (report.dateend == DateTime.MaxValue)
                {
                    Transform durationTransform;

                    float totalDuration = Scout.GetTotalAssignmentDuration(scout.id, report.id, (ScoutAssignmentTypes)report.type);
                    // Days left are the truncated total minus the whole days since the start, e.g.
                    // a total of 14.6 started 5 days ago shows 9. The result is not clamped, so a
                    // report past its total shows a negative count.
                    int remainingDuration = (int)totalDuration - (Game.instance.CurrentDate - report.datestart).Days;

                    // Player rows keep the count in Duration and country rows in DurationDetails.
                    // A report with no row in its list is skipped.
                    if (report.type == (int)ScoutAssignmentTypes.Player)
                    {
                        durationTransform = playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/" + report.searchid + "/PlayerContent/Duration");
                    }
                    else
                    {
                        durationTransform = countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/" + report.searchid + "/PlayerContent/DurationDetails");
                    }

                    if (durationTransform)
                    {
                        durationTransform.GetComponent<Text>().text = Translation.GetText("number-of-days").Replace("{number}", remainingDuration.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the row for a report from the list of the given type; other types do nothing.
    /// </summary>
    public void RemoveScoutReport(string reportId, ScoutAssignmentTypes type)
    {
        switch (type)
        {
            case ScoutAssignmentTypes.Country:
                RemoveCountryScoutReport(reportId);
                break;
            case ScoutAssignmentTypes.Player:
                RemovePlayerScoutReport(reportId);
                break;
        }
    }

    /// <summary>
    /// Removes a country report row and shows the no-results placeholder when it was the last one.
    /// The count is taken before the destroy, so 3 children means the two templates plus the row
    /// being removed.
    /// </summary>
    public void RemoveCountryScoutReport(string reportId)
    {
        GameObject scrollView = countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        Transform rowTransform = scrollView.transform.Find(reportId);

        if (scrollView.transform.childCount <= 3)
        {
            countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(true);
        }

        if (rowTransform)
        {
            GameObject.Destroy(rowTransform.gameObject);
        }
    }
	
    /// <summary>
    /// Counterpart of RemoveCountryScoutReport for the player list, with the same three-child
    /// threshold.
    /// </summary>
    public void RemovePlayerScoutReport(string reportId)
    {
        GameObject scrollView = playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        Transform rowTransform = scrollView.transform.Find(reportId);

	    if (scrollView.transform.childCount <= 3)
	    {
		    playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(true);
	    }

        if (rowTransform)
        {
    		GameObject.Destroy(rowTransform.gameObject);
        }
    }

    /// <summary>
    /// Switches a report row to its finished state for the given type; other types do nothing.
    /// </summary>
    public void CompleteScoutReport(string reportId, ScoutAssignmentTypes type)
    {
        switch (type)
        {
            case ScoutAssignmentTypes.Country:
                CompleteCountryScoutReport(reportId);
                break;
            case ScoutAssignmentTypes.Player:
                CompletePlayerScoutReport(reportId);
                break;
        }
    }

    /// <summary>
    /// Shows view and hides finish and remaining days on the country row. Nothing happens unless
    /// both the row and the report in g_ScoutingSearch exist. The view button's handler was
    /// attached when the row was built.
    /// </summary>
    public void CompleteCountryScoutReport(string reportId)
    {
        GameObject scrollView = countryScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        int reportIdx = Scout.FindScoutReportById(reportId);

        Transform rowTransform = scrollView.transform.Find(reportId);

        if (rowTransform && reportIdx > -1)
        {
            ScoutSearch scoutReport = Game.instance.g_ScoutingSearch[reportIdx];

            rowTransform.transform.Find("PlayerContent/ViewReport").gameObject.SetActive(true);
            rowTransform.transform.Find("PlayerContent/FinishAssignment").gameObject.SetActive(false);
            rowTransform.transform.Find("PlayerContent/DurationDetails").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides duration and finish on the player row. The view button is shown and wired only when
    /// the report has results; with none, the row is left with no action button.
    /// </summary>
    public void CompletePlayerScoutReport(string reportId)
    {
        GameObject scrollView = playerScoutReportsPanel.transform.Find("ScrollView/SquadPanel").gameObject;
        int reportIdx = Scout.FindScoutReportById(reportId);

        Transform rowTransform = scrollView.transform.Find(reportId);

        if (rowTransform && reportIdx > -1)
        {
            ScoutSearch scoutReport = Game.instance.g_ScoutingSearch[reportIdx];
            // The player id captured for the view handler is the first entry of the report's id
            // list, the same id the row was built from.
            int playerId = scoutReport.id[0];

            rowTransform.transform.Find("PlayerContent/Duration").gameObject.SetActive(false);
            rowTransform.transform.Find("PlayerContent/FinishAssignment").gameObject.SetActive(false);

            if (scoutReport.results.Count > 0)
            {
                rowTransform.transform.Find("PlayerContent/ViewReport").gameObject.SetActive(true);
                rowTransform.transform.Find("PlayerContent/ViewReport").GetComponent<Button>().onClick.AddListener(() => { ViewPlayerScoutReport(reportId, playerId); });
            }
        }
    }

#endregion

#region Report Modals

    /// <summary>
    /// Opens the full country report modal. The report is marked viewed before the modal is
    /// requested, so it counts as viewed even if the controller returns null and nothing is shown.
    /// </summary>
    public static void ViewCountryScoutReport(string reportId)
    {
        int reportIdx = Scout.FindScoutReportById(reportId);
        if (reportIdx < 0)
        {
            return;
        }

        Scouting.SetScoutReportViewed(reportIdx, true);
        ScoutSearch scoutReport = Game.instance.g_ScoutingSearch[reportIdx];

        GameObject modal = ModalController.Instance().ShowCountryScoutReportModal();
        if (modal == null)
        {
            return;
        }

        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/LocationTitle").GetComponent<Text>().text = Translation.GetText("country");
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/SquadTitle").GetComponent<Text>().text = Translation.GetText("squad-status");
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/PositionTitle").GetComponent<Text>().text = Translation.GetText("position");
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/AttributesTitle").GetComponent<Text>().text = Translation.GetText("attributes");

        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/PlayerHeader").GetComponent<Text>().text = Translation.GetText("Squad-Player");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/SquadStatusHeader").GetComponent<Text>().text = Translation.GetText("squad-status");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/NationalityHeader").GetComponent<Text>().text = Translation.GetText("nationality");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/AgeHeader").GetComponent<Text>().text = Translation.GetText("Squad-Age");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/PositionHeader").GetComponent<Text>().text = Translation.GetText("position");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/ClubHeader").GetComponent<Text>().text = Translation.GetText("club");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/ValueHeader").GetComponent<Text>().text = Translation.GetText("Squad-Value");
        modal.transform.Find("BottomPanel/ScoutResults/ScoutGeneralHeaders/VerdictHeader").GetComponent<Text>().text = Translation.GetText("result");
        modal.transform.Find("BottomPanel/ScoutResults/ScrollView/SquadPanel/PlayerRow/PlayerContent/ViewPlayer/Text").GetComponent<Text>().text = Translation.GetText("view");
        modal.transform.Find("BottomPanel/ScoutResults/ScrollView/SquadPanel/NoResultsRow/Content/Text").GetComponent<Text>().text = Translation.GetText("None");

        // Locations
        GameObject flagImage = modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/Location/Flag").gameObject;
        foreach (int id in scoutReport.id)
        {
            GameObject newFlagImage = GameObject.Instantiate(flagImage, flagImage.transform.parent, false);
            newFlagImage.GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(id));
        }

        flagImage.SetActive(false);

        // Squads
        string scoutForString = string.Join(",", ((bool[])scoutReport.scoutfor).Select((b, i) => b ? Helpers.GetScoutForString(i) : string.Empty).Where(i => i != string.Empty).ToArray());

        // Position
        string positionString = string.Join(", ", Constants.GetAllPlayerPositions().Where(i => (i & scoutReport.positions) > 0).Select(i => Helpers.GetPlayerPositionString(i).Replace("(", string.Empty).Replace(")", string.Empty)).ToArray());

        // Attributes
        string attributeString;
        if (scoutReport.attributes.Length > 0)
        {
            // Names every attribute, using the goalkeeper variant only when the position mask is
            // exactly 1.
            attributeString = string.Join(",", ((int[])scoutReport.attributes).Select(i => AttributesFunctions.GetAttributeName(i, scoutReport.positions == 1)).ToArray());
        }
        else
        {
            attributeString = Translation.GetText("None");
        }

        // Add Values into the panel
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/Squad").GetComponent<Text>().text = scoutForString;
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/Position").GetComponent<Text>().text = positionString;
        modal.transform.Find("BottomPanel/ScoutResults/SearchCriteria/Attributes").GetComponent<Text>().text = attributeString;

        // And results
        GameObject scrollView = modal.transform.Find("BottomPanel/ScoutResults/ScrollView/SquadPanel").gameObject;
        GameObject playerRow = scrollView.transform.Find("PlayerRow").gameObject;
        // With no results, the NoResultsRow stays as the modal leaves it and no player rows are
        // created.
        if (scoutReport.results.Count > 0)
        {
            modal.transform.Find("BottomPanel/ScoutResults/ScrollView/SquadPanel/NoResultsRow").gameObject.SetActive(false);

            // One row is made per scouted player. playerId is declared inside the loop, so each
            // profile button captures its own player.
            foreach(ScoutSearchPlayer playerReport in scoutReport.results) {
                int playerId = playerReport.playerid;

                GameObject newPlayerRow = GameObject.Instantiate(playerRow, scrollView.transform, false);

                // Add Values into the player row
                newPlayerRow.transform.Find("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerId, false);
		        newPlayerRow.transform.Find("PlayerContent/PlayerName").GetComponent<Button>().onClick.AddListener(() =>
		        {
			        ModalController.Instance().ShowPlayerProfileModal(playerId);
		        });
                // The recommendation value is shown through the squad-status label mapping.
                newPlayerRow.transform.Find("PlayerContent/SquadStatus").GetComponent<Text>().text = Helpers.GetScoutForString(playerReport.recommendation);
                newPlayerRow.transform.Find("PlayerContent/Nationality").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerId)));
                newPlayerRow.transform.Find("PlayerContent/Age").GetComponent<Text>().text = Player.GetAge(playerId).ToString();
                newPlayerRow.transform.Find("PlayerContent/Position").GetComponent<Text>().text = Helpers.GetPlayerPositionString(PlayerData.GetPreferredPosition(playerId));
                newPlayerRow.transform.Find("PlayerContent/Club").GetComponent<Text>().text = Club.GetName(Player.GetClubID(playerId));
                newPlayerRow.transform.Find("PlayerContent/Value").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(playerId, false, Game.instance.CurrentDate), true);
			    newPlayerRow.transform.Find("PlayerContent/Verdict").GetComponent<Text>().text = GetPlayerScoutResultString(playerReport);
            }
        }

        // The template is hidden only after cloning, so the clones keep whatever active state it
        // had.
        playerRow.SetActive(false);
    }

    /// <summary>
    /// Marks the report viewed and opens the player's profile; for an unknown report id it does
    /// neither.
    /// </summary>
    public static void ViewPlayerScoutReport(string reportId, int playerId)
    {
        int reportIdx = Scout.FindScoutReportById(reportId);
        if (reportIdx < 0)
        {
            return;
        }

        Scouting.SetScoutReportViewed(reportIdx, true);

        ModalController.Instance().ShowPlayerProfileModal(playerId);
	}

	/// <summary>
	/// Builds the verdict text for a scouted player. Recommendations -1 and -2 add fixed lines
	/// first. The packed prediction is then decoded into rating and potential levels, each positive
	/// level adds a line, and lines are joined by newlines. E.g. recommendation -2 with both levels
	/// positive gives four lines.
	/// </summary>
	public static string GetPlayerScoutResultString(ScoutSearchPlayer playerReport)
	{
		string resultString = string.Empty;

		int ratingDesc = playerReport.recommendation;
		int potentialDesc = playerReport.prediction;

        // Index 0 is used as the rating level and index 1 as the potential level; TestPlayerReport
        // packs these as the low byte and the next byte.
        int[] descriptionValues = Scouting.DecodeRatingAndPotentialDescriptions(potentialDesc);
        int rating = descriptionValues[0];
        int potential = descriptionValues[1];

		switch(playerReport.recommendation)
		{
			case -1: // Not good enough for club
                resultString += Translation.GetText("scout-not-good-enough").Replace("{Player}", Player.GetSurname(playerReport.playerid));
				break;
			case -2: // Too good
				resultString += Translation.GetText("excellent-signing").Replace("{Player}", Player.GetSurname(playerReport.playerid));
				resultString += "\n";
				resultString += Translation.GetText("scout-too-good").Replace("{Player}", Player.GetSurname(playerReport.playerid));
				break;
		}

        if (rating > 0)
		{
			resultString = resultString != string.Empty ? resultString + "\n" : resultString;
            // The recommendation is passed as the squad status for the {Team} text, and the
            // decoded rating as the level.
            resultString += GetPlayerRatingEstimateDescription(ratingDesc, rating).Replace("{Player}", Player.GetSurname(playerReport.playerid));
		}

		if (potential > 0)
		{
			resultString = resultString != string.Empty ? resultString + "\n" : resultString;
            resultString += GetPlayerPotentialEstimateDescription(potential).Replace("{Player}", Player.GetSurname(playerReport.playerid));
		}

		return resultString;
	}

    /// <summary>
    /// Runs fixed cases through TestPlayerReport. Each result is assigned to sc and then discarded,
    /// so nothing is checked or returned.
    /// </summary>
    public static void ScoutUnitTests()
    {
        string sc;

        // Arguments in order: squad status, rating estimate, potential estimate, age, squad
        // minimum and maximum rating, starting minimum and maximum rating.
        sc = TestPlayerReport(0, 90, 90, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(0, 90, 94, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(1, 87, 96, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(1, 87, 91, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(1, 89, 91, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(1, 89, 90, 23, 87, 90, 90, 94);
        sc = TestPlayerReport(1, 87, 90, 23, 87, 87, 88, 88);
        sc = TestPlayerReport(0, 88, 93, 23, 87, 87, 88, 88);
        sc = TestPlayerReport(0, 89, 94, 23, 87, 87, 88, 88);
    }

    /// <summary>
    /// Derives rating and potential levels from estimates and rating ranges, packs them as stored
    /// reports are packed, decodes them and renders the text. A potential level is considered only
    /// for squad status 2 or age 26 or under, and only when the potential estimate reaches the
    /// starting minimum.
    /// </summary>
    public static string TestPlayerReport(int squadStatus, int ratingEstimate, int potentialEstimate, int age, int squadMinRating, int squadMaxRating, int startingMinRating, int startingMaxRating)
    {
        int ratingDesc = 0;
        int potentialDesc = 0;
        string reportString = string.Empty;

        if (squadStatus == 2 || age <= 26)
        {
            if (potentialEstimate >= startingMinRating)
            {
                potentialDesc = Scout.GetPlayerRatingRelativeStrength(potentialEstimate, startingMinRating, startingMaxRating);
            }
        }

        // Status 0 measures the rating against the starting range and status 1 against the squad
        // range; other statuses get no rating level.
        if (squadStatus == 0 || squadStatus == 1)
        {
            if (squadStatus == 0)
            {
                ratingDesc = Scout.GetPlayerRatingRelativeStrength(ratingEstimate, startingMinRating, startingMaxRating);
            }
            else if (squadStatus == 1)
            {
                ratingDesc = Scout.GetPlayerRatingRelativeStrength(ratingEstimate, squadMinRating, squadMaxRating);
            }

            // For status 0, the potential is dropped when its level is not above the rating level.
            // In the description methods 1 is the strongest level, so a lower number ranks higher.
            if (squadStatus == 0 && ratingDesc <= potentialDesc)
            {
                potentialDesc = 0;
            }
        }

        // Puts the rating level in the low 8 bits and the potential level in the next 8, each
        // masked to one byte first, e.g. 3 and 2 give 3 | 512 = 515.
        int descriptionValue = (ratingDesc & 0xFF) | ((potentialDesc & 0xFF) << 8);
        int[] descriptions = Scouting.DecodeRatingAndPotentialDescriptions(descriptionValue);
        ratingDesc = descriptions[0];
        potentialDesc = descriptions[1];

        // The rating sentence ends with '. ' only when it is present; when neither level is
        // positive, the result is empty.
        reportString = ratingDesc > 0 ? GetPlayerRatingEstimateDescription(squadStatus, ratingDesc) + ". " : string.Empty;
        reportString += potentialDesc > 0 ? GetPlayerPotentialEstimateDescription(potentialDesc) : string.Empty;

        return reportString;
    }

    /// <summary>
    /// Maps rating levels 1 to 5, from world-class to decent, to translated text and fills {Team}
    /// with the squad-status label. Zero, a negative value or anything above 5 gives an empty
    /// string.
    /// </summary>
    public static string GetPlayerRatingEstimateDescription(int squadStatus, int ratingDesc)
	{
		string resultString = string.Empty;

		string squadDesc = Helpers.GetScoutForString(squadStatus);

		if (ratingDesc > 0)
		{
			if (ratingDesc == 1) {
				resultString += Translation.GetText("world-class-ability");
			} else if (ratingDesc == 2) {
				resultString += Translation.GetText("excellent-ability");
			} else if (ratingDesc == 3) {
				resultString += Translation.GetText("very-good-ability");
			} else if (ratingDesc == 4) {
				resultString += Translation.GetText("good-ability");
			} else if (ratingDesc == 5) {
				resultString += Translation.GetText("decent-ability");
			}

			resultString = resultString.Replace("{Team}", squadDesc);
		}

		return resultString;
	}

	/// <summary>
	/// Maps potential levels 1 to 5, from world-class to decent, to translated text; any other
	/// value gives an empty string.
	/// </summary>
	public static string GetPlayerPotentialEstimateDescription(int potentialDesc)
	{
		string resultString = string.Empty;

		if (potentialDesc > 0)
		{
			if (potentialDesc == 1) {
				resultString += Translation.GetText("world-class-potential");
			} else if (potentialDesc == 2) {
				resultString += Translation.GetText("excellent-potential");
			} else if (potentialDesc == 3) {
				resultString += Translation.GetText("very-good-potential");
			} else if (potentialDesc == 4) {
				resultString += Translation.GetText("good-potential");
			} else if (potentialDesc == 5) {
				resultString += Translation.GetText("decent-potential");
			}
		}

		return resultString;
	}
	
#endregion

#region Common

    /// <summary>
    /// Label for an assignment type; any value not named here falls back to the player label.
    /// </summary>
    public static string GetReportTypeText(ScoutAssignmentTypes type)
    {
        switch (type)
        {
            case ScoutAssignmentTypes.Player:
                return Translation.GetText("Squad-Player");
            case ScoutAssignmentTypes.Club:
                return Translation.GetText("club");
            case ScoutAssignmentTypes.Country:
                return Translation.GetText("country");
            default:
                return Translation.GetText("Squad-Player");
        }
    }

#endregion

#region Helpers

    /// <summary>
    /// Shows a toast for three error kinds; any other value shows nothing.
    /// </summary>
    public void DisplayError(ScoutAssignmentError error)
    {
        switch (error)
        {
            case ScoutAssignmentError.InvalidPlayer:
                Helpers.ShowToast(Translation.GetText("scout-player-invalid"));
                break;
            case ScoutAssignmentError.PlayerCountryLocked:
                Helpers.ShowToast(Translation.GetText("not-unlocked-item").Replace("{Item}", Translation.GetText("country")));
                break;
            case ScoutAssignmentError.ScoutUnavailable:
                Helpers.ShowToast(Translation.GetText("no-available-scouts"));
                break;
        }
    }

    /// <summary>
    /// Switches between the assignment view and the tech tree. forceScreen 0 flips each panel's
    /// active state, 1 shows only the tree and 2 shows only the assignments. Any other nonzero
    /// value hides both.
    /// </summary>
    public void switchScreens(int forceScreen = 0)
    {
        GameObject gameCanvas = UI.GetInstance().gameCanvas;

        GameObject screenObject = gameCanvas.transform.Find("scoutScreen").gameObject;

        GameObject scoutAssignments = screenObject.transform.Find("ScoutAssignments").gameObject;
        GameObject scoutTree = screenObject.transform.Find("TrainingTreeContainer").gameObject;

        if (forceScreen != 0)
        {
            scoutAssignments.SetActive(forceScreen == 2);
            scoutTree.SetActive(forceScreen == 1);
        }
        else
        {
            // Each panel flips on its own, so they stay opposite only if exactly one was active
            // before.
            scoutAssignments.SetActive(!scoutAssignments.activeSelf);
            scoutTree.SetActive(!scoutTree.activeSelf);
        }

        // The toggle's image is shown only while the assignments are visible.
        screenObject.transform.Find("toggleBtn/Image").gameObject.SetActive(scoutAssignments.activeSelf);

        screenObject.transform.Find("toggleBtn").GetComponentInChildren<Text>().text = scoutAssignments.activeSelf ? Translation.GetText("assign-points") : Translation.GetText("scout-assign");

        // Data is refreshed each time the assignments become visible, including through a forced
        // switch.
        if (scoutAssignments.activeSelf)
        {
            ScoutScreenRefresh();
        }
    }

    /// <summary>
    /// Returns link text for a scout report id, or the literal UNKNOWN when no report with that id
    /// exists.
    /// </summary>
    public static string GetLink(string ID)
    {
        string link = "UNKNOWN";

        // Is Player Scout Report
        int scoutReportIdx = Scout.FindScoutReportById(ID);
        if (scoutReportIdx != -1)
        {
            link = Helpers.GetLinkText(Translation.GetText("scout-report"), Helpers.LinkTextType.ScoutReport, ID);
        }

        return link;
    }

#endregion

    /// <summary>
    /// Identifies the two report tabs for SwitchScoutReportTab: Country pairs with the
    /// CurrentContainer panel and Player with PastContainer.
    /// </summary>
    public enum ScoutReportTabs
    {
        Country = 0,
        Player = 1
    }
}}
