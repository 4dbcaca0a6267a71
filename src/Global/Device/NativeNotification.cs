namespace CIG
{
    /// <summary>
    /// A local notification as the device schedules it: when, its title and text, its sound and the app badge it sets
    /// </summary>
    public class NativeNotification
    {
        public NativeNotification(double seconds, string title, string text, bool sound, int badge)
        {
            Seconds = seconds;
            Title = title;
            Text = text;
            Sound = sound;
            Badge = badge;
        }

        public double Seconds { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public bool Sound { get; private set; }
        public int Badge { get; private set; }
    }
}
