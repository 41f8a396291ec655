namespace MelroRio.Server {

    /// <summary>
    /// Next reservation of the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class NextReservationRes
    {
        
        [Newtonsoft.Json.JsonProperty("nextReservation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Reservation NextReservation { get; set; }
    }
}
