namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    /// <summary>
    /// Keyword type ids (Keyword.KeywordType); the same codes as KeywordTypes, under the names the
    /// scope and the parsers use.
    /// </summary>
    public static class KeywordType
    {
        public const ushort LogicalOperator = KeywordTypes.LogicalOperator;
        public const ushort FilterOperator = KeywordTypes.FilterOperator;
        public const ushort OperatorKeyword = KeywordTypes.FilterOperator;
        public const ushort Property = KeywordTypes.Property;
        public const ushort PropertyKeyword = KeywordTypes.Property;
        public const ushort FilterExpression = KeywordTypes.FilterExpr;
        public const ushort OperatorExpressionBuilder = KeywordTypes.FilterExpr;
        public const ushort DataExpression = KeywordTypes.DataExpr;
        public const ushort DataExpressionBuilder = KeywordTypes.DataExpr;
        public const ushort Qualifier = KeywordTypes.Qualifier;
        public const ushort SpecialText = KeywordTypes.SpecialText;
    }
}
