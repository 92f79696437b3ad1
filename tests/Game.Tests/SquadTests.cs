// The tactics screen (J10), the squad list (J11) and the player profile (J12) through the host, after a new career.
using System;
using System.Linq;
using System.Reflection;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SquadTests : EngineTest
    {
        const string Tactics = "GameCanvas/tacticsScreen/";

        static void OpenScreen(string sideBarButton)
        {
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Click("OverlayCanvas/SideBar/Menu/Panel/" + sideBarButton);
        }

        [Fact]
        public void TacticsAreKeptForTheNextMatch()
        {
            short clubID = StartCareer();
            OpenScreen("Tactics");
            TacticsScreen screen = UI.GetInstance().tacticsScreen;
            cTactics tactics = cyberio.Game.instance.ManagedClub[0].currentTactics;
            int[] lineup = tactics.lineUp;

            // The eleven stand in the cells of the formation, the bench beside them.
            string shown = Host.Show();
            for (int i = 0; i < 11; i++)
            {
                int[] cell = FormationData.g_formations[tactics.inst.formationid][i].pos;
                Assert.Contains(Tactics + "TacticPitch/Formation/Player" + lineup[i] + "/PlayerShirt/Pos  \"" + cyberio.Tactics.formationPositionNames[cell[1], cell[0]] + "\"", shown);
            }
            Assert.Contains(Tactics + "RightPanel/SquadContainer/SubBench/Player" + lineup[11] + "/PlayerShirt/PlayerNameBox", shown);

            // A new formation from the formations panel: the roles of the old one are cleared.
            tactics.inst.playerRoles[5] = 1;
            Click(Tactics + "TacticsSideTabs/FormationsButton");
            Click(Tactics + "RightPanel/Formations/FormationContent/ScrollView/FormationPanel/Formation 3");
            Assert.Equal(3, tactics.inst.formationid);
            Assert.All(tactics.inst.playerRoles, r => Assert.Equal(0, r));
            Assert.Contains(Tactics + "TacticsSideTabs/FormationsButton/Text  \"3-5-2\"", Host.Show());

            // A player's role from his card: the roles of his cell, as the card lists them.
            TacticsPlayer striker = screen.GetComponentsInChildren<TacticsPlayer>().First(p => p.usedFor == TacticsUsage.LINEUP && p.lineupIndex == 9);
            EngineHost.Run(() => ModalController.Instance().ShowPlayerProfileModalCard(striker, FormationData.g_formations[3][9].pos, screen, 9));
            Host.Wait(1f);
            Click("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModalCard(Clone)/BottomPanel/Roles/Role2");
            Assert.Equal(2, tactics.inst.playerRoles[9]);

            // The captain's arrow moves the armband to the next of the eleven.
            byte captain = tactics.inst.captain;
            Click(Tactics + "RightPanel/Instructions/TeamInstructions/RoleInstructions/Content/Captain/Options/RightBtn");
            Assert.Equal((captain + 1) % 11, tactics.inst.captain);
            Assert.Equal(lineup[tactics.inst.captain], tactics.inst.captainid);

            // A substitute dropped on the captain takes his place and his armband.
            int oldCaptain = tactics.inst.captainid, sub = lineup[12];
            TacticsPlayer subShirt = screen.GetComponentsInChildren<TacticsPlayer>().First(p => p.playerID == sub && p.usedFor == TacticsUsage.SUB);
            TacticsPlayer captainShirt = screen.GetComponentsInChildren<TacticsPlayer>().First(p => p.playerID == oldCaptain && p.usedFor == TacticsUsage.LINEUP);
            EngineHost.Run(() => typeof(TacticsScreen).GetMethod("SwapPlayers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { subShirt, captainShirt }));
            Assert.Equal(sub, lineup[tactics.inst.captain]);
            Assert.Equal(sub, tactics.inst.captainid);
            Assert.Equal(oldCaptain, lineup[12]);

            // Auto-pick puts back the side that Team.PickTeam picks for the formation.
            Team picked = new Team { clubid = clubID };
            Team.PickTeam(picked, 3, cyberio.Game.instance.CurrentDate, 0, -1, -1);
            Click(Tactics + "AutoPickButton");
            Assert.Equal(picked.lineup.Take(11).OrderBy(p => p), lineup.Take(11).OrderBy(p => p));

            // The next match plays what the screen kept.
            Team next = new Team();
            Team.LoadTeam(next, 0, clubID, cyberio.Game.instance.CurrentDate, true, 0, 0, -1, -1, 0);
            Assert.Equal(3, next.formationid);
            Assert.Equal(lineup, next.lineup);
            Assert.Equal(tactics.inst.captain, next.captain);
            Assert.Equal(tactics.inst.playerRoles, next.playerRoles);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SquadListProfileAndCompare()
        {
            short clubID = StartCareer();
            OpenScreen("Club");
            const string Panel = "GameCanvas/squadScreen/SquadContainer/ScrollView/SquadPanel/";
            const string Profile = "OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/Container/";
            int[] lineup = cyberio.Game.instance.ManagedClub[0].currentTactics.lineUp;
            int starter = lineup[1];
            Assert.All(Club.GetPlayers(clubID), p => Assert.True(Host.Shown(Panel + "Player" + p)));

            // His profile: details, contract and attributes.
            Click(Panel + "Player" + starter);
            string shown = Host.Show();
            Assert.Contains(Profile + "PlayerCardContainer/PlayerCard/PlayerName  \"" + Player.GetName(starter, true) + "\"", shown);
            Assert.Contains(Profile + "ProfileContent/PlayerBio/ContractBox/WageValue  \"" + Helpers.GetValueText(Player.GetWages(starter, clubID), true) + "\"", shown);
            Click("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/ProfileNavBar/AwardsTab");
            Assert.Contains(Profile + "AwardsContent/Technical/AttributeGrid/Attributepanel(Clone)/Text  \"Tackling\"", Host.Show());

            // Compared with a team mate of his position picked from the squad: the two cards side by side.
            int mate = Club.GetPlayers(clubID).First(p => p != starter && (Player.GetPosition(p) & Player.GetPosition(starter)) != 0);
            Click(Profile + "ActionButtons/ComparePlayer");
            Click(Profile + "SquadContent/SquadContainer/ScrollView/SquadPanel/Player" + mate + "/PlayerContent/CompareBtn");
            shown = Host.Show();
            Assert.Contains(Profile + "ComparePlayer/Player1/PlayerName  \"" + Player.GetName(starter, true) + "\"", shown);
            Assert.Contains(Profile + "ComparePlayer/Player2/PlayerName  \"" + Player.GetName(mate, true) + "\"", shown);

            // Moved to the reserves: out of the line-up, and on the reserves tab alone.
            Click(Profile + "ActionButtons/MoveToReserve");
            Assert.DoesNotContain(starter, lineup);
            Assert.All(lineup, p => Assert.NotEqual(0, p));
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Click("GameCanvas/squadScreen/SquadButtons/ReserveTeamButton");
            Assert.All(Club.GetPlayers(clubID), p => Assert.Equal(p == starter, Host.Shown(Panel + "Player" + p)));

            // The first team sorted by rating, lowest first.
            Click("GameCanvas/squadScreen/SquadButtons/FirstTeamButton");
            Click("GameCanvas/squadScreen/SquadContainer/PlayerGeneralHeaders/Rating");
            Transform panel = GameObject.Find(Panel.TrimEnd('/')).transform;
            int[] ratings = Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i))
                .Where(t => t.gameObject.activeSelf).Select(t => (int)Player.GetRating(t.GetComponent<PlayerRow>().playerID)).ToArray();
            Assert.Equal(ratings.OrderBy(r => r), ratings);
            Assert.Equal(Club.GetPlayers(clubID).Count - 1, ratings.Length);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AMoraleBoostBeforeTheTacticsScreenIsShownIsSaved()
        {
            EditServerState(state => state["Customers"][0]["Credits"] = 100);
            short clubID = StartCareer();
            // The tutorial makes the tactics screen without drawing it.
            EngineHost.Run(() => UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.TACTICS_SCREEN));
            OpenScreen("Club");
            int playerID = Club.GetPlayers(clubID).First();
            int morale = cyberio.Game.instance.ManagedClub[0].PlayerStatus[playerID].morale;
            Click("GameCanvas/squadScreen/SquadContainer/ScrollView/SquadPanel/Player" + playerID);
            Click("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/Container/ProfileContent/PlayerBio/BoostPanel/BoostMorale");
            Click("OverlayCanvas/ModalPanel(Clone)/ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Empty(Host.Errors);

            // The boost is in the save that Continue loads.
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            for (int i = 0; i < 60 && !Host.Shown("GameCanvas/overviewScreen/OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            Assert.Equal(Math.Min(10, morale + 2), cyberio.Game.instance.ManagedClub[0].PlayerStatus[playerID].morale);
            Assert.Empty(Host.Errors);
        }
    }
}
