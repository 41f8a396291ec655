namespace MelroRio.Server {

    /// <summary>
    /// Fields sent with every request, describing the app and the device
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class GenericRequest
    {
        
        [Newtonsoft.Json.JsonProperty("appVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppVersion { get; set; }
        
        [Newtonsoft.Json.JsonProperty("timeZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeZoneId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceIdiom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceIdiom { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceManufacturer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceManufacturer { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceModel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceModel { get; set; }
        
        [Newtonsoft.Json.JsonProperty("devicePlatform", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DevicePlatform { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceVendorId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceVendorId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("deviceVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeviceVersion { get; set; }
        
        /// <summary>
        /// Push notification token, null when push notifications are unavailable
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notificationToken", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NotificationToken { get; set; }
        
        /// <summary>
        /// Time of the request (UTC)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("requestTimestamp", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime RequestTimestamp { get; set; }
    }
}
