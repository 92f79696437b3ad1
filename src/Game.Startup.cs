/*
 * Startup half of the persistent Game component: Start keeps its object across scene loads, finds
 * the UI and tutorial, and calls GameStart, which on Android first activates the play-games
 * sign-in once and otherwise goes to StartBackendSync. The server's spdata reply is read in
 * StartBackendSyncCallback, which stores the customer's account, the clock offset, news, invites
 * and advert settings and, the first time only, calls InitGame to build the world data and show
 * the start screen. Update then keeps freePackState current every frame from the stored offset.
 * The VIP and credit helpers change the account fields that the bars are drawn from.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        public static Game instance;
        public static bool isDesktop;
        public static bool isInternational;
        public static bool isOutOfMemoryError;
        public static bool saveError;
        public static bool saveImages;
        public static bool forceClubImageUpdate;
        public static bool leagueHealthCheck;
        public static bool SaveNextContinue;
        public static bool ShowOffineText;
        public static string GameName = "Touchline Tycoon";
        public static DebugForceResults debugForceResults;

        public UI ui;
        public Tutorial tutorial;
        public Transfers transferInstance;
        public PushNotifications pushNotifications;
        public Upload upload;
        /// <summary>
        /// One generator for the whole game; checkedManagerSackng draws its sacking roll from it
        /// through instance.Random.
        /// </summary>
        public RNG Random = new RNG();
        public int Seed;
        public bool IsChinaBuild;
        public bool DEBUG_TOOLS_PROCESSING;
        public string lastErrorMessage;
        public string processEndOfSeasonErrorLogMessage;
        public bool showErrorReportBugModal;
        public string googleServerAuthCode;

        // Customer and account
        public string CustomerLang;
        public string CustomerCountryCode;
        public int VIP;
        public int SMCredits;
        public int GiftsWaiting;
        public int NumUnreadSupportMsgs;
        public List<NewsFeedItem> NewsFeedData = new List<NewsFeedItem>();
        public DateTime newsFeedLastViewed;
        public FacebookAcceptedInvites acceptInviteData;
        /// <summary>
        /// Offline stops Update's recalculation until a successful reply sets a real state again.
        /// </summary>
        public PackState freePackState;
        /// <summary>
        /// Server Unix time, in seconds, from which the free pack can be taken again.
        /// </summary>
        public int freePackDate;
        /// <summary>
        /// Unix epoch in UTC; subtracting it from DateTime.UtcNow gives the local clock in whole
        /// Unix seconds, the unit of freePackDate and of the server's st.
        /// </summary>
        public DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Seconds to add to the local Unix time to get the server's time; set from st in
        /// StartBackendSyncCallback.
        /// </summary>
        public int serverTimeDifference;

        // Name packs
        public int CurrentNamePackID;
        public string CurrentNamePackName;
        public int DatabaseNamePackID;
        public string NamePackPlayerImageURL;
        public string NamePackClubImageURL;
        public string NamePackLeagueImageURL;
        public string NamePackCupImageURL;

        // Image caches
        public Dictionary<string, Cache> cachedPlayerImages = new Dictionary<string, Cache>();
        public Dictionary<string, Cache> cachedClubImages = new Dictionary<string, Cache>();
        public Dictionary<string, Cache> cachedCupImages = new Dictionary<string, Cache>();
        public Dictionary<string, Cache> cachedLeagueImages = new Dictionary<string, Cache>();

        // Match adverts
        public int matchAdvertType;
        public float matchAdvertLength;
        public int matchAdsToRequest;
        public int percentageOfMatchesToShowOurAds;
        public string[] selfHostedAdvertURLs;

        // Text colours
        public Color redTextColour;
        public Color orangeTextColour;
        public Color oliveTextColour;
        public Color greenTextColour;

        // Career
        public DateTime StartDate;
        public DateTime CurrentDate;
        public DateTime BalanceSheetTime;
        public List<int> ChosenCountries = new List<int>();
        public short ManagedCountry;
        public ManagedClub[] ManagedClub;
        public ManagerProfile ManagedProfile;
        public JobApplicationManager jobApplicationManager = new JobApplicationManager();
        public int g_currUser;
        public short g_startClubID;
        public int g_clubRating;
        public int g_boardConfidencePercentage;
        public int ManagerLevel;
        public int ManagerPoints;
        public int clubPoints;
        public int ClubPoints { get { return clubPoints; } }
        public int NumGamePlayed;
        public int NumGamesPlayedThisSave;
        public int NumSeasonsPlayed;
        public int NumSeasonsPlayedThisSave;
        public int NumLeaguesWonThisSave;
        public int NumCupsWonThisSave;
        public int NumTimesPromotedThisSave;
        public int NumTimesRelegatedThisSave;

        // Continue and screens
        public int nextScreen;
        public Cup cup;
        public ContinentalComp competition;
        public bool timeLocked;
        public bool ReturningFromMatchday;
        public bool matchReportVisible;
        public bool showLevelUpModalOnContinue;
        public bool showRateAppModalOnContinue;
        public bool showFacebookModalOnContinue;
        public List<int> screenStack = new List<int>();
        public List<object> screenStackOpts = new List<object>();
        public List<ScheduledMessage> g_scheduledMessages = new List<ScheduledMessage>();
        public DateTime g_nextScheduledMessageDate;

        // Static data
        public Dictionary<int, CountryData> g_CountryData = new Dictionary<int, CountryData>();
        public Dictionary<int, LeagueData> g_LeagueData = new Dictionary<int, LeagueData>();
        /// <summary>
        /// Cup data per country code: an array of four CupData slots, any of which may be null.
        /// </summary>
        public Dictionary<string, CupData[]> g_CupData = new Dictionary<string, CupData[]>();
        /// <summary>
        /// Keyed by competition id; an id listed again in the data file replaces the whole entry.
        /// </summary>
        public Dictionary<int, ContinentalComp> g_continentalCompetitions = new Dictionary<int, ContinentalComp>();
        /// <summary>
        /// One entry appended per continental competition record, in data-file order.
        /// </summary>
        public List<ContinentalSeasonLogDictionary> g_continental_seasonlog = new List<ContinentalSeasonLogDictionary>();
        public Dictionary<short, Club> g_ClubData = new Dictionary<short, Club>();
        /// <summary>
        /// Maps a club's name-pack id (field 18 of its data record) to the club key used in
        /// g_ClubData, so name-pack rows can find their club.
        /// </summary>
        public Dictionary<short, short> g_ClubDataIDLookup = new Dictionary<short, short>();
        /// <summary>
        /// Highest club key read from the data file.
        /// </summary>
        public int g_ClubDataLastClubIndex;
        public Dictionary<int, StadiumData> g_StadiumData = new Dictionary<int, StadiumData>();
        /// <summary>
        /// Maps a stadium's name-pack id (field 7) to its stadium key.
        /// </summary>
        public Dictionary<int, int> g_StadiumDataIDLookup = new Dictionary<int, int>();
        public Dictionary<int, ManagerData> g_ManagerData = new Dictionary<int, ManagerData>();
        public Dictionary<int, PlayerData> g_PlayerData = new Dictionary<int, PlayerData>();
        /// <summary>
        /// Maps a player's name-pack id (field 16, when present) to the player key.
        /// </summary>
        public Dictionary<int, int> g_playerDataIDLookup = new Dictionary<int, int>();
        /// <summary>
        /// One above the highest player id in the data file.
        /// </summary>
        public int g_PlayerData_NextPlayerID;
        public Dictionary<int, ManagedRatingList> g_PlayerData_ManagedRating = new Dictionary<int, ManagedRatingList>();
        public PlayerRespawnProfile g_player_respawnprofile = new PlayerRespawnProfile();
        public Dictionary<short, ClubPlayer> g_ClubPlayer = new Dictionary<short, ClubPlayer>();
        /// <summary>
        /// Player id to club; the transfer pass in PopulateStaticData rewrites this one but leaves
        /// g_playerclub_int at the first-listed club.
        /// </summary>
        public Dictionary<int, short> g_playerclub = new Dictionary<int, short>();
        public Dictionary<int, short> g_playerclub_int = new Dictionary<int, short>();

        // World state
        public Season g_season = new Season();
        public Dictionary<int, Association> g_association = new Dictionary<int, Association>();
        public Dictionary<int, AssociationSeasonLogList> g_association_seasonlog = new Dictionary<int, AssociationSeasonLogList>();
        /// <summary>
        /// Keyed by competition name; AddTrophies adds an entry only when the name is new.
        /// </summary>
        public Dictionary<string, Trophy> g_trophies = new Dictionary<string, Trophy>();
        public Dictionary<int, LeagueFinances> g_LeagueFinances = new Dictionary<int, LeagueFinances>();
        public Dictionary<int, DateTime> g_LeagueFinanceSchedule = new Dictionary<int, DateTime>();
        public List<int> g_recentbans = new List<int>();
        public InjuredPlayers g_injuredPlayers = new InjuredPlayers();
        public Dictionary<int, int> g_playersExpectedGames;

        // Matchday
        public int g_matchday_flowpos;
        public Fixture g_matchday_nextfix;
        public SeFixtureInfo g_fixInfo;
        public Team[] g_tm = { new Team(), new Team() };
        public List<ManagedFixture> g_managedFixtures = new List<ManagedFixture>();
        public int g_managedFixturesLength;
        public List<LiveScoresOutput> g_LiveScores = new List<LiveScoresOutput>();
        public List<LiveTableOutput> g_LiveTable = new List<LiveTableOutput>();
        public List<LiveScoresOutput> g_allGames = new List<LiveScoresOutput>();
        public TacticInfo g_tacticinfo;
        public TacticAction g_tacticaction;

        // Transfers
        public Dictionary<int, ListInt> g_clubdata_transferlist = new Dictionary<int, ListInt>();
        public Dictionary<int, TransferProfile> g_clubdata_transferprofile = new Dictionary<int, TransferProfile>();
        public Dictionary<int, DateTime> g_clubdata_lastloandate = new Dictionary<int, DateTime>();
        public Dictionary<int, ListInt> g_clubdata_playerswantingbigclubtransfer = new Dictionary<int, ListInt>();
        public Dictionary<int, ListInt> g_playerdata_clubsinterested = new Dictionary<int, ListInt>();
        public List<Transfer> g_transferhistory = new List<Transfer>();
        public int g_vip_respawnid;

        // Staff and scouting
        public Dictionary<int, Staff> g_staffdata = new Dictionary<int, Staff>();
        public Dictionary<int, ArrayInt> g_staffdata_attributes = new Dictionary<int, ArrayInt>();
        public int g_staffdata_nextstaffid;
        public List<TransferBid> g_stafftransferbids = new List<TransferBid>();
        public List<int> staffcreationqueue = new List<int>();
        public Dictionary<int, Scout> g_Scouts = new Dictionary<int, Scout>();
        public List<ScoutSearch> g_ScoutingSearch = new List<ScoutSearch>();
        public Dictionary<int, bool> g_PlayersScouted = new Dictionary<int, bool>();
        public Dictionary<int, CoachReport> g_coachReports = new Dictionary<int, CoachReport>();
        public int g_ScoutingSearchNextID;

        // Training and youth
        public Dictionary<int, TrainingPlayer> g_TrainingPlayer = new Dictionary<int, TrainingPlayer>();
        public int[] g_TrainingDrillSlots = { -1, -1, -1, -1 };
        public LastTrainingReport g_LastTrainingReport = new LastTrainingReport();
        public List<RequiredYouthPlayer> g_RequiredYouthPlayer = new List<RequiredYouthPlayer>();
        public List<int> g_PromotedYouthPlayers = new List<int>();
        public int g_NewPromotedYouthPlayers;

        // Facilities: level by facility id (Facilities)
        public Dictionary<int, int> g_FacilityLevels = new Dictionary<int, int>();

        // Awards
        public Dictionary<int, ManagerList> g_ManagersOfTheMonth = new Dictionary<int, ManagerList>();
        public Dictionary<int, BestTeamDictionary> g_TeamOfTheMonth = new Dictionary<int, BestTeamDictionary>();
        public Dictionary<int, BestPlayerDictionary> g_playersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();
        public Dictionary<int, BestPlayerDictionary> g_youthPlayersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();

        // Stadium
        public StadiumPiece[] g_StadiumPieces;
        public bool g_StadiumUpgradeInProgress;
        public DateTime g_StadiumPieceConstructionFinish;
        public int g_BuildingSeats;
        public int g_AddedStadiumSeats;

        // Set once the static data is loaded and the start screen drawn; a later spdata reply (after a
        // new game, a save load or "Try again") then only refreshes the customer's data.
        bool gameInitialised;

        // The container comes from a Resources prefab and outlives the scene loads (the match round trip
        // finds Game.instance again); the UI and the tutorial are scene objects, fetched here.
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            // GameObject.Find returns null when no active object is named UI, and the GetComponent
            // call then throws, so the scene must contain that object before this runs.
            ui = GameObject.Find("UI").GetComponent<UI>();
            tutorial = ui.getTutorialObject();
            // Comes last because the sync and its reply draw on ui.
            GameStart();
        }

        // The free pack's timer: the pack is there again once the server's clock (this one plus
        // serverTimeDifference) has passed freePackDate.
        void Update()
        {
            // While offline there is no server offset to rely on, so the state stays Offline until
            // StartBackendSyncCallback succeeds.
            if (freePackState == PackState.Offline)
            {
                return;
            }
            // Example: local Unix time 1005 plus an offset of 10 gives 1015; with freePackDate
            // 1012 the pack is available, with 1020 the state is WaitForNextPack.
            int serverTime = (int)(DateTime.UtcNow - epochStart).TotalSeconds + serverTimeDifference;
            freePackState = serverTime >= freePackDate ? PackState.PackAvailable : PackState.WaitForNextPack;
        }

        // Signs in to Google Play once a run (on Android), then syncs with the server.
        public void GameStart()
        {
            // runAuthenticate is cleared first, so only the first call on Android takes this
            // branch; every later call, and every call on other platforms, goes straight to
            // StartBackendSync.
            if (runAuthenticate && Application.platform == RuntimePlatform.Android)
            {
                runAuthenticate = false;
                ActivatePlayGamesPlatformForAndroid();
            }
            else
            {
                StartBackendSync();
            }
        }

        // The world data, the bundled name pack, the shop, Facebook, local and push notifications, then the
        // start screen (in place of the splash screen).
        public void InitGame()
        {
            // Set before the steps below, so later replies only refresh the account even if one of
            // those steps throws.
            gameInitialised = true;
            CustomerLang = Translation.GetSavedLanguage();
            // Builds the world tables from the bundled data file before any name pack is applied;
            // ProcessNamePackData skips every row whose id has no entry in these tables.
            PopulateStaticData();
            LoadNamePackFromResources();
            Shop.Initialise();
            FacebookManager.Initialise();
            NotificationController.InitialiseNotificationsPlugin();
            pushNotifications.Startup();

            // The start screen is created if needed and drawn while the others are still up, then
            // all screens are hidden and only it is activated and recorded as current.
            ui.CheckForAndCreateScreenIfNeeded(Constants.Screen.StartScreen);
            ui.DrawStartScreen();
            ui.hideScreens();
            UI.screens[Constants.Screen.StartScreen].SetActive(true);
            ui.g_currentscreen = Constants.Screen.StartScreen;
        }

        /// <summary>
        /// Only calls GetInitialData; GameStart and the retry path come through here.
        /// </summary>
        public void StartBackendSync()
        {
            GetInitialData();
        }

        // The spdata reply: the customer's account, the news feed, accepted Facebook invites, the latest
        // version, the match adverts and the server time "st". Without a reply the game is offline and, at
        // the start, the "Login Failed" modal offers "Play offline" (InitGame) or "Try again" (GameStart).
        void StartBackendSyncCallback(WWW www)
        {
            // A transport error or an empty body leaves reply null, which is handled the same way
            // as a reply whose success flag is not true.
            JSONNode reply = string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) ? JSON.Parse(www.text) : null;
            if (reply == null || !reply["success"].AsBool)
            {
                ShowOffineText = true;
                freePackState = PackState.Offline;
                // The modal appears only before InitGame has run; a later failed refresh just sets
                // the offline flags.
                if (!gameInitialised)
                {
                    ModalController.Instance().ShowPlayOfflineModal();
                }
                return;
            }
            ShowOffineText = false;

            JSONNode customer = reply["CustomerSPData"];
            // These strings are read back by later requests, such as custid in the setdatapack
            // posts of ChangeNamePack and SendDatapackChangedFlagToDB.
            PlayerPrefs.SetString("prefservercid", customer["CustomerID"]);
            PlayerPrefs.SetString("prefserversaveslots", customer["SaveSlots"]);
            PlayerPrefs.SetString("prefofferdate", customer["OfferDate"]);
            // "0" while the account has no Facebook login yet: the connect modal then claims the login reward.
            PlayerPrefs.SetString("prefpreviousfacebookid", customer["FacebookID"]);
            // VIP and credits are overwritten with the server's values, so changes made locally by
            // AddVIP or AddSMCredits are replaced on each reply.
            VIP = customer["VIP"].AsInt;
            SMCredits = customer["Credits"].AsInt;
            // Convert.ToInt32 of the string throws FormatException on non-numeric text, unlike the
            // AsInt reads around it; the same holds for FreePackDate and st below.
            GiftsWaiting = Convert.ToInt32((string)customer["GiftsWaiting"]);
            NumUnreadSupportMsgs = customer["NumUnreadSupportMsgs"].AsInt;
            CustomerCountryCode = customer["CountryCode"];
            // Sets the currency from the country code; ChangeNamePack also tests this code.
            Helpers.SetCurrency(CustomerCountryCode);
            DatabaseNamePackID = customer["NamePackID"].AsInt;
            forceClubImageUpdate = customer["ForceClubImageUpdate"].AsInt == 1;

            // As the free-pack reply does: the offset between the server's clock and this one, and the pack
            // is there once the server time has passed FreePackDate.
            freePackDate = Convert.ToInt32((string)customer["FreePackDate"]);
            int serverTime = Convert.ToInt32((string)reply["st"]);
            // Offset that Update uses from now on. Example: st of 1000 while the local clock reads
            // 990 gives 10.
            serverTimeDifference = serverTime - (int)(DateTime.UtcNow - epochStart).TotalSeconds;
            freePackState = serverTime >= freePackDate ? PackState.PackAvailable : PackState.WaitForNextPack;

            newsFeedLastViewed = Helpers.UnixTimeStampToDateTime(customer["NewsFeedLastViewed"].AsInt);
            // Rebuilt from scratch on every reply, so items from an earlier sync never linger.
            NewsFeedData = new List<NewsFeedItem>();
            // Each child becomes one NewsFeedItem; InfoDate stays a raw integer, whereas
            // NewsFeedLastViewed above is converted to a DateTime.
            foreach (JSONNode item in reply["NewsFeedData"].Childs)
            {
                NewsFeedData.Add(new NewsFeedItem
                {
                    BoxType = item["BoxType"].AsInt,
                    Category = item["Category"],
                    ImageURL = item["ImageURL"],
                    InfoDate = item["InfoDate"].AsInt,
                    InfoMessage = item["InfoMessage"],
                    InfoTitle = item["InfoTitle"],
                    LinkURL = item["LinkURL"],
                    VideoImageURL = item["VideoImageURL"]
                });
            }

            JSONNode invites = reply["FacebookAcceptedInvites"];
            // Replaced on every reply; facebookID starts empty and is filled from the array below.
            acceptInviteData = new FacebookAcceptedInvites
            {
                acceptedInvite = invites["acceptedInvite"].AsInt,
                userID = invites["userID"].AsInt,
                requestID = invites["requestID"],
                facebookID = new List<string>(),
                numOfAcceptedInvites = invites["numOfAcceptedInvites"].AsInt
            };
            foreach (JSONNode id in invites["facebookID"].Childs)
            {
                acceptInviteData.facebookID.Add(id);
            }

            latestVersion = reply["LatestVersion"];

            JSONNode adverts = reply["MatchAdverts"];
            matchAdvertType = adverts["MatchAdvertType"].AsInt;
            matchAdvertLength = (float)adverts["MatchAdvertLength"].AsDouble;
            matchAdsToRequest = adverts["MatchAdsToRequest"].AsInt;
            percentageOfMatchesToShowOurAds = adverts["PercentageOfMatchesToShowOurAds"].AsInt;
            // Gathered in a list first because the number of URLs is known only after walking the
            // array.
            List<string> advertURLs = new List<string>();
            foreach (JSONNode url in adverts["SelfHostedAdvertURLs"].Childs)
            {
                advertURLs.Add(url);
            }
            selfHostedAdvertURLs = advertURLs.ToArray();

            if (!gameInitialised)
            {
                InitGame();
            }
        }

        public void LoginResultAction()
        {
            throw new NotImplementedException();
        }

        // A verified VIP purchase: VIP doubles the rewards from here on; the badge flies into the shop.
        public void AddVIP(GameObject source)
        {
            VIP = 1;
            ui.updateBottomBar();
            // A null source skips the animation but the bottom bar is still refreshed.
            if (source != null)
            {
                ui.DrawVIPFlying(source);
            }
        }

        // Credits given by a verified purchase or a reward that the server has added to its balance.
        public void AddSMCredits(int credits, GameObject source = null)
        {
            // Only the local balance changes; a zero or negative amount is still applied but never
            // animates.
            SMCredits += credits;
            if (source != null && credits > 0)
            {
                ui.DrawCreditsFlying(source);
            }
        }

        // The balance that the server answered with; the callers redraw the bars.
        public void SaveSMCreditValue(int credits)
        {
            SMCredits = credits;
        }

        public void SetFacebookConnectFreePackClaimed()
        {
            throw new NotImplementedException();
        }

        public void WanCMSPaymentInitAndroid(string productId)
        {
            throw new NotImplementedException();
        }
    }
}
