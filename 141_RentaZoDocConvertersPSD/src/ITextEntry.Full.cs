#region Using directives

using System.Collections.Generic;

using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.Common.Job;

using System.Linq;

#endregion Using directives

namespace RentaZo.DocConverters.PSD
{
	/// <summary>
	/// It is a container which is able to hold the translatable text of a Photoshop document
	/// </summary>
    public interface ITextEntry
    {
        /// <summary>
        /// The base text which is placed around the format characters.
        /// </summary>
        string BaseText { get; set; }

        /// <summary>
        /// Translate the text to the base (translatable) format.
        /// </summary>
        /// <param name="t">The (described) text.</param>
        /// <returns>It's translatable form.</returns>
        string ConvertToBaseFormat(string t);

        /// <summary>
        /// Translate the text to one photoshop understands.
        /// </summary>
        /// <param name="t">The translatable text.</param>
        /// <returns>The text as it appears in the Photoshop file.</returns>
        string ConvertToMyFormat(string t);

        /// <summary>
        /// Sets the text of the given entry, terminating every ocurrence of a paragraph (\r)
        /// with \r\n sequence and placing unicode characters where needed. This also refreshes the internal paragraph buffer.
        /// </summary>
        /// <param name="t"></param>
        void SetFullText(string t);

        /// <summary>
        /// Saves the given text into the given paragraph in the internal buffer
        /// </summary>
        /// <param name="s"></param>
        void SaveParagraphText(string s, int i);

		/// <summary>
		/// Gets or sets the owner layer.
		/// </summary>
        Layer OwnerLayer { get; set; }

        /// <summary>
        /// Assembles all texts from the loaded (and possibly modified) paragraphs into the memory stream.
        /// </summary>
        void AssembleTextFromParagraphs();


		/// <summary>
		/// Splits the text by paragraphs.
		/// </summary>
		/// <returns>The text split to lines.</returns>
        List<string> SplitTextByParagraphs();

		/// <summary>
		/// Get the paragraph texts (base format).
		/// </summary>
		/// <returns></returns>
        List<string> GetParagraphTexts();

    }
}
