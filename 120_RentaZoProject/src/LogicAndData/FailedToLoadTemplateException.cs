/*
 * An exception whose message names the template path that failed to load. The protected
 * constructor lets it be rebuilt when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Project.LogicAndData
{
	[Serializable]
	class FailedToLoadTemplateException : Exception
	{
		public FailedToLoadTemplateException(string templatePath)
			: base("Failed to load template file from " + templatePath)
		{
		}

		protected FailedToLoadTemplateException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
		{
 		}
	}
}
