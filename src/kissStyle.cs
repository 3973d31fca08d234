/*
 * Stores a UI style as a Unity ScriptableObject asset and moves property values between it and the
 * scene objects that use it. Saving goes through the Transfer...DataToStyleData methods, which
 * copy every field of a group, camera, layout, image or text object into the matching style type.
 * Loading goes through the TransferStyleDataTo...Data methods, which write a field back only where
 * the object's matching _IsStyled flag is set, plus a few fields copied regardless.
 * RefreshObjectsUsingStyle finds, under every kissCamera, the objects that use a style, reassigns
 * it to them and refreshes them. GetAssetPath and GetResourcePath locate this asset by searching a
 * folder tree that is built on first use and kept in a shared static field of kissUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fields at the end of this class are the ones that every Transfer method reads and writes on
/// all five style types (camera, group, layout, image and text).
/// </summary>
public class kissStyle : ScriptableObject
{
	// Begin - API

	public string AssetPath
	{
		// Plain backing-field access. No method in this class reads or writes _AssetPath, and
		// GetAssetPath works out its result separately instead of returning this value.
		get { return _AssetPath; }
		set { _AssetPath = value; }
	}

	public string Path
	{
		// A stored string, like AssetPath. It is not the value that GetResourcePath computes.
		get { return _Path; }
		set { _Path = value; }
	}

	public string GetAssetPath()
	{
		// Builds the shared folder tree only when it is missing or has no children. The first call
		// pays for the scan, and later calls from this or any other style reuse
		// kissUtility.fs_UIStyles. GetResourcePath makes the same check, so either method can be
		// called first.
		if (galneZo.kissUtility.fs_UIStyles == null || galneZo.kissUtility.fs_UIStyles.Children.Count == 0)
		{
			string folder_path = "UIStyles/UIStyles";
			galneZo.kissUtility.PopulateFolderStructure(folder_path, out galneZo.kissUtility.fs_UIStyles);
		}

		// Returns the full project path of the matching asset, for example
		// "Assets/galneZo/Resources/UIStyles/Red.asset". Returns an empty string when no asset in
		// the tree loads back as this object.
		string asset_path = GetAssetPath_Recursive(galneZo.kissUtility.fs_UIStyles);
		return asset_path;
	}

	public string GetResourcePath()
	{
		// Same lazy build of the shared tree as in GetAssetPath.
		if (galneZo.kissUtility.fs_UIStyles == null || galneZo.kissUtility.fs_UIStyles.Children.Count == 0)
		{
			string folder_path = "UIStyles/UIStyles";
			galneZo.kissUtility.PopulateFolderStructure(folder_path, out galneZo.kissUtility.fs_UIStyles);
		}

		// Returns the path in the form Resources.Load expects, for example "UIStyles/Red", or an
		// empty string when nothing matches.
		string resource_path = GetResourcePath_Recursive(galneZo.kissUtility.fs_UIStyles);
		return resource_path;
	}

	/// <summary>
	/// Searches FS depth-first for a file named after this object plus ".asset". A name match alone
	/// is not enough: the asset is loaded and compared by reference with this, so two styles with
	/// the same file name in different folders are told apart. Children are visited in list order,
	/// and each folder is searched as soon as it is reached, so the first match in that order wins.
	/// </summary>
	private string GetAssetPath_Recursive(galneZo.kissFolderStruc FS)
	{
		// A style named "Red" looks for "Red.asset". The string comparison below is exact and
		// case-sensitive.
		string full_name = this.name + ".asset";
		for (int i = 0; i < FS.Children.Count; i++)
		{
			galneZo.kissFolderStruc child_FS = FS.Children[i];
			if (child_FS.name == full_name)
			{
				// Strips the path down to the form Resources.Load expects. For example,
				// "Assets/galneZo/Resources/UIStyles/Red.asset" becomes "UIStyles/Red". The first
				// Replace removes only the "Assets/galneZo/" part, and the second removes the
				// Resources folder.
				string fresh_path = child_FS.path.Replace("Assets/galneZo/", "").Replace("Resources/", "").Replace(".asset", "");
				var kUI = Resources.Load(fresh_path) as kissStyle;
				// Compares by reference with the loaded asset. If the load fails, or the loaded
				// object is not a kissStyle, the cast yields null and the search moves on.
				if (kUI == this) return child_FS.path;
			}
			// A child that is not a folder, or a folder with no match, leaves res empty, so the
			// loop goes on to the next sibling. Only a non-empty result stops the search, and it
			// is passed straight up.
			string res = "";
			if (child_FS.type == galneZo.kissIOType.Folder) res = GetAssetPath_Recursive(child_FS);
			if (res != null && res != "") return res;
		}

		// An empty string, not null, tells the caller and the level above in the recursion that
		// nothing matched.
		return "";
	}

	/// <summary>
	/// Same depth-first search and load-and-compare test as GetAssetPath_Recursive, but the path is
	/// cut down to Resources.Load form at the level where the match is found.
	/// </summary>
	private string GetResourcePath_Recursive(galneZo.kissFolderStruc FS)
	{
		string full_name = this.name + ".asset";
		for (int i = 0; i < FS.Children.Count; i++)
		{
			galneZo.kissFolderStruc child_FS = FS.Children[i];
			if (child_FS.name == full_name)
			{
				// The first Replace removes the whole "Assets/galneZo/Resources/" prefix. For
				// example, "Assets/galneZo/Resources/UIStyles/Red.asset" becomes "UIStyles/Red".
				string fresh_path = child_FS.path.Replace("Assets/galneZo/Resources/", "").Replace("Resources/", "").Replace(".asset", "");
				var kUI = Resources.Load(fresh_path) as kissStyle;
				Resources.Load(fresh_path);
				if (kUI == this)
				{
                    // The returned string drops the prefix and the extension. Unlike fresh_path,
                    // it keeps any later "Resources/" segment in the path.
                    return child_FS.path.Replace("Assets/galneZo/Resources/", "").Replace(".asset", "");
                }
			}
			string res = "";
			if (child_FS.type == galneZo.kissIOType.Folder) res = GetResourcePath_Recursive(child_FS);
			// The nested call has already stripped the prefix and extension. These Replace calls
			// change the result only if a "Resources/" or ".asset" segment is still in it, so
			// "UIStyles/Red" passes up unchanged.
			if (res != null && res != "") return res.Replace("Resources/", "").Replace(".asset", "");
		}
		
		return "";
	}

	// End - API

	/// <summary>
	/// A kissObject has a style applied. The style recently changed. Go through every object and 
	/// re-apply this style to them. Refresh each one.
	/// </summary>
	public static void RefreshObjectsUsingStyle(kissStyle style)
	{
		// Collects every object under each camera's node that uses the given style, then reassigns
		// the style to each one and refreshes it. The kind of object to search for is picked from
		// the style's exact runtime type, not by inheritance. For a type outside the five listed,
		// objType stays Unknown, none of the reassignment branches below match, and any objects
		// found are only refreshed.
		List<kissObject> listObjects = new List<kissObject>();

		// FindObjectsOfTypeAll also returns inactive cameras, so objects under those are collected
		// too.
		var allCams = (kissCamera[])Resources.FindObjectsOfTypeAll(typeof(kissCamera));

		// Obtain objects this style applies to
		galneZo.kissObjectType objType = galneZo.kissObjectType.Unknown;
		// GetType gives the runtime class, so a kissStyleImage passed as kissStyle still picks the
		// Image case. The == checks need an exact match, so a class derived from kissStyleText
		// would pick none of them.
		System.Type type = style.GetType();
		if (type == typeof(kissStyleCamera)) objType = galneZo.kissObjectType.Camera;
		else if (type == typeof(kissStyleGroup)) objType = galneZo.kissObjectType.Group;
		else if (type == typeof(kissStyleLayout)) objType = galneZo.kissObjectType.Layout;
		else if (type == typeof(kissStyleImage)) objType = galneZo.kissObjectType.Image;
		else if (type == typeof(kissStyleText)) objType = galneZo.kissObjectType.Text;

		// Every camera's node is searched, and the results from all of them are appended to the
		// one list passed by ref.
		for (int c = 0; c < allCams.Length; c++)
			galneZo.kissUtility.FindAllObjectsInSceneUsingAStyle(allCams[c].Node, objType, style, ref listObjects);

		// Refresh each object using this style
		for (int i = 0; i < listObjects.Count; i++)
		{
			// Handle apply to object type
			if (type == typeof(kissStyleCamera))
			{
				(listObjects[i] as kissCamera).Style = null;
				(listObjects[i] as kissCamera).Style = style as kissStyleCamera;
			}
			else if (type == typeof(kissStyleGroup))
			{
				(listObjects[i] as kissGroup).Style = null;
				(listObjects[i] as kissGroup).Style = style as kissStyleGroup;
			}
			else if (type == typeof(kissStyleLayout))
			{
				(listObjects[i] as kissLayout).Style = null;
				(listObjects[i] as kissLayout).Style = style as kissStyleLayout;
			}
			else if (type == typeof(kissStyleImage))
			{
				(listObjects[i] as kissImage).Style = null;
				(listObjects[i] as kissImage).Style = style as kissStyleImage;
			}
			else if (type == typeof(kissStyleText))
			{
				(listObjects[i] as kissText).Style = null;
				(listObjects[i] as kissText).Style = style as kissStyleText;
			}

			// When a branch matched, the Style setter was just called twice, first with null and
			// then with the style. The last assignment is therefore a change from null even if the
			// object already held this style. Refresh then runs on every collected object.
			listObjects[i].Refresh();
		}
	}

	// Copy object data to style data
	public static bool TransferGroupDataToStyleData(kissGroup grp, kissStyleGroup style)
	{
		// Saving direction: copies every shared layout field plus the group's background flag into
		// the style, without reading any _IsStyled flag. Returns false and writes nothing if
		// either argument is null, and true otherwise. Vector3 values are split into separate
		// floats, so a Pos of (10, 20, 0) becomes PosX 10, PosY 20 and PosZ 0.
		if (grp == null || style == null) return false;
		style.PosX = grp.Pos.x;
		style.PosY = grp.Pos.y;
		style.PosZ = grp.Pos.z;
		style.RotX = grp.Rot.x;
		style.RotY = grp.Rot.y;
		style.RotZ = grp.Rot.z;
		style.PosOffsetX = grp.PosOffset.x;
		style.PosOffsetY = grp.PosOffset.y;
		style.PosOffsetZ = grp.PosOffset.z;
		style.PivotOffsetX = grp.PivotOffset.x;
		style.PivotOffsetY = grp.PivotOffset.y;
		style.PivotOffsetZ = grp.PivotOffset.z;
		style.Width = grp.Width;
		style.WidthMin = grp.WidthMin;
		style.WidthMax = grp.WidthMax;
		style.WidthPercent = grp.WidthPercent;
		style.ResizeWidthTo = grp.ResizeWidthTo;
		style.Height = grp.Height;
		style.HeightMin = grp.HeightMin;
		style.HeightMax = grp.HeightMax;
		style.HeightPercent = grp.HeightPercent;
		style.ResizeHeightTo = grp.ResizeHeightTo;
		style.AlignHoriTo = grp.PosAlignHori;
		style.AlignVertTo = grp.PosAlignVerti;
		style.PivotAlignHoriTo = grp.PivotAlignHori;
		style.PivotAlignVertTo = grp.PivotAlignVerti;
		// Margin and Padding are written member by member into the style's own kissSides, so no
		// new kissSides is assigned to the style.
		style.Margin.bottom = grp.Margin.bottom;
		style.Margin.left = grp.Margin.left;
		style.Margin.right = grp.Margin.right;
		style.Margin.top = grp.Margin.top;
		style.Padding.bottom = grp.Padding.bottom;
		style.Padding.left = grp.Padding.left;
		style.Padding.right = grp.Padding.right;
		style.Padding.top = grp.Padding.top;
		style.HideChildren = grp.HideChildren;
		style.ClipChildren = grp.ClipChildren;
		style.isBackground = grp.IsBackground;
		return true;
	}

	// Copy object data to style data
	public static bool TransferCameraDataToStyleData(kissCamera cam, kissStyleCamera style)
	{
		// Same null rule and shared-field copy as the group version, without IsBackground. It ends
		// with six camera-only settings: enabled state, offset presets, near and far clip, depth
		// and active layer.
		if (cam == null || style == null) return false;
		style.PosX = cam.Pos.x;
		style.PosY = cam.Pos.y;
		style.PosZ = cam.Pos.z;
		style.RotX = cam.Rot.x;
		style.RotY = cam.Rot.y;
		style.RotZ = cam.Rot.z;
		style.PivotOffsetX = cam.PivotOffset.x;
		style.PivotOffsetY = cam.PivotOffset.y;
		style.PivotOffsetZ = cam.PivotOffset.z;
		style.PosOffsetX = cam.PosOffset.x;
		style.PosOffsetY = cam.PosOffset.y;
		style.PosOffsetZ = cam.PosOffset.z;
		style.Width = cam.Width;
		style.WidthMin = cam.WidthMin;
		style.WidthMax = cam.WidthMax;
		style.WidthPercent = cam.WidthPercent;
		style.ResizeWidthTo = cam.ResizeWidthTo;
		style.Height = cam.Height;
		style.HeightMin = cam.HeightMin;
		style.HeightMax = cam.HeightMax;
		style.HeightPercent = cam.HeightPercent;
		style.ResizeHeightTo = cam.ResizeHeightTo;
		style.AlignHoriTo = cam.PosAlignHori;
		style.AlignVertTo = cam.PosAlignVerti;
		style.PivotAlignHoriTo = cam.PivotAlignHori;
		style.PivotAlignVertTo = cam.PivotAlignVerti;
		style.Margin.bottom = cam.Margin.bottom;
		style.Margin.left = cam.Margin.left;
		style.Margin.right = cam.Margin.right;
		style.Margin.top = cam.Margin.top;
		style.Padding.bottom = cam.Padding.bottom;
		style.Padding.left = cam.Padding.left;
		style.Padding.right = cam.Padding.right;
		style.Padding.top = cam.Padding.top;
		style.HideChildren = cam.HideChildren;
		style.ClipChildren = cam.ClipChildren;
		style.IsCameraEnabled = cam.IsCameraEnabled;
		style.OffsetPresets = cam.OffsetPresets;
		style.CamClipNear = cam.CamClipNear;
		style.CamClipFar = cam.CamClipFar;
		style.CamDepth = cam.CamDepth;
		style.ActiveLayer = cam.ActiveLayer;
		return true;
	}

	// Copy object data to style data
	public static bool TransferLayoutDataToStyleData(kissLayout lo, kissStyleLayout style)
	{
		// Same null rule and shared-field copy as the group version, without IsBackground,
		// followed by the layout-only sorting, spacing and origin settings.
		if (lo == null || style == null) return false;
		style.PosX = lo.Pos.x;
		style.PosY = lo.Pos.y;
		style.PosZ = lo.Pos.z;
		style.RotX = lo.Rot.x;
		style.RotY = lo.Rot.y;
		style.RotZ = lo.Rot.z;
		style.PivotOffsetX = lo.PivotOffset.x;
		style.PivotOffsetY = lo.PivotOffset.y;
		style.PivotOffsetZ = lo.PivotOffset.z;
		style.PosOffsetX = lo.PosOffset.x;
		style.PosOffsetY = lo.PosOffset.y;
		style.PosOffsetZ = lo.PosOffset.z;
		style.Width = lo.Width;
		style.WidthMin = lo.WidthMin;
		style.WidthMax = lo.WidthMax;
		style.WidthPercent = lo.WidthPercent;
		style.ResizeWidthTo = lo.ResizeWidthTo;
		style.Height = lo.Height;
		style.HeightMin = lo.HeightMin;
		style.HeightMax = lo.HeightMax;
		style.HeightPercent = lo.HeightPercent;
		style.ResizeHeightTo = lo.ResizeHeightTo;
		style.AlignHoriTo = lo.PosAlignHori;
		style.AlignVertTo = lo.PosAlignVerti;
		style.PivotAlignHoriTo = lo.PivotAlignHori;
		style.PivotAlignVertTo = lo.PivotAlignVerti;
		style.Margin.bottom = lo.Margin.bottom;
		style.Margin.left = lo.Margin.left;
		style.Margin.right = lo.Margin.right;
		style.Margin.top = lo.Margin.top;
		style.Padding.bottom = lo.Padding.bottom;
		style.Padding.left = lo.Padding.left;
		style.Padding.right = lo.Padding.right;
		style.Padding.top = lo.Padding.top;
		style.HideChildren = lo.HideChildren;
		style.ClipChildren = lo.ClipChildren;
		// Chained assignment: the style's LayoutChildren and OrientChildren both receive the
		// layout's LayoutChildren, so a freshly saved style holds them equal. When loading,
		// TransferStyleDataToLayoutData uses OrientChildren if the two differ.
		style.LayoutChildren = style.OrientChildren = lo.LayoutChildren;
		style.Sorting = lo.Sorting;
		style.HoriSpacing = lo.HoriSpacing;
		style.VertiSpacing = lo.VertiSpacing;
		style.HoriOrigin = lo.HoriOrigin;
		style.VertiOrigin = lo.VertiOrigin;
		return true;
	}

	// Copy object data to style data
	public static bool TransferImageDataToStyleData(kissImage img, kissStyleImage style)
	{
		// Saves the shared fields, then the image-only flags and settings, then the per-state
		// data, cursors and mirrors. Returns false without writing anything if either argument is
		// null.
		if (img == null || style == null) return false;
		style.PosX = img.Pos.x;
		style.PosY = img.Pos.y;
		style.PosZ = img.Pos.z;
		style.RotX = img.Rot.x;
		style.RotY = img.Rot.y;
		style.RotZ = img.Rot.z;
		style.PivotOffsetX = img.PivotOffset.x;
		style.PivotOffsetY = img.PivotOffset.y;
		style.PivotOffsetZ = img.PivotOffset.z;
		style.PosOffsetX = img.PosOffset.x;
		style.PosOffsetY = img.PosOffset.y;
		style.PosOffsetZ = img.PosOffset.z;
		style.AlignHoriTo = img.PosAlignHori;
		style.AlignVertTo = img.PosAlignVerti;
		style.PivotAlignHoriTo = img.PivotAlignHori;
		style.PivotAlignVertTo = img.PivotAlignVerti;
		style.Width = img.Width;
		style.WidthMin = img.WidthMin;
		style.WidthMax = img.WidthMax;
		style.WidthPercent = img.WidthPercent;
		style.ResizeWidthTo = img.ResizeWidthTo;
		style.Height = img.Height;
		style.HeightMin = img.HeightMin;
		style.HeightMax = img.HeightMax;
		style.HeightPercent = img.HeightPercent;
		style.ResizeHeightTo = img.ResizeHeightTo;
		style.Margin.bottom = img.Margin.bottom;
		style.Margin.left = img.Margin.left;
		style.Margin.right = img.Margin.right;
		style.Margin.top = img.Margin.top;
		style.Padding.bottom = img.Padding.bottom;
		style.Padding.left = img.Padding.left;
		style.Padding.right = img.Padding.right;
		style.Padding.top = img.Padding.top;
		style.HideChildren = img.HideChildren;
		style.ClipChildren = img.ClipChildren;
		style.HideMeshObject = img.HideMeshObject;
		style.CanStealFocus = img.CanStealFocus;
		style.isBackground = img.IsBackground;
		style.IsInteractable = img.IsInteractable;
		style.isVisible = img.IsVisible;
		style.RaycastThroughTranspAreas = img.RaycastThroughTranspAreas;
		style.RaycastThroughTranspCutoff = img.RaycastThroughTranspCutoff;
		style.RaycastThroughAfterHandlingEvents = img.RaycastThroughAfterHandlingEvents;
		style.AntiAlias_QuadDepth = img.AntiAlias_QuadDepth;
		style.AntiAlias_QuadOverlap = img.AntiAlias_QuadOverlap;
		style.AntiAlias_UVOffset_Hori = img.AntiAlias_UVOffset_Hori;
		style.AntiAlias_UVOffset_Vert = img.AntiAlias_UVOffset_Vert;
		style.WhenMouseDrag_ShowPressedCursor = img.WhenMouseDrag_ShowPressedCursor;
		style.ManuallySetToFocusedFromCode = img.ManuallySetToFocusedFromCode;
		style.WhenMouseDrag_IgnoreOtherImages = img.WhenMouseDrag_IgnoreOtherImages;
		style.imageType = img.imageType;
		style.PlaneType = img.PlaneType;
		style.BlendType = img.BlendType;
		style.VertType = img.VertType;
		style.IsDisabled = img.IsDisabled;
		style.isToggledOn = img.isToggledOn;
		style.HasToggleOnStates = img.HasToggleOnStates;
		style.DragDropKind = img.DragDropKind;
		// Atlas is assigned as a reference, so the style and the image point at the same texture
		// object.
		style.Atlas = img.Atlas;
		// Go through each state
		// Set static size of styled states
		style.states = new kissImage_StateData[img.StateData.Count];
		// The style's state array is rebuilt at the image's current state count, so any states
		// from an earlier save are dropped. The index s doubles as the state id: entry 0 gets
		// kissState value 0, entry 1 gets value 1, and so on. StateData's order must therefore
		// follow that enum's numbering.
		for (int s = 0; s < img.StateData.Count; s++)
		{
			style.states[s] = new kissImage_StateData();
			var style_state = style.states[s];

			var img_state = img.StateData[s];
			style_state.state = (galneZo.kissState)s;
			style_state.isStateEnabled = img_state.isStateEnabled;
			style_state.ReUseRegionsFromState = img_state.ReUseRegionsFromState;
			style_state.stateReUse = img_state.stateReUse;
			style_state.fullArea1 = img_state.sh_FullArea1;
			style_state.fullArea2 = img_state.sh_FullArea2;
			style_state.area = img_state.rc_FullArea;

			// Slice zones are written into the zones array of the new state data. The zone helper
			// copies only the entries that array already holds.
			TransferImageDataToStyleData_ForZones(style_state, img_state);
		}
		// Copies states 0 through DisabledOn inclusive. Both cursor arrays must have at least
		// (int)kissState.DisabledOn + 1 entries, or indexing throws.
		for (int s = 0; s <= (int)galneZo.kissState.DisabledOn; s++)
		{
			style.stateCursors[s] = img.stateCursors[s];
			style.stateCursorHotspots[s] = new Vector2(img.stateCursorHotspots[s].x, img.stateCursorHotspots[s].y);
		}
		// Setup mirrors
		style.mirrorTo = new galneZo.MirrorTo[img.MirrorTos.Count];
		style.stateMirrors = new Component[img.StateMirrors.Count];
		// Both arrays are sized from the image's lists. The loop runs to stateMirrors' length and
		// indexes MirrorTos with the same i, so MirrorTos needs at least as many entries as
		// StateMirrors.
		for (int i = 0; i < style.stateMirrors.Length; i++)
		{
			style.mirrorTo[i] = img.MirrorTos[i];
			style.stateMirrors[i] = img.StateMirrors[i];
		}
		// End - Setup mirrors
		return true;
	}

	/// <summary>
	/// Matches each zone entry to the rc_ rectangle and sh_ field in img_state with the same name,
	/// using its SliceZone value. The nine names form a 3×3 grid from BottomLeft to TopRight.
	/// Entries with any other zone value are skipped. There is no null check, so both arguments
	/// must be non-null, and the method always returns true.
	/// </summary>
	public static bool TransferImageDataToStyleData_ForZones(kissImage_StateData style_state, galneZo.kissImageData img_state)
	{
		for (int z = 0; z < style_state.zones.Length; z++)
		{
			kissImageZone_StateData zone = style_state.zones[z];
			if (zone.zone == kissImage.SliceZone.BottomLeft)
			{
				zone.area = img_state.rc_BottomLeft;
				zone.shader = img_state.sh_BottomLeft;
			}
			else if (zone.zone == kissImage.SliceZone.Bottom)
			{
				zone.area = img_state.rc_Bottom;
				zone.shader = img_state.sh_Bottom;
			}
			else if (zone.zone == kissImage.SliceZone.BottomRight)
			{
				zone.area = img_state.rc_BottomRight;
				zone.shader = img_state.sh_BottomRight;
			}
			else if (zone.zone == kissImage.SliceZone.Left)
			{
				zone.area = img_state.rc_Left;
				zone.shader = img_state.sh_Left;
			}
			else if (zone.zone == kissImage.SliceZone.Middle)
			{
				zone.area = img_state.rc_Middle;
				zone.shader = img_state.sh_Middle;
			}
			else if (zone.zone == kissImage.SliceZone.Right)
			{
				zone.area = img_state.rc_Right;
				zone.shader = img_state.sh_Right;
			}
			else if (zone.zone == kissImage.SliceZone.TopLeft)
			{
				zone.area = img_state.rc_TopLeft;
				zone.shader = img_state.sh_TopLeft;
			}
			else if (zone.zone == kissImage.SliceZone.Top)
			{
				zone.area = img_state.rc_Top;
				zone.shader = img_state.sh_Top;
			}
			else if (zone.zone == kissImage.SliceZone.TopRight)
			{
				zone.area = img_state.rc_TopRight;
				zone.shader = img_state.sh_TopRight;
			}
		}
		return true;
	}

	// Copy object data to style data
	public static bool TransferTextDataToStyleData(kissText txt, kissStyleText style)
	{
		// Same null rule as the other savers. Besides the shared fields, text saves visibility,
		// blend, disabled and toggle flags, font choice, character and line spacing, the HasRGBFx
		// flag and wrapping.
		if (txt == null || style == null) return false;

		style.PosX = txt.Pos.x;
		style.PosY = txt.Pos.y;
		style.PosZ = txt.Pos.z;
		style.RotX = txt.Rot.x;
		style.RotY = txt.Rot.y;
		style.RotZ = txt.Rot.z;
		style.PivotOffsetX = txt.PivotOffset.x;
		style.PivotOffsetY = txt.PivotOffset.y;
		style.PivotOffsetZ = txt.PivotOffset.z;
		style.PosOffsetX = txt.PosOffset.x;
		style.PosOffsetY = txt.PosOffset.y;
		style.PosOffsetZ = txt.PosOffset.z;
		style.AlignHoriTo = txt.PosAlignHori;
		style.AlignVertTo = txt.PosAlignVerti;
		style.PivotAlignHoriTo = txt.PivotAlignHori;
		style.PivotAlignVertTo = txt.PivotAlignVerti;
		style.Width = txt.Width;
		style.WidthMin = txt.WidthMin;
		style.WidthMax = txt.WidthMax;
		style.WidthPercent = txt.WidthPercent;
		style.ResizeWidthTo = txt.ResizeWidthTo;
		style.Height = txt.Height;
		style.HeightMin = txt.HeightMin;
		style.HeightMax = txt.HeightMax;
		style.HeightPercent = txt.HeightPercent;
		style.ResizeHeightTo = txt.ResizeHeightTo;
		style.Margin.bottom = txt.Margin.bottom;
		style.Margin.left = txt.Margin.left;
		style.Margin.right = txt.Margin.right;
		style.Margin.top = txt.Margin.top;
		style.Padding.bottom = txt.Padding.bottom;
		style.Padding.left = txt.Padding.left;
		style.Padding.right = txt.Padding.right;
		style.Padding.top = txt.Padding.top;
		style.HideChildren = txt.HideChildren;
		style.ClipChildren = txt.ClipChildren;
		style.HideMeshObject = txt.HideMeshObject;
		style.isVisible = txt.IsVisible;
		style.BlendType = txt.BlendType;
		style.IsDisabled = txt.IsDisabled;
		style.isToggledOn = txt.isToggledOn;
		style.HasToggleOnStates = txt.HasToggleOnStates;
		style.FontType = txt.FontType;
		style.BitmapFont = txt.BitmapFont;
		style.UnityFont = txt.UnityFont;
		style.CharSpacing = txt.CharSpacing;
		style.LineSpacing = txt.LineSpacing;
		style.HasRGBFx = txt.HasRGBFx;
		style.TextWrapping = txt.TextWrapping;

		// Set static size of styled states
		style.states = new kissText_StateData[txt.StateData.Count];
		// Rebuilt at the text's state count, with the index cast to kissState as for images. Fill,
		// outline and drop shadow are copied in this loop, while the helper called at its end
		// copies only the enabled flag.
		for (int s = 0; s < txt.StateData.Count; s++)
		{
			style.states[s] = new kissText_StateData();
			var style_state = style.states[s];

			var txt_state = txt.StateData[s];
			style_state.state = (galneZo.kissState)s;
			style_state.FillFrom = txt_state.FillFrom;
			style_state.FillTo = txt_state.FillTo;
			// The object's FillRotate is stored as the style's FillAngle, and OutlineRotate as
			// OutlineAngle. The loading helper maps them back the other way.
			style_state.FillAngle = txt_state.FillRotate;
			style_state.OutlineFrom = txt_state.OutlineFrom;
			style_state.OutlineTo = txt_state.OutlineTo;
			style_state.OutlineAngle = txt_state.OutlineRotate;
			style_state.DropShadow = txt_state.DropShadow;

			TransferTextDataToStyleData_ForMeshObj(style_state, txt_state);
		}

		return true;
	}

	/// <summary>
	/// Copies only isStateEnabled into the style's isEnabled. There is no null check, and it
	/// returns true.
	/// </summary>
	public static bool TransferTextDataToStyleData_ForMeshObj(kissText_StateData style_state, kissTextData txt_state)
	{
		style_state.isEnabled = txt_state.isStateEnabled;
		return true;
	}

	// Copy style data to object
	public static bool TransferStyleDataToGroupData(kissGroup grp, kissStyleGroup style)
	{
		// Loading direction: each group of fields is written only if the object's matching
		// _IsStyled flag is set, so properties the object overrides keep their own values. Returns
		// false without changes if either argument is null.
		if (grp == null || style == null) return false;

		// With no ParentLast, the whole position comes from the style. With a parent, only Z is
		// taken: Pos (40, 60, 0) with style PosZ 5 becomes (40, 60, 5), and X and Y stay as they
		// were.
		if (grp.Pos_IsStyled)
		{
			// Handle this one specially, but wait
			if (grp.ParentLast == null) grp.Pos = new Vector3(style.PosX, style.PosY, style.PosZ);
			else grp.Pos = new Vector3(grp.Pos.x, grp.Pos.y, style.PosZ);
		}
		if (grp.Rot_IsStyled) grp.Rot = new Vector3(style.RotX, style.RotY, style.RotZ);
		if (grp.PivotHoriVerti_IsStyled)
		{
			grp.PivotAlignHori = style.PivotAlignHoriTo;
			grp.PivotAlignVerti = style.PivotAlignVertTo;
		}
		if (grp.PivotOffset_IsStyled) 
			grp.PivotOffset = new Vector3(style.PivotOffsetX, style.PivotOffsetY, style.PivotOffsetZ);
		if (grp.PosOffset_IsStyled) 
			grp.PosOffset = new Vector3(style.PosOffsetX, style.PosOffsetY, style.PosOffsetZ);
		if (grp.Width_IsStyled)
		{
			// The resize mode is always taken from the style. Width and WidthPercent are copied
			// only when the new mode is not CustomSize, so a CustomSize object keeps its current width.
			grp.ResizeWidthTo = style.ResizeWidthTo;
			if (grp.ResizeWidthTo != kissObject.ResizeTo.CustomSize)
			{
				grp.Width = style.Width;
				grp.WidthPercent = style.WidthPercent;
			}
		}
		if (grp.WidthMinMax_IsStyled)
		{
			grp.WidthMin = style.WidthMin;
			grp.WidthMax = style.WidthMax;
		}
		if (grp.Height_IsStyled)
		{
			grp.ResizeHeightTo = style.ResizeHeightTo;
			if (grp.ResizeHeightTo != kissObject.ResizeTo.CustomSize)
			{
				grp.Height = style.Height;
				grp.HeightPercent = style.HeightPercent;
			}
		}
		if (grp.HeightMinMax_IsStyled)
		{
			grp.HeightMin = style.HeightMin;
			grp.HeightMax = style.HeightMax;
		}
		if (grp.PosAlignHoriVerti_IsStyled)
		{
			grp.PosAlignHori = style.AlignHoriTo;
			grp.PosAlignVerti = style.AlignVertTo;
		}
		if (grp.Margin_IsStyled)
		{
			grp.Margin.bottom = style.Margin.bottom;
			grp.Margin.left = style.Margin.left;
			grp.Margin.right = style.Margin.right;
			grp.Margin.top = style.Margin.top;
		}
		if (grp.Padding_IsStyled)
		{
			grp.Padding.bottom = style.Padding.bottom;
			grp.Padding.left = style.Padding.left;
			grp.Padding.right = style.Padding.right;
			grp.Padding.top = style.Padding.top;
		}
		if (grp.HideChildren_IsStyled)
		{
			// Assigned only when the value differs, so the setter runs only on an actual change.
			if (grp.HideChildren != style.HideChildren) grp.HideChildren = style.HideChildren;
		}
		if (grp.ClipChildren_IsStyled)
		{
			// Only a change calls Children_SetClippedBy, which gets the group as both of its first
			// two arguments along with the new flag. An unchanged flag causes no walk over the
			// children.
			if (grp.ClipChildren != style.ClipChildren)
			{
				grp.ClipChildren = style.ClipChildren;
				galneZo.kissUtility.Children_SetClippedBy(grp, grp, grp.ClipChildren);
			}
		}

		// Checkboxes
		grp.IsBackground = style.isBackground;

		return true;
	}

	// Copy style data to object
	public static bool TransferStyleDataToCameraData(kissCamera cam, kissStyleCamera style)
	{
		// Same flag-gated loading as the group version. Here HideChildren and ClipChildren are
		// assigned without a change check and without Children_SetClippedBy. Each of the six
		// camera-only settings has its own flag.
		if (cam == null || style == null) return false;

		if (cam.Pos_IsStyled)
		{
			if (cam.ParentLast == null) cam.Pos = new Vector3(style.PosX, style.PosY, style.PosZ);
			else cam.Pos = new Vector3(cam.Pos.x, cam.Pos.y, style.PosZ);
		}
		if (cam.Rot_IsStyled) cam.Rot = new Vector3(style.RotX, style.RotY, style.RotZ);
		if (cam.PivotHoriVerti_IsStyled)
		{
			cam.PivotAlignHori = style.PivotAlignHoriTo;
			cam.PivotAlignVerti = style.PivotAlignVertTo;
		}
		if (cam.PivotOffset_IsStyled)
			cam.PivotOffset = new Vector3(style.PivotOffsetX, style.PivotOffsetY, style.PivotOffsetZ);
		if (cam.PosOffset_IsStyled)
			cam.PosOffset = new Vector3(style.PosOffsetX, style.PosOffsetY, style.PosOffsetZ);
		if (cam.PosAlignHoriVerti_IsStyled)
		{
			cam.PosAlignHori = style.AlignHoriTo;
			cam.PosAlignVerti = style.AlignVertTo;
		}
		if (cam.Width_IsStyled)
		{
			cam.ResizeWidthTo = style.ResizeWidthTo;
			if (cam.ResizeWidthTo != kissObject.ResizeTo.CustomSize)
			{
				cam.Width = style.Width;
				cam.WidthPercent = style.WidthPercent;
			}
		}
		if (cam.WidthMinMax_IsStyled)
		{
			cam.WidthMin = style.WidthMin;
			cam.WidthMax = style.WidthMax;
		}
		if (cam.Height_IsStyled)
		{
			cam.ResizeHeightTo = style.ResizeHeightTo;
			if (cam.ResizeHeightTo != kissObject.ResizeTo.CustomSize)
			{
				cam.Height = style.Height;
				cam.HeightPercent = style.HeightPercent;
			}
		}
		if (cam.HeightMinMax_IsStyled)
		{
			cam.HeightMin = style.HeightMin;
			cam.HeightMax = style.HeightMax;
		}
		if (cam.Margin_IsStyled)
		{
			cam.Margin.bottom = style.Margin.bottom;
			cam.Margin.left = style.Margin.left;
			cam.Margin.right = style.Margin.right;
			cam.Margin.top = style.Margin.top;
		}
		if (cam.Padding_IsStyled)
		{
			cam.Padding.bottom = style.Padding.bottom;
			cam.Padding.left = style.Padding.left;
			cam.Padding.right = style.Padding.right;
			cam.Padding.top = style.Padding.top;
		}
		if (cam.HideChildren_IsStyled)
		{
			cam.HideChildren = style.HideChildren;
		}
		if (cam.ClipChildren_IsStyled)
		{
			cam.ClipChildren = style.ClipChildren;
		}

		// cam-specific checkboxes
		if (cam.IsCameraEnabled_IsStyled) cam.IsCameraEnabled = style.IsCameraEnabled;
		if (cam.OffsetPresets_IsStyled) cam.OffsetPresets = style.OffsetPresets;
		if (cam.CamClipNear_IsStyled) cam.CamClipNear = style.CamClipNear;
		if (cam.CamClipFar_IsStyled) cam.CamClipFar = style.CamClipFar;
		if (cam.CamDepth_IsStyled) cam.CamDepth = style.CamDepth;
		// The LayerMask_IsStyled flag controls whether ActiveLayer is copied.
		if (cam.LayerMask_IsStyled) cam.ActiveLayer = style.ActiveLayer;

		return true;
	}

	// Copy style data to object
	public static bool TransferStyleDataToLayoutData(kissLayout lo, kissStyleLayout style)
	{
		// Flag-gated loading as for groups, followed by the layout-only settings, each with its
		// own flag.
		if (lo == null || style == null) return false;

		if (lo.Pos_IsStyled)
		{
			if (lo.ParentLast == null) lo.Pos = new Vector3(style.PosX, style.PosY, style.PosZ);
			else lo.Pos = new Vector3(lo.Pos.x, lo.Pos.y, style.PosZ);
		}
		if (lo.Rot_IsStyled) lo.Rot = new Vector3(style.RotX, style.RotY, style.RotZ);
		if (lo.PivotHoriVerti_IsStyled)
		{
			lo.PivotAlignHori = style.PivotAlignHoriTo;
			lo.PivotAlignVerti = style.PivotAlignVertTo;
		}
		if (lo.PivotOffset_IsStyled)
			lo.PivotOffset = new Vector3(style.PivotOffsetX, style.PivotOffsetY, style.PivotOffsetZ);
		if (lo.PosOffset_IsStyled)
			lo.PosOffset = new Vector3(style.PosOffsetX, style.PosOffsetY, style.PosOffsetZ);
		if (lo.PosAlignHoriVerti_IsStyled)
		{
			lo.PosAlignHori = style.AlignHoriTo;
			lo.PosAlignVerti = style.AlignVertTo;
		}
		if (lo.Width_IsStyled)
		{
			lo.ResizeWidthTo = style.ResizeWidthTo;
			if (lo.ResizeWidthTo != kissObject.ResizeTo.CustomSize)
			{
				lo.Width = style.Width;
				lo.WidthPercent = style.WidthPercent;
			}
		}
		if (lo.WidthMinMax_IsStyled)
		{
			lo.WidthMin = style.WidthMin;
			lo.WidthMax = style.WidthMax;
		}
		if (lo.Height_IsStyled)
		{
			lo.ResizeHeightTo = style.ResizeHeightTo;
			if (lo.ResizeHeightTo != kissObject.ResizeTo.CustomSize)
			{
				lo.Height = style.Height;
				lo.HeightPercent = style.HeightPercent;
			}
		}
		if (lo.HeightMinMax_IsStyled)
		{
			lo.HeightMin = style.HeightMin;
			lo.HeightMax = style.HeightMax;
		}
		if (lo.Margin_IsStyled)
		{
			lo.Margin.bottom = style.Margin.bottom;
			lo.Margin.left = style.Margin.left;
			lo.Margin.right = style.Margin.right;
			lo.Margin.top = style.Margin.top;
		}
		if (lo.Padding_IsStyled)
		{
			lo.Padding.bottom = style.Padding.bottom;
			lo.Padding.left = style.Padding.left;
			lo.Padding.right = style.Padding.right;
			lo.Padding.top = style.Padding.top;
		}
		if (lo.HideChildren_IsStyled)
		{
			lo.HideChildren = style.HideChildren;
		}
		if (lo.ClipChildren_IsStyled)
		{
			lo.ClipChildren = style.ClipChildren;
		}

		// lo-specific
		if (lo.LayoutChildren_IsStyled)
		{
			// If the style's two child-layout fields disagree, OrientChildren wins, and
			// LayoutChildren on the style asset itself is overwritten before it is copied to the
			// layout. Loading can therefore change the style as well as the object.
			if (style.LayoutChildren != style.OrientChildren) style.LayoutChildren = style.OrientChildren;
			lo.LayoutChildren = style.LayoutChildren;
		}
		if (lo.Sorting_IsStyled) lo.Sorting = style.Sorting;
		if (lo.HoriSpacing_IsStyled) lo.HoriSpacing = style.HoriSpacing;
		if (lo.VertiSpacing_IsStyled) lo.VertiSpacing = style.VertiSpacing;
		if (lo.HoriOrigin_IsStyled) lo.HoriOrigin = style.HoriOrigin;
		if (lo.VertiOrigin_IsStyled) lo.VertiOrigin = style.VertiOrigin;

		return true;
	}

	// Copy style data to object
	public static bool TransferStyleDataToImageData(kissImage img, kissStyleImage style)
	{
		// Flag-gated like the others. Several image fields have no _IsStyled check and are always
		// taken from the style: HideMeshObject, CanStealFocus, IsBackground,
		// ManuallySetToFocusedFromCode, imageType, PlaneType, isToggledOn and Atlas.
		if (img == null || style == null) return false;

		if (img.Pos_IsStyled)
		{
			if (img.ParentLast == null) img.Pos = new Vector3(style.PosX, style.PosY, style.PosZ);
			else img.Pos = new Vector3(img.Pos.x, img.Pos.y, style.PosZ);
		}
		if (img.Rot_IsStyled) img.Rot = new Vector3(style.RotX, style.RotY, style.RotZ);
		if (img.PivotHoriVerti_IsStyled)
		{
			img.PivotAlignHori = style.PivotAlignHoriTo;
			img.PivotAlignVerti = style.PivotAlignVertTo;
		}
		if (img.PivotOffset_IsStyled) 
			img.PivotOffset = new Vector3(style.PivotOffsetX, style.PivotOffsetY, style.PivotOffsetZ);
		if (img.PosOffset_IsStyled)
			img.PosOffset = new Vector3(style.PosOffsetX, style.PosOffsetY, style.PosOffsetZ);
		if (img.PosAlignHoriVerti_IsStyled)
		{
			img.PosAlignHori = style.AlignHoriTo;
			img.PosAlignVerti = style.AlignVertTo;
		}
		if (img.Width_IsStyled)
		{
			img.ResizeWidthTo = style.ResizeWidthTo;
			if (img.ResizeWidthTo != kissObject.ResizeTo.CustomSize)
			{
				img.Width = style.Width;
				img.WidthPercent = style.WidthPercent;
			}
		}
		if (img.WidthMinMax_IsStyled)
		{
			img.WidthMin = style.WidthMin;
			img.WidthMax = style.WidthMax;
		}
		if (img.Height_IsStyled)
		{
			img.ResizeHeightTo = style.ResizeHeightTo;
			if (img.ResizeHeightTo != kissObject.ResizeTo.CustomSize)
			{
				img.Height = style.Height;
				img.HeightPercent = style.HeightPercent;
			}
		}
		if (img.HeightMinMax_IsStyled)
		{
			img.HeightMin = style.HeightMin;
			img.HeightMax = style.HeightMax;
		}
		if (img.Margin_IsStyled)
		{
			img.Margin.bottom = style.Margin.bottom;
			img.Margin.left = style.Margin.left;
			img.Margin.right = style.Margin.right;
			img.Margin.top = style.Margin.top;
		}
		if (img.Padding_IsStyled)
		{
			img.Padding.bottom = style.Padding.bottom;
			img.Padding.left = style.Padding.left;
			img.Padding.right = style.Padding.right;
			img.Padding.top = style.Padding.top;
		}
		if (img.IsVisible_IsStyled)
		{
			img.IsVisible = style.isVisible;
		}
		if (img.HideChildren_IsStyled)
		{
			img.HideChildren = style.HideChildren;
		}
		if (img.ClipChildren_IsStyled)
		{
			img.ClipChildren = style.ClipChildren;
		}

		img.HideMeshObject = style.HideMeshObject;
		img.CanStealFocus = style.CanStealFocus;
		img.IsBackground = style.isBackground;
		
		if (img.IsInteractable_IsStyled) img.IsInteractable = style.IsInteractable;
		// One flag covers both the raycast-through switch and its cutoff value.
		if (img.RaycastThroughTranspAreas_IsStyled)
		{
			img.RaycastThroughTranspAreas = style.RaycastThroughTranspAreas;
			img.RaycastThroughTranspCutoff = style.RaycastThroughTranspCutoff;
		}
		if (img.RaycastThroughAfterHandlingEvents_IsStyled)
			img.RaycastThroughAfterHandlingEvents = style.RaycastThroughAfterHandlingEvents;
		if (img.WhenMouseDrag_IgnoreOtherImages_IsStyled)
			img.WhenMouseDrag_IgnoreOtherImages = style.WhenMouseDrag_IgnoreOtherImages;
		if (img.WhenMouseDrag_ShowPressedCursor_IsStyled)
			img.WhenMouseDrag_ShowPressedCursor = style.WhenMouseDrag_ShowPressedCursor;
		if (img.AntiAlias_QuadDepth_IsStyled) 
			img.AntiAlias_QuadDepth = style.AntiAlias_QuadDepth;
		if (img.AntiAlias_QuadOverlap_IsStyled) 
			img.AntiAlias_QuadOverlap = style.AntiAlias_QuadOverlap;
		if (img.AntiAlias_UVOffset_Hori_IsStyled)
			img.AntiAlias_UVOffset_Hori = style.AntiAlias_UVOffset_Hori;
		if (img.AntiAlias_UVOffset_Vert_IsStyled) 
			img.AntiAlias_UVOffset_Vert = style.AntiAlias_UVOffset_Vert;
		img.ManuallySetToFocusedFromCode = style.ManuallySetToFocusedFromCode;
		img.imageType = style.imageType;
		img.PlaneType = style.PlaneType;
		if (img.BlendType_IsStyled) img.BlendType = style.BlendType;
		if (img.VertType_IsStyled) img.VertType = style.VertType;
		if (img.IsDisabled_IsStyled) img.IsDisabled = style.IsDisabled;
		img.isToggledOn = style.isToggledOn;
		if (img.HasToggleOnStates_IsStyled) img.HasToggleOnStates = style.HasToggleOnStates;
		if (img.DragDropKind_IsStyled) img.DragDropKind = style.DragDropKind;
		img.Atlas = style.Atlas;
		// hasAtlasChanged is set on every load, whether or not the texture actually differs.
		img.hasAtlasChanged = true;
		// A null atlas in the style is replaced by the Textures/circle1 texture from Resources. If
		// that load also fails, Atlas stays null.
		if (img.Atlas == null) img.Atlas = Resources.Load("Textures/circle1", typeof(Texture2D)) as Texture2D; // Just in case

		// Go through each state
		for (int s = 0; s < style.states.Length; s++)
		{
			// Walks the style's states, not the image's. img.StateData needs at least
			// style.states.Length entries, and image states past that count keep their values.
			// State data is written regardless of any _IsStyled flag.
			var style_state = style.states[s];

			var img_state = img.StateData[s];
			img_state.isStateEnabled = style_state.isStateEnabled;
			img_state.ReUseRegionsFromState = style_state.ReUseRegionsFromState;
			img_state.stateReUse = style_state.stateReUse;
			img_state.sh_FullArea1 = style_state.fullArea1;
			img_state.sh_FullArea2 = style_state.fullArea2;
			img_state.rc_FullArea = style_state.area;
			TransferStyleDataToImageData_ForZones(style_state, img_state);
		}
		if (img.StateCursors_IsStyled)
		{
			// Indexes 0 through DisabledOn inclusive on both sides, the same bound used when saving.
			for (int s = 0; s <= (int)galneZo.kissState.DisabledOn; s++)
			{
				img.stateCursors[s] = style.stateCursors[s];
				img.stateCursorHotspots[s] = new Vector2(
					style.stateCursorHotspots[s].x, 
					style.stateCursorHotspots[s].y);
			}
		}

		// Setup mirrors
		if (img.StateMirrors_IsStyled)
		{
			// The image's mirror lists are replaced, not merged, so existing mirrors are
			// discarded. style.mirrorTo needs at least as many entries as style.stateMirrors,
			// since both are indexed by the same i.
			img.MirrorTos = new List<galneZo.MirrorTo>();
			img.StateMirrors = new List<Component>();
			for (int i = 0; i < style.stateMirrors.Length; i++)
			{
				img.MirrorTos.Add(style.mirrorTo[i]);
				img.StateMirrors.Add(style.stateMirrors[i]);
			}
		}
		// End - Setup mirrors

		return true;
	}

	/// <summary>
	/// Reverse of the saving zone helper: each zone's rectangle and field are written into the rc_
	/// and sh_ members with the same name in img_state. Rectangles pass through new Rect(...),
	/// which gives img_state its own Rect value. Entries with an unlisted zone value are skipped,
	/// and the method always returns true.
	/// </summary>
	public static bool TransferStyleDataToImageData_ForZones(
		kissImage_StateData style_state,
		galneZo.kissImageData img_state)
	{
		for (int z = 0; z < style_state.zones.Length; z++)
		{
			var zone = style_state.zones[z];
			if (zone.zone == kissImage.SliceZone.BottomLeft) 
			{
				img_state.rc_BottomLeft = new Rect(zone.area);
				img_state.sh_BottomLeft = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.Bottom) 
			{
				img_state.rc_Bottom = new Rect(zone.area);
				img_state.sh_Bottom = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.BottomRight) 
			{
				img_state.rc_BottomRight = new Rect(zone.area);
				img_state.sh_BottomRight = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.Left) 
			{
				img_state.rc_Left = new Rect(zone.area);
				img_state.sh_Left = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.Middle)
			{
				img_state.rc_Middle = new Rect(zone.area);
				img_state.sh_Middle = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.Right)
			{
				img_state.rc_Right = new Rect(zone.area);
				img_state.sh_Right = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.TopLeft)
			{
				img_state.rc_TopLeft = new Rect(zone.area);
				img_state.sh_TopLeft = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.Top)
			{
				img_state.rc_Top = new Rect(zone.area);
				img_state.sh_Top = zone.shader;
			}
			else if (zone.zone == kissImage.SliceZone.TopRight)
			{
				img_state.rc_TopRight = new Rect(zone.area);
				img_state.sh_TopRight = zone.shader;
			}
		}

		return true;
	}

	// Copy style data to object
	public static bool TransferStyleDataToTextData(kissText txt, kissStyleText style)
	{
		// Flag-gated like the others. HideMeshObject and isToggledOn have no flag and are always
		// taken from the style.
		if (txt == null || style == null) return false;

		if (txt.Pos_IsStyled)
		{
			if (txt.ParentLast == null) txt.Pos = new Vector3(style.PosX, style.PosY, style.PosZ);
			else txt.Pos = new Vector3(txt.Pos.x, txt.Pos.y, style.PosZ);
		}
		if (txt.Rot_IsStyled) txt.Rot = new Vector3(style.RotX, style.RotY, style.RotZ);
		if (txt.PivotHoriVerti_IsStyled)
		{
			txt.PivotAlignHori = style.PivotAlignHoriTo;
			txt.PivotAlignVerti = style.PivotAlignVertTo;
		}
		if (txt.PivotOffset_IsStyled) 
			txt.PivotOffset = new Vector3(style.PivotOffsetX, style.PivotOffsetY, style.PivotOffsetZ);
		if (txt.PosOffset_IsStyled) 
			txt.PosOffset = new Vector3(style.PosOffsetX, style.PosOffsetY, style.PosOffsetZ);
		if (txt.PosAlignHoriVerti_IsStyled)
		{
			txt.PosAlignHori = style.AlignHoriTo;
			txt.PosAlignVerti = style.AlignVertTo;
		}
		if (txt.Width_IsStyled)
		{
			txt.ResizeWidthTo = style.ResizeWidthTo;
			if (txt.ResizeWidthTo != kissObject.ResizeTo.CustomSize)
			{
				txt.Width = style.Width;
				txt.WidthPercent = style.WidthPercent;
			}
		}
		if (txt.WidthMinMax_IsStyled)
		{
			txt.WidthMin = style.WidthMin;
			txt.WidthMax = style.WidthMax;
		}
		if (txt.Height_IsStyled)
		{
			txt.ResizeHeightTo = style.ResizeHeightTo;
			if (txt.ResizeHeightTo != kissObject.ResizeTo.CustomSize)
			{
				txt.Height = style.Height;
				txt.HeightPercent = style.HeightPercent;
			}
		}
		if (txt.HeightMinMax_IsStyled)
		{
			txt.HeightMin = style.HeightMin;
			txt.HeightMax = style.HeightMax;
		}
		if (txt.Margin_IsStyled)
		{
			txt.Margin.bottom = style.Margin.bottom;
			txt.Margin.left = style.Margin.left;
			txt.Margin.right = style.Margin.right;
			txt.Margin.top = style.Margin.top;
		}
		if (txt.Padding_IsStyled)
		{
			txt.Padding.bottom = style.Padding.bottom;
			txt.Padding.left = style.Padding.left;
			txt.Padding.right = style.Padding.right;
			txt.Padding.top = style.Padding.top;
		}
		if (txt.HideChildren_IsStyled)
		{
			txt.HideChildren = style.HideChildren;
		}
		if (txt.ClipChildren_IsStyled)
		{
			txt.ClipChildren = style.ClipChildren;
		}
		if (txt.IsVisible_IsStyled)
		{
			txt.IsVisible = style.isVisible;
		}

		txt.HideMeshObject = style.HideMeshObject;
		if (txt.BlendType_IsStyled) txt.BlendType = style.BlendType;
		if (txt.IsDisabled_IsStyled) txt.IsDisabled = style.IsDisabled;
		txt.isToggledOn = style.isToggledOn;
		if (txt.HasToggleOnStates_IsStyled) txt.HasToggleOnStates = style.HasToggleOnStates;
		// One flag governs FontType, BitmapFont and UnityFont together, so all three come from the
		// same style.
		if (txt.FontType_IsStyled)
		{
			txt.FontType = style.FontType;
			txt.BitmapFont = style.BitmapFont;
			txt.UnityFont = style.UnityFont;
		}
		if (txt.CharSpacing_IsStyled)
			txt.CharSpacing = style.CharSpacing;
		if (txt.LineSpacing_IsStyled)
			txt.LineSpacing = style.LineSpacing;
		if (txt.TextWrapping_IsStyled)
			txt.TextWrapping = style.TextWrapping;
		if (txt.HasRGBFx_IsStyled)
			txt.HasRGBFx = style.HasRGBFx;

		// Go through each state
		for (int s = 0; s < style.states.Length; s++)
		{
			// Indexes txt.StateData by the style's state count, so the text needs at least that
			// many states. Text states past that count are left alone.
			var style_state = style.states[s];

			var txt_state = txt.StateData[s];
			TransferStyleDataToTextData_ForMeshObj(style_state, txt_state);
		}

		return true;
	}

	/// <summary>
	/// Writes one state's enabled flag, drop shadow, and fill and outline From/To values. It turns
	/// the style's FillAngle and OutlineAngle back into FillRotate and OutlineRotate. There is no
	/// null check, and it returns true.
	/// </summary>
	public static bool TransferStyleDataToTextData_ForMeshObj(
		kissText_StateData style_state,
		kissTextData txt_state)
	{
		txt_state.isStateEnabled = style_state.isEnabled;
		txt_state.DropShadow = style_state.DropShadow;
		txt_state.FillFrom = style_state.FillFrom;
		txt_state.FillTo = style_state.FillTo;
		txt_state.FillRotate = style_state.FillAngle;
		txt_state.OutlineFrom = style_state.OutlineFrom;
		txt_state.OutlineTo = style_state.OutlineTo;
		txt_state.OutlineRotate = style_state.OutlineAngle;
		return true;
	}

	// BEGIN - Variables

	// BEGIN - Helpers

	public string version = "0.0.0.0";

	// END - Helpers

	// BEGIN - Start Size

	public int Width = 256;
	/// <summary>
	/// Start size for a new style: 256 wide with a cap of 1920, and 256 high with a cap of 1080.
	/// WidthMin and HeightMin, declared further down, start at 0.
	/// </summary>
	public int WidthMax = 1920;

	public int Height = 256;
	public int HeightMax = 1080;

	/// <summary>
	/// Created along with the style so the Transfer methods can write its bottom, left, right and
	/// top members in place. They never assign a new kissSides here.
	/// </summary>
	public galneZo.kissSides Margin = new galneZo.kissSides();
	public galneZo.kissSides Padding = new galneZo.kissSides();

	// END - Start Size

	// BEGIN - Transform Styling

	// Position
	public float PosX;
	/// <summary>
	/// Position is kept as three floats rather than a Vector3. The Transfer methods split it and
	/// rebuild it, and a parented object takes only PosZ back on loading.
	/// </summary>
	public float PosY;
	public float PosZ;

	// Position Offset
	public float PosOffsetX;
	public float PosOffsetY;
	public float PosOffsetZ;

	// Rotation
	public float RotX;
	public float RotY;
	public float RotZ;

	// Pivot Offset
	public float PivotOffsetX;
	public float PivotOffsetY;
	public float PivotOffsetZ;

	// Size
	public kissObject.ResizeTo ResizeWidthTo;
	/// <summary>
	/// When loading, ResizeWidthTo decides whether Width and WidthPercent are applied: they are
	/// skipped when the mode is CustomSize.
	/// </summary>
	public int WidthMin;
	public float WidthPercent;

	public kissObject.ResizeTo ResizeHeightTo;
	public int HeightMin;
	public float HeightPercent;

	// Align
	public galneZo.AlignHori AlignHoriTo;
	/// <summary>
	/// Copied from the object's PosAlignHori and PosAlignVerti, and written back only when
	/// PosAlignHoriVerti_IsStyled is set.
	/// </summary>
	public galneZo.AlignVerti AlignVertTo;

	// Pivot Align
	public galneZo.AlignHori PivotAlignHoriTo;
	/// <summary>
	/// Written back to PivotAlignHori and PivotAlignVerti only when PivotHoriVerti_IsStyled is set.
	/// </summary>
	public galneZo.AlignVerti PivotAlignVertTo;

	// END - Transform Styling

	// BEGIN - Group Styling

	// Children Visibility
	public bool ClipChildren;
	/// <summary>
	/// On loading, a group passes a changed ClipChildren on to its children through
	/// Children_SetClippedBy. The other object types only set the flag.
	/// </summary>
	public bool HideChildren;

	// END - Group Styling

	// END - Variables

	private string _AssetPath = "";
	/// <summary>
	/// Backing fields for AssetPath and Path. Both start empty and change only through those
	/// properties.
	/// </summary>
	private string _Path = "";

}
