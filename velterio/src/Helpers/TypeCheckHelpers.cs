/*
 * Extension that reports whether a value's runtime type is a built-in integer or floating-point
 * type.
 */
using System;

namespace velterio.Helpers
{
    public static class TypeCheckHelpers
	{
		// Returns true if object is numeric
		public static bool IsNumericType(this object o)
		{
			// Char, Boolean and every other type code give false, and a null receiver throws on
			// GetType.
			switch (Type.GetTypeCode(o.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Single:
					return true;
				default:
					return false;
			}
		}
	}
}
