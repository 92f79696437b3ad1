/*
 * Screens get their text through GetText, which fills the shared static dictionary on first use
 * and then serves every key from it. Because loading happens only while the dictionary is empty, a
 * change of saved language shows only after LoadTranslationFromFile is called again. The
 * Translate* methods feed object paths and keys through SetLabels to SetText, which looks each
 * object up and writes GetText's result into its Text component; TranslateScreenName does the same
 * for the top bar through the screenNameKeys table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The game's text. Resources/Translation-&lt;language code&gt; holds one "key&lt;TAB&gt;text" line per
    /// key; the English file is read first and the saved language's file, where there is one, over it.
    /// Placeholders stand in the text as {Name}. The Translate* methods label the screens' known
    /// children: a control's label is its child "Text", an object named ...Title is a Text itself.
    /// </summary>
    public class Translation
    {
        public static Dictionary<string, string> translationDictionary = new Dictionary<string, string>();
        public static Dictionary<int, string> chineseBuildStadiumNames = new Dictionary<int, string>();
        public static Dictionary<short, string> chineseBuildLeagueNames = new Dictionary<short, string>();

        /// <summary>
        /// Read first on every load, so its lines stand in for any key that another language's file
        /// leaves out.
        /// </summary>
        const string DEFAULT_LANGUAGE = "en_EN";

        // The top bar's page name of each screen id (UI.ChangeScreen's ids).
        static readonly Dictionary<int, string> screenNameKeys = new Dictionary<int, string>()
        {
            { (int)Constants.Screens.FINANCE_SCREEN, "finances" },
            { (int)Constants.Screens.OVERVIEW_SCREEN, "overview" },
            { (int)Constants.Screens.RECIVE_OFFERS_SCREEN, "world-search" },
            { (int)Constants.Screens.SEARCH_SCREEN, "player-search" },
            { (int)Constants.Screens.SHOP_SCREEN, "shop" },
            { (int)Constants.Screens.SQUAD_SCREEN, "squad" },
            { Constants.Screen.ACHIEVEMENTS, "achievements" },
            { (int)Constants.Screens.SCHEDULE_SCREEN, "schedule" },
            { (int)Constants.Screens.LEAGUE_TABLES_SCREEN, "league-table-title" },
            { (int)Constants.Screens.TRAINING_SCREEN, "training" },
            { (int)Constants.Screens.TACTICS_SCREEN, "tactics" },
            { (int)Constants.Screens.MANAGER_SCREEN, "manager" },
            { (int)Constants.Screens.CLUB_LIST_SCREEN, "club-list" },
            { (int)Constants.Screens.COMPARE_SCREEN, "compare-player" },
            { (int)Constants.Screens.CONTINENTAL_COMP_SCREEN, "continental" },
            { (int)Constants.Screens.SCOUTS_SCREEN, "scouting" },
            { (int)Constants.Screens.CUP_OVERVIEW_SCREEN, "cup" },
            { (int)Constants.Screens.MATCHDAY, "matchday" },
            { (int)Constants.Screens.MATCH_PREVIEW_SCREEN, "match-preview" },
            { (int)Constants.Screens.MEDICAL_SCREEN, "medical" },
            { (int)Constants.Screens.CLUB_DEVELOPMENT_SCREEN, "club-development" },
            { (int)Constants.Screens.UNMANAGED_OVERVIEW_SCREEN, "overview" },
            { (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN, "squad" },
            { (int)Constants.Screens.UNMANAGED_SCHEDULE_SCREEN, "schedule" },
            { (int)Constants.Screens.UNMANAGED_SEARCH_SCREEN, "search" },
            { (int)Constants.Screens.UNMANAGED_STADIUM_SCREEN, "stadium" },
            { (int)Constants.Screens.MATCH_REPORT_SCREEN, "MatchReport" },
            { (int)Constants.Screens.CUP_DRAW_SCREEN, "cup-draw" },
            { (int)Constants.Screens.UNMANAGED_TRANSFERS_SCREEN, "club-transfers" },
            { (int)Constants.Screens.CLUB_TRANSFERS_SCREEN, "club-transfers" },
            { (int)Constants.Screens.YOUTH_ACADEMY_SCREEN, "youth" },
            { (int)Constants.Screens.STADIUM_SCREEN, "stadium" },
            { (int)Constants.Screens.FACILITY_OVERVIEW_SCREEN, "facilities" },
            { (int)Constants.Screens.TRANSFER_SCREEN, "transfers" },
            { (int)Constants.Screens.USER_SEARCH_SCREEN, "search-Clubs" },
            { (int)Constants.Screens.COMMUNITY_SCREEN, "community-page-heading" }
        };

        public static void LoadTranslationFromFile()
        {
            // Cleared first so keys of an earlier language do not linger; English then sets its
            // keys, and the saved language's file overwrites only the keys it has.
            translationDictionary.Clear();
            ReadFile(DEFAULT_LANGUAGE);
            string language = GetSavedLanguage();
            // The default language is not read twice.
            if (language != DEFAULT_LANGUAGE)
                ReadFile(language);
        }

        static void ReadFile(string language)
        {
            TextAsset file = Resources.Load<TextAsset>("Translation-" + language);
            // A missing file is skipped silently and the dictionary keeps what it has, so a
            // missing language file leaves the English text.
            if (file == null)
                return;
            // Splitting on newline and trimming the carriage return reads files with either line
            // ending: "continue", a tab, "Go on" and a carriage return stores "Go on" under
            // "continue".
            foreach (string line in file.text.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                // Lines with no tab, or with the tab first (an empty key), are skipped; only the
                // first tab splits, later tabs stay in the text, and a repeated key keeps its last
                // text.
                if (tab > 0)
                    translationDictionary[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
            }
        }

        /// <summary>
        /// The language code chosen in the language modal (a key of Constants.AVAILABLE_LANGUAGES).
        /// </summary>
        public static string GetSavedLanguage()
        {
            // With no saved choice the default language is returned.
            return PlayerPrefs.GetString("PrefLang", DEFAULT_LANGUAGE);
        }

        /// <summary>
        /// The text of a key; a key with no text comes back as it is.
        /// </summary>
        public static string GetText(string key)
        {
            // Loads lazily on first use; if no file yields a line, the dictionary stays empty and
            // every call tries the load again.
            if (translationDictionary.Count == 0)
                LoadTranslationFromFile();
            string text;
            // A missing key returns itself, so GetText("cup-draw") shows "cup-draw" on screen when
            // no file defines it.
            return translationDictionary.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// Replaces each placeholder {Name} of the text with the value given for Name, in dictionary order.
        /// </summary>
        public static string TemplateReplace(string text, Dictionary<string, string> values)
        {
            // Replacement is ordinal and runs pair by pair, so a value containing another
            // placeholder may be replaced by a later pair; a placeholder with no value stays as
            // written. "{Club} won" with Club = "Rovers" gives "Rovers won".
            foreach (KeyValuePair<string, string> value in values)
                text = text.Replace("{" + value.Key + "}", value.Value);
            return text;
        }

        /// <summary>
        /// Sets the page name to the screen's name; false when the screen id has no name.
        /// </summary>
        public static bool TranslateScreenName(GameObject pageName, int screenID)
        {
            string key;
            // Screen ids with no entry leave the page name untouched.
            if (!screenNameKeys.TryGetValue(screenID, out key))
                return false;
            pageName.GetComponent<Text>().text = GetText(key);
            return true;
        }

        static void SetText(GameObject screen, string path, string key)
        {
            // Find returns null for a wrong path and the chained call throws, so one bad path ends
            // the calling Translate* method at that point.
            screen.transform.Find(path).GetComponent<Text>().text = GetText(key);
        }

        // The labels of the controls under prefix, given as pairs: control path, key.
        static void SetLabels(GameObject screen, string prefix, params string[] controlsAndKeys)
        {
            // Paths and keys must come in pairs: prefix "Menu/Panel/" with "Club", "club" sets
            // Menu/Panel/Club/Text; an odd count throws IndexOutOfRangeException at the last item.
            for (int i = 0; i < controlsAndKeys.Length; i += 2)
                SetText(screen, prefix + controlsAndKeys[i] + "/Text", controlsAndKeys[i + 1]);
        }

        /// <summary>
        /// The start screen's buttons (UI.DrawStartScreen).
        /// </summary>
        public static void TranslateSplashScreen(GameObject screen)
        {
            SetText(screen, "ClubGameBtn/Text", "club-career");
            SetLabels(screen, "ClubCareerBackGround/Grid/", "NewGameBtn", "new-game", "LoadGameBtn", "Load-Game");
            SetText(screen, "ContinuePanel/ContinueGameButton/Text", "continue");
            SetLabels(screen, "BottomPanel/OptionsPanel/", "SettingsBtn", "settings", "ShareBtn", "share");
        }

        public static void TranslateSplashLoadingScreen(GameObject screen)
        {
            SetText(screen, "LoadingPanel/Text", "loading");
        }

        public static void TranslateTopBar(GameObject topBar)
        {
            // The empty prefix means both buttons are direct children of the top bar.
            SetLabels(topBar, "", "ContinueBtn", "continue", "UpgradeBtn", "upgrade");
        }

        public static void TranslateSideBar(GameObject sideBar)
        {
            SetLabels(sideBar, "Menu/Panel/", "Club", "club", "Tactics", "tactics", "Facilities", "facilities", "Competitions", "competitions",
                "Transfers", "transfers", "Shop", "shop", "Search", "search", "Newsfeed", "news-feed-title");
            SetText(sideBar, "Menu/Settings/Text", "settings");
            SetLabels(sideBar, "ClubTabs/", "SquadTab", "squad", "ScheduleTab", "schedule", "FinanceTab", "finances",
                "ClubTransfersTab", "club-transfers", "ManagerTab", "manager");
            SetLabels(sideBar, "FacilitiesTabs/", "Overview", "overview", "Training", "training", "Scouting", "scouting", "Youth", "youth",
                "Stadium", "stadium");
            // Each tab group has its own prefix, so the same child name takes different keys:
            // Overview is overview under FacilitiesTabs and shop under ShopTabs.
            SetLabels(sideBar, "ShopTabs/", "Overview", "shop", "Bundles", "bundles", "Cash", "cash", "Points", "club-points",
                "Credits", "upgrades-sm-credits", "Spotlight", "spotlight");
            SetLabels(sideBar, "SearchTabs/", "SearchPlayer", "player-search", "SearchWorld", "world-search");
            SetLabels(sideBar, "TransfersTabs/", "AllTransfers", "all-transfers", "TransferList", "transfer-listed", "LoanList", "loan-listed",
                "ShortList", "shortlist");
            SetLabels(sideBar, "OppClubTabs/", "SquadTab", "squad", "ScheduleTab", "schedule", "ClubTransfersTab", "club-transfers",
                "StadiumTab", "stadium", "TakeoverTab", "club-takeover");
        }

        /// <summary>
        /// The club picker's titles; the country, league and club panels get their names from
        /// ClubPickerScreen.
        /// </summary>
        public static void TranslateClubPicker(GameObject screen)
        {
            SetText(screen, "ClubPickerPanel/CountryTitle", "country");
            SetText(screen, "ClubPickerPanel/LeagueTitle", "league");
            SetText(screen, "ClubPickerPanel/ClubTitle", "club");
            SetLabels(screen, "ClubPickerPanel/", "SearchBtn", "search", "TakeControlBtn", "take-control");
        }

        public static void TranslateClubTransfersScreen(GameObject screen)
        {
            SetLabels(screen, "ClubTransferButtons/", "TransfersIn", "transfers-in", "TransfersOut", "transfers-out", "LoansIn", "loans-in",
                "LoansOut", "loans-out");
            // Each of the four lists shows the None text in its NoPlayerInfo panel; the path
            // assumes the same layout inside every container.
            foreach (string container in new string[] { "TransfersInContainer", "TransfersOutContainer", "LoansInContainer", "LoansOutContainer" })
                SetText(screen, container + "/ScrollView/TransferPanel/NoPlayerInfo/Text", "None");
        }

        public static void TranslateFinancesScreen(GameObject screen)
        {
            SetLabels(screen, "ButtonContainer/", "FinanceButton", "summary", "IncomeButton", "income", "OutgoingsButton", "outgoings");

            SetLabels(screen, "FinancePanel/SummaryPanel/", "StartingBalance", "starting-balance", "Income", "average-weekly-income",
                "Outgoings", "average-weekly-outgoings");
            SetText(screen, "FinancePanel/SummaryPanel/Balance/CurrentTitle", "current-balance");
            SetLabels(screen, "FinancePanel/SummaryPanel/", "WeeklyBalance", "weekly-balance", "BuyNowButton", "buy-now");

            // Row i is slot i of FinanceScreen.getIncomeBreakdown and getOutgoingBreakdown.
            string[] income = { "season-tickets", "gate-receipts", "tv-revenue", "sponsorship", "merchandise", "transfers-in", "cash-injection", "prize-money", "other" };
            string[] outgoings = { "player-wages", "staff-wages", "ground-maintenance", "training-ground", "youth-academy", "transfers-out", "administration", "overheads", "other" };
            // Both arrays hold nine keys and share one loop bound, so they must stay the same
            // length; rows Row0 to Row8 of each panel are labelled.
            for (int i = 0; i < income.Length; i++)
            {
                SetText(screen, "FinancePanel/Income/Row" + i + "/Text", income[i]);
                SetText(screen, "FinancePanel/Outgoings/Row" + i + "/Text", outgoings[i]);
            }
            // Both totals use the same key.
            SetText(screen, "FinancePanel/Income/Total/Text", "total");
            SetText(screen, "FinancePanel/Outgoings/Total/Text", "total");
        }

        public static void TranslateScoutScreen(GameObject screen)
        {
            // Only the assign button of HelperRow is labelled here.
            SetText(screen, "ScoutAssignments/Scouts/ScoutList/HelperRow/AssignBtn/Text", "assign");
        }

        public static void TranslateTacticsScreen(GameObject screen)
        {
            SetLabels(screen, "", "AutoPickButton", "auto-pick", "ResetPlayerInstructionsButton", "reset");

            // Section headings are each section's own Text child, while each instruction's label
            // sits one level deeper, as in TeamInstructions/GeneralInstructions/Width/Text.
            const string team = "RightPanel/Instructions/TeamInstructions/";
            SetText(screen, team + "GeneralInstructions/Text", "general");
            SetLabels(screen, team + "GeneralInstructions/", "Width", "width", "Mentality", "mentality", "Tempo", "tempo", "Creativity", "creativity");
            SetText(screen, team + "AttackingInstructions/Text", "attacking");
            SetLabels(screen, team + "AttackingInstructions/", "PassingStyle", "passing-style", "Style", "style", "Forwards", "forwards",
                "Midfielders", "midfielders", "Wingers", "wingers");
            SetText(screen, team + "DefenceInstructions/Text", "defending");
            SetLabels(screen, team + "DefenceInstructions/", "Pressing", "pressing", "Tackling", "tackling", "BackLine", "back-line");
        }
    }
}
