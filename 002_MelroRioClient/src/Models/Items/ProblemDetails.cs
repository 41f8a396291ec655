/*
 * Data shape for an error response body in the problem-details form, mapping its lowercase JSON
 * keys; Status is nullable, so an absent status stays null.
 */
using Newtonsoft.Json;

namespace MelroRio.Client.Models.Items
{
    public class ProblemDetails
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("status")]
        public int? Status { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("instance")]
        public string Instance { get; set; }
    }
}
