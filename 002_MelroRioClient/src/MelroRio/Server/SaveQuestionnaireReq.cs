namespace MelroRio.Server {

    /// <summary>
    /// Answers of a questionnaire to save
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SaveQuestionnaireReq : GenericAuthorizedRequest
    {
        
        [Newtonsoft.Json.JsonProperty("questionnaireId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long QuestionnaireId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaireData", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnairePartData> QuestionnaireData { get; set; } = new System.Collections.ObjectModel.Collection<QuestionnairePartData>();
    }
}
