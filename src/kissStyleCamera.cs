/*
 * Style asset holding camera settings: depth, clip planes, active layer and offsets.
 * CreateInstance builds one stamped with the current version; GetStyle loads one from Resources
 * under UIStyles/, returning null if none of this type exists there.
 */
using System;
using UnityEngine;
using galneZo;

public class kissStyleCamera: kissStyle {
	
	public bool IsCameraEnabled = true;

	public static kissStyleCamera CreateInstance () {
		kissStyleCamera asset = ScriptableObject.CreateInstance<kissStyleCamera> ();
		Initialize (asset);
		return asset;
	}
	public static void Initialize (kissStyleCamera style) {
        style.version = kissUtility.GetVersion().ToString();
	}
	
	
	public int CamDepth = 11;
	public float CamClipFar = 400f;
	public float CamClipNear;
	public int ActiveLayer = 10;
	
	
	public float UniCam_OffsetX = 0.1f;
	public float UniCam_OffsetY = -0.1f;
	public int OffsetPresets = 1;
	
	
	public static kissStyleCamera GetStyle (String UIStyleLocation) {
		kissStyleCamera retStyle = null;
		string file = "UIStyles/" + UIStyleLocation;
		retStyle = Resources.Load (file, typeof(kissStyleCamera)) as kissStyleCamera;
		return retStyle;
	}

	

	
}
