namespace MelroRio.Server {

    /// <summary>
    /// New reservation of a slot
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class CreateReservationReq : GenericAuthorizedRequest
    {
        
        [Newtonsoft.Json.JsonProperty("donorId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long DonorId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("slotId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long SlotId { get; set; }
    }
}
