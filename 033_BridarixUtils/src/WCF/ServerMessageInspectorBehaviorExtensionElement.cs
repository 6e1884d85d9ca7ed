/*
 * Lets WCF configuration files name a behavior element that creates a
 * ServerMessageInspectorInserter. BehaviorType and CreateBehavior must name the same type.
 */
using System;
using System.ServiceModel.Configuration;

namespace Bridarix.Utils.WCF
{
	public class ServerMessageInspectorBehaviorExtensionElement : BehaviorExtensionElement
	{
		public override Type BehaviorType
		{
			get { return typeof(ServerMessageInspectorInserter); }
		}

		protected override object CreateBehavior()
		{
			return new ServerMessageInspectorInserter();
		}
	}
}
