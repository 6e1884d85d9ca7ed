using System;
using Bridarix.Utils;

namespace RentaZo.CoreStructures.Versioning
{
	/// <summary>
	/// When a new minor version gets added, <see cref="TimeStamp.UtcNow"/> is used unless a time stamp is provided here.
	/// </summary>
	[Serializable]
	public class MinorVersionCreateParams
	{
		public string CreatorUser;
		public string Comment;
		public MinorVersionDetailsBase Details;
		/// <summary>
		/// MinValue means "not set": MinorVersionInfo then uses TimeStamp.UtcNow instead.
		/// </summary>
		public TimeStamp Time = TimeStamp.MinValue;
		/// <summary>
		/// A null Tag or Comment is stored as an empty string by MinorVersionInfo.
		/// </summary>
		public string Tag = null;
		public MinorCreationReason CreateReason;

		public bool CreatedThroughView = false;

		public MinorVersionCreateParams()
		{
		}

		/// <summary>
		/// Comment stays null and Time stays MinValue unless a longer overload sets them.
		/// </summary>
		public MinorVersionCreateParams(MinorCreationReason createReason, string creatorUser, MinorVersionDetailsBase details)
		{
			this.CreateReason = createReason;
			this.CreatorUser = creatorUser;
			this.Details = details;
		}

		public MinorVersionCreateParams(MinorCreationReason createReason, string creatorUser, MinorVersionDetailsBase details, string comment)
			: this(createReason, creatorUser, details)
		{
			this.Comment = comment;
		}

		// Parameter names as 062's MajorVersionInfoDtoConverterExtensions names them (reason, creationTime).
		public MinorVersionCreateParams(MinorCreationReason reason, string creatorUser, MinorVersionDetailsBase details, string comment, TimeStamp creationTime)
			: this(reason, creatorUser, details, comment)
		{
			this.Time = creationTime;
		}
	}

}
