namespace MelroRio.Server {

    /// <summary>
    /// Request for the available slots of a donor center
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ReservationSlotsReq : GenericAuthorizedRequest
    {
        
        [Newtonsoft.Json.JsonProperty("donorCenterId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long DonorCenterId { get; set; }
        
        /// <summary>
        /// Start of the range (UTC)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dateFrom", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime DateFrom { get; set; }
        
        /// <summary>
        /// End of the range (UTC)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dateTo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime DateTo { get; set; }
    }
}
