// The tactics screen through the host's mouse: a substitute dragged onto a starter, a shirt tapped for its card.
using System.Linq;
using cyberio;
using Example;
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
    }
}
