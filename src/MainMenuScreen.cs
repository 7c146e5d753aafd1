/*
 * Draws the title at (100, 100) and then a five-item Menu, whose selected index Game1 maps to
 * Continue, new game, Help, Credits or Exit. The Menu is in the screen's component list, so it
 * updates with the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    /// <summary>
    /// The main menu, shown when the game starts.
    /// </summary>
    public class MainMenuScreen : GameScreen {

        SpriteBatch sb;
        SpriteFont font;
        Log log;

        public Menu Menu { get; private set; }

        public MainMenuScreen(Game1 game) : base(game) {
            // Game1 acts on the selected index, so it depends on this order.
            Menu = new Menu(game);
            Menu.AddItem("Continue");
            Menu.AddItem("Start New Game");
            Menu.AddItem("Help");
            Menu.AddItem("Credits");
            Menu.AddItem("Exit");
            components.Add(Menu);
        }

        public override void Initialize() {
            log = (Log)parentGame.Services.GetService(typeof(Log));
            log.Write("MainMenuScreen.Init()");
            base.Initialize();
        }

        protected override void LoadContent() {
            ContentManager content = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            sb = content.SpriteBatch;
            font = content.Font;
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime) {
            // Ended before Menu.Draw, which begins the content SpriteBatch again itself.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            sb.DrawString(font, "Dungeon Dive", new Vector2(100, 100), Color.White);
            sb.End();
            // Called directly because the Menu is created invisible, so base.Draw skips it.
            Menu.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
