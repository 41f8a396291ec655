namespace MelroRio.Server {

    /// <summary>
    /// Fields sent with every request of a registered device
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class GenericAuthorizedRequest : GenericRequest
    {
        
        /// <summary>
        /// Device lookup id and the hash of the device id and the request time, as "{lookupId}:{hash}"
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deviceSecret", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceSecret { get; set; }
    }
}
