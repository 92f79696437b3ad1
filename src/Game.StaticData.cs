/*
 * Builds and renames the game's world tables. PopulateStaticData parses the bundled data file,
 * split on \x0001 into numbered sections, each on \x0002 into records and each record on \x0003
 * into fields, and fills countries, competitions, cups, leagues, clubs, stadiums, managers,
 * players, rivals and squads in an order where later sections look up entries made by earlier
 * ones. A name pack is then laid over those tables by ProcessNamePackData through the id lookups,
 * while UnloadDataPack or a near-empty section puts generic names back. ChangeNamePack switches
 * packs and reports the choice to the server; AddTrophies and checkedManagerSackng work on the
 * loaded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Uses the data file's separators: section 0 holds players, 1 clubs, 2 leagues, 3 cups, 12
        /// stadiums and 8 to 11 image base URLs; any section past the end is skipped, except that 0
        /// and 1 must exist.
        /// </summary>
        public void ProcessNamePackData(string data)
        {
            string[] datachunks = data.Split('\x0001');
            // With fewer than two sections, every table and URL is left unchanged.
            if (datachunks.Length < 2)
            {
                LogConsole("ERROR - Did not get enough sections of data");
                return;
            }
            else
            {
                LogConsole("Got " + datachunks.Length + " name pack data sections");
            }
            // Each URL is replaced only when the pack is long enough to carry it; otherwise the
            // previous pack's value stays.
            if (datachunks.Length > 8)
            {
                NamePackPlayerImageURL = datachunks[8];
            }
            if (datachunks.Length > 9)
            {
                NamePackClubImageURL = datachunks[9];
            }
            if (datachunks.Length > 10)
            {
                NamePackLeagueImageURL = datachunks[10];
            }
            if (datachunks.Length > 11)
            {
                NamePackCupImageURL = datachunks[11];
            }
            string[] chunks = datachunks[0].Split('\x0002');
            // A split yields one element when the section holds no \x0002, so a single record or
            // an empty section counts as no data and every player gets a placeholder name.
            if (chunks.Length > 1)
            {
                for (int n = 0; n < chunks.Length; n++)
                {
                    string[] playerData = chunks[n].Split('\x0003');
                    // Field 0 is the pack's own player id; g_playerDataIDLookup turns it into the
                    // game's key, and ids with no lookup entry or no player are skipped. int.Parse
                    // throws on a non-numeric field.
                    if (this.g_playerDataIDLookup.ContainsKey(int.Parse(playerData[0])))
                    {
                        int newPlayerDataID = this.g_playerDataIDLookup[int.Parse(playerData[0])];
                        if (this.g_PlayerData.ContainsKey(newPlayerDataID))
                        {
                            this.g_PlayerData[newPlayerDataID].LoadNamePack(playerData);
                        }
                    }
                }
            }
            else
            {
                foreach (int playerDataID in this.g_PlayerData.Keys)
                {
                    // Example: a player whose PlayerDataID is 1234 gets forename Player and
                    // surname 1234.
                    this.g_PlayerData[playerDataID].Forename = "Player";
                    this.g_PlayerData[playerDataID].Surname = this.g_PlayerData[playerDataID].PlayerDataID.ToString();
                    this.g_PlayerData[playerDataID].PhotoFileName = null;
                }
            }
            chunks = datachunks[1].Split('\x0002');
            if (chunks.Length > 1)
            {
                for (int t = 0; t < chunks.Length; t++)
                {
                    string[] clubData = chunks[t].Split('\x0003');
                    // Same lookup pattern for clubs through g_ClubDataIDLookup; a club left out of
                    // the pack keeps its current name.
                    if (this.g_ClubDataIDLookup.ContainsKey(short.Parse(clubData[0])))
                    {
                        short newClubDataID = this.g_ClubDataIDLookup[short.Parse(clubData[0])];
                        if (this.g_ClubData.ContainsKey(newClubDataID))
                        {
                            this.g_ClubData[newClubDataID].LoadNamePack(clubData);
                        }
                    }
                }
            }
            else
            {
                foreach (short clubDataID in this.g_ClubData.Keys)
                {
                    // Example: a club whose ClubDataID is 57 is renamed Club 57, with no logo.
                    this.g_ClubData[clubDataID].Name = "Club " + this.g_ClubData[clubDataID].ClubDataID.ToString();
                    this.g_ClubData[clubDataID].LogoFilename = string.Empty;
                }
            }
            if (datachunks.Length > 2)
            {
                chunks = datachunks[2].Split('\x0002');
                if (chunks.Length > 1)
                {
                    for (int v = 0; v < chunks.Length; v++)
                    {
                        string[] leagueData = chunks[v].Split('\x0003');
                        // League rows use the game's league id directly, with no lookup, and need
                        // at least two fields.
                        if (leagueData.Length > 1 && this.g_LeagueData.ContainsKey(int.Parse(leagueData[0])))
                        {
                            this.g_LeagueData[int.Parse(leagueData[0])].LoadNamePack(leagueData);
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<int, LeagueData> d in this.g_LeagueData)
                    {
                        string nationality = CountryData.GetNationality(d.Value.AssociationID);
                        var key = d.Key;

                        // Built from the association's nationality, the translated league word and
                        // the division number.
                        this.g_LeagueData[key].Name = nationality + " " + Translation.GetText("league") + " " + d.Value.Division;
                        this.g_LeagueData[key].PhotoFilename = string.Empty;
                    }
                }
            }
            // Stadiums have no placeholder branch: a short or missing section leaves stadium names
            // as they are.
            if (datachunks.Length > 12)
            {
                chunks = datachunks[12].Split('\x0002');
                if (chunks.Length > 1)
                {
                    for (int i = 0; i < chunks.Length; i++)
                    {
                        string[] stadiumData = chunks[i].Split('\x0003');
                        // Stadium rows go through g_StadiumDataIDLookup in the same way as
                        // players.
                        if (this.g_StadiumDataIDLookup.ContainsKey(int.Parse(stadiumData[0])))
                        {
                            int newStadiumDataID = this.g_StadiumDataIDLookup[int.Parse(stadiumData[0])];
                            if (this.g_StadiumData.ContainsKey(newStadiumDataID))
                            {
                                this.g_StadiumData[newStadiumDataID].LoadNamePack(stadiumData);
                            }
                        }
                    }
                }
            }
            if (datachunks.Length > 3)
            {
                chunks = datachunks[3].Split('\x0002');
                if (chunks.Length > 1)
                {
                    for (int n = 0; n < chunks.Length; n++)
                    {
                        string[] cupData = chunks[n].Split('\x0003');
                        // Field 0 is a byte cup id resolved through CUP_DATA_ID_MAP to a cup code,
                        // a rating used as the g_CupData slot, and a type; ids not in the map are
                        // skipped.
                        if (Constants.CUP_DATA_ID_MAP.ContainsKey(byte.Parse(cupData[0])))
                        {
                            CupTypeData typedata = Constants.CUP_DATA_ID_MAP[byte.Parse(cupData[0])];
                            string cupCode = typedata.id;
                            int cupRating = typedata.rating;

                            switch (typedata.typeId)
                            {
                                // Domestic rows rename slot typedata.rating of that country's cup
                                // array; continental rows parse the code as the competition id.
                                case CupTypeID.DomesticCup:
                                    g_CupData[cupCode][cupRating].LoadNamePack(cupData);
                                    break;
                                case CupTypeID.ContinentalCup:
                                    this.g_continentalCompetitions[int.Parse(cupCode)].LoadNamePack(cupData);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, CupData[]> d in this.g_CupData)
                    {
                        string nationality = CountryData.getCountryDataFromCode(d.Key).Nationality;

                        for (int j = 0; j < d.Value.Length; j++)
                        {
                            if (d.Value[j] != null)
                            {
                                // Slot 0 gets the nationality plus the cup word, and every other
                                // filled slot the shield word.
                                d.Value[j].Name = (j == 0) ? nationality + " " + Translation.GetText("cup") : nationality + " " + Translation.GetText("shield");
                                d.Value[j].LogoFilename = string.Empty;
                            }
                        }
                    }

                    // get continental competition data
                    foreach (KeyValuePair<int, ContinentalComp> d in this.g_continentalCompetitions)
                    {
                        var key = d.Key;

                        // Competition 1 is named as a shield, every other one as a cup.
                        if (key == 1)
                        {
                            d.Value.name = Translation.GetText("continental") + " " + Translation.GetText("shield");
                        }
                        else
                        {
                            d.Value.name = Translation.GetText("continental") + " " + Translation.GetText("cup");
                        }

                        d.Value.LogoFilename = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Reverts every name to a generic placeholder without reading any pack and records
        /// CurrentNamePackID as -1, so a later ChangeNamePack with any real id passes its id test.
        /// </summary>
        public void UnloadDataPack()
        {
            // race players
            foreach (int playerDataID in this.g_PlayerData.Keys)
            {
                this.g_PlayerData[playerDataID].Forename = "Player";
                this.g_PlayerData[playerDataID].Surname = this.g_PlayerData[playerDataID].PlayerDataID.ToString();
                this.g_PlayerData[playerDataID].PhotoFileName = string.Empty;
            }

            // race clubs
            foreach (short clubDataID in this.g_ClubData.Keys)
            {
                this.g_ClubData[clubDataID].Name = "Club " + this.g_ClubData[clubDataID].ClubDataID.ToString();
                this.g_ClubData[clubDataID].LogoFilename = string.Empty;
            }

            // race leagues
            foreach (int leagueDataID in this.g_LeagueData.Keys)
            {
                this.g_LeagueData[leagueDataID].Name = "League " + leagueDataID.ToString();
                this.g_LeagueData[leagueDataID].PhotoFilename = string.Empty;
            }

            // race cups
            foreach (KeyValuePair<string, CupData[]> d in this.g_CupData)
            {
                string nationality = CountryData.getCountryDataFromCode(d.Key).Nationality;

                for (int j = 0; j < d.Value.Length; j++)
                {
                    if (d.Value[j] != null)
                    {
                        // Cups are numbered by slot index: slot 2 of a country becomes the cup
                        // word followed by 2.
                        d.Value[j].Name = Translation.GetText("cup") + " " + j;
                        d.Value[j].LogoFilename = string.Empty;
                    }
                }
            }

            // race cups
            int index = 1;
            // Continental names are numbered from 1 in the dictionary's enumeration order, not by
            // competition id.
            foreach (KeyValuePair<int, ContinentalComp> d in this.g_continentalCompetitions)
            {
                d.Value.name = Translation.GetText("continental") + " " + index;
                d.Value.LogoFilename = string.Empty;

                index++;
            }

            this.CurrentNamePackName = Translation.GetText("no-data-pack");
            this.CurrentNamePackID = -1;
        }

        /// <summary>
        /// Reloads only when packID differs from the loaded pack or the override holds; it then
        /// stores the choice in PlayerPrefs and posts it to the server. All modals are closed in
        /// every case.
        /// </summary>
        public void ChangeNamePack(int packID, string packName)
        {
            this.SendDatapackChangedFlagToDB(packID);

            /*
             * This is to prevent people from going from the Default Data Pack back to the German Data Pack if they have played using the Default Data Pack.
             * 
             * This has now been changed to only apply to any apk that was run before we included check hasdatapackchanged there
             */
            bool overrideBecauseGermanGetsWeirdGames = (this.CustomerCountryCode == "DE" || UnityEngine.Application.identifier.Contains("com.jallevik.sm2018")) &&
                (!PlayerPrefs.HasKey("hasdatapackchanged") || PlayerPrefs.GetInt("hasdatapackchanged") == 0);
            // The override holds only for country code DE or an application identifier containing
            // the given string, and only while hasdatapackchanged is missing or 0.
            if (packID != this.CurrentNamePackID || overrideBecauseGermanGetsWeirdGames)
            {
                // An empty packName keeps the previously saved name.
                if (packName != string.Empty)
                {
                    PlayerPrefs.SetString("namepackname", packName);
                }

                if (packID == 16)
                {
                    // Default data pack, use the one from the resources folder

                    if (this.CustomerCountryCode == "DE")
                    {
                        // With country code DE, even this pack is downloaded rather than read from
                        // resources.
                        this.LoadNamePackFromWeb(packID, packName);
                    }
                    else
                    {
                        this.LoadNamePackFromResources();
                    }
                }
                else
                {
                    this.LoadNamePackFromWeb(packID, packName);
                }
                // The flag and the selected ID are stored only after a load that did not throw.
                PlayerPrefs.SetInt("hasdatapackchanged", 1);
                PlayerPrefs.SetInt("selectednamepackid", (int)packID);

                // Save the named pack ID into mysql for this club
                AjaxRequest request = this.gameObject.AddComponent<AjaxRequest>();
                Dictionary<string, string> vars = new Dictionary<string, string>();

                vars.Add("action", "setdatapack");
                vars.Add("custid", PlayerPrefs.GetString("prefservercid"));
                // The post sends CurrentNamePackID, not packID; LoadNamePackFromWeb sets it to
                // packID once the pack has been processed.
                vars.Add("datapackid", this.CurrentNamePackID.ToString());
                this.DatabaseNamePackID = this.CurrentNamePackID;

                // The reply is ignored, so the post's success or failure changes no local state.
                request.Post(vars, delegate (WWW www)
                {
                });
            }

            ModalController.Instance().CloseAllModals();
        }

        /// <summary>
        /// Stores packID in PlayerPrefs and posts CurrentNamePackID as it stands when called;
        /// DatabaseNamePackID is updated locally at once, without waiting for the reply.
        /// </summary>
        public void SendDatapackChangedFlagToDB(int packID)
        {
            PlayerPrefs.SetInt("hasdatapackchanged", 1);
            PlayerPrefs.SetInt("selectednamepackid", (int)packID);

            // Save the named pack ID into mysql for this club
            AjaxRequest request = this.gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> vars = new Dictionary<string, string>();

            vars.Add("action", "setdatapack");
            vars.Add("custid", PlayerPrefs.GetString("prefservercid"));
            vars.Add("datapackid", Game.instance.CurrentNamePackID.ToString());
            Game.instance.DatabaseNamePackID = Game.instance.CurrentNamePackID;

            request.Post(vars, delegate (WWW www)
            {
            });
        }

        /// <summary>
        /// Two blocking downloads on the calling thread: the first returns JSON whose filename
        /// field names the pack file, and the second fetches that file. A WebClient failure or a
        /// malformed reply throws out of this method before CurrentNamePackID changes, so the
        /// previous ID stays.
        /// </summary>
        public void LoadNamePackFromWeb(int packID, string packName)
        {
            string url = AjaxRequest.GAME_SERVER_URL + "sp-name-pack-download.php?packid=" + packID;

            // get the pack data from the website
            using (WebClient wc = new WebClient())
            {
                // get definitions from name pack database
                string downloadData = wc.DownloadString(url);

                SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(downloadData);
                string actualData = ((string)json["filename"]).Replace("//", "http://");

                // download the actual file using the actual name
                wc.Encoding = Encoding.UTF8;
                // The client's encoding is set to UTF-8 only for this second download; the JSON
                // request used its default.
                string actualDataRetrieved = wc.DownloadString(actualData);

                this.ProcessNamePackData(actualDataRetrieved);

                // The ID changes only after the data has been applied.
                this.CurrentNamePackID = packID;

                if (packName != string.Empty)
                {
                    this.CurrentNamePackName = packName;
                }
            }
        }

        /// <summary>
        /// Resets the tables that PopulateStaticData appends to or guards with ContainsKey; without
        /// it a second population would find every cup code already present and fill slot 1 instead
        /// of slot 0, and would append a second season log per competition. g_CountryData,
        /// g_continentalCompetitions and g_playerclub_int are left as they are.
        /// </summary>
        private void ClearStaticData()
        {
            this.g_continental_seasonlog = new List<ContinentalSeasonLogDictionary>();
            this.g_CupData = new Dictionary<string, CupData[]>();
            this.g_LeagueData = new Dictionary<int, LeagueData>();
            this.g_ClubDataLastClubIndex = 0;
            this.g_ClubData = new Dictionary<short, Club>();
            this.g_ClubDataIDLookup = new Dictionary<short, short>();
            this.g_clubdata_transferlist = new Dictionary<int, ListInt>();
            this.g_StadiumData = new Dictionary<int, StadiumData>();
            this.g_StadiumDataIDLookup = new Dictionary<int, int>();
            this.g_ManagerData = new Dictionary<int, ManagerData>();
            this.g_PlayerData = new Dictionary<int, PlayerData>();
            this.g_playerDataIDLookup = new Dictionary<int, int>();
            this.g_PlayerData_NextPlayerID = 0;
            this.g_ClubPlayer = new Dictionary<short, ClubPlayer>();
            this.g_playerclub = new Dictionary<int, short>();
        }

        /// <summary>
        /// Sections are read in a fixed order: countries (0), continental competitions (10) with
        /// their entrants (11) and stadiums (12), cups (13), leagues (1), clubs (2), stadiums (3),
        /// managers (8), players (4), attributes (9), rivals (7), squads and transfers (5), cup
        /// stadiums (14) and league game times (15). Later sections only link to entries made by
        /// earlier ones, so this order must be kept.
        /// </summary>
        private void PopulateStaticData(string LoadedDataFilename = null)
        {
            int i;
            int j;
            int k;
            int numStadiums;
            int numCups;
            int numLeagues;
            int numClubs;
            int numPlayers;
            int numAttributes;
            int numPlayerPositions;
            int numManagers;
            int numLeagueTeams;
            int numContinentalCompetitions;
            int numContinentalOrderEntry;
            int numContinentalCupStadiums;
            int numStadiumsForCup;
            int numCupGameTimes;
            string defaultDataFile = "DataFile-2018-11";
            // Loaded from Resources as text; a missing asset leaves file null, and the next line
            // then throws.
            TextAsset file = Resources.Load(defaultDataFile) as TextAsset;

            // Read custom data file from disk
            string strStream = file.ToString();
            string[] dataChunks = strStream.Split('\x0001');

            LogConsole("Split data and got " + dataChunks.Length + " sections");


            // Country data
            string[] chunks = dataChunks[0].Split('\x0002');

            for (i = 0; i < chunks.Length; i++)
            {
                string[] countryData = chunks[i].Split('\x0003');

                // Keyed by field 0, so a repeated country id overwrites the earlier entry.
                this.g_CountryData[int.Parse(countryData[0])] = new CountryData(countryData);
                if (countryData[14] != string.Empty)
                {
                }
            }

            // Continental cups
            chunks = dataChunks[10].Split('\x0002');
            numContinentalCompetitions = chunks.Length;

            for (i = 0; i < numContinentalCompetitions; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int cupKey = int.Parse(chunkArr[0]);

                if (this.g_continentalCompetitions.ContainsKey(cupKey))
                {
                    // A repeated competition id replaces the whole entry, dropping associations
                    // and entrants added for it earlier.
                    this.g_continentalCompetitions[cupKey] = new ContinentalComp();
                }
                else
                {
                    this.g_continentalCompetitions.Add(cupKey, new ContinentalComp());
                }

                this.g_continentalCompetitions[cupKey].competitionid = cupKey;
                // The file's name in field 1 is used only once a pack change has been recorded;
                // otherwise the name is a numbered placeholder.
                if (PlayerPrefs.GetInt("hasdatapackchanged") == 1)
                {
                    this.g_continentalCompetitions[cupKey].name = chunkArr[1];
                }
                else
                {
                    this.g_continentalCompetitions[cupKey].name = "Continental " + cupKey.ToString();
                }
                this.g_continentalCompetitions[cupKey].numclubs = int.Parse(chunkArr[2]);
                this.g_continentalCompetitions[cupKey].numgroups = int.Parse(chunkArr[3]);
                this.g_continentalCompetitions[cupKey].LogoFilename = chunkArr[4];

                // Competitions 2, 3 and 4 get start months 3, 4 and 6; the others keep the
                // default.
                if (chunkArr[0] == "2")
                {
                    this.g_continentalCompetitions[cupKey].startmonth = 3;
                }
                else if (chunkArr[0] == "3")
                {
                    this.g_continentalCompetitions[cupKey].startmonth = 4;
                }
                else if (chunkArr[0] == "4")
                {
                    this.g_continentalCompetitions[cupKey].startmonth = 6;
                }



                // Fixed continent ids per competition key; keys outside 0 to 4 get none.
                switch (cupKey)
                {
                    case 0:
                        this.g_continentalCompetitions[cupKey].continents.Add(1);
                        break;
                    case 1:
                        this.g_continentalCompetitions[cupKey].continents.Add(1);
                        break;
                    case 2:
                        this.g_continentalCompetitions[cupKey].continents.Add(3);
                        this.g_continentalCompetitions[cupKey].continents.Add(2);
                        break;
                    case 3:
                        this.g_continentalCompetitions[cupKey].continents.Add(4);
                        this.g_continentalCompetitions[cupKey].continents.Add(6);
                        break;
                    case 4:
                        this.g_continentalCompetitions[cupKey].continents.Add(3);
                        this.g_continentalCompetitions[cupKey].continents.Add(2);
                        break;
                }


                // From field 5 on, the fields come in pairs of association id and minimum teams
                // until they run out. Example for competition 1: fields 5 to 8 holding 7, 3, 9, 1
                // give association 7 with minteams 2 and association 9 with 0, because one is
                // taken off and the result floored at 0.
                k = 5;
                while (true)
                {
                    if (chunkArr.Length > k && chunkArr[k] != null)
                    {
                        int assocID = int.Parse(chunkArr[k]);
                        ContinentalCompAssocInfo assocInfo = new ContinentalCompAssocInfo();

                        assocInfo.associd = assocID;
                        if (cupKey == 1)
                        {
                            assocInfo.minteams = Math.Max(int.Parse(chunkArr[k + 1]) - 1, 0);
                        }
                        else
                        {
                            assocInfo.minteams = int.Parse(chunkArr[k + 1]);
                        }

                        this.g_continentalCompetitions[cupKey].associations.Add(assocInfo);
                    }
                    else
                    {
                        break;
                    }

                    k += 2;
                }

                this.g_continental_seasonlog.Add(new ContinentalSeasonLogDictionary());
            }

            chunks = dataChunks[11].Split('\x0002');
            numContinentalOrderEntry = chunks.Length;
            for (i = 0; i < numContinentalOrderEntry; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int comptype = int.Parse(chunkArr[0]);

                if (this.g_continentalCompetitions.ContainsKey(comptype) && this.g_continentalCompetitions[comptype] != null)
                {
                    // Field 2 picks the list for the club in field 1: 0 qualifiers.InCup, 1
                    // playoffAutoQualifyClubs, 2 clubs; any other value is ignored.
                    int teamType = int.Parse(chunkArr[2]);

                    if (teamType == 0)
                    {
                        this.g_continentalCompetitions[comptype].qualifiers.InCup.Add(short.Parse(chunkArr[1]));
                    }
                    else if (teamType == 1)
                    {
                        this.g_continentalCompetitions[comptype].playoffAutoQualifyClubs.Add(short.Parse(chunkArr[1]));
                    }
                    else if (teamType == 2)
                    {
                        this.g_continentalCompetitions[comptype].clubs.Add(short.Parse(chunkArr[1]));
                    }
                }
                else
                {
                    // Entrants for competitions missing from section 10 are logged and dropped,
                    // which is why section 10 is read first.
                    LogConsole("ERROR - populateStaticData() - continental cup " + chunkArr[0] + " was undefined when trying to add a default entrant");
                }
            }

            // Each row adds the stadium id in field 1 to its competition's stadiums list.
            chunks = dataChunks[12].Split('\x0002');
            numContinentalCupStadiums = chunks.Length;
            for (i = 0; i < numContinentalCupStadiums; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int comptype = int.Parse(chunkArr[0]);

                if (this.g_continentalCompetitions.ContainsKey(comptype) && this.g_continentalCompetitions[comptype] != null)
                {
                    this.g_continentalCompetitions[comptype].stadiums.Add(int.Parse(chunkArr[1]));
                }
                else
                {
                    LogConsole("ERROR - populateStaticData() - continental cup " + chunkArr[0] + " was undefined when trying to add a cup final stadium for it");
                }
            }

            chunks = dataChunks[13].Split('\x0002');
            numCups = chunks.Length;

            for (i = 0; i < numCups; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                string chunkID = chunkArr[0];
                string linkedLeague = chunkArr[1];
                string associationID = chunkArr[2];

                // The first record for a cup code creates the four-slot array with slots 0 and 2,
                // plus slot 3 for continent 1; every later record for that code overwrites slot 1.
                if (!this.g_CupData.ContainsKey(chunkID))
                {
                    this.g_CupData.Add(chunkID, new CupData[4]);
                    this.g_CupData[chunkID][0] = new CupData();

                    // Hack in the special cases of the cup names for uruguay
                    if (chunkID == "URU")
                    {
                        // Only URU gets a slot-0 name at this point; every other code starts empty
                        // and is named later by the name pack.
                        this.g_CupData[chunkID][0].Name = CountryData.GetNationality(CountryData.GetCountryIDFromCode(chunkID)) + " " + Translation.GetText("cup");
                        this.g_CupData[chunkID][0].LogoFilename = string.Empty;
                        this.g_CupData[chunkID][0].stadiumID = new List<int>();
                    }
                    else
                    {
                        this.g_CupData[chunkID][0].Name = string.Empty;
                        this.g_CupData[chunkID][0].LogoFilename = string.Empty;
                        this.g_CupData[chunkID][0].stadiumID = new List<int>();
                    }

                    this.g_CupData[chunkID][2] = new CupData();
                    // The shield's name comes from the translated nationality-shield template,
                    // with the country's nationality substituted.
                    this.g_CupData[chunkID][2].Name = Helpers.TemplateReplace(Translation.GetText("nationality-shield"), new Dictionary<string, string> { { "Nationality", CountryData.GetNationality(CountryData.GetCountryIDFromCode(chunkID)) } });
                    this.g_CupData[chunkID][2].LogoFilename = "communityshieldlogo";
                    this.g_CupData[chunkID][2].stadiumID = new List<int>();

                    if (CountryData.GetContinent(CountryData.GetCountryIDFromCode(chunkID)) == 1)
                    {
                        this.g_CupData[chunkID][3] = new CupData();
                        this.g_CupData[chunkID][3].Name = "Super Cup";
                        this.g_CupData[chunkID][3].LogoFilename = "supercuplogo";
                        this.g_CupData[chunkID][3].stadiumID = new List<int>();
                    }
                }
                else
                {
                    this.g_CupData[chunkID][1] = new CupData();
                    this.g_CupData[chunkID][1].Name = string.Empty;
                    this.g_CupData[chunkID][1].LogoFilename = string.Empty;
                    this.g_CupData[chunkID][1].stadiumID = new List<int>();
                }
            }


            // League data
            chunks = dataChunks[1].Split('\x0002');
            numLeagues = chunks.Length;

            // Each league takes five consecutive records, of which only the first three are read:
            // the league fields, its team ids and its game times. The section's record count must
            // therefore be a multiple of five.
            for (i = 0; i < numLeagues; i += 5)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                string[] teamChunks = chunks[i + 1].Split('\x0003');
                string[] gameTimeChunks = chunks[i + 2].Split('\x0003');

                short[] team = new short[teamChunks.Length];
                for (j = 0; j < teamChunks.Length; j++)
                {
                    team[j] = short.Parse(teamChunks[j]);
                }

                short[] gameTime = new short[gameTimeChunks.Length];
                for (j = 0; j < gameTimeChunks.Length; j++)
                {
                    gameTime[j] = short.Parse(gameTimeChunks[j]);
                }

                // Keyed by field 0; LeagueData receives the header fields along with the parsed
                // team and game-time arrays.
                this.g_LeagueData[int.Parse(chunkArr[0])] = new LeagueData(chunkArr, team, gameTime);
            }

            // Club data
            chunks = dataChunks[2].Split('\x0002');
            numClubs = chunks.Length;
            for (i = 0; i < numClubs; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                short clubkey = short.Parse(chunkArr[0]);
                if (clubkey > this.g_ClubDataLastClubIndex)
                {
                    this.g_ClubDataLastClubIndex = clubkey;
                }

                this.g_ClubData[clubkey] = new Club(chunkArr);
                // Field 18 is the club's name-pack id, used by ProcessNamePackData.
                this.g_ClubDataIDLookup[short.Parse(chunkArr[18])] = clubkey;

                if (!this.g_clubdata_transferlist.ContainsKey(clubkey))
                {
                    this.g_clubdata_transferlist.Add(int.Parse(chunkArr[0]), new ListInt());
                }
            }

            // Stadium data
            chunks = dataChunks[3].Split('\x0002');
            numStadiums = chunks.Length;
            for (i = 0; i < numStadiums; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                this.g_StadiumData[int.Parse(chunkArr[0])] = new StadiumData(chunkArr);
                // Field 7 is the stadium's name-pack id, which feeds g_StadiumDataIDLookup.
                this.g_StadiumDataIDLookup[int.Parse(chunkArr[7])] = int.Parse(chunkArr[0]);
            }

            // Manager data 
            chunks = dataChunks[8].Split('\x0002');
            numManagers = chunks.Length;
            for (i = 0; i < numManagers; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                // Only records whose field 7 is 1 are loaded.
                if (chunkArr[7] == "1")
                {
                    this.g_ManagerData[int.Parse(chunkArr[0])] = new ManagerData(chunkArr);
                }
            }

            // Load game player instances
            j = 0;

            chunks = dataChunks[4].Split('\x0002');
            numPlayers = chunks.Length;

            for (i = 0; i < numPlayers; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');

                int id = int.Parse(chunkArr[0]);

                // Ids of 0 or below are skipped, and j keeps the highest id loaded. Example: ids 1
                // to 5000 make g_PlayerData_NextPlayerID 5001.
                if (id > 0)
                {
                    this.g_PlayerData[id] = new PlayerData(chunkArr);

                    if (id > j)
                    {
                        j = id;
                    }

                    // Field 16, the name-pack id, is optional; shorter records get no lookup
                    // entry.
                    if (chunkArr.Length > 16)
                    {
                        this.g_playerDataIDLookup[int.Parse(chunkArr[16])] = id;
                    }
                }
            }

            this.g_PlayerData_NextPlayerID = j + 1;
            // Respawned players take the ids after the data file's; generated names come from those below.
            this.g_player_respawnprofile.firstRespawnPlayerId = this.g_PlayerData_NextPlayerID;


            /* Assign player's traits */
            chunks = dataChunks[9].Split('\x0002');
            numAttributes = chunks.Length;

            for (i = 0; i < numAttributes; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int playerID = int.Parse(chunkArr[0]);

                // Attribute rows for unknown players are ignored, so players must be loaded first.
                if (this.g_PlayerData.ContainsKey(playerID))
                {
                    this.g_PlayerData[playerID].SetAttributeData(chunkArr);
                }
            }

            /* Setup rivals lists */
            chunks = dataChunks[7].Split('\x0002');
            numLeagueTeams = chunks.Length;
            for (i = 0; i < numLeagueTeams; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                short clubA = short.Parse(chunkArr[0]);
                short clubB = short.Parse(chunkArr[1]);

                // A rivalry is stored in both directions, and only when both clubs exist.
                if (Club.Exists(clubA) && Club.Exists(clubB))
                {
                    this.g_ClubData[clubA].Rivals.Add(clubB);
                    this.g_ClubData[clubB].Rivals.Add(clubA);
                }
            }

            /* Setup players in clubs */
            chunks = dataChunks[5].Split('\x0002');
            numPlayerPositions = chunks.Length;
            for (i = 0; i < numPlayerPositions; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int playerId = int.Parse(chunkArr[0]);
                short clubId = short.Parse(chunkArr[1]);

                // First pass: each player joins the club in field 1, with DateTime.MinValue passed
                // as the date.
                if (PlayerData.PlayerExists(playerId) && Club.Exists(clubId))
                {
                    if (!this.g_ClubPlayer.ContainsKey(clubId))
                    {
                        this.g_ClubPlayer.Add(clubId, new ClubPlayer());
                    }

                    ClubPlayer.AddPlayer(clubId, playerId, DateTime.MinValue);

                    this.g_playerclub[playerId] = clubId;
                    this.g_playerclub_int[playerId] = clubId;
                }
            }

            /* Do transfers */
            for (i = 0; i < numPlayerPositions; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');

                int playerId = int.Parse(chunkArr[0]);
                short clubId = short.Parse(chunkArr[1]);

                // Second pass, after every squad is built: a nonzero field 2 gives fromClubId, and
                // the player is moved from clubId's squad to fromClubId's, with a history entry
                // and g_playerclub updated while g_playerclub_int keeps clubId. The removal relies
                // on the first pass having added the player.
                if (PlayerData.PlayerExists(playerId) && Club.Exists(clubId) && chunkArr.Count() >= 3)
                {
                    short fromClubId = short.Parse(chunkArr[2]);

                    if (fromClubId != 0 && Club.Exists(clubId) && Club.Exists(fromClubId))
                    {
                        short oldTransferClubId = clubId;

                        // Move that permanent transferred player to the correct club
                        Transfers.addTransferToHistory(playerId, fromClubId, oldTransferClubId, -1, DateTime.MinValue);

                        this.g_playerclub[playerId] = fromClubId;
                        ClubPlayer.RemovePlayer(oldTransferClubId, playerId);
                        ClubPlayer.AddPlayer(fromClubId, playerId, DateTime.MinValue);
                    }
                }
            }

            chunks = dataChunks[14].Split('\x0002');
            numStadiumsForCup = chunks.Length;
            for (i = 0; i < numStadiumsForCup; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');

                // Field 2 is a cup code and field 1 a stadium id; the stadium is added once to
                // every filled slot of that code.
                if (this.g_CupData.ContainsKey(chunkArr[2]))
                {
                    foreach (CupData foo in this.g_CupData[chunkArr[2]])
                    {
                        if (foo != null && !foo.stadiumID.Contains(int.Parse(chunkArr[1])))
                        {
                            foo.stadiumID.Add(int.Parse(chunkArr[1]));
                        }
                    }
                }
            }

            chunks = dataChunks[15].Split('\x0002');
            numCupGameTimes = chunks.Length;
            for (i = 0; i < numCupGameTimes; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                int leagueId = int.Parse(chunkArr[0]);
                // Only rows whose field 5 reads League and whose league exists are used; the pair
                // of field 1 and the date parsed from field 2, in the current culture, is appended
                // to that league's GameTimes.
                if (chunkArr[5] == "League" && this.g_LeagueData.ContainsKey(leagueId))
                {
                    KeyValuePair<int, DateTime> dateToAdd = new KeyValuePair<int, DateTime>(int.Parse(chunkArr[1]), DateTime.Parse(chunkArr[2]));
                    this.g_LeagueData[leagueId].GameTimes.Add(dateToAdd);
                }
            }
        }

        /// <summary>
        /// Reloads only section 8's managers from the bundled file, with the same field 7 filter;
        /// entries with the same id are overwritten and all others are kept.
        /// </summary>
        public void PopulateManagerDataAfterLoad()
        {
            TextAsset file = Resources.Load("DataFile-2018-11") as TextAsset;
            String strStream = file.ToString();
            string[] dataChunks = strStream.Split('\x0001');

            LogConsole("Split data and got " + dataChunks.Length + " sections");

            string[] chunks = dataChunks[8].Split('\x0002');
            int numManagers = chunks.Length;

            for (int i = 0; i < numManagers; i++)
            {
                string[] chunkArr = chunks[i].Split('\x0003');
                if (chunkArr[7] == "1")
                {
                    this.g_ManagerData[int.Parse(chunkArr[0])] = new ManagerData(chunkArr);
                }
            }
        }

        /// <summary>
        /// Creates trophy entries for the current user's association: its leagues, its country's
        /// cups and every continental competition. Entries are keyed by name and never replaced, so
        /// calling this again only adds names not already present.
        /// </summary>
        public void AddTrophies()
        {
            foreach (int LeagueKey in instance.g_LeagueData.Keys)
            {

                if (instance.g_LeagueData[LeagueKey].AssociationID == GetCurrentUserClub(instance.g_currUser).AssociationID)
                {
                    LeagueData myLeague = instance.g_LeagueData[LeagueKey];

                    List<int> startDates = new List<int>();
                    List<int> endDates = new List<int>();

                    // The Honours map is copied into two parallel lists in the same order, its
                    // values into startDates and its keys, the club ids, into endDates.
                    foreach (short clubID in myLeague.Honours.Keys)
                    {
                        startDates.Add(myLeague.Honours[clubID]);
                        endDates.Add(clubID);
                    }

                    if (!this.g_trophies.ContainsKey(myLeague.Name))
                    {
                        this.g_trophies[myLeague.Name] = new Trophy(startDates, endDates, myLeague.Name, "League - " + (LeagueKey));
                    }
                }
            }

            // The user's country code indexes g_CupData; a code with no cup entry throws
            // KeyNotFoundException.
            for (int i = 0; i < g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)].Length; i++)
            {
                if (g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)][i] != null)
                {
                    CupData foo = g_CupData[CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID)][i];
                    string subtitle = CountryData.GetCode(GetCurrentUserClub(instance.g_currUser).AssociationID) + " - " + i;
                    // Slots 2 and 3 get fixed subtitles; slots 0 and 1 use the country code, a
                    // dash and the slot index.
                    if (i == 2)
                    {
                        subtitle = "CommunityShield";
                    }
                    else if (i == 3)
                    {
                        subtitle = "EuroSuperCup";
                    }

                    if (!this.g_trophies.ContainsKey(foo.Name))
                    {
                        this.g_trophies[foo.Name] = new Trophy(new List<int>(), new List<int>(), foo.Name, subtitle);
                    }

                }


            }

            // Every continental competition is added, whatever the user's association.
            foreach (ContinentalComp comp in g_continentalCompetitions.Values)
            {
                if (!this.g_trophies.ContainsKey(comp.name))
                {
                    this.g_trophies[comp.name] = new Trophy(new List<int>(), new List<int>(), comp.name, "Cont - " + (comp.competitionid));
                }
            }

        }
        /// <summary>
        /// Opens the job offers modal and returns true only when more than 8 league games have been
        /// played, GetRand() % 60 is 0, and the manager's current club reputation exceeds the
        /// club's average rating; with debug processing on it always returns false.
        /// </summary>
        public bool checkedManagerSackng()
        {
            if (DEBUG_TOOLS_PROCESSING)
            {
                return false;
            }
            int ClubID = this.ManagedClub[g_currUser].ClubID;
            // Drawn on every call even when the games test fails, so the generator moves on with
            // each check.
            int Sackchance = instance.Random.GetRand() % 60;
            short currgames = Club.GetNumberOfLeagueGamesPlayed(this.ManagedClub[g_currUser].ClubID);

            if (currgames > 8 && Sackchance == 0 && instance.ManagedProfile.CalculateCurrentClubManagerRep() > Club.GetAverageRating(this.ManagedClub[g_currUser].ClubID))
            {
                ModalController.Instance().showJobOffersModal();
                return true;
            }

            return false;
        }
    }
}
