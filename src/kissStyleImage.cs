/*
 * Style asset for images: drawing mode, interaction switches, per-state regions and cursors. Its
 * constructor builds ten state slots, each holding nine slice zones, and GetStyle loads a saved
 * style from Resources under UIStyles/.
 */
using UnityEngine;
using System;
using galneZo;

public class kissStyleImage : kissStyle {
	
	public kissImage.ImageType imageType = kissImage.ImageType.NineSlices;
	
	public kissImage.QuadStructure PlaneType = kissImage.QuadStructure.MultiQuad;
	
	public kissImage.MeshVertType VertType = kissImage.MeshVertType.Shared;
	
	public kissImage.AlphaBlendType BlendType;
	
	/// <summary>
	/// One slot per kissState value; the constructor fills states[i] with state (kissState)i, so
	/// the array index and the state agree.
	/// </summary>
	public kissImage_StateData[] states = new kissImage_StateData[10];
	
	public bool IsInteractable = true;
	
	public bool isBackground;
	public bool isVisible = true;
	
	public bool WhenMouseDrag_IgnoreOtherImages;
	public bool WhenMouseDrag_ShowPressedCursor;
	
	public bool RaycastThroughTranspAreas;
	public float RaycastThroughTranspCutoff = 1f;
	
	public bool CanStealFocus = true;
	
	public int FocusIndex;
	
	public UnityEngine.Texture[] stateCursors;
	
	public Vector2[] stateCursorHotspots;
	
	public bool RaycastThroughAfterHandlingEvents;
	
	public bool HideMeshObject = true;
	
	public float AntiAlias_QuadDepth;
	public float AntiAlias_QuadOverlap;
	public float AntiAlias_UVOffset_Hori;
	public float AntiAlias_UVOffset_Vert;


    public bool isToggledOn;
    

    public Texture2D Atlas;
	
	/// <summary>
	/// The three arrays are rebuilt here so each has ten slots, matching the loop over indices 0 to
	/// 9; cursors start null and hotspots at (0, 0).
	/// </summary>
	private kissStyleImage() {
	
		states = new kissImage_StateData[10];
		
		stateCursors = new UnityEngine.Texture[10];
		
		stateCursorHotspots = new UnityEngine.Vector2[10];
		
		for (int i=0; i<=9; i++) {
		
			states[i] = new kissImage_StateData();
			
			states[i].state = (galneZo.kissState) i;
			
			stateCursors[i] = null;
			
			stateCursorHotspots[i] = new UnityEngine.Vector2();
		
		}
		
	}
	
	
	public galneZo.MirrorTo[] mirrorTo = new galneZo.MirrorTo[1];
	
	public UnityEngine.Component[] stateMirrors = new UnityEngine.Component[1];
	
	
	public bool IsDisabled;
	
	public kissImage.DragDropType DragDropKind;
	
	public bool ManuallySetToFocusedFromCode;
	
	
	public bool HasToggleOnStates;
	
	public static kissStyleImage CreateInstance () {
		kissStyleImage asset = ScriptableObject.CreateInstance<kissStyleImage> ();
		Initialize (asset);
		return asset;
	}
	public static void Initialize (kissStyleImage style) {
        style.version = kissUtility.GetVersion().ToString();
	}
	
	
	public static kissStyleImage GetStyle(String UIStyleLocation)
	{
		
		kissStyleImage retStyle = null;
		string file = "UIStyles/" + UIStyleLocation;
		
		// The as cast turns an asset of another type into null, as does a missing file.
		retStyle = Resources.Load (file, typeof(kissStyleImage)) as kissStyleImage;
		
		return retStyle;
	}//end void GetStyle
	
	
}//end class






/// <summary>
/// Region and shader data for one image state; its nine zones are indexed by kissImage.SliceZone,
/// with zones[i].zone set to (SliceZone)i.
/// </summary>
[Serializable]
public class kissImage_StateData {

	public galneZo.kissState state;

	public bool isStateEnabled;
	public UnityEngine.Rect area;
	public galneZo.kissImageShaderData fullArea1 = new galneZo.kissImageShaderData();
	public galneZo.kissImageShaderData fullArea2 = new galneZo.kissImageShaderData();

	public galneZo.kissState ReUseRegionsFromState;
	public galneZo.kissUtility.StateInfoReUsage stateReUse;

		

	public kissImageZone_StateData[] zones = new kissImageZone_StateData[9];
	
	public kissImage_StateData() {
		
		zones = new kissImageZone_StateData[9];

		for (int i = 0; i <= 8; i++)
		{
			zones[i] = new kissImageZone_StateData();
            zones[i].zone = (kissImage.SliceZone)i;
		
        }//end for each zone

	}//end void kissImage_StateData

}//end class


/// <summary>
/// Area and shader data for a single slice zone.
/// </summary>
[Serializable]
public class kissImageZone_StateData {

	public kissImage. SliceZone zone;
	public UnityEngine.Rect area;
	public galneZo.kissImageShaderData shader = new galneZo.kissImageShaderData();

	public kissImageZone_StateData() {
	
		

	}//end constructor

}//end class
