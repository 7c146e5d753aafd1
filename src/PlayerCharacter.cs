using System;
using Microsoft.Xna.Framework;

namespace Dungeon_Dive {
    /// <summary>
    /// The hero.
    /// </summary>
    public class PlayerCharacter : GameEntity {

        /// <summary>
        /// The level that the last milestone portal led to, as XML\progress.xml holds it; 0 where there is none.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Position in whole tiles: tiles are 200 units, so (600, 0, 800) is tile (3, 0, 4).
        /// </summary>
        public Vector3 TilePosition {
            get { return new Vector3((float)Math.Round(Position.X / 200), (float)Math.Round(Position.Y / 200), (float)Math.Round(Position.Z / 200)); }
        }

        public PlayerCharacter(Game1 game, string name) : base(game, name) {
            foreach (Elements element in Enum.GetValues(typeof(Elements))) AddToken(element);

            XMLEngine xmlEngine = (XMLEngine)game.Services.GetService(typeof(XMLEngine));
            if (xmlEngine.OpenFile(@".\XML\progress.xml")) {
                for (string elem = xmlEngine.NextElement(); elem != ""; elem = xmlEngine.NextElement())
                    if (elem == "level") Progress = int.Parse(xmlEngine.GetAttribute("value"));
                xmlEngine.CloseFile();
            }
        }
    }
}
