// The pitch-side billboards of a match: their adverts come from the server stand-in (its own adverts, or the ad
// network's session that it answers), and reach the boards' material.
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AdvertTests : EngineTest
    {
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn" };

        [Fact]
        public void MatchBillboardsShowTheServersAdverts()
        {
            StartCareer();
            for (int i = 0; i < 30 && SeController.instance == null; i++)
            {
                string button = ContinueBtns.FirstOrDefault(b => Host.Shown(b) && EngineHost.Find(b).GetComponent<UnityEngine.UI.Button>().interactable);
                if (button != null) Click(button); else Host.Wait(1f);
            }
            MatchBillboardController boards = MatchBillboardController.instance;
            for (int i = 0; i < 30 && boards.advertQueue.Count == 0; i++) Host.Wait(1f);
            Assert.NotEmpty(boards.advertQueue);
            Material material = EngineHost.Find("PitchExtras/HoardingsN").GetComponent<MeshRenderer>().sharedMaterials[1];
            Host.Wait(2f);
            Assert.Same(boards.advertQueue[0], material.GetTexture("_Texture1"));
        }
    }
}
