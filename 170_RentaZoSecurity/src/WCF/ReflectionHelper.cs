/*
 * Static reflection utilities that build type-name strings with assembly information, return the
 * declared type of a named property or field, and detect Nullable<T> types.
 */
using System;
using System.Reflection;

namespace RentaZo.Security.WCF
{/// <summary>
	/// Segítő metódusok, getter/egyéb funkciók, melyek nem minden csomag fügvényei.
	/// </summary>
	public class ReflectionHelper
	{
		/// <summary>
		/// Returns the type's full name followed by the display name of its assembly.
		/// </summary>
		public static string GetNonVersionedAssembyQualifiedTypeName(System.Type type)
		{
			string result = type.FullName + ", " + type.Assembly.GetName()?.ToString();

			return result;
		}


		public static string GetTypeName_ForFieldValue(System.Type type)
		{
			// Keeps only the simple assembly name, the text before the first comma, e.g. "Ns.Type,
			// Lib".
			string result = string.Format("{0}, {1}", type.FullName, type.Assembly.FullName.Substring(0, type.Assembly.FullName.IndexOf(',')));

			return result;
		}

		public static System.Type GetTypeOfPropertyOrField(System.Type type, string memberName)
		{
			// GetMember finds public members by exact name and the first match is used; a match
			// that is neither a property nor a field makes the cast throw.
			MemberInfo[] memInfo = type.GetMember(memberName);
			if (memInfo.Length == 0)
			{
				throw new System.ApplicationException("The field or property does not exist. Type: " + type + ", Name of field or property: " + memberName);
			}
			MemberInfo info = memInfo[0];
			PropertyInfo propInfo = info as PropertyInfo;
			if (propInfo != null)
			{
				return propInfo.PropertyType;
			}

			return ((FieldInfo)info).FieldType;
		}

		public static bool IsNullableType(System.Type theType)
		{
			// int? gives true; int and List<int> give false.
			return ((theType.IsGenericType &&
						theType.GetGenericTypeDefinition().Equals(typeof(System.Nullable<>))));
		}
	}
}
