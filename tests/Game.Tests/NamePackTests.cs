// The name packs (Game.ProcessNamePackData, LoadNamePackFromResources, UnloadDataPack) on the booted game.
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Xunit;

namespace Game.Tests
{
    public class NamePackTests : EngineTest
    {
        // The Super Cup (cup slot 3) is named by the data file alone: no pack names it, so it is left out.
        static List<string> Names()
        {
            cyberio.Game game = cyberio.Game.instance;
            // The parts are joined in a fixed order: players, clubs, leagues, cups, then
            // continental competitions. Two calls therefore compare equal under Assert.Equal only
            // when every name is the same and the dictionaries enumerate in the same order.
            return game.g_PlayerData.Values.Select(p => p.Forename + " " + p.Surname)
                .Concat(game.g_ClubData.Values.Select(c => c.Name))
                .Concat(game.g_LeagueData.Values.Select(l => l.Name))
                .Concat(game.g_CupData.Values.SelectMany(c => c.Take(3)).Where(c => c != null).Select(c => c.Name))
                .Concat(game.g_continentalCompetitions.Values.Select(c => c.name)).ToList();
        }

        [Fact]
        public void EmptyPackGivesPlaceholdersAndTheBundledPackGivesTheNamesBack()
        {
            cyberio.Game game = cyberio.Game.instance;
            List<string> bundled = Names();
            // The bundled pack, number 16, is the one in place once the game has booted, so
            // bundled holds its names.
            Assert.Equal(16, game.CurrentNamePackID);

            // A pack with empty player, club, league and cup sections.
            game.ProcessNamePackData("\x01\x01\x01");
            Assert.All(game.g_PlayerData.Values, p => Assert.Equal("Player " + p.PlayerDataID, p.Forename + " " + p.Surname));
            Assert.All(game.g_ClubData.Values, c => Assert.Equal("Club " + c.ClubDataID, c.Name));
            // Counting distinct surnames against the player count shows that no two players share
            // a placeholder surname. The next line checks the same for club names.
            Assert.Equal(game.g_PlayerData.Count, game.g_PlayerData.Values.Select(p => p.Surname).Distinct().Count());
            Assert.Equal(game.g_ClubData.Count, game.g_ClubData.Values.Select(c => c.Name).Distinct().Count());
            // League placeholders are built from the association's nationality and the division,
            // not from the league's key.
            Assert.All(game.g_LeagueData.Values, l => Assert.Equal(CountryData.GetNationality(l.AssociationID) + " League " + l.Division, l.Name));
            // Unlike Names, this takes every non-null cup slot of "ENG", not only the first three.
            Assert.Equal(new[] { "English Cup", "English Shield", "English Shield" }, game.g_CupData["ENG"].Where(c => c != null).Select(c => c.Name));

            game.LoadNamePackFromResources();
            // Reloading the bundled pack must restore every name read before, in the same order.
            Assert.Equal(bundled, Names());

            game.UnloadDataPack();
            Assert.All(game.g_ClubData.Values, c => Assert.Equal("Club " + c.ClubDataID, c.Name));
            // After unloading, leagues fall back to "League " plus their key, not the
            // nationality-based names the empty pack gave. The pack id and name then mark that no
            // pack is loaded.
            Assert.All(game.g_LeagueData, l => Assert.Equal("League " + l.Key, l.Value.Name));
            Assert.Equal(-1, game.CurrentNamePackID);
            Assert.Equal("No Data Pack", game.CurrentNamePackName);
        }
    }
}
