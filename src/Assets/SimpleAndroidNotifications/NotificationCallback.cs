/*
 * Holds a notification's integer id and its string data payload.
 */
namespace Assets.SimpleAndroidNotifications
{
    public class NotificationCallback
    {
        public int Id;
        public string Data;
    }
}
