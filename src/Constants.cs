/*
 * Gathers the game's shared settings and codes in one static class: switches, year, fixture hours,
 * level tables, cup mappings, language names, image URL prefixes, rating thresholds, competition
 * and position codes, and screen ids. Most entries are public static fields that are not readonly,
 * so any code can reassign them and every later read sees the change. The static fields are
 * initialized in source order the first time the class is touched. That includes the tech trees
 * built by Facilities.CreateTechTrees.
 */
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
    public class Constants
    {
        /// <summary>
        /// Static but neither const nor readonly, so these switches can be flipped at run time.
        /// </summary>
        public static bool CYBERIO = true;
        public static bool CYBERIO_BETA_MODE = false;
        public static bool INTERNATIONAL_BETA_MODE = false;
        public static bool INTERNATIONAL_ENABLED = false;
        public static bool LIVE_SCORES_ENABLED = false;

        /// <summary>
        /// Mutable shared state rather than constants; both start false, the bool default.
        /// </summary>
        public static bool isGameLoading;
        public static bool runOnce;

        /// <summary>
        /// Const, so its value is compiled into every place that uses it.
        /// </summary>
        public const int CONST_GAME_START_YEAR = 2018;
        public static int CONST_MAX_NUM_COUNTRIES_SELECTABLE = 4;
        /// <summary>
        /// Eleven hours, 12 to 22 inclusive; the array itself can be written by anyone holding the
        /// reference.
        /// </summary>
        public static byte[] CONST_FIXTURE_HOURS = { 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 };

        // Points needed to leave each manager level (20 levels, 100 more each), and the reward of reaching each
        // level, indexed by the new level (one entry more than the points).
        public static int[] CONST_MANAGER_LEVEL_POINTS = Enumerable.Range(1, 20).Select(level => level * 100).ToArray();
        /// <summary>
        /// Range(0, 21) gives levels 0 to 20, so index 0 rewards 0 club points and index 20 rewards
        /// 200; the points array above holds 100, 200, up to 2000.
        /// </summary>
        public static ManagerLevelReward[] CONST_MANAGER_LEVEL_REWARDS = Enumerable.Range(0, 21).Select(level => new ManagerLevelReward { ClubPoints = level * 10 }).ToArray();
        /// <summary>
        /// Runs during static initialization; an exception here would make every Constants member
        /// fail with TypeInitializationException.
        /// </summary>
        public static FacilityTree[] CONST_FACILITY_TECH_TREES = Facilities.CreateTechTrees();
        // Cup ids of the name pack (section 3): the country code and index into Game.g_CupData (0 the
        // cup, 2 the shield), or the continental competition id.
        public static Dictionary<byte, CupTypeData> CUP_DATA_ID_MAP = new Dictionary<byte, CupTypeData>()
        {
            { 1, new CupTypeData { id = "ENG", rating = 0, typeId = CupTypeID.DomesticCup } },
            { 2, new CupTypeData { id = "ENG", rating = 2, typeId = CupTypeID.DomesticCup } },
            { 3, new CupTypeData { id = "ESP", rating = 0, typeId = CupTypeID.DomesticCup } },
            { 4, new CupTypeData { id = "ESP", rating = 2, typeId = CupTypeID.DomesticCup } },
            { 5, new CupTypeData { id = "GER", rating = 0, typeId = CupTypeID.DomesticCup } },
            { 6, new CupTypeData { id = "GER", rating = 2, typeId = CupTypeID.DomesticCup } },
            { 100, new CupTypeData { id = "0", rating = 0, typeId = CupTypeID.ContinentalCup } }
        };
        // Country codes of the data file whose leagues can be played
        public static List<string> g_countrydata_playable_list = new List<string> { "ENG", "ESP", "GER" };
        public static List<string> CONST_ERRORS_TO_IGNORE = new List<string>();

        public static Dictionary<string, string> AVAILABLE_LANGUAGES = new Dictionary<string, string>()
        {
            { "en_EN", "English" },
            { "es_ES", "Español" },
            { "fr_FR", "Français" },
            { "de_DE", "Deutsch" },
            { "it_IT", "Italiano" },
            { "ja_JP", "日本語" },
            { "ko_KR", "한국어" },
            { "nl_NL", "Nederlands" },
            { "pt_PT", "Português" },
            { "ru_RU", "Русский" },
            { "th_TH", "ไทย" },
            { "tr_TR", "Türkçe" },
            { "zh_CN", "简体中文" },
            { "zh_TW", "繁體中文" }
        };

        // Images come from the game's server (GAME_SERVER_URL).
        public static string CONST_STRING_SOCCERWIKI_PREFIX { get { return AjaxRequest.GAME_SERVER_URL + "images/player/"; } }
        /// <summary>
        /// Each prefix is recomputed on every read, so a change to AjaxRequest.GAME_SERVER_URL
        /// shows up in the next URL built.
        /// </summary>
        public static string CONST_CLUB_IMAGE_PREFIX { get { return AjaxRequest.GAME_SERVER_URL + "images/logos/clubs/"; } }
        public static string CONST_LEAGUE_IMAGE_PREFIX { get { return AjaxRequest.GAME_SERVER_URL + "images/logos/leagues/"; } }
        public static string CONST_CUP_IMAGE_PREFIX { get { return AjaxRequest.GAME_SERVER_URL + "images/logos/cups/"; } }

        /// <summary>
        /// Index n gives the nth letter, 0 for A up to 25 for Z; there are only 26 letters.
        /// </summary>
        public const string CONST_GROUPLETTER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        // Club squad ratings (average of the best eleven), on the bands of Transfers.getPlayerRatingBanding
        public const int RATING_WORLD_CLASS = 90;
        /// <summary>
        /// Thresholds fall from 90 to 85, 80 and 70; a rating of 82, for example, lies between
        /// CLASS and ELITE.
        /// </summary>
        public const int RATING_ELITE = 85;
        public const int RATING_CLASS = 80;
        public const int RATING_CAPABLE = 70;

        // Competition types, as Fixture.competitiontype holds them
        public const int CONST_USING_MANAGED_CLUB = -1;
        /// <summary>
        /// The competition types run from 2 to 8; the managed-club value -1 above lies outside that
        /// range.
        /// </summary>
        public const int CONST_LTYPE_LEAGUE = 2;
        public const int CONST_LTYPE_CUP = 3;
        public const int CONST_LTYPE_CONTINENTAL = 4;
        public const int CONST_LTYPE_FRIENDLY = 5;
        public const int CONST_LTYPE_WORLD_CUP = 6;
        public const int CONST_LTYPE_PROMOTION_PLAYOFF_SEMI = 7;
        public const int CONST_LTYPE_RELEGATION_PLAYOFF_SEMI = 8;

        /// <summary>
        /// EITHER is a third code, not a bitwise combination of LEFT and RIGHT.
        /// </summary>
        public const int CONST_PLAYER_FOOT_RIGHT = 0;
        public const int CONST_PLAYER_FOOT_LEFT = 1;
        public const int CONST_PLAYER_FOOT_EITHER = 2;

        public const int CONST_SCOUTING_FOR_STARTING = 0;
        public const int CONST_SCOUTING_FOR_BACKUP = 1;
        public const int CONST_SCOUTING_FOR_YOUTH = 2;

        // Position bits: one bit a position, 16 in all
        public const int CONST_POSITION_MASK_GK = 1;
        /// <summary>
        /// Each bit is a power of two: GK is bit 0 (1), R_DEF is bit 1 (2), and so on up to C_FWD
        /// at bit 15 (32768). Several positions combine with OR, as the masks below do.
        /// </summary>
        public const int CONST_POSITION_BIT_R_DEF = 2;
        public const int CONST_POSITION_BIT_L_DEF = 4;
        public const int CONST_POSITION_BIT_C_DEF = 8;
        public const int CONST_POSITION_BIT_R_DMID = 16;
        public const int CONST_POSITION_BIT_L_DMID = 32;
        public const int CONST_POSITION_BIT_C_DMID = 64;
        public const int CONST_POSITION_BIT_R_MID = 128;
        public const int CONST_POSITION_BIT_L_MID = 256;
        public const int CONST_POSITION_BIT_C_MID = 512;
        public const int CONST_POSITION_BIT_R_AMID = 1024;
        public const int CONST_POSITION_BIT_L_AMID = 2048;
        public const int CONST_POSITION_BIT_C_AMID = 4096;
        public const int CONST_POSITION_BIT_R_FWD = 8192;
        public const int CONST_POSITION_BIT_L_FWD = 16384;
        public const int CONST_POSITION_BIT_C_FWD = 32768;

        /// <summary>
        /// DEF 126 holds bits 1 to 6 (2+4+8+16+32+64), and MID 8176 holds bits 4 to 12. The three
        /// DMID bits (16, 32, 64) therefore belong to both, and a DMID position tests true against
        /// DEF and MID alike. FWD 57344 is bits 13 to 15. GK (1) is in none of the three.
        /// </summary>
        public const int CONST_POSITION_MASK_DEF = 126;
        public const int CONST_POSITION_MASK_MID = 8176;
        public const int CONST_POSITION_MASK_FWD = 57344;
        /// <summary>
        /// An alias of the DEF mask, so it also includes the DMID bits.
        /// </summary>
        public const int DefensivePosMask = CONST_POSITION_MASK_DEF;
        /// <summary>
        /// Ordered defence, midfield, forward; the defence and midfield entries overlap on the DMID
        /// bits, and the array can be modified.
        /// </summary>
        public static int[] outfieldPos = { CONST_POSITION_MASK_DEF, CONST_POSITION_MASK_MID, CONST_POSITION_MASK_FWD };

        /// <summary>
        /// Plain indexes 0 to 3, not bit flags; BASIC_DEF (1) has the same value as MASK_GK, so
        /// these must not be tested against the masks.
        /// </summary>
        public const int CONST_POSITION_BASIC_GK = 0;
        public const int CONST_POSITION_BASIC_DEF = 1;
        public const int CONST_POSITION_BASIC_MID = 2;
        public const int CONST_POSITION_BASIC_FWD = 3;

        /// <summary>
        /// Sequential codes 0 to 20 (21 in all); they are indexes, not bits.
        /// </summary>
        public const int CONST_POSITION_DESCRIPTION_GOALKEEPER = 0;
        public const int CONST_POSITION_DESCRIPTION_MODERN_GOALKEEPER = 1;
        public const int CONST_POSITION_DESCRIPTION_STOPPEAR = 2;
        public const int CONST_POSITION_DESCRIPTION_GENERALDEF = 3;
        public const int CONST_POSITION_DESCRIPTION_BPLAYINGDEF = 4;
        public const int CONST_POSITION_DESCRIPTION_FULLBACK = 5;
        public const int CONST_POSITION_DESCRIPTION_WINGBACK = 6;
        public const int CONST_POSITION_DESCRIPTION_BWIN_MID = 7;
        public const int CONST_POSITION_DESCRIPTION_DLP_MID = 8;
        public const int CONST_POSITION_DESCRIPTION_BTOB_MID = 9;
        public const int CONST_POSITION_DESCRIPTION_GENERAL_MID = 10;
        public const int CONST_POSITION_DESCRIPTION_PLAYMAKER = 11;
        public const int CONST_POSITION_DESCRIPTION_WIDEMID = 12;
        public const int CONST_POSITION_DESCRIPTION_WINGER = 13;
        public const int CONST_POSITION_DESCRIPTION_ADVANCEDPLAYMAKER = 14;
        public const int CONST_POSITION_DESCRIPTION_SUPPORTSTRIKER = 15;
        public const int CONST_POSITION_DESCRIPTION_TARGETMAN = 16;
        public const int CONST_POSITION_DESCRIPTION_FINISHER = 17;
        public const int CONST_POSITION_DESCRIPTION_WIDEFWD = 18;
        public const int CONST_POSITION_DESCRIPTION_DEEPLYINGFWD = 19;
        public const int CONST_POSITION_DESCRIPTION_GENERALFWD = 20;

        /// <summary>
        /// Builds a new 16-entry array on every call: GK first, then each line in the order right,
        /// left, centre. Callers can change the array without affecting later calls.
        /// </summary>
        public static int[] GetAllPlayerPositions()
        {
            return new int[] {
                CONST_POSITION_MASK_GK,
                CONST_POSITION_BIT_R_DEF, CONST_POSITION_BIT_L_DEF, CONST_POSITION_BIT_C_DEF,
                CONST_POSITION_BIT_R_DMID, CONST_POSITION_BIT_L_DMID, CONST_POSITION_BIT_C_DMID,
                CONST_POSITION_BIT_R_MID, CONST_POSITION_BIT_L_MID, CONST_POSITION_BIT_C_MID,
                CONST_POSITION_BIT_R_AMID, CONST_POSITION_BIT_L_AMID, CONST_POSITION_BIT_C_AMID,
                CONST_POSITION_BIT_R_FWD, CONST_POSITION_BIT_L_FWD, CONST_POSITION_BIT_C_FWD };
        }

        public enum MatchOutcome { Won, Drawn, Lost }

        public enum OverlayElement { SIDE_BAR, TOP_BAR, BOTTOM_BAR, MODAL_CONTROLLER }

        public enum PlayerMainRole { GoalKeeper, Defensive, Attack, Both }

        /// <summary>
        /// Has no named members, so a value comes only from a cast; its default is 0.
        /// </summary>
        public enum PlayerPosition { }

        public enum ScreenBottomBars { UNMANAGED_CLUB_BOTTOM_BAR }

        // Screens that PrefabController registers in UI.screens itself
        public enum ScreenIDs
        {
            /// <summary>
            /// These ids are explicit. ScreenIDs, Screens and Screen share one id space, and 0 and
            /// 31 appear only here.
            /// </summary>
            SplashLoadingScreen = 0,
            DebugTools = 31
        }

        // Screen ids, as UI.ChangeScreen takes them
        public enum Screens
        {
            /// <summary>
            /// Explicit, sparse ids. The gaps 2, 3, 7, 10 and 16 are taken by int constants in
            /// Screen, and 0 and 31 by ScreenIDs.
            /// </summary>
            FINANCE_SCREEN = 1,
            OVERVIEW_SCREEN = 4,
            RECIVE_OFFERS_SCREEN = 5,
            SEARCH_SCREEN = 6,
            SHOP_SCREEN = 8,
            SQUAD_SCREEN = 9,
            SCHEDULE_SCREEN = 11,
            LEAGUE_TABLES_SCREEN = 12,
            TRAINING_SCREEN = 13,
            TACTICS_SCREEN = 14,
            MANAGER_SCREEN = 15,
            CLUB_LIST_SCREEN = 17,
            COMPARE_SCREEN = 18,
            CONTINENTAL_COMP_SCREEN = 19,
            SCOUTS_SCREEN = 20,
            CUP_OVERVIEW_SCREEN = 21,
            MATCHDAY = 22,
            MATCH_PREVIEW_SCREEN = 23,
            MEDICAL_SCREEN = 24,
            CLUB_DEVELOPMENT_SCREEN = 25,
            UNMANAGED_OVERVIEW_SCREEN = 26,
            UNMANAGED_PLAYER_SCREEN = 27,
            UNMANAGED_SCHEDULE_SCREEN = 28,
            UNMANAGED_SEARCH_SCREEN = 29,
            UNMANAGED_STADIUM_SCREEN = 30,
            MATCH_REPORT_SCREEN = 35,
            CUP_DRAW_SCREEN = 36,
            UNMANAGED_TRANSFERS_SCREEN = 39,
            CLUB_TRANSFERS_SCREEN = 40,
            YOUTH_ACADEMY_SCREEN = 41,
            STADIUM_SCREEN = 43,
            FACILITY_OVERVIEW_SCREEN = 45,
            TRANSFER_SCREEN = 47,
            USER_SEARCH_SCREEN = 50,
            COMMUNITY_SCREEN = 51
        }

        // The same ids under the names other callers use
        public static class Screen
        {
            /// <summary>
            /// Plain int consts, so they pass straight to int parameters; the ones built from
            /// Screens are cast at compile time.
            /// </summary>
            public const int StartScreen = 2;
            public const int ClubPickerAndStadiumScreen = 3;
            public const int GenericModalScreen = 7;
            public const int ACHIEVEMENTS = 10;
            public const int BackToTopScreen = 16;
            /// <summary>
            /// Several names share one id: MANAGER_OVERVIEW and Club_Overview are both 4, and
            /// MatchInfo and Fixture_And_Results are both 22. ManagedClub_Squad maps to
            /// UNMANAGED_PLAYER_SCREEN (27), so the id, not the name, decides which screen opens.
            /// </summary>
            public const int MANAGER_OVERVIEW = (int)Screens.OVERVIEW_SCREEN;
            public const int Club_Overview = (int)Screens.OVERVIEW_SCREEN;
            public const int SHOP = (int)Screens.SHOP_SCREEN;
            public const int ShopScreen = (int)Screens.SHOP_SCREEN;
            public const int SCHEDULE = (int)Screens.SCHEDULE_SCREEN;
            public const int Tactics = (int)Screens.TACTICS_SCREEN;
            public const int MANAGER = (int)Screens.MANAGER_SCREEN;
            public const int MatchInfo = (int)Screens.MATCHDAY;
            public const int Fixture_And_Results = (int)Screens.MATCHDAY;
            public const int ManagedClub_Squad = (int)Screens.UNMANAGED_PLAYER_SCREEN;
            public const int Club_Fixtures = (int)Screens.UNMANAGED_SCHEDULE_SCREEN;
            public const int StadiumScreen = (int)Screens.UNMANAGED_STADIUM_SCREEN;
            public const int ClubTransfers = (int)Screens.UNMANAGED_TRANSFERS_SCREEN;
            public const int ManagedClub_Opponent = (int)Screens.CUP_DRAW_SCREEN;
        }
    }
}
