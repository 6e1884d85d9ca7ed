/*
 * Extends JWTContainer with a settable Tgt string.
 */
namespace RentaZo.Common.LanguageTerminal
{
    public class AppLevelJWTContainer : JWTContainer
    {
        public string Tgt { get; set; }

        /// <summary>
        /// Chains to the other constructor, so Tgt starts as null.
        /// </summary>
        public AppLevelJWTContainer() : this(null)
        {
            // Intentionally left empty.
        }

        public AppLevelJWTContainer(string tgt)
        {
            Tgt = tgt;
        }
    }
}
