/*
 * Maps the big banner JSON: a band holding a list of cells, each with landscape and portrait image
 * URLs and a list of typed event links. BigBannerResult.FromJson parses it with
 * Converter.Settings, which the other FromJson methods in this namespace share.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace pritania.API
{
    public partial class BigBannerResult
    {
        [JsonProperty("band")]
        public BigBannerBand Band { get; set; }
    }

    public partial class BigBannerBand
    {
        [JsonProperty("celllist")]
        public BigBannerCell[] CellList { get; set; }
    }

    public partial class BigBannerCell
    {
        // 빅배너를 새로 갱신해야 하는지
        [JsonProperty("force_refresh")]
        public string ShouldRefresh { get; set; }

        [JsonProperty("image")]
        public BigBannerImage Image { get; set; }

        [JsonProperty("event_list")]
        public BigBannerEvent[] Events { get; set; }
    }

    public partial class BigBannerImage
    {
        [JsonProperty("landscape")]
        public BigBannerImageUrl Landscape { get; set; }

        [JsonProperty("portrait")]
        public BigBannerImageUrl Portrait { get; set; }

    }

    public partial class BigBannerImageUrl
    {
        [JsonProperty("background")]
        public string Background { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }


    public partial class BigBannerEvent
    {
        [JsonProperty("type")]
        public String Type { get; set; }
        [JsonProperty("url")]
        public String URL { get; set; }
    }

    public partial class BigBannerResult
    {
        /// <summary>
        /// Throws a JsonException on malformed text, and returns null when the text is the JSON
        /// literal null.
        /// </summary>
        public static BigBannerResult FromJson(string json) => JsonConvert.DeserializeObject<BigBannerResult>(json, Converter.Settings);
    }


    static class Converter
    {
        /// <summary>
        /// Ignore treats $id, $ref and $type as plain properties, and None keeps date-like text as
        /// strings. The ISO converter reads DateTime values that have no zone as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
