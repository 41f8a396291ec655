namespace MelroRio.Server {

    /// <summary>
    /// Referrals of the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ReferralsRes
    {
        
        [Newtonsoft.Json.JsonProperty("donorInvitation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ReferralInvitation DonorInvitation { get; set; }
        
        [Newtonsoft.Json.JsonProperty("referrals", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Referral> Referrals { get; set; }
    }
}
