using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace RentaZo.Common.Data
{
	/// <summary>
	/// Compares two instances along the given property.
	/// </summary>
	public class PropertyComparer<T> : IComparer<T> 
	{
		/// <summary>
		/// Name of the sort order property.
		/// </summary>
		private PropertyDescriptor _property;

		/// <summary>
		/// ListSortDirection value for the property.
		/// </summary>
		private ListSortDirection _direction;
		
		/// <summary>
		/// Initializes a new instance of the PropertyComparer class by
		/// setting the sort order property and the sort order direction.
		/// </summary>
		/// <param name="property">Sort order property.</param>
		/// <param name="direction">Sort order direction.</param>
		public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
		{
			_property = property;
			_direction = direction;
		}

		/// <summary>
		/// Main sort function of the PropertyComparer class, which compares
		/// the passed-in objects along the set sort order property.
		/// </summary>
		/// <param name="xWord">First objects to compare.</param>
		/// <param name="yWord">Second objects to compare.</param>
		/// <returns>0 if xWord equals to yWord; 1 if xWord is greater
		/// than yWord; -1 if yWord is greater than xWord.</returns>
		public int Compare(T xWord, T yWord) 
		{
			// Reads the property by name through reflection on the runtime type, so derived types
			// with a same-named property also work.
			object xValue = this.GetPropertyValue(xWord, _property.Name);
			object yValue = this.GetPropertyValue(yWord, _property.Name);
			
			if (_direction == ListSortDirection.Ascending)
				return this.CompareAscending(xValue, yValue);
			else
				return this.CompareDescending(xValue, yValue);
		}
	
		/// <summary>
		/// Returns whether the two compared values are equal.
		/// </summary>
		/// <param name="xWord">First value to compare.</param>
		/// <param name="yWord">Second value to compare.</param>
		/// <returns>Whether the two values are equal.</returns>
		public bool Equals(T xWord, T yWord)
		{
			return xWord.Equals(yWord);
		}
		
		/// <summary>
		/// Returns a hash code.
		/// </summary>
		/// <param name="obj">Row object.</param>
		/// <returns>Hash code.</returns>
		public int GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
		
		/// <summary>
		/// Compares the two values in ascending order.
		/// </summary>
		/// <param name="xValue">First value to compare.</param>
		/// <param name="yValue">Second value to compare.</param>
		/// <returns>0 if xValue equals to yValue; 1 if xValue is grater
		/// than yValue; -1 if yValue is grater than xValue.</returns>
		private int CompareAscending(object xValue, object yValue)
		{
			// Nulls sort before any value in ascending order.
			if ((xValue == null) && (yValue == null))
				return 0;
			else if ((xValue == null) && (yValue != null))
				return -1;
			else if ((xValue != null) && (yValue == null))
				return 1;
			else
			{
				int result;
				// CompareTo receives the raw other value, so mixed types can throw; values that
				// are not comparable fall back to their string forms.
				if (xValue is IComparable)
					result = ((IComparable)xValue).CompareTo(yValue);
				else if (xValue.Equals(yValue))
					result = 0;
				else
					result = xValue.ToString().CompareTo(yValue.ToString());
				return result;
			}
		}
		
		/// <summary>
		/// Compares the two values in descending order.
		/// </summary>
		/// <param name="xValue">First value to compare.</param>
		/// <param name="yValue">Second value to compare.</param>
		/// <returns>0 if xValue equals to yValue; -1 if xValue is grater
		/// than yValue; 1 if yValue is grater than xValue.</returns>
		private int CompareDescending(object xValue, object yValue) 
		{
			// Negating the ascending result also puts nulls last.
			return this.CompareAscending(xValue, yValue) * (-1);
		}
		
		/// <summary>
		/// Returns the value of the given property from the given object.
		/// </summary>
		/// <param name="value">The object.</param>
		/// <param name="property">Name of the property.</param>
		/// <returns>Value of the property.</returns>
		private object GetPropertyValue(T value, string property)
		{
			// GetProperty returns null when the runtime type lacks the property, and the next line
			// then throws.
			PropertyInfo propertyInfo = value.GetType().GetProperty(property);
			return propertyInfo.GetValue(value, null);
		}
	}
}
