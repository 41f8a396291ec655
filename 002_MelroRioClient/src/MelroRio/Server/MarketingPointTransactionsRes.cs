namespace MelroRio.Server {

    /// <summary>
    /// Marketing points and point transactions of the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class MarketingPointTransactionsRes
    {
        
        [Newtonsoft.Json.JsonProperty("marketingPoints", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MarketingPoints { get; set; }
        
        [Newtonsoft.Json.JsonProperty("marketingPointsCatchup", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int MarketingPointsCatchup { get; set; }
        
        [Newtonsoft.Json.JsonProperty("transactions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<MarketingPointTransaction> Transactions { get; set; }
    }
}
