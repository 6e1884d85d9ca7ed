using System;
using System.ComponentModel;

namespace RentaZo.EuroTermBank.ETBWebService
{
	/// <summary>The outcome of an asynchronous search_ext_db call.</summary>
	public class search_ext_dbCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		internal search_ext_dbCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		/// <summary>Throws the call's error, if it failed or was cancelled.</summary>
		public string Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (string)results[0];
			}
		}
	}
}
