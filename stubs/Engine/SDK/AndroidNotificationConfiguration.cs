// Stand-in for Prime31.AndroidNotificationConfiguration (Prime31 Etcetera plugin, not available here).
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string largeIcon;
        public string smallIcon;
        public bool sound;
        public bool vibrate;
        public int cancelsNotificationId = -1;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
