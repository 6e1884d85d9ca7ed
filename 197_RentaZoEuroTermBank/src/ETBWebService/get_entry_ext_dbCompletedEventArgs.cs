using System;
using System.ComponentModel;

namespace RentaZo.EuroTermBank.ETBWebService
{
	/// <summary>The outcome of an asynchronous get_entry_ext_db call.</summary>
	public class get_entry_ext_dbCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		internal get_entry_ext_dbCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
