/*
 * Handles the season and match-day side of the game through the Game singleton. It picks a
 * league-progress message for the user and rolls the chosen countries whose top division starts
 * this month into their next season. After that it retires and respawns players, re-initialises
 * continental competitions, finds a club's next fixture and sets the career start date. Around
 * each match, PreFixture loads both teams under a seed built from the fixture, reduces bans by one
 * and settles the attendance before it puts the old seed back. SaveFixtureFromSE copies the match
 * engine's statistics into the Fixture and picks the man of the match through FindSeMoM. Most
 * methods read and write shared state on instance, such as g_season, g_association, ManagedProfile
 * and the managed club of g_currUser.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml.Serialization;
using cyberio;
using SimpleJSON;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Picks one translated progress message from the user's club's league position and queues
        /// it under message id 21. A position in the lower half of the table, measured against half
        /// the league's team count, always gets the relegation-zone text.
        /// </summary>
        public void sendUserProgressMessage()
        {
            Int16 clubid = GetCurrentUserClubID();
            Int16 associd = Club.GetAssociationID(clubid);
            byte leagueposition = Club.GetLeaguePosition(clubid);
            byte division = Club.GetDivision(clubid);
            int continentid = CountryData.GetContinent(Club.GetAssociationID(clubid));
            int leaguedataid = Club.GetLeagueDataId(clubid);
            // g_LeagueData is indexed by the club's league data id, so that id must be one of its
            // keys.
            byte numLeagueTeams = g_LeagueData[leaguedataid].NumTeams;
            string msgToShow = null;
            // Integer division halves the team count, so in a 20-team league positions below 10
            // take this branch and later ones fall to the relegation-zone text; with 19 teams the
            // cut is also below 9.
            if (leagueposition < (numLeagueTeams / 2))
            {
                // Division 0 in continent 1 is tested before the position check below, so a
                // top-half club there gets this text even at position 3.
                if (division == 0 && continentid == 1)
                {
                    msgToShow = Translation.GetText("string-msg-progress-top-half-top-table-europe");    // You've reached the top half of the table"; 
                }

                else if (leagueposition <= 5)
                {
                    msgToShow = Translation.GetText("string-msg-progress-top-5-january-window");    // "Top 5 with the January window approaching..."; 
                }

                else
                {
                    msgToShow = Translation.GetText("string-msg-progress-promotion-place-not-top-league");    // You've reached a promotion place but you're not in the top league."; 
                }
            }

            else
            {
                msgToShow = Translation.GetText("string-msg-progress-relegation-zone");    // You're in the relegation zone";
            }

            // Translation.GetText is the only source of msgToShow here, so this guard skips
            // queueing when it hands back null.
            if (msgToShow != null)
            {
                Messages.Add(21, new object[] { msgToShow });
            }
        }

        /// <summary>
        /// Rolls each chosen country whose top division starts a season in the current month into
        /// its next season. It then recalculates tables and runs the monthly retirement, respawn
        /// and continental-competition steps; those follow-up calls run even when no country is
        /// due.
        /// </summary>
        public void BringSeasonsUpToDate()
        {
            Helpers.NotFullyPorted();

            DateTime datenow = this.CurrentDate;
            // monthNow is read before the two-hour shift below. Every month test here and in the
            // follow-up calls therefore uses the unshifted date's month, while datenow, used for
            // season lookups, is two hours earlier.
            int monthNow = datenow.Month;
            LogConsole("Game::bringSeasonsUpToDate() - current date: " + datenow + " current month: " + monthNow);

            // brings previous seasons up to date
            datenow = datenow.AddHours(-2);
            LogConsole("Game::bringSeasonsUpToDate() - taken an hour off current date, now: " + datenow);

            List<int> countriesToInit = new List<int>();

            // Only the month of the top division's SeasonOneStart is compared with monthNow;
            // SeasonOneEnd is read only for logging. Countries with no top division are skipped
            // with a warning.
            for (int i = 0, nLen = this.ChosenCountries.Count; i < nLen; i++)
            {
                int associd = this.ChosenCountries[i];

                LeagueData topDivisionLeagueData = Association.GetTopDivision(associd);
                if (topDivisionLeagueData == null)
                {
                    LogConsole("WARNING: GAME_bringSeasonsUpToDate() - Top division was null for associd: ' + associd + ' - not bringing seasons up to date"); 
                    continue;
                }

                byte monthSeasonStarts = topDivisionLeagueData.SeasonOneStart;
                byte monthSeasonEnds = topDivisionLeagueData.SeasonOneEnd;

                LogConsole("Game::bringSeasonsUpToDate() - season end month: " + monthSeasonEnds);

                if (monthNow == monthSeasonStarts)
                {
                    LogConsole("Game::bringSeasonsUpToDate() - found association " + associd + " is due to start a new season this month. Addding to list of assocs to process");
                    countriesToInit.Add(associd);
                }
            }
            int numAssocsToInit = countriesToInit.Count;
            LogConsole("Game::bringSeasonsUpToDate() - found " + numAssocsToInit + " associations that need to be brought up to date");

            // first makes the season counters and analytics events below fire once per call,
            // however many countries roll over together.
            bool first = true;
            for (int i = 0; i < numAssocsToInit; i++)
            {
                int associd = countriesToInit[i];

                // before calling init the season, make sure the current season is ok                  

                // get all the seasons
                List<string> seasonIDs = Association.GetAllSeasonIDsForDate(associd, datenow);

                // When several season IDs cover the shifted date, the last one in the returned
                // list is taken as the current season; currentSeasonID stays String.Empty when the
                // list is empty.
                string currentSeasonID = String.Empty;
                if (seasonIDs.Count > 0)
                {
                    currentSeasonID = seasonIDs[seasonIDs.Count - 1];
                    // The old season's log is handled here, before Season.Init starts the next
                    // season for the same association.
                    if (Season.SeasonLogExists(associd, currentSeasonID))
                    {
                        Season.ProcessSeasonLog(associd, Season.CreateOrGetSeasonLog(associd, currentSeasonID));
                    }
                    else
                    {
                        // should only happen for development purposes
                        Game.LogConsole("Game::BringSeasonsUpToDate() - no seasonlog existed for season " + currentSeasonID + " of assoc " + associd + " - pretty sure this is bad");                        
                    }
                }

                string nextSeason = Season.GetNextSeasonID(currentSeasonID);
                 // Adds an empty SeasonHistory for the next season to the managed club's career
                 // entry unless one exists, so a repeated call adds no duplicate key.
                 // CareerHistory is indexed directly by the managed club's ClubID, so that entry
                 // must already exist.
                 if ((!instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.ContainsKey(nextSeason)))
                    instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.Add(nextSeason, new SeasonHistory());

                // Season.Init gets the shared g_season and the association's start date for the
                // new season, and runs once per due association.
                Season.Init(nextSeason, this.g_season, associd, Association.GetSeasonStartDate(associd, nextSeason), false);
                if (first)
                {
                    NumSeasonsPlayed++;
                    NumSeasonsPlayedThisSave++;
                    TrackCustomEvent(NumSeasonsPlayedThisSave, NumSeasonsPlayed, "SeasonComplete", null);

                    // NumSeasonsPlayedThisSave has just been incremented, so these events fire
                    // only on the call that brings it to exactly 5 or exactly 10. The same custId
                    // and save slot go to three analytics services, with the slot as text for
                    // AppsFlyer.
                    if (NumSeasonsPlayedThisSave == 5)
                    {
                        String custId = PlayerPrefs.GetString("prefservercid");
                        var dict = new Dictionary<String, object> {
						{"custId", custId},
						{"SlotNum", Save.currentSlot}
					};
                        AppsFlyerPluginWrapper.TrackRichEvent("FifthSeasonComplete", new Dictionary<String, String>()
                    {
                            {"custId", custId},
                            {"SlotNum", Save.currentSlot.ToString()}
					});
                        UnityEngine.Analytics.Analytics.CustomEvent("FifthSeasonComplete", dict);
                        FacebookManager.CustomEvent("FifthSeasonComplete", dict);
                    }
                    else if (NumSeasonsPlayedThisSave == 10){
                        String custId = PlayerPrefs.GetString("prefservercid");
                        var dict =  new Dictionary<String, object> {
						{"custId", custId},
						{"SlotNum", Save.currentSlot}
					};
                        AppsFlyerPluginWrapper.TrackRichEvent("TenthSeasonComplete", new Dictionary<String, String>()
                    {
                            {"custId", custId},
                            {"SlotNum", Save.currentSlot.ToString()}
					});
                        UnityEngine.Analytics.Analytics.CustomEvent("TenthSeasonComplete", dict);
                        FacebookManager.CustomEvent("TenthSeasonComplete", dict);
                    }

                    first = false;
                }
            }
            // These run after every due association has moved to its new season and work from
            // monthNow and the shifted date rather than from countriesToInit.
            Helpers.calculateTableEntries();
            this.ProcessMonthsRetirementsAndRespawns(monthNow);
            Game.ReInitialiseContinentalCompetitions(datenow, monthNow); 

            LogConsole("Game::bringSeasonsUpToDate() - done");           
        }

        /// <summary>
        /// Collects the associations whose division-1 league starts its season this month, adds the
        /// free-agent pool in month 8, retires players from each and respawns the collected players
        /// in one batch. The respawn profile is filled before any retirement or respawn call.
        /// </summary>
        public void ProcessMonthsRetirementsAndRespawns(int currentMonth)
        {
            instance.g_player_respawnprofile.FillRespawnProfile();
            List<int> assocsToRetire = new List<int>();
            List<int> playersToRespawn = new List<int>();
            
            foreach (int leaguedataid in this.g_LeagueData.Keys)
            {

                LeagueData leaguedata = g_LeagueData[leaguedataid];
		  	    int associd =  leaguedata.AssociationID;
                // The season ID used here is the current season of the managed club's association,
                // and it feeds the start-date lookup for every league in this loop.
                string currentseasonid = instance.g_association[this.ManagedClub[g_currUser].AssociationID].CurrentSeason;               
			    // Only leagues whose Division equals 1 count, and the start month comes from
			    // Association.GetSeasonStartDate rather than from SeasonOneStart as in
			    // BringSeasonsUpToDate.
			    if(leaguedata.Division == 1)
			    {                    			
                    DateTime seasonStartDate = Association.GetSeasonStartDate(associd, currentseasonid);

                    LogConsole("Game::BringSeasonsUpToDate() - association: " + CountryData.GetName(associd) + " (" + associd + "); currentMonth: " + currentMonth + " seasonStartMonth: " + seasonStartDate.Month);

                    if (currentMonth == seasonStartDate.Month)
				    {
                        DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Country to assocsToRetire List: " + CountryData.GetName(associd) + " (" + associd + ")");

                        LogConsole("Game::BringSeasonsUpToDate() - Process Association!");
                        assocsToRetire.Add(associd);
                    }
			    }
		    }

		    // free agents
		    if (currentMonth == 8)
		    {
                // Association id 2 is appended after the league scan, so in month 8 it is retired
                // last.
                DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Free Agents to assocsToRetire List: code " + 2);

                assocsToRetire.Add(2);
		    }


            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() assocsToRetire Array: " + Helpers.ObjectStringify(assocsToRetire));

            // sort out retirees
            for (int i = 0; i < assocsToRetire.Count; i++)
            {
                // Every RetireAssoc call gets the same playersToRespawn list, which is then passed
                // whole to Player.Respawn; the log below treats its contents as the retired
                // players.
                Player.RetireAssoc(assocsToRetire[i], playersToRespawn);
            }

            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() playersToRespawn: (retired players) count = " + playersToRespawn.Count() + " Array = " + Helpers.ObjectStringify(playersToRespawn) );

            // respawn players            
            Player.Respawn(playersToRespawn);

            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() finished." );
        }
             
        public void UpdateGlobalSeason(int associd, string seasonid)
        {
            Helpers.Deprecated();
        }

        /// <summary>
        /// Overload with no competition-type filter.
        /// </summary>
        public NextFixtureInfo GetNextFixture(Int16 clubid)
        {
            return this.GetNextFixture(clubid, null);
        }

        /// <summary>
        /// Returns the first fixture of clubid in a fixture set dated at or after CurrentDate,
        /// optionally limited to one competition type, or null when clubid is 0 or nothing matches.
        /// Sets are scanned in list order, so the result is the soonest only when the schedule is
        /// stored in date order.
        /// </summary>
        public NextFixtureInfo GetNextFixture(Int16 clubid, int? comptype)
        {
            if (clubid == 0)
            {
                return null;
            }

            Int16 associd = Club.GetAssociationID(clubid);
            DateTime datenow = CurrentDate;
            FixtureSetList fixtureSetList = this.g_season.Schedule.schedule;

            for (int i = 0, nLen = fixtureSetList.Count(); i < nLen; i++)
            {
                // The comparison includes the time of day, so a set dated 15:00 today is skipped
                // once CurrentDate reaches 15:01.
                if (fixtureSetList[i].Date >= datenow)
                {
                    for (int j = 0, jLen = fixtureSetList[i].Fixtures.Count; j < jLen; j++)
                    {
                        if (fixtureSetList[i].Fixtures[j].clubid[0] == clubid || fixtureSetList[i].Fixtures[j].clubid[1] == clubid)
                        {
                            // With a filter, a fixture of another competition type is passed over
                            // and scanning goes on, so a later fixture of the wanted type can
                            // still be returned.
                            if (comptype != null)
                            {
                                if (fixtureSetList[i].Fixtures[j].competitiontype != comptype || comptype == null)
                                {
                                    continue;
                                }
                            }

                            // leaguedataid is always null in the result.
                            return new NextFixtureInfo
                            {
                                leaguedataid = null,
                                date = fixtureSetList[i].Date,
                                fixture = fixtureSetList[i].Fixtures[j]
                            };
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets StartDate and CurrentDate to 14:00 on the day before the first season of this
        /// league's association starts. A season starting on day 10 of a month gives day 9 at
        /// 14:00, and a start on day 1 moves back into the previous month. LeagueDataID must be a
        /// key of g_LeagueData.
        /// </summary>
        public void SetStartDate(int LeagueDataID)
        {
            LogConsole("Game::setStartDate - leaguedataid: " + LeagueDataID);
            StartDate = DateTime.MinValue;
            StartDate = Association.GetFirstSeasonDetails(g_LeagueData[LeagueDataID].AssociationID).StartDate;
            StartDate = StartDate.AddDays(-1);
            StartDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 14, 0, 0);
            CurrentDate = StartDate;
        }

        /// <summary>
        /// Initialises each continental competition that is about to start. Competition ids 0 and 1
        /// look two months ahead, others one month, and id 4 is never handled here. Example: id 0
        /// with startmonth 9 is initialised when currentMonth is 7; id 3 with startmonth 9 when
        /// currentMonth is 8.
        /// </summary>
        public static void ReInitialiseContinentalCompetitions(DateTime currentdate, int currentMonth)
        {
            foreach (ContinentalComp comp in instance.g_continentalCompetitions.Values)
            {
                if (comp != null)
                {
                    int extraMonth = 1;
                    if(comp.competitionid == 0 || comp.competitionid == 1)
                    {
                        extraMonth = 2;
                    }
                    if (comp.startmonth == (currentMonth + extraMonth) && comp.competitionid != 4)
                    {
                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp id: " + comp.competitionid + " is due to be inited");
						// Only the competition's first continent is used. The first popular
						// country of it, in the order g_CountryData gives its keys, that has a
						// season covering the date one month ahead decides the season ID. The loop
						// then stops whether or not Init ran, so each competition is initialised
						// at most once per call.
						int continent = comp.continents[0];
                        foreach (int associd in instance.g_CountryData.Keys)
                        {
                            if (instance.g_CountryData[associd].Popular && CountryData.GetContinent(associd) == continent)
                            {
                                List<string> seasonids = Association.GetAllSeasonIDsForDate(associd, currentdate.AddMonths(1));

                                if (seasonids.Count > 0)
                                {
                                    string currentSeason = seasonids[seasonids.Count - 1];

                                    // Comparing SeasonID stops a competition from being
                                    // initialised twice for the same season when this runs in
                                    // successive months.
                                    if (comp.SeasonID != currentSeason)
                                    {
                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has not been inited yet for the new season (" + currentSeason + ")- initing");
                                        comp.Init(currentSeason);
                                    }
                                    else
                                    {
                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has already been inited for new season (" + currentSeason + ") - breaking out");
                                    }
                                    break;
                                }      
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overload for a match that is not a replay.
        /// </summary>
        public static void PreFixture(Fixture fixture, DateTime fixturetime)
        {
            PreFixture(fixture, fixturetime, false);
        }

        /// <summary>
        /// Prepares a fixture before it is played. It makes sure the user has a career entry for
        /// their club, checks both squads and seeds the random generator from the fixture. Unless
        /// the match is a replay it loads both teams, then it reduces match bans and sets
        /// fixture.attendance and, for some competition types, fixture.stadiumid. Random draws
        /// between the seed change and the restore at the end come from the fixture's seed.
        /// </summary>
        public static void PreFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
            Int16 userClubID = GetCurrentUserClubID();
            if (!instance.ManagedProfile.CareerHistory.ContainsKey(userClubID))
            {
                // The new entry is built from the club id, the current date and the current
                // season's ID.
                instance.ManagedProfile.CareerHistory.Add(userClubID, new CareerEntry(userClubID, instance.CurrentDate, instance.g_season.SeasonID));
            }

            // consistancy check
            if (fixture.competitiontype == 2)
            {
                Int16 associd1 = Club.GetAssociationID(fixture.clubid[0]);
                Int16 associd2 = Club.GetAssociationID(fixture.clubid[1]);
                if (associd1 != associd2)
                {
                    // badness has occured
                    Game.LogConsole("ERROR - GAME_prefixture() - " + fixture.clubid[0] + " v " + fixture.clubid[1] + " assocs do not match (please tell Robin)!!");
                }
            }

            // The squad health check runs before the seed change and also for replays, using the
            // home club's association.
            instance.MatchClubsSquadHealthCheck(fixture.clubid, Club.GetAssociationID(fixture.clubid[0]),fixture.competitiontype, fixture.competitionid);
          
            Game.LogConsole("Game::prefixture - " + fixture.clubid[0] + " v " + fixture.clubid[1] + " fixturetime: " + fixturetime + " replay: " + replay);
            // A club id of 0 is only logged; the method goes on with the fixture.
            if (fixture.clubid[0] == 0 || fixture.clubid[1] == 0)
            {
                Game.LogConsole("Game::prefixture - attempted to play game between undefined clubs (" + fixture.clubid[0] + "v" + fixture.clubid[1] + ")");
            }

            int oldseed = instance.Random.GetSeed();
            // The seed depends only on the game's Seed, the kick-off time in epoch seconds and the
            // two club ids, so the same fixture at the same time always gets the same seed; %
            // 32768 keeps its magnitude below 32768.
            int computedSeed = (instance.Seed + Extensions.GetEpochSeconds(fixturetime) + fixture.clubid[0] + fixture.clubid[1]) * 1234 % (32768);
            instance.Random.SetSeed(computedSeed);
            if (!replay)
            {
                bool managedMatch = false;

                int[] rotationChance = new int[2];
                int[] fatigueChance = new int[2];
                rotationChance[0] = 1;
                fatigueChance[0] = 1;
                rotationChance[1] = 1;
                fatigueChance[1] = 1;

                // managedMatch is true when either side is the user's club, and it is passed to
                // both LoadTeam calls.
                if ((fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID) || (fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID))
                {
                    managedMatch = true;
                }
                else
                {
                    managedMatch = false;
                }
                // rotationChance and fatigueChance start at 1 for both sides. Type 4 sets fatigue
                // to 0 and type 5 sets rotation to 0 and fatigue to 2. Any other type compares
                // team strengths and changes the values only when the gap is more than 60.
                if (fixture.competitiontype == 4)
                {
                    rotationChance[0] = 1;
                    fatigueChance[0] = 0;
                    rotationChance[1] = 1;
                    fatigueChance[1] = 0;
                }
                else if (fixture.competitiontype == 5)
                {
                    rotationChance[0] = 0;
                    fatigueChance[0] = 2;
                    rotationChance[1] = 0;
                    fatigueChance[1] = 2;
                }
                else
                {
                    int clubid1Strength = Team.GetStrength(fixture.clubid[0]);
                    int clubid2Strength = Team.GetStrength(fixture.clubid[1]);

                    // Example: strengths 100 and 170 give 160 < 170, so home gets rotation 0 and
                    // fatigue 1, away gets rotation 1 and fatigue 2. A gap of exactly 60 keeps all
                    // values at 1.
                    if (clubid1Strength + 60 < clubid2Strength)
                    {
                        rotationChance[0] = 0;
                        fatigueChance[0] = 1;
                        rotationChance[1] = 1;
                        fatigueChance[1] = 2;
                    }
                    else if (clubid1Strength > clubid2Strength + 60)
                    {
                        rotationChance[0] = 1;
                        fatigueChance[0] = 2;
                        rotationChance[1] = 0;
                        fatigueChance[1] = 1;
                    }
                }
                byte clubid1Morale = Club.GetAverageRating(fixture.clubid[0]);
                byte clubid2Morale = Club.GetAverageRating(fixture.clubid[1]);
                // The byte values are widened to int before subtracting, so a booster can be
                // negative: average ratings of 70 and 65 give home +5 and away -5.
                int homeMoraleBooster = clubid1Morale - clubid2Morale; 
                int awayMoraleBooster = clubid2Morale - clubid1Morale; 

                // Slot 0 of g_tm takes the home club and slot 1 the away club; a replay skips both
                // calls and leaves g_tm as it was.
                Team.LoadTeam(instance.g_tm[0], 0, fixture.clubid[0], fixturetime, managedMatch, fatigueChance[0], rotationChance[0], fixture.competitiontype, fixture.competitionid, homeMoraleBooster);
                Team.LoadTeam(instance.g_tm[1], 1, fixture.clubid[1], fixturetime, managedMatch, fatigueChance[1], rotationChance[1], fixture.competitiontype, fixture.competitionid, awayMoraleBooster);
            }
            else
            {
                Game.LogConsole("Game::prefixture() - this is a replayed game - not loading teams");
            }

            // expire all the bans at this point
            // this isn't 100 pc accurate, in that it doesn't take
            // into account whether a player has actually played yet
            // but as most bans are for 1 game, we can do this for the time being

            for (int i = 0; i < 2; i++)
            {
                Int16 clubid = fixture.clubid[i];
                // numPlayers comes from g_ClubPlayer[clubid].NumPlys but indexes the array from
                // ClubPlayer.GetPlayers, so it must not exceed that array's length.
                int[] playerids = ClubPlayer.GetPlayers(clubid).ToArray();
                int numPlayers = instance.g_ClubPlayer[clubid].NumPlys;

                // Type 4 reduces the bans held by the continental competition, type 5 touches no
                // bans, and every other type reduces the bans of the association keyed by
                // fixture.countryid. Each ban loses one match and is removed at 0, so a ban of 1
                // is gone after this fixture, and an entry already at 0 is removed without going
                // negative.
                if (fixture.competitiontype == 4)
                {
                    for (int j = 0; j < numPlayers; j++)
                    {
                        int playerid = playerids[j];
                        if (instance.g_continentalCompetitions[fixture.competitionid].matchban.ContainsKey(playerid) == true)
                        {
                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[playerid] > 0)
                            {
                                instance.g_continentalCompetitions[fixture.competitionid].matchban[playerid]--;
                            }

                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[playerid] == 0)
                            {
                                instance.g_continentalCompetitions[fixture.competitionid].matchban.Remove(playerid);
                            }
                        }
                    }
                }
                else if (fixture.competitiontype != 5)
                {
                    for (int j = 0; j < numPlayers; j++)
                    {
                        int playerid = playerids[j];

                        // If fixture.countryid is not an association key, no ban is reduced and a
                        // line is logged once per player.
                        if (instance.g_association.ContainsKey(fixture.countryid))
                        {
                            if (instance.g_association[fixture.countryid].MatchBan.ContainsKey(playerid) == true)
                            {
                                if (instance.g_association[fixture.countryid].MatchBan[playerid] > 0)
                                {
                                    instance.g_association[fixture.countryid].MatchBan[playerid]--;
                                }

                                if (instance.g_association[fixture.countryid].MatchBan[playerid] == 0)
                                {
                                    instance.g_association[fixture.countryid].MatchBan.Remove(playerid);
                                }
                            }
                        }
                        else
                        {
                            Game.LogConsole("WTF");
                        }

                    }
                }
            }

            // attendance
            int stadiumSize = 0;
            // stadiumSize stays 0 for competition types other than 2 to 5. That sends the
            // attendance through the cap and the floor below, so those fixtures always end with a
            // value from GetRand(500, 600).
            if (fixture.competitiontype == 2)
            {
                // calc attendance (dend on length of home and away streaks)
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
                // Type 2 always plays at the home club's stadium and overwrites fixture.stadiumid.
                fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);

                stadiumSize = StadiumData.GetSize(fixture.stadiumid);

                byte lpos = Club.GetLeaguePosition(fixture.clubid[0]);
            }

            else if (fixture.competitiontype == 3)
            {
                // For type 3 at a ground other than the home club's own, the crowd is the stadium
                // size times a draw between 0.99 and 1.0. At the home ground the usual attendance
                // calculation is used.
                if (fixture.stadiumid != Club.GetStadiumDataID(fixture.clubid[0]))
                {
                    stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                    fixture.attendance = (int)(stadiumSize * instance.Random.GetRand(0.99, 1.0));
                }
                else
                {
                    fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
                    stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                }
            }

            else if (fixture.competitiontype == 4)
            {
                // just take attendance from the team on record + boost
                fixture.attendance = (int)(Club.GetAttendance(fixture.clubid[0], fixturetime) * 1.4);
                // Type 4 keeps the stored stadiumid. Example: a home figure of 10000 becomes
                // 14000; an away figure of 20000 beats that and adds 20000 / 4 = 5000, giving
                // 19000.
                stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                if (Club.GetAttendance(fixture.clubid[1], fixturetime) > fixture.attendance)
                {
                    int increment = Club.GetAttendance(fixture.clubid[1], fixturetime) / 4;
                    fixture.attendance = fixture.attendance + increment;
                }
            }

            else if (fixture.competitiontype == 5)
            {
                // Type 5 takes a quarter of the calculated attendance at the home club's stadium,
                // so 18000 becomes 4500.
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime) / 4;
                fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);
                stadiumSize = StadiumData.GetSize(fixture.stadiumid);
            }

            // add 750
            fixture.attendance += 750;
            // vary by up to +/- 750
            fixture.attendance -= instance.Random.GetRand() % 1501;

            // Example of the shared step above: 20000 becomes 20750 and then loses GetRand() %
            // 1501, which for a non-negative draw leaves 19250 to 20750. The fans-confidence and
            // facility changes below apply only when the user's club is at home.
            if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID)
            {
                // factor in variance with fans confidence
                float confidence = (((float)instance.ManagedProfile.fansConfidence) > 100.0f) ? 100.0f : ((float)instance.ManagedProfile.fansConfidence);
                // Confidence is capped at 100 first. Above 80 adds a tenth, 50 to 80 adds a
                // twentieth, above 20 up to 50 removes a twentieth, and 20 or less removes a
                // tenth. Integer division rounds each change down, so 20000 at confidence 85
                // becomes 22000.
                if (confidence > 80.0f)
                {
                    fixture.attendance += (fixture.attendance / 10);
                }
                else if (confidence >= 50.0f)
                {
                    fixture.attendance += (fixture.attendance / 20);
                }
                else if (confidence > 20.0f)
                {
                    fixture.attendance -= (fixture.attendance / 20);
                }
                else
                {
                    fixture.attendance -= (fixture.attendance / 10);
                }

                // fan appeal boost
                float stadiumAppealBoost = Facilities.GetFacilityBoost(63);
                // Each boost is truncated to a whole percentage before multiplying, so a boost of
                // 1.057 gives 105 and 22000 becomes 23100. The product is formed in int before the
                // division by 100.
                fixture.attendance = fixture.attendance * ((int)(100 * stadiumAppealBoost)) / 100;
                float boardAppealBoost = Facilities.GetFacilityBoost(66);
                fixture.attendance = fixture.attendance * ((int)(100 * boardAppealBoost)) / 100;
            }

            // if fixture.attendance is over stadium size then lower it
            if (fixture.attendance >= stadiumSize)
            {
                // At or above capacity the crowd becomes the stadium size minus 0 to 50 for a
                // non-negative draw. This cap runs after the home-fans changes, so those changes
                // cannot push attendance past capacity.
                fixture.attendance = stadiumSize;
                fixture.attendance = fixture.attendance - instance.Random.GetRand() % 51;
            }
            //if attendance is sth crap like 2 then boost it
            if (fixture.attendance < 500)
            {
                //sorry but this is how it is! ;)
                fixture.attendance = instance.Random.GetRand(500, 600);
            }

            // reset random seed
            instance.Random.SetSeed(oldseed);
        }

        /// <summary>
        /// Copies the match engine's results into fixture: possession, fitness of the user's
        /// players, scores, goals, assists, cards, injuries, substitutions, shots, corners,
        /// formations, shootout scores where needed, each player's minutes and performance, and the
        /// man of the match. All of this runs only while fixture.possession[0] is 0; after a
        /// nonzero home possession is written, another call leaves the fixture unchanged. Index 0
        /// is the home side and 1 the away side throughout.
        /// </summary>
        public static void SaveFixtureFromSE(ref Fixture fixture, cMatchStats matchStats, cMatchSetup matchSetup)
        {
            SeFixtureInfo fixInfo = Game.instance.g_fixInfo;
            cPlayerStats[][] stats = new cPlayerStats[2][];
            SeFixtureInfo.SeFixtureInfoTeamData[] data = { fixInfo.fixtureInfo.home, fixInfo.fixtureInfo.away };
            int homeCID = fixInfo.fixtureInfo.home.clubDataID, awayCID = fixInfo.fixtureInfo.away.clubDataID;
            float totalPoss = 0f;
            string[] strChsts = { "home", "away" };
            float[] posses = { 0, 0 };
            int totalGoals = 0, totalAsts = 0, totalYCs = 0, totalRCs = 0, totalInjs = 0, totalSubs = 0, totalFmts = 0, injType, injCh = 0, injLen;

            if (fixture.possession[0] == 0)
            {
                for (int i = 0; i < strChsts.Length; i++)
                {
                    totalPoss += matchStats.teams[strChsts[i]].poss;
                    posses[i] = matchStats.teams[strChsts[i]].poss;
                }
                if (totalPoss != 0)
                {
                    // Home possession is rounded to a whole percent and away takes the rest, so
                    // the two always sum to 100: raw values 330 and 270 give 55 and 45.
                    posses[0] = (float)Math.Round(posses[0] / totalPoss * 100f);
                    posses[1] = 100 - posses[0];
                }
                else
                {
                    posses[0] = posses[1] = 50;
                }

                // Copy over player stats for fitness purposes
                for (int teamIdx = 0; teamIdx < strChsts.Length; teamIdx++)
                {
                    // Only the user's club's players get their fitness overwritten. The
                    // playerStats index is also the slot index into data[teamIdx].players.
                    stats[teamIdx] = matchStats.teams[strChsts[teamIdx]].playerStats;
                    for (int playerIdx = 0; playerIdx < stats[teamIdx].Length; playerIdx++)
                    {
                        if (stats[teamIdx][playerIdx] != null)
                        {
                            // player is on our team & we've found player stats for them
                            if (Player.GetClubID(data[teamIdx].players[playerIdx].id) == instance.ManagedClub[instance.g_currUser].ClubID)
                            {
                                Player.GetStatus(data[teamIdx].players[playerIdx].id).fitness = (byte)stats[teamIdx][playerIdx].fitness;
                            }
                        }
                    }
                }

                for (int i = 0; i < strChsts.Length; i++)
                {
                    cTeamStats teamStats = matchStats.teams[strChsts[i]];
                    fixture.score[i] = teamStats.score;

                    for (int j = 0; j < teamStats.scorerIDs.Count; j++)
                    {
                        int scorerID = teamStats.scorerIDs[j];
                        List<cScorerInfo> scorerInfo = teamStats.scorerInfo[scorerID];

                        for (int k = 0; k < scorerInfo.Count; k++)
                        {
                            Goal goal = new Goal();
                            // Engine times are in seconds and are rounded up to whole minutes:
                            // 2710 s is 45.2 and becomes minute 46, any time inside the first
                            // minute becomes 1, and 0 stays 0.
                            int time = (int)Mathf.Ceil((float)scorerInfo[k].time / 60f);
                            goal.time = time;
                            goal.playerid = data[i].players[scorerID].id;
                            // Engine goal type 2 is stored as 1 and 300 as 4; type 1 and any other
                            // value are stored as 0.
                            switch (scorerInfo[k].goalType)
                            {
                                case 2:
                                    goal.type = 1;
                                    break;
                                case 300:
                                    goal.type = 4;
                                    break;
                                case 1:
                                    goal.type = 0;
                                    break;
                                default:
                                    goal.type = 0;
                                    break;
                            }
                            fixture.goal.Add(goal);

                            totalGoals++;

                            int assister = scorerInfo[k].assister;
                            // An assister slot of 0 records no assist; any other slot indexes the
                            // same players array as the scorer.
                            if (assister != 0)
                            {
                                Assist ast = new Assist();
                                ast.playerid = data[i].players[assister].id;
                                ast.time = time;
                                ast.type = 0;
                                fixture.assist.Add(ast);

                                totalAsts++;
                            }
                        }
                    }

                    // YCs
                    for (int j = 0; j < teamStats.ycIDs.Count; j++)
                    {
                        int playerIdx = teamStats.ycIDs[j];
                        List<float> ycInfo = teamStats.ycInfo[playerIdx];

                        for (int k = 0; k < ycInfo.Count; k++)
                        {
                            int time = (int)Mathf.Ceil(ycInfo[k] / 60f);
                            GameEvent evt = new GameEvent();
                            evt.time = time;
                            evt.playerid = data[i].players[playerIdx].id;
                            fixture.yellow.Add(evt);

                            totalYCs++;
                        }
                    }

                    // RCs
                    for (int j = 0; j < teamStats.rcIDs.Count; j++)
                    {
                        int playerIdx = teamStats.rcIDs[j];
                        // rcInfo holds a single time per player, whereas ycInfo holds a list of
                        // times.
                        float rcTiming = teamStats.rcInfo[playerIdx];
                        int time = (int)Mathf.Ceil(rcTiming / 60f);
                        GameEvent evt = new GameEvent();
                        evt.time = time;
                        evt.playerid = data[i].players[playerIdx].id;
                        fixture.red.Add(evt);
                        totalRCs++;
                    }

                    // Injs
                    for (int j = 0; j < teamStats.injIDs.Count; j++)
                    {
                        int playerIdx = teamStats.injIDs[j];
                        List<cInjInfo> injInfo = teamStats.injInfo[playerIdx];
                        int time = 0;
                        injType = 0;
                        injCh = -1;
                        injLen = 0;

                        // Of a player's injury entries, the one with the largest injLen is kept,
                        // and earlier entries win ties. If none has injLen above 0, time and type
                        // stay 0 and injCh stays -1.
                        for (int k = 0; k < injInfo.Count; k++)
                        {
                            if (injInfo[k].injLen > injLen)
                            {
                                time = (int)Mathf.Ceil(injInfo[k].time / 60f);
                                injCh = injInfo[k].injLen;
                                injType = injInfo[k].injType;
                                injLen = injCh;
                            }
                        }

                        Injury inj = new Injury();
                        inj.playerid = data[i].players[playerIdx].id;
                        inj.time = time;
                        // The level of facility 64 shortens the injury with integer division: an
                        // injCh of 12 stays 12 at level 0 and becomes 11 at level 1, 10 at level 2
                        // and 9 at level 3. Any other level leaves inj.length as the new Injury
                        // had it.
                        int fitLvl = Facilities.GetFacilityLevel(64);
                        switch (fitLvl)
                        {
                            case 0:
                                inj.length = injCh;
                                break;
                            case 1:
                                inj.length = injCh - injCh / 10;
                                break;
                            case 2:
                                inj.length = injCh - injCh / 6;
                                break;
                            case 3:
                                inj.length = injCh - injCh / 4;
                                break;
                        }

                        inj.type = injType;

                        fixture.injury.Add(inj);
                        totalInjs++;
                    }

                    // Subs
                    for (int j = 0; j < teamStats.sub.Count; j++)
                    {
                        Sub sub = new Sub();
                        // playerOn and playerOff are slot indexes into the team's players array,
                        // the same 1-based slots the line-up loop below compares with j + 1.
                        sub.playeronid = data[i].players[teamStats.sub[j].playerOn].id;
                        sub.playeroffid = data[i].players[teamStats.sub[j].playerOff].id;
                        sub.time = (int)Mathf.Ceil(teamStats.sub[j].time / 60f);
                        fixture.sub.Add(sub);

                        totalSubs++;
                    }

                    // A nonzero home value written here is what stops a later call from repeating
                    // this work.
                    fixture.possession[i] = (byte)posses[i];
                    fixture.shotsongoal[i] = teamStats.shot;
                    fixture.shotsontarget[i] = teamStats.shotot;
                    fixture.corners[i] = teamStats.corner;
                    // formation
                    Formation fmt = new Formation();
                    fmt.formationid = data[i].inst.formationid;
                    fmt.clubid = data[i].clubDataID;
                    fmt.time = 0;
                    fixture.formation[i] = fmt;
                    totalFmts++;
                }

                // Check if PKs required
                if (fixture.competitiontype == 3 && matchStats.teams["home"].score == matchStats.teams["away"].score)
                {
                    // For type 3 with a level score, the engine's shootout totals are stored.
                    // Otherwise fixture.pen keeps whatever it already held.
                    fixture.pen[0] = matchStats.teams["home"].shootout;
                    fixture.pen[1] = matchStats.teams["away"].shootout;
                }

                // only PK score & winner if 2nd leg PKs required, or the final level, & continental comp
                else if (fixture.competitiontype == 4)
                {
                    // need to check if its a second leg fixture
                    var secondleginfo = EngineQuick.IsContinentalSecondLeg(fixture);
                    // As written, shootout totals are stored whenever IsContinentalSecondLeg
                    // reports penaltiesRequired, or when IsContinentalFinal holds and the score is
                    // level.
                    if (secondleginfo.isSecondLeg && secondleginfo.penaltiesRequired || secondleginfo.penaltiesRequired
                        || EngineQuick.IsContinentalFinal(fixture) && fixture.score[0] == fixture.score[1])
                    {
                        fixture.pen[0] = matchStats.teams["home"].shootout;
                        fixture.pen[1] = matchStats.teams["away"].shootout;
                    }
                }

                // a play-off tie that the match decides (LoadFixtureToSE), level
                else if ((fixture.competitiontype == 7 || fixture.competitiontype == 8) && fixInfo.fixtureInfo.penalties && fixture.score[0] == fixture.score[1])
                {
                    fixture.pen[0] = matchStats.teams["home"].shootout;
                    fixture.pen[1] = matchStats.teams["away"].shootout;
                }

                // Now handle 2 sides' player data
                for (int j = 0; j < matchSetup.playerSetup.starting + matchSetup.playerSetup.subs; j++)
                {
                    // Slot j of the saved line-up takes players[j + 1], because the players arrays
                    // are read from index 1. The first playerSetup.starting slots are starters and
                    // the rest are substitutes.
                    fixture.tm1_playerid[j] = fixInfo.fixtureInfo.home.players[j + 1].id;

                    bool foundTimeOn = false, foundTimeOff = false;

                    // Player in line-up @ beginning
                    if (j < matchSetup.playerSetup.starting)
                    {
                        fixture.tm1_timestarted[j] = 0;
                        foundTimeOn = true;
                    }

                    // Player is sub
                    else
                    {
                        for (int k = 0; k < matchStats.teams["home"].sub.Count; k++)
                        {
                            if (matchStats.teams["home"].sub[k].playerOn == j + 1)
                            {
                                // A substitute's start is the minute of the first sub entry that
                                // brings slot j + 1 on.
                                fixture.tm1_timestarted[j] = (short)Mathf.Ceil((float)matchStats.teams["home"].sub[k].time / 60f);
                                foundTimeOn = true;
                                break;
                            }
                        }
                    }

                    // Player performance information should be included
                    if (foundTimeOn)
                    {
                        for (int k = 0; k < matchStats.teams["home"].sub.Count; k++)
                        {
                            // Player was subbed off so record when
                            if (matchStats.teams["home"].sub[k].playerOff == j + 1)
                            {
                                // Only the first sub entry taking this slot off counts.
                                fixture.tm1_timefinished[j] = (short)Mathf.Ceil((float)matchStats.teams["home"].sub[k].time / 60f);
                                foundTimeOff = true;
                                break;
                            }
                        }

                        // If player was not subbed off then they received a full 90 minutes
                        if (!foundTimeOff)
                        {
                            fixture.tm1_timefinished[j] = 90;
                        }

                        // Now copy over performance information
                        float tempPerf = 0;

                        // Make sure this player has match stats (can happen if a crash happened)
                        if (matchStats.teams["home"].playerStats[j + 1] != null)
                        {
                            tempPerf = matchStats.teams["home"].playerStats[j + 1].perf;
                        }

                        // Make sure the value is reasonable
                        if (tempPerf < 0 || tempPerf > 10)
                        {
                            // Out-of-range values become 5. The byte cast below then drops the
                            // fraction, so 7.8 is stored as 7, and a slot without stats keeps 0.
                            tempPerf = 5;
                        }

                        // Store result in save data
                        fixture.tm1_performance[j] = (byte)tempPerf;
                    }

                    // Player did not play at all
                    else
                    {
                        // -1 for both times marks a player who never came on; FindSeMoM then
                        // counts 0 minutes for the slot and never picks it.
                        fixture.tm1_timestarted[j] = -1;
                        fixture.tm1_timefinished[j] = -1;
                        fixture.tm1_performance[j] = 0;
                    }

                    // Copy over 2nd team data
                    fixture.tm2_playerid[j] = fixInfo.fixtureInfo.away.players[j + 1].id;
                    // The away side goes through the same steps, using the away stats and the tm2
                    // arrays.
                    foundTimeOn = false;
                    foundTimeOff = false;

                    if (j < matchSetup.playerSetup.starting)
                    {
                        fixture.tm2_timestarted[j] = 0;
                        foundTimeOn = true;
                    }
                    else
                    {
                        for (int k = 0; k < matchStats.teams["away"].sub.Count; k++)
                        {
                            if (matchStats.teams["away"].sub[k].playerOn == j + 1)
                            {
                                fixture.tm2_timestarted[j] = (short)Mathf.Ceil((float)matchStats.teams["away"].sub[k].time / 60f);
                                foundTimeOn = true;
                                break;
                            }
                        }
                    }

                    if (foundTimeOn)
                    {
                        for (int k = 0; k < matchStats.teams["away"].sub.Count; k++)
                        {
                            // Player was subbed off so record when
                            if (matchStats.teams["away"].sub[k].playerOff == j + 1)
                            {
                                fixture.tm2_timefinished[j] = (short)Mathf.Ceil((float)matchStats.teams["away"].sub[k].time / 60f);
                                foundTimeOff = true;
                                break;
                            }
                        }

                        // If player was not subbed off then they received a full 90 minutes
                        if (!foundTimeOff)
                        {
                            fixture.tm2_timefinished[j] = 90;
                        }

                        float tempPerf = 0;
                        if (matchStats.teams["away"].playerStats[j + 1] != null)
                        {
                            tempPerf = matchStats.teams["away"].playerStats[j + 1].perf;
                        }

                        // Make sure the value is reasonable
                        if (tempPerf < 0 || tempPerf > 10)
                        {
                            tempPerf = 5;
                        }

                        // Store result in save data
                        fixture.tm2_performance[j] = (byte)tempPerf;
                    }
                    else
                    {
                        fixture.tm2_timestarted[j] = -1;
                        fixture.tm2_timefinished[j] = -1;
                        fixture.tm2_performance[j] = 0;
                    }
                }

                // Finalise MoM
                fixture.manofmatch = FindSeMoM(fixture);
            }
        }
        /// <summary>
        /// Picks the man of the match from the line-up fields that SaveFixtureFromSE has filled. On
        /// each side the best performer with at least 30 minutes is chosen, and goals break equal
        /// performances. The winning side's pick is returned unless the loser's best is at least 2
        /// points higher. A side with no qualifying player contributes id 0.
        /// </summary>
        public static int FindSeMoM(Fixture fixture)
        {
            // Both teams' tm arrays are read at indexes 0 to 17, so each must hold at least 18
            // entries.
            int MAX_PLAYERS_TOTAL = 18;

            int j, i, start, end, chance;
            int homeMoM = 0, homePerf = 0, awayMoM = 0, awayPerf = 0, MoMGoals = 0;

            for (j = 0; j < 2; j++)
            {
                for (i = 0; i < MAX_PLAYERS_TOTAL; i++)
                {
                    if (j == 0)
                    {
                        start = fixture.tm1_timestarted[i];
                        end = fixture.tm1_timefinished[i];
                        // Minutes on the pitch: a full-game starter has 90 - 0 = 90, an unused
                        // slot -1 - (-1) = 0, and only 30 or more qualifies.
                        chance = end - start;
                        int tempID = fixture.tm1_playerid[i];

                        if (tempID == 0)
                            continue;

                        // nb: finding goalscorers is easiest to do from fixture rather from se goallist
                        int goalsforplayer = GetGoalsFromFixtureForPlayer(fixture, tempID);

                        // A strictly higher performance replaces the current pick; an equal one
                        // replaces it only with more goals than MoMGoals.
                        if (fixture.tm1_performance[i] > homePerf && chance >= 30)
                        {
                            homeMoM = tempID;
                            homePerf = fixture.tm1_performance[i];
                            MoMGoals = goalsforplayer;
                        }
                        else if (fixture.tm1_performance[i] == homePerf && chance >= 30)
                        {
                            // most goals scored takes preference
                            if (goalsforplayer > MoMGoals)
                            {
                                homeMoM = tempID;
                                homePerf = fixture.tm1_performance[i];
                                MoMGoals = goalsforplayer;
                            }
                        }
                    }
                    else
                    {
                        start = fixture.tm2_timestarted[i];
                        end = fixture.tm2_timefinished[i];
                        chance = end - start;
                        int tempID = fixture.tm2_playerid[i];

                        if (tempID == 0)
                            continue;

                        // nb: finding goalscorers is easiest to do from fixture rather from se goallist
                        int goalsforplayer = GetGoalsFromFixtureForPlayer(fixture, tempID);

                        if (fixture.tm2_performance[i] > awayPerf && chance >= 30)
                        {
                            awayMoM = tempID;
                            awayPerf = fixture.tm2_performance[i];
                            MoMGoals = goalsforplayer;
                        }
                        else if (fixture.tm2_performance[i] == awayPerf && chance >= 30)
                        {
                            // most goals scored takes preference
                            if (goalsforplayer > MoMGoals)
                            {
                                awayMoM = tempID;
                                awayPerf = fixture.tm2_performance[i];
                                MoMGoals = goalsforplayer;
                            }
                        }
                    }
                }
            }

            // Winner of the match is preferred unless the loser's best player was at least 2 points better
            if (fixture.score[0] + fixture.pen[0] > fixture.score[1] + fixture.pen[1])
            {
                // Example: home wins 2-1 with best performances of 7 at home and 9 away; 9 - 7 =
                // 2, so the away player is chosen. Shootout goals count in these totals, so a
                // shootout winner is treated as the winning side.
                return (awayPerf - homePerf >= 2) ? awayMoM : homeMoM;
            }
            if (fixture.score[0] + fixture.pen[0] < fixture.score[1] + fixture.pen[1])
            {
                return (homePerf - awayPerf >= 2) ? homeMoM : awayMoM;
            }

            // Home team preferred in draws
            return (homePerf >= awayPerf) ? homeMoM : awayMoM;
        }

        /// <summary>
        /// Counts the fixture's goal entries credited to playerID, whatever their type.
        /// </summary>
        private static int GetGoalsFromFixtureForPlayer(Fixture fixture, int playerID)
        {
            int numGoals = 0;
            for (int i = 0; i < fixture.goal.Count; i++)
            {
                if (fixture.goal[i].playerid == playerID)
                    numGoals++;
            }

            return numGoals;
        }
    }
}
