/*
 * Defines the JSON bodies for a card-payment provider's authorization and customer-creation calls,
 * with Newtonsoft.Json attributes mapping each property to its snake_case field name. An
 * authorization request nests a payment method (type, token, CVV), a card-entry indicator and
 * browser details for 3-D Secure. The response describes the authorization back with card
 * metadata, the provider's outcome, a redirection and an amount. Customer creation sends a
 * reference, names and email, and the reply adds an id and timestamps.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace Customer.Model.ExchangedMessages.PayUExchangedMessages
{
    /// <summary>
    /// Top-level authorization body; its reconciliation id has a matching field in
    /// CreateAuthorizationResponse.
    /// </summary>
    public class CreateAuthorizationRequest
    {
        [Newtonsoft.Json.JsonProperty("reconciliation_id")]
        public string ReconciliationId { get; set; }

        [Newtonsoft.Json.JsonProperty("payment_method")]
        public PaymentMethod PaymentMethod { get; set; }

        [Newtonsoft.Json.JsonProperty("merchant_site_url")]
        public string MerchantSiteUrl { get; set; }

        [Newtonsoft.Json.JsonProperty("cof_transaction_indicators")]
        public CofTransactionIndicators CofTransactionIndicators { get; set; }

        [Newtonsoft.Json.JsonProperty("three_d_secure_attributes")]
        public ThreeDSecureAttributes ThreeDSecureAttributes { get; set; }
    }

    /// <summary>
    /// Card-on-file indicator; only the card entry mode is sent.
    /// </summary>
    public class CofTransactionIndicators
    {
        [Newtonsoft.Json.JsonProperty("card_entry_mode")]
        public string CardEntryMode { get; set; }
    }
    /// <summary>
    /// Puts the browser details under the "internal" key of the 3-D Secure attributes.
    /// </summary>
    public class ThreeDSecureAttributes
    {
        [Newtonsoft.Json.JsonProperty("internal")]
        public Internal Internal { get; set; }
    }

    /// <summary>
    /// Browser details for 3-D Secure. Color depth, screen size and time zone are strings here, so
    /// numeric values must be written as text before they are set.
    /// </summary>
    public class Internal
    {
        [Newtonsoft.Json.JsonProperty("browser_header")]
        public string BrowserHeader { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_java_enabled")]
        public bool BrowserJavaEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_language")]
        public string BrowserLanguage { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_color_depth")]
        public string BrowserColorDepth { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_screen_height")]
        public string BrowserScreenHeight { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_screen_width")]
        public string BrowserScreenWidth { get; set; }

        [Newtonsoft.Json.JsonProperty("browser_time_zone")]
        public string BrowserTimeZone { get; set; }
    }

    /// <summary>
    /// Payment method to authorize: a method type, a card token, and the card's CVV sent alongside
    /// the token.
    /// </summary>
    public class PaymentMethod
    {
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("token")]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("credit_card_cvv")]
        public string CreditCardCvv { get; set; }
    }



    /// <summary>
    /// Authorization as returned. Timestamps stay as raw strings, so no date parsing happens on
    /// deserialization.
    /// </summary>
    public class CreateAuthorizationResponse
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("created")]
        public string Created { get; set; }

        [Newtonsoft.Json.JsonProperty("reconciliation_id")]
        public string ReconciliationId { get; set; }

        /// <summary>
        /// Nested objects stay null whenever the reply omits their field, because Newtonsoft.Json
        /// leaves missing properties unset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("provider_specific_data")]
        public ProviderSpecificData ProviderSpecificData { get; set; }

        /// <summary>
        /// Typed as AuthorizationPaymentMethod, which carries card details that the request's
        /// PaymentMethod lacks.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("payment_method")]
        public AuthorizationPaymentMethod PaymentMethod { get; set; }

        /// <summary>
        /// The outcome is a single status string inside Result.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("result")]
        public Result Result { get; set; }

        [Newtonsoft.Json.JsonProperty("provider_data")]
        public ProviderData ProviderData { get; set; }

        [Newtonsoft.Json.JsonProperty("redirection")]
        public Redirection Redirection { get; set; }

        [Newtonsoft.Json.JsonProperty("amount")]
        public long Amount { get; set; }

        [Newtonsoft.Json.JsonProperty("provider_configuration")]
        public ProviderConfiguration ProviderConfiguration { get; set; }
    }



    /// <summary>
    /// Card metadata the reply reports; PassLuhnValidation stays false if the field is missing.
    /// </summary>
    public class AuthorizationPaymentMethod
    {
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("token")]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("token_type")]
        public string TokenType { get; set; }

        [Newtonsoft.Json.JsonProperty("holder_name")]
        public string HolderName { get; set; }

        [Newtonsoft.Json.JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        /// <summary>
        /// The attribute, not the C# name with its underscore, decides that the JSON field is
        /// last_4_digits.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("last_4_digits")]
        public string Last4_Digits { get; set; }

        [Newtonsoft.Json.JsonProperty("pass_luhn_validation")]
        public bool PassLuhnValidation { get; set; }

        [Newtonsoft.Json.JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [Newtonsoft.Json.JsonProperty("bin_number")]
        public string BinNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("vendor")]
        public string Vendor { get; set; }

        [Newtonsoft.Json.JsonProperty("issuer")]
        public string Issuer { get; set; }

        [Newtonsoft.Json.JsonProperty("card_type")]
        public string CardType { get; set; }

        [Newtonsoft.Json.JsonProperty("level")]
        public string Level { get; set; }

        [Newtonsoft.Json.JsonProperty("country_code")]
        public string CountryCode { get; set; }

        [Newtonsoft.Json.JsonProperty("created")]
        public string Created { get; set; }
    }

    /// <summary>
    /// Provider outcome details: name, response code, description, raw response text and external
    /// id.
    /// </summary>
    public class ProviderData
    {
        [Newtonsoft.Json.JsonProperty("provider_name")]
        public string ProviderName { get; set; }

        [Newtonsoft.Json.JsonProperty("response_code")]
        public string ResponseCode { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("raw_response")]
        public string RawResponse { get; set; }

        [Newtonsoft.Json.JsonProperty("external_id")]
        public string ExternalId { get; set; }
    }

    /// <summary>
    /// Declares no properties, so any fields under provider_specific_data are dropped on
    /// deserialization.
    /// </summary>
    public class ProviderSpecificData
    {
    }

    /// <summary>
    /// Redirect details with their own id, creation time, merchant site URL and target URL.
    /// </summary>
    public class Redirection
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("created")]
        public string Created { get; set; }

        [Newtonsoft.Json.JsonProperty("merchant_site_url")]
        public string MerchantSiteUrl { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }
    }

    public class Result
    {
        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }
    }







    /// <summary>
    /// Body for creating a customer at the provider from a reference, first and last name and
    /// email.
    /// </summary>
    public class CreateCustomerRequest
    {
        [Newtonsoft.Json.JsonProperty("customer_reference")]
        public string CustomerReference { get; set; }

        [Newtonsoft.Json.JsonProperty("first_name")]
        public string FirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("last_name")]
        public string LastName { get; set; }

        [Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; }
    }




    /// <summary>
    /// Customer as returned, adding the provider id and the created and modified timestamps as raw
    /// strings.
    /// </summary>
    public class CreateCustomerResponse
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("created")]
        public string Created { get; set; }

        [Newtonsoft.Json.JsonProperty("modified")]
        public string Modified { get; set; }

        [Newtonsoft.Json.JsonProperty("customer_reference")]
        public string CustomerReference { get; set; }

        [Newtonsoft.Json.JsonProperty("first_name")]
        public string FirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("last_name")]
        public string LastName { get; set; }

        [Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; }
    }
}
