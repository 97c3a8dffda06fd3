using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace velterio.Helpers
{
	public static class ExpressionInfoHelper
	{
		/// <summary>
		/// The body must be a method call, otherwise the cast throws. The result pairs each
		/// argument's static type with its captured value, or null when the argument cannot be
		/// resolved.
		/// </summary>
		private static KeyValuePair<System.Type, object>[] ResolveArgs<T>( Expression<System.Func<T, object>> expression )
		{
			var exp = ( ( MethodCallExpression ) expression.Body );
			var pairs = new List<KeyValuePair<System.Type, object>>();

			foreach ( var arg in exp.Arguments )
			{
				var member = ResolveMemberExpression( arg );
				var type = arg.Type;
				var value = GetValue( member );
				pairs.Add( new KeyValuePair<System.Type, object>( type, value ) );
			}

			return pairs.ToArray();
		}

		public static MemberExpression ResolveMemberExpression( Expression expression )
		{
			if ( expression == null ) return null;

			if ( expression is MemberExpression ) return ( MemberExpression ) expression;

			// Unwraps a conversion such as boxing to object. If the operand is not a member
			// access, null is returned.
			if ( expression is UnaryExpression ) return ( ( UnaryExpression ) expression ).Operand as MemberExpression;

			return null;
		}
		public static object GetValue( MemberExpression exp )
		{
			if ( exp == null ) return null;

			// Reads a captured local from the closure object's field of the same name. A property
			// would fail here, because GetField returns null for it.
			if ( exp.Expression is ConstantExpression ) return ( ( ConstantExpression ) exp.Expression ).Value.GetType().GetField( exp.Member.Name ).GetValue( ( ( ConstantExpression ) exp.Expression ).Value );

			// For a nested access such as a.b, the inner value is resolved first and the
			// accessed member is then read from it.
			if ( exp.Expression is MemberExpression )
			{
				var owner = GetValue( ( MemberExpression ) exp.Expression );
				if ( owner == null ) return null;
				var field = exp.Member as System.Reflection.FieldInfo;
				if ( field != null ) return field.GetValue( owner );
				var property = exp.Member as System.Reflection.PropertyInfo;
				if ( property != null ) return property.GetValue( owner, null );
				return null;
			}

			return null;
		}
	}
}
