/*
 * Repeatable method attribute carrying a value plus index and useEntry, both defaulting to -1.
 */
using System;

namespace galneZo
{
	[AttributeUsage(
		System.AttributeTargets.Method,
		AllowMultiple = true)]
	public class kissInputFuncParam : Attribute
	{
		public object value     = null;
		public int index        = -1;
		public int useEntry     = -1;
	}
}
