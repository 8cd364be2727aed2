/*
 * Holds a Type beside an object; the constructor does not check that they match.
 */
using System;

namespace DradeZa.v1
{
	public class RawData
	{
		public Type Type;
		public object Object;
		public RawData(Type t, object o)
		{
			Type = t;
			Object = o;
		}
	}
}
