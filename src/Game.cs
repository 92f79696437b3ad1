/*
 * Runs session-level flows on the shared Game singleton. These are Android Play Games sign-in
 * followed by backend sync, the name-pack picker filled from a server reply, the long new-game
 * setup coroutine, club changes for the human manager, and loading club, league and player images
 * into sprite caches. Most methods read and write the static instance rather than their own
 * object, so Awake must have registered it first. The setup coroutine hops between Unity's main
 * thread and a background thread with Ninja.JumpToUnity and Ninja.JumpBack so that UI calls stay
 * on the main thread. Image loaders share cache dictionaries keyed by image name and fetch again
 * any entry stored more than a day ago.
 */
using CielaSpike;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Configures Play Games with the profile OAuth scope and activates it. Backend sync then
        /// starts in every path that does not throw: at once when the local user is already
        /// authenticated, otherwise inside the asynchronous Authenticate callback, whether sign-in
        /// succeeded or failed. If any step throws, the exception is only logged and backend sync
        /// is not started.
        /// </summary>
        private void ActivatePlayGamesPlatformForAndroid()
        {
            try
            {
                PlayGamesClientConfiguration clientConfiguration = new PlayGamesClientConfiguration.Builder().AddOauthScope("profile").Build();
                PlayGamesPlatform.InitializeInstance(clientConfiguration);
                PlayGamesPlatform.DebugLogEnabled = true;
                PlayGamesPlatform.Activate();
                LogConsole("****** ActivatePlayGamesPlatformForAndroid() - PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID) : " + PlayerPrefs.HasKey("prefservercid").ToString());
                if (PlayerPrefs.HasKey("prefservercid"))
                {
                    LogConsole("****** ActivatePlayGamesPlatformForAndroid() - PlayerPrefs CID: " + PlayerPrefs.GetString("prefservercid"));
                }
                LogConsole("****** ActivatePlayGamesPlatformForAndroid() - PlayGamesPlatform.Instance.localUser.authenticated : " + PlayGamesPlatform.Instance.localUser.authenticated.ToString());
                if (PlayGamesPlatform.Instance.localUser.authenticated == false)
                {
                    LogConsole("****** ActivatePlayGamesPlatformForAndroid() authenticated = false");
                    PlayGamesPlatform.Instance.Authenticate(success =>
                    {
                        if (success)
                        {
                            // The cast of Social.localUser to PlayGamesLocalUser relies on
                            // Activate having made Play Games the active social platform. The id
                            // and user name are stored under prefscid and prefusername, not under
                            // the prefservercid key logged above.
                            string userInfo = ((PlayGamesLocalUser)Social.localUser).id;
                            string name = ((PlayGamesLocalUser)Social.localUser).userName;

                            PlayerPrefs.SetString("prefscid", userInfo);
                            PlayerPrefs.SetString("prefusername", name);

                            LogConsole("### Logged In, user's ID is " + userInfo);
                            LogConsole("### Local user's username is " + name);

                            // The server auth code arrives in its own callback, which stores it in
                            // googleServerAuthCode. StartBackendSync below runs right after the
                            // request is sent, not inside that callback, so the field can still
                            // hold its earlier value when sync begins.
                            PlayGamesPlatform.Instance.GetServerAuthCode(delegate (CommonStatusCodes statusCode, string authCode)
                            {
                                googleServerAuthCode = authCode;
                                LogConsole("### ServerAuthCode " + statusCode + " android auth code is " + authCode);
                            });

                            StartBackendSync();
                        }
                        else
                        {
                            LogConsole("### Failed to login");

                            StartBackendSync();
                        }
                    });
                }
                else
                {
                    LogConsole("###ActivatePlayGamesPlatformForAndroid() authenticated = true");
                    StartBackendSync();
                }
            }
            catch (Exception ex)
            {
                LogConsole(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Each call adds a new AjaxRequest component to this GameObject and posts
        /// action=getnamepacks. The reply is handled by GetNamePackListCallback.
        /// </summary>
        public void GetNamePackList()
        {
            LogConsole("###GameManager.GetNamePackList()");

            AjaxRequest req = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("action", "getnamepacks");
            req.Post(data, GetNamePackListCallback);
        }

        /// <summary>
        /// Fills the DataPackModal list from the reply, which is read as a namepacks array whose
        /// entries hold id, name and rating at positions 0, 1 and 2. Nothing happens when the text
        /// is empty or the modal is no longer in the scene. Any exception while building rows, such
        /// as a missing child path or an id that int.Parse rejects, shows the translated
        /// dialog-error text instead.
        /// </summary>
        public void GetNamePackListCallback(WWW response)
        {
            LogConsole("###GameManager.GetNamePackListCallback()");

            string responseText = response.text;

            if (responseText != null && responseText.Length > 0)
            {
                JSONNode responseJSON = JSON.Parse(responseText);

                GameObject DataPackModal = null;
                DataPackModal = GameObject.Find("DataPackModal");

                if (DataPackModal != null)
                {
                    DataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject.SetActive(false);

                    try
                    {
                        GameObject RowObject = DataPackModal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
                        GameObject Content = DataPackModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
                        GameObject NoDataPack = DataPackModal.transform.Find("BottomPanel/NoDataPack").gameObject;
                        GameObject RandomPack = DataPackModal.transform.Find("BottomPanel/RandomPack").gameObject;
                        GameObject PleaseWaitText = DataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject;

                        // Child 0 of Content is kept and every later child is destroyed, which
                        // clears rows from an earlier call. Destroy is deferred to the end of the
                        // frame, so childCount and the child indexes stay stable while the loop
                        // runs.
                        int contentCount = Content.transform.childCount;
                        for (int i = 1; i < contentCount; i++)
                        {
                            GameObject RowClone = Content.transform.GetChild(i).gameObject;
                            Destroy(RowClone);
                        }


                        foreach (JSONNode dataPackData in responseJSON["namepacks"].Childs)
                        {
                            // dataPackID and dataPackName are declared inside the loop body, so
                            // each button's closure captures its own pack rather than the last one
                            // in the list.
                            int dataPackID = int.Parse(dataPackData[0]);
                            string dataPackName = dataPackData[1];
                            string dataPackRating = dataPackData[2];

                            // Each row is a clone of the template Btn, reparented under Content
                            // and given the template's local scale and position. The clone's
                            // GameObject name is set to the pack id string.
                            GameObject RowClone = GameObject.Instantiate(RowObject);
                            RowClone.transform.SetParent(Content.transform);
                            RowClone.transform.localScale = RowObject.transform.localScale;
                            RowClone.transform.localPosition = RowObject.transform.localPosition;
                            RowClone.SetActive(true);
                            RowClone.name = dataPackData[0];

                            RowClone.GetComponent<Button>().onClick.AddListener(delegate {
                                StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, dataPackID, dataPackName));
                            });

                            StartCoroutine(drawDataPacks(RowClone, dataPackID, dataPackName, dataPackRating));
                        }

                        // Two fixed entries follow the server packs and are wired to pack ids 18
                        // and 11 with translated labels. They are activated even when the
                        // namepacks array is empty.
                        NoDataPack.SetActive(true);
                        NoDataPack.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("no-data-pack");
                        NoDataPack.GetComponent<Button>().onClick.AddListener(delegate {
                            StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, 18, Translation.GetText("no-data-pack")));
                        });

                        RandomPack.SetActive(true);
                        RandomPack.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("default");
                        RandomPack.GetComponent<Button>().onClick.AddListener(delegate {
                            StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, 11, Translation.GetText("default")));
                        });
                    }
                    catch (Exception ex)
                    {
                        GameObject PleaseWaitText = DataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject;
                        PleaseWaitText.GetComponent<Text>().text = Translation.GetText("dialog-error");
                        PleaseWaitText.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the pack name and a five-star rating into a row. The three sprites are taken from
        /// the row's Star3, Star4 and Star5 images. The rating is doubled, rounded and halved to
        /// snap it to half stars. For example, "3.3" gives 6.6, which rounds to 7 and halves to
        /// 3.5. Stars 1 to 3 then get the on sprite (3.5, 2.5 and 1.5 remaining), star 4 gets the
        /// half sprite (0.5) and star 5 gets the off sprite (-0.5).
        /// </summary>
        private IEnumerator drawDataPacks(GameObject RowClone, int dataPackID, string dataPackName, string dataPackRating)
        {
            RowClone.transform.Find("Text").GetComponent<Text>().text = dataPackName;

            Image starOn = RowClone.transform.Find("Star3").GetComponent<Image>();
            Image starHalf = RowClone.transform.Find("Star4").GetComponent<Image>();
            Image starOff = RowClone.transform.Find("Star5").GetComponent<Image>();
            // The rating is parsed with the invariant culture, so "3.5" reads the same on any device.
            double rating = double.Parse(dataPackRating, System.Globalization.CultureInfo.InvariantCulture) * 2f;
            double numStars = System.Math.Round(rating) / 2;

            for (int j = 1; j < 6; j++)
            {
                if (numStars >= 1)
                {
                    RowClone.transform.Find("Star" + j).GetComponent<Image>().sprite = starOn.sprite;
                }
                else if (numStars >= 0.5)
                {
                    RowClone.transform.Find("Star" + j).GetComponent<Image>().sprite = starHalf.sprite;
                }
                else
                {
                    RowClone.transform.Find("Star" + j).GetComponent<Image>().sprite = starOff.sprite;
                }
                numStars--;
            }

            // Sets the parent Content's anchored y back to 0, which scrolls the list to its top
            // after each row is drawn.
            RectTransform rect = RowClone.transform.parent.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Shows the loading text and waits for the end of the frame, so a frame with that text is
        /// rendered before ChangeNamePack runs on the same main thread.
        /// </summary>
        private IEnumerator showDataPackLoadingCoroutine(GameObject TextObject, int packID, string packName)
        {
            TextObject.SetActive(true);
            TextObject.GetComponent<Text>().text = Translation.GetText("loading-please-wait");
            yield return new WaitForEndOfFrame();

            instance.ChangeNamePack(packID, packName);
        }

        /// <summary>
        /// Posts action=spdata through a new AjaxRequest component. StartBackendSyncCallback
        /// handles the reply.
        /// </summary>
        public void GetInitialData()
        {
            LogConsole("###GameManager.GetInitialData()");

            AjaxRequest req = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("action", "spdata");
            req.Post(data, StartBackendSyncCallback);
        }

        /// <summary>
        /// Skipped entirely while Constants.isGameLoading is set. Otherwise the first Game to wake
        /// becomes the shared instance, and any later one destroys its own GameObject, so only one
        /// instance stays for the static methods here to use.
        /// </summary>
        public void Awake()
        {
            //do not run on loading screen
            if (!Constants.isGameLoading)
            {
                if (ManagedClub == null)
                {
                    LogConsole("Game::Awake() - managed club NULL");
                }
                else
                {
                    LogConsole("Game::Awake() - managed club length: " + ManagedClub.Length);
                }

                if (instance == null)
                    instance = this;
                else if (instance != this)
                    Destroy(gameObject);
            }
        }

        /// <summary>
        /// Returns the registered instance. When none exists, it logs and returns a newly
        /// constructed Game that is not stored in instance.
        /// </summary>
        public static Game GetInstance()
        {
            if (instance != null)
            {
                return instance;
            }
            else
            {
                LogConsole("There is no Game instance object");
                return new Game();
            }
        }

        /// <summary>
        /// Starts a new game with seed -1, which means a random seed, and gameLoading false. The
        /// iterator is only returned, not run, so the caller has to drive it, for example with
        /// StartCoroutine.
        /// </summary>
        public IEnumerator Init(short managedClubDataID)
        {
            //start the game
            return Init(managedClubDataID, -1, false);
        }

        /// <summary>
        /// Builds a whole game for the chosen club in a fixed order: world data, associations,
        /// players, the managed club, transfers, stadium, staff, the first season, the manager
        /// profile, then the save and analytics event. Later steps read what earlier ones set, for
        /// example player ratings before ManagedClub.Init and SetStartDate before the season lookup
        /// by StartDate. The loading bar moves from 0.2 to 0.95 along the way. With gameLoading
        /// true, staff generation and moving the club's existing manager are skipped.
        /// </summary>
        public IEnumerator Init(short managedClubDataId, int seed, bool gameLoading)
        {
            // JumpToUnity moves this coroutine onto Unity's main thread for the loading-screen
            // call, and JumpBack returns it to a background thread, where the following code runs.
            yield return Ninja.JumpToUnity;
            UI.SetLoadingScreenStatus(Translation.GetText("loading-fixture-data"), 0.2f);
            yield return Ninja.JumpBack;

            g_startClubID = managedClubDataId;
            ManagedCountry = Club.GetAssociationID(managedClubDataId);

            // A seed of -1 means no fixed seed, so a value from 0 to 999 is drawn with
            // System.Random. Either way the chosen seed is stored in Seed and passed to
            // Random.SetSeed.
            if (seed != -1)
            {
                Seed = seed;
            }
            else
            {
                System.Random seedRand = new System.Random();
                Seed = seedRand.Next(1000);
            }

            Random.SetSeed(Seed);
            FormationData.MakeGridPos();

            // Continental competitions with no association in ChosenCountries are dropped. Their
            // ids are gathered first and removed in a second loop, because removing from
            // g_continentalCompetitions while enumerating its Keys would throw.
            List<int> invalidContinentalCompIDs = new List<int>();
            foreach (int continentalCompID in g_continentalCompetitions.Keys)
            {
                ContinentalComp continentalComp = g_continentalCompetitions[continentalCompID];
                bool continentalCompWholeIsNotChosen = true;
                foreach (ContinentalCompAssocInfo continentalCompAssoc in continentalComp.associations)
                {
                    if (ChosenCountries.Contains(continentalCompAssoc.associd))
                    {
                        continentalCompWholeIsNotChosen = false;
                        break;
                    }
                }

                if (continentalCompWholeIsNotChosen)
                {
                    LogConsole("Game::Init() - continental comp ID [" + continentalComp.competitionid + "] does not involve any of the chosen associations, removing from the game...");
                    invalidContinentalCompIDs.Add(continentalCompID);
                }
            }

            foreach (int invalidComp in invalidContinentalCompIDs)
            {
                g_continentalCompetitions.Remove(invalidComp);
            }

            //figure out which division the club is in
            int leagueAssoc = 0;
            int leagueDivision = 0;
            int leagueCountry = 0;

            // Finds the managed club's association and division. break only leaves the inner loop,
            // so the search continues through later leagues, and a later match overwrites an
            // earlier one. If no league lists the club, both values stay 0.
            foreach (int leagueDataId in g_LeagueData.Keys)
            {
                LeagueData leagueData = g_LeagueData[leagueDataId];

                for (int i = 0, length = leagueData.ClubIDs.Count; i < length; i++)
                {
                    if (leagueData.ClubIDs[i] == managedClubDataId)
                    {
                        leagueAssoc = leagueData.AssociationID;
                        leagueDivision = leagueData.Division;

                        break;
                    }
                }
            }

            leagueCountry = leagueAssoc;

            LogConsole("Club Data ID " + managedClubDataId + " is in division " + leagueDivision + " in " + leagueCountry);

            SetStartDate(Club.GetLeagueDataId(managedClubDataId));

            timeLocked = false;

            //check if a manager already exists
            int existingManagerId = Club.GetManagerID(managedClubDataId);

            // Manager index 0 is the human manager, the same id that MoveManager treats specially.
            g_ManagerData[0].ClubID = managedClubDataId;

            yield return Ninja.JumpToUnity;
            UI.SetLoadingScreenStatus(Translation.GetText("loading-fixture-data"), 0.4f);

            foreach (int association in instance.ChosenCountries)
            {
                Helpers.CreateAndInitAssociation(association);
            }

            UI.SetLoadingScreenStatus(Translation.GetText("loading-squad-data"), 0.6f);

            Player.GenerateAllPlayersPotential();
            Player.RefreshPlayerCachedRatings();
            Player.InitPlayerProfiles();
            Scouting.Init();
            ClubPlayer.RefreshRatings();

            LogConsole("creating MANAGEDCLUB");

            // The array has a single slot, so g_currUser must be 0 here, or the next line throws
            // IndexOutOfRangeException.
            this.ManagedClub = new ManagedClub[1]; //the same game always has only 1 "humanplayer"
            this.ManagedClub[g_currUser] = new ManagedClub();
            cyberio.ManagedClub.Init(this.ManagedClub[g_currUser], managedClubDataId, null, null);

            LogConsole("Manager Name = " + ManagerData.GetName(0));

            Player.RefreshPlayerHappiness();

            UI.SetLoadingScreenStatus(Translation.GetText("loading-league"), 0.75f);

            yield return Ninja.JumpBack;

            yield return Ninja.JumpToUnity;

            Transfers.SetupPreGameLoans();

            Player.GeneratePlayerContracts();
            Transfers.Process();

            UI.SetLoadingScreenStatus(Translation.GetText("loading-transfer-data"), 0.85f);
            Transfers.SendTransferWindowInfoMessages(leagueCountry);
            Transfers.SendPlayerRetirementWarningMessages();

            g_StadiumPieces = Stadium.SetupStadium(-1, true);

            yield return Ninja.JumpBack;

            if (!gameLoading)
            {
                Staff.GenerateStaff();
            }

            // Last() takes the final season id that the association has for StartDate, and it
            // throws if that sequence is empty.
            string latestSeasonID = Association.GetAllSeasonIDsForDate(leagueCountry, StartDate).Last();

            yield return Ninja.JumpToUnity;
            UI.SetLoadingScreenStatus(Translation.GetText("loading-please-wait"), 0.9f);
            Season.processNewSeasonManagedClub(
                latestSeasonID,
                instance.g_season,
                leagueCountry,
                StartDate
            );
            yield return Ninja.JumpBack;

            // On a new game, the club's earlier manager is moved to club 0, which MoveManager
            // treats as leaving without a new club. The human manager was already given the club
            // above.
            if (existingManagerId != -1 && !gameLoading)
            {
                MoveManager(existingManagerId, 0);
            }

            yield return Ninja.JumpToUnity;
            UI.SetLoadingScreenStatus(Translation.GetText("loading-please-wait"), 0.95f);
            yield return Ninja.JumpBack;

            Helpers.calculateTableEntries();

            // Both data id lookups are set to null only after calculateTableEntries has run.
            g_playerDataIDLookup = null;
            g_ClubDataIDLookup = null;

            // The profile starts with a placeholder manager name and one open career entry for
            // this club in the current season. AddTrophies runs only once that profile exists.
            instance.ManagedProfile = new ManagerProfile(managedClubDataId, "Mr. Manager");
            instance.ManagedProfile.clubID = managedClubDataId;
            instance.ManagedProfile.managerName = "Mr. Manager";
            instance.ManagedProfile.CareerHistory.Add(managedClubDataId, new CareerEntry(managedClubDataId, instance.CurrentDate, instance.g_season.SeasonID));
            instance.AddTrophies();

            // From here the coroutine is back on the main thread, where GetInitialData adds its
            // request component, the tutorial object is fetched and the save runs.
            yield return Ninja.JumpToUnity;

            GetInitialData();

            g_clubRating = Helpers.getClubPlayersRating(managedClubDataId);

            tutorial = UI.GetInstance().getTutorialObject();
            
            // The new game is saved to the current slot. Its creation time is then stored in
            // PlayerPrefs as whole seconds since the Unix epoch, taken from local DateTime.Now,
            // under Slot_<prefservercid value>_<slot>. With id abc and slot 2 the key is
            // Slot_abc_2.
            Save.SaveData(Save.currentSlot, true);

            string custID = PlayerPrefs.GetString("prefservercid");
            PlayerPrefs.SetInt("Slot_" + custID + "_" + Save.currentSlot, (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);

            NumGamesPlayedThisSave = 0;
            NumSeasonsPlayedThisSave = 0;
            NumTimesPromotedThisSave = 0;
            NumTimesRelegatedThisSave = 0;
            NumLeaguesWonThisSave = 0;
            NumCupsWonThisSave = 0;

            Dictionary<string, string> extraData = new Dictionary<string, string>()
            {
                { "ClubName", Club.GetName(managedClubDataId)},
                { "LeagueName", LeagueData.GetName(Club.GetLeagueDataId(managedClubDataId))}
            };

            // Reports a NewGame change event with the club and league names as extra data.
            TrackCustomEvent((int)(static_config.EventCategory.Game), (int)(static_config.EventAction.Change), "NewGame", extraData);

            yield return Ninja.JumpBack;
        }

        /// <summary>
        /// Moves the human manager to another club mid-game. Modals, messages and scheduled
        /// messages are cleared first. Then pending bids and transfer-list and loan-list entries
        /// are removed for the players of both clubs. The second pass reads
        /// ManagedClub[g_currUser].ClubID before Init below changes it, so it still names the old
        /// club. After that, the new club is initialised as a takeover, career history is updated,
        /// club-scoped systems are reset, the UI switches to the overview screen, budgets are
        /// rebuilt and the game is saved.
        /// </summary>
        public void TakeJobOffer(short managedClubDataId, short oldClubID)
        {
            ModalController.Instance().CloseAllModals();
            Messages.DeleteAllMessages();
            g_scheduledMessages.Clear();
            ModalController.Instance().msgReadCount = 0;

            List<int> inTransferClubPlayers = ClubPlayer.GetPlayers(managedClubDataId);
            for (int i = 0; i < inTransferClubPlayers.Count; i++)
            {
                Transfers.removeUnprocessedTransferBids(inTransferClubPlayers[i], 0);
                Transfers.RemoveFromTransferList(inTransferClubPlayers[i]);
                Transfers.removePlayerFromLoanList(inTransferClubPlayers[i]);
            }
            inTransferClubPlayers.Clear();

            inTransferClubPlayers = ClubPlayer.GetPlayers(ManagedClub[g_currUser].ClubID);
            for (int i = 0; i < inTransferClubPlayers.Count; i++)
            {
                Transfers.removeUnprocessedTransferBids(inTransferClubPlayers[i], 0);
                Transfers.RemoveFromTransferList(inTransferClubPlayers[i]);
                Transfers.removePlayerFromLoanList(inTransferClubPlayers[i]);
            }

            instance.ManagedClub[instance.g_currUser].PlayerShortlist.Clear();
            
            // This unlocks time only when the matchday flow is at its BREAKOUT step.
            if(instance.g_matchday_flowpos == MatchDay.FLOW_POS_BREAKOUT)
            {
                timeLocked = false;
            }

            ManagedCountry = Club.GetAssociationID(managedClubDataId);
            cyberio.ManagedClub.Init(this.ManagedClub[g_currUser], managedClubDataId, null, null, true);
            instance.ManagedProfile.ResetConfidenceAndExpectations();
            // CareerHistory must already have an entry for oldClubID, otherwise the indexer
            // throws. A return to a club managed before reopens its entry, keeping its seasons.
            instance.ManagedProfile.CareerHistory[oldClubID].EndDate = instance.CurrentDate;
            // An EndDate of DateTime.MinValue marks the entry as open, matching the check in
            // MoveManager. The ContainsKey guard keeps Add from throwing when the current season
            // is already recorded, as after leaving and rejoining a club within one season.
            CareerEntry returning;
            if (instance.ManagedProfile.CareerHistory.TryGetValue(managedClubDataId, out returning))
            {
                returning.StartDate = instance.CurrentDate;
                returning.EndDate = DateTime.MinValue;
                if (!returning.seasonHistory.ContainsKey(instance.g_season.SeasonID))
                {
                    returning.seasonHistory.Add(instance.g_season.SeasonID, new SeasonHistory());
                }
            }
            else
            {
                instance.ManagedProfile.CareerHistory.Add(managedClubDataId, new CareerEntry(managedClubDataId, instance.CurrentDate, instance.g_season.SeasonID));
            }
            AddTrophies();

            // Top bar objects are found by scene path, and the new club's name and logo are
            // written into them. The logo goes through LoadImage with the club image cache.
            GameObject teamBadge = GameObject.Find("OverlayCanvas/TopBar/ClubLogo");
            GameObject teamName = GameObject.Find("OverlayCanvas/TopBar/TeamName");

            Club currentManagedTeam = instance.g_ClubData[managedClubDataId];

            teamName.GetComponent<Text>().text = Club.GetName(managedClubDataId);
            string logoName = instance.g_ClubData[managedClubDataId].LogoFilename;
            StartCoroutine(instance.LoadImage(Helpers.GetClubImageUrl(logoName), logoName, teamBadge.transform.Find("ClubLogo-Img").GetComponent<Image>(), instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));

            Facilities.ResetFacilities();
            YouthAcademy.ClearYouthPlayersList();

            Scouting.ResetScouts(true);
            Training.ResetTraining();
            Stadium.SetupStadium(-1, true);
            
            UI.GetInstance().g_currentscreen = (int)Constants.Screens.OVERVIEW_SCREEN;
            UI.GetInstance().UpdateTopBar();
            UI.GetInstance().updateBottomBar();
            UI.GetInstance().SetupNavBar();
            UI.GetInstance().ChangeScreen((int)Constants.Screens.OVERVIEW_SCREEN, false);
            UI.GetInstance().HideSelectedSubMenu();
            
            // The sacked flag is cleared before the takeover budgets are set and the game is
            // saved.
            this.ManagedClub[g_currUser].sacked = false;

            cyberio.ManagedClub.NewBudgets(this.ManagedClub[g_currUser], takeover: true);

            Save.SaveData(Save.currentSlot, true);
        }

        /// <summary>
        /// Updates a manager's career list and club. An entry whose EndDate is DateTime.MinValue is
        /// the open one: it is closed at CurrentDate, and a new open entry is appended when clubID
        /// is not 0. clubID 0 means leaving without a new club. For example, manager 5 with an open
        /// entry at club 12 who moves to club 30 has the club 12 entry ended now and a club 30
        /// entry started now.
        /// </summary>
        public static void MoveManager(int managerID, short clubID)
        {
            LogConsole("Game::movemanager - moving manager id: " + managerID + " to club id: " + clubID);

            List<CareerEntry> careerList = ManagerProfile.GetCareerHistory(managerID);

            //check to see if the end date of the last career entry (if the manager was ever employed before, is set to 0) if so then change it to current data.
            if (careerList != null)
            {
                // The last entry is closed only while it is still open, so an already closed last
                // entry keeps its EndDate.
                if ((careerList.Count > 0) && (careerList[careerList.Count - 1].EndDate == DateTime.MinValue))
                {
                    careerList[careerList.Count - 1].EndDate = instance.CurrentDate;
                }
            }
            else
            {
                //if the career list doesn't exist but the manager has a club, start a new list with that club
                if (ManagerData.GetClubID(managerID) != 0)
                {
                    // This entry runs from instance.StartDate to CurrentDate, so it is created
                    // already closed.
                    careerList = new List<CareerEntry>();
                    careerList.Add(new CareerEntry());
                    careerList[0].ClubID = ManagerData.GetClubID(managerID);
                    careerList[0].StartDate = instance.StartDate;
                    careerList[0].EndDate = instance.CurrentDate;
                }
            }
            
            //add a new club to this managers career history
            if (clubID != 0)
            {
                // careerList is still null when the manager has no history and no club. In that
                // case a new list is started here.
                if (careerList == null)
                {
                    careerList = new List<CareerEntry>();
                }
                int index = careerList.Count;
                careerList.Add(new CareerEntry());
                careerList[index].ClubID = clubID;
                careerList[index].StartDate = instance.CurrentDate;
                careerList[index].EndDate = DateTime.MinValue;
            }

            //set the managers club
            short oldClubID = ManagerData.GetClubID(managerID);

            instance.g_ManagerData[managerID].ClubID = clubID;

            // Only manager 0, the human manager, changes the managed club state and refreshes the
            // top and bottom bars.
            if (managerID == 0)
            {
                if (clubID != 0)
                {
                    LogConsole("Manager Name = " + ManagerData.GetName(0));

                    // Joining a club replaces ManagedClub with a freshly initialised one, unlocks
                    // time and sets the matchday flow to off.
                    instance.ManagedClub[instance.g_currUser] = new ManagedClub();
                    cyberio.ManagedClub.Init(instance.ManagedClub[instance.g_currUser], clubID, null, null);


                    instance.timeLocked = false;
                    instance.g_matchday_flowpos = MatchDay.FLOW_POS_OFF;
                }
                else
                {
                    // Losing the club keeps the ManagedClub object but sets its ClubID to 0. It
                    // then posts the sacked messages for the old club, the second with a value
                    // from instance.Random.GetRand(2), and removes that club's pending transfers.
                    instance.ManagedClub[instance.g_currUser].ClubID = 0;
                    Messages.Add(MessageType.CLUB_SACKED, oldClubID);
                    Messages.Add(MessageType.CLUB_SACKED_CONTENT, oldClubID, instance.Random.GetRand(2));

                    Transfers.RemovePendingTransfersForClub(oldClubID, false);
                }

                instance.ui.UpdateTopBar();
                instance.ui.updateBottomBar();
            }
        }

        /// <summary>
        /// Has the RemoteCertificateValidationCallback signature and accepts a server certificate
        /// only when sslPolicyErrors is None.
        /// </summary>
        public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Creates each of the four image caches only when it is null, so repeated calls keep the
        /// entries already cached.
        /// </summary>
        public void LoadImageCache()
        {
            if (instance.cachedPlayerImages == null)
            {
                instance.cachedPlayerImages = new Dictionary<string, Cache>();
            }
            if (instance.cachedClubImages == null)
            {
                instance.cachedClubImages = new Dictionary<string, Cache>();
            }
            if (instance.cachedCupImages == null)
            {
                instance.cachedCupImages = new Dictionary<string, Cache>();
            }
            if (instance.cachedLeagueImages == null)
            {
                instance.cachedLeagueImages = new Dictionary<string, Cache>();
            }
        }

        /// <summary>
        /// Callers pass an image type prefix here. A club, league or cup logo prefix selects the
        /// missing club sprite, and any other value selects the missing player sprite. The image is
        /// enabled in both cases, which undoes the hiding done while a download runs.
        /// </summary>
        public void LoadDefaultImage(string imageUrl, Image imageToChange)
        {
            if (imageUrl.Contains("https://images.example/images/logos/clubs/") || imageUrl.Contains("https://images.example/images/logos/leagues/") || imageUrl.Contains("https://images.example/images/logos/cups/"))
            {
                imageToChange.sprite = ImageController.MissingClubImage;
            }
            else
            {
                imageToChange.sprite = ImageController.MissingPlayerImage;
            }
            imageToChange.enabled = true;
        }

        /// <summary>
        /// Loads a batch of images. Each key is a URL, and each value is the image name used as the
        /// cache key. All requests start at once and are then awaited in turn, so the total wait is
        /// about that of the slowest request. Downloaded sprites are added to the cache, and an
        /// existing entry is replaced only when forceClubImageUpdate is set.
        /// </summary>
        public IEnumerator GetClubImages(Dictionary<string, string> imageInfo, Dictionary<string, Cache> clubImageCache, string saveFileName)
        {
            yield return Ninja.JumpToUnity;

            Dictionary<string, Sprite> spritesToCache = new Dictionary<string, Sprite>();
            List<Coroutine> imageRequests = new List<Coroutine>();
            foreach (KeyValuePair<string, string> kvp in imageInfo)
            {
                imageRequests.Add(StartCoroutine(FireOffImageRequest(kvp, clubImageCache, spritesToCache)));
            }

            foreach (Coroutine c in imageRequests)
            {
                yield return c;
            }

            foreach (KeyValuePair<string, Sprite> kvp in spritesToCache)
            {
                if (!clubImageCache.ContainsKey(kvp.Key))
                {
                    Cache.AddImageToCache(kvp.Key, DateTime.Now, kvp.Value, clubImageCache);
                }
                else
                {
                    if (forceClubImageUpdate)
                    {
                        clubImageCache.Remove(kvp.Key);
                        Cache.AddImageToCache(kvp.Key, DateTime.Now, kvp.Value, clubImageCache);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads one image unless its name is already cached and forceClubImageUpdate is off. A
        /// failed request adds nothing, so that image is simply absent from spritesToCache.
        /// </summary>
        private IEnumerator FireOffImageRequest(KeyValuePair<string, string> kvp, Dictionary<string, Cache> clubImageCache, Dictionary<string, Sprite> spritesToCache)
        {
            bool imageIsCached = clubImageCache.ContainsKey(kvp.Value);

            if (!imageIsCached || forceClubImageUpdate)
            {
                WWW w = new WWW(kvp.Key);
                w.threadPriority = ThreadPriority.High;
                yield return w;

                if (Helpers.WebRequestSuccessful(w))
                {
                    Texture2D texture = w.texture;
                    spritesToCache.Add(kvp.Value, Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
                }
            }
        }

        /// <summary>
        /// Sets imageToChange from the cache or the network. A .gif URL or a null name goes
        /// straight to the default image. A cached sprite is used if it was stored at most a day
        /// ago; older ones are downloaded again. For example, an entry stored 30 hours ago gives
        /// TotalDays 1.25, which is above 1, so it is refreshed. On success the new sprite is
        /// shown, the cache entry is updated or added, and Game.saveImages is set. On failure the
        /// default image is shown.
        /// </summary>
        public IEnumerator LoadImage(string imageUrl, string imageName, Image imageToChange, Dictionary<string, Cache> imageCache, string saveFileName, string imageType)
        {
            if (imageUrl.EndsWith(".gif") || imageName == null)
            {
                LoadDefaultImage(imageType, imageToChange);
            }
            else
            {
                //check cache
            bool imageIsCached = imageCache.ContainsKey(imageName);
                //only refresh the image if its been cached more than a day
                bool refreshCache = imageIsCached && ((DateTime.Now - imageCache[imageName].dateStored).TotalDays > 1);

                if (imageIsCached && refreshCache == false)
                {
                    imageToChange.sprite = imageCache[imageName].sprite;
                }
                else
                {
                    imageToChange.enabled = false;

                    //no cached image found, request file from server
                    WWW w = new WWW(imageUrl);
                    yield return w;

                    // Unity's == reports a destroyed object as null, so if the target was
                    // destroyed during the download, the coroutine stops here.
                    if (imageToChange == null)
                    {
                        yield break;
                    }

                    if (!Helpers.WebRequestSuccessful(w))
                    {
                        //just load a default image and dont continue down the method
                        LoadDefaultImage(imageType, imageToChange);
                    }
                    else
                    {
                        // The 4x4 texture is only a starting object. LoadImageIntoTexture replaces
                        // its size and pixels with the downloaded image.
                        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                        w.LoadImageIntoTexture(texture);

                        imageToChange.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                        imageToChange.enabled = true;

                        // After an update the name is already in the cache, so the add below runs
                        // only for an image that was not cached before.
                        if (refreshCache)
                        {
                            Cache.UpdateImageCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                        }

                        //update cache (this is for refreshing too)
                        if (!imageCache.ContainsKey(imageName))
                        {
                            Cache.AddImageToCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                        }

                        Game.saveImages = true;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same cache rules as LoadImage, but for a list of league images handled one
        /// after another, with an end-of-frame wait between them. A destroyed target ends the whole
        /// coroutine, so the remaining requests in the list are not loaded. Failures and .gif URLs
        /// fall back to the league placeholder, and Game.saveImages is not set here.
        /// </summary>
        public IEnumerator GetLeagueTableImages(List<LeagueTablesScreen.LeagueImageRequest> imageRequests, Dictionary<string, Cache> imageCache, string saveFileName)
        {
            for (var i = 0; i < imageRequests.Count; i++)
            {
                string imageName = imageRequests[i].filename;
                string imageUrl = imageRequests[i].fileURL;
                Image imageToChange = imageRequests[i].image;

                if (imageUrl.EndsWith(".gif"))
                {
                    LoadDefaultImage("https://images.example/images/logos/leagues/", imageToChange);
                }
                else
                {
                    bool imageIsCached = imageCache.ContainsKey(imageName);
                    bool refreshCache = imageIsCached && ((DateTime.Now - imageCache[imageName].dateStored).TotalDays > 1);

                    if (imageIsCached && refreshCache == false)
                    {
                        imageToChange.sprite = imageCache[imageName].sprite;
                    }
                    else
                    {
                        imageToChange.enabled = false;

                        //no cached image found, request file from server
                        WWW w = new WWW(imageUrl);
                        yield return w;

                        if (imageToChange == null)
                        {
                            yield break;
                        }

                        if (!Helpers.WebRequestSuccessful(w))
                        {
                            //just load a default image and dont continue down the method
                            LoadDefaultImage("https://images.example/images/logos/leagues/", imageToChange);
                        }
                        else
                        {
                            Texture2D texture = w.texture;
                            imageToChange.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            imageToChange.enabled = true;

                            if (refreshCache)
                            {
                                Cache.UpdateImageCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                            }

                            //update cache (this is for refreshing too)
                            if (!imageCache.ContainsKey(imageName))
                            {
                                Cache.AddImageToCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                            }
                        }
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        public void LoadStadiumsFromNamePack()
        {
            TextAsset namePackData = Resources.Load("NamePack-2018-11") as TextAsset;
            string namePackString = namePackData.ToString();
            String[] wholeSpDataArray = namePackString.Split(new char[] { '\u0001' });

            if (wholeSpDataArray.Length > 12)
            {
                string[] stadiums_data = wholeSpDataArray[12].Split(new char[] { '\u0002' });

                for (int j = 0; j < stadiums_data.Length; j++)
                {
                    String[] stadiumData = stadiums_data[j].Split(new char[] { '\u0003' });
                    if (g_StadiumDataIDLookup.ContainsKey(int.Parse(stadiumData[0])))
                    {
                        int index = g_StadiumDataIDLookup[int.Parse(stadiumData[0])];
                        if (g_StadiumData.ContainsKey(index))
                        {
                            g_StadiumData[index].LoadNamePack(stadiumData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks pack 16 as current and passes the bundled name pack text to ProcessNamePackData.
        /// The id and name are set before processing, so they are already current while it runs.
        /// </summary>
        public void LoadNamePackFromResources()
        {
            CurrentNamePackID = 16;
            CurrentNamePackName = "Ultra World Pack";

            //load namepack
            TextAsset namePackData = Resources.Load("NamePack-2018-11") as TextAsset;
            string namePackString = namePackData.ToString();

            ProcessNamePackData(namePackString);
        }
    }
}
