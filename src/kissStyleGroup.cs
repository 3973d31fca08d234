/*
 * Style asset for groups with a background flag, created stamped with the current version or
 * loaded from Resources under UIStyles/, where a missing or mismatched asset gives null.
 */
using System;
using UnityEngine;
using galneZo;

public class kissStyleGroup : kissStyle {
	public bool isBackground;

	public static kissStyleGroup CreateInstance () {
		kissStyleGroup asset = ScriptableObject.CreateInstance<kissStyleGroup> ();
		Initialize (asset);
		return asset;
	}
	public static void Initialize (kissStyleGroup style) {
        style.version = kissUtility.GetVersion().ToString();
	}

	public static kissStyleGroup GetStyle(String UIStyleLocation)
	{
		kissStyleGroup retStyle = null;
		string file = "UIStyles/" + UIStyleLocation;
		
		retStyle = Resources.Load(file, typeof(kissStyleGroup)) as kissStyleGroup;
		
		return retStyle;
	}
	
}
