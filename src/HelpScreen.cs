/*
 * Draws fixed help text that covers the goal, the menus, the controls, the elemental tokens and
 * the shortcut portals, followed by a centred prompt along the bottom. Like the credits page, it
 * takes the shared SpriteBatch and font from the ContentManager service in LoadContent. Update
 * does nothing beyond the base class, and no input is read in this class.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Dungeon_Dive {
    public class HelpScreen : GameScreen {

        SpriteBatch sb;
        SpriteFont font;
        
        Log log;

        public HelpScreen (Game1 game)
        : base(game) {
        }

        public override void Initialize () {
            log = (Log)parentGame.Services.GetService(typeof(Log));
            log.Write("HelpScreen.Init()");
            base.Initialize();
        }

        protected override void LoadContent () {

            // The log is assigned in Initialize, so Initialize has to run before this method or
            // this call fails.
            log.Write("HelpScreen.LoadContent()");

            ContentManager contentmgr = (ContentManager)parentGame.Services.GetService(typeof(ContentManager));

            sb = contentmgr.SpriteBatch;
            font = contentmgr.Font;

            base.LoadContent();
        }

        public override void Update (GameTime gameTime) {
            base.Update(gameTime);
        }

        public override void Draw (GameTime gameTime) {

            // Paragraphs are laid out in rows of font.LineSpacing starting at y = 10. After each
            // paragraph ypos moves on by its row count plus one, leaving a blank row. The first
            // paragraph has four rows and ypos moves by five, so with a 20-pixel spacing the
            // second paragraph starts at y = 110.
            int ypos = 10;
            int lineHeight = font.LineSpacing;

            // Every line is drawn inside one Begin/End pair, and SaveStateMode.SaveState has the
            // device's render state restored when End is called.
            sb.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
            sb.DrawString(font, "In Dungeon Dive you take on the role of an adventurer braving a perilous dungeon.", new Vector2(10, ypos), Color.White);
            sb.DrawString(font, "Your objective is to reach the bottom of the dungeon.", new Vector2(10, ypos + lineHeight), Color.White);
            sb.DrawString(font, "You descend by means of portals somewhere on each level. You can only ever go down.", new Vector2(10, ypos + lineHeight * 2), Color.White);
            sb.DrawString(font, "You can see the number of the level your character is on in the upper right corner.", new Vector2(10, ypos + lineHeight * 3), Color.White);

            ypos += lineHeight * 5;
            sb.DrawString(font, "Choosing \"Continue\" from Main Menu will load your most recent game in progress.", new Vector2(10, ypos), Color.White);
            sb.DrawString(font, "\"Start New Game\" will begin a new game with your character at the top of the dungeon.", new Vector2(10, ypos + lineHeight), Color.White);
            sb.DrawString(font, "If you don't have a saved game, \"Continue\" will function like \"Start New Game\".", new Vector2(10, ypos + lineHeight * 2), Color.White);
            
            ypos += lineHeight * 4;
            sb.DrawString(font, "You move your character around with 'W','A','S' and 'D' keys and turn with the mouse.", new Vector2(10, ypos), Color.White);
            sb.DrawString(font, "You attack with left mouse button. Pressing \"Esc\" will bring up Pause Menu.", new Vector2(10, ypos + lineHeight), Color.White);
            sb.DrawString(font, "From Pause Menu you can view this Help text or \"Save and Quit\" if you need a break.", new Vector2(10, ypos + lineHeight * 2), Color.White);
            
            ypos += lineHeight * 4;
            sb.DrawString(font, "In the dungeons you will encounter monsters which will try to attack you.", new Vector2(10, ypos), Color.White);
            sb.DrawString(font, "When hit, you will lose elemental tokens. When you lose all, you die.", new Vector2(10, ypos + lineHeight), Color.White);
            sb.DrawString(font, "Your current elemental tokens are displayed in the lower right corner of the screen.", new Vector2(10, ypos + lineHeight * 2), Color.White);
            sb.DrawString(font, "You can get more from the enemies you vanquish. Try to collect at least three of a type.", new Vector2(10, ypos + lineHeight * 3), Color.White);
            sb.DrawString(font, "Doing so will replace your standard attack with a more powerful elemental attack.", new Vector2(10, ypos + lineHeight * 4), Color.White);
            sb.DrawString(font, "Be careful. The more powerful monsters will have elemental attacks themselves.", new Vector2(10, ypos + lineHeight * 5), Color.White);
            
            // The combat paragraph has six rows, so ypos advances by seven to keep one blank row.
            ypos += lineHeight * 7;
            sb.DrawString(font, "On certain levels you will find special portals that mark milestones in your quest.", new Vector2(10, ypos), Color.White);
            sb.DrawString(font, "Once passed these portals will show up on the starting level in all subsequent games.", new Vector2(10, ypos + lineHeight), Color.White);
            sb.DrawString(font, "They act as shortcuts that take you deeper into the dungeon.", new Vector2(10, ypos + lineHeight * 2), Color.White);

            // As on the credits screen, the prompt is pinned one line above the bottom edge,
            // whatever ypos has reached, and centred by half its measured width.
            ypos = Game.Window.ClientBounds.Height - lineHeight;
            int xpos = (int)(Game.Window.ClientBounds.Width/2 - font.MeasureString("Press Spacebar to continue.").X / 2);

            sb.DrawString(font, "Press Spacebar to continue.", new Vector2(xpos, ypos), Color.White);

            sb.End();

            base.Draw(gameTime);
        }
    }
}
