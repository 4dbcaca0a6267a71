// Stand-in for the Unity engine: AudioListener's global volume and pause, which the game sets to mute its sound.
namespace UnityEngine
{
    public static class AudioListener
    {
        static float listenerVolume = 1f;

        /// <summary>The volume of all sound, from 0 to 1 (1 at start).</summary>
        public static float volume
        {
            get { return listenerVolume; }
            set { listenerVolume = value; }
        }

        /// <summary>Whether all sound is paused.</summary>
        public static bool pause { get; set; }

        internal static void Reset()
        {
            listenerVolume = 1f;
            pause = false;
        }
    }
}
