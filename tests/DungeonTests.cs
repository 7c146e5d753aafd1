/*
 * Tests the dungeon game both end to end and in parts. Some tests feed input lines through the
 * runner and read the hero, the level and the printed frame: text, texture cells, sounds and
 * music. Others call the hero's token rules, the level's wall and portal handling, level
 * generation and the bounding-box helper directly. Files written under XML set up saved games and
 * progress between runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Dungeon_Dive.Tests.GameRunner;

namespace Dungeon_Dive.Tests {
    public class DungeonTests {

        /// <summary>
        /// Counts texture items drawn from a 50 by 50 cell at y 200 of their sheet, one per held
        /// token. The cell drawn at (728,445) beside the Attack type text is left out. A new game
        /// counts 4.
        /// </summary>
        static int TokenIcons(string frame) {
            return frame.Split('\n').Count(line => line.Contains("[") && line.Contains(",200,50,50]") && !line.Contains("(728,445)"));
        }

        [Fact]
        public void NewGameWalksAndTurnsAndPortalLeadsToLevelOne() {
            GameRunner runner = new GameRunner();
            runner.Run(Lines(NewGame,
                Do(() => {
                    Assert.Contains("text \"Lvl 0\"", runner.Frame);
                    // A new hero holds four tokens, so four icons show.
                    Assert.Equal(4, TokenIcons(runner.Frame));
                    Assert.Contains("music: Beduiinipop Playing", runner.Frame);
                    Assert.Empty(runner.Level.Entities);
                }),
                "MouseX=40",
                Do(() => Assert.True(runner.Level.TPC.Rotation < 0)),
                "MouseX=-40",
                Do(() => Assert.Equal(0, runner.Level.TPC.Rotation, 3)),
                "8 W",
                Do(() => {
                    Assert.Contains("sounds: step", runner.Frame);
                    // Eight frames of W moved the hero from z 4400 to 4560, 20 units a frame, and
                    // the step sound played.
                    Assert.Equal(new Vector3(4600, 0, 4560), runner.Level.TPC.Position);
                }),
                "40 W",
                Do(() => {
                    // Forty more frames of W reach the level's portal: the frame names portal, the
                    // label reads Lvl 1 and level 1 has entities.
                    Assert.Contains("portal", runner.Frame);
                    Assert.Contains("text \"Lvl 1\"", runner.Frame);
                    Assert.NotEmpty(runner.Level.Entities);
                })));
        }

        [Fact]
        public void WallsStopTheHero() {
            GameRunner runner = new GameRunner();
            // A hundred frames of S walk the hero back from z 4400 toward the wall of the starting
            // room.
            runner.Run(Lines(NewGame, "100 S",
                // The wall row of the starting room is at tile 19, its box ends at z = 3900.
                Do(() => Assert.InRange(runner.Level.TPC.Position.Z, 3900, 4000))));
        }

        [Fact]
        public void BoundingBoxReadsEachMeshPartFromItsPlaceInTheBuffers() {
            // The second part's indices 1..3 count from its base vertex 510, past the 512 slots.
            Vector3[] vertices = new Vector3[514];
            vertices[1] = new Vector3(1, 1, 1);
            vertices[512] = new Vector3(3, 3, 3);
            vertices[513] = new Vector3(9, 9, 9);
            // Part one reads indices 0, 1, 2, so vertices 0 to 2. Part two starts at index 3 and
            // reads 1, 2, 3, which with base vertex 510 are vertices 511, 512 and 513. The box
            // therefore runs from zero to (9,9,9); ignoring the base vertex would stop it at
            // (1,1,1).
            ModelMesh mesh = new ModelMesh {
                ParentBone = new ModelBone { Transform = Matrix.Identity },
                MeshParts = new List<ModelMeshPart> {
                    new ModelMeshPart { NumVertices = 3, PrimitiveCount = 1, VertexStride = 12 },
                    new ModelMeshPart { NumVertices = 4, PrimitiveCount = 1, StartIndex = 3, BaseVertex = 510, VertexStride = 12 }
                },
                IndexBuffer = new IndexBuffer { Indices = new ushort[] { 0, 1, 2, 1, 2, 3 } },
                VertexBuffer = new VertexBuffer { Vertices = vertices }
            };
            BoundingBox box;
            BorrowedTools.CalculateBoundingBox(mesh, out box);
            Assert.Equal(new BoundingBox(Vector3.Zero, new Vector3(9, 9, 9)), box);
        }

        [Fact]
        public void HitMonsterDiesAndLeavesATokenThatTheHeroPicksUp() {
            GameRunner runner = new GameRunner();
            Monster monster = null;
            List<Elements> tokens = null;
            runner.Run(Lines(NewGame,
                Do(() => {
                    // The wisp stands 140 units ahead of the hero at z 4400. Forty frames of Click
                    // and then a release swing the sword at it.
                    monster = new Monster(runner.Game, runner.Level, "wisp", 1);
                    monster.Position = new Vector3(4600, 2, 4540);
                    runner.Level.Born.Add(monster);
                }),
                "40 Click", "",
                Do(() => {
                    Assert.Contains("swordhit", runner.Frame);
                    Assert.DoesNotContain(monster, runner.Level.Entities);
                    // The dead wisp leaves one ElementToken and nothing else in the level.
                    Assert.IsType<ElementToken>(runner.Level.Entities.Single());
                    tokens = new List<Elements>(runner.Level.TPC.Tokens);
                }),
                // Two movement keys held in the frame of the pickup give the token once.
                "2 W", "3 W A",
                Do(() => {
                    Assert.Contains("powerup", runner.Frame);
                    Assert.Empty(runner.Level.Entities);
                    // The picked-up token is the wisp's element and goes in front of the earlier
                    // tokens, newest first.
                    Assert.Equal(new[] { monster.GetElement() }.Concat(tokens), runner.Level.TPC.Tokens);
                    Assert.Equal(runner.Level.TPC.Tokens.Count, TokenIcons(runner.Frame));
                    // Two Air tokens on top make the next frame show the attack type label and its
                    // icon cell at (728,445).
                    runner.Level.TPC.AddToken(Elements.Air);
                    runner.Level.TPC.AddToken(Elements.Air);
                }),
                "",
                Do(() => {
                    Assert.Contains("text \"Attack type:\"", runner.Frame);
                    Assert.Contains("[175,200,50,50] (728,445)", runner.Frame);
                })));
        }

        [Fact]
        public void MonsterComesAndHitsUntilGameOverThenSpaceGoesToMenu() {
            GameRunner runner = new GameRunner();
            runner.Run(Lines(NewGame,
                Do(() => {
                    Monster monster = new Monster(runner.Game, runner.Level, "golem1", 3);
                    monster.Position = new Vector3(4600, 120, 4700);
                    // The golem starts 300 units ahead of the hero, at half scale and speed 2, so
                    // it walks up to him and keeps hitting.
                    monster.Scale = 0.5f;
                    monster.Speed = 2;
                    runner.Level.Born.Add(monster);
                }),
                "100",
                Do(() => Assert.Equal(2, runner.Level.TPC.Tokens.Count)),
                "60",
                Do(() => Assert.Contains("Game over.", runner.Frame)),
                "Space",
                Do(() => Assert.Contains("text \"Dungeon Dive\"", runner.Frame))));
        }

        /// <summary>
        /// Continues a saved game on the given level and walks the hero into its portal.
        /// </summary>
        static GameRunner ThroughPortalOfLevel(int level) {
            // Writes a save on the given level with one Earth token; a runner made with true then
            // presses Enter.
            Directory.CreateDirectory("XML");
            File.WriteAllText("XML/autosave.xml", "<saveinfo><level number=\"" + level + "\"/><tokens><token type=\"Earth\"/></tokens></saveinfo>");
            GameRunner runner = new GameRunner(true);
            runner.Run("Enter", "",
                Do(() => {
                    runner.Level.Entities.Clear();
                    // The hero starts 200 units short of the portal in z, facing rotation 0. Ten
                    // frames of W at 20 units a frame carry him onto it.
                    runner.Level.TPC.Position = runner.Level.PortalPos - new Vector3(0, 0, 200);
                    runner.Level.TPC.Rotation = 0;
                }),
                "10 W");
            return runner;
        }

        [Fact]
        public void MilestonePortalWritesProgressAndShowsOnTheStartingLevel() {
            new GameRunner();
            GameRunner runner = ThroughPortalOfLevel(5);
            Assert.Contains("text \"Lvl 6\"", runner.Frame);
            // Level 5's portal leads to level 6 and records 6 in progress.xml.
            Assert.Contains("<level value=\"6\" />", File.ReadAllText("XML/progress.xml"));

            runner = new GameRunner(true);
            // With that progress, a new game has an Earth portal at tile (26,22), and walking into
            // it with A leads straight to level 6.
            runner.Run(Lines(NewGame,
                Do(() => Assert.Equal(TileTypes.Earthportal, runner.Level.Tiles[26, 22].Type)),
                "50 A",
                Do(() => Assert.Contains("text \"Lvl 6\"", runner.Frame))));
        }

        [Fact]
        public void PortalOfLevel25ShowsTheWinScreen() {
            new GameRunner();
            // Level 25's portal ends the game with the win screen.
            Assert.Contains("You win!", ThroughPortalOfLevel(25).Frame);
        }

        [Fact]
        public void TokensAreNewestFirstAtMostFiveAndHitsTakeOneOrTwo() {
            GameRunner runner = new GameRunner().Run();
            PlayerCharacter hero = new PlayerCharacter(runner.Game, "hero");
            // A new hero holds Fire, Air, Water and Earth, newest first.
            Assert.Equal(new[] { Elements.Fire, Elements.Air, Elements.Water, Elements.Earth }, hero.Tokens);
            hero.Tokens.Clear();
            Assert.Equal(-1, hero.AttackType);

            // Each new token goes to the front, and the list keeps at most five. Two Water give
            // Water, Water, Fire, Air, Water and drop Earth from the end. The attack type is the
            // front token's element.
            hero.AddToken(Elements.Water);
            hero.AddToken(Elements.Water);
            Assert.Equal(new[] { Elements.Water, Elements.Water, Elements.Fire, Elements.Air, Elements.Water }, hero.Tokens);
            Assert.Equal((int)Elements.Water, hero.AttackType);

            // A Fire hit while Water leads takes the two front tokens, and an element-free hit of
            // -1 takes one; both report false. The Air hit on the last two tokens reports true.
            Assert.False(hero.HandleHit((int)Elements.Fire));
            Assert.Equal(new[] { Elements.Fire, Elements.Air, Elements.Water }, hero.Tokens);
            Assert.False(hero.HandleHit(-1));
            Assert.Equal(2, hero.Tokens.Count);
            Assert.True(hero.HandleHit((int)Elements.Air));
            Assert.True(hero.HandleHit(-1));

            Assert.False(new ElementToken(runner.Game, Elements.Fire).HandleHit((int)Elements.Fire));
        }

        [Fact]
        public void WallsBlockAndPortalsChangeTheLevelOnceAndSaveProgress() {
            GameRunner runner = new GameRunner().Run();
            Level level = runner.Level;
            // Puts the hero at (200,0,200), which is tile [1,1] at 200 units a tile. The grid is a
            // fresh 50 by 50 one holding only that tile.
            void Tile(TileTypes type) {
                level.TPC.Position = new Vector3(200, 0, 200);
                level.Tiles = new TriDTile[50, 50];
                level.Tiles[1, 1] = new TriDTile(runner.Game, new Vector3(200, 0, 200), type);
            }

            Tile(TileTypes.Wall);
            Assert.True(level.WallCollision(level.TPC));

            // On the starting level an elemental portal leads to the first level of its block.
            Tile(TileTypes.Airportal);
            Assert.False(level.WallCollision(level.TPC));
            Assert.Equal(16, level.LevelNumber);
            // Right after a level change, a portal does nothing until Level.Update runs.
            Tile(TileTypes.Portal);
            level.WallCollision(level.TPC);
            Assert.Equal(16, level.LevelNumber);
            level.Update(new GameTime());

            Tile(TileTypes.Portal);
            // Two calls on the same portal still move just one level, 16 to 17, and write no
            // progress.xml.
            level.WallCollision(level.TPC);
            level.WallCollision(level.TPC);
            Assert.Equal(17, level.LevelNumber);
            Assert.False(File.Exists("XML/progress.xml"));
            level.Update(new GameTime());

            // Deeper, an elemental portal goes one level down and saves the progress where it is new.
            Tile(TileTypes.Earthportal);
            level.WallCollision(level.TPC);
            Assert.Equal(18, level.LevelNumber);
            // A new hero reads progress 18 back from the file.
            Assert.Equal(18, new PlayerCharacter(runner.Game, "hero").Progress);
            level = new Level(runner.Game);
            level.LevelNumber = 3;
            Tile(TileTypes.Waterportal);
            // From level 3 the portal goes to 4, and the saved progress stays 18 because 4 is
            // lower.
            level.WallCollision(level.TPC);
            Assert.Equal(4, level.LevelNumber);
            Assert.Equal(18, new PlayerCharacter(runner.Game, "hero").Progress);
        }

        [Fact]
        public void GeneratedMapsAreClosedInAndTheirPortalIsReachable() {
            GameRunner runner = new GameRunner().Run();
            Level level = runner.Level;
            // Levels 0 and 1 end in a plain portal, level 5 in an Earth portal and level 20 in a
            // Fire portal. Only levels above 0 have entities.
            foreach ((int number, TileTypes portal) in new[] { (0, TileTypes.Portal), (1, TileTypes.Portal), (5, TileTypes.Earthportal), (20, TileTypes.Fireportal) }) {
                level.LevelNumber = number;
                level.GenerateLevel();
                TriDTile[,] tiles = level.Tiles;
                Assert.Equal(portal, tiles[(int)level.PortalPos.X / 200, (int)level.PortalPos.Z / 200].Type);
                Assert.Equal(number > 0, level.Entities.Count > 0);

                // Every tile that is not a wall has a tile all round it, so the map is closed in.
                for (int x = 0; x < 50; x++)
                    for (int z = 0; z < 50; z++)
                        if (tiles[x, z] != null && tiles[x, z].Type != TileTypes.Wall)
                            for (int dx = -1; dx <= 1; dx++)
                                for (int dz = -1; dz <= 1; dz++)
                                    Assert.NotNull(tiles[x + dx, z + dz]);

                // The portal can be reached over floor from the hero.
                HashSet<(int, int)> reached = new HashSet<(int, int)>();
                Queue<(int, int)> open = new Queue<(int, int)>();
                // Breadth-first search from the hero's tile. Walls and empty cells stop it, and
                // each tile is taken once. Only floor tiles spread to their four neighbours, so
                // the portal is reached but not walked through.
                open.Enqueue(((int)level.TPC.TilePosition.X, (int)level.TPC.TilePosition.Z));
                while (open.Count > 0) {
                    (int x, int z) = open.Dequeue();
                    if (tiles[x, z] == null || tiles[x, z].Type == TileTypes.Wall || !reached.Add((x, z))) continue;
                    if (tiles[x, z].Type == TileTypes.Floor)
                        foreach ((int dx, int dz) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }) open.Enqueue((x + dx, z + dz));
                }
                Assert.Contains(((int)level.PortalPos.X / 200, (int)level.PortalPos.Z / 200), reached);
            }

            // Progress past every milestone puts all four elemental portals on the starting level.
            Directory.CreateDirectory("XML");
            // Progress 21 is past every milestone, so a freshly built Level shows all four
            // elemental portals.
            File.WriteAllText("XML/progress.xml", "<progress><level value=\"21\"/></progress>");
            level = new Level(runner.Game);
            List<TileTypes> types = level.Tiles.Cast<TriDTile>().Where(t => t != null).Select(t => t.Type).ToList();
            Assert.Contains(TileTypes.Earthportal, types);
            Assert.Contains(TileTypes.Waterportal, types);
            Assert.Contains(TileTypes.Airportal, types);
            Assert.Contains(TileTypes.Fireportal, types);
        }
    }
}
