/*
 * Loads shared assets and makes them available through the component, which other components fetch
 * from the game's services: one SpriteBatch, the debug font, the background song and a dictionary
 * of named sound effects. Initialize has to run before LoadContent, because it creates that
 * dictionary and fetches the log that LoadContent writes to.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Dungeon_Dive {
    class ContentManager : DrawableGameComponent {

        public Song Bgmusic;
        /// <summary>
        /// Filled in LoadContent under the keys "playerWalk", "powerup", "swordhit" and "portal".
        /// </summary>
        public Dictionary<string,SoundEffect> SoundEffects;
        Game parentGame;
        Log log;
        
        public SpriteBatch SpriteBatch { get; set; }
        public SpriteFont Font { get; set; }

        public ContentManager(Game game)
            : base(game) {
            parentGame = game;
        }

        public override void Initialize () {
            SoundEffects = new Dictionary<string, SoundEffect>();
            log = (Log) parentGame.Services.GetService(typeof(Log));
            log.Write("ContentManager.Init()");
            base.Initialize();
        }

        protected override void LoadContent () {
            log.Write("ContentManager.LoadContent()");

            GraphicsDeviceManager gdm = (GraphicsDeviceManager) parentGame.Services.GetService(typeof(GraphicsDeviceManager));

            SpriteBatch = new SpriteBatch(gdm.GraphicsDevice);

            if (SpriteBatch == null) {
                log.Write("ContentManager.SpriteBatch creation failed");
            }
            
            // Asset names are relative to the game's content root and use backslash separators.
            Font = parentGame.Content.Load<SpriteFont>(@"Fonts\Debugfont");

            Bgmusic = parentGame.Content.Load<Song>(@"Audio\Beduiinipop");
            SoundEffects["playerWalk"] = parentGame.Content.Load<SoundEffect>(@"Audio\step");
            SoundEffects["powerup"] = parentGame.Content.Load<SoundEffect>(@"Audio\powerup");
            SoundEffects["swordhit"] = parentGame.Content.Load<SoundEffect>(@"Audio\swordhit");
            SoundEffects["portal"] = parentGame.Content.Load<SoundEffect>(@"Audio\portal");

            base.LoadContent();
        }
    }
}
