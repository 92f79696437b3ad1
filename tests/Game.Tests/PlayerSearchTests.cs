// The player search (ClubSearchScreen) through the host: its filter modals and the results it lists.
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using Xunit;

namespace Game.Tests
{
    public class PlayerSearchTests : EngineTest
    {
        const string Search = "GameCanvas/searchScreen/";
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

        [Fact]
        public void SearchWithFiltersListsOnlyMatchingPlayers()
        {
            short clubID = StartCareer();
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Search");

            // Keepers, at clubs of the managed club's country: its first league, which the country filter picks too.
            Click(Search + "Container/Panel/PanelLeft/PositionSearch/Button");
            Click(Modal + "PlayerPosModal(Clone)/BottomPanel/ScrollView/Content/GK");
            Click(Modal + "PlayerPosModal(Clone)/BottomPanel/OkButton");
            short assoc = Club.GetAssociationID(clubID);
            Click(Search + "Container/Panel/PanelRight/CountrySearch/Button");
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/" + assoc);
            string screen = Host.Show();
            Assert.Contains(Search + "Container/Panel/PanelLeft/PositionSearch/Button/Text  \"GK\"\n", screen);
            Assert.Contains(Search + "Container/Panel/PanelRight/CountrySearch/Button/Text  \"" + CountryData.GetName(assoc) + "\"\n", screen);
            int leagueID = ClubSearchScreen.leagueID;
            Assert.Equal(assoc, cyberio.Game.instance.g_LeagueData[leagueID].AssociationID);

            Click(Search + "SearchBtn");
            Host.Wait(1f);
            Assert.Empty(Host.Errors);

            string rows = Search + "SearchResults/ResultsContainer/ScrollView/Panel/";
            List<string> shown = Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerName  "))
                .Select(l => l.Substring(l.IndexOf("  \"") + 3).TrimEnd('"')).ToList();
            List<string> keepers = cyberio.Game.instance.g_PlayerData.Keys
                .Where(p => PlayerData.PlayerExists(p) && cyberio.Game.instance.g_PlayerData[p].Status != 1 && (Player.GetPosition(p) & Constants.CONST_POSITION_MASK_GK) > 0 && Player.GetClubID(p) != Club.NOCLUB && Club.GetLeagueDataId(Player.GetClubID(p)) == leagueID)
                .Select(p => Player.GetName(p)).ToList();
            Assert.NotEmpty(shown);
            Assert.Equal(System.Math.Min(30, keepers.Count), shown.Count);
            Assert.All(shown, name => Assert.Contains(name, keepers));
            Assert.All(Host.Show().Split('\n').Where(l => l.StartsWith(rows) && l.Contains("/PlayerPos  ")), l => Assert.EndsWith("\"GK\"", l));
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
            List<string> listed = cyberio.Game.instance.g_PlayerData.Keys
                .Where(p => PlayerData.PlayerExists(p) && Transfers.IsPlayerOnTransferList(p, true)).Select(p => Player.GetName(p)).ToList();
            Assert.NotEmpty(shown);
            Assert.Equal(System.Math.Min(30, listed.Count), shown.Count);
            Assert.All(shown, name => Assert.Contains(name, listed));

            // Free agents have no club: the tab names them so.
            Click("OverlayCanvas/SideBar/TransfersTabs/FreeTransfer");
            Assert.Empty(Host.Errors);
            Assert.Contains(Host.Show().Split('\n'), l => l.StartsWith(rows) && l.EndsWith("/PlayerClub  \"Free Agent\""));
        }
    }
}
