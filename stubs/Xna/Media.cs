// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Media): no music is made,
// the player only keeps its state, volume and repeat setting.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song() { }
    }

    public static class MediaPlayer
    {
        public static MediaState State { get; private set; }
        public static float Volume { get; set; }
        public static bool IsRepeating { get; set; }

        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                State = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                State = MediaState.Playing;
            }
        }
    }
}
