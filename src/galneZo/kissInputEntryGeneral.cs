/*
 * Attributes that tag fields or methods as input entries, each carrying button, hover, source,
 * modifier and entry settings. The base attribute may appear once per target. The four subclasses
 * may repeat and differ only in presetting action in their constructors.
 */
using System;
using UnityEngine;

namespace galneZo
{
	[AttributeUsage(System.AttributeTargets.Field | 
		System.AttributeTargets.Method,
		AllowMultiple = false)]
	public class kissInputEntryGeneral : Attribute
	{
		public int index = -1;
		public string title = "";
		public kissButton button = kissButton.Left;
		public kissIsOver over = kissIsOver.Over;

		public string 			source 				= null;
		/// <summary>
		/// GameObject is not a valid attribute argument type, so this field cannot be set where the
		/// attribute is applied. It stays null until code changes the instance obtained through
		/// reflection.
		/// </summary>
		public GameObject		sourceObject		= null;
		public System.Type		component 			= null;
		public kiAction 		action;
		public InputHandlerType type;
		public kissModifier 	modifier;
		public int 				entry 				= -1;
		public object 			entryValue 			= null;
		public Modification 	modification;
		public int 				entry2 				= -1;
		public object 			entry2Value 		= null;
		public bool 			wheelIncrease		= false;
	}

	[AttributeUsage(
		System.AttributeTargets.Method,
		AllowMultiple = true)]
	public class kissInputEntryCall : kissInputEntryGeneral
	{
		/// <summary>
		/// Limited to methods, unlike the other three subclasses.
		/// </summary>
		public kissInputEntryCall() { action = kiAction.CallFunction; }
	}

	[AttributeUsage(
		System.AttributeTargets.Field | 
		System.AttributeTargets.Method,
		AllowMultiple = true)]
	public class kissInputEntryGet : kissInputEntryGeneral
	{
		public kissInputEntryGet() { action = kiAction.GetVariable; }
	}

	[AttributeUsage(
		System.AttributeTargets.Field | 
		System.AttributeTargets.Method,
		AllowMultiple = true)]
	public class kissInputEntrySet : kissInputEntryGeneral
	{
		public kissInputEntrySet() { action = kiAction.SetVariable; }
	}

	[AttributeUsage(
		System.AttributeTargets.Field | 
		System.AttributeTargets.Method,
		AllowMultiple = true)]
	public class kissInputEntryModify : kissInputEntryGeneral
	{
		public kissInputEntryModify() { action = kiAction.ModifyReturnValue; }
	}
}
