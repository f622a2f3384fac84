/*
 * Maps the launcher banner reply: a result object with a count and a list of entries, each holding
 * an image, text, link, target and analysis URL. It is parsed through the shared
 * Converter.Settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace pritania.API
{
    public partial class LauncherBannerData
    {
        [JsonProperty("result")]
        public LauncherBannerDataResult Result { get; set; }
    }

    public partial class LauncherBannerData
    {
        public static LauncherBannerData FromJson(string json) => JsonConvert.DeserializeObject<LauncherBannerData>(json, Converter.Settings);
    }

    public partial class LauncherBannerDataResult
    {
        /// <summary>
        /// Count stays a string, as sent, and nothing checks it against the list length.
        /// </summary>
        [JsonProperty("count")]
        public string Count { get; set; }

        [JsonProperty("list")]
        public LauncherBannerDataResultList[] List { get; set; }
    }

    public partial class LauncherBannerDataResultList
    {
        /// <summary>
        /// The image text is turned into a Uri, while the other links stay strings.
        /// </summary>
        [JsonProperty("image")]
        public Uri Image { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("linkurl")]
        public string Linkurl { get; set; }

        [JsonProperty("target")]
        public string Target { get; set; }

        [JsonProperty("analysisurl")]
        public string Analysisurl { get; set; }

    }
}
