using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// One club record of the data file (section 2), kept in Game.g_ClubData under its key, plus
    /// the static helpers that look clubs up by that key.
    /// </summary>
    public class Club
    {
        // Clubless: the managed club id of a sacked manager and the selling side of a free agent.
        public const short NOCLUB = 0;

        public short ClubDataID;
        public string Name;
        public string ShortName;
        public string LogoFilename;
        public short AssociationID;
        public short LeagueID;
        public int StadiumID;
        public byte Reputation;
        public byte AverageRating;
        public byte transferTier;
        public string HomeColour1;
        public string HomeColour2;
        public string AwayColour1;
        public string AwayColour2;
        public int KitID;
        public int AwayKitID;
        public DateTime LastTransferInDate;
        public DateTime LastTransferOutDate;
        public List<short> Rivals = new List<short>();

        public class ClubMinMaxRating
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// Fields of a club record of the data file: [0] key, [1] name, [2] short name, [3] association
        /// (country) id, [4] league id, [5] stadium key, [6,7] home colours, [8,9] away colours (hex
        /// without '#'), [10] kit id, [11] away kit id, [12] average rating, [13] transfer tier,
        /// [14] reputation (1-20), [18] name-pack id.
        /// </summary>
        public Club(string[] fields)
        {
            ClubDataID = short.Parse(fields[18]);
            Name = fields[1];
            ShortName = fields[2];
            LogoFilename = string.Empty;
            AssociationID = short.Parse(fields[3]);
            LeagueID = short.Parse(fields[4]);
            StadiumID = int.Parse(fields[5]);
            HomeColour1 = fields[6];
            HomeColour2 = fields[7];
            AwayColour1 = fields[8];
            AwayColour2 = fields[9];
            KitID = int.Parse(fields[10]);
            AwayKitID = int.Parse(fields[11]);
            AverageRating = byte.Parse(fields[12]);
            transferTier = byte.Parse(fields[13]);
            Reputation = byte.Parse(fields[14]);
        }

        /// <summary>
        /// Takes the name-pack record of the club (section 1 of the name pack): [0] name-pack id,
        /// [1] name, [2] short name, [3] logo file, [4] base-URL type (1: the logo file is prefixed
        /// with the pack's club image URL).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            Name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
            ShortName = fields[2].Replace('ş', 's').Replace("&#39;", "'");
            LogoFilename = fields[3];

            if (fields.Length > 4 && fields[4] == "1")
            {
                LogoFilename = Game.instance.NamePackClubImageURL + fields[3];
            }
        }

        public static bool Exists(short clubID)
        {
            return Game.instance.g_ClubData.ContainsKey(clubID);
        }

        public static string GetName(short clubID)
        {
            return Game.instance.g_ClubData[clubID].Name;
        }

        public static string GetShortName(short clubID)
        {
            return Game.instance.g_ClubData[clubID].ShortName;
        }

        public static string GetLink(short clubID)
        {
            return Helpers.GetLinkText(GetName(clubID), Helpers.LinkTextType.Club, clubID);
        }

        public static short GetClubDataID(short clubID)
        {
            return Game.instance.g_ClubData[clubID].ClubDataID;
        }

        public static bool AreRivals(short clubA, short clubB)
        {
            return Game.instance.g_ClubData[clubA].Rivals.Contains(clubB);
        }

        public static ClubKitStyle GetKitStyle(int kitID)
        {
            // Kit ids run through the kit styles in their order.
            int styles = Enum.GetValues(typeof(ClubKitStyle)).Length;
            return (ClubKitStyle)(((kitID % styles) + styles) % styles);
        }

        public static short GetAssociationID(short clubID)
        {
            // -1 for an id that is no club (Transfers asks before checking Club.Exists).
            Club club;
            return Game.instance.g_ClubData.TryGetValue(clubID, out club) ? club.AssociationID : (short)-1;
        }

        public static int GetCountryDataID(short clubID)
        {
            // Associations are keyed by their country's id.
            return GetAssociationID(clubID);
        }

        public static int GetLeagueDataId(short clubID)
        {
            // The league the club plays in this season; before the season is set up, the one the
            // data file puts it in.
            Season season = Game.instance.g_season;
            if (season != null && season.Leagues != null)
            {
                foreach (League league in season.Leagues)
                {
                    if (Array.IndexOf(league.ClubID, clubID) != -1)
                    {
                        return league.LeagueDataID;
                    }
                }
            }
            return Game.instance.g_ClubData[clubID].LeagueID;
        }

        public static byte GetDivision(short clubID)
        {
            return GetDivision(clubID, Game.instance.CurrentDate);
        }

        public static byte GetDivision(short clubID, DateTime date)
        {
            // Counted from 0 for the top division (LeagueData counts from 1), in the league the club
            // plays in this season.
            return (byte)(Game.instance.g_LeagueData[GetLeagueDataId(clubID)].Division - 1);
        }

        /// <summary>
        /// The club's place in its league table of the current season, from 1; 0 for a club in
        /// none of the season's leagues.
        /// </summary>
        public static byte GetLeaguePosition(short clubID)
        {
            foreach (League league in Game.instance.g_season.Leagues)
            {
                for (int pos = 0; pos < league.NumClubs; pos++)
                {
                    if (league.ClubID[league.ClubIX[pos]] == clubID)
                    {
                        return (byte)(pos + 1);
                    }
                }
            }
            return 0;
        }

        public static short GetNumberOfLeagueGamesPlayed(short clubID)
        {
            // From the club's row of its league table this season; 0 in none.
            foreach (League league in Game.instance.g_season.Leagues)
            {
                int index = Array.IndexOf(league.ClubID, clubID);
                if (index != -1 && index < league.NumClubs)
                {
                    return league.GamesPld[index];
                }
            }
            return 0;
        }

        public static int GetNumberOfGames(short clubID, DateTime startDate, DateTime endDate)
        {
            // The club's fixtures from startDate up to (not including) endDate, in any competition.
            int games = 0;
            foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule.List)
            {
                foreach (Fixture fixture in set.Fixtures)
                {
                    if (fixture.Time >= startDate && fixture.Time < endDate && Fixture.IsFixtureForClub(fixture, clubID))
                    {
                        games++;
                    }
                }
            }
            return games;
        }

        public static List<ClubScheduleInfo> GetSchedule(short clubID)
        {
            // The club's fixtures of the season, each with its home club.
            List<ClubScheduleInfo> schedule = new List<ClubScheduleInfo>();
            foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule.List)
            {
                foreach (Fixture fixture in set.Fixtures)
                {
                    if (Fixture.IsFixtureForClub(fixture, clubID))
                    {
                        schedule.Add(new ClubScheduleInfo { HomeClubID = fixture.clubid[0] });
                    }
                }
            }
            return schedule;
        }

        public static int GetStadiumDataID(short clubID)
        {
            return Game.instance.g_ClubData[clubID].StadiumID;
        }

        public static int GetManagerID(short clubID)
        {
            // -1 when no manager has the club.
            foreach (KeyValuePair<int, ManagerData> kvp in Game.instance.g_ManagerData)
            {
                if (kvp.Value.ClubID == clubID)
                {
                    return kvp.Key;
                }
            }
            return -1;
        }

        public static List<int> GetStaff(int clubID)
        {
            List<int> staff = new List<int>();
            foreach (KeyValuePair<int, Staff> kvp in Game.instance.g_staffdata)
            {
                if (kvp.Value.ClubID == clubID)
                {
                    staff.Add(kvp.Key);
                }
            }
            return staff;
        }

        public static List<int> GetStaff(int clubID, int staffType)
        {
            return GetStaff(clubID).FindAll(id => Game.instance.g_staffdata[id].Type == staffType);
        }

        public static List<int> GetPlayers(short clubID)
        {
            return ClubPlayer.GetPlayers(clubID);
        }

        public static List<int> GetPlayers(short clubID, DateTime date)
        {
            // The squad on a date: today's, or for an earlier date every player whose club it was
            // then.
            if (date >= Game.instance.CurrentDate)
            {
                return ClubPlayer.GetPlayers(clubID);
            }
            List<int> players = new List<int>();
            foreach (int playerID in Game.instance.g_PlayerData.Keys)
            {
                if (Player.GetClubID(playerID, date) == clubID)
                {
                    players.Add(playerID);
                }
            }
            return players;
        }

        public static int GetNumPlayers(short clubID)
        {
            return Game.instance.g_ClubPlayer.ContainsKey(clubID) ? Game.instance.g_ClubPlayer[clubID].NumPlys : 0;
        }

        public static bool HasGoalKeeper(short clubID)
        {
            return GetPlayers(clubID).Exists(PlayerData.IsGoalKeeper);
        }

        public static int GetCurrentInjuryCount(short clubID)
        {
            return GetPlayers(clubID).FindAll(playerID => Player.IsInjured(playerID, Game.instance.CurrentDate)).Count;
        }

        public static Dictionary<int, PlayerStats> GetCurrentSeasonStats(short clubID, DateTime startDate, DateTime endDate)
        {
            // The club's players' appearances, goals and mean performance in the played fixtures
            // from startDate up to (not including) endDate (possession[0] is 0 until played).
            Dictionary<int, PlayerStats> stats = new Dictionary<int, PlayerStats>();
            Dictionary<int, int> performanceTotals = new Dictionary<int, int>();
            foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule.List)
            {
                foreach (Fixture fixture in set.Fixtures)
                {
                    if (fixture.Time < startDate || fixture.Time >= endDate || fixture.possession[0] == 0 || !Fixture.IsFixtureForClub(fixture, clubID))
                    {
                        continue;
                    }
                    bool home = fixture.clubid[0] == clubID;
                    int[] playerIDs = home ? fixture.tm1_playerid : fixture.tm2_playerid;
                    byte[] performances = home ? fixture.tm1_performance : fixture.tm2_performance;
                    short[] started = home ? fixture.tm1_timestarted : fixture.tm2_timestarted;
                    for (int i = 0; i < playerIDs.Length; i++)
                    {
                        // -1: on the bench all game.
                        if (playerIDs[i] <= 0 || started[i] < 0)
                        {
                            continue;
                        }
                        PlayerStats ps;
                        if (!stats.TryGetValue(playerIDs[i], out ps))
                        {
                            ps = new PlayerStats { ClubID = clubID, Season = Game.instance.g_season.SeasonID };
                            stats.Add(playerIDs[i], ps);
                            performanceTotals.Add(playerIDs[i], 0);
                        }
                        if (started[i] == 0)
                        {
                            ps.App++;
                        }
                        else
                        {
                            ps.SubApp++;
                        }
                        if (fixture.manofmatch == playerIDs[i])
                        {
                            ps.MoM++;
                        }
                        performanceTotals[playerIDs[i]] += performances[i];
                        ps.AvP = (float)performanceTotals[playerIDs[i]] / (ps.App + ps.SubApp);
                    }
                    foreach (Goal goal in fixture.goal)
                    {
                        if (stats.ContainsKey(goal.playerid))
                        {
                            stats[goal.playerid].GS++;
                        }
                    }
                }
            }
            return stats;
        }

        public static ClubMinMaxRating GetPlayersMaxMinRating(short clubID, int firstIndex, int lastIndex)
        {
            // The highest and lowest rating among the squad's players ranked firstIndex to lastIndex
            // (from 0, best first); both 0 when the squad has none there.
            List<int> ratings = GetPlayers(clubID).ConvertAll(p => (int)Player.GetRatingQuick(p));
            ratings.Sort((a, b) => b.CompareTo(a));
            ClubMinMaxRating range = new ClubMinMaxRating();
            if (firstIndex < ratings.Count)
            {
                range.Max = ratings[firstIndex];
                range.Min = ratings[Math.Min(lastIndex, ratings.Count - 1)];
            }
            return range;
        }

        public static byte GetAverageRating(short clubID)
        {
            return (byte)Math.Round(GetAverageRatingPrecise(clubID));
        }

        public static float GetAverageRatingPrecise(short clubID)
        {
            return GetSquadMean(clubID, Player.GetRatingQuick);
        }

        public static float GetAveragePotenial(short clubID)
        {
            return GetSquadMean(clubID, Player.GetPotential);
        }

        // The mean of a value over the squad; 0 for a club without players.
        static float GetSquadMean(short clubID, Func<int, byte> value)
        {
            List<int> players = GetPlayers(clubID);
            if (players.Count == 0)
            {
                return 0f;
            }
            float total = 0f;
            foreach (int playerID in players)
            {
                total += value(playerID);
            }
            return total / players.Count;
        }

        public static byte GetTopFifteenTeamRating(short clubID)
        {
            // The mean rating of the club's best fifteen players (fewer if the squad is smaller).
            List<int> ratings = GetPlayers(clubID).ConvertAll(p => (int)Player.GetRatingQuick(p));
            if (ratings.Count == 0)
            {
                return 0;
            }
            ratings.Sort((a, b) => b.CompareTo(a));
            int count = Math.Min(15, ratings.Count);
            int total = 0;
            for (int i = 0; i < count; i++)
            {
                total += ratings[i];
            }
            return (byte)(total / count);
        }

        public static int GetReputation(short clubID)
        {
            return Game.instance.g_ClubData[clubID].Reputation;
        }

        public static int GetClubsLeagueReputation(short clubID)
        {
            // The mean reputation (1-20) of the clubs of the club's league.
            List<short> clubs = Game.instance.g_LeagueData[GetLeagueDataId(clubID)].ClubIDs;
            if (clubs.Count == 0)
            {
                return GetReputation(clubID);
            }
            int total = 0;
            foreach (short club in clubs)
            {
                total += GetReputation(club);
            }
            return (int)Math.Round((double)total / clubs.Count);
        }

        public static int GetSizeOfClub(short clubID)
        {
            // The club's standing on the 1-10 scale of staff ratings (Staff.ProcessTransfers): half
            // its reputation, rounded up.
            return (GetReputation(clubID) + 1) / 2;
        }

        public static int GetAttendance(short clubID, DateTime date)
        {
            return Economy.CalcClubAttendance(clubID, date);
        }

        public static int GetWages(short clubID)
        {
            return GetPlayerWages(clubID);
        }

        public static int GetPlayerWages(short clubID)
        {
            // The weekly wage bill of the squad.
            int wages = 0;
            foreach (int playerID in GetPlayers(clubID))
            {
                wages += Player.GetWages(playerID, clubID);
            }
            return wages;
        }

        public static int GetTakeoverPrice(short clubID)
        {
            // Credits: 50 for each point of reputation and 10 for each point of average rating,
            // rounded to the nearest 50.
            int price = GetReputation(clubID) * 50 + GetAverageRating(clubID) * 10;
            return Helpers.toNearest(price, 50);
        }

        public static int GetExpectedLeagueObjective(short clubID, int leagueDataID)
        {
            // The board's objective (the board-expectation-N texts) by the club's rank in the
            // league by top-fifteen rating, as Game.CalculateBoardExpectations sets it for the
            // managed club: 1 win the league, 2 top quarter, 3 mid-table, 4 avoid relegation,
            // 5 promotion.
            LeagueData leagueData = Game.instance.g_LeagueData[leagueDataID];
            int rating = GetTopFifteenTeamRating(clubID);
            int rank = 1;
            foreach (short other in leagueData.ClubIDs)
            {
                if (other != clubID && GetTopFifteenTeamRating(other) > rating)
                {
                    rank++;
                }
            }
            int count = leagueData.ClubIDs.Count;
            if (rank == 1)
            {
                return 1;
            }
            if (rank <= Math.Floor(count / 4.0))
            {
                return leagueData.Division > 1 ? 5 : 2;
            }
            if (rank <= Math.Floor(count / 4 * 3.0))
            {
                return 3;
            }
            return 4;
        }

        public static int GetExpectedLeaguePosition(int objective, int leagueDataID)
        {
            // The lowest place (from 1) that meets the objective of GetExpectedLeagueObjective.
            int count = Game.instance.g_LeagueData[leagueDataID].ClubIDs.Count;
            switch (objective)
            {
                case 1:
                    return 1;
                case 2:
                case 5:
                    return Math.Max(1, count / 4);
                case 3:
                    return Math.Max(1, count / 4 * 3);
                default:
                    return Math.Max(1, count - count / 4);
            }
        }

        public static short GetExpectedCupPosition(short clubID, Cup cup)
        {
            // 0, 1 or 2 by the number of clubs in the cup rated above this one (ManagerProfile):
            // none expects to win it, up to three to reach the final, more to go out earlier.
            float rating = GetAverageRatingPrecise(clubID);
            int stronger = 0;
            foreach (short other in cup.InCup)
            {
                if (other != clubID && Exists(other) && GetAverageRatingPrecise(other) > rating)
                {
                    stronger++;
                }
            }
            return (short)(stronger == 0 ? 0 : (stronger <= 3 ? 1 : 2));
        }

        public static void CalculateExpectedNumGames(short clubID)
        {
            // The games of the month that each player expects to play (Game.g_playersExpectedGames,
            // read by ProcessClubMorale): every one for the best eleven by rating, half for the
            // next seven, none for the rest.
            DateTime now = Game.instance.CurrentDate;
            DateTime monthStart = new DateTime(now.Year, now.Month, 1);
            int games = GetNumberOfGames(clubID, monthStart, monthStart.AddMonths(1));
            List<int> players = GetPlayers(clubID);
            players.Sort(CustomSort.SortByRatingDesc);
            Game.instance.g_playersExpectedGames = new Dictionary<int, int>();
            for (int i = 0; i < players.Count; i++)
            {
                Game.instance.g_playersExpectedGames[players[i]] = i < 11 ? games : (i < 18 ? games / 2 : 0);
            }
        }

        /// <summary>
        /// Morale of the given players of the club against the games of the month they expect
        /// (CalculateExpectedNumGames), in proportion to the club's games of the month played so
        /// far: a player who has played fewer loses a point, one who has played as many (and
        /// expects some) gains one.
        /// </summary>
        public static void ProcessClubMorale(short clubID, List<int> players)
        {
            Dictionary<int, int> expected = Game.instance.g_playersExpectedGames;
            if (expected == null || players.Count == 0)
            {
                return;
            }
            DateTime now = Game.instance.CurrentDate;
            DateTime monthStart = new DateTime(now.Year, now.Month, 1);
            int monthGames = GetNumberOfGames(clubID, monthStart, monthStart.AddMonths(1));
            int clubGames = 0;
            Dictionary<int, int> appearances = new Dictionary<int, int>();
            foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule.List)
            {
                foreach (Fixture fixture in set.Fixtures)
                {
                    if (fixture.Time < monthStart || fixture.Time > now || fixture.possession[0] == 0 || !Fixture.IsFixtureForClub(fixture, clubID))
                    {
                        continue;
                    }
                    clubGames++;
                    int[] ids = fixture.clubid[0] == clubID ? fixture.tm1_playerid : fixture.tm2_playerid;
                    byte[] performance = fixture.clubid[0] == clubID ? fixture.tm1_performance : fixture.tm2_performance;
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (ids[i] != 0 && performance[i] > 0)
                        {
                            int count;
                            appearances.TryGetValue(ids[i], out count);
                            appearances[ids[i]] = count + 1;
                        }
                    }
                }
            }
            if (monthGames == 0 || clubGames == 0)
            {
                return;
            }
            foreach (int playerID in players)
            {
                int expectedGames;
                if (!expected.TryGetValue(playerID, out expectedGames))
                {
                    continue;
                }
                int expectedSoFar = expectedGames * clubGames / monthGames;
                int games;
                appearances.TryGetValue(playerID, out games);
                if (games < expectedSoFar)
                {
                    Player.ChangeMorale(playerID, -1);
                }
                else if (expectedSoFar > 0)
                {
                    Player.ChangeMorale(playerID, 1);
                }
            }
        }

        /// <summary>
        /// The inbox preview of the managed club's next fixture (type MATCH_PREVIEW, which
        /// Game.PostFixture clears once the match is played): the opponent, the competition and
        /// the kick-off.
        /// </summary>
        public static void CreatePreviewMatchMessage(Fixture fixture)
        {
            short clubID = Game.GetCurrentUserClubID();
            List<Message> messages = Game.instance.ManagedClub[Game.instance.g_currUser].messages;
            if (messages.Exists(m => m.Type == MessageType.MATCH_PREVIEW))
            {
                return;
            }
            short opponent = fixture.clubid[0] == clubID ? fixture.clubid[1] : fixture.clubid[0];
            Messages.Add(MessageType.MATCH_PREVIEW, opponent, Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid), fixture.Time);
        }
    }
}
