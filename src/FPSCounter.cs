/*
 * Counts the frames drawn and, once per second of game time, stores that count as FPS, which Draw
 * prints in the window's top-left corner. Draw increments the counter, and Update adds up elapsed
 * time and takes the sample. The log is fetched from the game's services in Initialize and is then
 * used in LoadContent, so Initialize has to run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Dungeon_Dive {

    public class FPSCounter : DrawableGameComponent {

        Game parentGame;
        private int frames;
        private TimeSpan elapsedTime;
        SpriteBatch spriteBatch;
        Log log;

        public int FPS { get; set; }
        public SpriteFont Font { get; set; }
        public FPSCounter(Game game) : base(game) {
            parentGame = game;
            // Left null here, so a font has to be assigned before the first Draw.
            Font = null;
            // Shows -1 until the first full second has passed.
            FPS = -1;
            elapsedTime = TimeSpan.Zero;
        }

        public override void Update(GameTime gameTime) {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1)) {
                FPS = frames;
                frames = 0;
                // Subtracting one second instead of zeroing keeps the overshoot: 1.02 s elapsed
                // leaves 0.02 s toward the next sample.
                elapsedTime -= TimeSpan.FromSeconds(1);
            }
            base.Update(gameTime);
        }
        public override void Initialize() {
            log = (Log) parentGame.Services.GetService(typeof(Log));
            log.Write("FPSCounter.Initialize()");
            base.Initialize();
        }
        protected override void LoadContent() {
            log.Write("FPSCounter.LoadContent()");
            ContentManager content = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            spriteBatch = content.SpriteBatch; 
            base.LoadContent();
        }
        public override void Draw(GameTime gameTime) {
            frames++;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.DrawString(Font, "FPS:" + FPS.ToString(), new Vector2(2, 2), Color.White); 
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
