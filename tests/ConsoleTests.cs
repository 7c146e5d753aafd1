/*
 * Checks the game's console. Each test starts a new game and presses Tab, then types commands
 * through the runner. It then checks either the frame text the headless framework prints or the
 * level's state. Areas covered: stepping through an XML file, commands that create monsters, and
 * toggles for sphere lines, the FPS text, a free camera and deathless play.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using static Dungeon_Dive.Tests.GameRunner;

namespace Dungeon_Dive.Tests {
    public class ConsoleTests {

        [Fact]
        public void XmlCommandsStepThroughAFile() {
            GameRunner runner = new GameRunner();
            // The file name is upper case because typed letters come out upper case, as the echoed
            // LOADXML TEST.XML shows.
            File.WriteAllText("TEST.XML", "<saveinfo><level number=\"3\">deep</level>tail</saveinfo>");
            runner.Run(Lines(NewGame, "Tab", "",
                Type("loadxml test.xml"), Type("nextelem"), Type("nextelem"), Type("getcontent"), Type("getvalue"),
                Type("loadxml none.xml"),
                Do(() => {
                    // Keeps the white text drawn at x 10, which holds the console lines, and cuts
                    // out the quoted part. For example, from text "NEXTELEM" (10,y) White,
                    // Substring starts after the six characters text and the opening quote and
                    // stops before the closing quote and bracket, leaving NEXTELEM.
                    string[] lines = runner.Frame.Split('\n').Where(line => line.EndsWith(") White") && line.Contains(" (10,")).ToArray();
                    Assert.Equal(new[] {
                        "LOADXML TEST.XML", "Loading file TEST.XML... Success!", "NEXTELEM", "saveinfo", "NEXTELEM", "level",
                        "GETCONTENT", "deep", "GETVALUE", "tail", "LOADXML NONE.XML", "Loading file NONE.XML... Failed!", ""
                    }, lines.Select(line => line.Substring(6, line.LastIndexOf("\" (") - 6)));
                })));
        }

        [Fact]
        public void CreateCommandsAddWalkingMonstersOnFloorNearTheHero() {
            GameRunner runner = new GameRunner();
            runner.Run(Lines(NewGame, "Tab", "", Type("creategolem"), Type("createwater"), Type("createfire"),
                Do(() => {
                    Monster[] monsters = runner.Level.Entities.Cast<Monster>().ToArray();
                    // Scales follow creation order: golem 0.5, water 8, fire 1.
                    Assert.Equal(new[] { 0.5f, 8f, 1f }, monsters.Select(m => m.Scale));
                    foreach (Monster monster in monsters) {
                        Assert.Equal("walk", monster.CurrentAnim);
                        // Tiles are 200 units wide, so a position's tile is its X and Z divided by
                        // 200. Each monster must stand on floor and within 1500 units of the hero.
                        Assert.Equal(TileTypes.Floor, runner.Level.Tiles[(int)monster.Position.X / 200, (int)monster.Position.Z / 200].Type);
                        Assert.InRange(Vector3.Distance(monster.Position, runner.Level.TPC.Position), 0, 1500);
                    }
                })));
        }

        [Fact]
        public void ToggleCommandsAndTyping() {
            GameRunner runner = new GameRunner();
            runner.Run(Lines(NewGame, "Tab", "",
                // An unknown word stays and does nothing; Backspace takes off the last character.
                Type("hello"), "B", "", "C", "", "Back", "", "Enter", "",
                Do(() => {
                    // HELLO stays on its own line as an unknown word. After that, B, C and Back
                    // leave just B, which Enter keeps as another line.
                    Assert.Contains("text \"HELLO\" (10,", runner.Frame);
                    Assert.Contains("text \"B\" (10,", runner.Frame);
                }),
                Type("renderbspheres"),
                Do(() => Assert.Contains("lines 192", runner.Frame)),
                Type("renderbspheres"),
                Do(() => Assert.Contains("lines 0", runner.Frame)),
                Type("fps"),
                Do(() => Assert.Contains("text \"FPS:", runner.Frame)),
                Type("fps"),
                Do(() => Assert.DoesNotContain("text \"FPS:", runner.Frame)),

                // The camera stops following the hero and moves with the arrow keys; the mouse does not turn him.
                Type("freecamera"), "10 Up MouseX=40",
                Do(() => {
                    Assert.Equal(0, runner.Level.TPC.Rotation);
                    // The expected z works out to 3400, compared to one decimal place. The hero's
                    // rotation stays 0 even though MouseX was 40 for those frames.
                    Assert.Equal(4400 - 1200 + 200, runner.Level.Camera.Position.Z, 1);
                }),
                Type("freecamera"), "MouseX=40",
                Do(() => Assert.True(runner.Level.TPC.Rotation < 0)),

                // Deathless keeps the game going with no tokens; typing it moved nobody.
                Type("deathless"),
                Do(() => {
                    // The hero is still at his start, so typing the commands walked nobody. The
                    // loop then hits him with element-free hits until HandleHit reports true,
                    // after which only deathless should keep the next frame on Lvl 0.
                    Assert.Equal(new Vector3(4600, 0, 4400), runner.Level.TPC.Position);
                    while (!runner.Level.TPC.HandleHit(-1)) ;
                }),
                "",
                Do(() => Assert.Contains("text \"Lvl 0\"", runner.Frame)),
                Type("deathless"),
                Do(() => Assert.Contains("Game over.", runner.Frame))));
        }
    }
}
