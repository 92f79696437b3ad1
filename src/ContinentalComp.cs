using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A continental competition (data file section 10), kept in Game.g_continentalCompetitions
    /// under its competition id.
    /// </summary>
    public class ContinentalComp
    {
        public int competitionid;
        public string name;
        public string LogoFilename;
        public int numclubs;
        public int numgroups;
        public int startmonth;
        public List<int> continents = new List<int>();
        public List<ContinentalCompAssocInfo> associations = new List<ContinentalCompAssocInfo>();
        // Entrants by data file team type: 0 qualifiers, 1 play-off auto qualifiers, 2 group stage.
        public Cup qualifiers = new Cup();
        public List<short> playoffAutoQualifyClubs = new List<short>();
        public List<short> clubs = new List<short>();
        public List<int> stadiums = new List<int>();
        public string SeasonID;
        public ContinentalCompStatus Status;
        public List<CupGroup> groups = new List<CupGroup>();
        // The group stage's matchdays, each with the fixtures of every group.
        public List<Turn> groupMatchdays = new List<Turn>();
        public Cup cup = new Cup();
        public int CurrentCupTurnID;
        public Dictionary<int, int> matchban = new Dictionary<int, int>();

        /// <summary>
        /// Takes the name-pack record of the competition (section 3 of the name pack): [0] cup data id
        /// (Constants.CUP_DATA_ID_MAP), [1] name, [2] special characters, [3] logo file, [4] base-URL
        /// type (1: the logo file is prefixed with the pack's cup image URL).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
            LogoFilename = fields[3];

            if (fields.Length > 4 && fields[4] == "1")
            {
                LogoFilename = Game.instance.NamePackCupImageURL + fields[3];
            }
        }

        // The calendar of a season's competition, in weeks from the season's start (a Saturday):
        // group matchdays every other week from GROUP_FIRST_WEEK, then the knockout rounds, two
        // legs two weeks apart and four weeks a round, and the one-match final; all on Thursdays.
        const int GROUP_FIRST_WEEK = 8;
        const int KNOCKOUT_FIRST_WEEK = 30;
        const int THURSDAY = 5;

        /// <summary>
        /// Sets up the competition for the season: its entrants (clubs) drawn into numgroups
        /// groups that play each other home and away (groupMatchdays, with their fixtures), the
        /// knockout rounds dated in cup.Turn, to be drawn from the groups' top two, and the group
        /// stage begun. startmonth becomes the month of the
        /// first group matchday.
        /// </summary>
        public void Init(string seasonID)
        {
            Game game = Game.instance;
            SeasonID = seasonID;

            int associd = associations.Find(a => game.g_association.ContainsKey(a.associd)).associd;
            DateTime seasonStart = Association.GetSeasonStartDate(associd, seasonID);

            List<short> entrants = new List<short>(clubs);
            entrants.Shuffle();
            groups = new List<CupGroup>();
            int clubsPerGroup = entrants.Count / numgroups;
            for (int g = 0; g < numgroups; g++)
            {
                CupGroup group = new CupGroup();
                group.numclubs = clubsPerGroup;
                group.clubid = entrants.GetRange(g * clubsPerGroup, clubsPerGroup).ToArray();
                group.clubix = new byte[clubsPerGroup];
                for (int i = 0; i < clubsPerGroup; i++)
                {
                    group.clubix[i] = (byte)i;
                }
                group.gameswon = new byte[clubsPerGroup];
                group.gamesdrawn = new byte[clubsPerGroup];
                group.goalsfor = new short[clubsPerGroup];
                group.goalsagainst = new short[clubsPerGroup];
                groups.Add(group);
            }

            cup = new Cup();
            cup.Name = name;
            cup.CompetitionID = competitionid;
            cup.InCup.AddRange(clubs);
            int knockoutClubs = 2 * numgroups;
            while ((1 << cup.NumRounds) < knockoutClubs)
            {
                cup.NumRounds++;
            }

            // Group matchdays: each group a round robin (circle method), the second half with home
            // and away swapped.
            groupMatchdays = new List<Turn>();
            int roundsPerHalf = clubsPerGroup - 1;
            for (int round = 0; round < 2 * roundsPerHalf; round++)
            {
                Turn turn = new Turn();
                turn.Date = seasonStart.AddDays(7 * (GROUP_FIRST_WEEK + 2 * round) + THURSDAY).AddHours(Season.CUP_KICKOFF_HOUR);
                foreach (CupGroup group in groups)
                {
                    List<short> rotation = new List<short>(group.clubid);
                    for (int r = 0; r < round % roundsPerHalf; r++)
                    {
                        short last = rotation[clubsPerGroup - 1];
                        rotation.RemoveAt(clubsPerGroup - 1);
                        rotation.Insert(1, last);
                    }
                    for (int i = 0; i < clubsPerGroup / 2; i++)
                    {
                        bool swap = (round % roundsPerHalf % 2 == 1) != (round >= roundsPerHalf);
                        short home = rotation[swap ? clubsPerGroup - 1 - i : i];
                        short away = rotation[swap ? i : clubsPerGroup - 1 - i];
                        Fixture fixture = Season.NewFixture(turn.Date, home, away, Constants.CONST_LTYPE_CONTINENTAL, competitionid, Club.GetAssociationID(home), Club.GetStadiumDataID(home));
                        turn.Fixture.Add(fixture);
                        Season.AddFixture(game.g_season.Schedule, fixture);
                    }
                }
                groupMatchdays.Add(turn);
            }
            CurrentCupTurnID = 0;

            // Knockout rounds: two legs each, the final one match.
            for (int round = 0; round < cup.NumRounds; round++)
            {
                int week = KNOCKOUT_FIRST_WEEK + 4 * round;
                int legs = round == cup.NumRounds - 1 ? 1 : 2;
                for (int leg = 0; leg < legs; leg++)
                {
                    Turn turn = new Turn();
                    turn.Date = seasonStart.AddDays(7 * (week + 2 * leg) + THURSDAY).AddHours(Season.CUP_KICKOFF_HOUR);
                    cup.Turn.Add(turn);
                }
            }

            startmonth = groupMatchdays[0].Date.Month;
            Status = ContinentalCompStatus.GroupStage;
        }

        public void DrawPlayoffRound(string seasonID)
        {
            throw new NotImplementedException();
        }

        public static string GetName(int competitionID)
        {
            return Game.instance.g_continentalCompetitions[competitionID].name;
        }

        /// <summary>
        /// The competition the club has entered this season, or -1 for none.
        /// </summary>
        public static int GetCompetitionForClub(short clubID)
        {
            foreach (ContinentalComp comp in Game.instance.g_continentalCompetitions.Values)
            {
                if (comp.clubs.Contains(clubID))
                {
                    return comp.competitionid;
                }
            }
            return -1;
        }

        /// <summary>
        /// Once every group game is played: the top two of each group go into the knockout cup,
        /// ordered so that its first round pairs each group's winner with the runner-up of the
        /// next group; that round is due to be drawn.
        /// </summary>
        public static void DrawCupFromGroups(int competitionID)
        {
            ContinentalComp comp = Game.instance.g_continentalCompetitions[competitionID];
            comp.cup.InCup.Clear();
            for (int g = 0; g < comp.groups.Count; g++)
            {
                CupGroup group = comp.groups[g];
                CupGroup next = comp.groups[(g + 1) % comp.groups.Count];
                comp.cup.InCup.Add(group.clubid[group.clubix[0]]);
                comp.cup.InCup.Add(next.clubid[next.clubix[1]]);
            }
            comp.Status = ContinentalCompStatus.AwaitingCupDraw;
        }

        /// <summary>
        /// Draws the knockout round that starts at the given turn, unless it is drawn already or
        /// the competition is over: the first round as DrawCupFromGroups paired it (the
        /// runner-up at home first), later ones at random. A two-legged round gets its return
        /// legs on the next turn; the final is played at one of the competition's stadiums.
        /// </summary>
        public static void DrawNextRound(int competitionID, string seasonID, int turnID)
        {
            Game game = Game.instance;
            ContinentalComp comp = game.g_continentalCompetitions[competitionID];
            if (turnID >= comp.cup.Turn.Count || comp.cup.Turn[turnID].Fixture.Count > 0)
            {
                return;
            }

            List<short> clubs = new List<short>(comp.cup.InCup);
            bool firstRound = comp.cup.CurrentRound == 0;
            if (!firstRound)
            {
                clubs.Shuffle();
            }
            bool final = turnID == comp.cup.Turn.Count - 1;
            for (int i = 0; i + 1 < clubs.Count; i += 2)
            {
                short home = firstRound ? clubs[i + 1] : clubs[i];
                short away = firstRound ? clubs[i] : clubs[i + 1];
                int stadiumid = final ? comp.stadiums[game.Random.GetRand() % comp.stadiums.Count] : Club.GetStadiumDataID(home);
                Fixture fixture = Season.NewFixture(comp.cup.Turn[turnID].Date, home, away, Constants.CONST_LTYPE_CONTINENTAL, competitionID, Club.GetAssociationID(home), stadiumid);
                comp.cup.Turn[turnID].Fixture.Add(fixture);
                Season.AddFixture(game.g_season.Schedule, fixture);

                if (!final)
                {
                    Fixture returnLeg = Season.NewFixture(comp.cup.Turn[turnID + 1].Date, away, home, Constants.CONST_LTYPE_CONTINENTAL, competitionID, Club.GetAssociationID(away), Club.GetStadiumDataID(away));
                    comp.cup.Turn[turnID + 1].Fixture.Add(returnLeg);
                    Season.AddFixture(game.g_season.Schedule, returnLeg);
                }
            }
        }

        /// <summary>
        /// After a continental fixture. A group game goes into its group's table; after the last
        /// one the group stage is complete. In the knockout rounds the loser of a tie goes out
        /// after the second leg (goals over both legs, then the second leg's penalties; level
        /// after both, the second leg's home club goes through) or the final, whose winner is
        /// recorded; once a round is over, the next is due to be drawn.
        /// </summary>
        public static void PostFixture(Fixture fixture, DateTime fixturetime)
        {
            Game game = Game.instance;
            ContinentalComp comp = game.g_continentalCompetitions[fixture.competitionid];
            if (comp.groupMatchdays.Exists(t => t.Date == fixture.Time))
            {
                CupGroup group = comp.groups.Find(g => Array.IndexOf(g.clubid, fixture.clubid[0]) != -1);
                for (int side = 0; side < 2; side++)
                {
                    int ix = Array.IndexOf(group.clubid, fixture.clubid[side]);
                    int scored = fixture.score[side];
                    int conceded = fixture.score[1 - side];
                    group.goalsfor[ix] += (short)scored;
                    group.goalsagainst[ix] += (short)conceded;
                    if (scored > conceded)
                    {
                        group.gameswon[ix]++;
                    }
                    else if (scored == conceded)
                    {
                        group.gamesdrawn[ix]++;
                    }
                }
                SortGroup(group);

                if (!comp.groupMatchdays.Exists(t => t.Fixture.Exists(f => f.possession[0] == 0)))
                {
                    comp.Status = ContinentalCompStatus.GroupStageComplete;
                }
                return;
            }

            int turnID = comp.cup.Turn.FindIndex(t => t.Date == fixture.Time);
            Turn turn = comp.cup.Turn[turnID];
            bool final = turnID == comp.cup.Turn.Count - 1;
            bool secondLeg = !final && turnID % 2 == 1;
            if (final || secondLeg)
            {
                int[] goals = { fixture.score[0] + fixture.pen[0], fixture.score[1] + fixture.pen[1] };
                if (secondLeg)
                {
                    Fixture firstLeg = comp.cup.Turn[turnID - 1].Fixture.Find(f => f.clubid[0] == fixture.clubid[1] && f.clubid[1] == fixture.clubid[0]);
                    goals[0] += firstLeg.score[1];
                    goals[1] += firstLeg.score[0];
                }
                short loser = fixture.clubid[goals[1] > goals[0] ? 0 : 1];
                comp.cup.InCup.Remove(loser);

                if (!turn.Fixture.Exists(f => f.possession[0] == 0))
                {
                    comp.cup.CurrentRound++;
                    comp.CurrentCupTurnID = turnID + 1;
                    if (final)
                    {
                        short winner = comp.cup.InCup[0];
                        if (game.g_continental_seasonlog.Count > comp.competitionid)
                        {
                            game.g_continental_seasonlog[comp.competitionid].Dictionary[comp.SeasonID] = winner;
                        }
                        Trophy.AddToTrophyWinList(winner, fixturetime.Year, comp.name, comp.competitionid);
                    }
                }
            }
        }

        /// <summary>
        /// Puts a group in table order (clubix): points, then goal difference, then goals scored.
        /// </summary>
        static void SortGroup(CupGroup group)
        {
            List<byte> order = new List<byte>(group.clubix);
            order.Sort((a, b) =>
            {
                int pa = group.gameswon[a] * 3 + group.gamesdrawn[a];
                int pb = group.gameswon[b] * 3 + group.gamesdrawn[b];
                if (pa != pb) return pb - pa;
                int da = group.goalsfor[a] - group.goalsagainst[a];
                int db = group.goalsfor[b] - group.goalsagainst[b];
                if (da != db) return db - da;
                if (group.goalsfor[a] != group.goalsfor[b]) return group.goalsfor[b] - group.goalsfor[a];
                return a - b;
            });
            group.clubix = order.ToArray();
        }

        /// <summary>
        /// After a game is loaded (the schedule's unplayed continental fixtures taken off): puts
        /// the drawn fixtures of the competitions' rounds back on the schedule.
        /// </summary>
        public static void RefreshScheduleAfterGameLoad()
        {
            Season season = Game.instance.g_season;
            foreach (ContinentalComp comp in Game.instance.g_continentalCompetitions.Values)
            {
                List<Turn> turns = new List<Turn>(comp.groupMatchdays);
                turns.AddRange(comp.cup.Turn);
                foreach (Turn turn in turns)
                {
                    foreach (Fixture fixture in turn.Fixture)
                    {
                        if (fixture.possession[0] == 0)
                        {
                            Season.AddFixture(season.Schedule, fixture);
                        }
                    }
                }
            }
        }
    }
}
