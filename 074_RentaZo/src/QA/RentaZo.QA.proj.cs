namespace RentaZo.QA {
    
    
    /// <summary>
    /// How to perform the check with respect to translation direction.
    /// </summary>
    public enum CheckDirection {
        
        /// <summary>
        /// Perform the check from source to target language.
        /// </summary>
        SourceToTarget,
        
        /// <summary>
        /// Perform the check from target to source language.
        /// </summary>
        TargetToSource,
        
        /// <summary>
        /// Perform the check from both source to target language and target to source language.
        /// </summary>
        Bidirectional,
    }
    
    /// <summary>
    /// The severity of a QA issue.
    /// </summary>
    public enum QASeverity {
        
        /// <summary>
        /// QA error severity.
        /// </summary>
        Error,
        
        /// <summary>
        /// QA warning severity.
        /// </summary>
        Warning,
    }
}
