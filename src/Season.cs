using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The running season of all chosen associations (Game.g_season).
    /// </summary>
    public class Season
    {
        public string SeasonID;
        public List<League> Leagues = new List<League>();
        public List<Cup> Cups = new List<Cup>();
        public Schedule Schedule = new Schedule();
        /// <summary>
        /// Association ids whose season has ended and whose next season has not begun.
        /// </summary>
        public List<int> CountriesBetweenSeasons = new List<int>();

        // The season calendar runs in weeks from the start date, a Saturday. Kick-offs fall on
        // fixture hours (Constants.CONST_FIXTURE_HOURS): league rounds and the Shield on Saturdays,
        // cup rounds on Wednesdays (cup 0) and Tuesdays (cup 1).
        internal const int LEAGUE_KICKOFF_HOUR = 15;
        internal const int CUP_KICKOFF_HOUR = 20;

        /// <summary>
        /// Sets up the season seasonID of an association in the given season object: a table and a
        /// full fixture list for each of its leagues (g_LeagueData), its domestic cups (g_CupData),
        /// and, after the first season, the managed club's new season. The association's leagues,
        /// cups and fixtures of the season before are dropped.
        /// </summary>
        public static void Init(string seasonID, Season season, int associd, DateTime startDate, bool firstSeason)
        {
            Game game = Game.instance;
            season.SeasonID = seasonID;
            game.g_association[associd].CurrentSeason = seasonID;
            season.CountriesBetweenSeasons.Remove(associd);

            // The Shield opens the season between the top two of the last top-division table; for
            // the first season the data file's club order of the top division stands for it.
            League lastTop = season.Leagues.Find(l => l.AssocID == associd && l.Division == 1);
            LeagueData top = Association.GetTopDivision(associd);
            short[] shieldClubs = lastTop != null
                ? new short[] { lastTop.ClubID[lastTop.ClubIX[0]], lastTop.ClubID[lastTop.ClubIX[1]] }
                : new short[] { top.ClubIDs[0], top.ClubIDs[1] };

            season.Leagues.RemoveAll(l => l.AssocID == associd);
            season.Cups.RemoveAll(c => c.AssocID == associd);
            List<FixtureSet> fixtureSets = season.Schedule.schedule.List;
            foreach (FixtureSet fixtureSet in fixtureSets)
            {
                fixtureSet.Fixtures.RemoveAll(f => f.countryid == associd && f.competitiontype != Constants.CONST_LTYPE_CONTINENTAL);
            }
            fixtureSets.RemoveAll(s => s.Fixtures.Count == 0);

            int lastLeagueWeek = 0;
            foreach (LeagueData leagueData in game.g_LeagueData.Values)
            {
                if (leagueData.AssociationID == associd)
                {
                    League league = CreateLeague(leagueData);
                    season.Leagues.Add(league);
                    lastLeagueWeek = Math.Max(lastLeagueWeek, ScheduleLeague(season.Schedule, league, leagueData, startDate));
                }
            }

            // Cups 0 and 1 are knockouts of every club of the association, drawn round by round in
            // Game.Continue (0 on Sundays, 1 on Thursdays); cup 2, the Shield, is one set match.
            // Cup 3, the Super Cup, is taken for the match of the continental winners and is left
            // to the continental competitions.
            CupData[] cupData = game.g_CupData[CountryData.GetCode(associd)];
            List<short> clubs = Association.GetClubList(associd);
            for (int competitionID = 0; competitionID < 2; competitionID++)
            {
                if (cupData[competitionID] != null)
                {
                    season.Cups.Add(CreateKnockoutCup(cupData[competitionID], competitionID, associd, clubs, startDate, lastLeagueWeek));
                }
            }
            if (cupData[2] != null)
            {
                season.Cups.Add(CreateShield(season.Schedule, cupData[2], associd, shieldClubs, startDate));
            }

            // On a new career the managed club does not exist yet; Game.Init runs this itself.
            if (!firstSeason && game.ManagedClub[game.g_currUser].AssociationID == associd)
            {
                processNewSeasonManagedClub(seasonID, season, associd, startDate);
            }
        }

        /// <summary>
        /// The managed club's side of a new season of its association: the season takes the
        /// club's season id, and ManagedClub.NewSeason sets up its budgets, season tickets and cup
        /// messages.
        /// </summary>
        public static void processNewSeasonManagedClub(string seasonID, Season season, int associd, DateTime startDate)
        {
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            season.SeasonID = seasonID;
            managedClub.LatestSeasonStartDate = startDate;
            ManagedClub.NewSeason(managedClub, startDate);
        }

        static League CreateLeague(LeagueData leagueData)
        {
            int numClubs = leagueData.ClubIDs.Count;
            League league = new League();
            league.Round = 0;
            league.NumClubs = (byte)numClubs;
            league.ClubID = leagueData.ClubIDs.ToArray();
            league.ClubIX = new byte[numClubs];
            league.GamesPld = new byte[numClubs];
            league.GamesWon = new byte[numClubs];
            league.GamesDrawn = new byte[numClubs];
            league.GoalsFor = new short[numClubs];
            league.GoalsAgainst = new short[numClubs];
            league.Form = new string[numClubs];
            for (int i = 0; i < numClubs; i++)
            {
                league.ClubIX[i] = (byte)i;
                league.Form[i] = string.Empty;
            }
            league.AssocID = leagueData.AssociationID;
            league.LeagueDataID = leagueData.LeagueID;
            league.Division = leagueData.Division;
            return league;
        }

        /// <summary>
        /// A round robin (circle method) over the league's clubs in shuffled order, played
        /// NumRounds times with home and away swapped every other time. Returns the calendar week
        /// of the last round.
        /// </summary>
        static int ScheduleLeague(Schedule schedule, League league, LeagueData leagueData, DateTime startDate)
        {
            List<short> clubs = new List<short>(league.ClubID);
            clubs.Shuffle();
            // With an odd number of clubs, the club paired with the empty slot rests that round.
            if (clubs.Count % 2 == 1)
            {
                clubs.Add(Club.NOCLUB);
            }

            int numClubs = clubs.Count;
            int roundsPerCycle = numClubs - 1;
            List<DateTime> dates = GetLeagueRoundDates(leagueData, startDate, roundsPerCycle * leagueData.NumRounds);

            int round = 0;
            for (int cycle = 0; cycle < leagueData.NumRounds; cycle++)
            {
                List<short> rotation = new List<short>(clubs);
                for (int r = 0; r < roundsPerCycle; r++, round++)
                {
                    for (int i = 0; i < numClubs / 2; i++)
                    {
                        short a = rotation[i];
                        short b = rotation[numClubs - 1 - i];
                        if (a == Club.NOCLUB || b == Club.NOCLUB)
                        {
                            continue;
                        }

                        bool aHome = (r % 2 == 0) != (cycle % 2 == 1);
                        short home = aHome ? a : b;
                        short away = aHome ? b : a;
                        AddFixture(schedule, NewFixture(dates[round], home, away, Constants.CONST_LTYPE_LEAGUE, league.LeagueDataID, league.AssocID, Club.GetStadiumDataID(home)));
                    }

                    // The first club stays put and the others turn one place.
                    short last = rotation[numClubs - 1];
                    rotation.RemoveAt(numClubs - 1);
                    rotation.Insert(1, last);
                }
            }

            return (int)((dates[dates.Count - 1].Date - startDate.Date).TotalDays / 7);
        }

        /// <summary>
        /// The league's round dates: Saturdays from the second week of the season to the end of its
        /// SeasonOneEnd month, less the winter break (SeasonOneBreak: the calendar week it starts
        /// in; SeasonOneBreakLength: its weeks). The rounds are spread evenly over those Saturdays,
        /// the last on the last one; rounds that the Saturdays do not hold go on the Wednesdays before
        /// them, spread evenly over those weeks, and later weeks are used only if both together are too few.
        /// </summary>
        static List<DateTime> GetLeagueRoundDates(LeagueData leagueData, DateTime startDate, int numRounds)
        {
            DateTime start = startDate.Date;
            int endYear = leagueData.SeasonOneEnd < start.Month ? start.Year + 1 : start.Year;
            DateTime seasonEnd = new DateTime(endYear, leagueData.SeasonOneEnd, 1).AddMonths(1).AddDays(-1);

            List<int> weeks = new List<int>();
            for (int week = 1; start.AddDays(7 * week) <= seasonEnd || weeks.Count * 2 < numRounds; week++)
            {
                if (!(leagueData.SeasonOneBreak > 0 && week >= leagueData.SeasonOneBreak && week < leagueData.SeasonOneBreak + leagueData.SeasonOneBreakLength))
                {
                    weeks.Add(week);
                }
            }

            List<DateTime> dates = new List<DateTime>();
            if (numRounds <= weeks.Count)
            {
                for (int round = 0; round < numRounds; round++)
                {
                    int week = weeks[numRounds == 1 ? 0 : round * (weeks.Count - 1) / (numRounds - 1)];
                    dates.Add(start.AddDays(7 * week).AddHours(LEAGUE_KICKOFF_HOUR));
                }
            }
            else
            {
                int midweekRounds = numRounds - weeks.Count;
                for (int i = 0; i < weeks.Count && dates.Count < numRounds; i++)
                {
                    DateTime saturday = start.AddDays(7 * weeks[i]);
                    if ((i + 1) * midweekRounds / weeks.Count > i * midweekRounds / weeks.Count)
                    {
                        dates.Add(saturday.AddDays(-3).AddHours(LEAGUE_KICKOFF_HOUR));
                    }
                    dates.Add(saturday.AddHours(LEAGUE_KICKOFF_HOUR));
                }
            }
            return dates;
        }

        /// <summary>
        /// A knockout of the given clubs. Its rounds (Turns) get their dates now and their fixtures
        /// when drawn; the first draw is due at once. The rounds are spread evenly from the third
        /// week to the last league round, cup 1 half a step after cup 0, so that each is drawn
        /// (Game.Continue: cup 0 on Sundays, cup 1 on Thursdays) before it is played.
        /// </summary>
        static Cup CreateKnockoutCup(CupData cupData, int competitionID, int associd, List<short> clubs, DateTime startDate, int lastLeagueWeek)
        {
            Cup cup = new Cup();
            cup.Name = cupData.Name;
            cup.AssocID = associd;
            cup.CompetitionID = competitionID;
            cup.InCup.AddRange(clubs);
            cup.NumRounds = 0;
            while ((1 << cup.NumRounds) < clubs.Count)
            {
                cup.NumRounds++;
            }
            cup.CurrentRound = 0;
            cup.DrawIsDue = true;

            int step = Math.Max(1, (lastLeagueWeek - 2) / cup.NumRounds);
            for (int round = 0; round < cup.NumRounds; round++)
            {
                Turn turn = new Turn();
                int week = 2 + round * step + competitionID * (step / 2);
                turn.Date = startDate.Date.AddDays(7 * week + (competitionID == 0 ? 4 : 3)).AddHours(CUP_KICKOFF_HOUR);
                cup.Turn.Add(turn);
            }
            return cup;
        }

        /// <summary>
        /// The one-match Shield on the season's first Saturday, at the cup's stadium where the data
        /// file gives one (section 14), else at the first club's.
        /// </summary>
        static Cup CreateShield(Schedule schedule, CupData cupData, int associd, short[] clubs, DateTime startDate)
        {
            Cup cup = new Cup();
            cup.Name = cupData.Name;
            cup.AssocID = associd;
            cup.CompetitionID = 2;
            cup.InCup.AddRange(clubs);
            cup.NumRounds = 1;
            cup.CurrentRound = 0;
            cup.DrawIsDue = false;

            Turn turn = new Turn();
            turn.Date = startDate.Date.AddHours(LEAGUE_KICKOFF_HOUR);
            int stadiumid = cupData.stadiumID.Count > 0 ? cupData.stadiumID[0] : Club.GetStadiumDataID(clubs[0]);
            Fixture fixture = NewFixture(turn.Date, clubs[0], clubs[1], Constants.CONST_LTYPE_CUP, cup.CompetitionID, associd, stadiumid);
            turn.Fixture.Add(fixture);
            cup.Turn.Add(turn);
            AddFixture(schedule, fixture);
            return cup;
        }

        internal static Fixture NewFixture(DateTime time, short home, short away, int competitiontype, int competitionid, int countryid, int stadiumid)
        {
            Fixture fixture = new Fixture();
            fixture.Time = time;
            fixture.clubid[0] = home;
            fixture.clubid[1] = away;
            fixture.competitiontype = competitiontype;
            fixture.competitionid = competitionid;
            fixture.countryid = countryid;
            fixture.stadiumid = stadiumid;
            return fixture;
        }

        /// <summary>
        /// The schedule holds one FixtureSet per kick-off time, in date order.
        /// </summary>
        internal static void AddFixture(Schedule schedule, Fixture fixture)
        {
            List<FixtureSet> fixtureSets = schedule.schedule.List;
            int i = fixtureSets.Count;
            while (i > 0 && fixtureSets[i - 1].Date > fixture.Time)
            {
                i--;
            }

            if (i > 0 && fixtureSets[i - 1].Date == fixture.Time)
            {
                fixtureSets[i - 1].Fixtures.Add(fixture);
            }
            else
            {
                FixtureSet fixtureSet = new FixtureSet();
                fixtureSet.Date = fixture.Time;
                fixtureSet.Fixtures.Add(fixture);
                fixtureSets.Insert(i, fixtureSet);
            }
        }

        /// <summary>
        /// The season after the given one: each year of the id one on ("2018/2019" gives
        /// "2019/2020", "2018" gives "2019").
        /// </summary>
        public static string GetNextSeasonID(string seasonID)
        {
            string[] years = seasonID.Split('/');
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = (int.Parse(years[i]) + 1).ToString();
            }
            return string.Join("/", years);
        }

        /// <summary>
        /// The fixture set that kicks off at the given time, or null when none does.
        /// </summary>
        public static FixtureSet FindFixturesForDate(FixtureSetList schedule, DateTime date)
        {
            foreach (FixtureSet fixtureSet in schedule.List)
            {
                if (fixtureSet.Date == date)
                {
                    return fixtureSet;
                }
                if (fixtureSet.Date > date)
                {
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// The end of an association's league season, once its last league fixture is played: the
        /// final tables go into the season log (promotion and relegation places, the play-off
        /// places left for the play-offs to fill), each league's winner into its honours and
        /// trophies, the top of the top division into the continental competitions (clubs) of the
        /// next season, the association joins CountriesBetweenSeasons and its play-offs are drawn.
        /// Game.BringSeasonsUpToDate applies the log when the next season begins.
        /// </summary>
        public static void ProcessEndOfSeason(int associd)
        {
            Game game = Game.instance;
            Helpers.calculateTableEntries();

            List<string> seasonIDs = Association.GetAllSeasonIDsForDate(associd, game.CurrentDate);
            SeasonLog seasonLog = CreateOrGetSeasonLog(associd, seasonIDs[seasonIDs.Count - 1]);

            foreach (League league in game.g_season.Leagues)
            {
                if (league.AssocID != associd)
                {
                    continue;
                }

                LeagueData leagueData = game.g_LeagueData[league.LeagueDataID];
                SeasonLog.LeagueLog leagueLog = seasonLog.Leagues[leagueData.Division - 1];
                // Top down for promotion, bottom up for relegation, so that the last place of each
                // is the one nearest mid-table, which a play-off decides when the league has one.
                int numPromoted = leagueData.NumPromoted - (leagueData.NumPlayoffPromoted > 0 ? 1 : 0);
                for (int i = 0; i < numPromoted; i++)
                {
                    leagueLog.PromotedClubs[i] = league.ClubID[league.ClubIX[i]];
                }
                int numRelegated = leagueData.NumRelegated - (leagueData.NumPlayoffRelegated > 0 ? 1 : 0);
                for (int i = 0; i < numRelegated; i++)
                {
                    leagueLog.RelegatedClubs[i] = league.ClubID[league.ClubIX[league.NumClubs - 1 - i]];
                }

                short champion = league.ClubID[league.ClubIX[0]];
                leagueData.Honours[(short)game.CurrentDate.Year] = champion;
                Trophy.AddToTrophyWinList(champion, game.CurrentDate.Year, leagueData.Name, leagueData.LeagueID);

                // The association's places in the continental competitions go to the top of its
                // top division, for the competitions' next season.
                if (league.Division == 1)
                {
                    foreach (ContinentalComp comp in game.g_continentalCompetitions.Values)
                    {
                        ContinentalCompAssocInfo assocInfo = comp.associations.Find(a => a.associd == associd);
                        if (assocInfo != null)
                        {
                            comp.clubs.RemoveAll(c => Club.GetAssociationID(c) == associd);
                            for (int i = 0; i < assocInfo.minteams; i++)
                            {
                                comp.clubs.Add(league.ClubID[league.ClubIX[i]]);
                            }
                        }
                    }
                }
            }

            if (!game.g_season.CountriesBetweenSeasons.Contains(associd))
            {
                game.g_season.CountriesBetweenSeasons.Add(associd);
            }
            ProcessLeaguePlayoffs(associd, false);
        }

        /// <summary>
        /// Draws the league play-offs of an association whose season has ended (force: whether
        /// or not it has): in a league with NumPlayoffPromoted, the four clubs after the automatic
        /// promotion places play two-legged semi-finals (1st v 4th, 2nd v 3rd, the lower placed
        /// at home first) and a final whose clubs the semi-finals fill (game.5 PostFixture); with
        /// NumPlayoffRelegated, the club in the last relegation place meets the club after the
        /// promotion places of the division below over two legs. A league that already has its
        /// play-off fixtures is left alone.
        /// </summary>
        public static void ProcessLeaguePlayoffs(int associd, bool force)
        {
            Game game = Game.instance;
            Season season = game.g_season;
            if (!force && !season.CountriesBetweenSeasons.Contains(associd))
            {
                return;
            }

            DateTime lastMatch = season.Schedule.GetLastMatchDateForCountry(associd).Date;
            DateTime firstLeg = lastMatch.AddDays(4).AddHours(CUP_KICKOFF_HOUR);
            DateTime secondLeg = lastMatch.AddDays(7).AddHours(LEAGUE_KICKOFF_HOUR);
            DateTime final = lastMatch.AddDays(14).AddHours(LEAGUE_KICKOFF_HOUR);

            foreach (League league in season.Leagues)
            {
                if (league.AssocID != associd)
                {
                    continue;
                }
                LeagueData leagueData = game.g_LeagueData[league.LeagueDataID];

                if (leagueData.NumPlayoffPromoted > 0 && !HasFixtures(season.Schedule, Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, league.LeagueDataID))
                {
                    int first = leagueData.NumPromoted - 1;
                    short[] clubs = new short[4];
                    for (int i = 0; i < 4; i++)
                    {
                        clubs[i] = league.ClubID[league.ClubIX[first + i]];
                    }
                    AddTwoLegs(season.Schedule, clubs[3], clubs[0], Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, league.LeagueDataID, associd, firstLeg, secondLeg);
                    AddTwoLegs(season.Schedule, clubs[2], clubs[1], Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, league.LeagueDataID, associd, firstLeg, secondLeg);
                    AddFixture(season.Schedule, NewFixture(final, Club.NOCLUB, Club.NOCLUB, Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, league.LeagueDataID, associd, 0));
                }

                League below = season.Leagues.Find(l => l.AssocID == associd && l.Division == league.Division + 1);
                if (leagueData.NumPlayoffRelegated > 0 && below != null && !HasFixtures(season.Schedule, Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI, league.LeagueDataID))
                {
                    short upper = league.ClubID[league.ClubIX[league.NumClubs - leagueData.NumRelegated]];
                    short lower = below.ClubID[below.ClubIX[game.g_LeagueData[below.LeagueDataID].NumPromoted]];
                    AddTwoLegs(season.Schedule, lower, upper, Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI, league.LeagueDataID, associd, firstLeg, secondLeg);
                }
            }
        }

        static bool HasFixtures(Schedule schedule, int competitiontype, int competitionid)
        {
            foreach (FixtureSet fixtureSet in schedule.schedule.List)
            {
                if (fixtureSet.Fixtures.Exists(f => f.competitiontype == competitiontype && f.competitionid == competitionid))
                {
                    return true;
                }
            }
            return false;
        }

        static void AddTwoLegs(Schedule schedule, short home, short away, int competitiontype, int competitionid, int associd, DateTime firstLeg, DateTime secondLeg)
        {
            AddFixture(schedule, NewFixture(firstLeg, home, away, competitiontype, competitionid, associd, Club.GetStadiumDataID(home)));
            AddFixture(schedule, NewFixture(secondLeg, away, home, competitiontype, competitionid, associd, Club.GetStadiumDataID(away)));
        }

        public static bool SeasonLogExists(int associd, string seasonID)
        {
            return FindSeasonLog(associd, seasonID) != null;
        }

        static SeasonLog FindSeasonLog(int associd, string seasonID)
        {
            AssociationSeasonLogList logs;
            if (Game.instance.g_association_seasonlog.TryGetValue(associd, out logs))
            {
                foreach (SeasonLog seasonLog in logs.List)
                {
                    if (seasonLog.SeasonID == seasonID)
                    {
                        return seasonLog;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The association's log of the season, made on first use with a league log per division
        /// whose places are empty (Club.NOCLUB) until the season's end fills them.
        /// </summary>
        public static SeasonLog CreateOrGetSeasonLog(int associd, string seasonID)
        {
            SeasonLog seasonLog = FindSeasonLog(associd, seasonID);
            if (seasonLog != null)
            {
                return seasonLog;
            }

            Game game = Game.instance;
            seasonLog = new SeasonLog();
            seasonLog.SeasonID = seasonID;
            seasonLog.Leagues = new List<SeasonLog.LeagueLog>();
            for (int division = 1; ; division++)
            {
                LeagueData leagueData = null;
                foreach (LeagueData ld in game.g_LeagueData.Values)
                {
                    if (ld.AssociationID == associd && ld.Division == division)
                    {
                        leagueData = ld;
                        break;
                    }
                }
                if (leagueData == null)
                {
                    break;
                }
                SeasonLog.LeagueLog leagueLog = new SeasonLog.LeagueLog();
                leagueLog.PromotedClubs = new short[leagueData.NumPromoted];
                leagueLog.RelegatedClubs = new short[leagueData.NumRelegated];
                seasonLog.Leagues.Add(leagueLog);
            }

            if (!game.g_association_seasonlog.ContainsKey(associd))
            {
                game.g_association_seasonlog.Add(associd, new AssociationSeasonLogList());
            }
            game.g_association_seasonlog[associd].Add(seasonLog);
            return seasonLog;
        }

        /// <summary>
        /// Carries out what the season log settled, before the next season is set up: the clubs
        /// relegated from each division go to the one below and those promoted from it come up, in
        /// the leagues' club lists (g_LeagueData, from which Season.Init builds the leagues) and
        /// the clubs' LeagueID. A place a play-off never filled (Club.NOCLUB) moves nobody.
        /// </summary>
        public static void ProcessSeasonLog(int associd, SeasonLog seasonLog)
        {
            Game game = Game.instance;
            List<LeagueData> divisions = new List<LeagueData>();
            for (int division = 1; division <= seasonLog.Leagues.Count; division++)
            {
                foreach (LeagueData ld in game.g_LeagueData.Values)
                {
                    if (ld.AssociationID == associd && ld.Division == division)
                    {
                        divisions.Add(ld);
                        break;
                    }
                }
            }

            for (int i = 0; i + 1 < divisions.Count; i++)
            {
                foreach (short clubID in seasonLog.Leagues[i].RelegatedClubs)
                {
                    MoveClub(clubID, divisions[i], divisions[i + 1]);
                }
                foreach (short clubID in seasonLog.Leagues[i + 1].PromotedClubs)
                {
                    MoveClub(clubID, divisions[i + 1], divisions[i]);
                }
            }
        }

        static void MoveClub(short clubID, LeagueData from, LeagueData to)
        {
            if (clubID == Club.NOCLUB || !from.ClubIDs.Remove(clubID))
            {
                return;
            }
            to.ClubIDs.Add(clubID);
            Game.instance.g_ClubData[clubID].LeagueID = to.LeagueID;
        }
    }
}
