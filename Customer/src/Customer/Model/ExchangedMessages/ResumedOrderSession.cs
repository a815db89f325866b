/*
 * State of a resumed order: chat history, approach and arrival flags, and the car's coordinates.
 * The constructor stamps EntryDate with the local time and starts an empty chat history.
 */
using System;
using System.Collections.Generic;

namespace Customer.Model.ExchangedMessages
{
    public class ResumedOrderSession
    {
        public DateTime EntryDate { get; set; }
        public List<ConversationModel> ChatHistory { get; set; }

        //server=>app
        public bool IsApproaching { get; set; }
        public bool HasArrived { get; set; }
        public GpsCoordinates CarCoords { get; set; }



        public ResumedOrderSession()
        {
            EntryDate = DateTime.Now;
            ChatHistory = new List<ConversationModel>();
        }
    }
}
