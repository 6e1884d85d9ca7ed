/*
 * Carries the editable fields of a Muse for LocalMuse.UpdateInfo. That method keeps the stored
 * Guid, author and language pair, and keeps the old training sources only when TrainingSources is
 * null.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Muse
{
    /// <summary>
    /// Contains data for updating a rentaZo Muse.
    /// </summary>
    public class MuseUpdateInfo : HrUpdateInfo
    {
		public readonly MuseInfo.TrainingSource[] TrainingSources;

		public readonly int SensitivityValue;
		public readonly int PrecisionValue;

		public MuseUpdateInfo(string name, string description,
                    string clientId, string projectId, string defaultDomain, string defaultSubject,
			int sensitivityValue=0, int precisionValue=0, MuseInfo.TrainingSource[] trainingSources=null)
            : base(name, description, clientId, projectId, defaultDomain, defaultSubject, false)
        {
			this.SensitivityValue = sensitivityValue;
			this.PrecisionValue = precisionValue;
			this.TrainingSources = trainingSources;
		}
		/// <summary>
		/// MuseInfo never holds null TrainingSources, so an update copied from it always replaces
		/// the stored sources, even when it passes an empty array.
		/// </summary>
		public MuseUpdateInfo(MuseInfo info) : this(info.Name, info.Description, info.ClientID, info.ProjectID, info.DefaultDomain, info.DefaultSubject, info.SensitivityValue, info.PrecisionValue, info.TrainingSources)
		{
		}
	}
}
