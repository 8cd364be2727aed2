using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace DradeZa.Json
{
	/// <summary>
	/// Helper class for manipulating IList<>, IDictionary< TKey, TValue >
	/// </summary>
	internal static class ListHelper
	{
		private static readonly Type _IReadonlyGenericType = typeof(ReadOnlyCollection<>);

		/// <summary>
		/// Get the System.Type of objects hold in the enumerabe type
		/// </summary>
		/// <param name="enumerableType">A type implemented IEnumerable interface</param>
		/// <returns></returns>
		public static Type GetListItemType(Type enumerableType)
		{
			if (enumerableType.IsArray)
				return enumerableType.GetElementType();

			if (enumerableType.IsGenericType)
				return enumerableType.GetGenericArguments()[0];

			return typeof(object);
		}

		/// <summary>
		/// Convert a List<object> to an Array of itemType
		/// </summary>
		/// <param name="container"></param>
		/// <param name="itemType"></param>
		/// <returns></returns>
		public static Array ToArray(List<object> container, Type itemType)
		{
			Array array = Array.CreateInstance(itemType, container.Count);
			Array.Copy(container.ToArray(), 0, array, 0, container.Count);
			return array;
		}

		/// <summary>
		/// Create an IList<T>, for non-readonly T[] returns List<object>
		/// </summary>
		/// <param name="listType"></param>
		/// <param name="isReadOnly"></param>
		/// <returns></returns>
		public static IList CreateContainer(Type listType, Type listItemType, out bool isReadOnly)
		{
			isReadOnly = false;

			if (listType.IsArray)
				return new List<object>();

			if (listType.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { }, null) != null)
				return (IList)Activator.CreateInstance(listType);

			if (listType.IsGenericType && _IReadonlyGenericType.IsAssignableFrom(listType.GetGenericTypeDefinition())) {
				isReadOnly = true;
				Type genericListType = typeof(List<>).MakeGenericType(new Type[] { listItemType });
				return (IList)Activator.CreateInstance(genericListType);
			}

			return new List<Object>();
		}
	}
}
