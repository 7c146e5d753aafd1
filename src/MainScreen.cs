/*
 * Hosts the playable Level as a child component and ties the background music to the screen's
 * visibility: the song is started and paused at load, resumed on Show and paused on Hide.
 * ResetLevel swaps in a fresh Level. SaveProgress writes the level number and the player's tokens
 * to an XML save file through the XMLEngine service, and LoadProgress reads them back, replaces
 * the player's tokens and regenerates the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Dungeon_Dive {
    public class MainScreen : GameScreen {
        Level level;
        Song bgmusic;
        
        Log log;
        XMLEngine xmlEngine;
        /// <summary>
        /// The path is relative, so it resolves against the process's working directory.
        /// </summary>
        public readonly string SAVEFILENAME = @".\XML\autosave.xml";

        public MainScreen (Game1 game)
        : base(game) {
            level = new Level(game);
            Components.Add(level);
        }

        public override void Initialize () {

            log = (Log)parentGame.Services.GetService(typeof(Log));
            log.Write("MainScreen.Init()");
            xmlEngine = (XMLEngine)parentGame.Services.GetService(typeof(XMLEngine));
            base.Initialize();
        }

        protected override void LoadContent () {

            ContentManager contentmgr = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));

            bgmusic = contentmgr.Bgmusic;
            // Starting the song and pausing it at once leaves MediaPlayer paused near the start of
            // the track, so the first Show plays the music from the beginning.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(bgmusic);
            MediaPlayer.Volume = 0.3f;
            MediaPlayer.Pause();

            base.LoadContent();
        }

        public override void Update (GameTime gameTime) {
            base.Update(gameTime);
        }

        /// <summary>
        /// Show and Hide resume and pause the music, so leaving this screen stops the song where it
        /// is and returning continues from there.
        /// </summary>
        public override bool Show () {
            MediaPlayer.Resume();
            return base.Show();
        }

        public override bool Hide () {
            MediaPlayer.Pause();
            return base.Hide();
        }

        /// <summary>
        /// Clears every child component, not only the old level, then creates, initializes and adds
        /// a new Level. The song restarts from the beginning but stays paused until the next Show.
        /// </summary>
        public void ResetLevel () {
            log.Write("Resetting level");
            MediaPlayer.Stop();
            MediaPlayer.Play(bgmusic);
            MediaPlayer.Pause();
            components.Clear();
            level = new Level(parentGame);
            level.Initialize();
            components.Add(level);
        }

        /// <summary>
        /// Saves the current level number and elemental tokens to the xml file.
        /// </summary>
        public void SaveProgress () {

            string levelnum = level.LevelNumber.ToString();
            List<Elements> elems = level.TPC.Tokens;

            // The level element is closed with EndElement, and so is each token, but tokens and
            // saveinfo are left open until EndDocument.
            xmlEngine.CreateFile(SAVEFILENAME);
            xmlEngine.StartElement("saveinfo");

            xmlEngine.StartElement("level");
            xmlEngine.AddAttribute("number", levelnum);
            xmlEngine.EndElement();

            xmlEngine.StartElement("tokens");
            foreach (Elements e in elems) {
                xmlEngine.StartElement("token");
                // Enum.GetName writes each token by its name, so Elements.Water becomes "Water",
                // the spelling LoadProgress matches on.
                xmlEngine.AddAttribute("type", Enum.GetName(typeof(Elements), e));
                xmlEngine.EndElement();
            }
            xmlEngine.EndDocument();
        }

        /// <summary>
        /// Loads progress from an XML file.
        /// Returns false if the file cannot be opened. Else returns true.
        /// </summary>
        public bool LoadProgress () {

            log.Write("LoadProgress loadFromXml(" + SAVEFILENAME + ")");

            // These defaults stay in place when the file lacks the matching elements, which gives
            // level 0 and no tokens.
            string levelnum = "0";
            string elem = "";
            List<Elements> elems = new List<Elements>();

            if (!xmlEngine.OpenFile(SAVEFILENAME))
                return false;

            log.Write("Loaded xml file succesfully.");

            // Skips elements until the first "saveinfo"; the loop below then reads until
            // NextElement returns "saveinfo" again.
            while (elem != "saveinfo") {
                elem = xmlEngine.NextElement();
                log.Write("elem: " + elem);
            }

            elem = xmlEngine.NextElement();

            // Go through every xml element and collect all useful data
            while (elem != "saveinfo") {
                
                log.Write("elem: " + elem);

                switch (elem) {
                    
                    case "level":
                        levelnum = xmlEngine.GetAttribute("number");
                        break;

                    case "tokens":
                        elem = xmlEngine.NextElement();
                        
                        // The tokens element is empty, so the outer loop ends here too
                        if (elem == "saveinfo")
                            continue;

                        // Reads elements until the name "tokens" comes back; elements with other
                        // names are skipped, and a token whose type matches none of the four names
                        // adds nothing.
                        while (elem != "tokens") {

                            log.Write("elem: " + elem);

                            if (elem == "token") {

                                log.Write("attrib: " + xmlEngine.GetAttribute("type"));
                                switch (xmlEngine.GetAttribute("type")) {

                                    case "Earth":
                                        elems.Add(Elements.Earth);
                                        break;
                                    case "Water":
                                        elems.Add(Elements.Water);
                                        break;
                                    case "Air":
                                        elems.Add(Elements.Air);
                                        break;
                                    case "Fire":
                                        elems.Add(Elements.Fire);
                                        break;
                                }

                            }

                            elem = xmlEngine.NextElement();
                        }

                        break;
                }
                
                // After the tokens case, elem still holds "tokens", so this call moves on to the
                // element that follows it.
                elem = xmlEngine.NextElement();
            }
            xmlEngine.CloseFile();
            
            // elems was read in a different order, so reverse it
            elems.Reverse();

            // int.Parse throws if the number attribute is not integer text, and by this point the
            // file is already closed.
            this.level.LevelNumber = int.Parse(levelnum);
            // Remove all existing tokens
            while (!this.level.TPC.HandleHit(-1));
            
            if (elems.Count > 0)
                foreach (Elements token in elems)
                    this.level.TPC.AddToken(token);
            
            // This is called only after LevelNumber and the tokens are set, so anything
            // GenerateLevel reads from them gets the loaded values.
            this.level.GenerateLevel();
            
            return true;
        }
    }
}
