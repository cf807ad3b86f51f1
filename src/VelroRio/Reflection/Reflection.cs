using System;
using System.Reflection;

namespace VelroRio.Reflection
{
	public static class Reflection
	{
		/// <summary>
		/// The value of a field, public or not, declared on type or on one of its base types. Null
		/// when no such field exists. instance is ignored for a static field.
		/// </summary>
		public static object GetClassFieldByName(object instance, Type type, string name, bool isStatic)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly
				| (isStatic ? BindingFlags.Static : BindingFlags.Instance);

			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, flags);
				if (field != null)
					return field.GetValue(isStatic ? null : instance);
			}
			return null;
		}
	}
}
