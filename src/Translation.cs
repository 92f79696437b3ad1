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
            translationDictionary.Clear();
            ReadFile(DEFAULT_LANGUAGE);
            string language = GetSavedLanguage();
            if (language != DEFAULT_LANGUAGE)
                ReadFile(language);
        }

        static void ReadFile(string language)
        {
            TextAsset file = Resources.Load<TextAsset>("Translation-" + language);
            if (file == null)
                return;
            foreach (string line in file.text.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    translationDictionary[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
            }
        }

        /// <summary>
        /// The language code chosen in the language modal (a key of Constants.AVAILABLE_LANGUAGES).
        /// </summary>
        public static string GetSavedLanguage()
        {
            return PlayerPrefs.GetString("PrefLang", DEFAULT_LANGUAGE);
        }

        /// <summary>
        /// The text of a key; a key with no text comes back as it is.
        /// </summary>
        public static string GetText(string key)
        {
            if (translationDictionary.Count == 0)
                LoadTranslationFromFile();
            string text;
            return translationDictionary.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// Replaces each placeholder {Name} of the text with the value given for Name, in dictionary order.
        /// </summary>
        public static string TemplateReplace(string text, Dictionary<string, string> values)
        {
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
            if (!screenNameKeys.TryGetValue(screenID, out key))
                return false;
            pageName.GetComponent<Text>().text = GetText(key);
            return true;
        }

        static void SetText(GameObject screen, string path, string key)
        {
            screen.transform.Find(path).GetComponent<Text>().text = GetText(key);
        }

        /// <summary>
        /// The start screen's buttons (UI.DrawStartScreen).
        /// </summary>
        public static void TranslateSplashScreen(GameObject screen)
        {
            SetText(screen, "ClubGameBtn/Text", "club-career");
            SetText(screen, "ClubCareerBackGround/Grid/NewGameBtn/Text", "new-game");
            SetText(screen, "ClubCareerBackGround/Grid/LoadGameBtn/Text", "Load-Game");
            SetText(screen, "ContinuePanel/ContinueGameButton/Text", "continue");
            SetText(screen, "BottomPanel/OptionsPanel/SettingsBtn/Text", "settings");
            SetText(screen, "BottomPanel/OptionsPanel/ShareBtn/Text", "share");
        }

        public static void TranslateSplashLoadingScreen(GameObject screen)
        {
            SetText(screen, "LoadingPanel/Text", "loading");
        }

        public static void TranslateTopBar(GameObject topBar)
        {
            SetText(topBar, "ContinueBtn/Text", "continue");
            SetText(topBar, "UpgradeBtn/Text", "upgrade");
        }

        public static void TranslateSideBar(GameObject sideBar)
        {
            SetText(sideBar, "Menu/Panel/Club/Text", "club");
            SetText(sideBar, "Menu/Panel/Tactics/Text", "tactics");
            SetText(sideBar, "Menu/Panel/Facilities/Text", "facilities");
            SetText(sideBar, "Menu/Panel/Competitions/Text", "competitions");
            SetText(sideBar, "Menu/Panel/Transfers/Text", "transfers");
            SetText(sideBar, "Menu/Panel/Shop/Text", "shop");
            SetText(sideBar, "Menu/Panel/Search/Text", "search");
            SetText(sideBar, "Menu/Panel/Newsfeed/Text", "news-feed-title");
            SetText(sideBar, "Menu/Settings/Text", "settings");

            SetText(sideBar, "ClubTabs/SquadTab/Text", "squad");
            SetText(sideBar, "ClubTabs/ScheduleTab/Text", "schedule");
            SetText(sideBar, "ClubTabs/FinanceTab/Text", "finances");
            SetText(sideBar, "ClubTabs/ClubTransfersTab/Text", "club-transfers");
            SetText(sideBar, "ClubTabs/ManagerTab/Text", "manager");

            SetText(sideBar, "FacilitiesTabs/Overview/Text", "overview");
            SetText(sideBar, "FacilitiesTabs/Training/Text", "training");
            SetText(sideBar, "FacilitiesTabs/Scouting/Text", "scouting");
            SetText(sideBar, "FacilitiesTabs/Youth/Text", "youth");
            SetText(sideBar, "FacilitiesTabs/Stadium/Text", "stadium");

            SetText(sideBar, "ShopTabs/Overview/Text", "shop");
            SetText(sideBar, "ShopTabs/Bundles/Text", "bundles");
            SetText(sideBar, "ShopTabs/Cash/Text", "cash");
            SetText(sideBar, "ShopTabs/Points/Text", "club-points");
            SetText(sideBar, "ShopTabs/Credits/Text", "upgrades-sm-credits");
            SetText(sideBar, "ShopTabs/Spotlight/Text", "spotlight");

            SetText(sideBar, "SearchTabs/SearchPlayer/Text", "player-search");
            SetText(sideBar, "SearchTabs/SearchWorld/Text", "world-search");

            SetText(sideBar, "TransfersTabs/AllTransfers/Text", "all-transfers");
            SetText(sideBar, "TransfersTabs/TransferList/Text", "transfer-listed");
            SetText(sideBar, "TransfersTabs/LoanList/Text", "loan-listed");
            SetText(sideBar, "TransfersTabs/ShortList/Text", "shortlist");

            SetText(sideBar, "OppClubTabs/SquadTab/Text", "squad");
            SetText(sideBar, "OppClubTabs/ScheduleTab/Text", "schedule");
            SetText(sideBar, "OppClubTabs/ClubTransfersTab/Text", "club-transfers");
            SetText(sideBar, "OppClubTabs/StadiumTab/Text", "stadium");
            SetText(sideBar, "OppClubTabs/TakeoverTab/Text", "club-takeover");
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
            SetText(screen, "ClubPickerPanel/SearchBtn/Text", "search");
            SetText(screen, "ClubPickerPanel/TakeControlBtn/Text", "take-control");
        }

        public static void TranslateClubTransfersScreen(GameObject screen)
        {
            SetText(screen, "ClubTransferButtons/TransfersIn/Text", "transfers-in");
            SetText(screen, "ClubTransferButtons/TransfersOut/Text", "transfers-out");
            SetText(screen, "ClubTransferButtons/LoansIn/Text", "loans-in");
            SetText(screen, "ClubTransferButtons/LoansOut/Text", "loans-out");
            foreach (string container in new string[] { "TransfersInContainer", "TransfersOutContainer", "LoansInContainer", "LoansOutContainer" })
                SetText(screen, container + "/ScrollView/TransferPanel/NoPlayerInfo/Text", "None");
        }

        public static void TranslateFinancesScreen(GameObject screen)
        {
            SetText(screen, "ButtonContainer/FinanceButton/Text", "summary");
            SetText(screen, "ButtonContainer/IncomeButton/Text", "income");
            SetText(screen, "ButtonContainer/OutgoingsButton/Text", "outgoings");

            SetText(screen, "FinancePanel/SummaryPanel/StartingBalance/Text", "starting-balance");
            SetText(screen, "FinancePanel/SummaryPanel/Income/Text", "average-weekly-income");
            SetText(screen, "FinancePanel/SummaryPanel/Outgoings/Text", "average-weekly-outgoings");
            SetText(screen, "FinancePanel/SummaryPanel/Balance/CurrentTitle", "current-balance");
            SetText(screen, "FinancePanel/SummaryPanel/WeeklyBalance/Text", "weekly-balance");
            SetText(screen, "FinancePanel/SummaryPanel/BuyNowButton/Text", "buy-now");

            // Row i is slot i of FinanceScreen.getIncomeBreakdown and getOutgoingBreakdown.
            string[] income = { "season-tickets", "gate-receipts", "tv-revenue", "sponsorship", "merchandise", "transfers-in", "cash-injection", "prize-money", "other" };
            string[] outgoings = { "player-wages", "staff-wages", "ground-maintenance", "training-ground", "youth-academy", "transfers-out", "administration", "overheads", "other" };
            for (int i = 0; i < income.Length; i++)
            {
                SetText(screen, "FinancePanel/Income/Row" + i + "/Text", income[i]);
                SetText(screen, "FinancePanel/Outgoings/Row" + i + "/Text", outgoings[i]);
            }
            SetText(screen, "FinancePanel/Income/Total/Text", "total");
            SetText(screen, "FinancePanel/Outgoings/Total/Text", "total");
        }

        public static void TranslateScoutScreen(GameObject screen)
        {
            SetText(screen, "ScoutAssignments/Scouts/ScoutList/HelperRow/AssignBtn/Text", "assign");
        }

        public static void TranslateTacticsScreen(GameObject screen)
        {
            SetText(screen, "AutoPickButton/Text", "auto-pick");
            SetText(screen, "ResetPlayerInstructionsButton/Text", "reset");

            const string team = "RightPanel/Instructions/TeamInstructions/";
            SetText(screen, team + "GeneralInstructions/Text", "general");
            SetText(screen, team + "GeneralInstructions/Width/Text", "width");
            SetText(screen, team + "GeneralInstructions/Mentality/Text", "mentality");
            SetText(screen, team + "GeneralInstructions/Tempo/Text", "tempo");
            SetText(screen, team + "GeneralInstructions/Creativity/Text", "creativity");
            SetText(screen, team + "AttackingInstructions/Text", "attacking");
            SetText(screen, team + "AttackingInstructions/PassingStyle/Text", "passing-style");
            SetText(screen, team + "AttackingInstructions/Style/Text", "style");
            SetText(screen, team + "AttackingInstructions/Forwards/Text", "forwards");
            SetText(screen, team + "AttackingInstructions/Midfielders/Text", "midfielders");
            SetText(screen, team + "AttackingInstructions/Wingers/Text", "wingers");
            SetText(screen, team + "DefenceInstructions/Text", "defending");
            SetText(screen, team + "DefenceInstructions/Pressing/Text", "pressing");
            SetText(screen, team + "DefenceInstructions/Tackling/Text", "tackling");
            SetText(screen, team + "DefenceInstructions/BackLine/Text", "back-line");
        }
    }
}
