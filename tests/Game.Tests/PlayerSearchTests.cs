// The player search (ClubSearchScreen) through the host: its filter modals and the results it lists.
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts a career, closes the shop offer if it opened over the screen, and goes to a
    /// player list. The names that list shows are then checked against a query over g_PlayerData
    /// built from the same filters.
    /// </summary>
    public class PlayerSearchTests : EngineTest
    {
        /// <summary>
        /// These are the path prefixes of the search screen and of the modal that each filter
        /// button opens.
        /// </summary>
        const string Search = "GameCanvas/searchScreen/";
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

        [Fact]
        public void SearchWithFiltersListsOnlyMatchingPlayers()
        {
            short clubID = StartCareer();
            // The shop offer does not always appear after the start, so it is closed only when
            // shown.
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Search");

            // Keepers, at clubs of the managed club's country: its first league, which the country filter picks too.
            Click(Search + "Container/Panel/PanelLeft/PositionSearch/Button");
            // GK is ticked in the position modal, then OK closes it; the button text checked below
            // shows that the choice took effect.
            Click(Modal + "PlayerPosModal(Clone)/BottomPanel/ScrollView/Content/GK");
            Click(Modal + "PlayerPosModal(Clone)/BottomPanel/OkButton");
            short assoc = Club.GetAssociationID(clubID);
            Click(Search + "Container/Panel/PanelRight/CountrySearch/Button");
            // Rows of the country modal are named by association id, so the path ends in that
            // number.
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/" + assoc);
            string screen = Host.Show();
            Assert.Contains(Search + "Container/Panel/PanelLeft/PositionSearch/Button/Text  \"GK\"\n", screen);
            Assert.Contains(Search + "Container/Panel/PanelRight/CountrySearch/Button/Text  \"" + CountryData.GetName(assoc) + "\"\n", screen);
            // Picking a country also sets ClubSearchScreen.leagueID. The test expects that league
            // to belong to the same association, and later limits the expected players to it.
            int leagueID = ClubSearchScreen.leagueID;
            Assert.Equal(assoc, cyberio.Game.instance.g_LeagueData[leagueID].AssociationID);

            Click(Search + "SearchBtn");
            // This gives the search one second of host time before the results are read.
            Host.Wait(1f);
            Assert.Empty(Host.Errors);

            string rows = Search + "SearchResults/ResultsContainer/ScrollView/Panel/";
            // Each result row has a line ending "/PlayerName  \"Forename Surname\"". The name is
            // the text after the two spaces and the opening quote, with the closing quote trimmed:
            // "…/PlayerName  \"A B\"" gives "A B".
            List<string> shown = Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerName  "))
                .Select(l => l.Substring(l.IndexOf("  \"") + 3).TrimEnd('"')).ToList();
            // These are the players the filters should let through: existing, with status not 1,
            // with the GK bit in their position mask, at a club, and that club in the chosen
            // league.
            List<string> keepers = cyberio.Game.instance.g_PlayerData.Keys
                .Where(p => PlayerData.PlayerExists(p) && cyberio.Game.instance.g_PlayerData[p].Status != 1 && (Player.GetPosition(p) & Constants.CONST_POSITION_MASK_GK) > 0 && Player.GetClubID(p) != Club.NOCLUB && Club.GetLeagueDataId(Player.GetClubID(p)) == leagueID)
                .Select(p => Player.GetName(p)).ToList();
            Assert.NotEmpty(shown);
            // The test expects at most 30 rows. With 45 matching keepers the list must show 30;
            // with 12 it must show all 12. Each shown name must be one of the matches.
            Assert.Equal(System.Math.Min(30, keepers.Count), shown.Count);
            Assert.All(shown, name => Assert.Contains(name, keepers));
            // The position cell of every result row must read GK.
            Assert.All(Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerPos  ")), l => Assert.EndsWith("\"GK\"", l));
        }

        // The names that the results list shows.
        static List<string> ShownNames()
        {
            // The parsing is the same as in the first test: the text after the opening quote of
            // each PlayerName line.
            string rows = Search + "SearchResults/ResultsContainer/ScrollView/Panel/";
            return Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerName  "))
                .Select(l => l.Substring(l.IndexOf("  \"") + 3).TrimEnd('"')).ToList();
        }

        // Searches the managed club's country with one more filter, chosen in its modal; the players listed are those
        // of the clubs of the country's first league (which the country picks) that pass it.
        static void AssertSearchLists(short assoc, System.Func<int, bool> passes, params string[] choose)
        {
            // The league the country filter picks is taken as the first entry of g_LeagueData with
            // this association, and the expected players are limited to it.
            int leagueID = cyberio.Game.instance.g_LeagueData.First(l => l.Value.AssociationID == assoc).Key;
            // Reset clears the filters left by the previous call, so each call searches only the
            // country plus its own steps.
            Click(Search + "ResetBtn");
            Click(Search + "Container/Panel/PanelRight/CountrySearch/Button");
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/" + assoc);
            foreach (string step in choose)
                if (step.StartsWith("type ")) Assert.Null(Host.Type(step.Split(' ')[1], step.Split(' ')[2]));
                else Click(step);
            Click(Search + "SearchBtn");
            Assert.Empty(Host.Errors);
            // The same rules the shown list must obey: existing, status not 1, at a club in that
            // league, and passing the filter under test.
            List<string> passing = cyberio.Game.instance.g_PlayerData.Keys
                .Where(p => PlayerData.PlayerExists(p) && cyberio.Game.instance.g_PlayerData[p].Status != 1 && Player.GetClubID(p) != Club.NOCLUB && Club.GetLeagueDataId(Player.GetClubID(p)) == leagueID && passes(p))
                .Select(p => Player.GetName(p)).ToList();
            List<string> shown = ShownNames();
            Assert.NotEmpty(shown);
            Assert.Equal(System.Math.Min(30, passing.Count), shown.Count);
            Assert.All(shown, name => Assert.Contains(name, passing));
            // Back leaves the results, so the next call starts again from the filter panel.
            Click(Search + "BackSearchBtn");
        }

        [Fact]
        public void ClubRoleAndRatingChosenFilterTheResults()
        {
            short clubID = StartCareer();
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Search");
            short assoc = Club.GetAssociationID(clubID);
            string rows = Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/";

            // Another club of the country's first league (which its club modal lists); the keeper's role (0, the reset value) ...
            short other = cyberio.Game.instance.g_LeagueData.Values.First(l => l.AssociationID == assoc).ClubIDs.First(c => c != clubID);
            // Rows of the club modal are named by club id, just as the country rows are named by
            // association id.
            AssertSearchLists(assoc, p => Player.GetClubID(p) == other, Search + "Container/Panel/PanelRight/ClubSearch/Button", rows + other);
            AssertSearchLists(assoc, p => PlayerData.GetDescription(p) == 0, Search + "Container/Panel/PanelRight/RoleSearch/Button", rows + "0");
            // ... and ratings of 70 to 72.
            string slider = Modal + "PlayerRatingModal(Clone)/BottomPanel/Content/";
            // Both sliders are typed, max first and then min, and the choice is confirmed. passes
            // keeps ratings from 70 to 72 inclusive.
            AssertSearchLists(assoc, p => Player.GetRating(p) >= 70 && Player.GetRating(p) <= 72, Search + "Container/Panel/PanelRight/RatingSearch/Button",
                "type " + slider + "MaxRatingSlider 72", "type " + slider + "MinRatingSlider 70", slider + "ConfirmBtn");
        }

        [Fact]
        public void FreeAgentSearchListsFreeAgents()
        {
            StartCareer();
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Search");
            Click(Search + "Container/Panel/PanelLeft/TransferStatusSearch/Button");
            Click(Modal + "TransferStatusModal(Clone)/BottomPanel/ScrollView/Content/FreeAgent");
            // One filter alone only shows a toast: the nationality of a free agent is the second.
            int nat = cyberio.Game.instance.g_PlayerData.First(p => PlayerData.PlayerExists(p.Key) && p.Value.Status != 1 && Player.GetClubID(p.Key) == Club.NOCLUB && Player.GetAge(p.Key) < 37).Value.CountryDataID;
            Click(Search + "Container/Panel/PanelLeft/NationalitySearch/Button");
            // Nationality rows are named by the country data id.
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/" + nat);
            Click(Search + "SearchBtn");
            Host.Wait(1f);
            Assert.Empty(Host.Errors);

            // Free agents have no club (Club.NOCLUB): each row names them so, and the club column sorts them.
            List<string> shown = ShownNames();
            Assert.NotEmpty(shown);
            // Names are matched against all players, so each shown name needs at least one
            // clubless player of nationality nat who has that name.
            Assert.All(shown, name => Assert.Contains(cyberio.Game.instance.g_PlayerData.Keys, p => Player.GetName(p) == name && Player.GetClubID(p) == Club.NOCLUB && PlayerData.GetCountryDataID(p) == nat));
            // Every club cell in the results must read "Free Agent".
            Assert.All(Host.Show().Split('\n').Where(l => l.Contains("/PlayerClub  ") && l.StartsWith(Search + "SearchResults/ResultsContainer/")), l => Assert.EndsWith("\"Free Agent\"", l));
            // Clicking the club header sorts by club. Since every row is clubless, only the
            // absence of errors is checked.
            Click(Search + "SearchResults/Header/PlayerClub");
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TransferListTabListsTheListedPlayers()
        {
            StartCareer();
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Transfers");
            Click("OverlayCanvas/SideBar/TransfersTabs/TransferList");
            Assert.Empty(Host.Errors);

            string rows = "GameCanvas/transferScreen/List/ScrollView/Content/";
            List<string> shown = Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerName  "))
                .Select(l => l.Substring(l.IndexOf("  \"") + 3).TrimEnd('"')).ToList();
            // These are the players that Transfers.IsPlayerOnTransferList(p, true) reports as
            // listed. The tab must show at most 30 of them and no one else.
            List<string> listed = cyberio.Game.instance.g_PlayerData.Keys
                .Where(p => PlayerData.PlayerExists(p) && Transfers.IsPlayerOnTransferList(p, true)).Select(p => Player.GetName(p)).ToList();
            Assert.NotEmpty(shown);
            Assert.Equal(System.Math.Min(30, listed.Count), shown.Count);
            Assert.All(shown, name => Assert.Contains(name, listed));

            // Free agents have no club: the tab names them so.
            Click("OverlayCanvas/SideBar/TransfersTabs/FreeTransfer");
            Assert.Empty(Host.Errors);
            // At least one row of the free transfer tab must end with that club text.
            Assert.Contains(Host.Show().Split('\n'), l => l.StartsWith(rows) && l.EndsWith("/PlayerClub  \"Free Agent\""));
        }
    }
}
