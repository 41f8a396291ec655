namespace MelroRio.Server {

    /// <summary>
    /// Log-off of the device
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LogOffReq : GenericAuthorizedRequest
    {
    }
}
