/*
 * Supplies two skin name strings, one mixed-case and one lowercase with a trailing dot, with
 * missing-XML-comment warnings suppressed.
 */
#pragma warning disable 1591

namespace DevExpress.UserSkins
{
	public class CustomOffice2013LightGraySkin {
        public string[] SkinInfo1 {
            get {
                // Each get builds a fresh array, so caller changes never persist.
                return new string[] { 
                    "MySkin_Office 2013 Light Gray1",
                    "myskin_office 2013 light gray1."
                };
            }
        }
	}
}

#pragma warning restore 1591
