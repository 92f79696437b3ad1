// Scouting, training, medical and facilities: a career is started through the host as
// CareerTests does, then the daily jobs of Game.Continue and the screens' buttons are driven.
using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts its own career with StartCareer and then works on the shared
    /// cyberio.Game.instance. The screens are driven by clicking UI paths, and the results are
    /// checked both in game state and in the text dump returned by Host.Show.
    /// </summary>
    public class StaffTests : EngineTest
    {
        // Runs a daily job on each of the next days, at its hour.
        static void Days(cyberio.Game game, int days, int hour, Action job)
        {
            // With zero or negative days the loop does nothing and the date is left as it was.
            for (int d = 0; d < days; d++)
            {
                // The date jumps to midnight of the next day and then adds the hour, so every call
                // lands exactly on the job's hour. For example, the 2nd at 15:30 with hour 8
                // becomes the 3rd at 08:00, whatever time the date held before.
                game.CurrentDate = game.CurrentDate.Date.AddDays(1).AddHours(hour);
                // The job runs inside EngineHost.Run so it executes in the engine's context, as
                // Continue's own daily jobs do.
                EngineHost.Run(job);
            }
        }

        [Fact]
        public void ScoutSentToACountryReportsPlayersWithPredictions()
        {
            // StartCareer returns the managed club's ID, which later checks compare against each
            // found player's club.
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            int country = Club.GetCountryDataID(clubID);
            int scoutId = Scouting.GetAvailableScoutId();
            // A result of -1 means there is no free scout, and every later step needs this scout.
            Assert.NotEqual(-1, scoutId);

            // The scouting screen's assignment: the club's country, the starting eleven, two positions.
            const string Assign = "OverlayCanvas/ModalPanel(Clone)/AssignScoutModal(Clone)/BottomPanel/";
            const string Pick = "OverlayCanvas/ModalPanel(Clone)/CustomDropdownGridModal(Clone)/BottomPanel/";
            const string Status = "OverlayCanvas/ModalPanel(Clone)/CustomDropdownVerticalModal(Clone)/BottomPanel/";
            const string Positions = "OverlayCanvas/ModalPanel(Clone)/SelectScoutPositionModal(Clone)/BottomPanel/";
            // The scout screen is reached from the sidebar through the facilities overview's
            // fourth tree.
            Click("OverlayCanvas/SideBar/Menu/Panel/Facilities");
            Click("GameCanvas/facilitiesOverviewScreen/Trees/Tree4");
            Click("GameCanvas/scoutScreen/toggleBtn");
            Click("GameCanvas/scoutScreen/ScoutAssignments/Scouts/ScoutList/Scout-" + scoutId + "/AssignBtn");
            Click(Assign + "leftbuttons/Region");
            // The country grid names its buttons by country data ID, so the club's own country is
            // picked.
            Click(Pick + "ScrollView/Content/" + country);
            Click(Pick + "OkButton");
            Click(Assign + "leftbuttons/SelectSquadStatus");
            // The first squad-status button is chosen; the later check expects scoutfor to be {
            // true, false, false }.
            Click(Status + "ScrollView/Content/Btn(Clone)");
            Click(Status + "OkButton");
            Click(Assign + "leftbuttons/Select Position");
            // The two position buttons combine as a bit mask: the search later holds 8 | 512 =
            // 520.
            Click(Positions + "Pitch/POS-8");
            Click(Positions + "Pitch/POS-512");
            Click(Positions + "OkButton");
            Click(Assign + "CreateButton");
            // Host.Show lists each shown element as its path, two spaces, and its quoted text.
            Assert.Contains("GameCanvas/Toast/Text  \"The scouting assignment has started.\"", Host.Show());
            Assert.Contains("Scout-" + scoutId + "/Status  \"Status: Scouting in progress - Country\"", Host.Show());
            // The scout is busy: a second assignment is refused.
            Assert.False(Scouting.CreateScoutCountryReport(scoutId, new List<int> { country }, new[] { true, false, false }, new List<int> { 8 }, new List<int>()));
            // All modals are closed so the engine's state is read with nothing left open over the
            // screen.
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            // Single fails unless the screen created exactly one search.
            ScoutSearch search = game.g_ScoutingSearch.Single();
            // The whole duration is truncated to days. The test runs all but the last day, then
            // the last day alone, to pin down when the search finishes.
            int days = (int)Scout.GetTotalAssignmentDuration(scoutId, search.id, ScoutAssignmentTypes.Country);

            bool stopped = false;
            // The OR assignment keeps any true returned on an earlier day, so finishing early
            // anywhere in the range fails the next assertion.
            Days(game, days - 1, 8, () => stopped |= Scouting.Process());
            Assert.False(stopped);
            // While the search is unfinished its end date stays at DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, search.dateend);

            // A plain assignment is enough here, because stopped is known to be false at this
            // point.
            Days(game, 1, 8, () => stopped = Scouting.Process());
            Assert.True(stopped);
            // The end date is set to the moment of the finishing call, which is 08:00 of the last
            // day.
            Assert.Equal(game.CurrentDate, search.dateend);
            Assert.NotEmpty(search.results);
            Assert.Equal(new[] { true, false, false }, search.scoutfor);
            Assert.Equal(8 | 512, search.positions);
            // The finished report counts as unviewed until it is opened from the screen.
            Assert.Equal(1, Scouting.GetNumUnviewedCountryScoutReports());

            // The report from the scouting screen: each player found with the scout's prediction.
            Click("GameCanvas/scoutScreen/ScoutAssignments/BottomPanel/CurrentContainer/ScrollView/SquadPanel/" + search.searchid + "/PlayerContent/ViewReport");
            string shown = Host.Show();
            foreach (ScoutSearchPlayer found in search.results)
            {
                // Every player found plays for a club of the assigned country and never for the
                // user's own club.
                Assert.Equal(country, Club.GetCountryDataID(Player.GetClubID(found.playerid)));
                Assert.NotEqual(clubID, Player.GetClubID(found.playerid));
                // The player's position, ANDed with the search mask, must share at least one bit
                // with it.
                Assert.NotEqual(0, Player.GetPosition(found.playerid, true) & search.positions);
                Assert.Contains("PlayerContent/PlayerName  \"" + Player.GetName(found.playerid, false) + "\"", shown);
                // The dump writes line breaks as the two characters \n, so the expected verdict is
                // escaped the same way.
                Assert.Contains("PlayerContent/Verdict  \"" + ScoutScreen.GetPlayerScoutResultString(found).Replace("\n", "\\n") + "\"", shown);
            }
            // Opening the report marks it as viewed, so the unviewed count drops back to zero.
            Assert.Equal(0, Scouting.GetNumUnviewedCountryScoutReports());
            // Once the search is done, the same scout is offered as the free one again.
            Assert.Equal(scoutId, Scouting.GetAvailableScoutId());
            // Host.Errors collects the errors the engine logged during the whole test.
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AWeekOfTrainingRaisesTheDrilledAttributes()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // No drill in a slot: no training.
            Assert.False(Training.CanTrainingBeRun());

            // The first drill dragged into the first slot of the training screen (its DragDropController), the second into the second.
            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.TRAINING_SCREEN, new FacilityScreenStackOpts { forceScreen = 2 }));
            // One second of engine time lets the screen build before it is dragged on.
            Host.Wait(1f);
            const string Drills = "GameCanvas/trainingScreen/TrainingDrillsContainer/";
            // Host.Command returns null when the command succeeded, so both drags must be
            // accepted.
            Assert.Null(Host.Command("drag " + Drills + "Drills/Drill-0 " + Drills + "Slots/Slot0"));
            Assert.Null(Host.Command("drag " + Drills + "Drills/Drill-1 " + Drills + "Slots/Slot1"));
            // Slot 0 now holds drill ID 0, and the slot's label on screen shows that drill's name.
            Assert.Equal(0, TrainingDrills.getSlotDrill(0));
            Assert.Contains(Drills + "Slots/Slot0/Name  \"" + TrainingDrills.getDrillName(0) + "\"", Host.Show());
            // A locked drill stays out of the session.
            TrainingDrills.selectDrill(2, TrainingDrills.NUM_BASIC_DRILLS);
            // The slots still hold only drills 0 and 1 after selectDrill is called for drill 2.
            Assert.Equal(new[] { 0, 1 }, Training.GetSlotDrills());

            // Seven daily training runs take place, each at 10:00.
            Days(game, 7, 10, Training.Process);
            // After the week, training can no longer be run.
            Assert.False(Training.CanTrainingBeRun());

            // The two drills' attribute indices are joined into one list; they index each player's
            // attributeAlterations.
            int[] drilled = TrainingDrills.DRILL_ATTRIBUTES[0].Concat(TrainingDrills.DRILL_ATTRIBUTES[1]).ToArray();
            // Goalkeepers are left out, so only outfield players' gains are checked.
            List<int> outfield = Club.GetPlayers(clubID).Where(p => !PlayerData.IsGoalKeeper(p)).ToList();
            // Each player's total gain is summed across all attributes and then across the
            // outfield squad.
            int gained = outfield.Sum(p => game.g_TrainingPlayer[p].attributeAlterations.Sum());
            Assert.True(gained > 0);
            // For every outfield player, the gains on drilled attributes equal his total gain, so
            // nothing outside the drills changed.
            Assert.All(outfield, p => Assert.Equal(game.g_TrainingPlayer[p].attributeAlterations.Sum(),
                drilled.Sum(a => game.g_TrainingPlayer[p].attributeAlterations[a])));

            // The report holds the last day's changes, under the drills that made them.
            LastTrainingReport report = game.g_LastTrainingReport;
            // The report's run time is the last day's 10:00, which is the current date after Days.
            Assert.Equal(game.CurrentDate, report.lastTrainingRun);
            Assert.Equal(new[] { 0, 1 }, report.lastTrainingDrills);
            // The report's keys are drill IDs; each change listed under a drill must be one of
            // that drill's attributes.
            Assert.All(report.lastAttributeChanges, kv => Assert.All(kv.Value.list, c => Assert.Contains(c.attributeId, TrainingDrills.DRILL_ATTRIBUTES[kv.Key])));
            // The screen's training report shows them.
            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.TRAINING_SCREEN, new FacilityScreenStackOpts { forceScreen = 2 }));
            // The screen is reopened and given time so it shows the report that now exists.
            Host.Wait(1f);
            // First picks a drill with at least one change; that one exists because gained is
            // above zero.
            var byDrill = report.lastAttributeChanges.First(kv => kv.Value.list.Count > 0);
            // The report line reads as the drill name, a colon, and a player's name.
            Assert.Contains(TrainingDrills.getDrillName(byDrill.Key) + ": " + Player.GetName(byDrill.Value.list[0].playerId, false), Host.Show());
            Assert.Empty(Host.Errors);
        }
    

        /// <summary>
        /// This is the path prefix of the player profile modal's bottom panel, shared by the
        /// profile tests.
        /// </summary>
        const string Profile = "OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/";

        /// <summary>
        /// All modals are closed first so the newly opened profile is the only one; the wait lets
        /// it build before it is read.
        /// </summary>
        static void OpenProfile(int playerID)
        {
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            EngineHost.Run(() => ModalController.Instance().ShowPlayerProfileModal(playerID));
            Host.Wait(1f);
        }

        [Fact]
        public void PlayerScoutAndCoachReportsCompleteDaysLater()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // The clock is set to 08:00 today, so each Days step below is exactly one day.
            game.CurrentDate = game.CurrentDate.Date.AddHours(8);

            // A scout sent from another club's player's profile: a week later his report is on the profile.
            int target = Club.GetPlayers(game.g_LeagueData[Club.GetLeagueDataId(clubID)].ClubIDs.First(c => c != clubID)).First();
            OpenProfile(target);
            Click(Profile + "Container/ActionButtons/ScoutPlayer");
            // The profile shows a 7-day duration, which the six-day run plus the one-day run below
            // match.
            Assert.Contains(Profile + "Container/ProfileContent/PlayerScoutReport/InProgress/Duration  \"Scouting in progress - 7 days\"", Host.Show());
            Days(game, 6, 8, () => Scouting.Process());
            // After six days there is still no report for the target.
            Assert.Null(Scouting.FindPlayerReportWithinScoutReports(target));
            Days(game, 1, 8, () => Scouting.Process());
            // The profile is reopened so it is rebuilt with the finished report.
            OpenProfile(target);
            ScoutSearchPlayer found = Scouting.FindPlayerReportWithinScoutReports(target);
            Assert.Contains(Profile + "Container/ProfileContent/PlayerScoutReport/ReportText  \"" + ScoutScreen.GetPlayerScoutResultString(found) + "\"", Host.Show());

            // A coach report on one of his own players: in progress for 30 days, then his ratings and the best of his position.
            int own = Club.GetPlayers(clubID).First();
            // The report is requested on the first player of the user's own squad.
            OpenProfile(own);
            Click(Profile + "Container/ActionButtons/CoachReport");
            Assert.Contains("CoachReportContent/ReportInProgress/InProgressReport/text  \"Your coach is preparing a report on this player. It will be ready in 30 days.\"", Host.Show());
            // The date moves 30 days ahead with no job run, so the report is ready from the date
            // alone.
            game.CurrentDate = game.CurrentDate.AddDays(30);
            OpenProfile(own);
            Click(Profile + "ProfileNavBar/CoachReportTab");
            string shown = Host.Show();
            // The overall figure shown is the report's currentRating.
            Assert.Contains(Profile + "Container/CoachReportContent/Report/CurrentOverall/OVRRATING/Num  \"" + game.g_coachReports[own].currentRating + "\"", shown);
            // This takes the squad's three highest-rated players of the same position, which can
            // include the player himself.
            List<int> best = Club.GetPlayers(clubID).Where(p => Player.GetPosition(p) == Player.GetPosition(own)).OrderByDescending(Player.GetRating).Take(3).ToList();
            // The report's similar players begin with those same IDs, in rating order.
            Assert.Equal(best, game.g_coachReports[own].similarPlayerIDs.Take(best.Count));
            foreach (int mate in best.Where(p => p != own))
                Assert.Contains("SimilarPlayers/Player" + (best.IndexOf(mate) + 1) + "/PlayerName  \"" + Player.GetName(mate, false) + "\"", shown);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheYouthAcademysIntakeBringsNewPlayers()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // Continue's jobs, hour by hour to the 15th of next month: the new month's retirements and respawns (hour 1 of the 1st),
            // the transfers (hour 9) and the youth academy (hour 10). The 15th asks for the month's intake.
            DateTime intakeDay = new DateTime(game.CurrentDate.Year, game.CurrentDate.Month, 15, 10, 0, 0).AddMonths(1);
            // The clock moves one hour per step, and at each hour the job Continue runs at that
            // hour is called, until end is reached.
            Action<DateTime> runUntil = end =>
            {
                while (game.CurrentDate < end)
                {
                    game.CurrentDate = game.CurrentDate.AddHours(1);
                    DateTime now = game.CurrentDate;
                    // BringSeasonsUpToDate runs only at hour 1 of a month's first day.
                    if (now.Hour == 1 && now.Day == 1) game.BringSeasonsUpToDate();
                    if (now.Hour == 9) Transfers.Process();
                    if (now.Hour == 10) YouthAcademy.Process();
                }
            };
            // The academy draws from the young players respawned for those who retire in the season's first month (hour 1 of its 1st);
            // the career starts after that day, so its retirements run here first.
            game.ProcessMonthsRetirementsAndRespawns(Association.GetTopDivision(game.ManagedClub[0].AssociationID).SeasonOneStart);
            // Up to one hour before the intake, no youth player is required yet.
            runUntil(intakeDay.AddHours(-1));
            Assert.Empty(game.g_RequiredYouthPlayer);
            // The draw of the player asked for (position, potential) made repeatable.
            game.Random.SetSeed(42);
            // The last hour reaches 10:00 on the 15th, where YouthAcademy.Process asks for one
            // player.
            runUntil(intakeDay);
            // Assert.Single fails on zero or several requests and returns the one request.
            RequiredYouthPlayer asked = Assert.Single(game.g_RequiredYouthPlayer);

            // One of the young respawned players of the position asked for is of the club's country and has the potential
            // asked for: the next day's transfers bring him to the club and the academy.
            YouthAcademy academy = YouthAcademy.GetInstance();
            // The bands are set up before GetPotentialBandingMinPotential reads them below.
            academy.SetPotentialRatingBands();
            // This is the first existing respawned player aged 20 or under whose basic position
            // matches the request; First throws if there is none.
            int youngster = game.g_PlayerData.Keys.First(p => PlayerData.PlayerExists(p) && PlayerData.GetRespawned(p) && Player.GetAge(p) <= 20
                && Helpers.GetPlayerBasicPosition(Player.GetPosition(p, true)) == asked.position);
            // He is given the request's minimum potential and the club's association as his
            // country, so he meets every term of the request.
            game.g_PlayerData[youngster].GeneratedPotential = (byte)academy.GetPotentialBandingMinPotential(asked.potential);
            game.g_PlayerData[youngster].CountryDataID = (short)game.ManagedClub[0].AssociationID;
            // The extra day covers the next 09:00 transfers and 10:00 academy run.
            runUntil(intakeDay.AddDays(1));
            // Bringing him in clears the request.
            Assert.Empty(game.g_RequiredYouthPlayer);
            Assert.Equal(new[] { youngster }, YouthAcademy.GetPromotedYouthPlayers());
            Assert.Equal(clubID, Player.GetClubID(youngster));
            // Not in the name pack, he is named from the players of his country.
            Assert.Matches(@"^\w+\. \w+", Player.GetName(youngster, false));

            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.YOUTH_ACADEMY_SCREEN, new FacilityScreenStackOpts { forceScreen = 2 }));
            Host.Wait(1f);
            // The youth screen lists him by ID under the same name.
            Assert.Contains("GameCanvas/youthScreen/YouthPlayers/ScrollView/SquadPanel/Player-" + youngster + "/PlayerName  \"" + Player.GetName(youngster, false) + "\"", Host.Show());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ThreeCoachReportsRunAtOnceAndAFourthIsRefused()
        {
            short clubID = StartCareer();
            // Four players are taken so that one more than the limit is requested.
            List<int> players = Club.GetPlayers(clubID).Take(4).ToList();
            foreach (int playerID in players)
            {
                OpenProfile(playerID);
                Click(Profile + "Container/ActionButtons/CoachReport");
            }
            // Only the first three get reports, and the keys come back in request order.
            Assert.Equal(players.Take(3), cyberio.Game.instance.g_coachReports.Keys);
            // The fourth request is refused with a toast naming the limit.
            Assert.Contains("GameCanvas/Toast/Text  \"You can only have 3 coach reports in progress at a time.\"", Host.Show());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RespawnedPlayersAndStaffKeepTheirNamesAcrossAMonthAndASave()
        {
            StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // The season-one-start month is processed so that respawned players exist to check.
            game.ProcessMonthsRetirementsAndRespawns(Association.GetTopDivision(game.ManagedClub[0].AssociationID).SeasonOneStart);
            // First throws if no respawned player exists.
            int youngster = game.g_PlayerData.Keys.First(p => PlayerData.PlayerExists(p) && PlayerData.GetRespawned(p));
            string name = Player.GetName(youngster, true), scout = Staff.GetName(0);
            // A second read gives the same staff name, so the name is kept rather than drawn anew
            // on each read.
            Assert.Equal(scout, Staff.GetName(0));

            // The first of next month's day jobs: its retirements and respawns.
            game.CurrentDate = game.CurrentDate.GetFirstOfMonthDate().AddMonths(1).AddHours(1);
            // At hour 1 of the first of next month, BringSeasonsUpToDate runs that month's
            // retirements and respawns.
            EngineHost.Run(game.BringSeasonsUpToDate);
            Assert.Equal(name, Player.GetName(youngster, true));
            Assert.Equal(scout, Staff.GetName(0));

            // Saved from the save modal, loaded by the start screen's Continue.
            Click("OverlayCanvas/SideBar/Menu/Settings");
            // Modal is declared further down in the class; C# lets constants be used before their
            // declaration.
            Click(Modal + "SettingsModal/BottomPanel/SettingsContents/Save/Button");
            Click(Modal + "SaveLoadModal(Clone)/BottomPanel/ScrollView/Content/Slot0/Button");
            // Host.Boot restarts the game, so the names read below come from the save.
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            // The overview is polled for up to 60 waits of half a second, 30 seconds in all.
            for (int i = 0; i < 60 && !Host.Shown("GameCanvas/overviewScreen/OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            Assert.Equal(name, Player.GetName(youngster, true));
            Assert.Equal(scout, Staff.GetName(0));
            Assert.Empty(Host.Errors);
        }

        /// <summary>
        /// This is the path prefix shared by the modal tests.
        /// </summary>
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

        [Fact]
        public void ClubPointsBuyAFacilityLevelThatItsReadersUse()
        {
            StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            const string Tree = "GameCanvas/youthScreen/TreeContainer/TrainingOptions/Branch-intake/";
            // forceScreen 1 opens the youth screen on its facility tree.
            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.YOUTH_ACADEMY_SCREEN, new FacilityScreenStackOpts { forceScreen = 1 }));
            Host.Wait(1f);
            // With no facility levels, the intake is one player per month.
            Assert.Equal(1.0, YouthAcademy.GetInstance().GetNumberOfPlayersPerMonth());

            // No club points: the upgrade is refused and the shop offered.
            Click(Tree + "Facility-1");
            // With zero club points the upgrade is refused with a message and the level stays at
            // 0.
            Click(Modal + "FacilityUpgradeModal(Clone)/BottomPanel/UpgradeBtn");
            Assert.Contains("\"You do not have enough club points.\"", Host.Show());
            Assert.Equal(0, Facilities.GetFacilityLevel(1));
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            // The wait lets the closed modals clear before the next click.
            Host.Wait(1f);

            // A facility of the second tier stays locked until the first tier is complete.
            game.AddClubPoints(3);
            // Facility 2 belongs to the second tier, so it stays locked despite the points.
            Click(Tree + "Facility-2");
            Click(Modal + "FacilityUpgradeModal(Clone)/BottomPanel/UpgradeBtn");
            Assert.Equal(0, Facilities.GetFacilityLevel(2));
            // The refused upgrade costs nothing.
            Assert.Equal(3, game.ClubPoints);
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Host.Wait(1f);

            // The points buy a level: the intake of the youth academy grows.
            Click(Tree + "Facility-1");
            Click(Modal + "FacilityUpgradeModal(Clone)/BottomPanel/UpgradeBtn");
            Assert.Equal(1, Facilities.GetFacilityLevel(1));
            // Going from 3 points to 1 shows that level 1 of facility 1 costs 2 points.
            Assert.Equal(1, game.ClubPoints);
            // One level raises the monthly intake from 1.0 to 1.5.
            Assert.Equal(1.5, YouthAcademy.GetInstance().GetNumberOfPlayersPerMonth());
            Assert.Contains(Tree + "Facility-1/Level  \"1/2\"", Host.Show());

            // A reset gives the points back.
            EngineHost.Run(Facilities.ResetFacilities);
            // The reset refunds the 2 points spent, back to 3, and returns the level to 0.
            Assert.Equal(3, game.ClubPoints);
            Assert.Equal(0, Facilities.GetFacilityLevel(1));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AStandUpgradeIsChargedAndBuilt()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            const string Builder = "GameCanvas/stadiumScreen/Stadiumbuilder/";
            // The stadium screen takes no FacilityScreenStackOpts.
            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.STADIUM_SCREEN));
            Host.Wait(1f);
            // Capacity, piece level and budget are recorded before the build to measure its
            // effects.
            int capacity = StadiumData.GetSize(Club.GetStadiumDataID(clubID));
            // Piece 2 of yourStadium is the one the StandE button upgrades.
            int level = Stadium.yourStadium[2].pieceLevel;
            // g_currUser indexes the user's ManagedClub.
            ManagedClub club = game.ManagedClub[game.g_currUser];
            double budget = club.TransferBudget;

            Click(Builder + "EditPanel/EditButton");
            Click(Builder + "EditModeScreen/StandE");
            Click(Builder + "UpgradeModal/BottomPanel/BuildButton");

            // Charged, under construction until its build time is up.
            Assert.True(club.TransferBudget < budget);
            // The level is raised at once and the piece is marked as under construction.
            Assert.True(Stadium.yourStadium[2].underConstruction);
            Assert.Equal(level + 1, Stadium.yourStadium[2].pieceLevel);
            Assert.True(game.g_StadiumUpgradeInProgress);
            // The finish date is today plus the build days of the new level for piece 2.
            Assert.Equal(game.CurrentDate.AddDays(StadiumStaticData.GetStadiumPieceBuildDays(level + 1, 2)), game.g_StadiumPieceConstructionFinish);
            // The seats added are the difference between the piece's capacity at the new level and
            // at the old one.
            int added = StadiumStaticData.GetStadiumPieceCapacity(level + 1, 2) - StadiumStaticData.GetStadiumPieceCapacity(level, 2);
            Assert.Equal(added, game.g_BuildingSeats);
            // Until the build is finished, the stadium size stays at the old capacity.
            Assert.Equal(capacity, StadiumData.GetSize(Club.GetStadiumDataID(clubID)));
            Assert.Contains(Builder + "ConstructionPanel/DatePanel/FinishDateBox  \"" + Helpers.GetCurrentDateString(game.g_StadiumPieceConstructionFinish) + "\"", Host.Show());

            // Continue past the finish date: the stand is built and its seats count for the crowd.
            game.CurrentDate = game.g_StadiumPieceConstructionFinish.AddHours(-1);
            // The Continue button advances game time through the engine's own jobs.
            Click("OverlayCanvas/TopBar/ContinueBtn");
            // The loop waits up to 20 seconds for the construction flag to clear.
            for (int i = 0; i < 20 && game.g_StadiumUpgradeInProgress; i++) Host.Wait(1f);
            Assert.False(game.g_StadiumUpgradeInProgress);
            Assert.False(Stadium.yourStadium[2].underConstruction);
            Assert.Equal(capacity + added, StadiumData.GetSize(Club.GetStadiumDataID(clubID)));
            // Attendance is the potential crowd capped at the new capacity.
            Assert.Equal(Math.Min(capacity + added, Economy.CalcClubPotentialAttendance(clubID, game.CurrentDate)), Club.GetAttendance(clubID, game.CurrentDate));
            Assert.Equal(Club.GetAttendance(clubID, game.CurrentDate), club.Attendance);
            Assert.Empty(Host.Errors);
        }
            /// <summary>
            /// The injury is written straight into the injured-players store rather than coming
            /// from a match.
            /// </summary>
            [Fact]
        public void AnInjuredPlayersDaysOutCountDownOnTheMedicalScreen()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            int playerID = Club.GetPlayers(clubID).First();
            // 08:00 today, so the Days steps below are whole days.
            DateTime today = game.CurrentDate.Date.AddHours(8);
            game.CurrentDate = today;
            // The three per-player lists are created before the Add calls below put values into
            // them.
            game.g_injuredPlayers.InjuryStart[playerID] = new ListDate();
            game.g_injuredPlayers.InjuryEnd[playerID] = new ListDate();
            game.g_injuredPlayers.InjuryType[playerID] = new ListInt();
            game.g_injuredPlayers.InjuryStart[playerID].Add(today);
            game.g_injuredPlayers.InjuryEnd[playerID].Add(today.AddDays(3));
            // Injury type 2 is shown on the medical screen as "Ankle Sprain".
            game.g_injuredPlayers.InjuryType[playerID].Add(2);
            string row = "GameCanvas/medicalScreen/InjuredPlayers/ScrollView/SquadPanel/Player-" + playerID + "/";

            EngineHost.Run(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.MEDICAL_SCREEN));
            Host.Wait(1f);
            Assert.Contains(row + "Injury  \"Ankle Sprain\"", Host.Show());
            // Three days remain from today to the injury's end.
            Assert.Contains(row + "DaysOut  \"3 days\"", Host.Show());

            Days(game, 1, 8, () => Physio.Process());
            Host.Wait(1f);
            // After one Physio.Process, two days remain.
            Assert.Contains(row + "DaysOut  \"2 days\"", Host.Show());

            // Fit again on the day his injury ends: off the list, and the physio says so.
            Days(game, 2, 8, () => Physio.Process());
            Host.Wait(1f);
            // The player's row is no longer shown.
            Assert.DoesNotContain(row, Host.Show());
            // On the end date the player is no longer injured.
            Assert.False(Player.IsInjured(playerID, game.CurrentDate));
            // Physio posts a fit-again message to the user's club.
            Assert.Contains(game.ManagedClub[game.g_currUser].messages, m => m.Type == Physio.MESSAGE_PLAYER_FIT_AGAIN);
            Assert.Empty(Host.Errors);
        }
    }
}
