/*
 * Records one problem from a backup job, optionally tied to a backup item, in a form XmlSerializer
 * can write into the history.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using RentaZo.ClientBackup.Logic.Common.Models;


namespace RentaZo.ClientBackup.Logic.Common.History
{
	public class JobIssue
	{
		/// <summary>
		/// XML elements with no matching member are collected here, so they survive a load followed
		/// by a save.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		public JobIssue()
		{ }

		public JobIssue(string message, Exception ex = null)
			: this(message, null, ex)
		{ }

		public JobIssue(string message, BackupItemId backupItemId, Exception ex = null)
		{
			this.Message = message;
			this.Exception = ex != null ? ex.ToString() : null;
			this.Item = backupItemId;
		}

		public string Message { get; set; }
		public string Exception { get; set; }
		public BackupItemId Item { get; set; }
	}
}
