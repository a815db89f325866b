namespace Customer.Helpers
{
    /// <summary>
    /// Where the app's servers are. The app's start hands them in before the App is built.
    /// </summary>
    public static class ServerSettings
    {
        /// <summary>
        /// Base address of the dispatch server, ending in '/'.
        /// </summary>
        public static string DispatchServerUrl { get; set; } = "https://cloud.dispatch.example/";

        /// <summary>
        /// Host that serves the driver pictures and the notification banners.
        /// </summary>
        public static string ResourcesHost { get; set; } = "cloud.sysabex.example";
    }
}
