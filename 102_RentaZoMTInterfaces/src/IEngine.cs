using System;
using System.Drawing;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces {
    /// <summary>
    /// MT engine interface. using sessions since the session is created with a specific language pair, 
    /// so it does not need to specify language pair with each translation method call
    /// </summary>
    public interface IEngine : IDisposable {
        /// <summary>
        /// Supports TranslateCorrectSegment with non-null fuzzy segments
        /// </summary>
        bool SupportsFuzzyCorrection { get; }
        /// <summary>
        /// Gets the small (16x16) icon to be put next to usages of this plugin.  Return null for the standard icon.
        /// </summary>
        Image SmallIcon { get; }
        /// <summary>
        /// Creates an engine session for fast consecutive translations.
        /// </summary>
        ISession CreateSession();
        /// <summary>
        /// Set the given property
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="value">Value</param>
        void SetProperty(string name, string value);
    }
}
