/*
 * Checks saving end to end: Save and Quit from the pause menu writes a save that a later run's
 * Continue loads, Continue without one starts a new game, and XMLEngine walks a save element by
 * element. A GameRunner made with true keeps the XML folder, so the second run sees the first
 * run's save.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using static Dungeon_Dive.Tests.GameRunner;

namespace Dungeon_Dive.Tests {
    public class SaveTests {

        [Fact]
        public void PauseMenuResumesShowsHelpAndSaveAndContinueKeepLevelAndTokens() {
            GameRunner runner = new GameRunner();
            // Holds the live token list after Earth is added, so the loaded game's tokens are
            // compared by content with what was saved.
            List<Elements> tokens = null;
            runner.Run(Lines(NewGame, "40 W",
                Do(() => {
                    runner.Level.TPC.AddToken(Elements.Earth);
                    tokens = runner.Level.TPC.Tokens;
                }),
                "Escape",
                Do(() => {
                    Assert.Contains("text \"Game Paused\"", runner.Frame);
                    Assert.Contains("text \"Resume Game\" (100,150) Yellow", runner.Frame);
                    Assert.Contains("music: Beduiinipop Paused", runner.Frame);
                }),
                "Enter",
                Do(() => {
                    Assert.Contains("text \"Lvl 1\"", runner.Frame);
                    Assert.Contains("music: Beduiinipop Playing", runner.Frame);
                }),
                "Escape", "Down", "Enter",
                Do(() => Assert.Contains("From Pause Menu you can view this Help text", runner.Frame)),
                "Space",
                Do(() => Assert.Contains("text \"Game Paused\"", runner.Frame)),
                "Down", "Enter", "Up"));
            // Save and Quit ended the run, so its frame is still the last one and the trailing Up
            // was never read.
            Assert.Contains("text \"Save and Quit\" (100,180) Yellow", runner.Frame);

            runner = new GameRunner(true).Run("Enter", "");
            Assert.Contains("text \"Lvl 1\"", runner.Frame);
            Assert.Equal(tokens, runner.Level.TPC.Tokens);
        }

        [Fact]
        public void ContinueWithoutASaveStartsANewGameAndASaveWithoutTokensKeepsItsLevel() {
            // With the XML folder removed, Continue starts a new game at level 0 with four tokens.
            GameRunner runner = new GameRunner().Run("Enter", "");
            Assert.Contains("text \"Lvl 0\"", runner.Frame);
            Assert.Equal(4, runner.Level.TPC.Tokens.Count);

            Directory.CreateDirectory("XML");
            // A save with level 3 and an empty token list; loading it keeps the level, and the
            // first frame already reports the game as over.
            File.WriteAllText("XML/autosave.xml", "<saveinfo><level number=\"3\"/><tokens /></saveinfo>");
            runner = new GameRunner(true).Run("Enter", "");
            Assert.Equal(3, runner.Level.LevelNumber);
            Assert.Empty(runner.Level.TPC.Tokens);
            Assert.Contains("Game over.", runner.Frame);
        }

        [Fact]
        public void NextElementReportsEndTagsAndEmptyElementsOnce() {
            new GameRunner();
            Directory.CreateDirectory("XML");
            File.WriteAllText("XML/order.xml", "<?xml version=\"1.0\"?><saveinfo><level number=\"3\"/><tokens><token type=\"Earth\"></token></tokens></saveinfo>");
            XMLEngine xmlEngine = new XMLEngine();
            Assert.False(xmlEngine.OpenFile(@".\XML\missing.xml"));
            Assert.True(xmlEngine.OpenFile(@".\XML\order.xml"));
            List<string> names = new List<string>();
            for (string name = xmlEngine.NextElement(); name != ""; name = xmlEngine.NextElement()) {
                names.Add(name);
                if (name == "level") Assert.Equal("3", xmlEngine.GetAttribute("number"));
            }
            // The empty level element appears once, while each element with an end tag appears
            // twice, at its start and its end.
            Assert.Equal(new[] { "saveinfo", "level", "tokens", "token", "token", "tokens", "saveinfo" }, names);
        }
    }
}
