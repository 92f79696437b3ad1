// A new career from the start screen (country picker, club picker, ClubPickerScreen.PickClub) and the data-pack
// choice in the settings, through the host, with the server stand-in running in-process.
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CareerTests : EngineTest
    {
        const string CountryPicker = "GameCanvas/countryPickerScreen/";
        const string Overview = "GameCanvas/overviewScreen/";

        // Tick the first country and Confirm: the club picker shows the first club of its first league.
        static void OpenClubPicker()
        {
            Click(CountryPicker + "CountryList/ScrollView/CountryListPanel/CountryBox0");
            Click(CountryPicker + "ConfirmBtn");
            Host.Wait(1f);
            Assert.True(Host.Shown("GameCanvas/ClubPickerScreen/ClubPickerPanel/TakeControlBtn"));
        }

        [Fact]
        public void PickClubStartsACareer()
        {
            // Confirm with no country ticked is refused: a toast, and the country list stays.
            Click(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn");
            Click(CountryPicker + "ConfirmBtn");
            Assert.Contains("GameCanvas/Toast/Text  \"Please select at least one country.\"\n", Host.Show());
            Assert.True(Host.Shown(CountryPicker + "ConfirmBtn"));
            Assert.False(Host.Shown("GameCanvas/ClubPickerScreen"));

            OpenClubPicker();

            // No save yet, so TakeControlBtn starts PickClub for the club shown, into slot 0.
            short clubID = ClubPickerScreen.getPickedClubID();
            UI ui = UI.GetInstance();
            EngineHost.Run(() => ui.StartCoroutine(ui.clubPickerScreen.PickClub(clubID)));
            for (int i = 0; i < 120 && !Host.Shown(Overview + "OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            Assert.Empty(Host.Errors);

            cyberio.Game game = cyberio.Game.instance;
            Assert.Equal(clubID, cyberio.Game.GetCurrentUserClubID());
            Assert.Equal(0, Save.currentSlot);

            // The club's league table holds the clubs of its league.
            int leagueDataID = Club.GetLeagueDataId(clubID);
            League league = Helpers.GetLeagueFromSeason(leagueDataID);
            List<short> tableClubs = league.ClubID.Take(league.NumClubs).ToList();
            Assert.Contains(clubID, tableClubs);
            Assert.Equal(game.g_LeagueData[leagueDataID].ClubIDs.OrderBy(c => c), tableClubs.OrderBy(c => c));

            // A season of fixtures: the club meets every other club of its league, and it has one next fixture.
            List<Fixture> fixtures = game.g_season.Schedule.schedule.List.SelectMany(set => set.Fixtures)
                .Where(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && Fixture.IsFixtureForClub(f, clubID)).ToList();
            Assert.Equal(tableClubs.Where(c => c != clubID).OrderBy(c => c),
                fixtures.Select(f => f.clubid[0] == clubID ? f.clubid[1] : f.clubid[0]).Distinct().OrderBy(c => c));
            NextFixtureInfo next = game.GetNextFixture(clubID);
            Assert.NotNull(next);
            Assert.True(next.date >= game.CurrentDate);

            // A squad to play with.
            Assert.True(Club.GetPlayers(clubID).Count >= 16);
            Assert.True(Club.HasGoalKeeper(clubID));

            // The overview shows the club, its league position and its next fixture.
            string screen = Host.Show();
            Assert.Contains(Overview + "OverviewContainer2/ClubName  \"" + Club.GetName(clubID) + "\"\n", screen);
            Assert.Contains(Overview + "OverviewContainer2/Position  \"" + Helpers.GetOrdinalString(Club.GetLeaguePosition(clubID)) + "\"\n", screen);
            Assert.Contains(Overview + "OverviewContainer/HomeTeam/Name  \"" + Club.GetName(next.fixture.clubid[0]) + "\"\n", screen);
            Assert.Contains(Overview + "OverviewContainer/AwayTeam/Name  \"" + Club.GetName(next.fixture.clubid[1]) + "\"\n", screen);
            Assert.Contains("OverlayCanvas/TopBar/TeamName  \"" + Club.GetName(clubID) + "\"\n", screen);
        }

        [Fact]
        public void AnotherDataPackRenamesPlayersAndClubs()
        {
            cyberio.Game game = cyberio.Game.instance;
            Dictionary<short, string> clubs = game.g_ClubData.ToDictionary(c => c.Key, c => c.Value.Name);
            Dictionary<int, string> players = game.g_PlayerData.ToDictionary(p => p.Key, p => p.Value.Forename + " " + p.Value.Surname);

            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            Click("OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/DataPack/Button");
            Click("OverlayCanvas/ModalPanel(Clone)/DataPackModal/BottomPanel/ScrollView/Content/21");
            Assert.Empty(Host.Errors);

            Assert.Equal(21, game.CurrentNamePackID);
            Assert.False(Host.Shown("OverlayCanvas/ModalPanel(Clone)"));
            Assert.True(game.g_ClubData.Count(c => c.Value.Name != clubs[c.Key]) > clubs.Count / 2);
            Assert.True(game.g_PlayerData.Count(p => p.Value.Forename + " " + p.Value.Surname != players[p.Key]) > players.Count / 2);

            // A new career shows the new names.
            Click(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn");
            OpenClubPicker();
            short clubID = ClubPickerScreen.getPickedClubID();
            Assert.NotEqual(clubs[clubID], Club.GetName(clubID));
            Assert.Contains("GameCanvas/ClubPickerScreen/ClubPickerPanel/ClubPickerClub  \"" + Club.GetName(clubID) + "\"\n", Host.Show());
        }

        [Fact]
        public void NoDataPackClubPickerStepsThroughPlaceholderClubs()
        {
            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            Click("OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/DataPack/Button");
            Click("OverlayCanvas/ModalPanel(Clone)/DataPackModal/BottomPanel/NoDataPack");
            Click(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn");
            OpenClubPicker();

            // Each club shows its placeholder name, and the arrow steps to the next one.
            string club = "GameCanvas/ClubPickerScreen/ClubPickerPanel/ClubPickerClub  \"Club ";
            short first = ClubPickerScreen.getPickedClubID();
            Assert.Contains(club + cyberio.Game.instance.g_ClubData[first].ClubDataID + "\"\n", Host.Show());
            Click("GameCanvas/ClubPickerScreen/ClubPickerPanel/ClubRightBtn");
            short second = ClubPickerScreen.getPickedClubID();
            Assert.NotEqual(first, second);
            Assert.Contains(club + cyberio.Game.instance.g_ClubData[second].ClubDataID + "\"\n", Host.Show());
            Assert.Empty(Host.Errors);
        }
    }
}
