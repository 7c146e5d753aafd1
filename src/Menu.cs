/*
 * Holds ordered item strings and a selected index that Up and Down move by one per fresh press,
 * kept within 0 to Count − 1. Its screen updates it as a component. Because the menu stays
 * invisible, the screen draws it by hand after its own text. Items are drawn one line apart from y
 * = 150, the selected one in yellow.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dungeon_Dive {
    /// <summary>
    /// A list of items, one of them selected; Up and Down move the selection.
    /// </summary>
    public class Menu : DrawableGameComponent {

        Game1 parentGame;
        SpriteBatch sb;
        SpriteFont font;
        List<string> items;
        KeyboardState oldKeyboardState;

        public int SelectedIndex { get; private set; }

        public Menu(Game1 game) : base(game) {
            parentGame = game;
            items = new List<string>();
            SelectedIndex = 0;
            // The screen that holds the menu draws it after its own text.
            Visible = false;
        }

        public void AddItem(string item) {
            items.Add(item);
        }

        protected override void LoadContent() {
            ContentManager content = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));
            sb = content.SpriteBatch;
            font = content.Font;
            base.LoadContent();
        }

        public override void Update(GameTime gameTime) {
            KeyboardState keyboardState = Keyboard.GetState();
            // A held key moves the selection once. Up at 0 does nothing, so the selection never
            // wraps.
            if (keyboardState.IsKeyDown(Keys.Up) && oldKeyboardState.IsKeyUp(Keys.Up) && SelectedIndex > 0)
                SelectedIndex--;
            // With five items, Down stops at 4; with none, Count − 1 is −1 and the index stays 0.
            if (keyboardState.IsKeyDown(Keys.Down) && oldKeyboardState.IsKeyUp(Keys.Down) && SelectedIndex < items.Count - 1)
                SelectedIndex++;
            oldKeyboardState = keyboardState;
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            for (int i = 0; i < items.Count; i++) {
                // E.g. with a 20-pixel line spacing, item 2 is drawn at y = 190.
                sb.DrawString(font, items[i], new Vector2(100, 150 + font.LineSpacing * i), i == SelectedIndex ? Color.Yellow : Color.White);
            }
            sb.End();
            base.Draw(gameTime);
        }
    }
}
