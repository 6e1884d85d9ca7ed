using System;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// This attribute is used for DocConverterTelemetry telemetry.
	/// Using this attribute we can determine that which field or property we want to include in telemetry.
	/// 
	/// The fields or properties which are excluded from telemetry directly(the default action in telemetry) shouldn't be decorated with this attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DocConverterTelemetryAttribute : Attribute
	{
		/// <summary>
		/// Telemetry action
		/// 
		/// Exclude -telemetry will not include them
		/// Include -telemetry does not include the property name and value
		/// IncludeWithoutValue - all the properties will be included in telemetry, but without the value- the value will be true
		/// </summary>
		public DocConverterTelemetryAttributeAction DocConverterTelemetryAttributeAction { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DocConverterTelemetryAttribute"/> class.
		/// </summary>
		/// <param name="docConverterTelemetryAttributeAction">The filter telemetry attribute action.</param>
		public DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction docConverterTelemetryAttributeAction = DocConverterTelemetryAttributeAction.Exclude)
		{
			DocConverterTelemetryAttributeAction = docConverterTelemetryAttributeAction;
		}
	}
}
