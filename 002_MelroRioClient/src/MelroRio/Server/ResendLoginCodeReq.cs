namespace MelroRio.Server {

    /// <summary>
    /// Request to send the verification code of a pending login again
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ResendLoginCodeReq : GenericRequest
    {
        
        [Newtonsoft.Json.JsonProperty("loginId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid LoginId { get; set; }
    }
}
