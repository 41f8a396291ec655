namespace MelroRio.Server {

    /// <summary>
    /// Operand Type used on expression rules
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum RuleOperandType
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"String")]
        String = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Integer")]
        Integer = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Decimal")]
        Decimal = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Boolean")]
        Boolean = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"DateTime")]
        DateTime = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"TimeSpan")]
        TimeSpan = 5,
    }
}
