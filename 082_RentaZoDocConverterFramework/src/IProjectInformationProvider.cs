/*
 * Declares a read-only contract through which callers obtain a project's name and its imported
 * file paths.
 */
namespace RentaZo.DocConverterFramework {
    using System.Windows.Forms;
    using RentaZo.Common;
    using RentaZo.Common.Interfaces;
    using RentaZo.Framework;
    using RentaZo.TranslationEnvironment;
    
    public interface IProjectInformationProvider {
        string ProjectName {
            get;
        }
        
        /// <summary>
        /// Only a getter is declared, so callers cannot replace the array through this interface.
        /// </summary>
        string[] ImportedFilePaths {
            get;
        }
    }
}
