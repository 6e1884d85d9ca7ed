/*
 * Declares a callback whose only argument is a Control.
 */
using System.Windows.Forms;
using System.Drawing.Text;




namespace Bridarix.EditBox
{
	public delegate void SpellingCompleteDelegate( Control sender );

}
