namespace MelroRio.Server {

    /// <summary>
    /// Base data of the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BaseDataRes
    {
        
        [Newtonsoft.Json.JsonProperty("newsBanners", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<NewsBanner> NewsBanners { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaires", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Questionnaire> Questionnaires { get; set; }
        
        [Newtonsoft.Json.JsonProperty("donorCenters", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<DonorCenter> DonorCenters { get; set; }
        
        [Newtonsoft.Json.JsonProperty("links", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Link> Links { get; set; }
        
        [Newtonsoft.Json.JsonProperty("nextReservation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Reservation NextReservation { get; set; }
        
        [Newtonsoft.Json.JsonProperty("donorData", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Donor DonorData { get; set; }
        
        [Newtonsoft.Json.JsonProperty("donorInvitation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ReferralInvitation DonorInvitation { get; set; }
    }
}
