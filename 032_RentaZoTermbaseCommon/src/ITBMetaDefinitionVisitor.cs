namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Uses the popular Visitor pattern for executing something based on the dynamic type of a meta definition.
    /// Just don't forget, it's read-only return type: no client can modify a meta definition.
    /// </summary>
    public interface ITBMetaDefinitionVisitor
    {
        /// <summary>
        /// One overload per concrete definition type; adding a definition type requires a new
        /// overload here and in every visitor.
        /// </summary>
        void Visit(TBStringMetaDefinition definition);
        void Visit(TBValueSetMetaDefinition definition);
        void Visit(TBBooleanMetaDefinition definition);
        void Visit(TBIntegerMetaDefinition definition);
        void Visit(TBFloatingPointMetaDefinition definition);
        void Visit(TBDateTimeMetaDefinition definition);
        void Visit(TBImageMetaDefinition definition);
        void Visit(TBCaseSenseMetaDefinition definition);
        void Visit(TBPartialMatchMetaDefinition definition);
        void Visit(TBIntegerVectorMetaDefinition definition);
        
    }
}
