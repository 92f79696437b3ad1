// The tactics screen through the host's mouse: a substitute dragged onto a starter, a shirt tapped for its card, the
// team's instructions, and the match's substitutions.
using System;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TacticsTests : EngineTest
    {
        const string Tactics = "GameCanvas/tacticsScreen/";
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

        [Fact]
        public void SubstituteDraggedOntoAStarterTakesHisPlaceAndHisCardSetsHisRole()
        {
            StartCareer();
            if (Host.Shown(Modal + "LimitedTimeShopOffer(Clone)")) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Tactics");
            cTactics tactics = cyberio.Game.instance.ManagedClub[0].currentTactics;
            int starter = tactics.lineUp[1], sub = tactics.lineUp.Skip(11).First(p => (Player.GetPosition(p) & 1) == 0);

            Assert.Null(Host.Drag(Tactics + "RightPanel/SquadContainer/SubBench/Player" + sub + "/PlayerShirt", Tactics + "TacticPitch/Formation/Player" + starter + "/PlayerShirt"));
            Host.Wait(1f);
            Assert.Empty(Host.Errors);
            Assert.Equal(sub, tactics.lineUp[1]);
            Assert.Contains(starter, tactics.lineUp.Skip(11));
            Assert.True(Host.Shown(Tactics + "TacticPitch/Formation/Player" + sub));

            // A tap on his shirt opens his card; a role chosen there is his slot's.
            int role = tactics.inst.playerRoles[1] == 1 ? 2 : 1;
            Assert.Null(Host.Tap(Tactics + "TacticPitch/Formation/Player" + sub + "/PlayerShirt"));
            Host.Wait(1f);
            Click(Modal + "PlayerProfileModalCard(Clone)/BottomPanel/Roles/Role" + role);
            Assert.Empty(Host.Errors);
            Assert.Equal(role, tactics.inst.playerRoles[1]);
        }

        [Fact]
        public void DrawingTheTacticsScreenKeepsTheTeamsInstructions()
        {
            StartCareer();
            Click("OverlayCanvas/SideBar/Menu/Panel/Tactics");
            cInstructions inst = cyberio.Game.instance.ManagedClub[0].currentTactics.inst;
            Assert.Equal(new[] { 3, 3, 3, 3, 2 }, new[] { inst.width, inst.mentality, inst.tacklingstyle, inst.backline, inst.tempoid }.Select(v => (int)v));
            // Each slider reaches both ends of its style.
            Slider width = EngineHost.Find(Tactics + "RightPanel/Instructions/TeamInstructions/GeneralInstructions/Width/Slider").GetComponent<Slider>();
            width.value = width.maxValue;
            Assert.Equal(5, inst.width);
            width.value = width.minValue;
            Assert.Equal(1, inst.width);
        }

        [Fact]
        public void AFourthSubstituteIsRefusedAfterACancel()
        {
            StartCareer();
            for (int i = 0; i < 20 && SeController.instance == null; i++) MatchdayTests.Continue();
            for (int i = 0; i < 10 && SeController.instance.sm == null; i++) Host.Wait(0.5f);
            SeController se = SeController.instance;
            const string Top = "OverlayCanvasMatch/MatchOverlay/MatchDayTopPanel/", Screen = "OverlayCanvasMatch/TacticsScreen/";
            int[] lineUp = cyberio.Game.instance.ManagedClub[0].currentTactics.lineUp;
            int[] starters = lineUp.Skip(1).Take(4).ToArray(), bench = lineUp.Skip(11).Take(7).Where(p => (Player.GetPosition(p) & 1) == 0).Take(4).ToArray();
            Func<int, int, string> sub = (on, off) =>
            {
                Host.Drag(Screen + "RightPanel/SquadContainer/SubBench/Player" + on + "/PlayerShirt", Screen + "TacticPitch/Formation/Player" + off + "/PlayerShirt");
                Host.Wait(1f);
                return EngineHost.Find("OverlayCanvasMatch/Toast/Text").GetComponent<Text>().text;
            };
            // Confirm, then the match plays on until the engine has made the subs (at its next stoppage, which can be
            // minutes of play away).
            Action<int> confirm = subs =>
            {
                Click(Top + "TacticsControls/ConfirmBtn");
                for (int i = 0; i < 600 && se.sm.matchStats.teams[se.homeAway].sub.Count < subs; i++) Host.Wait(1f);
            };

            Click(Top + "MatchControls/Play");
            // One sub confirmed, the screen at once opened again and left with Continue: the engine still makes it.
            Click(Top + "MatchControls/Tactics");
            sub(bench[0], starters[0]);
            Assert.Null(Host.Click(Top + "TacticsControls/ConfirmBtn"));
            Assert.Null(Host.Click(Top + "MatchControls/Tactics"));
            confirm(1);
            // Then two together.
            Click(Top + "MatchControls/Tactics");
            sub(bench[1], starters[1]);
            sub(bench[2], starters[2]);
            confirm(3);
            // The player taken off can't come back; after a Cancel the three stay on and a fourth is refused.
            Click(Top + "MatchControls/Tactics");
            Assert.Equal("A player who has been substituted cannot come back on.", sub(starters[0], bench[0]));
            Host.Drag(Screen + "TacticPitch/Formation/Player" + lineUp[5] + "/PlayerShirt", Screen + "TacticPitch/Formation/Player" + lineUp[6] + "/PlayerShirt");
            Host.Wait(1f);
            Click(Top + "TacticsControls/CancelBtn");
            Click(Top + "MatchControls/Tactics");
            Assert.Equal("You have used all your substitutes.", sub(bench[3], starters[3]));
            Assert.All(bench.Take(3).Append(starters[3]), p => Assert.True(Host.Shown(Screen + "TacticPitch/Formation/Player" + p), Host.Show()));
            confirm(3);

            // The engine made the three.
            Assert.Empty(Host.Errors);
            Assert.Equal(bench.Take(3).OrderBy(p => p), se.sm.matchStats.teams[se.homeAway].sub.Select(s => se.sm.match.teams[se.homeAway].teamInfo.players[s.playerOn].id).OrderBy(p => p));
        }
    }
}
