// Plain headless stand-in for XNA Framework 3.1: game loop, components, services and the frame recorder.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework {
    public class GameTime {
        public TimeSpan ElapsedGameTime { get; internal set; }
    }

    public class GameServiceContainer : IServiceProvider {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        /// <summary>
        /// A second service of the same type replaces the first here; XNA throws instead.
        /// </summary>
        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type) => services.TryGetValue(type, out object o) ? o : null;
    }

    public class GameWindow {
        /// <summary>
        /// Always 800 by 600 here, whereas XNA reports the real window's client area.
        /// </summary>
        public Rectangle ClientBounds => new Rectangle(0, 0, 800, 600);
    }

    public class GameComponent {
        public GameComponent(Game game) { Game = game; }
        public Game Game { get; }
        public bool Enabled { get; set; } = true;
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent {
        public DrawableGameComponent(Game game) : base(game) { }
        public bool Visible { get; set; } = true;
        public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;
        public override void Initialize() {
            base.Initialize();
            LoadContent();
        }
        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
    }

    public class GameComponentCollection : Collection<GameComponent> {
    }

    public class GraphicsDeviceManager {
        public GraphicsDeviceManager(Game game) { game.graphics = this; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
    }

    public class Game {
        internal GraphicsDeviceManager graphics;
        bool exiting;
        int frame;
        readonly GameTime time = new GameTime();

        public Game() { Content = new Content.ContentManager(Services); }

        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public Content.ContentManager Content { get; set; }
        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public GameWindow Window { get; } = new GameWindow();
        public GraphicsDevice GraphicsDevice => graphics == null ? null : graphics.GraphicsDevice;

        protected virtual void Initialize() {
            for (int i = 0; i < Components.Count; i++) Components[i].Initialize();
        }

        protected virtual void Update(GameTime gameTime) {
            // Components run in list order here, while XNA orders them by UpdateOrder and
            // DrawOrder.
            foreach (GameComponent c in Components.ToArray()) if (c.Enabled) c.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) {
            foreach (DrawableGameComponent d in Components.OfType<DrawableGameComponent>().ToArray()) {
                if (d.Visible) d.Draw(gameTime);
            }
        }

        public void Exit() { exiting = true; }

        /// <summary>
        /// XNA's Run loops on a real clock until Exit. This one runs one frame and then reads
        /// standard input. Each line has an optional frame count (default 1) and the words Click,
        /// MouseX=n or exact Keys names. Those inputs are held for that many frames, and then the
        /// last frame's draw record is printed.
        /// </summary>
        public void Run() {
            if (graphics != null) graphics.GraphicsDevice = new GraphicsDevice();
            InputState.Reset();
            MediaPlayer.Reset();
            Initialize();
            RunFrames(1);
            Recorder.Print(frame);
            string line;
            while (!exiting && (line = System.Console.In.ReadLine()) != null) {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int n = 1, i = 0, dx = 0, v;
                if (t.Length > 0 && int.TryParse(t[0], out v)) { n = v; i = 1; }
                List<Keys> keys = new List<Keys>();
                bool click = false;
                Keys k;
                for (; i < t.Length; i++) {
                    if (t[i] == "Click") click = true;
                    else if (t[i].StartsWith("MouseX=") && int.TryParse(t[i].Substring(7), out v)) dx = v;
                    else if (Enum.TryParse(t[i], false, out k) && k.ToString() == t[i] && !keys.Contains(k)) keys.Add(k);
                }
                InputState.Keys = keys.ToArray();
                InputState.Click = click;
                InputState.OffsetX = dx;
                RunFrames(n);
                Recorder.Print(frame);
            }
        }

        void RunFrames(int n) {
            for (int i = 0; i < n && !exiting; i++) {
                frame++;
                time.ElapsedGameTime = TimeSpan.FromTicks(166667);
                Update(time);
                Recorder.Clear();
                Draw(time);
            }
        }
    }

    internal static class Recorder {
        static readonly List<string> items = new List<string>();
        static readonly List<string> sounds = new List<string>();
        static int meshes, lines;

        internal static void Clear() { items.Clear(); meshes = 0; lines = 0; }
        internal static void Item(string s) { items.Add(s); }
        internal static void Mesh() { meshes++; }
        internal static void Lines(int n) { lines += n; }
        internal static void Sound(string name) { sounds.Add(LastPart(name)); }

        internal static string LastPart(string name) => name.Split('\\', '/').Last(s => s.Length > 0);
        internal static string F(float f) => (f + 0f).ToString(f == Math.Floor(f) ? "0" : "0.0", CultureInfo.InvariantCulture);
        internal static string F(Vector2 v) => "(" + F(v.X) + "," + F(v.Y) + ")";

        internal static void Print(int frame) {
            Song song = MediaPlayer.Song;
            System.Console.Out.Write("frame " + frame + "\n" + string.Concat(items.Select(s => s + "\n"))
                + "meshes " + meshes + " lines " + lines + "\nsounds:" + string.Concat(sounds.Select(s => " " + s))
                + "\nmusic: " + (song == null ? "none" : LastPart(song.Name)) + " " + MediaPlayer.State + "\n");
            System.Console.Out.Flush();
            sounds.Clear();
        }
    }
}
