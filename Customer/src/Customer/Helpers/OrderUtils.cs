/*
 * Holds order-related constants and converts the destination keys used in orders to and from the
 * labels shown to the user. DestinationToString and StringToDestination are inverses for the three
 * known destinations. AllDestinationsAsString builds its list through DestinationToString, so the
 * labels are defined in one place.
 */
using System.Collections.Generic;
using Customer.Model.ExchangedMessages;

namespace Customer.Helpers
{
    public static class OrderUtils
    {
        public static readonly string SERVICETYPE_STANDARD = "standard";
        public static readonly string SERVICETYPE_PREMIUM = "premium";

        public static readonly string COMPANY_IDENTIFIER_SYSABEX = "sysabex";

        public static readonly int TIMEOUT_ACCEPTTAXI_SECONDS = 20;

        /// <summary>
        /// These keys are the switch cases below, which is why they are const, unlike the readonly
        /// fields above.
        /// </summary>
        public const string DESTINATION_CITY = "city";
        public const string DESTINATION_OUTSIDECITY = "outsidecity";
        public const string DESTINATION_AIRPORT = "airport";

        public static void ComputeTokenForOrder(ref NewOrderRequest orderToCompute)
        {
            string resultToken = "fake";
            orderToCompute.Token = resultToken;
        }


        /// <summary>
        /// An unknown key, including null, falls to the default case and gives an empty label.
        /// </summary>
        public static string DestinationToString(string destination)
        {
            switch (destination)
            {
                case DESTINATION_CITY:
                    return "In Oras";
                case DESTINATION_OUTSIDECITY:
                    return "In Afara Orasului";
                case DESTINATION_AIRPORT:
                    return "Aeroport";
                default:

                    return "";
            }
        }

        /// <summary>
        /// Unknown labels fall back to the city key rather than failing, so StringToDestination("")
        /// returns "city".
        /// </summary>
        public static string StringToDestination(string destination)
        {
            switch (destination)
            {
                case "In Oras":
                    return DESTINATION_CITY;
                case "In Afara Orasului":
                    return DESTINATION_OUTSIDECITY;
                case "Aeroport":
                    return DESTINATION_AIRPORT;
                default:
                    return  DESTINATION_CITY;
            }
        }

        /// <summary>
        /// The order follows the constants: city, outside city, then airport.
        /// </summary>
        public static List<string>AllDestinationsAsString()
        {
            return new List<string>()
            {
                OrderUtils.DestinationToString(OrderUtils.DESTINATION_CITY),
                OrderUtils.DestinationToString(OrderUtils.DESTINATION_OUTSIDECITY),
                OrderUtils.DestinationToString(OrderUtils.DESTINATION_AIRPORT)
            };
        }
    }
}
