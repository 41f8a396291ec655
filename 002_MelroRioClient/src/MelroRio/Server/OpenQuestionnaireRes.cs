namespace MelroRio.Server {

    /// <summary>
    /// Content of a questionnaire
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OpenQuestionnaireRes
    {
        
        [Newtonsoft.Json.JsonProperty("questionnaireParts", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnairePart> QuestionnaireParts { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaireRules", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnaireRule> QuestionnaireRules { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaireDictionaries", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnaireDictionary> QuestionnaireDictionaries { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaireRuleTriggerExpressions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnaireRuleTriggerExpression> QuestionnaireRuleTriggerExpressions { get; set; }
        
        [Newtonsoft.Json.JsonProperty("questionnaireRuleCalculationExpressions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QuestionnaireRuleCalculationExpression> QuestionnaireRuleCalculationExpressions { get; set; }
    }
}
