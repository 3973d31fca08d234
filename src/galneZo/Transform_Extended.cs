/*
 * Extension methods that set or clear only the HideInInspector bit in a Transform's hideFlags.
 */
using UnityEngine;

namespace galneZo
{
	public static class Transform_Extended
	{
		public static void HideInInspect(this Transform tran)
		{
			tran.hideFlags |= HideFlags.HideInInspector;
		}
		
		public static void ShowInInspect(this Transform tran)
		{
			tran.hideFlags &= ~HideFlags.HideInInspector;
		}
	}
}
