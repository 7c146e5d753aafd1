// Plain headless stand-in for XNA Framework 3.1: graphics device, sprites, effects and models.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics {
    public enum Blend { One, Zero, SourceAlpha, InverseSourceAlpha }
    public enum PrimitiveType { PointList, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None, FlipHorizontally, FlipVertically }

    public class RenderState {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }

    public class GraphicsDevice {
        public RenderState RenderState { get; } = new RenderState();
        public VertexDeclaration VertexDeclaration { get; set; }
        public void Clear(Color color) { }
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) {
            // Nothing is drawn, unlike XNA, which renders every primitive type. Only line-list and
            // line-strip primitive counts are added to the printed line total.
            if (primitiveType == PrimitiveType.LineList || primitiveType == PrimitiveType.LineStrip) Recorder.Lines(primitiveCount);
        }
    }

    public struct VertexElement {
    }

    public class VertexDeclaration {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
    }

    public struct VertexPositionColor {
        public Vector3 Position;
        public Color Color;
        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }
        public static readonly VertexElement[] VertexElements = new VertexElement[2];
    }

    public class EffectPool {
    }

    public class EffectPass {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique {
        public List<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    public class BasicEffect {
        public BasicEffect(GraphicsDevice device, EffectPool pool) { World = View = Projection = Matrix.Identity; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public EffectTechnique CurrentTechnique { get; } = new EffectTechnique();
        public void EnableDefaultLighting() { }
        public void Begin() { }
        public void End() { }
    }

    public class SpriteFont {
        readonly float advance;
        internal SpriteFont(float size, float spacing) {
            LineSpacing = (int)Math.Ceiling(size * 1.5);
            Spacing = spacing;
            advance = size * 0.6f + spacing;
        }
        public int LineSpacing { get; set; }
        public float Spacing { get; set; }
        /// <summary>
        /// Sizes come from a fixed advance per character of the longest line, not from glyph widths
        /// as in XNA. The advance is 0.6 times the font size plus Spacing: size 10 with spacing 0
        /// gives 6 per character and 15 per line.
        /// </summary>
        public Vector2 MeasureString(string text) {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * advance, lines.Length * LineSpacing);
        }
    }

    public class Texture2D {
        public string Name { get; set; }
    }

    public class SpriteBatch {
        public SpriteBatch(GraphicsDevice device) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color) {
            Recorder.Item("text \"" + text + "\" " + Recorder.F(position) + " " + color);
        }
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth) {
            // Rotation, origin, scale, effects and layer depth are ignored here, while XNA applies
            // them.
            DrawString(font, text, position, color);
        }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) {
            Rectangle r = sourceRectangle.GetValueOrDefault();
            string rect = sourceRectangle == null ? "[]" : "[" + r.X + "," + r.Y + "," + r.Width + "," + r.Height + "]";
            Recorder.Item("texture " + texture.Name + " " + rect + " " + Recorder.F(position) + " " + color);
        }
    }

    public class ModelBone {
        public Matrix Transform;
        public ModelBone Parent;
        public int Index;
    }

    public class ModelBoneCollection : ReadOnlyCollection<ModelBone> {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }
    }

    public class ModelMeshPart {
        public int NumVertices, PrimitiveCount, StartIndex, StreamOffset, BaseVertex, VertexStride;
    }

    public class IndexBuffer {
        internal ushort[] Indices;
        public void GetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount) {
            Array.Copy((T[])(object)Indices, offsetInBytes / sizeof(ushort), data, startIndex, elementCount);
        }
    }

    public class VertexBuffer {
        internal Vector3[] Vertices;
        public void GetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride) {
            Array.Copy((T[])(object)Vertices, offsetInBytes / vertexStride, data, startIndex, elementCount);
        }
    }

    public class ModelMesh {
        public ModelBone ParentBone;
        public List<ModelMeshPart> MeshParts;
        public IndexBuffer IndexBuffer;
        public VertexBuffer VertexBuffer;
        public List<BasicEffect> Effects;
        public BoundingSphere BoundingSphere;
        /// <summary>
        /// Only counts the mesh for the printed total; XNA renders it with its effects.
        /// </summary>
        public void Draw() { Recorder.Mesh(); }
    }

    public class Model {
        public ModelBoneCollection Bones;
        public List<ModelMesh> Meshes;
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destination) {
            for (int i = 0; i < Bones.Count; i++) {
                Matrix m = Bones[i].Transform;
                for (ModelBone p = Bones[i].Parent; p != null; p = p.Parent) m = m * p.Transform;
                destination[i] = m;
            }
        }
    }
}
