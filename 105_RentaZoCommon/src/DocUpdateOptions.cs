using System;
using System.Runtime.Serialization;

namespace RentaZo.Common {
	/// <summary>
	/// KnownType lists the subclasses that data contract serialization accepts; a new options class
	/// needs an entry here.
	/// </summary>
	[KnownType(typeof(DocUpdateOptionsBilingRTF))]
	[KnownType(typeof(DocUpdateOptionsMQXLIFF))]
	[KnownType(typeof(DocUpdateOptionsTableRTF))]
	[KnownType(typeof(DocUpdateOptionsTableDocx))]
	[Serializable]
	public abstract class DocUpdateOptionsBase {
	}

	[Serializable]
	public class DocUpdateOptionsBilingRTF : DocUpdateOptionsBase {
		/// <summary>
		/// Default leaves this false; the table formats default it to true.
		/// </summary>
		public bool SourceMustBeIdentical = false;

		public static DocUpdateOptionsBilingRTF Default {
			get {
				return new DocUpdateOptionsBilingRTF() {
				};
			}
		}
	}

	[Serializable]
	public class DocUpdateOptionsTableDocx : DocUpdateOptionsBase {
		/// <summary>
		/// The table formats default to identical source and no tag formatting check.
		/// </summary>
		public bool SourceMustBeIdentical { get; set; } = true;
		public bool TagFormattingMustMatch { get; set; } = false;

		// rentaZo12.0 and earlier have changed TagFormattingMustMatch meaning:
		// these version interpreted it as:
		//   Do tags matter at all or just the text (both meanings are achieved by turning this flag to false)
		// so, only namespacomerte had the:
		//   Do tags matter, but if yes, what changes are we allowed to make
		//                                                                ChangeTrackingEnabled
		//     Just text       but don't let tags be removed               False
		//     Just text    and let tags be inserted                       True
		//     Matters      but no change				                    False
		//     Matters, except only formatting XXX alone is allowed         True
		public bool ChangeTrackingEnabled { get; set; } = false;

		public static DocUpdateOptionsTableDocx Default {
			get {
				return new DocUpdateOptionsTableDocx() {

				};
			}

		}
	}

	[Serializable]
	public class DocUpdateOptionsMQXLIFF : DocUpdateOptionsBase {
		/// <summary>
		/// Default leaves changed rows unmarked and uses received segmentation where possible.
		/// </summary>
		public bool MakeChangedRowsEdited = false;
		public bool UseReceivedSegmentationIfPossible = true;

		public static DocUpdateOptionsMQXLIFF Default {
			get {
				return new DocUpdateOptionsMQXLIFF() {

				};
			}

		}
	}

	[Serializable]
	public class DocUpdateOptionsTableRTF : DocUpdateOptionsBase {
		public bool SourceMustBeIdentical = true;
		public bool TagFormattingMustMatch = false;

		// similar to that in DocUpdateOptionsTableDocx	
		[OptionalField]
		public bool ChangeTrackingEnabled = false;

		public static DocUpdateOptionsTableRTF Default {
			get {
				return new DocUpdateOptionsTableRTF() {

				};
			}

		}
	}
}
