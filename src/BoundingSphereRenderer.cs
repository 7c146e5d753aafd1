/*
 * Builds three rings of 33 points around the sphere's centre at its radius, one per axis plane and
 * each in its own colour, and draws each as a line strip through a BasicEffect that uses the
 * vertex colours with the given view and projection. The vertex declaration and the effect are
 * made anew on every call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    /// <summary>
    /// Draws a bounding sphere as three circles, in the XY, XZ and YZ planes.
    /// </summary>
    static class BoundingSphereRenderer {

        const int segments = 32;

        public static void Render(BoundingSphere sphere, GraphicsDevice device, Matrix view, Matrix projection, Color xyColor, Color xzColor, Color yzColor) {
            // The extra point, at angle 2π, lands on the first one and closes the ring.
            VertexPositionColor[] xy = new VertexPositionColor[segments + 1];
            VertexPositionColor[] xz = new VertexPositionColor[segments + 1];
            VertexPositionColor[] yz = new VertexPositionColor[segments + 1];
            for (int i = 0; i <= segments; i++) {
                // Steps of 2π/32: i = 8 gives π/2, where cos is 0 and sin is the radius.
                double angle = i * 2 * Math.PI / segments;
                float cos = (float)Math.Cos(angle) * sphere.Radius;
                float sin = (float)Math.Sin(angle) * sphere.Radius;
                xy[i] = new VertexPositionColor(sphere.Center + new Vector3(cos, sin, 0), xyColor);
                xz[i] = new VertexPositionColor(sphere.Center + new Vector3(cos, 0, sin), xzColor);
                yz[i] = new VertexPositionColor(sphere.Center + new Vector3(0, cos, sin), yzColor);
            }

            device.VertexDeclaration = new VertexDeclaration(device, VertexPositionColor.VertexElements);
            BasicEffect effect = new BasicEffect(device, null);
            effect.VertexColorEnabled = true;
            // Identity, since the vertices already sit at world positions around sphere.Center.
            effect.World = Matrix.Identity;
            effect.View = view;
            effect.Projection = projection;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes) {
                pass.Begin();
                // A strip of 33 points gives 32 lines.
                device.DrawUserPrimitives(PrimitiveType.LineStrip, xy, 0, segments);
                device.DrawUserPrimitives(PrimitiveType.LineStrip, xz, 0, segments);
                device.DrawUserPrimitives(PrimitiveType.LineStrip, yz, 0, segments);
                pass.End();
            }
            effect.End();
        }
    }
}
