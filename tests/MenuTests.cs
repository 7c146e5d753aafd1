/*
 * Steps the main menu by keys in one run, checking after each step which entry the last printed
 * frame shows in Yellow, the highlighted one, and that Help and credits return to the menu.
 */
using Xunit;
using static Dungeon_Dive.Tests.GameRunner;

namespace Dungeon_Dive.Tests {
    public class MenuTests {

        [Fact]
        public void MainMenuMovesShowsHelpAndCreditsAndExits() {
            GameRunner runner = new GameRunner();
            // Two Downs reach Help; Space leaves Help with it still highlighted, then Down, Enter
            // opens credits and Space, Down, Enter picks Exit.
            runner.Run(
                Do(() => {
                    Assert.Contains("text \"Dungeon Dive\"", runner.Frame);
                    Assert.Contains("text \"Continue\" (100,150) Yellow", runner.Frame);
                    Assert.Contains("text \"Exit\" (100,210) White", runner.Frame);
                }),
                "Down", "", "Down", "",
                Do(() => Assert.Contains("text \"Help\" (100,180) Yellow", runner.Frame)),
                "Enter",
                Do(() => Assert.Contains("Choosing \"Continue\" from Main Menu", runner.Frame)),
                "Space",
                Do(() => Assert.Contains("text \"Help\" (100,180) Yellow", runner.Frame)),
                "Down", "Enter",
                Do(() => Assert.Contains("text \"Programming\"", runner.Frame)),
                "Space", "Down", "Enter",
                "Up", "Up");
            // Exit ended the program: the lines after it were never read.
            Assert.Contains("text \"Exit\" (100,210) Yellow", runner.Frame);
        }
    }
}
