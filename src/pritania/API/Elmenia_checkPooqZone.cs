/*
 * Maps the reply of the first, query-only check call: zone id and type, banner, product and footer
 * texts, flags kept as strings, a count, and a list of linked images. PooqzoneCheckResult.FromJson
 * parses it with the shared Converter.Settings. ParseStringConverter lets each list item's
 * OrderNumber arrive as a quoted number.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace pritania.API
{
    public partial class PooqzoneCheckResult
    {
        [JsonProperty("pooqzoneid")]
        public string Pooqzoneid { get; set; }

        [JsonProperty("pooqzonetype")]
        public string Pooqzonetype { get; set; }

        [JsonProperty("targetdomain")]
        public string Targetdomain { get; set; }

        [JsonProperty("productimage")]
        public string Productimage { get; set; }

        [JsonProperty("BannerLinkUrl")]
        public string BannerLinkUrl { get; set; }

        [JsonProperty("BannerImageUrl")]
        public string BannerImageUrl { get; set; }

        [JsonProperty("merchantMessage")]
        public string MerchantMessage { get; set; }

        [JsonProperty("productMessage1")]
        public string ProductMessage1 { get; set; }

        [JsonProperty("productMessage2")]
        public string ProductMessage2 { get; set; }

        [JsonProperty("buttonMessage")]
        public string ButtonMessage { get; set; }

        [JsonProperty("producttype")]
        public string Producttype { get; set; }

        [JsonProperty("agencyname")]
        public string Agencyname { get; set; }

        [JsonProperty("pincode")]
        public string Pincode { get; set; }

        [JsonProperty("footertext")]
        public string Footertext { get; set; }

        [JsonProperty("footerimage")]
        public string Footerimage { get; set; }

        [JsonProperty("footerlink")]
        public string Footerlink { get; set; }

        /// <summary>
        /// Flags arrive as strings, so callers compare text rather than read a bool.
        /// </summary>
        [JsonProperty("isPlayycomic")]
        public string IsPlayycomic { get; set; }

        [JsonProperty("isplayymovie")]
        public string IsPlayymovie { get; set; }

        [JsonProperty("IP")]
        public string Ip { get; set; }

        /// <summary>
        /// Unlike OrderNumber, count is a plain long with no custom converter.
        /// </summary>
        [JsonProperty("count")]
        public long Count { get; set; }

        /// <summary>
        /// Stays null when the list key is absent from the reply.
        /// </summary>
        [JsonProperty("list")]
        public PooqzoneCheckResultList[] List { get; set; }
    }

    public partial class PooqzoneCheckResultList
    {
        /// <summary>
        /// The converter turns "12" into 12. Text that is not a whole number makes long.Parse throw
        /// a FormatException, which stops the whole parse.
        /// </summary>
        [JsonProperty("OrderNumber")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long OrderNumber { get; set; }

        [JsonProperty("ImageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("pooqzoneType")]
        public string PooqzoneType { get; set; }

        [JsonProperty("Alt")]
        public string Alt { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("LinkUrl")]
        public string LinkUrl { get; set; }
    }

    public partial class PooqzoneCheckResult
    {
        public static PooqzoneCheckResult FromJson(string json) => JsonConvert.DeserializeObject<PooqzoneCheckResult>(json, Converter.Settings);
    }

    /// <summary>
    /// Reads a number sent as a JSON string, e.g. "7", into a long, and writes it back as a string.
    /// </summary>
    internal class ParseStringConverter : JsonConverter
    {
        /// <summary>
        /// Accepts only long targets.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(long);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // Reads the token as a string first, so a null token hands long.Parse a null and it
            // throws.
            return long.Parse(serializer.Deserialize<string>(reader));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes 12 back as "12", so a round trip keeps the quoted form.
            serializer.Serialize(writer, value.ToString());
        }
    }
}
