namespace MelroRio.Server {

    /// <summary>
    /// Action Type of a questionnaire rule
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum RuleActionType
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"Default")]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Style")]
        Style = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Set")]
        Set = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Validate")]
        Validate = 3,
    }
}
