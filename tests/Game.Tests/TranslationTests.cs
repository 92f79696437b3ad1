// The game's text (Translation): the English text under a saved language that has none of its own, unknown keys,
// and placeholders.
using System.Collections.Generic;
using cyberio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TranslationTests : EngineTest
    {
        [Fact]
        public void SavedLanguageWithoutTextKeepsEnglish()
        {
            PlayerPrefs.SetString("PrefLang", "de_DE");
            Translation.LoadTranslationFromFile();
            try
            {
                Assert.Equal("New Game", Translation.GetText("new-game"));
                Assert.Equal("no-such-key", Translation.GetText("no-such-key"));
                // Each {Name} with a value is filled; one without a value stays as it is.
                Assert.Equal("{Player Name} is a world class player right now.", Translation.TemplateReplace(
                    Translation.GetText("coach-report-current-world-class"), new Dictionary<string, string> { { "level", "world" }, { "Club", "x" } }));
            }
            finally
            {
                PlayerPrefs.DeleteKey("PrefLang");
                Translation.LoadTranslationFromFile();
            }
        }
    }
}
