using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Dungeon_Dive {
    /// <summary>
    /// The camera of the dungeon. Level moves it behind the hero unless it is Free; a free camera
    /// moves with the arrow keys.
    /// </summary>
    public class Camera {

        public Vector3 Position { get; set; }
        public Vector3 Target { get; set; }
        public Vector3 Up { get; set; }
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }
        public bool Free { get; set; }

        public Camera(Game1 game, Vector3 position, Vector3 target, Vector3 up) {
            Position = position;
            Target = target;
            Up = up;
            // The far plane reaches across the whole 50 by 50 tile map.
            float aspectRatio = (float)game.Window.ClientBounds.Width / game.Window.ClientBounds.Height;
            Projection = Matrix.CreatePerspectiveFieldOfView((float)Math.PI / 4, aspectRatio, 1, 15000);
            View = Matrix.CreateLookAt(Position, Target, Up);
        }

        public void Update(GameTime gameTime) {
            if (Free) {
                KeyboardState keyboardState = Keyboard.GetState();
                // Up and Down move along the view direction, Left and Right sideways, on the ground plane.
                Vector3 forward = Target - Position;
                forward.Y = 0;
                forward = Vector3.Normalize(forward) * 20;
                Vector3 right = new Vector3(-forward.Z, 0, forward.X);
                Vector3 move = Vector3.Zero;
                if (keyboardState.IsKeyDown(Keys.Up)) move += forward;
                if (keyboardState.IsKeyDown(Keys.Down)) move -= forward;
                if (keyboardState.IsKeyDown(Keys.Right)) move += right;
                if (keyboardState.IsKeyDown(Keys.Left)) move -= right;
                Position += move;
                Target += move;
            }
            View = Matrix.CreateLookAt(Position, Target, Up);
        }
    }
}
