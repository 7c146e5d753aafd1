/*
 * Declares the game's two outcomes and a screen that writes the message for EndState across the
 * middle of the window, with a Spacebar prompt on its bottom line; Game1 takes it back to the main
 * menu on Space.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    /// <summary>
    /// EndState starts as Win, the first value, until it is set.
    /// </summary>
    public enum Result { Win, Fail }

    /// <summary>
    /// Shown when the hero reaches the bottom of the dungeon or loses his last token.
    /// </summary>
    public class GameOverScreen : GameScreen {

        SpriteBatch sb;
        SpriteFont font;

        public Result EndState { get; set; }

        public GameOverScreen(Game1 game) : base(game) {
        }

        protected override void LoadContent() {
            ContentManager content = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            sb = content.SpriteBatch;
            font = content.Font;
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime) {
            string message;
            if (EndState == Result.Win) message = "You have reached the bottom of the dungeon. You win!";
            else message = "You have lost all your elemental tokens. Game over.";

            // Centred as half the window minus half the text, e.g. 400 − 150 = 250 for an
            // 800-pixel window and a 300-pixel message.
            int xpos = (int)(Game.Window.ClientBounds.Width / 2 - font.MeasureString(message).X / 2);
            int prompt = (int)(Game.Window.ClientBounds.Width / 2 - font.MeasureString("Press Spacebar to continue.").X / 2);

            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            sb.DrawString(font, message, new Vector2(xpos, Game.Window.ClientBounds.Height / 2), Color.White);
            // One line spacing up from the bottom edge, so the prompt's line ends at the window's
            // foot.
            sb.DrawString(font, "Press Spacebar to continue.", new Vector2(prompt, Game.Window.ClientBounds.Height - font.LineSpacing), Color.White);
            sb.End();

            base.Draw(gameTime);
        }
    }
}
