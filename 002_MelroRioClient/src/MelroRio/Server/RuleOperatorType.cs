namespace MelroRio.Server {

    /// <summary>
    /// Operator Type used on expression rules
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum RuleOperatorType
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"And")]
        And = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Or")]
        Or = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Not")]
        Not = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Plus")]
        Plus = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Minus")]
        Minus = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Multiply")]
        Multiply = 5,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Divide")]
        Divide = 6,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Modulo")]
        Modulo = 7,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Equals")]
        Equals = 8,
        
        [System.Runtime.Serialization.EnumMember(Value = @"GreaterThan")]
        GreaterThan = 9,
        
        [System.Runtime.Serialization.EnumMember(Value = @"GreaterThanOrEquals")]
        GreaterThanOrEquals = 10,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LessThan")]
        LessThan = 11,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LessThanOrEquals")]
        LessThanOrEquals = 12,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LongerThan")]
        LongerThan = 13,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LongerThanOrEquals")]
        LongerThanOrEquals = 14,
        
        [System.Runtime.Serialization.EnumMember(Value = @"ShorterThan")]
        ShorterThan = 15,
        
        [System.Runtime.Serialization.EnumMember(Value = @"ShorterThanOrEquals")]
        ShorterThanOrEquals = 16,
        
        [System.Runtime.Serialization.EnumMember(Value = @"LengthEquals")]
        LengthEquals = 17,
        
        [System.Runtime.Serialization.EnumMember(Value = @"IsNullOrEmpty")]
        IsNullOrEmpty = 18,
        
        [System.Runtime.Serialization.EnumMember(Value = @"StartsWith")]
        StartsWith = 19,
        
        [System.Runtime.Serialization.EnumMember(Value = @"EndsWith")]
        EndsWith = 20,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Contains")]
        Contains = 21,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MatchesRegularExpression")]
        MatchesRegularExpression = 22,
        
        [System.Runtime.Serialization.EnumMember(Value = @"IsNullOrWhitespace")]
        IsNullOrWhitespace = 23,
        
        [System.Runtime.Serialization.EnumMember(Value = @"IIf")]
        IIf = 24,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Replace")]
        Replace = 25,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Concatenate")]
        Concatenate = 26,
    }
}
