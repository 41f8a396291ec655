namespace MelroRio.Server {

    /// <summary>
    /// Available slots of a donor center
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ReservationSlotsRes
    {
        
        [Newtonsoft.Json.JsonProperty("availableSlots", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Slot> AvailableSlots { get; set; }
    }
}
