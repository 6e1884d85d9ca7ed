namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Immutable structure that holds information about possible constellations of utilization of <see cref="IDocumentConverter"/> instances.
	/// </summary>
	public class ChainingInformation
	{
		/// <summary>
		/// The converter instance the <see cref="ChainingInformation"/> is attached to, can be the last converter in the chain.
		/// </summary>
		public bool CanBePrimary { get; }

		/// <summary>
		/// The converter instance the <see cref="ChainingInformation"/> is attached to, can appear inside the chain.
		/// </summary>
		public bool CanApperInsideChain { get; }

		/// <summary>
		/// The converter instance the <see cref="ChainingInformation"/> is attached to, can be input for a non-tagging converter.
		/// </summary>
		public bool AllowsFollowingNonTagging { get; }

		/// <summary>
		/// The converter instance the <see cref="ChainingInformation"/> is attached to, can be input for a tagging converter.
		/// </summary>
		public bool AllowsFollowingTagging { get; }

		/// <summary>
		/// The converter instance the <see cref="ChainingInformation"/> is attached to, accepts tags in its input.
		/// </summary>
		public bool AcceptsTagsInInput { get; }

		/// <summary>
		/// Flag for Tagging Converters.
		/// </summary>
		public bool IsTagging { get; }

		/// <summary>
		/// Flag for possibility to handle breaking whitespaces in segmentation output phase.
		/// </summary>
		public bool ProcessesBreakingWS { get; }

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="canBePrimary">The converter instance the <see cref="ChainingInformation"/> is attached to, can be the last converter in the chain.</param>
		/// <param name="canAppearInsideChain">The converter instance the <see cref="ChainingInformation"/> is attached to, can appear inside the chain.</param>
		/// <param name="allowsFollowingNonTagging">The converter instance the <see cref="ChainingInformation"/> is attached to,
		/// can be input for a non-tagging converter.</param>
		/// <param name="acceptsTagsInInput">The converter instance the <see cref="ChainingInformation"/> is attached to, accepts tags in its input.</param>
		/// <param name="allowsFollowingTagging">The converter instance the <see cref="ChainingInformation"/> is attached to,
		/// can be input for a tagging converter.</param>
		/// <param name="isTagging">The converter instance the <see cref="ChainingInformation"/> is attached to, is tagging.</param>
		/// <param name="processesBreakingWS">The converter instance the <see cref="ChainingInformation"/> is attached to,
		/// processes breaking whitespaces in segmentation output phase; thus downstream processing needed..</param>
		public ChainingInformation(bool canBePrimary, bool canAppearInsideChain, bool allowsFollowingNonTagging,
			bool acceptsTagsInInput, bool allowsFollowingTagging, bool isTagging, bool processesBreakingWS)
		{
			this.CanBePrimary = canBePrimary;
			this.CanApperInsideChain = canAppearInsideChain;
			this.AllowsFollowingNonTagging = allowsFollowingNonTagging;
			this.AcceptsTagsInInput = acceptsTagsInInput;
			this.AllowsFollowingTagging = allowsFollowingTagging;
			this.IsTagging = isTagging;
			this.ProcessesBreakingWS = processesBreakingWS;
		}
	}
}
