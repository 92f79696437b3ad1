// The club's money, the board and other clubs through the host: a week's accounts on the finance screen and its
// budget slider, a job offer taken moves the manager, another club browsed from the world search and taken over
// only with the credits that the server stand-in holds.
using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ClubTests : EngineTest
    {
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
        const string Finance = "GameCanvas/ClubFinancesScreen/FinancePanel/";

        static string Value(string path)
        {
            string line = Host.Show().Split('\n').First(l => l.StartsWith(path + "  \""));
            return line.Substring(path.Length + 3, line.Length - path.Length - 4);
        }

        [Fact]
        public void WeekOfAccountsAndBudgetSlider()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            ManagedClub club = game.ManagedClub[game.g_currUser];
            double startBalance = club.Balance;

            // Continue runs the calendar to the Saturday's accounts (hour 1).
            DateTime saturday = game.CurrentDate.Date.AddDays(((int)DayOfWeek.Saturday - (int)game.CurrentDate.DayOfWeek + 7) % 7).AddHours(1);
            string[] continueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };
            for (int i = 0; i < 20 && game.CurrentDate < saturday; i++)
            {
                Click(continueBtns.First(Host.Shown));
                Host.Wait(2f);
            }
            Assert.True(game.CurrentDate >= saturday);
            Assert.Empty(Host.Errors);

            // The week's sheet: the wage bill, a third of it for the staff, the running costs, the week's income.
            Assert.Equal(2, club.BalanceSheet.Count);
            BalanceSheet week = club.BalanceSheet[1];
            int wages = Club.GetWages(clubID);
            Assert.Equal(wages, week.PlayerWages);
            Assert.Equal(wages / 3, week.StaffWages);
            Assert.True(week.TrainingGround > 0 && week.YouthAcademy > 0 && week.Administration > 0 && week.Overheads > 0);
            Assert.True(week.Sponsor > 0 && week.Merchandise > 0);
            double income = week.GateReceipts + week.SeasonTicketReceipts + week.Sponsor + week.Merchandise + week.TVRevenue + week.OtherIncome;
            double outgoings = week.PlayerWages + week.StaffWages + week.GroundMaintenance + week.TrainingGround + week.YouthAcademy
                + week.Administration + week.Overheads + week.OtherOutgoings;
            Assert.Equal(startBalance + income - outgoings, club.Balance, 0);

            // The finance screen shows the week and the balance.
            Click("OverlayCanvas/BottomBar/CurrencyBar/ClubCash");
            Assert.Equal(Helpers.GetValueText(week.PlayerWages, true), Value(Finance + "Outgoings/Row0/Week"));
            Assert.Equal(Helpers.GetValueText(week.StaffWages, true), Value(Finance + "Outgoings/Row1/Week"));
            Assert.Equal(Helpers.GetValueText(club.Balance, true), Value(Finance + "SummaryPanel/Balance/CurrentValue"));

            // The slider moves money from wages to transfers, never below a year of wages (to the slider's float).
            double total = club.WageBudget + club.TransferBudget;
            double transfers = club.TransferBudget;
            Assert.Null(Host.Command("type " + Finance + "SummaryPanel/Slider 0"));
            Assert.True(club.TransferBudget > transfers);
            Assert.Equal(total, club.WageBudget + club.TransferBudget, 0);
            Assert.Equal(wages * 52.0, club.WageBudget, wages * 52.0 * 1e-6);
            Assert.Equal(Helpers.GetValueText(club.TransferBudget, true), Value(Finance + "SummaryPanel/TransferBudget/CurrentValue"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void JobOfferTakenMovesTheManager()
        {
            short oldClub = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            JobApplicationManager jobs = game.jobApplicationManager;

            // Hour 6 draws the month's open jobs, once a month.
            Assert.True(jobs.ShouldGenerateVacancies());
            EngineHost.Run(() => jobs.GenerateVacancies(game.ChosenCountries));
            Assert.False(jobs.ShouldGenerateVacancies());
            Assert.NotEmpty(jobs.currentClubs);
            Assert.DoesNotContain((int)oldClub, jobs.currentClubs.Keys);

            // The board lets the manager go (Game.checkedManagerSackng): an offer from an open job at a club of the
            // same rating, which is then not offered again.
            short newClub = game.g_LeagueData[Club.GetLeagueDataId(oldClub)].ClubIDs.First(c => c != oldClub);
            jobs.currentClubs.Clear();
            jobs.currentClubs[newClub] = Club.GetAverageRating(oldClub);
            EngineHost.Run(() => ModalController.Instance().showJobOffersModal());
            Host.Wait(1f);
            Assert.Equal(newClub, jobs.prevClubs.Keys.Single());
            Assert.Empty(jobs.GetRandomOffer(Club.GetAverageRating(oldClub)));
            string offer = Modal + "JobOffersModal(Clone)/BottomPanel/JobOffer1/";
            Assert.Contains(offer + "TitleBox/Title  \"" + Club.GetName(newClub) + "\"\n", Host.Show());

            Click(offer + "Button");
            Assert.Empty(Host.Errors);
            Assert.Equal(newClub, cyberio.Game.GetCurrentUserClubID());
            Assert.Equal(game.CurrentDate, game.ManagedProfile.CareerHistory[oldClub].EndDate);
            Assert.Equal(DateTime.MinValue, game.ManagedProfile.CareerHistory[newClub].EndDate);
            Assert.Contains("OverlayCanvas/TopBar/TeamName  \"" + Club.GetName(newClub) + "\"\n", Host.Show());

            // An offer from the first club taken later reopens its entry, which keeps its seasons.
            game.ManagedProfile.CareerHistory[oldClub].seasonHistory.Values.First().wins = 3;
            jobs.currentClubs.Clear();
            jobs.currentClubs[oldClub] = Club.GetAverageRating(newClub);
            EngineHost.Run(() => ModalController.Instance().showJobOffersModal());
            Host.Wait(1f);
            Click(offer + "Button");
            Assert.Empty(Host.Errors);
            Assert.Equal(oldClub, cyberio.Game.GetCurrentUserClubID());
            Assert.Equal(DateTime.MinValue, game.ManagedProfile.CareerHistory[oldClub].EndDate);
            Assert.Equal(3, game.ManagedProfile.CareerHistory[oldClub].seasonHistory.Values.First().wins);
        }

        [Fact]
        public void BoardConfidenceFollowsTheLeagueTable()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            League league = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(clubID));

            // Eight games each (hour 6's update once eight are played): the others win half of them.
            Func<int, double> confidenceAfterWins = wins =>
            {
                for (int i = 0; i < league.NumClubs; i++)
                {
                    league.GamesPld[i] = 8;
                    league.GamesWon[i] = (byte)(league.ClubID[i] == clubID ? wins : 4);
                    league.GamesDrawn[i] = 0;
                }
                League.SortLeagueTables(league);
                Assert.Equal(8, Club.GetNumberOfLeagueGamesPlayed(clubID));
                game.ManagedProfile.UpdateResultsAndBoardConfidence();
                return game.ManagedProfile.boardConfidence;
            };

            double winning = confidenceAfterWins(8);
            double losing = confidenceAfterWins(1);
            Assert.True(winning > 50 && losing < 50, winning + " " + losing);

            // The manager's profile shows it.
            Click("OverlayCanvas/BottomBar/ClubPoints/managerName");
            Assert.Equal((int)Math.Round(losing) + "%", Value("GameCanvas/managerScreen/ProfilePanel/Confidence/Board/Value"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnotherClubIsBrowsedAndTakenOverOnlyWithTheCredits()
        {
            EditServerState(state => state["Customers"][0]["Credits"] = 100);
            short ownClub = StartCareer();
            cyberio.Game game = cyberio.Game.instance;

            // The world search: Europe, the first country, its clubs; another club opens on its squad.
            Click("OverlayCanvas/SideBar/Menu/Panel/Search");
            Click("OverlayCanvas/SideBar/SearchTabs/SearchWorld");
            Click("GameCanvas/worldScreen/ContinentsContainer/world/europe");
            int country = game.ChosenCountries[0];
            Click(Modal + "SelectCountryModal(Clone)/BottomPanel/ScrollView/Content/" + country);
            short other = Association.GetClubList(country).First(c => c != ownClub);
            Click("GameCanvas/clubListScreen/ClubListPanel/ScrollView/Content/" + other);
            Assert.Contains("OverlayCanvas/TopBar/TeamName  \"" + Club.GetName(other) + "\"\n", Host.Show());

            // Its schedule.
            Click("OverlayCanvas/SideBar/OppClubTabs/ScheduleTab");
            Fixture first = game.g_season.Schedule.schedule.List.SelectMany(s => s.Fixtures).Where(f => Fixture.IsFixtureForClub(f, other)).OrderBy(f => f.Time).First();
            short opponent = first.clubid[0] == other ? first.clubid[1] : first.clubid[0];
            Assert.Contains("GameCanvas/unmanagedScheduleScreen/SchedulePanel/ScrollView/Content/Row0/Opponent  \"" + Club.GetName(opponent) + "\"\n", Host.Show());

            // 100 credits do not buy it: the shop is offered instead.
            int price = Club.GetTakeoverPrice(other);
            Assert.Equal(price.ToString(), Value("OverlayCanvas/SideBar/OppClubTabs/TakeoverTab/CreditText"));
            Click("OverlayCanvas/SideBar/OppClubTabs/TakeoverTab");
            Assert.Contains(Modal + "ConfirmModal(Clone)/BottomPanel/ModalText  \"You do not have enough credits.\"\n", Host.Show());
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/CancelBtn");

            // Nor does a stale balance in the game: the server refuses the spend.
            game.SaveSMCreditValue(price);
            Click("OverlayCanvas/SideBar/OppClubTabs/TakeoverTab");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Contains(Modal + "ConfirmModal(Clone)/BottomPanel/ModalText  \"You do not have enough credits.\"\n", Host.Show());
            Assert.Equal(ownClub, cyberio.Game.GetCurrentUserClubID());
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/CancelBtn");

            // With the credits on the server it goes through: the manager runs the club, the credits are spent.
            EditServerState(state => state["Customers"][0]["Credits"] = price + 50);
            Click("OverlayCanvas/SideBar/OppClubTabs/TakeoverTab");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Host.Wait(1f);
            Assert.Equal(other, cyberio.Game.GetCurrentUserClubID());
            Assert.Equal(50, game.SMCredits);
            Assert.True(game.jobApplicationManager.midSeasonTakeover);
            Assert.Empty(Host.Errors);
        }

        // Points carry over a level's threshold, the new level pays its club points, and the next Continue shows
        // the level-up (Game.AddManagerPoints, as a win's award calls it).
        [Fact]
        public void ManagerPointsLevelTheManagerUp()
        {
            StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            int level = game.ManagerLevel, clubPoints = game.ClubPoints;
            for (int i = 0; i < 5; i++) game.AddManagerPoints(new ManagerPointAward { ManagerPoints = 25 }, false);
            Assert.Equal(level + 1, game.ManagerLevel);
            Assert.Equal(125 - Constants.CONST_MANAGER_LEVEL_POINTS[level], game.ManagerPoints);
            Assert.Equal(clubPoints + Constants.CONST_MANAGER_LEVEL_REWARDS[level + 1].ClubPoints, game.ClubPoints);
            Click("OverlayCanvas/TopBar/ContinueBtn");
            Assert.Contains("OverlayCanvas/ModalPanel(Clone)/LevelupModal(Clone)/TopPanel  \"Congratulations\"\n", Host.Show());
            Assert.Empty(Host.Errors);
        }

        // The managed club's matches through Continue (quick simulation) keep the manager's season record, which the
        // career page shows as won / drawn / lost.
        [Fact]
        public void PlayedMatchesMakeTheManagersSeasonRecord()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            game.ManagedClub[game.g_currUser].MatchdayType = 0;
            string[] continueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };
            Func<List<Fixture>> played = () => game.g_season.Schedule.schedule.List.SelectMany(s => s.Fixtures)
                .Where(f => Fixture.IsFixtureForClub(f, clubID) && f.possession[0] != 0 && f.competitiontype != Constants.CONST_LTYPE_FRIENDLY).ToList();
            for (int i = 0; i < 60 && (played().Count < 3 || !Host.Shown("OverlayCanvas/BottomBar/ClubPoints/managerName")); i++)
            {
                Click(continueBtns.First(Host.Shown));
                Host.Wait(1f);
            }
            Assert.Empty(Host.Errors);

            // Each match counted once, by its result; a draw scores the opponent's rating, a win twice it (the ratings
            // of the day, which move a little since).
            List<Fixture> matches = played();
            Func<Fixture, int> result = f => Math.Sign(f.score[f.clubid[0] == clubID ? 0 : 1] - f.score[f.clubid[0] == clubID ? 1 : 0]);
            SeasonHistory season = game.ManagedProfile.CareerHistory[clubID].seasonHistory[game.g_season.SeasonID];
            Assert.Equal(matches.Count, season.gamesPlayed);
            Assert.Equal(matches.Count(f => result(f) > 0), season.wins);
            Assert.Equal(matches.Count(f => result(f) == 0), season.draws);
            Assert.Equal(matches.Count(f => result(f) < 0), season.loses);
            Assert.Equal(matches.Sum(f => (result(f) + 1) * Club.GetAverageRating(f.clubid[f.clubid[0] == clubID ? 1 : 0])), season.gamePoints, 4.0 * matches.Count);

            Click("OverlayCanvas/BottomBar/ClubPoints/managerName");
            Assert.Equal(season.wins + " / " + season.draws + " / " + season.loses, Value("GameCanvas/managerScreen/ProfilePanel/Career/Row0/Record"));
        }

        // A row of the league table opens that club on its squad: its First Team lists the line-up it picks, its
        // Reserves the rest.
        [Fact]
        public void LeagueTableRowOpensAnotherClubsFirstTeam()
        {
            short clubID = StartCareer();
            League league = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(clubID));
            int row = Enumerable.Range(0, league.NumClubs).First(p => league.ClubID[league.ClubIX[p]] != clubID);
            short other = league.ClubID[league.ClubIX[row]];
            Click("OverlayCanvas/SideBar/Menu/Panel/Competitions");
            Click("GameCanvas/leagueTablesScreen/Table/Row" + (row + 1));
            Assert.Empty(Host.Errors);
            Assert.Contains("OverlayCanvas/TopBar/TeamName  \"" + Club.GetName(other) + "\"\n", Host.Show());
            const string Panel = "GameCanvas/unmanagedSquadScreen/SquadContainer/ScrollView/SquadPanel/Player";
            List<int> players = Club.GetPlayers(other), firstTeam = players.Where(p => Host.Shown(Panel + p)).ToList();
            Assert.Equal(Team.LINEUP_SIZE, firstTeam.Count);
            Click("GameCanvas/unmanagedSquadScreen/SquadButtons/ReserveTeamButton");
            Assert.Equal(players.Except(firstTeam), players.Where(p => Host.Shown(Panel + p)));
            Assert.Empty(Host.Errors);
        }
    }
}
