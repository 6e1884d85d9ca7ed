/*
 * Maps each of five property types to the CLR type of its values, the CLR type its filter operands
 * must have and the operators it supports. Every lookup scans the _compatible table for the first
 * row with the requested property type. TMFilterCondition's constructor runs the two Assert
 * methods as its validation. The XML reader uses the operand-type lookup to know what to decode.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Common
{
	public static class TMFilterChecks
	{
		#region Helper table to decide the .NET data type and operators for metadata types
		/// <summary>
		/// For PickListSingle the value is a string but the operand is a List&lt;string&gt;,
		/// because its AnyOf and NoneOf operators test against several choices.
		/// </summary>
		struct Compatibility
		{
			public TMPropertyTypes	PropertyType;		// property type
			public Type				DataType;			// CLR data type for the property
			public Type				OperandType;		// CLR data type for the condition operands
			public TMFilterOperators[]	Operators;			// list of supported operators
		}
		/// <summary>
		/// Each property type appears in exactly one row, and SameAsInProject and
		/// DifferentThanInProject are allowed for all five.
		/// </summary>
		private static Compatibility[] _compatible =
			new Compatibility[] {
 				new Compatibility() {
					PropertyType	= TMPropertyTypes.PlainText,
					DataType		= typeof(string),
					OperandType		= typeof(string),
					Operators		= new TMFilterOperators[] {
						TMFilterOperators.Equals,
						TMFilterOperators.DoesNotEqual,
						TMFilterOperators.Contains,
						TMFilterOperators.DoesNotContain,
						TMFilterOperators.SameAsInProject,
						TMFilterOperators.DifferentThanInProject
					}
				},
				new Compatibility() {
					PropertyType	= TMPropertyTypes.Date,
					DataType		= typeof(DateTime),
					OperandType		= typeof(DateTime),
					Operators		= new TMFilterOperators[] {
						TMFilterOperators.LessThan,
						TMFilterOperators.LessThanOrEqualTo,
						TMFilterOperators.GreaterThan,
						TMFilterOperators.GreaterThanOrEqualTo,
						TMFilterOperators.BetweenInclusive,
						TMFilterOperators.SameAsInProject,
						TMFilterOperators.DifferentThanInProject
					}
				},
				new Compatibility() {
					PropertyType	= TMPropertyTypes.Integer,
					DataType		= typeof(int),
					OperandType		= typeof(int),
					Operators		= new TMFilterOperators[] {
						TMFilterOperators.LessThan,
						TMFilterOperators.LessThanOrEqualTo,
						TMFilterOperators.GreaterThan,
						TMFilterOperators.GreaterThanOrEqualTo,
						TMFilterOperators.BetweenInclusive,
						TMFilterOperators.Equals,
						TMFilterOperators.DoesNotEqual,
						TMFilterOperators.SameAsInProject,
						TMFilterOperators.DifferentThanInProject
					}
				},
				new Compatibility() {
					PropertyType	= TMPropertyTypes.PickListSingle,
					DataType		= typeof(string),
					OperandType		= typeof(List<string>),
					Operators		= new TMFilterOperators[] {
						TMFilterOperators.AnyOf,
						TMFilterOperators.NoneOf,
						TMFilterOperators.SameAsInProject,
						TMFilterOperators.DifferentThanInProject
					}
				},
				new Compatibility() {
					PropertyType	= TMPropertyTypes.PickListMultiple,
					DataType		= typeof(List<string>),
					OperandType		= typeof(List<string>),
					Operators		= new TMFilterOperators[] {
						TMFilterOperators.ContainsAll,
						TMFilterOperators.ContainsAny,
						TMFilterOperators.DoesNotContainAll,
						TMFilterOperators.DoesNotContainAny,
						TMFilterOperators.SameAsInProject,
						TMFilterOperators.DifferentThanInProject
					}
				}
			};
		#endregion

		/// <summary>
		/// Check for proper matching of property types and operand types.
		/// </summary>
		internal static void AssertPropertyTypeAndOperand(TMPropertyTypes propertyType, object operand1)
		{
			// Compares the exact runtime type, so for a PickListSingle property a plain string
			// operand throws and only a List<string> passes. operand1 must be non-null because
			// GetType is called on it. A property type with no row returns without an exception.
			foreach (Compatibility compat in _compatible)
			{
				if (compat.PropertyType != propertyType)
					continue;
				if (compat.OperandType != operand1.GetType())
				{
					throw new ApplicationException(
						string.Format("Property of type {0} requires an operand of type {1}.",
						propertyType,
						compat.OperandType));
				}
				// Stops after the first matching row, since each property type has only one.
				break;
			}
		}

		/// <summary>
		/// Check for proper matching of property types and operators.
		/// </summary>
		internal static void AssertPropertyTypeAndOperator(TMPropertyTypes propertyType, TMFilterOperators op)
		{
			// For example, a Date property with Equals throws, because the Date row lists only
			// comparison, range and project operators. As with the operand check, a type with no
			// row passes.
			foreach (Compatibility compat in _compatible)
			{
				if (compat.PropertyType != propertyType)
					continue;
				if (Array.IndexOf(compat.Operators, op) == -1)
				{
					throw new ApplicationException(
						string.Format("Property of type {0} does not support operator {1}.",
						propertyType,
						op));
				}
				break;
			}
		}

		/// <summary>
		/// Get the CLR data type of a property.
		/// </summary>
		internal static Type PropertyTypeToDataType(TMPropertyTypes propertyType)
		{
			// Unlike the Assert methods, both type lookups throw when no row matches.
			foreach (Compatibility compat in _compatible)
			{
				if (compat.PropertyType != propertyType)
					continue;
				return compat.DataType;
			}
			throw new ApplicationException("Unknown property type.");
		}

		/// <summary>
		/// Get the CLR datatype of the condition operand required by a property type.
		/// </summary>
		internal static Type PropertyTypeToConditionOperandType(TMPropertyTypes propertyType)
		{
			// PickListSingle yields List<string> here but string from PropertyTypeToDataType.
			foreach (Compatibility compat in _compatible)
			{
				if (compat.PropertyType != propertyType)
					continue;
				return compat.OperandType;
			}
			throw new ApplicationException("Unknown property type.");
		}
	}
}
