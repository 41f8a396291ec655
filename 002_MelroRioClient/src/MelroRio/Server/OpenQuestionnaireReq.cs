namespace MelroRio.Server {

    /// <summary>
    /// Request for the content of a questionnaire
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OpenQuestionnaireReq : GenericAuthorizedRequest
    {
        
        [Newtonsoft.Json.JsonProperty("questionnaireId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long QuestionnaireId { get; set; }
    }
}
