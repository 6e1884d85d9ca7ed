/*
 * Supplies two fixed skin name strings: a capitalized one and a lowercase one ending in a period.
 */
using DevExpress.UserSkins;
namespace DevExpress.UserSkins {
	public class GradientOffice2013LightGraySkin {
		public GradientOffice2013LightGraySkin() {
		} 
		public string[] SkinInfo1 {
			get {
				// Builds a new array on every read, so editing a returned array never affects
				// later reads.
				return new string[] { 
					"GradientOffice 2013 Light Gray", 
					"gradientoffice 2013 light gray."
				};
			}
		}
	}
}
