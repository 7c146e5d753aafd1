// Plain headless stand-in for XNA Framework 3.1: the content manager and its file loaders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content {
    public class ContentLoadException : Exception {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>
        /// The service provider is ignored here, unlike XNA, whose content manager gets its
        /// graphics device from it.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider) { }
        public string RootDirectory { get; set; } = "";

        public T Load<T>(string assetName) {
            object o;
            if (!loaded.TryGetValue(assetName, out o)) {
                string path = Path.Combine(RootDirectory ?? "", assetName.Replace('\\', Path.DirectorySeparatorChar));
                string dir = Path.GetDirectoryName(path), name = Path.GetFileName(path);
                if (dir == "") dir = ".";
                // Any file whose name, with or without extension, matches the asset is taken, a
                // .obj first for models; XNA reads only compiled .xnb assets.
                string file = !Directory.Exists(dir) ? null : Directory.GetFiles(dir)
                    .Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
                    .OrderBy(f => typeof(T) == typeof(Model) && !f.EndsWith(".obj"))
                    .ThenBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                if (file == null) throw new ContentLoadException("File not found: " + assetName);
                if (typeof(T) == typeof(Model)) o = LoadObj(file);
                else if (typeof(T) == typeof(SpriteFont)) o = LoadFont(file);
                else if (typeof(T) == typeof(Texture2D)) o = new Texture2D { Name = assetName };
                else if (typeof(T) == typeof(SoundEffect)) o = new SoundEffect { Name = assetName };
                else if (typeof(T) == typeof(Song)) o = new Song { Name = assetName };
                else throw new ContentLoadException("Unsupported type " + typeof(T).Name + ": " + assetName);
                loaded[assetName] = o;
            }
            return (T)o;
        }

        static float P(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static SpriteFont LoadFont(string file) {
            XDocument doc = XDocument.Load(file);
            XElement spacing = doc.Descendants("Spacing").FirstOrDefault();
            return new SpriteFont(P(doc.Descendants("Size").First().Value), spacing == null ? 0 : P(spacing.Value));
        }

        static Model LoadObj(string file) {
            List<Vector3> verts = new List<Vector3>();
            List<ushort> indices = new List<ushort>();
            foreach (string line in File.ReadLines(file)) {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0) continue;
                if (t[0] == "v") {
                    verts.Add(new Vector3(P(t[1]), P(t[2]), P(t[3])));
                } else if (t[0] == "f") {
                    ushort[] f = new ushort[t.Length - 1];
                    for (int i = 1; i < t.Length; i++) {
                        int n = int.Parse(t[i].Split('/')[0]);
                        f[i - 1] = (ushort)(n < 0 ? verts.Count + n : n - 1);
                    }
                    for (int i = 1; i + 1 < f.Length; i++) indices.AddRange(new[] { f[0], f[i], f[i + 1] });
                }
            }
            ModelBone root = new ModelBone { Transform = Matrix.Identity, Index = 0 };
            ModelMeshPart part = new ModelMeshPart { NumVertices = verts.Count, PrimitiveCount = indices.Count / 3, VertexStride = 12 };
            ModelMesh mesh = new ModelMesh {
                ParentBone = root,
                MeshParts = new List<ModelMeshPart> { part },
                IndexBuffer = new IndexBuffer { Indices = indices.ToArray() },
                VertexBuffer = new VertexBuffer { Vertices = verts.ToArray() },
                Effects = new List<BasicEffect> { new BasicEffect(null, null) },
                BoundingSphere = BoundingSphere.CreateFromPoints(verts)
            };
            return new Model { Bones = new ModelBoneCollection(new[] { root }), Meshes = new List<ModelMesh> { mesh } };
        }
    }
}
