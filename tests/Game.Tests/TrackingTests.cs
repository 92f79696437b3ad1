// Tracking (Game.TrackCustomEvent through SendTrackingToDatabase) reaches the server stand-in with its fields.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A career is started and the NewGame event stored on the server is checked.
    /// </summary>
    public class TrackingTests : EngineTest
    {
        [Fact]
        public void ANewCareerIsTrackedOnTheServer()
        {
            short clubID = StartCareer();
            JsonNode newGame = null;
            // All customers' events are flattened and the first one whose action is NewGame is
            // taken; First throws if none exists.
            EditServerState(state => newGame = state["Customers"].AsArray().SelectMany(c => c["Events"].AsArray()).First(e => (string)e["action"] == "NewGame"));
            // The event's custid matches the customer ID stored in PlayerPrefs.
            Assert.Equal(PlayerPrefs.GetString("prefservercid"), (string)newGame["custid"]);
            Assert.Equal(clubID.ToString(), (string)newGame["clubid"]);
            // The new career's save slot is 0.
            Assert.Equal("0", (string)newGame["slotnum"]);
            Assert.NotEqual("0", (string)newGame["startdate"]);
            Assert.NotNull(newGame["TotalValue"]);
            Assert.NotNull(newGame["SaveFileValue"]);
        }
    }
}
