namespace Customer.Model.ExchangedMessages
{
    /// <summary>
    /// Base type for responses; zero means success.
    /// </summary>
    public class StatusResponse
    {
        //flag indicating success or an error value
        public int StatusCode { get; set; }

        //empty if StatusCode==0 [success]
        //if StatusCode!=0 [error], this message might be displayed in app
        public string StatusMessage { get; set; }
    }
}
