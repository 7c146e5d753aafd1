using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    /// <summary>
    /// An animated model in the dungeon that holds elemental tokens: the hero, a monster or a token.
    /// </summary>
    public class GameEntity : GameComponent {

        Dictionary<string, List<Model>> animations;
        List<Elements> tokens;
        string currentAnim;
        bool playOnce;
        TimeSpan frameTime;

        public Vector3 Position { get; set; }
        /// <summary>
        /// Radians about Y; the entity faces (sin, 0, cos) of it.
        /// </summary>
        public float Rotation { get; set; }
        public float Scale { get; set; }
        public float Speed { get; set; }
        public TimeSpan FrameDelay { get; set; }
        public int CurrentFrame { get; private set; }
        public bool Stopped { get; private set; }

        /// <summary>
        /// Setting it starts that animation at its first frame, looping.
        /// </summary>
        public string CurrentAnim {
            get { return currentAnim; }
            set {
                currentAnim = value;
                CurrentFrame = 0;
                frameTime = TimeSpan.Zero;
                playOnce = false;
                Stopped = false;
            }
        }

        public Model Model {
            get { return animations[currentAnim][CurrentFrame]; }
        }

        public Matrix World {
            get { return Matrix.CreateScale(Scale) * Matrix.CreateRotationY(Rotation) * Matrix.CreateTranslation(Position); }
        }

        public BoundingSphere BoundingSphere {
            get { return Model.Meshes[0].BoundingSphere.Transform(World); }
        }

        /// <summary>
        /// Newest first. A copy, since callers may reorder it.
        /// </summary>
        public List<Elements> Tokens {
            get { return new List<Elements>(tokens); }
        }

        /// <summary>
        /// The element of which three or more tokens are held, else -1 for the standard attack.
        /// </summary>
        public int AttackType {
            get {
                foreach (Elements element in Enum.GetValues(typeof(Elements)))
                    if (tokens.Count(t => t == element) >= 3) return (int)element;
                return -1;
            }
        }

        public GameEntity(Game1 game, string name) : base(game) {
            Scale = 1;
            FrameDelay = TimeSpan.FromMilliseconds(100);
            tokens = new List<Elements>();

            // Each animation is the frame models Models\name\anim1, anim2, ... up to the first missing one.
            animations = new Dictionary<string, List<Model>>();
            foreach (string anim in new string[] { "idle", "walk", "attack" }) {
                animations[anim] = new List<Model>();
                try {
                    for (int n = 1; ; n++)
                        animations[anim].Add(game.Content.Load<Model>(@"Models\" + name + @"\" + anim + n));
                }
                catch (ContentLoadException) {
                }
            }
            currentAnim = "idle";
            Stopped = true;
        }

        /// <summary>
        /// A sphere of the entity's own radius, one radius ahead of it.
        /// </summary>
        public BoundingSphere GetAttackVolume() {
            BoundingSphere sphere = BoundingSphere;
            sphere.Center += new Vector3((float)Math.Sin(Rotation), 0, (float)Math.Cos(Rotation)) * sphere.Radius;
            return sphere;
        }

        public void Play() {
            Stopped = false;
        }

        /// <summary>
        /// Plays the animation once and stops on its last frame.
        /// </summary>
        public void PlayOnce(string anim) {
            CurrentAnim = anim;
            playOnce = true;
        }

        /// <summary>
        /// Puts the new token first; at most five are held, so a sixth drops the oldest.
        /// </summary>
        public void AddToken(Elements element) {
            tokens.Insert(0, element);
            if (tokens.Count > 5) tokens.RemoveAt(5);
        }

        /// <summary>
        /// A standard attack (-1) takes one token, an elemental one two.
        /// </summary>
        /// <returns>true when no tokens are left</returns>
        public virtual bool HandleHit(int attackType) {
            int lost = attackType == -1 ? 1 : 2;
            for (int n = 0; n < lost && tokens.Count > 0; n++) tokens.RemoveAt(0);
            return tokens.Count == 0;
        }

        public override void Update(GameTime gameTime) {
            if (!Stopped) {
                frameTime += gameTime.ElapsedGameTime;
                if (frameTime >= FrameDelay) {
                    frameTime -= FrameDelay;
                    if (CurrentFrame < animations[currentAnim].Count - 1) CurrentFrame++;
                    else if (playOnce) Stopped = true;
                    else CurrentFrame = 0;
                }
            }
            base.Update(gameTime);
        }
    }
}
