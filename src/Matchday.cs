using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace cyberio
{
    /// <summary>
    /// The matchday steps that Game.Continue runs (g_matchday_flowpos holds the step, see MatchDay).
    /// Fixtures of other clubs are played with the quick simulation as their kick-off comes. When
    /// the managed club plays, time is locked and each Continue takes one step: the overview with
    /// the fixture (FIXTURES), the match preview (PREVIEW), the tactics (TACTICS), the day's
    /// fixtures (DAY), the match (PLAY: the match engine, or the quick simulation when skipped),
    /// the day's results (BRINGUPTODATE), then time runs again (BREAKOUT, FINISH).
    /// </summary>
    public class Matchday
    {
        /// <summary>
        /// Runs the step of the matchday; true stops Game.Continue's loop.
        /// </summary>
        public static bool Process()
        {
            Game game = Game.instance;
            short clubID = Game.GetCurrentUserClubID();
            switch (game.g_matchday_flowpos)
            {
                case MatchDay.FLOW_POS_OFF:
                    // The managed club's fixture kicking off now starts its matchday: Continue
                    // moves on to FIXTURES and shows the overview. The other fixtures due by now
                    // are played.
                    Fixture own = Game.ClubHasUnplayedMatchNow(clubID, game.CurrentDate);
                    if (own != null)
                    {
                        game.g_matchday_nextfix = own;
                        game.timeLocked = true;
                        return true;
                    }
                    PlayFixturesDue(null);
                    return false;
                case MatchDay.FLOW_POS_FIXTURES:
                    game.g_matchday_flowpos = MatchDay.FLOW_POS_PREVIEW;
                    MatchPreviewScreenStackOpts previewOpts = new MatchPreviewScreenStackOpts();
                    Team home = new Team();
                    Team away = new Team();
                    Fixture next = game.g_matchday_nextfix;
                    Team.LoadTeam(home, 0, next.clubid[0], next.Time, false, 1, 1, next.competitiontype, next.competitionid, 0);
                    Team.LoadTeam(away, 1, next.clubid[1], next.Time, false, 1, 1, next.competitiontype, next.competitionid, 0);
                    previewOpts.homeLineup = home.lineup;
                    previewOpts.awayLineup = away.lineup;
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.MATCH_PREVIEW_SCREEN, previewOpts);
                    return true;
                case MatchDay.FLOW_POS_PREVIEW:
                    game.g_matchday_flowpos = MatchDay.FLOW_POS_TACTICS;
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.TACTICS_SCREEN);
                    return true;
                case MatchDay.FLOW_POS_TACTICS:
                    game.g_matchday_flowpos = MatchDay.FLOW_POS_DAY;
                    ShowDaysFixtures();
                    return true;
                case MatchDay.FLOW_POS_DAY:
                    PlayManagedFixture();
                    return true;
                case MatchDay.FLOW_POS_BRINGUPTODATE:
                    // The day's results; the clock runs again from here.
                    ShowDaysFixtures();
                    game.g_matchday_flowpos = MatchDay.FLOW_POS_BREAKOUT;
                    game.timeLocked = false;
                    return true;
                case MatchDay.FLOW_POS_BREAKOUT:
                    game.timeLocked = false;
                    game.g_matchday_flowpos = MatchDay.FLOW_POS_FINISH;
                    return true;
            }
            // PLAY: the match is on in the match scene.
            return true;
        }

        /// <summary>
        /// At hour 11 of a day on which the managed club plays, its fixture is taken as the
        /// matchday's (the tactics screen reads its competition); true on such a day.
        /// </summary>
        public static bool BuildUpProcess()
        {
            Game game = Game.instance;
            if (game.g_matchday_flowpos != MatchDay.FLOW_POS_OFF)
            {
                return false;
            }
            NextFixtureInfo next = game.GetNextFixture(Game.GetCurrentUserClubID());
            if (next == null || next.fixture.Time.Date != game.CurrentDate.Date)
            {
                return false;
            }
            game.g_matchday_nextfix = next.fixture;
            return true;
        }

        /// <summary>
        /// After the managed club's match (the match engine's result saved into the fixture, or
        /// the quick simulation): the result is processed, the other fixtures of the kick-off
        /// are played, the tables follow and the match report shows.
        /// </summary>
        public static void ProcessAfterMatchDay()
        {
            Game game = Game.instance;
            Fixture fixture = game.g_matchday_nextfix;
            game.g_matchday_flowpos = MatchDay.FLOW_POS_BRINGUPTODATE;
            if (fixture == null)
            {
                return;
            }
            Game.PostFixture(fixture, fixture.Time);
            PlayFixturesDue(fixture);
            MatchReportScreenStackOpts opts = new MatchReportScreenStackOpts();
            opts.fixture = fixture;
            UI.GetInstance().ChangeScreen((int)Constants.Screens.MATCH_REPORT_SCREEN, opts);
        }

        /// <summary>
        /// Kick-off of the managed club's fixture: Game.PreFixture picks the sides, then the match
        /// is played in the match engine, or with the quick simulation when the match is skipped
        /// (the tutorial's skip, or a matchday type other than the match engine's 1).
        /// </summary>
        static void PlayManagedFixture()
        {
            Game game = Game.instance;
            Fixture fixture = game.g_matchday_nextfix;
            Game.PreFixture(fixture, fixture.Time);
            ManagedClub managedClub = game.ManagedClub[game.g_currUser];
            if (managedClub.MatchdayType == 0 || game.tutorial.getSkipMatch())
            {
                EngineQuick.PlayFixture(fixture);
                ProcessAfterMatchDay();
                // As after a match in the match engine (Game.ResumeGameAfterMatch).
                game.tutorial.setSkipMatch(false);
                return;
            }

            game.g_matchday_flowpos = MatchDay.FLOW_POS_MATCH;
            game.g_fixInfo = new SeFixtureInfo();
            Game.LoadFixtureToSE(fixture, fixture.Time, game.Random.GetRand(32767));
            game.ReturningFromMatchday = true;
            SceneManager.LoadSceneAsync(2);
        }

        /// <summary>
        /// Plays, with the quick simulation, every fixture whose kick-off has come and which is
        /// not played yet, except the managed club's fixture of today (left to its matchday); then
        /// the tables are worked out again.
        /// </summary>
        static void PlayFixturesDue(Fixture except)
        {
            Game game = Game.instance;
            short clubID = Game.GetCurrentUserClubID();
            bool played = false;
            foreach (FixtureSet set in game.g_season.Schedule.schedule.List.ToList())
            {
                if (set.Date > game.CurrentDate)
                {
                    break;
                }
                foreach (Fixture fixture in set.Fixtures.ToList())
                {
                    if (fixture == except || fixture.possession[0] != 0 || fixture.clubid[0] == Club.NOCLUB || fixture.clubid[1] == Club.NOCLUB)
                    {
                        continue;
                    }
                    if (set.Date == game.CurrentDate && Fixture.IsFixtureForClub(fixture, clubID))
                    {
                        continue;
                    }
                    Game.PreFixture(fixture, fixture.Time);
                    EngineQuick.PlayFixture(fixture);
                    Game.PostFixture(fixture, fixture.Time);
                    played = true;
                }
            }
            if (played)
            {
                Helpers.calculateTableEntries();

                // An association whose last league fixture has now been played ends its season.
                foreach (int associd in game.ChosenCountries)
                {
                    if (!game.g_season.CountriesBetweenSeasons.Contains(associd) && !game.g_season.Schedule.schedule.List.Exists(s => s.Fixtures.Exists(f => f.countryid == associd && f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.possession[0] == 0)))
                    {
                        Season.ProcessEndOfSeason(associd);
                    }
                }
            }
        }

        /// <summary>
        /// The fixtures and results screen at the kick-off of the managed club's fixture.
        /// </summary>
        static void ShowDaysFixtures()
        {
            Game game = Game.instance;
            MatchdayResultsFixturesScreenStackOpts opts = new MatchdayResultsFixturesScreenStackOpts();
            opts.scheduleIndex = Math.Max(0, game.g_season.Schedule.schedule.List.FindIndex(s => s.Fixtures.Contains(game.g_matchday_nextfix)));
            UI.GetInstance().ChangeScreen((int)Constants.Screens.MATCHDAY, opts);
        }
    }

    // MatchDay lives in this file too: MatchDay.cs and Matchday.cs differ only in case, which
    // MSBuild counts as the same Compile item.
    /// <summary>
    /// The steps of a matchday, as Game.g_matchday_flowpos holds them. Only OFF = 0 is fixed by
    /// src (a fresh matchday, which Game.Continue moves on to 1). The rest follow the order of
    /// Helpers.MATCHDAY_debug_getFlowPosName, with the two steps that Game.Continue treats apart,
    /// 12 (time unlocked) and 13 (back to 0), taken as BREAKOUT and FINISH.
    /// </summary>
    public class MatchDay
    {
        public const int FLOW_POS_OFF = 0;
        public const int FLOW_POS_FIXTURES = 1;
        public const int FLOW_POS_PREVIEW = 2;
        public const int FLOW_POS_TACTICS = 3;
        public const int FLOW_POS_DAY = 4;
        public const int FLOW_POS_MATCH = 5;
        public const int FLOW_POS_BRINGUPTODATE = 6;
        public const int FLOW_POS_BREAKOUT = 12;
        public const int FLOW_POS_FINISH = 13;
    }
}
