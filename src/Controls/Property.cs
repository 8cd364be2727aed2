/*
 * Wraps one value of type T behind Value, with implicit conversions both ways so a Property<T> and
 * a T interchange.
 */
namespace DradeZa.Controls
{
	public class Property<T>
	{
		private T _value;
		public T Value {
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// A null Property&lt;T&gt; throws NullReferenceException here.
		/// </summary>
		public static implicit operator T(Property<T> value)
		{
			return value.Value;
		}

		public static implicit operator Property<T>(T value)
		{
			Property<T> property = new Property<T>();
			property.Value = value;
			return property;
		}
	}
}
