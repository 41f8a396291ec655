namespace MelroRio.Server {

    /// <summary>
    /// Request for the base data of the donor
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BaseDataReq : GenericAuthorizedRequest
    {
    }
}
