// Stand-in for the Amazon Product Advertising API helpers that ajaxjson calls: a request signer
// (HMAC-SHA256 over the sorted query, as the API asks) and a reader of one <Item> of its answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace AmazonProductAdvtApi
{
    public class SignedRequestHelper
    {
        readonly string _accessKeyId;
        readonly byte[] _secret;
        readonly string _destination;

        public SignedRequestHelper(string accessKeyId, string secretKey, string destination)
        {
            _accessKeyId = accessKeyId;
            _secret = Encoding.UTF8.GetBytes(secretKey);
            _destination = destination.ToLowerInvariant();
        }

        static string Encode(string text) => Uri.EscapeDataString(text ?? "");

        /// <summary>
        /// The request's URL with its key, time stamp and signature.
        /// </summary>
        public string Sign(IDictionary<string, string> request)
        {
            var query = new SortedDictionary<string, string>(request, StringComparer.Ordinal)
            {
                ["AWSAccessKeyId"] = _accessKeyId,
                ["Timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")
            };
            string canonical = string.Join("&", query.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            using (var hmac = new HMACSHA256(_secret))
            {
                string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes("GET\n" + _destination + "\n/onca/xml\n" + canonical)));
                return "http://" + _destination + "/onca/xml?" + canonical + "&Signature=" + Encode(signature);
            }
        }
    }
}

namespace amazonhelper
{
    /// <summary>
    /// What the site shows of one item found: its title, page with the associate tag, image and price.
    /// </summary>
    public class amazonitem
    {
        public amazonitem(XmlNode itemNode, string associateTag)
        {
            string Text(string name) => itemNode.SelectSingleNode(".//*[local-name()='" + name + "']")?.InnerText ?? "";
            ASIN = Text("ASIN");
            Title = Text("Title");
            DetailPageURL = Text("DetailPageURL");
            if (DetailPageURL.Length > 0 && !DetailPageURL.Contains("tag="))
                DetailPageURL += (DetailPageURL.Contains("?") ? "&" : "?") + "tag=" + Uri.EscapeDataString(associateTag);
            ImageURL = itemNode.SelectSingleNode(".//*[local-name()='MediumImage']/*[local-name()='URL']")?.InnerText ?? "";
            Price = Text("FormattedPrice");
        }

        public string ASIN { get; set; }
        public string Title { get; set; }
        public string DetailPageURL { get; set; }
        public string ImageURL { get; set; }
        public string Price { get; set; }
    }
}
