/*
 * Shows a "Game Paused" title above a menu offering Resume Game, Help and Save and Quit, in that
 * order. The log comes from the game's services in Initialize and is used by LoadContent, so that
 * order matters. The sprite batch comes from the ContentManager service, while the font is loaded
 * through the game's Content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    public class PauseMenuScreen : GameScreen {

        SpriteBatch sb;
        SpriteFont font;
        public Menu PauseMenu { get; private set; }
        Log log;

        public PauseMenuScreen(Game1 game) : base(game) {
            PauseMenu = new Menu(game);
            PauseMenu.AddItem("Resume Game");
            PauseMenu.AddItem("Help");
            PauseMenu.AddItem("Save and Quit");
            // The menu also joins the screen's component list, besides being drawn explicitly in
            // Draw.
            components.Add(PauseMenu);
        }
        public override void Initialize() {
            log = (Log) parentGame.Services.GetService(typeof(Log));
            log.Write("PauseMenuScreen.Init()");
            base.Initialize();
        }
        protected override void LoadContent() {
            log.Write("PauseMenuScreen.LoadContent()");
            ContentManager content = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            sb = content.SpriteBatch;
            font = parentGame.Content.Load<SpriteFont>(@"Fonts\Debugfont");
            base.LoadContent();
        }
        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            sb.DrawString(font, "Game Paused", new Vector2(100, 100), Color.White);
            sb.End();
            // Called only after the title batch has ended, so the menu is drawn on top of the
            // title where they overlap.
            PauseMenu.Draw(gameTime);
            
            base.Draw(gameTime);
        }
    }
}
