namespace MelroRio.Server {

    /// <summary>
    /// Cancellation of a reservation
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CancelReservationReq : GenericAuthorizedRequest
    {
        
        [Newtonsoft.Json.JsonProperty("donorId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long DonorId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("mobileUserId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long MobileUserId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("reservationId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long ReservationId { get; set; }
    }
}
