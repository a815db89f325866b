namespace Customer.Model
{
    /// <summary>
    /// A message from the dispatch server, shown in NotificationModalPage.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string BannerPicture { get; set; }
    }
}
