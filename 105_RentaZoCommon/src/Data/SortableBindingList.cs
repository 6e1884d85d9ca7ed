using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace RentaZo.Common.Data
{
	/// <summary>
	/// Generic sortable binding list, implements the list, list changed, and sortable interfaces
	/// See the .NET 3.5 docs for how these events operate
	/// To sort, clicl on the column header (when a DataGridView is bound to this list)
	/// More info om sorting here: http://msdn.microsoft.com/en-us/library/ms993236.aspx
	/// </summary>
	/// <typeparam name="T">type parameter</typeparam>
	[Serializable()]
	public class SortableBindingList<T> : BindingList<T>, ITypedList
	{
		/// <summary>
		/// Dynamic instantiation of compars for known properties of an item.
		/// </summary>
		/// <param name="property">Property of the <typeparamref name="T"/> type.</param>
		/// <param name="sortDirection">The sorting direction. </param>
		/// <returns>The comparer to be used to sort the list sorted by the given <paramref name="property"/>.</returns>
		public delegate IComparer<T> ComparerProviderDelegate(PropertyDescriptor property, ListSortDirection sortDirection);
		/// <summary>
		/// The sort state is NonSerialized, so a deserialized list always starts out unsorted.
		/// </summary>
		[NonSerialized]
		PropertyDescriptor _sortProp;
		[NonSerialized]
		ListSortDirection _sortDir;
		[NonSerialized]
		bool _isSorted;

		/// <summary>
		/// Gets or sets the comparer provider delegate.
		/// If set, then this method is called to get the delegate to sort to current list. If <see langword="null"/>, then a lojn-running reflection based logic
		/// is used to sort the items.
		/// </summary>
		[NonSerialized]
		ComparerProviderDelegate comparerProviderDelegate;

		/// <summary>
		/// The actual type of the contained items.
		/// </summary>
		[NonSerialized]
		Type actualTypeOfItems;

		/// <summary>
		/// Gets the actual type of the items the binding list contains.
		/// </summary>
		public Type ActualTypeOfItems => actualTypeOfItems;

		/// <summary>
		/// Property descriptors of the actual item type, built once per instance. They are rebuilt
		/// on deserialization because this field is not serialized.
		/// </summary>
		[NonSerialized]
		PropertyDescriptorCollection properties;

		/// <summary>
		/// Default constructor
		/// </summary>
		public SortableBindingList()
		{
			// With no explicit item type, the binding columns come from the public properties of
			// T.
			initTypedListInfo(typeof(T));
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="SortableBindingList{T}"/> class.
		/// </summary>
		/// <param name="actualTypeOfItems">The actual type of the items stored in this list. These items
		/// should be located in the inheritance tree of <typeparamref name="T"/>.
		/// </param>
		public SortableBindingList(Type actualTypeOfItems)
		{
			// Binding columns come from this type rather than T, so properties of a derived item
			// type can be bound.
			initTypedListInfo(actualTypeOfItems);
		}
		/// <summary>
		/// Constructor, wraps an existing list
		/// </summary>
		/// <param name="source"></param>
		public SortableBindingList(IList<T> source)
			: base(source)
		{
			initTypedListInfo(typeof(T));
		}

		/// <summary>
		/// Sets the comparer provider delegate.  If set, then this method is called to get the delegate to sort to current list. If <see langword="null"/>, then a lojn-running reflection based logic
		/// is used to sort the items.
		/// </summary>
		/// <param name="comparerProviderDelegate">The comparer provider delegate.</param>
		public void SetComparerProviderDelegate(ComparerProviderDelegate comparerProviderDelegate)
		{
			this.comparerProviderDelegate = comparerProviderDelegate;
		}

		/// <summary>
		/// Refreshes the list after a property of one member has been changed in maner that reordering is needed due to the latest change.
		/// </summary>
		public void Refresh()
		{
			// This re-sorts only after a property sort. After CustomSort or a failed sort,
			// _sortProp is null and this does nothing.
			if (_sortProp != null)
				ApplySortCore(_sortProp, _sortDir);
		}

		// sorting helper methods
		/// <summary>
		/// Gets a value indicating whether sorting is supported.  
		/// </summary>
		protected override bool SupportsSortingCore => true;

		/// <summary>
		/// Implements the sorting logic
		/// </summary>
		/// <param name="property"></param>
		/// <param name="direction"></param>
		protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
		{
			// Sorting happens in place on the backing List<T>. If the list wraps some other
			// IList<T> (for example, one passed to the constructor), no sort happens and the state
			// is reset to unsorted.
			if (this.Items is List<T> items)
			{
				IComparer<T> comparer;

				// Without a provider, the reflection-based PropertyComparer is used for every
				// comparison.
				if (comparerProviderDelegate == null)
				{
					comparer = new PropertyComparer<T>(property, direction);
				}
				else
				{
					comparer = comparerProviderDelegate(property, direction);
				}

				items.Sort(comparer);
				// The sort state is recorded only after Sort returns. If the comparer throws, the
				// previous state is kept and no Reset is raised.
				_isSorted = true;
				_sortProp = property;
				_sortDir = direction;
			}
			else
			{
				_isSorted = false;
				_sortProp = null;
			}
			// A Reset event is raised on both paths, so bound controls always re-read the whole
			// list.
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>
		/// Custom sort, not based on a property: <see cref="IComparer"/>
		/// </summary>
		/// <typeparam name="T1">Type </typeparam>
		/// <param name="comparer"></param>
		public void CustomSort<T1>(IComparer<T1> comparer)
		{
			// This applies only when T1 matches the element type of the backing List exactly. Any
			// other T1 sorts nothing and marks the list unsorted.
			if (Items is List<T1> items)
			{
				items.Sort(comparer);
				_isSorted = true;
				// Clearing _sortProp makes Refresh skip this list, so a custom order is not
				// reapplied after edits.
				_sortProp = null;
			}
			else
			{
				_isSorted = false;
				_sortProp = null;
			}
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>
		/// Custom sort, not based on a property: <see cref="System.Comparison"/>
		/// </summary>
		/// <typeparam name="T1"></typeparam>
		/// <param name="comparison"></param>
		public void CustomSort<T1>(Comparison<T1> comparison)
		{
			// The same rule as the IComparer overload: T1 must match the element type of the
			// backing List exactly.
			if (Items is List<T1> items)
			{
				items.Sort(comparison);
				_isSorted = true;
				_sortProp = null;
			}
			else
			{
				_isSorted = false;
				_sortProp = null;
			}
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>
		/// Gets a value indicating whether the list is sorted.
		/// </summary>
		protected override bool IsSortedCore => _isSorted;

		/// <summary>
		/// Resets this instance to unsorted state.
		/// </summary>
		protected override void RemoveSortCore()
		{
			// This only clears the sort state. The item order stays as it was, and Refresh no
			// longer re-sorts.
			_isSorted = false;
			_sortProp = null;
		}

		/// <summary>
		/// Gets the property by which the list is sorted by.
		/// </summary>
		protected override PropertyDescriptor SortPropertyCore => _sortProp;

		/// <summary>
		/// Gets the direction of sorting.
		/// </summary>
		protected override ListSortDirection SortDirectionCore => _sortDir;

		/// <summary>
		/// This must run before any binding call, because GetItemProperties and GetListName read
		/// the fields it sets.
		/// </summary>
		private void initTypedListInfo(Type actualTypeOfItems)
		{
			this.actualTypeOfItems = actualTypeOfItems;
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(actualTypeOfItems);
			properties = col;
		}

		#region ITypedList Members

		/// <summary>
		/// Gets a list of property descriptors corresponding to the properties of a type <typeparam name="SortableBindingList.T"/>.
		/// If the type is derived from <typeparamref name="SortableBindingList.T"/>, then returns the list corresponding of the derived type.
		/// </summary>
		/// <param name="listAccessors">Not used.</param>
		/// <returns>The descriptor collection.</returns>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// With no accessors, the cached descriptors of the item type are returned. Otherwise
			// only the first accessor's property type is used, to describe a nested list.
			PropertyDescriptorCollection retVal = null;
			if (listAccessors == null || listAccessors.Length == 0)
			{
				retVal = properties;
			}
			else
			{
				retVal = ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
			}
			return retVal;
		}

		/// <summary>
		/// The name comes from the actual item type, not T, which matches the descriptors returned
		/// above.
		/// </summary>
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return actualTypeOfItems.Name;
		}
		#endregion

		/// <summary>
		/// Restors the internal, compiler-resolved structures during deserialization.
		/// </summary>
		/// <param name="c"></param>
		[System.Runtime.Serialization.OnDeserializing]
		void onDeserializing(System.Runtime.Serialization.StreamingContext c)
		{
			// This always resets to typeof(T), so an item type passed to the constructor is not
			// kept across serialization.
			initTypedListInfo(typeof(T));
		}

		/// <summary>
		/// Implementation copied from <see cref="System.Windows.Forms.ListBindingHelper"/>.
		/// </summary>
		static class ListBindingHelper
		{
			/// <summary>
			/// This is lazily created without locking. Concurrent first calls may each build an
			/// array, which is harmless because the contents are identical.
			/// </summary>
			static Attribute[] browsableAttribute;

			static Attribute[] BrowsableAttributeList
			{
				get
				{
					if (browsableAttribute == null)
					{
						browsableAttribute = new Attribute[] { new BrowsableAttribute(true) };
					}

					return browsableAttribute;
				}
			}

			/// <summary>
			/// This unwraps IListSource so the real list is inspected. Any other object is returned
			/// unchanged.
			/// </summary>
			public static object GetList(object list)
			{
				if (list is IListSource)
				{
					return (list as IListSource).GetList();
				}

				return list;
			}

			public static PropertyDescriptorCollection GetListItemProperties(object list)
			{
				if (list == null)
				{
					return new PropertyDescriptorCollection(null);
				}

				// Anything that is not a Type becomes null here. GetListItemType then returns null
				// for it.
				return GetListItemPropertiesByType(list as Type);
			}

			public static Type GetListItemType(object list)
			{
				if (list == null)
				{
					return null;
				}

				// An IListSource type must be instantiated, because only an instance can hand out
				// its list.
				if (list is Type && typeof(IListSource).IsAssignableFrom(list as Type))
				{
					list = CreateInstanceOfType(list as Type);
				}

				// obtain the actual list from data sources
				list = GetList(list);
				// This accepts either a Type or an instance. Only an instance can be enumerated to
				// find an item type.
				var typeFromObj = list as Type ?? list.GetType();
				var objFromType = list is Type ? null : list;

				Type returnType;
				// For arrays, the element type is used directly.
				if (typeof(Array).IsAssignableFrom(typeFromObj))
				{
					returnType = typeFromObj.GetElementType();
				}
				else
				{
					var typedIndexer = GetTypedIndexer(typeFromObj);
					// A typed indexer takes precedence over enumeration, because it gives the type
					// even for an empty list.
					if (typedIndexer != null)
					{
						returnType = typedIndexer.PropertyType;
					}
					else if (objFromType is IEnumerable enumerable)
					{
						return GetListItemTypeByEnumerable(enumerable);
					}

					else
					{
						// For a non-list, the type itself is treated as the item type.
						returnType = typeFromObj;
					}
				}

				return returnType;
			}

			/// <summary>
			/// The three creation failures are wrapped in NotSupportedException. Any other
			/// exception propagates unchanged.
			/// </summary>
			private static object CreateInstanceOfType(Type type)
			{
				object retValue = null;
				Exception createInstanceException = null;

				try
				{
					retValue = SecureCreateInstance(type);
				}
				catch (TargetInvocationException e)
				{
					createInstanceException = e;
				}
				catch (MethodAccessException e)
				{
					createInstanceException = e;
				}
				catch (MissingMethodException e)
				{
					createInstanceException = e;
				}

				if (createInstanceException != null)
				{
					throw new NotSupportedException("BindingSourceInstanceError", createInstanceException);
				}

				return retValue;
			}

			internal static object SecureCreateInstance(Type type)
			{
				if (type == null)
				{
					throw new ArgumentNullException(nameof(type));
				}

				// Only public instance constructors are considered. Passing null arguments selects
				// the parameterless constructor.
				const BindingFlags bindingFlags = BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public;

				return System.Activator.CreateInstance(type, bindingFlags, null, null, null);
			}

			/// <summary>Get type by enumerating instead of indexing. This is a bit harder as we can't modify the IEnumerable to reset things etc. so instead we
			/// just try and enumerate to the first item and Get the Type from there.
			/// </summary>
			private static Type GetListItemTypeByEnumerable(IEnumerable iEnumerable)
			{
				var item = GetFirstItemByEnumerable(iEnumerable);
				// An empty sequence, or a null first item, falls back to object.
				if (item == null)
				{
					// can't determine the type from the Enumerable and instance of that Type.. maybe they just didn't Add any yet, we cannot know its type
					// in that case which is quite different from the standard indexed case where we can do typeof(T) and still have some idea.
					return typeof(object);
				}
				else
				{
					return item.GetType();
				}
			}

			/// <summary>Checks if there is an Indexer on the given type, and if so returns it.</summary>
			private static PropertyInfo GetTypedIndexer(Type type)
			{
				// Only list-like types are searched. Ordinary classes with indexers are ignored.
				if (!typeof(IList).IsAssignableFrom(type) && !typeof(ITypedList).IsAssignableFrom(type) && !typeof(IListSource).IsAssignableFrom(type))
					return null;

				PropertyInfo returnProp = null;
				PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
				for (int i = 0; i < props.Length; i++)
				{
					// Indexers returning object are skipped because they carry no item type.
					if (props[i].GetIndexParameters().Length != 0 && props[i].PropertyType != typeof(object))
					{
						returnProp = props[i];
						// Among several typed indexers, the one named "Item" wins. Otherwise the
						// last one found is used.
						if (returnProp.Name == "Item")
							break;
					}
				}
				return returnProp;
			}

			private static PropertyDescriptorCollection GetListItemPropertiesByType(Type type)
			{
				// Only properties marked Browsable(true) are exposed to binding.
				return TypeDescriptor.GetProperties(GetListItemType(type), BrowsableAttributeList);
			}

			/// <summary>
			/// Static version of GetFirstItem for Enumerables. Since an Enumerable object doesn't
			/// maintain a state we have to Reset() then MoveNext() once so when we leave the function
			/// our state is the same as when we came in. For IList we just index the 1st item instead.
			/// </summary>
			private static object GetFirstItemByEnumerable(IEnumerable enumerable)
			{
				var retObj = default(object);
				if (enumerable is IList list)
				{
					// can read by index.
					retObj = list.Count > 0 ? list[0] : null;
				}
				else
				{
					// has to read by enumeration
					try
					{
						var enumerator = enumerable.GetEnumerator();
						// Reset before reading, because an enumerator obtained before an item was
						// added may be invalid.
						enumerator.Reset(); // if the 1st item was just added via code, a "stale" enumerator might no longer work
						if (enumerator.MoveNext())
						{
							retObj = enumerator.Current;
						}
						// Reset again afterwards, so the enumerator is left where it was found.
						enumerator.Reset(); // put back to state we found it
					} // this exception can be thrown on calling Reset() if the underlying list doesn't support reset, we don't care here, just mask it.
					catch (NotSupportedException)
					{
						// Enumerators that do not support Reset yield no item, which makes the
						// caller fall back to object.
						retObj = null;
					}
				}
				return retObj;
			}
		}
	}
}
