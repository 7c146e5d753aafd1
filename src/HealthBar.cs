/*
 * Draws a bar near the window's bottom-right corner, with up to five element icons in slots along
 * it and, when an attack type is set, a scaled "Attack type:" label and icon above it. All sprites
 * are cut from one sheet, which is loaded in the constructor. The sprite batch and font come from
 * a shared ContentManager service in LoadContent. Game code passes in a token list and attack type
 * through SetHealthbar, and each Draw renders whatever that call last stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Dungeon_Dive {
    public class HealthBar : DrawableGameComponent {

        Game parentGame;
        Log log;
        SpriteBatch sb;
        SpriteFont font;
        Texture2D sprites;

        /// <summary>
        /// Positions are computed once from the window size at construction, so the bar does not
        /// follow a later resize.
        /// </summary>
        Vector2 barPosition;
        Rectangle barFrame;
        Vector2 attackTextPosition;
        Vector2 attackIconPosition;
        string attackText;

        /// <summary>
        /// Slot x offsets from the bar are 8, 67, 128, 189 and 248, giving five icon places in all.
        /// </summary>
        Vector2[] slots;
        /// <summary>
        /// Four 50x50 source rectangles on the sheet. They are indexed both by an element's integer
        /// value and by attackType.
        /// </summary>
        Rectangle[] elems;
        /// <summary>
        /// Starts empty, so no icons are drawn until SetHealthbar is called.
        /// </summary>
        Elements[] tokens;
        /// <summary>
        /// -1 means no attack type, and the label and icon are skipped.
        /// </summary>
        int attackType;

        public HealthBar(Game game) : base(game) {
            parentGame = game;
            sprites = parentGame.Content.Load<Texture2D>(@"Textures//sprites");
            log = (Log)game.Services.GetService(typeof(Log));

            barPosition = new Vector2(base.Game.Window.ClientBounds.Width - 320, base.Game.Window.ClientBounds.Height - 80);
            barFrame = new Rectangle(23, 23, 307, 67);

            slots = new Vector2[5];
            slots[0] = new Vector2(barPosition.X + 8, barPosition.Y + 8);
            slots[1] = new Vector2(barPosition.X + 67, barPosition.Y + 8);
            slots[2] = new Vector2(barPosition.X + 128, barPosition.Y + 8);
            slots[3] = new Vector2(barPosition.X + 189, barPosition.Y + 8);
            slots[4] = new Vector2(barPosition.X + 248, barPosition.Y + 8);

            elems = new Rectangle[4];
            elems[0] = new Rectangle(25, 200, 50, 50);
            elems[1] = new Rectangle(100, 200, 50, 50);
            elems[2] = new Rectangle(175, 200, 50, 50);
            elems[3] = new Rectangle(250, 200, 50, 50);

            tokens = new Elements[0];

            attackText = "Attack type:";
            attackTextPosition = new Vector2(barPosition.X + 80, barPosition.Y - 70);
            // Shares x offset 248 with the last slot, so the attack icon lines up above it.
            attackIconPosition = new Vector2(barPosition.X + 248, barPosition.Y - 75);
            attackType = -1;
        }

        public override void Initialize() {
            base.Initialize();
        }
        protected override void LoadContent() {
            log.Write("Healthbar.LoadContent()");
            ContentManager content = (ContentManager) parentGame.Services.GetService(typeof(ContentManager));
            sb = content.SpriteBatch;
            if (sb == null) log.Write("Healthbar load SpriteBatch failed");
            font = content.Font;
            base.LoadContent();
        }
        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime) {
            if (sb == null) log.Write("Healthbar has no SpriteBatch");
            if (sprites == null) log.Write("Healthbar has no picture");
            // All sprites here share one depth, so they are drawn in call order, icons over the frame.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            sb.Draw(sprites, barPosition, barFrame, Color.White);
            // Token c goes into slot c, so the number of icons follows the length of the last list
            // given.
            for (int c = 0; c < tokens.Length; c++ ) {
                sb.Draw(sprites, slots[c], elems[(int)tokens[c]], Color.White);
            }
            if (attackType != -1) {
                sb.DrawString(font, attackText, attackTextPosition, Color.White, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 0f);
                sb.Draw(sprites, attackIconPosition, elems[attackType], Color.White);
            } sb.End();
            base.Draw(gameTime);
        }

        public void SetHealthbar(List<Elements> tList, int aType) {
            // Reverse works in place, so the caller's list is reordered too. The list's last entry
            // lands in slot 0: given A, B, C, the leftmost icon is C.
            tList.Reverse();
            tokens = new Elements[tList.Count];
            tList.CopyTo(tokens);
            // Must be -1 or a valid index into elems, 0 to 3.
            attackType = aType;
        }
    }
}
