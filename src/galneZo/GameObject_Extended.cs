/*
 * Extension methods that turn a GameObject on or off through SetActive.
 */
using UnityEngine;

namespace galneZo
{
	public static class GameObject_Extended
	{
		public static void Enable(this GameObject go)
		{
			go.SetActive(true);
		}

		public static void Disable(this GameObject go)
		{
			go.SetActive(false);
		}
	}
}
