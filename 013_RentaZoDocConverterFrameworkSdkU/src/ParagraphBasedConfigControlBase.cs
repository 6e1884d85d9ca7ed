/*
 * Base for settings controls whose configuration lives in ViewState, which derived classes must
 * implement; the other configuration properties route through it.
 */
using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	public class ParagraphBasedConfigControlBase : ConverterConfiguratorControlBase
	{
		[NotNull]
		public override IConfigurableFilterObject ConfigurableObjectState
		{
			get => ViewState;
			set
			{
				// Requires the exact runtime type of the current configuration, with no exception
				// for any pair, and stores a clone.
				if (Configuration.GetType().ToString() != value.GetType().ToString())
					throw new Exception("Object and control are not compatibile.");
				ViewState = (ParagraphBasedConverterConfigBase) ((ParagraphBasedConverterConfigBase) value).Clone();
			}
		}

		[NotNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ParagraphBasedConverterConfigBase ViewState
		{
			get => throw new NotImplementedException("Derived class must implement property.");
			set => throw new NotImplementedException("Derived class must implement property.");
		}

		[NotNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				var config = ViewState;
				// Replaces the Timestamp that ViewState carries with the one last set through
				// Configuration, or DateTime.MinValue if it was never set.
				config.Timestamp = timeStamp;
				return config;
			}
			set
			{
				timeStamp = value.Timestamp;
				ViewState = (ParagraphBasedConverterConfigBase) value;
			}
		}

		private DateTime timeStamp;

		/// <summary>
		/// Some user controls needs some extra works after its initialization
		/// </summary>
		public override void DoExtraWorkAfterControlInitialization()
		{
		}
	}
}
