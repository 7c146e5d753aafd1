/*
 * A fixed piece of 3D level geometry. Its tile type picks one of seven models, and its position
 * places it in the world. The models sit in static arrays that every tile shares; each is loaded
 * only the first time a constructor finds its slot empty. The constructor also fixes the world
 * transform and an axis-aligned bounding box, so neither one tracks later changes to Position. The
 * component overrides add nothing beyond their base calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    public class TriDTile : DrawableGameComponent {
        
        Game parentGame;
        static string[] modelNames = new string[7];
        /// <summary>
        /// Indexed by the integer value of TileTypes, which must match the order of modelNames.
        /// </summary>
        static Model[] tileModels = new Model[7];

        public Model Model {
            get {
                return tileModels[(int)Type];
            }
        }
        public TileTypes Type { get; private set; }

        /// <summary>
        /// Setting this after construction changes neither World nor BoundingBox.
        /// </summary>
        public Vector3 Position { get; set; }

        private Matrix worldRotation;
        private Matrix worldTranslation;

        public Matrix World {
            // Rotation comes before translation. With rotation left at identity, this is just the
            // translation to Position.
            get { return worldRotation * worldTranslation; }
        }
        public BoundingBox BoundingBox { get; private set; }

        static TriDTile() {
            modelNames[0] = @"Models\wall2";
            modelNames[1] = @"Models\floor2";
            modelNames[2] = @"Models\portalnormal";
            modelNames[3] = @"Models\portalearth";
            modelNames[4] = @"Models\portalwater";
            modelNames[5] = @"Models\portalair";
            modelNames[6] = @"Models\portalfire";
        }
        public TriDTile(Game game, Vector3 pos, TileTypes type)
            : base(game) {
            parentGame = game;
            Position = pos;          

            for (int n = 0; n < modelNames.Length; n++) {
                if (tileModels[n] == null) {
                    tileModels[n] = parentGame.Content.Load<Model>(modelNames[n]);
                }
            }

            // Type must be set before GetBoundingBox runs, because the Model property reads it.
            Type = type;
            worldRotation = Matrix.Identity;
            worldTranslation = Matrix.Identity * Matrix.CreateTranslation(Position);
            BoundingBox = GetBoundingBox();
            
        }
        public override void Initialize() {
            base.Initialize();
        }
        protected override void LoadContent() {
            base.LoadContent();
        }
        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime) {
            base.Draw(gameTime);
        }
        /// <summary>
        /// Combines the corners of the box reported for each mesh into one model-space box, then
        /// shifts its Min and Max by Position. A box from (-1,0,-1) to (1,2,1) at position (10,0,4)
        /// becomes (9,0,3) to (11,2,5). No rotation is applied, which matches the identity
        /// worldRotation.
        /// </summary>
        private BoundingBox GetBoundingBox() {
            List<Vector3> boundPoints = new List<Vector3>();
            BoundingBox bound;

            foreach (ModelMesh mesh in Model.Meshes) {
                BorrowedTools.CalculateBoundingBox(mesh, out bound);
                boundPoints.AddRange(bound.GetCorners());
            }

            BoundingBox boundingBox = BoundingBox.CreateFromPoints(boundPoints);

            Vector3[] vectors = { boundingBox.Max, boundingBox.Min };
            vectors[0] += Position;
            vectors[1] += Position;

            return BoundingBox.CreateFromPoints(vectors);
            
        }
    }
}
