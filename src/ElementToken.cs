namespace Dungeon_Dive {
    /// <summary>
    /// A token that a dead monster leaves; the hero picks it up by walking into it.
    /// </summary>
    public class ElementToken : GameEntity {

        Elements element;

        public ElementToken(Game1 game, Elements element) : base(game, "token") {
            this.element = element;
        }

        public Elements GetElement() {
            return element;
        }

        /// <summary>
        /// An attack does not destroy a token.
        /// </summary>
        public override bool HandleHit(int attackType) {
            return false;
        }
    }
}
