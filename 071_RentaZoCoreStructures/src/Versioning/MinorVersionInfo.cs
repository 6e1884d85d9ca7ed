using System;
using Bridarix.Utils;

namespace RentaZo.CoreStructures.Versioning
{
	/// <summary>
	/// minor versions invalidate each other - when undoing to a specific
	/// minor version, subsequent minor versions get deleted automatically.
	/// <para>To keep backward compatibility on serialized stores, append new member(s) to the end of the class.</para>
	/// </summary>
	[Serializable]
	public class MinorVersionInfo
	{
		public readonly TimeStamp CreationTime;
		public readonly string CreatorUser;
		public readonly string Comment;
		public readonly MinorVersionDetailsBase Details;
		/// <summary>
		/// Readonly fields are set only by the parameter constructor; the default constructor
		/// leaves them at their defaults for the serializer to fill.
		/// </summary>
		public readonly MinorCreationReason CreateReason;

		// To keep backward compatibility on serialized projects, always append new member(s) and insert them in the constructor bodies (the default c'tor required by the serializer can hide this).
		public string Tag;
		/// <summary>
		/// Not set by either constructor, so it starts at 0.
		/// </summary>
		public int MinorVersionStoreFilePos;
		public readonly bool CreatedThroughView;

		public MinorVersionInfo()
		{
		}

		public MinorVersionInfo(MinorVersionCreateParams cp)
		{
			this.CreateReason = cp.CreateReason;

			// UtcNow applies unless the params carry a time other than MinValue.
			this.CreationTime = TimeStamp.UtcNow;
			if (!cp.Time.IsMinTimeStamp)
				this.CreationTime = cp.Time;
			this.CreatorUser = cp.CreatorUser;
			// A null comment or tag is stored as "", so readers never see null here.
			this.Comment = cp.Comment ?? "";
			this.Details = cp.Details;
			this.Tag = cp.Tag ?? "";
			this.CreatedThroughView = cp.CreatedThroughView;
		}
	}

}
