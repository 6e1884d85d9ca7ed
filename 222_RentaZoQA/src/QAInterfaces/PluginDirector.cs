namespace RentaZo.QAInterfaces
{
	/// <summary>
	/// What a QA add-in offers: its identity, the checks it supports, the formats it reads and the checkers it makes.
	/// The add-in's own director derives from this and implements IModule.
	/// </summary>
	public abstract class PluginDirector
	{
		public abstract string PluginID { get; }
		public abstract string FriendlyName { get; }
		public abstract bool BatchQACheckSupported { get; }
		public abstract bool SegmentLevelQACheckSupported { get; }
		public abstract string[] SupportedBatchFormats { get; }
		public abstract string[] SupportedSegmentLevelFormats { get; }
		public abstract MqXliffRequestVersion RequiredRequestVersion { get; }

		public abstract IBatchQAChecker CreateBatchQAChecker();
		public abstract ISegmentLevelQAChecker CreateSegmentLevelQAChecker();
	}
}
