namespace RentaZo.DocConverters.MSWord
{
    /// <summary>
    /// Former design. 
    /// Provides a method to show the active document in some UI-active way.
    /// </summary>
    public interface IShowDocumentObjectModel
    {
        /// <summary>
        /// Former design. 
        /// </summary>
        /// <param name="mSWordConverter"></param>
        /// <param name="label"></param>
        void ShowDocumentObjectModel(MSWordConverter mSWordConverter, string label);
    }
}
