// Plain headless stand-in for XNA Framework 3.1: sound effects, songs and the media player.
namespace Microsoft.Xna.Framework.Audio {
    public class SoundEffect {
        public string Name { get; internal set; }
        public void Play() { Recorder.Sound(Name); }
    }
}

namespace Microsoft.Xna.Framework.Media {
    public enum MediaState { Stopped, Playing, Paused }

    public class Song {
        public string Name { get; internal set; }
    }

    public static class MediaPlayer {
        internal static Song Song;
        public static bool IsRepeating { get; set; }
        public static float Volume { get; set; } = 1f;
        public static MediaState State { get; private set; }

        /// <summary>
        /// Only records the song and marks it Playing; no sound starts, unlike XNA, where playback
        /// begins.
        /// </summary>
        public static void Play(Song song) {
            Song = song;
            State = MediaState.Playing;
        }
        public static void Pause() { if (State == MediaState.Playing) State = MediaState.Paused; }
        public static void Resume() { if (State == MediaState.Paused) State = MediaState.Playing; }
        public static void Stop() { State = MediaState.Stopped; }

        internal static void Reset() {
            Song = null;
            State = MediaState.Stopped;
        }
    }
}
