/*
 * Serializable permission level; 0, CommentOnly, is the default value.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings
{
	[Serializable]
	public enum ReadAndWritePermission
	{
		CommentOnly = 0,
		EditAndComment = 1,
	}
}
