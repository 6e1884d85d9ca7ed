using System;

namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// A failure of one QA add-in during a batch check, with the add-in's name.
	/// </summary>
	public class QAAddinException : Exception
	{
		public string PluginName { get; }
		public Exception Exception { get; }

		public QAAddinException(string pluginName, Exception exception)
			: base(exception.Message, exception)
		{
			PluginName = pluginName;
			Exception = exception;
		}
	}
}
