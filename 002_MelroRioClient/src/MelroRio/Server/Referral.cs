namespace MelroRio.Server {

    /// <summary>
    /// Donor referred by the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class Referral
    {
        
        [Newtonsoft.Json.JsonProperty("donorName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DonorName { get; set; }
        
        [Newtonsoft.Json.JsonProperty("donorSource", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DonorSource { get; set; }
        
        [Newtonsoft.Json.JsonProperty("countOfDonations", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int CountOfDonations { get; set; }
    }
}
