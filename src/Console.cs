/*
 * Provides a text console drawn over the game that turns keyboard input into debug commands.
 * Update records each key seen pressed, and on a later frame, when that key is up again, appends
 * its character to the last row of text; on Enter it hands that row to ParseCurrentLine and opens
 * a new empty row. ParseCurrentLine splits the row into a lowercase command word and the rest,
 * then either calls the XMLEngine service, spawns a monster near the player into Level.Born, or
 * flips a flag. The Level property has to be set before any level command is typed, and Draw shows
 * nothing until Font is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Dungeon_Dive {
    class Console : DrawableGameComponent {
        
        Game1 parentGame;

        SpriteFont font;
        /// <summary>
        /// Rows of console text, oldest first; the row being typed is the last one, since the
        /// constructor starts with one empty row and Enter adds a new one after parsing.
        /// </summary>
        List<string> text;
        int maxTextRows;
        /// <summary>
        /// Keys seen pressed and not yet handled; a released key stays in the dictionary with the
        /// value false, and no entry is ever removed, so the dictionary only grows.
        /// </summary>
        Dictionary<Keys,bool> keysDown;
        XMLEngine xmlEngine;
        PythonEngine pyEngine;
        Log log;
        SpriteBatch spriteBatch;
        Level level;
        Random random;

        public SpriteFont Font {
            get { return font; }
            set { font = value; }
        }

        public List<string> Text {
            get { return text; }
            set { text = value; }
        }

        public int MaxTextRows {
            get { return maxTextRows; }
            set { maxTextRows = value; }
        }

        public Level Level {
            get { return level; }
            set { level = value; }
        }

        public Console(Game1 game)
            : base(game) {
            parentGame = game;
            text = new List<string>();
            text.Add("");
            maxTextRows = 20;
            font = null;
            keysDown = new Dictionary<Keys,bool>();
            // Both engines are taken from the game's services at construction, so they have to be
            // registered before this component is created, while the log is only fetched later in
            // Initialize.
            xmlEngine = (XMLEngine) parentGame.Services.GetService(typeof(XMLEngine));
            pyEngine = (PythonEngine)parentGame.Services.GetService(typeof(PythonEngine));
            random = new Random();
        }

        public override void Update (GameTime gameTime) {

            // Trim first row(s) off if too many rows are in text
            while (text.Count() > maxTextRows) {
                // With maxTextRows at 20 and 23 rows present, the three oldest rows are dropped,
                // so the row being typed at the end is kept.
                text.RemoveAt(0);
            }

            // Update keys' states
            
            KeyboardState ks = Keyboard.GetState();

            // This only marks keys as down; the character is added on release in the loop below,
            // so holding a key types it once.
            foreach (Keys k in ks.GetPressedKeys()) {
                keysDown[k] = true;
            }

            // Add char
            for (int i = 0; i < keysDown.Count; i++) {
                
                // An index loop is used because the body writes keysDown[k], which would
                // invalidate a foreach enumerator over the same dictionary.
                Keys k = keysDown.ElementAt(i).Key;

                // A fresh keyboard state is read here; a key counts as typed only when it is up
                // now and was recorded as down, and it is cleared at once so each press types one
                // character.
                if (Keyboard.GetState().IsKeyUp(k) && keysDown[k]) {
                    keysDown[k] = false;
                    // Each letter and top-row digit key's value is also the character's code.
                    if ((k >= Keys.A && k <= Keys.Z) || (k >= Keys.D0 && k <= Keys.D9))  {
                        // For example, Keys.A appends 'A' and Keys.D5 appends '5', so typed
                        // letters are always upper case.
                        text[text.Count -1] = text[text.Count -1] + (char)k;
                    }
                    else if (k == Keys.OemPeriod) {
                        text[text.Count -1] = text[text.Count -1] + ".";
                    }
                    else if (k == Keys.Space) {
                        text[text.Count -1] = text[text.Count -1] + " ";
                    }
                    else if (k == Keys.Enter) {
                        // The finished row is parsed first, so any output rows come after the
                        // command and the new empty input row comes last.
                        ParseCurrentLine();
                        text.Add("");
                    }
                    else if (k == Keys.Back) {
                        // Backspace only removes characters from the current row and does nothing
                        // on an empty row; it never reaches back into earlier rows.
                        if (text[text.Count - 1].Count() > 0)
                            text[text.Count - 1] = text[text.Count - 1].Remove(text[text.Count - 1].Length -1);
                    }
                    else {
                        // Ignore other keys
                    }
                }
            }


            base.Update(gameTime);

        }

        public override void Draw (GameTime gameTime) {
            
            // The constructor leaves the font null, so nothing is drawn until a font is assigned
            // through the Font property.
            if (font != null) {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                for (int i = 0; i < text.Count(); i++) {

                    // Row i is drawn at y = LineSpacing * i; with a 20-pixel line spacing the
                    // third row (i = 2) sits at y = 40.
                    spriteBatch.DrawString(font, text.ElementAt(i), new Vector2(10, font.LineSpacing * i), Color.White);
                }

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }
        
        /// <summary>
        /// Reads the last row as a command word plus an argument string; output rows are appended
        /// below it, and an unknown word does nothing.
        /// </summary>
        public void ParseCurrentLine () {

            text[text.Count - 1] = text[text.Count - 1].Trim();

            // Splitting into at most two parts keeps spaces inside the argument: "LOADXML MY
            // FILE.XML" gives "LOADXML" and "MY FILE.XML".
            string[] input = text[text.Count -1].Split(" ".ToCharArray(),2);
            
            string firstword = input[0];
            
            // Get rid of the first word
            string cmdString;
            if (input.Length < 2) {
                cmdString = "";
            }
            else {
                // The row was trimmed at both ends above, but extra spaces between the command and
                // its argument remain, so they are removed here.
                cmdString = input[1].TrimStart();
            }

            // Typed letters are upper case, so the command word is lowered to match the case
            // labels, while the argument keeps its case.
            firstword = firstword.ToLower();

            switch (firstword) {

                case "loadxml":
                {
                    // The status row is added first and then extended, so it reads "Loading file
                    // NAME... Success!" or "... Failed!".
                    text.Add("Loading file " + cmdString + "...");
                    
                    if (xmlEngine.OpenFile(cmdString)) {
                        text[text.Count - 1] += " Success!";
                    }
                    else {
                        text[text.Count - 1] += " Failed!";
                    }
                    break;
                }

                case "nextelem":
                {
                    text.Add(xmlEngine.NextElement());
                    break;
                }

                case "getcontent":
                {
                    text.Add(xmlEngine.GetContent());
                    break;
                }

                case "getvalue":
                {
                    text.Add(xmlEngine.GetValue());
                    break;
                }

                case "creategolem":
                {
                    // Each spawn command scans a 10 by 10 block of tiles around the player, from
                    // -5 to +4 on each axis, and keeps the last floor tile found. A player at tile
                    // (10,10) scans x and z from 5 to 14, and a floor tile at (12,14) becomes
                    // position (2400, 120, 2800). If no tile qualifies, Position is not set here.
                    Monster golem = new Monster(parentGame, this.Level, "golem1", 3);                        

                    for(int x = (int)(Level.TPC.TilePosition.X - 5); x < Level.TPC.TilePosition.X +5; x++) {
                        for(int z = (int)(Level.TPC.TilePosition.Z - 5); z < Level.TPC.TilePosition.Z +5; z++) {
                            if(x > 0 && x < 50 && z > 0 && z < 50 && Level.Tiles[x,z] != null && Level.Tiles[x,z].Type == TileTypes.Floor) {
                                golem.Position = new Vector3(x*200, 120, z*200);
                            }
                        }
                    }

                    golem.Scale = 0.5f;
                    golem.CurrentAnim = "walk";
                    golem.Speed = 2;
                    golem.FrameDelay = TimeSpan.FromMilliseconds(200);
                    golem.Play();

                    this.Level.Born.Add(golem);
                    break;
                }
                // This and the next three commands each flip one boolean, on the level, its camera
                // or the FPS counter, so entering one twice restores the earlier setting.
                case "renderbspheres":
                {
                    this.Level.RenderBoundingSpheres = !this.Level.RenderBoundingSpheres;
                    break;
                }
                case "deathless":
                {
                    this.Level.Deathless = !this.Level.Deathless;
                    break;
                }
                case "createwater":
                {
                    // Placed in the same way as the golem, but at height 2 rather than 120 and
                    // with a scale of 8.
                    Monster watere = new Monster(parentGame, this.Level, "watere", 3);

                    for(int x = (int)(Level.TPC.TilePosition.X - 5); x < Level.TPC.TilePosition.X +5; x++) {
                        for(int z = (int)(Level.TPC.TilePosition.Z - 5); z < Level.TPC.TilePosition.Z +5; z++) {
                            if(x > 0 && x < 50 && z > 0 && z < 50 && Level.Tiles[x,z] != null && Level.Tiles[x,z].Type == TileTypes.Floor) {
                                watere.Position = new Vector3(x*200, 2, z*200);
                            }
                        }
                    }

                    watere.Scale = 8f;
                    watere.CurrentAnim = "walk";
                    watere.Speed = 2;
                    watere.FrameDelay = TimeSpan.FromMilliseconds(200);
                    watere.Play();

                    this.Level.Born.Add(watere);
                    break;
                }
                case "createfire":
                {
                    Monster wisp = new Monster(parentGame, this.Level, "wisp", 3);

                    for(int x = (int)(Level.TPC.TilePosition.X - 5); x < Level.TPC.TilePosition.X +5; x++) {
                        for(int z = (int)(Level.TPC.TilePosition.Z - 5); z < Level.TPC.TilePosition.Z +5; z++) {
                            if(x > 0 && x < 50 && z > 0 && z < 50 && Level.Tiles[x,z] != null && Level.Tiles[x,z].Type == TileTypes.Floor) {
                                wisp.Position = new Vector3(x*200, 2, z*200);
                            }
                        }
                    }

                    wisp.Scale = 1f;
                    wisp.CurrentAnim = "walk";
                    wisp.Speed = 2;
                    wisp.FrameDelay = TimeSpan.FromMilliseconds(200);
                    wisp.Play();

                    this.Level.Born.Add(wisp);
                    break;
                }
                case "freecamera":
                {
                    this.Level.Camera.Free = !this.Level.Camera.Free;
                    break;
                }
                case "fps": 
                {
                    this.parentGame.FPSCounter.Visible = !this.parentGame.FPSCounter.Visible;
                    break;
                }
                // Unknown words end up here, and so does an empty line, because splitting ""
                // yields a single empty word.
                default:
                {
                    // Do nothing
                    break;
                }
            }

        }

        /// <summary>
        /// The log is fetched here rather than in the constructor, so the Log service has to be
        /// registered before Initialize runs.
        /// </summary>
        public override void Initialize () {
            log = (Log)parentGame.Services.GetService(typeof(Log));
            log.Write("Console.Init()");
            base.Initialize();
        }

        /// <summary>
        /// The SpriteBatch is shared with the ContentManager component, whose own LoadContent
        /// creates it, so that has to have run for Draw to have a batch.
        /// </summary>
        protected override void LoadContent () {
            log.Write("Console.LoadContent()");
            ContentManager contentmgr = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            spriteBatch = contentmgr.SpriteBatch;
            base.LoadContent();
        }
    } 
}
