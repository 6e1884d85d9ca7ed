using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.DocConverterFramework.Sdk.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Class is used for generating telemetry events for dirty getparams function. If no difference is found in the configs, no telemetry log will be written.
	/// </summary>
	public static class DocConverterTelemetryForFilterChange
	{
		/// <summary>
		/// Name of the telemetry event
		/// </summary>
		public const string Name = "DocConverterConfigUIChange";

		/// <summary>
		/// Gets the telemetry logger.
		/// </summary>
		public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

		/// <summary>
		/// Handle and generating telemetry events for dirty getparams function. If telemetry fails for any reason method is silent.
		/// </summary>
		/// <param name="actualConfiguration">Configuration with original values.</param>
		/// <param name="editedConfiguration">Configuration with edited values.</param>
		public static void HandleDocConverterTelemetryInformation(DocumentConverterConfigurationBase actualConfiguration, DocumentConverterConfigurationBase editedConfiguration)
		{
			try
			{
				if (actualConfiguration.GetType() != editedConfiguration.GetType())
				{
					throw new Exception("The type of the actualConfiguration and editedConfiguration is not the same!");
				}

				var changedElements = CollectChangedElementsValuesForConfig(actualConfiguration, editedConfiguration);
				if (changedElements.Count > 0)
				{
					TelemetryLogger.TrackEvent(new DocConverterFilterChangeTelemetryEvent { OptionalProperties = changedElements });
				}
			}
			catch (Exception exception)
			{
				Logger.WriteError("Collecting data for telemetry failed.", exception);
			}
		}

		/// <summary>
		/// Collect the changed properties with values from the filter configuration.
		/// </summary>
		/// <param name="actualConfiguration">Configuration with original data.</param>
		/// <param name="editedConfiguration">Configuration with edited data.</param>
		/// <returns> Dictionary with the changed properties and their values</returns>
		public static Dictionary<string, string> CollectChangedElementsValuesForConfig(DocumentConverterConfigurationBase actualConfiguration, DocumentConverterConfigurationBase editedConfiguration)
		{
			var result = new Dictionary<string, string>();
			if (editedConfiguration is IChainedConfig actualChainedConfig && actualConfiguration is IChainedConfig editedChainedConfig && actualChainedConfig.ChaninedConfigCount == editedChainedConfig.ChaninedConfigCount)
			{
				for (var i = 0; i < actualChainedConfig.ChaninedConfigCount; i++)
				{
					//Get the specific config from chanieg config
					var actualConfigurationFromChain = editedChainedConfig.GetFilterConfiguration(i);
					var editedConfigurationFromChain = actualChainedConfig.GetFilterConfiguration(i);

					if (actualConfigurationFromChain.GetType() != editedConfigurationFromChain.GetType())
					{
						throw new Exception("The type of the actualConfigurationFromChain and editedConfigurationFromChain is not the same in the chain!");
					}

					CreateChangedDataCollection(actualConfigurationFromChain, editedConfigurationFromChain, result);
				}
			}
			else
			{
				CreateChangedDataCollection(actualConfiguration, editedConfiguration, result);
			}

			return result;
		}

		/// <summary>
		/// Creates the changed data collection.
		/// </summary>
		/// <param name="actualConfiguration">Configuration with original data.</param>
		/// <param name="editedConfiguration">Configuration with edited data.</param>
		/// <param name="changedElements">The changed elements.</param>
		private static void CreateChangedDataCollection(DocumentConverterConfigurationBase actualConfiguration, DocumentConverterConfigurationBase editedConfiguration, Dictionary<string, string> changedElements)
		{
			//Get the type of filter configurations
			var configurationType = editedConfiguration.GetType();
			var key = $"{Name}.{configurationType.Namespace}.{configurationType.Name}";

			//Get all the properties in the configuration class
			var properties = configurationType.GetProperties(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public);

			foreach (var propertyInfo in properties)
			{
				//Check whether the property is public or internal
				if (!propertyInfo.GetGetMethod(true).IsPublic && !propertyInfo.GetGetMethod(true).IsAssembly)
				{
					continue;
				}

				var attribute = (DocConverterTelemetryAttribute)propertyInfo.GetCustomAttribute(typeof(DocConverterTelemetryAttribute));
				if (attribute?.DocConverterTelemetryAttributeAction == DocConverterTelemetryAttributeAction.Exclude)
				{
					continue;
				}

				//Get the values of the property in actual and edited config
				var actualConfigValue = propertyInfo.GetValue(actualConfiguration);
				var editedConfigValue = propertyInfo.GetValue(editedConfiguration);

				//In case of simple types and their equivalent nullable type the actual value type is not important, the edit value must be the same type.
				var simpleType = false;
				if (attribute?.DocConverterTelemetryAttributeAction != DocConverterTelemetryAttributeAction.IncludeWithoutValue)
				{
					simpleType = AreSimpleType(actualConfigValue, editedConfigValue);
				}

				if (PropertiesAreDifferent(actualConfigValue, editedConfigValue, simpleType))
				{
					var editedConfigValueString = editedConfigValue == null ? "null" : editedConfigValue.ToString();

					changedElements[$"{key}.{propertyInfo.Name}"] = simpleType || editedConfigValue == null ? editedConfigValueString : "True";
				}
			}

		}

		/// <summary>
		/// Are simples the type.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <returns></returns>
		private static bool AreSimpleType(object oldValue, object newValue)
		{
			return IsSimpleType(oldValue?.GetType()) && IsSimpleType(newValue?.GetType());
		}

		/// <summary>
		/// Determines whether [is simple type] [the specified type].
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>
		///   <c>true</c> if [is simple type] [the specified type]; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsSimpleType(Type type)
		{
			return
				type == null ||
				type.IsPrimitive ||
				new[]
				{
					typeof(string),
					typeof(decimal),
					typeof(DateTime),
					typeof(DateTimeOffset),
					typeof(TimeSpan),
					typeof(Guid)
				}.Contains(type) ||
				type.IsEnum ||
				Convert.GetTypeCode(type) != TypeCode.Object ||
				(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>) && IsSimpleType(type.GetGenericArguments()[0]));
		}

		/// <summary>
		/// Properties the are different.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="simpleType">if set to <c>true</c> [simple type].</param>
		/// <returns></returns>
		private static bool PropertiesAreDifferent(object oldValue, object newValue, bool simpleType)
		{
			if (oldValue == null && newValue != null || oldValue != null && newValue == null)
			{
				return true;
			}

			if (oldValue != null && newValue != null)
			{
				//In case of simple types comparison is obvious
				if (simpleType)
				{
					return !oldValue.Equals(newValue);
				}

				//In case of complex type we need to convert them to json and compare the json strings 
				var jsonSetting = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

				var oldValueJson = JsonConvert.SerializeObject(oldValue, Formatting.Indented, jsonSetting);
				var newValueJson = JsonConvert.SerializeObject(newValue, Formatting.Indented, jsonSetting);

				return !oldValueJson.Equals(newValueJson);
			}

			//both are null
			return false;
		}

	}
}
