/*
 * Runs one dungeon level as a drawable game component. It owns the tile grid, the player
 * character, the other entities and a chase camera, and each frame it reads mouse and keyboard
 * input, moves the player with wall and entity collision, updates everything and draws it. Tile
 * maps come from Python scripts that receive this instance as the variable "level", so
 * GenerateLevel rebuilds a map by resetting Tiles and running a script. Kills and spawns found
 * while looping over Entities are queued in dead and Born and applied in Update, because a List
 * cannot change during a foreach. Touching a portal in WallCollision raises changeLevel, which
 * Update consumes to build the next map or end the game; running out of tokens ends it as a loss
 * unless Deathless is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IronPython.Modules;

namespace Dungeon_Dive
{
    public class Level : DrawableGameComponent
    {
        #region Fields
        private Game1 parentGame;
        /// <summary>
        /// Entities killed or picked up this frame. They stay in Entities until the flush in
        /// Update, and CharacterCollision checks this list so a queued token is not collected
        /// twice.
        /// </summary>
        private List<GameEntity> dead;
        /// <summary>
        /// Filled in LoadContent with the keys playerWalk, powerup, swordhit and portal. Input and
        /// collision code index it directly, so LoadContent must run before the first Update.
        /// </summary>
        private Dictionary<string, SoundEffect> soundEffects;
        /// <summary>
        /// Last frame's mouse and keyboard states. HandleInput compares them with the current ones
        /// to act on button and key releases rather than on held buttons.
        /// </summary>
        private MouseState oldMouseState;
        private KeyboardState oldKeyboardState;
        private Random random;
        private PythonEngine pyEngine;
        private XMLEngine xmlEngine;
        private HealthBar healthbar;
        private Log log;
        private Console console;

        private SpriteBatch sb;
        private SpriteFont font;
        /// <summary>
        /// Makes sure only one step sound plays per qualifying animation frame. It is set when the
        /// sound plays and cleared on an odd frame.
        /// </summary>
        private bool stepSoundPlayed;

        /// <summary>
        /// Written directly by WallCollision and read by GenerateLevel. The value 0 runs the
        /// starting generator and makes the elemental portals pick a start level.
        /// </summary>
        private int levelNumber;

        private Vector3 target;

        /// <summary>
        /// An attack needs elapsedTime to exceed this 500 ms, which allows at most about two swings
        /// per second.
        /// </summary>
        private TimeSpan attackDelay;
        private TimeSpan elapsedTime;
        /// <summary>
        /// Set by WallCollision when the player touches a portal and consumed in Update. The guard
        /// on it stops one touch from advancing the level more than once before the map is rebuilt.
        /// </summary>
        private bool changeLevel;
        #endregion

        #region Properties
        public Camera Camera { get; set; }
        public TriDTile[,] Tiles { get; set; }
        public PlayerCharacter TPC { get; set; }
        public List<GameEntity> Entities { get; set; }
        /// <summary>
        /// Public so other code can queue spawns. Entries are moved into Entities at the next
        /// Update, which avoids changing Entities while it is being iterated.
        /// </summary>
        public List<GameEntity> Born { get; set; }
        public int LevelNumber
        {
            get { return levelNumber; }
            set
            {
                // Negative values clamp to 0. The class's own code writes the levelNumber field
                // directly, so this clamp only applies to outside callers.
                if (value >= 0) levelNumber = value;
                else levelNumber = 0;
            }
        }
        public Vector3 PortalPos { get; set; }
        public bool RenderBoundingSpheres { get; set; }
        /// <summary>
        /// When true, the zero-token loss check in Update is skipped.
        /// </summary>
        public bool Deathless { get; set; }
        #endregion

        public Level(Game1 game) :base(game)
        {
            parentGame = game;

            // Get python engine
            pyEngine = (PythonEngine)parentGame.Services.GetService(typeof(PythonEngine));
            // The level object must be exposed before the scripts run, because the generators get
            // at this instance only through this variable.
            pyEngine.SetVariable("level", this);
            pyEngine.AddScriptFromFile("Level generator", @".\scripts\levelgen.py");
            pyEngine.AddScriptFromFile("Starting level generator", @".\scripts\startlevelgen.py");

            // for making xml files
            xmlEngine = (XMLEngine)parentGame.Services.GetService(typeof(XMLEngine));

            // Load up the player character
            TPC = new PlayerCharacter(parentGame, "hero");
            TPC.Play();

            // Load up fonts for debug information
            font = parentGame.Content.Load<SpriteFont>(@"Fonts\Debugfont");

            log = (Log)game.Services.GetService(typeof(Log));

            healthbar = new HealthBar(parentGame);

            Entities = new List<GameEntity>();
            dead = new List<GameEntity>();
            Born = new List<GameEntity>();

            // The attack timer starts at zero, so the first swing is possible only after 500 ms of
            // game time.
            attackDelay = TimeSpan.FromMilliseconds(500);
            elapsedTime = TimeSpan.Zero;

            console = (Console)game.Services.GetService(typeof(Console));
            console.Level = this;
            console.Visible = false;
            console.Enabled = false;

            // Camera.Target is refreshed from this every Update while the camera follows the
            // player.
            target = TPC.Position;

            RenderBoundingSpheres = false;
            Deathless = false;

            // The first map is built here, before Initialize assigns Camera and random, so the
            // scripts run while both are still null.
            GenerateLevel();
        }

        /// <summary>
        /// Called by DrawableGameComponent after being added to Game.Components
        /// </summary>
        public override void Initialize()
        {
            log.Write("Level.Init()");

            // This start position is overwritten in the first Update unless the camera is in free
            // mode.
            Camera = new Camera(parentGame, new Vector3(2000, 2000, 2000), Vector3.Zero, Vector3.Up);
            random = (Random)parentGame.Services.GetService(typeof(Random));

            healthbar.Initialize();

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            target = TPC.Position;
            // The chase camera sits 1200 units behind the player's facing at a height of 800. With
            // Rotation 0 (sin 0, cos 1) and the player at (100, y, 500), the camera goes to (100,
            // 800, -700), looking at the player.
            if (!Camera.Free)
            {
                Vector3 tmpcampos = Camera.Position;
                tmpcampos.Y = 800;
                tmpcampos.X = TPC.Position.X - (float)(1200 * Math.Sin(TPC.Rotation));
                tmpcampos.Z = TPC.Position.Z - (float)(1200 * Math.Cos(TPC.Rotation));
                Camera.Position = tmpcampos;
                Camera.Target = target;
            }
            Camera.Update(gameTime);

            // Accumulated every frame and reset only when an attack fires, so it measures time
            // since the last swing.
            elapsedTime += gameTime.ElapsedGameTime;

            // Input runs before the dead and Born flush, so kills and token pickups from this
            // frame take effect in the same Update.
            HandleInput();

            TPC.Update(gameTime);

            // Cull dead monsters
            foreach(GameEntity ent in dead) Entities.Remove(ent);
            dead.Clear();
            // Add any new sprites
            foreach (GameEntity ent in Born) Entities.Add(ent);
            Born.Clear();

            // Entities removed above are not updated this frame, while newly born tokens are
            // updated straight away.
            foreach(GameEntity ent in Entities) ent.Update(gameTime);

            // The health bar shows the token list and the current attack type.
            healthbar.SetHealthbar(TPC.Tokens, TPC.AttackType);

            if (changeLevel)
            {
                soundEffects["portal"].Play();

                // A portal taken from level 25 sets levelNumber to 26, which ends the game as a
                // win instead of generating a map. For example, starting at 21, the fifth portal
                // reaches 26.
                if (levelNumber < 26)
                {
                    GenerateLevel();
                    changeLevel = false;
                }
                else
                {
                    parentGame.GameOverScreen.EndState = Result.Win;
                    parentGame.ActivateScreen(parentGame.GameOverScreen);
                }
            }

            // Tokens act as the player's life here: an empty token list ends the game as a loss.
            if (TPC.Tokens.Count == 0 && !Deathless)
            {
                parentGame.GameOverScreen.EndState = Result.Fail;
                parentGame.ActivateScreen(parentGame.GameOverScreen);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Determine which tiles from the map are within the frustum and draw them
            BoundingFrustum frustum = new BoundingFrustum(Camera.View * Camera.Projection);
            TriDTile tmp;
            // Every cell is scanned. Null cells are skipped, and only tiles whose bounding box
            // meets the view frustum are drawn.
            for (int p = Tiles.GetLowerBound(0); p <= Tiles.GetUpperBound(0); p++)
            {
                for (int q = Tiles.GetLowerBound(1); q <= Tiles.GetUpperBound(1); q++)
                {
                    tmp = Tiles[p, q];
                    if (tmp != null)
                        if(frustum.Intersects(tmp.BoundingBox))
                            DrawModel(tmp.Model, tmp.World);
                }
            }

            // Draw the player character to the BasicEffect
            DrawModel(TPC.Model, TPC.World);
            // Debug view draws the body sphere and the attack volume for the player and for each
            // entity.
            if (RenderBoundingSpheres)
            {
                BoundingSphereRenderer.Render(TPC.BoundingSphere, parentGame.GraphicsDevice, Camera.View, Camera.Projection, Color.Red, Color.Green, Color.Blue);
                BoundingSphereRenderer.Render(TPC.GetAttackVolume(), parentGame.GraphicsDevice, Camera.View, Camera.Projection, Color.Red, Color.Green, Color.Blue);
            }

            foreach(GameEntity ent in Entities)
            {
                DrawModel(ent.Model, ent.World);
                if (RenderBoundingSpheres)
                {
                    BoundingSphereRenderer.Render(ent.BoundingSphere, parentGame.GraphicsDevice, Camera.View, Camera.Projection, Color.Red, Color.Green, Color.Blue);
                    BoundingSphereRenderer.Render(ent.GetAttackVolume(), parentGame.GraphicsDevice, Camera.View, Camera.Projection, Color.Red, Color.Green, Color.Blue);
                }
            }

            // SaveStateMode.SaveState restores the device render states after the sprite batch, so
            // the level label does not disturb the 3D drawing that follows.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            // The level label is placed 70 pixels in from the right edge of the window and 20 from
            // the top.
            sb.DrawString(font, "Lvl " + levelNumber, new Vector2(Game.Window.ClientBounds.Width - 70, 20), Color.White);
            sb.End();

            // Draw the healthbar above all
            healthbar.Draw(gameTime);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a model
        /// </summary>
        /// <param name="model">the model</param>
        /// <param name="world">the pos/rot vector matrix</param>
        private void DrawModel(Model model, Matrix world)
        {
            var contentManager = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            // Alpha blending is switched on for each model and off again at the end of DrawModel,
            // so transparency applies only while a model is drawn.
            contentManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            contentManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            contentManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            // This local array holds all of the bone transforms for the model.
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];

            // Navigate through meshes within models
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            // Load up the props and stuff of the model
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a mesh using any other effect
                // type throws InvalidCastException here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    // The mesh's bone transform is applied first and the entity's world matrix
                    // after it, which places each mesh part in the model before the model is
                    // placed in the level.
                    effect.World = modelTransforms[mesh.ParentBone.Index] * world;
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                }
                mesh.Draw();
            }
            contentManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
        
        /// <summary>
        /// Handles the input from the player
        /// </summary>
        private void HandleInput()
        {
            // Preparing for a state of the keyboard
            KeyboardState keyboardState = Keyboard.GetState();
            MouseState mouseState = Mouse.GetState();

            // used for movement later
            Vector3 tmp;
            float rot;

            // Mouse offset from the window centre. Because the cursor is re-centred every frame,
            // this is the mouse movement since the last frame.
            Point tmpPoint = new Point(mouseState.X - (Game.Window.ClientBounds.Width / 2), mouseState.Y - (Game.Window.ClientBounds.Height / 2));

            if (!Camera.Free)
            {
                // Offsets from -1 to 1 are a dead zone. From 2 to 15 pixels the player turns by
                // π/90 (2 degrees), and beyond 15 by 4π/90 (8 degrees). Moving right lowers
                // Rotation and moving left raises it.
                if (tmpPoint.X > 15) TPC.Rotation -= (float)Math.PI / 1440 * 64;
                else if (tmpPoint.X > 1) TPC.Rotation -= (float)Math.PI / 1440 * 16;
                else if (tmpPoint.X < -1 && tmpPoint.X >= -15) TPC.Rotation += (float)Math.PI / 1440 * 16;
                else if (tmpPoint.X < -15) TPC.Rotation += (float)Math.PI / 1440 * 64;
            }
            // The cursor is re-centred even in free-camera mode, so the mouse always reports
            // relative motion.
            Mouse.SetPosition(Game.Window.ClientBounds.Width / 2, Game.Window.ClientBounds.Height / 2);

            // A swing fires on release of the left button, and only once more than 500 ms have
            // passed since the last swing.
            if (oldMouseState.LeftButton == ButtonState.Pressed && mouseState.LeftButton == ButtonState.Released
                && elapsedTime > attackDelay)
            {
                if (TPC.CurrentAnim != "attack") TPC.PlayOnce("attack"); 
                // Each entity whose body sphere overlaps the attack volume plays a hit sound and
                // takes the hit. Killed ones are queued in dead rather than removed here, because
                // Entities is being iterated.
                foreach(GameEntity ent in Entities)
                {
                    if(TPC.GetAttackVolume().Intersects(ent.BoundingSphere))
                    {
                        soundEffects["swordhit"].Play();
                        if(ent.HandleHit(TPC.AttackType))
                        {
                            dead.Add(ent);
                            // The exact type is compared, so only plain Monster instances drop a
                            // token, not subclasses. The token takes the monster's element and
                            // appears at the monster's X and Z at height 100.
                            if (ent.GetType() == typeof(Monster))
                            {
                                Monster tmpmon = (Monster)ent;
                                ElementToken tmptok = new ElementToken(parentGame, tmpmon.GetElement());
                                tmptok.Position = new Vector3(tmpmon.Position.X, 100, tmpmon.Position.Z);
                                Born.Add(tmptok);
                            }
                        }
                    }
                }
                // The timer resets whether or not anything was hit, so even a miss starts the 500
                // ms cooldown.
                elapsedTime = TimeSpan.Zero;
            }

            // Movement keys are ignored while the console is open, but Tab and the mouse still
            // work.
            if (!console.Enabled)
            {
                // Check for pressed keys and move character
                if (keyboardState.IsKeyDown(Keys.W))

                {

                    // Play sounds as necessary
                    if (TPC.CurrentFrame % 4 == 0 && !stepSoundPlayed)
                    {
                        // With animation frames 0, 1, 2, 3, 4 the sound plays on 0, is re-armed on
                        // 1, nothing happens on 2, it is re-armed on 3, and it plays again on 4.
                        soundEffects["playerWalk"].Play();
                        stepSoundPlayed = true;
                    }
                    else if (TPC.CurrentFrame % 2 != 0)
                        stepSoundPlayed = false;

                    if (TPC.CurrentAnim != "walk") TPC.CurrentAnim = "walk";
                    if (TPC.Stopped) TPC.Play();

                    rot = TPC.Rotation;
                    tmp = TPC.Position;
                    // Determine where player is facing and move accordingly
                    tmp.X += (float)(20 * Math.Sin(rot));
                    // Forward moves 20 units along the facing. With Rotation 0 that is +20 on Z,
                    // and each held key calls AttemptMove separately, so key presses combine.
                    tmp.Z += (float)(20 * Math.Cos(rot));

                    AttemptMove(tmp.X, tmp.Z);
                }

                if (keyboardState.IsKeyDown(Keys.S))
                {
                    if (TPC.CurrentAnim != "walk") TPC.CurrentAnim = "walk";
                    if (TPC.Stopped) TPC.Play();
                    rot = TPC.Rotation;
                    tmp = TPC.Position;
                    // Backward moves at half the forward speed, 10 units against the facing.
                    tmp.X -= (float)(10 * Math.Sin(rot));
                    tmp.Z -= (float)(10 * Math.Cos(rot));
                    AttemptMove(tmp.X, tmp.Z);
                }

                if (keyboardState.IsKeyDown(Keys.A))
                {
                    if (TPC.CurrentAnim != "walk") TPC.CurrentAnim = "walk";
                    if (TPC.Stopped) TPC.Play();
                    rot = TPC.Rotation;
                    tmp = TPC.Position;

                    // Because sin(r - π/2) = -cos r and cos(r - π/2) = sin r, A moves by (10·cos
                    // r, -10·sin r). With Rotation 0 that is +10 on X, perpendicular to the
                    // facing.
                    tmp.X -= (float)(10 * Math.Sin(rot - (float)(Math.PI / 2)));
                    tmp.Z -= (float)(10 * Math.Cos(rot - (float)(Math.PI / 2)));
                    AttemptMove(tmp.X, tmp.Z);
                }

                if (keyboardState.IsKeyDown(Keys.D))
                {
                    if (TPC.CurrentAnim != "walk") TPC.CurrentAnim = "walk";
                    if (TPC.Stopped) TPC.Play();
                    rot = TPC.Rotation;
                    tmp = TPC.Position;

                    // D moves by (-10·cos r, 10·sin r), the exact opposite of A.
                    tmp.X -= (float)(10 * Math.Sin(rot + (float)(Math.PI / 2)));
                    tmp.Z -= (float)(10 * Math.Cos(rot + (float)(Math.PI / 2)));
                    AttemptMove(tmp.X, tmp.Z);
                }
            }
                // Allows you to bring up the debug console by pressing tab
            if (oldKeyboardState.IsKeyDown(Keys.Tab) && keyboardState.IsKeyUp(Keys.Tab))
            {
                // Both flags flip together and start false, so the console is shown exactly when
                // it takes input.
                console.Enabled = !console.Enabled;
                console.Visible = !console.Visible;
            }

            // Places player in idle state when they are not doing anything
            if (mouseState.LeftButton == ButtonState.Released)
                if (!(TPC.CurrentAnim == "attack") || TPC.Stopped)
                    if (keyboardState.IsKeyUp(Keys.W)
                            && keyboardState.IsKeyUp(Keys.S)
                            && keyboardState.IsKeyUp(Keys.A)
                            && keyboardState.IsKeyUp(Keys.D)
                            && TPC.CurrentAnim != "idle") TPC.CurrentAnim = "idle";

            // Saved last so the next frame can detect releases of Tab and the left button.
            oldKeyboardState = keyboardState;
            oldMouseState = mouseState;
        }

        /// <summary>
        /// Attempts to move player to desired position
        /// </summary>
        /// <param name="x">new x position</param>
        /// <param name="z">new z position</param>
        private void AttemptMove(float x, float z)
        {
            // original position of char
            Vector3 oldpos = TPC.Position;
            // new pos for x collision
            Vector3 tmpx = TPC.Position;
            // new pos for z collision
            Vector3 tmpz = TPC.Position;

            // tmpx changes only X and tmpz changes only Z. This splits the move into one step per
            // axis, which lets the player slide along a wall.
            tmpx.X = x;
            tmpz.Z = z;

            // The full diagonal position is tried first for entity collision. Token pickups happen
            // during this check even if the move is later reverted.
            TPC.Position = new Vector3(tmpx.X, tmpx.Y, tmpz.Z);
            bool entCollide = false;

            bool xCollide = false;
            bool zCollide = false;

            foreach(GameEntity ent in Entities)
            {
                if (CharacterCollision(TPC, ent))
                {
                    entCollide = true;
                    break;
                }
            }

            // Any blocking entity cancels the whole move. No sliding is attempted around
            // characters.
            if (entCollide)
            {
                TPC.Position = oldpos;
                return;
            }
            else
            {
                // Each axis is tested against the walls on its own. WallCollision can also trigger
                // portals during either test.
                TPC.Position = tmpx;
                xCollide = WallCollision(TPC);
                TPC.Position = tmpz;
                zCollide = WallCollision(TPC);

                // If moving along X hits a wall but Z is clear, the player keeps only the Z step
                // and slides along the wall. If both axes are blocked, the player stays at the old
                // position.
                if (!xCollide && !zCollide) TPC.Position = new Vector3(tmpx.X, tmpx.Y, tmpz.Z);
                else if (!xCollide) TPC.Position = tmpx;
                else if (!zCollide) TPC.Position = tmpz;
                else TPC.Position = oldpos;
            }
        }
        
        /// <summary>
        /// Checks if character collides with wall and handles portals touched by the player
        /// </summary>
        /// <returns>true if the character collides with a wall</returns>
        public bool WallCollision(GameEntity chara)
        {
            BoundingSphere charBS = chara.BoundingSphere;
            TriDTile tmp;

            // Scans every cell. Only the player triggers portals; other entities get wall checks
            // only.
            for (int p = Tiles.GetLowerBound(0); p <= Tiles.GetUpperBound(0); p++)
            {
                for (int q = Tiles.GetLowerBound(1); q <= Tiles.GetUpperBound(1); q++)
                {
                    tmp = Tiles[p, q];
                    if (tmp != null)
                    {
                        // Returns at the first wall hit, so portal tiles later in the scan are not
                        // checked during that call.
                        if (tmp.Type == TileTypes.Wall && charBS.Intersects(tmp.BoundingBox)) return true;
                        else if (chara == TPC)
                        {
                            switch (tmp.Type)
                            {
                                case TileTypes.Portal:
                                    // A plain portal advances the level by one. The changeLevel
                                    // check stops repeat increments while the player keeps
                                    // touching it before Update rebuilds the map.
                                    if (charBS.Intersects(tmp.BoundingBox) && !changeLevel)
                                    {
                                        levelNumber++;
                                        changeLevel = true;
                                    }
                                    break;
                                case TileTypes.Earthportal:
                                case TileTypes.Waterportal:
                                case TileTypes.Fireportal:
                                case TileTypes.Airportal:
                                    if(charBS.Intersects(tmp.BoundingBox))
                                    {
                                        // On a level above 0, an elemental portal behaves like a
                                        // plain one. It also records progress whenever the new
                                        // level exceeds TPC.Progress.
                                        if (levelNumber > 0)
                                        {
                                            if (!changeLevel)
                                            {
                                                levelNumber++;
                                                changeLevel = true;

                                                if(levelNumber > TPC.Progress)
                                                {
                                                    // Rewrites the progress file with a progress root
                                                    // holding one level element whose value attribute is
                                                    // the new level number.
                                                    xmlEngine.CreateFile(@".\XML\progress.xml");
                                                    xmlEngine.StartElement("progress");
                                                    xmlEngine.StartElement("level");
                                                    xmlEngine.AddAttribute("value", levelNumber.ToString());
                                                    xmlEngine.EndDocument();
                                                }
                                                
                                            }
                                        }
                                        else
                                        {
                                            // On level 0, the portal's element picks the start
                                            // level: earth 6, water 11, air 16, fire 21. There is
                                            // no changeLevel guard here, but repeats just set the
                                            // same value again.
                                            changeLevel = true;
                                            switch(tmp.Type)
                                            {
                                                case TileTypes.Earthportal:
                                                    levelNumber = 6;
                                                    break;
                                                case TileTypes.Waterportal:
                                                    levelNumber = 11;
                                                    break;
                                                case TileTypes.Airportal:
                                                    levelNumber = 16;
                                                    break;
                                                case TileTypes.Fireportal:
                                                    levelNumber = 21;
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                            }
                            
                        }
                    }
                }
            }
            // No wall was touched, though a portal may still have been triggered during the scan.
            return false;
        }

        /// <summary>
        /// Checks for collision between two GameEntities
        /// </summary>
        /// <returns>true if first collides with second</returns>
        public bool CharacterCollision(GameEntity first, GameEntity second)
        {
            // Any overlapping entity other than an exact ElementToken blocks movement.
            if (first.BoundingSphere.Intersects(second.BoundingSphere))
            {
                // Tokens never block movement. Only the hero picks them up; the token is queued in
                // dead and leaves Entities on the next Update, so a queued one is not taken again.
                if (second.GetType() == typeof(ElementToken))
                {
                    if (first == TPC && !dead.Contains(second))
                    {
                        ElementToken tmpetok = (ElementToken)second;
                        first.AddToken(tmpetok.GetElement());
                        dead.Add(second);
                        soundEffects["powerup"].Play();
                    }

                    return false;
                }
                else return true;
            }
            else
            {
                return false;
            }
        }

        public void GenerateLevel()
        {
            // The grid starts with every cell null, so Draw and WallCollision see only the tiles
            // the script places.
            Tiles = new TriDTile[50, 50];

            // Construct the map with the python level generator scripts
            pyEngine.SetVariable("mapSize", 45);
            pyEngine.SetVariable("cellSize", 10);
            // The scripts read these three values through the Python engine's variables.
            pyEngine.SetVariable("levelNumber", levelNumber);

            // Level 0 runs the starting generator, and any higher level runs the regular one.
            if (levelNumber > 0)
                pyEngine.RunScript("Level generator");
            else
                pyEngine.RunScript("Starting level generator");
        }

        protected override void LoadContent()
        {
            log.Write("Level.LoadContent()");
            var contentManager = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));

            // The sprite batch is shared through the content manager service. A missing one is
            // only logged here.
            sb = contentManager.SpriteBatch;
            if (sb == null) log.Write("Level SpriteBatch load failed");

            // These are copied out by key, so each of the four sounds must exist in the content
            // manager or the lookup throws.
            soundEffects = new Dictionary<string, SoundEffect>();
            soundEffects["playerWalk"] = contentManager.SoundEffects["playerWalk"];
            soundEffects["powerup"] = contentManager.SoundEffects["powerup"];
            soundEffects["swordhit"] = contentManager.SoundEffects["swordhit"];
            soundEffects["portal"] = contentManager.SoundEffects["portal"];

            base.LoadContent();
        }
    }
}
