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
        public void TacticsScreenKeepsLineupFormationRolesAndTakers()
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

            Assert.Empty(Host.Errors);
        }
    }
}
