namespace MelroRio.Server {

    /// <summary>
    /// Pending login waiting for its verification code
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LoginRes
    {
        
        [Newtonsoft.Json.JsonProperty("loginId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid LoginId { get; set; }
        
        /// <summary>
        /// Instructions for the verification (HTML)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("instructionsText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InstructionsText { get; set; }
        
        [Newtonsoft.Json.JsonProperty("remainingTries", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int RemainingTries { get; set; }
        
        /// <summary>
        /// End of validity of the verification code (UTC)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("validTo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime ValidTo { get; set; }
    }
}
