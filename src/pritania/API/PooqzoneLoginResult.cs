/*
 * Holds the credential, uno and age from the login reply, all as strings; GetCredential builds it
 * with FromJson only on a 200 status.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using pritania.Utils;

namespace pritania.API
{
    public partial class PooqzoneLoginResult
    {
        [JsonProperty("credential")]
        public string Credential { get; set; }

        // 고유 넘버.
        [JsonProperty("uno")]
        public string Uno { get; set; }

        // 몇살인지
        [JsonProperty("age")]
        public string Age { get; set; }
    }

    public partial class PooqzoneLoginResult
    {
        /// <summary>
        /// Uses the same Converter.Settings as the other reply types.
        /// </summary>
        public static PooqzoneLoginResult FromJson(string json) => JsonConvert.DeserializeObject<PooqzoneLoginResult>(json, Converter.Settings);
    }
}
