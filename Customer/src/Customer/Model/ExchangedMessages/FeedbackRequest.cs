/*
 * Feedback text sent together with the platform, app version, OS version and phone model.
 */
namespace Customer.Model.ExchangedMessages
{
    public class FeedbackRequest
    {
        public string FeedbackMessage { get; set; }

        public string Platform { get; set; }
        public string AppVer { get; set; }
        public string OSVer { get; set; }
        public string PhoneModel { get; set; }
    }
}
