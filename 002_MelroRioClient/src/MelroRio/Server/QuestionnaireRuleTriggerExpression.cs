namespace MelroRio.Server {

    /// <summary>
    /// Trigger expression of a questionnaire rule
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class QuestionnaireRuleTriggerExpression
    {
        
        [Newtonsoft.Json.JsonProperty("triggerExpressionId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long TriggerExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("operatorType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperatorType OperatorType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("resultOperandType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType ResultOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstTriggerExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? FirstTriggerExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? FirstPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? FirstOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FirstValue { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondTriggerExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SecondTriggerExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SecondPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? SecondOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SecondValue { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdTriggerExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? ThirdTriggerExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? ThirdPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? ThirdOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ThirdValue { get; set; }
    }
}
