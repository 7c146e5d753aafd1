/*
 * Gives each screen its own list of components, which it initializes, updates and draws itself
 * instead of leaving them to the game, and switches the whole screen on or off. The game updates
 * only enabled screens and draws only visible ones, so Hide stops everything in the list along
 * with its screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Dungeon_Dive {
    /// <summary>
    /// A screen of the game: it updates and draws the components it holds while it is shown.
    /// </summary>
    public class GameScreen : DrawableGameComponent {

        protected Game1 parentGame;
        protected List<GameComponent> components;

        public List<GameComponent> Components {
            get { return components; }
        }

        public GameScreen(Game1 game) : base(game) {
            parentGame = game;
            components = new List<GameComponent>();
        }

        public override void Initialize() {
            foreach (GameComponent component in components)
                component.Initialize();
            base.Initialize();
        }

        public override void Update(GameTime gameTime) {
            foreach (GameComponent component in components)
                if (component.Enabled) component.Update(gameTime);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            foreach (GameComponent component in components) {
                // Components that are not drawable are only updated.
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null && drawable.Visible) drawable.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        public virtual bool Show() {
            Enabled = true;
            Visible = true;
            return true;
        }

        public virtual bool Hide() {
            Enabled = false;
            Visible = false;
            return true;
        }
    }
}
