/*
 * Swaps keyboard shortcut data between its extended and base types during data-contract
 * serialization. Deserialized base data is converted against the main product version, while
 * extended data being serialized is converted for the target version of the current
 * LightResourceCompatibilityScope. Every method returns false with a null out value for any other
 * type.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Common.ResFx;
using RentaZo.Security.WCF.DataContractSurrogateExt;
using System;

namespace RentaZo.Project
{
	internal class ClientKeyboardShortcutDataSerializationHandler : ISerializationHandler
	{
		/// <summary>
		/// Maps each of the two shortcut types to the other, so either one is replaced by its
		/// counterpart.
		/// </summary>
		public bool GetDataContractType(Type type, out Type returnType)
		{
			returnType = null;

			if (type == typeof(KeyboardShortcutDataEx))
			{
				returnType = typeof(KeyboardShortcutData);
				return true;
			}
			else if (type == typeof(KeyboardShortcutData))
			{
				returnType = typeof(KeyboardShortcutDataEx);
				return true;
			}

			return false;

		}

		public bool GetDeserializedObject(object obj, Type targetType, out object deserializedObject)
		{
			deserializedObject = null;

			if (obj is KeyboardShortcutData)
			{
				deserializedObject = ShortcutSerializationHelper.GetCompatibleKeyboardData(
					obj as KeyboardShortcutData,
					Common.Activation.ActivationHandler.GetMainProductVersion());

				return true;
			}

			return false;
		}

		public bool GetObjectToSerialize(object obj, Type targetType, out object serializedObject)
		{
			serializedObject = null;

			var realObj = obj as KeyboardShortcutDataEx;
			if (realObj != null)
			{
                // Serializing without an open compatibility scope throws, because the target
                // version is read only from that scope.
                if (LightResourceCompatibilityScope.Current == null)
                    throw new InvalidOperationException("Remote keyboard shortcut resource should be done in LightResourceCompatibilityScope");

				serializedObject = ShortcutSerializationHelper.GetCompatibleKeyboardData(
					realObj, 
					LightResourceCompatibilityScope.Current.TargetVersion);

				return true;
			}

			return false;
		}
	}
}
