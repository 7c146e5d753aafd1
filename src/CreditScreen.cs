/*
 * Draws a fixed credits page: section headings start at the horizontal middle of the window, with
 * names indented 100 pixels to their right, and a centred prompt sits along the bottom.
 * LoadContent takes the SpriteBatch and font from the ContentManager service, so Draw depends on
 * it having run, and Update only passes through to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Dungeon_Dive {
    public class CreditScreen : GameScreen {

        SpriteBatch sb;
        SpriteFont font;
        
        Log log;

        public CreditScreen (Game1 game)
        : base(game) {
        }

        public override void Initialize () {
            log = (Log)parentGame.Services.GetService(typeof(Log));
            log.Write("CreditScreen.Init()");
            base.Initialize();
        }

        /// <summary>
        /// The log is assigned in Initialize, so Initialize has to run before this method or the
        /// first Write fails.
        /// </summary>
        protected override void LoadContent () {

            log.Write("CreditScreen.LoadContent()");

            ContentManager contentmgr = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));

            sb = contentmgr.SpriteBatch;
            font = contentmgr.Font;

            base.LoadContent();
        }

        public override void Update (GameTime gameTime) {
            base.Update(gameTime);
        }

        public override void Draw (GameTime gameTime) {

            // The layout uses rows of font.LineSpacing: a heading at ypos, its names one and two
            // rows below, then ypos moves on by four rows, which leaves one blank row. With a
            // 20-pixel spacing the second heading sits at y = 50 + 80 = 130.
            int ypos = 50;
            int lineHeight = font.LineSpacing;
            int xpos = Game.Window.ClientBounds.Width / 2;

            string designer1 = "Morgan Reed";
            string programmer1 = "Casey Lind";
            
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            sb.DrawString(font, "Design", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, designer1, new Vector2(xpos + 100, ypos + lineHeight), Color.White);
            sb.DrawString(font, programmer1, new Vector2(xpos + 100, ypos + lineHeight * 2), Color.White);
            
            ypos += lineHeight * 4;
            sb.DrawString(font, "Programming", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, programmer1, new Vector2(xpos + 100, ypos + lineHeight), Color.White);
            sb.DrawString(font, designer1, new Vector2(xpos + 100, ypos + lineHeight * 2), Color.White);


            ypos += lineHeight * 4;
            sb.DrawString(font, "Scripting", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, programmer1, new Vector2(xpos + 100, ypos + lineHeight), Color.White);
            sb.DrawString(font, designer1, new Vector2(xpos + 100, ypos + lineHeight * 2), Color.White);
            
            ypos += lineHeight * 4;
            sb.DrawString(font, "3D Models", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, designer1, new Vector2(xpos + 100, ypos + lineHeight), Color.White);
            sb.DrawString(font, programmer1, new Vector2(xpos + 100, ypos + lineHeight * 2), Color.White);
            
            ypos += lineHeight * 4;
            sb.DrawString(font, "Additional Art", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, "Sam", new Vector2(xpos + 100, ypos + lineHeight), Color.White);

            // Sections with a single name advance by three rows instead of four, which keeps the
            // same single blank row between sections.
            ypos += lineHeight * 3;
            sb.DrawString(font, "Music", new Vector2(xpos, ypos), Color.White);
            sb.DrawString(font, "Robin", new Vector2(xpos + 100, ypos + lineHeight), Color.White);

            ypos += lineHeight * 3;

            // The prompt ignores the running ypos and is pinned one line above the window's bottom
            // edge. It is centred by subtracting half its measured width from mid-screen: an
            // 800-pixel window and a 300-pixel string give x = 400 - 150 = 250.
            ypos = Game.Window.ClientBounds.Height - lineHeight;
            xpos = (int)(Game.Window.ClientBounds.Width/2 - font.MeasureString("Press Spacebar to continue.").X / 2);

            sb.DrawString(font, "Press Spacebar to continue.", new Vector2(xpos, ypos), Color.White);

            sb.End();

            base.Draw(gameTime);
        }
    }
}
