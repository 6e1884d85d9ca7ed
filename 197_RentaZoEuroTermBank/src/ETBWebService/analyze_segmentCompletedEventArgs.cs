using System;
using System.ComponentModel;
using System.Xml;

namespace RentaZo.EuroTermBank.ETBWebService
{
	/// <summary>The outcome of an asynchronous analyze_segment call.</summary>
	public class analyze_segmentCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		internal analyze_segmentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		/// <summary>Throws the call's error, if it failed or was cancelled.</summary>
		public XmlNode Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (XmlNode)results[0];
			}
		}
	}
}
