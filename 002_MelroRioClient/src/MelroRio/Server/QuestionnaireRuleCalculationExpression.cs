namespace MelroRio.Server {

    /// <summary>
    /// Calculation expression of a questionnaire rule
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class QuestionnaireRuleCalculationExpression
    {
        
        [Newtonsoft.Json.JsonProperty("calculationExpressionId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long CalculationExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("operatorType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperatorType OperatorType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("resultOperandType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType ResultOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstCalculationExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? FirstCalculationExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? FirstPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? FirstOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("firstValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FirstValue { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondCalculationExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SecondCalculationExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SecondPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? SecondOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("secondValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SecondValue { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdCalculationExpressionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? ThirdCalculationExpressionId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdPartId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? ThirdPartId { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdOperandType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public RuleOperandType? ThirdOperandType { get; set; }
        
        [Newtonsoft.Json.JsonProperty("thirdValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ThirdValue { get; set; }
    }
}
