namespace MelroRio.Server {

    /// <summary>
    /// Type of a questionnaire part
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum QuestionnairePartType
    {
        
        [System.Runtime.Serialization.EnumMember(Value = @"Title1")]
        Title1 = 0,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Title2")]
        Title2 = 1,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Title3")]
        Title3 = 2,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Annotation")]
        Annotation = 3,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Paragraph")]
        Paragraph = 4,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Group")]
        Group = 5,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Frame")]
        Frame = 6,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Spacer")]
        Spacer = 7,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Line")]
        Line = 8,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Switch")]
        Switch = 9,
        
        [System.Runtime.Serialization.EnumMember(Value = @"DropDown")]
        DropDown = 10,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Integer")]
        Integer = 11,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Decimal")]
        Decimal = 12,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 13,
        
        [System.Runtime.Serialization.EnumMember(Value = @"MultilineText")]
        MultilineText = 14,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Date")]
        Date = 15,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 16,
        
        [System.Runtime.Serialization.EnumMember(Value = @"Category")]
        Category = 17,
    }
}
