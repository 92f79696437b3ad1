/*
 * Computes monthly and season awards for the clubs in the current season, and holds small helpers
 * for fixtures, club data lookups, income, manager points and the return from a match. The team
 * awards read each club's stats for a date window and keep players who played at least three
 * quarters of the club's games. They group those players by the position bits of their position
 * value and fill fixed slots best-first. The results go into the shared award dictionaries, and a
 * message carrying the result is queued for display. Manager points, club points and the
 * post-match coroutines change shared Game state and the UI directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Position values are bit sets. Bit 0 is the goalkeeper, bits 1-3 defence, bits 4-12
        /// midfield and bits 13-15 attack. A player is put in the first group whose mask overlaps,
        /// checked in that order.
        /// </summary>
        const int GOALKEEPER_POSITIONS = 0x0001;
        const int DEFENCE_POSITIONS = 0x000E;
        const int MIDFIELD_POSITIONS = 0x1FF0;
        const int ATTACK_POSITIONS = 0xE000;
        /// <summary>
        /// The three side masks split bits 1-15 into left (1,4,7,10,13), centre (2,5,8,11,14) and
        /// right (3,6,9,12,15). Together they cover 0xFFFE, every bit except the goalkeeper bit.
        /// </summary>
        const int LEFT_SIDE_POSITIONS = 0x2492;
        const int RIGHT_SIDE_POSITIONS = 0x9248;
        const int CENTRE_POSITIONS = 0x4924;

        /// <summary>
        /// Returns true as soon as one unplayed fixture on the given date involves a club of the
        /// association. Returns false for an unknown association, a date with no fixture set, or
        /// when every matching fixture is filtered out.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd, System.DateTime thedate, bool? includeContinentalComps) {
            if (!instance.g_association.ContainsKey(associd)) {
                return false;
            }

            // A null flag means continental fixtures are counted.
            if (includeContinentalComps == null) {
                includeContinentalComps = true;
            }

            // DateTime.MinValue stands for "today", so callers can pass it to use the game's
            // current date.
            if (thedate == DateTime.MinValue) {
                thedate = instance.CurrentDate;
            }

            // Returns null when the schedule holds no fixture set for this date, and the method
            // then answers false.
            FixtureSet schedulefixtureset = Season.FindFixturesForDate(instance.g_season.Schedule.schedule, thedate);

            if (schedulefixtureset == null) {
                return false;
            }

            int numfrx = schedulefixtureset.Fixtures.Count;
            for (int i = 0; i < numfrx; i++) {
                // A fixture counts if either club belongs to the association. It is skipped only
                // when neither the home nor the away club does.
                if (schedulefixtureset.Fixtures[i].possession[0] == 0) { // FIXTURE HASN'T BEEN PLAYED YET
                    if (schedulefixtureset.Fixtures[i].competitiontype == (int)CompetitionType.continental && !(bool)includeContinentalComps)
                        continue;
                    if (Club.GetAssociationID(schedulefixtureset.Fixtures[i].clubid[0]) != associd && Club.GetAssociationID(schedulefixtureset.Fixtures[i].clubid[1]) != associd)
                        continue;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first unplayed fixture on thedate that involves clubid, or null. Club id 0
        /// is treated as "no club" and returns null at once.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchNow(int clubid, System.DateTime thedate) {
            if (clubid == 0) {
                return null;
            }

            // endDate is midnight at the start of the following day and acts as the upper bound of
            // the scan.
            System.DateTime startDate = Helpers.TruncateDate(thedate);
            System.DateTime endDate = startDate.AddDays(1);

            endDate.AddSeconds(-60);

            FixtureSetList schedulefixturesetlist = instance.g_season.Schedule.schedule;

            int numfxs = schedulefixturesetlist.Count();
            for (int i = 0; i < numfxs; i++) {
                // The schedule is walked in order, and the first set dated at or after the next
                // midnight ends the search.
                if (schedulefixturesetlist[i].Date >= endDate) {
                    return null; // nothing further on since they're sorted chronologically 
                } else if (schedulefixturesetlist[i].Date == thedate) {
                    List<Fixture> schedulefixtures = schedulefixturesetlist[i].Fixtures;
                    int numfrx = schedulefixtures.Count;

                    for (int j = 0; j < numfrx; j++) {
                        Fixture thefx = schedulefixtures[j];

                        // A zero in possession[0] marks the fixture as not yet played, so already
                        // played matches are never returned.
                        if (thefx.possession[0] == 0) { // FIXTURE HASN'T BEEN PLAYED YET
                            if (thefx.clubid[0] == clubid || thefx.clubid[1] == clubid) {
                                return thefx;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no transfer profile is stored for the club.
        /// </summary>
        public TransferProfile getTransferProfile(int clubid) {
            TransferProfile theprofile = null;
            if (g_clubdata_transferprofile.ContainsKey(clubid)) {
                theprofile = g_clubdata_transferprofile[clubid];
            }
            return theprofile;
        }

        /// <summary>
        /// DateTime.MinValue means no loan date is stored for this id, so callers can compare it
        /// against real dates.
        /// </summary>
        public DateTime getLastLoanDate(int id) {
            if (g_clubdata_lastloandate.ContainsKey(id)) {
                return g_clubdata_lastloandate[id];
            } else {
                return System.DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns manager award points as [club1, club2] from result and rating. A win by the
        /// higher-rated side is worth 3, a win by the lower-rated side 5. In a draw the lower-rated
        /// side gets 2 and the favourite 1. Equal ratings give 3/0 or 1/1. Example: ratings 80 vs
        /// 70 and scores 0-1 give 0 and 5.
        /// </summary>
        private List<int> calculatePointsForManagerAward(int club1Rating, int club2Rating, int club1Score, int club2Score) {
            int club1Points, club2Points;
            if (club1Rating > club2Rating) {
                if (club1Score > club2Score) {
                    club1Points = 3;
                    club2Points = 0;
                } else if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 5;
                } else {
                    club1Points = 1;
                    club2Points = 2;
                }
            } else if (club2Rating > club1Rating) {
                if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 3;
                } else if (club1Score > club2Score) {
                    club1Points = 5;
                    club2Points = 0;
                } else {
                    club2Points = 1;
                    club1Points = 2;
                }
            } else {
                if (club1Score > club2Score) {
                    club1Points = 3;
                    club2Points = 0;
                } else if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 3;
                } else {
                    club1Points = 1;
                    club2Points = 1;
                }
            }
            return new List<int>() { club1Points, club2Points };
        }

        /// <summary>
        /// Gives the start of the award window. For a season it is the association's season start,
        /// looked up from the user's club. Otherwise it is the 1st of the month that was current 28
        /// days ago.
        /// </summary>
        private DateTime getTeamAwardMinDate(bool isSeason) {
            // 2419200 seconds is exactly 28 days. Early in a month this lands in the previous
            // month.
            DateTime lastMonth = this.CurrentDate.AddSeconds(-2419200);//minus 28 days
            DateTime minDate;
            if (isSeason) {
                minDate = Association.GetSeasonStartDate(Club.GetAssociationID(GetCurrentUserClubID()), Game.instance.g_season.SeasonID);
            } else {
                minDate = lastMonth;
                // Subtracting Day-1 days moves to the 1st of that month and keeps the time of day.
                // Example: day 17 minus 16 days gives day 1.
                minDate = minDate.AddDays(-(minDate.Day - 1));
            }
            return minDate;
        }

        /// <summary>
        /// Builds the best eleven of the top division of the user's association for the season
        /// window and stores it in g_TeamOfTheMonth under a year key. The team is published only
        /// near the season's end. The method requires a division-1 league for that association to
        /// exist in g_season.Leagues.
        /// </summary>
        void TeamOfTheSeason(bool isSeason = true) {
            short uclubID = ManagedClub[g_currUser].ClubID;
            DateTime lastMatchDate = Game.instance.g_season.Schedule.GetLastMatchDateForCountry(Club.GetAssociationID(uclubID));
            // 31536000 seconds is 365 days. The year key is the year of the last league match
            // minus 365 days.
            DateTime leagueEndDate = lastMatchDate.AddSeconds(-31536000);
            int year = leagueEndDate.Year;
            DateTime awardStartDate = getTeamAwardMinDate(isSeason);
            // 86400 seconds is one day. Publishing starts on the day before the last match date.
            DateTime lastMatchDateMinusDay = lastMatchDate.AddSeconds(-86400);
            // Adding a day and then subtracting the new Day gives the last day of the month before
            // tomorrow's month. Mid-month this is the end of the previous month. On a month's last
            // day it is the current date itself.
            DateTime firstOfChosenMonth = this.CurrentDate;
            firstOfChosenMonth = firstOfChosenMonth.AddDays(1);
            firstOfChosenMonth = firstOfChosenMonth.AddDays(-firstOfChosenMonth.Day);

            // The year's entry is reset to an empty team first. If the method returns early below,
            // that empty team stays stored.
            if (!g_TeamOfTheMonth.ContainsKey(year)) {
                g_TeamOfTheMonth.Add(year, new BestTeamDictionary());
            } else {
                g_TeamOfTheMonth[year] = new BestTeamDictionary();
            }

            short clubid = GetCurrentUserClubID();
            byte div = Club.GetDivision(clubid);
            int associd = Club.GetAssociationID(clubid);

            League league = null;

            foreach (League l in g_season.Leagues) {
                if (l.AssocID == associd && l.Division == 1) {
                    league = l;
                    break;
                }
            }

            int numClubs = league.NumClubs;

            Dictionary<string, Dictionary<int, float>> playerAvgs = new Dictionary<string, Dictionary<int, float>>();

            // ClubIX gives the order for reading ClubID, so every club of the league is visited
            // once.
            for (int i = 0; i < numClubs; i++) {
                short cid = league.ClubID[league.ClubIX[i]];

                List<int> players = Club.GetPlayers(cid);
                // Stats and game counts both cover the window from the season start to the end
                // date computed above.
                Dictionary<int, PlayerStats> clubmonthstats = Club.GetCurrentSeasonStats(cid, awardStartDate, firstOfChosenMonth);


                int numGames = Club.GetNumberOfGames(cid, awardStartDate, firstOfChosenMonth);

                for (int j = 0; j < players.Count; j++) {
                    int pid = players[j];
                    float avp = 0;

                    // A player with no bit of the four group masks gets an empty group key.
                    int pos = PlayerData.GetPosition(pid);
                    string posString = "";
                    if ((pos & GOALKEEPER_POSITIONS) != 0) posString = "gk";
                    else if ((pos & DEFENCE_POSITIONS) != 0) posString = "def";
                    else if ((pos & MIDFIELD_POSITIONS) != 0) posString = "mid";
                    else if ((pos & ATTACK_POSITIONS) != 0) posString = "forward";

                    // A player counts only with appearances of at least 75% of the club's games.
                    // Example: 8 games need 6 appearances, 0 games let any player with stats
                    // through. Players with an average of 0 or less are dropped below.
                    if (clubmonthstats.ContainsKey(pid) && clubmonthstats[pid].App >= 0.75 * numGames) {
                        avp = clubmonthstats[pid].AvP;
                    }

                    if (avp > 0) {
                        if (!playerAvgs.ContainsKey(posString))
                            playerAvgs.Add(posString, new Dictionary<int, float>());
                        if (!playerAvgs[posString].ContainsKey(pid))
                            playerAvgs[posString].Add(pid, avp);
                        else playerAvgs[posString][pid] = avp;
                    }
                }
            }

            // Returns when fewer than four position groups have any qualifying player.
            if (playerAvgs.Count < 4) {
                return;
            }

            // Each group is rebuilt in descending average order, so the loops below meet the best
            // players first.
            playerAvgs["gk"] = playerAvgs["gk"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["def"] = playerAvgs["def"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["mid"] = playerAvgs["mid"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["forward"] = playerAvgs["forward"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);

            BestTeamDictionary team = new BestTeamDictionary();

            // Slots per group: goalkeeper 1 player, forwards 2, and defence and midfield one left,
            // one right and two centre each.
            foreach (string pos in playerAvgs.Keys) {
                team.Add(pos, new PlayerForBestTeamList());

                // The counters are reset for each group. In defence and midfield numForwards
                // counts every player placed in the group, up to four.
                int numForwards = 0, numDefenders = 0, numMidfield = 0, defenders = 0;

                foreach (int pid in playerAvgs[pos].Keys) {

                    int ppos = PlayerData.GetPreferredPosition(pid);
                    float avp = playerAvgs[pos][pid];
                    short clubid_ = Player.GetClubID(pid);
                    // For defence and midfield, a player goes to the first free slot matching
                    // their preferred position, checked left, right, then centre. A player fitting
                    // no free slot is skipped until all four slots are filled, and then the loop
                    // ends.
                    if (pos == "def" || pos == "mid") {
                        // Slot tests use the preferred position, while grouping used the position
                        // value, so a defender preferring a centre bit fills a centre slot.
                        if ((ppos & LEFT_SIDE_POSITIONS) != 0 && defenders == 0) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-left";
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            defenders++;

                            numForwards++;
                            continue;
                        } else if ((ppos & RIGHT_SIDE_POSITIONS) != 0 && numDefenders == 0) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-right";
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numDefenders++;

                            numForwards++;
                            continue;
                        } else if ((ppos & CENTRE_POSITIONS) != 0 && numMidfield < 2) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-centre-" + numMidfield;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numMidfield++;

                            numForwards++;
                            continue;
                        }
                        else if (numForwards == 4) break;
                    }
                    else { //forward or goalkeeper
                        // The goalkeeper group takes only its best player and stops.
                        if (pos == "gk") {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            break;
                        } else if (pos == "forward" && numForwards < 2) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-" + numForwards;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numForwards++;
                            continue;
                        }
                        else if (numForwards == 2) break;
                    }
                }
            }

            // The year entry is replaced with the built team before the publish check, so the
            // stored team is refreshed on every call.
            this.g_TeamOfTheMonth[year] = team;
            // The message is queued only from the day before the country's last match onward.
            if (this.CurrentDate >= lastMatchDateMinusDay)
            {
                Messages.Add((int)MessageType.publish_team_of_the_season, new object[] { team });
            }

        }

        /// <summary>
        /// Builds the team of the month for the user's own league from the previous month's stats.
        /// It stores the team under the month number and always queues a display message when a
        /// team is built. Slot filling works the same way as in TeamOfTheSeason.
        /// </summary>
        void TeamOfTheMonth(bool isSeason = false)
        {

            // The month key is the month number of the date 28 days ago, so it repeats each season
            // and overwrites the previous season's entry for that month.
            DateTime lastMonth = this.CurrentDate.AddSeconds(-2419200);//minus 28 days
            int month = lastMonth.Month;
            DateTime firstOfMonth = getTeamAwardMinDate(isSeason);
            DateTime firstOfChosenMonth = this.CurrentDate;
            firstOfChosenMonth = firstOfChosenMonth.AddDays(1);
            firstOfChosenMonth = firstOfChosenMonth.AddDays(-firstOfChosenMonth.Day);


            List<FixtureSet> matches = this.g_season.Schedule.GetFixtureSetsInDateRange(firstOfMonth, firstOfChosenMonth);

            // Returns before touching the stored awards when the window holds no fixture sets.
            if (matches.Count < 1) return;

            // The month's entry is reset to an empty team, and that empty team remains if too few
            // position groups qualify below.
            if (!g_TeamOfTheMonth.ContainsKey(month)) {
                g_TeamOfTheMonth.Add(month, new BestTeamDictionary());
            } else {
                g_TeamOfTheMonth[month] = new BestTeamDictionary();
            }

            short clubid = GetCurrentUserClubID();
            byte div = Club.GetDivision(clubid);
            int associd = Club.GetAssociationID(clubid);

            League league = null;

            // The league is chosen by the user club's league data id, not by division as for the
            // season team.
            foreach (League l in g_season.Leagues) {
                if (l.AssocID == associd && l.LeagueDataID == Club.GetLeagueDataId(clubid)) {
                    league = l;
                    break;
                }
            }

            int numClubs = league.NumClubs;

            Dictionary<string, Dictionary<int, float>> playerAvgs = new Dictionary<string, Dictionary<int, float>>();

            for (int i = 0; i < numClubs; i++) {
                short cid = league.ClubID[league.ClubIX[i]];

                List<int> players = Club.GetPlayers(cid);
                Dictionary<int, PlayerStats> clubmonthstats = Club.GetCurrentSeasonStats(cid, firstOfMonth, firstOfChosenMonth);


                int numGames = Club.GetNumberOfGames(cid, firstOfMonth, firstOfChosenMonth);

                for (int j = 0; j < players.Count; j++) {
                    int pid = players[j];
                    float avp = 0;

                    int pos = PlayerData.GetPosition(pid);
                    string posString = "";
                    if ((pos & GOALKEEPER_POSITIONS) != 0) posString = "gk";
                    else if ((pos & DEFENCE_POSITIONS) != 0) posString = "def";
                    else if ((pos & MIDFIELD_POSITIONS) != 0) posString = "mid";
                    else if ((pos & ATTACK_POSITIONS) != 0) posString = "forward";

                    // Uses the same 75% appearance rule as the season team, here counted over the
                    // month window.
                    if (clubmonthstats.ContainsKey(pid) && clubmonthstats[pid].App >= 0.75 * numGames) {
                        avp = clubmonthstats[pid].AvP;
                    }

                    if (avp > 0) {
                        if (!playerAvgs.ContainsKey(posString))
                            playerAvgs.Add(posString, new Dictionary<int, float>());
                        if (!playerAvgs[posString].ContainsKey(pid))
                            playerAvgs[posString].Add(pid, avp);
                        else playerAvgs[posString][pid] = avp;
                    }
                }
            }

            // With fewer than four position groups filled, no team is stored beyond the empty
            // entry and no message is sent.
            if (playerAvgs.Count < 4) {
                return;
            }

            playerAvgs["gk"] = playerAvgs["gk"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["def"] = playerAvgs["def"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["mid"] = playerAvgs["mid"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
            playerAvgs["forward"] = playerAvgs["forward"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);

            BestTeamDictionary team = new BestTeamDictionary();

            // Fills goalkeeper 1, forwards 2, and defence and midfield left, right and two centre,
            // best-first as ordered above.
            foreach (string pos in playerAvgs.Keys) {
                team.Add(pos, new PlayerForBestTeamList());

                int numForwards = 0, numDefenders = 0, numMidfield = 0, defenders = 0;

                foreach (int pid in playerAvgs[pos].Keys) {

                    int ppos = PlayerData.GetPreferredPosition(pid);
                    float avp = playerAvgs[pos][pid];
                    short clubid_ = Player.GetClubID(pid);
                    if (pos == "def" || pos == "mid") {
                        if ((ppos & LEFT_SIDE_POSITIONS) != 0 && defenders == 0) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-left";
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            defenders++;

                            numForwards++;
                            continue;
                        } else if ((ppos & RIGHT_SIDE_POSITIONS) != 0 && numDefenders == 0) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-right";
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numDefenders++;

                            numForwards++;
                            continue;
                        } else if ((ppos & CENTRE_POSITIONS) != 0 && numMidfield < 2) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-centre-" + numMidfield;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numMidfield++;

                            numForwards++;
                            continue;
                        }
                        else if (numForwards == 4) break;
                    }
                    else { //forward or goalkeeper
                        if (pos == "gk") {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            break;
                        } else if (pos == "forward" && numForwards < 2) {
                            PlayerForBestTeam ptm = new PlayerForBestTeam();

                            ptm.playerID = pid;
                            ptm.playerPosition = ppos;
                            ptm.posString = pos + "-" + numForwards;
                            ptm.playerAvg = avp;
                            ptm.clubID = clubid_;

                            team[pos].Add(ptm);
                            numForwards++;
                            continue;
                        }
                        else if (numForwards == 2) {
                            break;
                        }
                    }
                }
            }

            // The month entry is replaced with the built team and the team-of-the-month message is
            // queued at once.
            this.g_TeamOfTheMonth[month] = team;
            Messages.Add((int)MessageType.show_team_of_the_month, new object[] { team });
        }

        /// <summary>
        /// Maps a rating to a text colour. Up to 2 is white, up to 4 red, up to 6 orange, up to 8
        /// olive, and anything above 8 green. Example: 5.5 gives orange.
        /// </summary>
        public Color getColourForText(float Value) {
            if (Value <= 2) {
                return Color.white;
            } else if (Value <= 4) {
                return redTextColour;
            } else if (Value <= 6) {
                return orangeTextColour;
            } else if (Value <= 8) {
                return oliveTextColour;
            } else {
                return greenTextColour;
            }
        }

        /// <summary>
        /// Picks, for each league of the season, the best player over 23 and the best player aged
        /// 23 or under by average form over the previous month. Winners go into month-keyed
        /// dictionaries, and the adult winners are announced.
        /// </summary>
        void BestPlayerOfTheMonth() {
            DateTime lastMonth = this.CurrentDate.AddSeconds(-2419200);//minus 28 days
            int month = lastMonth.Month;
            DateTime firstOfMonth = lastMonth;
            // The window runs from the 1st of the month 28 days back up to the end date below,
            // built the same way as in the team awards.
            firstOfMonth = firstOfMonth.AddDays(-(firstOfMonth.Day - 1));
            DateTime firstOfChosenMonth = this.CurrentDate;
            firstOfChosenMonth = firstOfChosenMonth.AddDays(1);
            firstOfChosenMonth = firstOfChosenMonth.AddDays(-firstOfChosenMonth.Day);

            BestPlayerDictionary playerAverages = new BestPlayerDictionary();
            BestPlayerDictionary youthAverages = new BestPlayerDictionary();

            // The month key is added as a marker first, so a second call for the same month
            // returns here without recomputing. This holds even if no adult winner was found.
            if (!g_playersOfTheMonth.ContainsKey(month)) {
                g_playersOfTheMonth.Add(month, new BestPlayerDictionary());
            } else {
                return;
            }

            for (int i = 0; i < g_season.Leagues.Count; i++) {
                League l = g_season.Leagues[i];
                string leagueName = LeagueData.GetName(l.LeagueDataID);
                int numClubs = l.NumClubs;

                // Best scores reset per league, so each league has its own winners. Because the
                // comparison is strict, the first player reaching a score keeps it on a tie.
                int bestAgedPlayer = 0, bestYoungPlayer = 0;
                for (int x = 0; x < numClubs; x++) {
                    short cid = l.ClubID[l.ClubIX[x]];
                    List<int> players = Club.GetPlayers(cid);
                    Dictionary<int, PlayerStats> clubmonthstats = Club.GetCurrentSeasonStats(cid, firstOfMonth, firstOfChosenMonth);

                    for (int j = 0; j < players.Count; j++) {
                        int pid = players[j];
                        int avp = 0, bestPlayerPoints = 0, sum = 0;
                        int age = Player.GetAge(pid);
                        // A player needs at least three form entries in the window to be
                        // considered.
                        if (clubmonthstats.ContainsKey(pid) && clubmonthstats[pid].form.Count >= 3) {

                            for (int forms = 0; forms < clubmonthstats[pid].form.Count; forms++) {
                                sum += clubmonthstats[pid].form[forms];
                            }

                            // Averages use integer division. Example: form 7, 6, 6 sums to 19, and
                            // 19 / 3 gives 6.
                            if(age <= 23) {
                                avp = sum / clubmonthstats[pid].form.Count;
                                if (avp > bestYoungPlayer) {
                                    BestPlayer b = new BestPlayer();
                                    b.playerID = pid;
                                    b.clubID = cid;
                                    b.averagePoints = avp;
                                    b.leagueName = leagueName;
                                    if (!youthAverages.ContainsKey(l.LeagueDataID))
                                        youthAverages.Add(l.LeagueDataID, new BestPlayer());
                                    youthAverages[l.LeagueDataID] = b;
                                    bestYoungPlayer = avp;
                                }
                            } else {
                                bestPlayerPoints = sum / clubmonthstats[pid].form.Count;
                                // A new best adult replaces the league's entry keyed by
                                // LeagueDataID.
                                if (bestPlayerPoints > bestAgedPlayer) {
                                    BestPlayer b = new BestPlayer();
                                    b.playerID = pid;
                                    b.clubID = cid;
                                    b.averagePoints = bestPlayerPoints;
                                    b.leagueName = leagueName;
                                    // The key is the league, with one winner per league.
                                    if (!playerAverages.ContainsKey(l.LeagueDataID))
                                        playerAverages.Add(l.LeagueDataID, new BestPlayer());
                                    playerAverages[l.LeagueDataID] = b;
                                    bestAgedPlayer = bestPlayerPoints;
                                }
                            }
                        }
                    }
                }
            }
            // Youth winners are stored when any exist, even if the adult list is empty.
            if (youthAverages.Count() > 0) {
                g_youthPlayersOfTheMonth[month] = youthAverages;
            }
            // With no adult winner the month keeps the empty placeholder from above and no message
            // is sent.
            if (playerAverages.Count() == 0) {
                return;
            }
            g_playersOfTheMonth[month] = playerAverages;
            Messages.Add((int)MessageType.show_player_of_the_month, new object[] { playerAverages });
        }

        public void calculateGoldenAwards() {
            Dictionary<int, List<GoldenAwardsPlayer>> up,uaa;
        }

        /// <summary>
        /// Replaces all four award stores with empty dictionaries, clearing every stored month and
        /// year.
        /// </summary>
        public void resetAwards() {
            g_TeamOfTheMonth = new Dictionary<int, BestTeamDictionary>();
            g_playersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();
            g_ManagersOfTheMonth = new Dictionary<int, ManagerList>();
            g_youthPlayersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();
        }

        /// <summary>
        /// Sums every income field over all balance sheets of the current user's managed club.
        /// </summary>
        public double getIncome() {
            double thisSeasonIncome = 0;
            foreach (BalanceSheet sheet in this.ManagedClub[g_currUser].BalanceSheet) {
                thisSeasonIncome += sheet.GateReceipts + sheet.Merchandise + sheet.OtherIncome + sheet.PrizeMoney
                     + sheet.SeasonTicketReceipts + sheet.Sponsor + sheet.TransfersIn + sheet.TVRevenue;
            }
            return thisSeasonIncome;
        }

        public double getWeekIncome() {
            // Uses the second-last balance sheet, not the last one. With fewer than two sheets the
            // result is 0.
            if (this.ManagedClub[g_currUser].BalanceSheet.Count >= 2) {
                BalanceSheet weeksheet = this.ManagedClub[g_currUser].BalanceSheet[this.ManagedClub[g_currUser].BalanceSheet.Count - 2];
                double weeklyIncome = weeksheet.GateReceipts + weeksheet.Merchandise + weeksheet.OtherIncome + weeksheet.PrizeMoney
                    + weeksheet.SeasonTicketReceipts + weeksheet.Sponsor + weeksheet.TransfersIn + weeksheet.TVRevenue;
                return weeklyIncome;
            }
            return 0;
        }

        public List<int> getTransferList(int id) {

            if (g_clubdata_transferlist.ContainsKey(id)) {
                return g_clubdata_transferlist[id].List;
            }

            return null;
        }

        /// <summary>
        /// clubPoints is set, added to or reduced by these three methods without any range check.
        /// </summary>
        public void SetClubPoints(int points) {
            clubPoints = points;
        }

        public void AddClubPoints(int points) {
            clubPoints += points;
        }

        public void SpendClubPoints(int points) {
            clubPoints -= points;
        }

        /// <summary>
        /// Adds an award's manager points, handles at most one level-up, then refreshes the bottom
        /// bar. When the award is shown, a toast appears once the frame ends.
        /// </summary>
        public void AddManagerPoints(ManagerPointAward award, bool Recreate) {

            // Doubling writes into the award object itself, so the toast later shows the doubled
            // value.
            if (instance.VIP == 1) {
                award.ManagerPoints = award.ManagerPoints * 2;
            }

            ManagerPoints += award.ManagerPoints;

            // Levelling up needs a level below the length of the threshold table and points at or
            // above the current level's threshold.
            if (this.ManagerLevel < Constants.CONST_MANAGER_LEVEL_POINTS.Length && this.ManagerPoints >= Constants.CONST_MANAGER_LEVEL_POINTS[this.ManagerLevel]) {
                int clubid = instance.ManagedClub[instance.g_currUser].ClubID;
                // The reward is read for the next level before ManagerLevel is increased.
                ManagerLevelReward reward = Constants.CONST_MANAGER_LEVEL_REWARDS[this.ManagerLevel + 1];

                this.clubPoints += reward.ClubPoints;

                int cash = Helpers.GetManagerLevelCashReward(this.ManagerLevel + 1, Club.GetClubsLeagueReputation((short)clubid));
                // Surplus points carry over. Example: a threshold of 500 with 530 points leaves 30
                // at the next level. Only one level is gained per call even if the surplus passes
                // the next threshold.
                this.ManagerPoints -= Constants.CONST_MANAGER_LEVEL_POINTS[this.ManagerLevel];
                this.ManagerLevel++;

                if (!instance.DEBUG_TOOLS_PROCESSING) {
                    this.showLevelUpModalOnContinue = true;
                }
            }

            // At the top level, where ManagerLevel equals the table length, no toast is shown.
            // Without Recreate no toast is shown either.
            if (this.ManagerLevel != Constants.CONST_MANAGER_LEVEL_POINTS.Length && Recreate) {
                StartCoroutine(ShowXPToastAfterMatch(award));
            }
            ui.updateBottomBar();
        }

        /// <summary>
        /// Waits until the end of the frame, then shows the toast with the translated reason text,
        /// or with no text when the key is null.
        /// </summary>
        IEnumerator ShowXPToastAfterMatch(ManagerPointAward award) {
            yield return new WaitForEndOfFrame();
            if (award.ReasonTextKey != null) {
                ModalController.Instance().showXPToast(Translation.GetText(award.ReasonTextKey) + " ", award.ManagerPoints);

            } else {
                ModalController.Instance().showXPToast(string.Empty, award.ManagerPoints);

            }
        }

        /// <summary>
        /// Scales a base cash amount by the average team rating used for shop prices, then rounds
        /// it for display.
        /// </summary>
        public float GetCashAmount(long cashAmount) {
            int formationid = instance.ManagedClub[instance.g_currUser].currentTactics.inst.formationid;
            Team club = new Team();
            club.clubid = instance.ManagedClub[instance.g_currUser].ClubID;
            int avg = (int)Shop.AverageTeamRatingForShopPrices((int)StadiumType.RATED_15_20);

            // The factor is ((avg+1)/100)^15, which is very steep. Example: avg 79 gives about
            // 0.0352, so 1,000,000 becomes about 35,184.
            float amount = cashAmount * Mathf.Pow((avg + 1f) / 100f, 15);

            double saveAmount;
            // Below 250,000 the amount rounds to the nearest 1,000, above it to the nearest
            // 250,000. Math.Round rounds halves to even by default. Example: 35,184 gives 35,000
            // and 610,000 gives 500,000.
            if (amount < 250000) {
                saveAmount = Math.Round(amount / 1000d) * 1000;
            } else {
                saveAmount = Math.Round(amount / 250000d) * 250000;
            }

            amount = (float)saveAmount;

            return amount;
        }

        /// <summary>
        /// Does nothing unless ReturningFromMatchday is set. That flag is only cleared by
        /// setupScreenAftermatch, three seconds later.
        /// </summary>
        public void ResumeGameAfterMatch() {
            if (ReturningFromMatchday == true) {
                // The UI and tutorial references are looked up again, and the three bars are
                // checked before the tutorial is set up on them.
                ui = GameObject.Find("UI").GetComponent<UI>();
                tutorial = this.ui.getTutorialObject();
                tutorial.setSkipMatch(false);
                this.ui.CheckForOverlayElement(Constants.OverlayElement.TOP_BAR);
                this.ui.CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
                this.ui.CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
                // The scene's tutorial is a new one, set up on the new bars and screens.
                if (tutorial.getEnableTutorial()) {
                    tutorial.InitTutorial();
                }
                this.matchReportVisible = true;

                // After-match processing runs only after the match report has been marked visible.
                Matchday.ProcessAfterMatchDay();

                if (isDesktop) {
                    ui.topBar.gameObject.SetActive(true);
                }

                ui.ShowNormalModeBackground();
                if (!isDesktop && !instance.IsChinaBuild) {
                    AdsController.Instance.LoadInterstitial();
                }
                // Both play counters are increased before the event is tracked, so the event
                // carries the new totals.
                NumGamePlayed++;
                NumGamesPlayedThisSave++;
                TrackCustomEvent(NumGamesPlayedThisSave, NumGamePlayed, "MatchComplete");
                // The screen setup runs as a coroutine, so the code below runs before the in-game
                // UI is redrawn.
                StartCoroutine(setupScreenAftermatch());

                //clear match setup textures after a match
                StadiumGenerator.seatsMaterial = null;
                StadiumGenerator.seatsMaterialAway = null;
                StadiumGenerator.crowdMaterial = null;
                StadiumGenerator.pitchMaterial = null;
            }
        }

        /// <summary>
        /// After three seconds it redraws the in-game UI, clears ReturningFromMatchday and turns on
        /// the match report's continue button.
        /// </summary>
        public IEnumerator setupScreenAftermatch() {
            // The continue button stays disabled until this delay has passed.
            yield return new WaitForSeconds(3);
            ui = GameObject.Find("UI").GetComponent<UI>();
            this.ui.DrawInGameUI();
            if (isDesktop) {
                ui.topBar.gameObject.SetActive(true);
            }
            // Clearing the flag here makes later calls to ResumeGameAfterMatch do nothing until it
            // is set again.
            ReturningFromMatchday = false;
            // The continue button of the match report is enabled here, using a
            // different path on desktop and mobile.
            GameObject matchReportScreen = UI.screens[(int)Constants.Screens.MATCH_REPORT_SCREEN];

            if (!isDesktop) {
                matchReportScreen.transform.Find("TopPanel/ContinueBtn").gameObject.SetActive(true);
                matchReportScreen.transform.Find("TopPanel/ContinueBtnDisabled").gameObject.SetActive(false);
            } else {
                matchReportScreen.transform.Find("Continue/ContinueBtn").gameObject.SetActive(true);
                matchReportScreen.transform.Find("Continue/ContinueBtnDisabled").gameObject.SetActive(false);
            }
            yield return null;
        }

        //Responsible for converting PlayerData.PlayerDataID to PlayerData.g_PlayerData index
        public int playerDataIDToIndex(int playerDataID) {
            // Returns 0 when the id is not found, whichever path is taken.
            int playerIndex = 0;
            // When the lookup table has entries it is the only source. An id missing from it is
            // not searched for in g_PlayerData.
            if (null != g_playerDataIDLookup && g_playerDataIDLookup.Count > 0) {
                if (g_playerDataIDLookup.ContainsKey(playerDataID)) {
                    playerIndex = g_playerDataIDLookup[playerDataID];
                }
            } else {
                // Without a lookup table, g_PlayerData is scanned in order and the key of the
                // first entry with this PlayerDataID is returned.
                foreach (var kv in g_PlayerData) {
                    if (playerDataID == kv.Value.PlayerDataID) {
                        playerIndex = kv.Key;
                        break;
                    }
                }
            }
            return playerIndex;
        }

    }

}
