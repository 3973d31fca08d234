/*
 * A Unity component, also run in edit mode, that sizes and places the nodes beneath it as rows,
 * columns or their flowing variants, and holds the styled settings (layout type, sorting, spacing,
 * origin) that steer this. Children_ReCalculate_SizePosition is the driver: it resets per-parent
 * scratch counters, then walks the children four times, sizing fixed ones, measuring ExpandToFill
 * children that hit a min or max, sharing the remaining space among the other ExpandToFill
 * children, and finally positioning each child and recursing into it. The Layout_In*_SetSize
 * methods size a layout by its parent's type, all ending in CheckIfSizeChanged. The counters and
 * free-space fields live on the parent and are shared by every child's call, so one parent's
 * passes must run to completion in that order before they are reused. The Unity lifecycle methods
 * set the object type, parent, depth and duplicate state and queue a recalculation of the
 * surrounding hierarchy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using galneZo;

/// <summary>
/// ExecuteInEditMode makes Reset, Awake, Start and OnDestroy run in the editor as well, so the
/// layout is rebuilt while a scene is being edited and not only in play mode.
/// </summary>
[DisallowMultipleComponent]
[ExecuteInEditMode]
[ScriptOrder(-180)]
public class kissLayout : kissObject {

	/// <summary>
	/// In the editor, Awake appends each awakened layout here; an instance awakened more than once
	/// is added more than once.
	/// </summary>
	public static List<kissLayout> CheckPrefabType = new List<kissLayout>();

	public enum LayoutResizeTo {
		ExpandToFill = 0,
		CustomSize = 1,
		ContentSize = 2,
		Percentage = 3,
		AspectRatio = 4
	}

	[HideInInspector]
	internal kissLayoutFormat format = new kissLayoutFormat();//used to keep track of rows/columns. so we know how to position children

	/// <summary>
	/// Number of direct children whose width is ExpandToFill under a Columns or FlowingColumns
	/// parent, counted during the first sizing pass. After the clamping pass it is reduced by
	/// Clamping_Chld_ExpToFill_Width_Count, so it then counts only the children still sharing
	/// FreeWidth.
	/// </summary>
	[HideInInspector]
	internal int Chld_ExpToFill_Width_Count = 0;
	/// <summary>
	/// Running count of ExpandToFill children handled in the expand pass; when it equals
	/// Chld_ExpToFill_Width_Count, the current child is the last one and takes all remaining
	/// FreeWidth, not just a share.
	/// </summary>
	[HideInInspector]
	internal int Chld_ExpToFill_Width_Index = 0;
	/// <summary>
	/// Number of ExpandToFill children whose width in the clamping pass landed on their min or max;
	/// those keep that width and drop out of the later even share.
	/// </summary>
	[HideInInspector]
	internal int Clamping_Chld_ExpToFill_Width_Count = 0;
	/// <summary>
	/// Running position in the clamping pass, compared with Chld_ExpToFill_Width_Count to find the
	/// last expanding child.
	/// </summary>
	[HideInInspector]
	internal int Clamping_Chld_ExpToFill_Width_Index = 0;
	[HideInInspector]
	internal int Chld_ExpToFill_Height_Count = 0;
	[HideInInspector]
	internal int Chld_ExpToFill_Height_Index = 0;
	[HideInInspector]
	internal int Clamping_Chld_ExpToFill_Height_Count = 0;
	[HideInInspector]
	internal int Clamping_Chld_ExpToFill_Height_Index = 0;
	/// <summary>
	/// Zeroed by Sizing_ResetVals and incremented in the first pass for each background group or
	/// image, and for a group or image that sits at list position 0.
	/// </summary>
	[HideInInspector]
	internal int Child_Start_Index = 0;
	/// <summary>
	/// Starts as Height minus top and bottom padding, is reduced by each fixed-size child's height,
	/// margins and spacing, then by the height used by clamped expanders; what remains is shared by
	/// the unclamped ExpandToFill children.
	/// </summary>
	[HideInInspector]
	internal int FreeHeight = 0;
	[HideInInspector]
	internal int FreeWidth = 0;
	/// <summary>
	/// Copy of the free height taken in Sizing_ResetVals before any child is subtracted; the
	/// clamping pass spends this copy on its own and leaves FreeHeight untouched.
	/// </summary>
	[HideInInspector]
	internal int Clamping_FreeHeight = 0;
	[HideInInspector]
	internal int Clamping_FreeWidth = 0;
	/// <summary>
	/// Total height, with margins and spacing, taken by ExpandToFill children that clamped; it is
	/// subtracted from FreeHeight once the clamping pass ends.
	/// </summary>
	[HideInInspector]
	internal int Clamping_UsedHeight = 0;
	[HideInInspector]
	internal int Clamping_UsedWidth = 0;
	/// <summary>
	/// Cached reference to this component, filled in Awake or Start; it is not serialized, so it is
	/// null again after a reload until one of those runs.
	/// </summary>
	[NonSerialized]
	kissLayout _lo = null;

	/// <summary>
	/// Set by Awake when another layout already carries the same InstanceID; Reset then skips
	/// restoring position and scale and instead resets the children recursively. Reset copies it to
	/// hct_wasDuplicated and clears it.
	/// </summary>
	[NonSerialized]
	public bool isDuplicate = false;

	/// <summary>
	/// True when the clamping pass pinned this child's ExpandToFill width or height to a min or
	/// max; the expand pass then reuses Clamped_Exp2Fill_Width or Clamped_Exp2Fill_Height instead
	/// of taking a share of free space. The first pass clears both flags for each expanding child.
	/// </summary>
	internal bool isClamped_Exp2Fill_Width = false;
	internal bool isClamped_Exp2Fill_Height = false;

	/// <summary>
	/// Size recorded by the clamping pass for a clamped ExpandToFill child; only meaningful while
	/// the matching isClamped flag is true.
	/// </summary>
	internal int Clamped_Exp2Fill_Width = 0;
	internal int Clamped_Exp2Fill_Height = 0;

	public bool ShowParentLinesInSceneView;
	public bool ShowSiblingLinesInSceneView;
	public bool ShowChildLinesInSceneView;

	public int timesExpandedInHierarchy = 0;

	[NonSerialized]
	public int prefab_type = 0;

	[NonSerialized]
	public bool hct_wasDuplicated = false;

	/// <summary>
	/// While false, Awake in the editor marks the layout changed and asks Start to recalculate; it
	/// is not set anywhere in this class.
	/// </summary>
	internal bool wasInitialized = false;

	/// <summary>
	/// Last style assigned through the Style setter; the setter compares against it so assigning
	/// the same style again does not re-copy style data over local edits.
	/// </summary>
	[SerializeField]
	kissStyleLayout _styleLast;

	[SerializeField]
	kissStyleLayout _style;
	/// <summary>
	/// The getter fills in AssetPath and Path lazily when they are empty, so callers can read them
	/// without first assigning the style.
	/// </summary>
	public kissStyleLayout Style {
		get {
			if (_style != null) {
				if (_style.AssetPath == "") {
					_style.AssetPath = _style.GetAssetPath();
				}
				if (_style.Path == "") {
					_style.Path = _style.GetResourcePath();
				}
			}
			return _style;
		}
		// Style data is copied into this layout only when a non-null style differs from
		// _styleLast. _styleLast is updated on every set, null included, so assigning A, then A
		// again (no copy), then null, then A again copies on the first and last assignments only.
		set {
			_style = value;
			if (_style != null) {
				if (_style != _styleLast) {
					_style.AssetPath = _style.GetAssetPath();

					_style.Path = _style.GetResourcePath();

					kissStyle.TransferStyleDataToLayoutData(this, _style);
				}
			}
			_styleLast = _style;
		}
	}

	[SerializeField]
	bool _orientChildren_IsStyled = true;
	/// <summary>
	/// Marked obsolete with error set to true, so any use fails to compile; the backing field
	/// _orientChildren stays serialized because LayoutChildren reads from it.
	/// </summary>
	[Obsolete("OrientChildren is deprecated, please use LayoutChildren instead.", true)]
	public galneZo.Orient OrientChildren {
		get {
			return _orientChildren;
		}
		set {
			_orientChildren = value;
		}
	}

	[Obsolete("OrientChildren is deprecated, please use LayoutChildren instead.", true)]
	public bool OrientChildren_IsStyled {
		get {
			return _orientChildren_IsStyled;
		}
		set {
			_orientChildren_IsStyled = value;
		}
	}

	[SerializeField]
	galneZo.Orient _orientChildren = galneZo.Orient.Rows;

	[SerializeField]
	galneZo.LayoutType _layoutChildren;

	[SerializeField]
	bool _layoutChildren_IsStyled = true;
	/// <summary>
	/// The getter always overwrites _layoutChildren with the cast of _orientChildren, so a value
	/// present only in _layoutChildren is replaced on read; the setter writes both fields to keep
	/// them equal.
	/// </summary>
	public galneZo.LayoutType LayoutChildren {
		get {
			if (_layoutChildren != (galneZo.LayoutType) _orientChildren) {
				_layoutChildren = (galneZo.LayoutType) _orientChildren;
			}
			return _layoutChildren;
		}
		set {
			_layoutChildren = value;
			_orientChildren = (galneZo.Orient) value;
		}
	}
	/// <summary>
	/// Same sync rule as LayoutChildren: _orientChildren_IsStyled wins on read and the setter
	/// writes both.
	/// </summary>
	public bool LayoutChildren_IsStyled {
		get {
			if (_layoutChildren_IsStyled != _orientChildren_IsStyled) {
				_layoutChildren_IsStyled = _orientChildren_IsStyled;
			}
			return _layoutChildren_IsStyled;
		}
		set {
			_layoutChildren_IsStyled = value;
			_orientChildren_IsStyled = value;
		}
	}

	[SerializeField]
	bool _displayOrder_IsStyled = true;
	[Obsolete("`DisplayOrder` is deprecated, please use `Sorting` instead.", true)]
	public galneZo.Order DisplayOrder {
		get {
			return _displayOrder;
		}
		set {
			_displayOrder = value;
			_sorting = value;
		}
	}

	[Obsolete("`DisplayOrder_IsStyled` is deprecated, please use `Sorting_IsStyled` instead.", true)]
	public bool DisplayOrder_IsStyled {
		get {
			return _displayOrder_IsStyled;
		}
		set {
			_displayOrder_IsStyled = value;
			_sorting_IsStyled = value;
		}
	}

	[SerializeField]
	bool _sorting_IsStyled = true;
	[SerializeField]
	galneZo.Order _displayOrder = galneZo.Order.First2Last;

	[SerializeField]
	galneZo.Order _sorting = galneZo.Order.First2Last;
	/// <summary>
	/// Reads sync from _displayOrder, which wins over _sorting; any value other than First2Last
	/// makes Children_ReCalculate_SizePosition walk the children from last to first.
	/// </summary>
	public galneZo.Order Sorting {
		get {
			if (_sorting != _displayOrder) {
				_sorting = _displayOrder;
			}
			return _sorting;
		}
		set {
			_sorting = value;
			_displayOrder = value;
		}
	}
	public bool Sorting_IsStyled {
		get {
			return _sorting_IsStyled;
		}
		set {
			_sorting_IsStyled = value;
			_displayOrder_IsStyled = value;
		}
	}

	[SerializeField]
	bool _horiSpacing_IsStyled = true;
	[SerializeField]
	int _horiSpacing = 0;
	/// <summary>
	/// Gap added between neighbouring children of a Columns or FlowingColumns layout; it is taken
	/// off FreeWidth for every child except the last in walk order and summed by
	/// GetExtraSpacingForChildren for content sizes.
	/// </summary>
	public int HoriSpacing {
		get {
			return _horiSpacing;
		}
		set {
			_horiSpacing = value;
		}
	}

	[SerializeField]
	bool _vertiSpacing_IsStyled = true;
	[SerializeField]
	int _vertiSpacing = 0;
	/// <summary>
	/// Gap between neighbouring children of a Rows or FlowingRows layout, used on the vertical axis
	/// the same way HoriSpacing is used on the horizontal one.
	/// </summary>
	public int VertiSpacing {
		get {
			return _vertiSpacing;
		}
		set {
			_vertiSpacing = value;
		}
	}
	public bool HoriSpacing_IsStyled {
		get {
			return _horiSpacing_IsStyled;
		}
		set {
			_horiSpacing_IsStyled = value;
		}
	}
	public bool VertiSpacing_IsStyled {
		get {
			return _vertiSpacing_IsStyled;
		}
		set {
			_vertiSpacing_IsStyled = value;
		}
	}

	[SerializeField]
	bool _horiOrigin_IsStyled = true;
	[SerializeField]
	galneZo.OriginHori _horiOrigin = galneZo.OriginHori.Left;
	/// <summary>
	/// Chooses where horizontal placement starts: Left begins at Padding.left, Right at Width minus
	/// Padding.right, both shifted by Pivot.x minus PivotOffset.x.
	/// </summary>
	public galneZo.OriginHori HoriOrigin {
		get {
			return _horiOrigin;
		}
		set {
			_horiOrigin = value;
		}
	}
	public bool HoriOrigin_IsStyled {
		get {
			return _horiOrigin_IsStyled;
		}
		set {
			_horiOrigin_IsStyled = value;
		}
	}

	[SerializeField]
	bool _vertiOrigin_IsStyled = true;
	[SerializeField]
	galneZo.OriginVerti _vertiOrigin = galneZo.OriginVerti.Top;
	/// <summary>
	/// Chooses where vertical placement starts: Bottom begins at Padding.bottom, Top at Height
	/// minus Padding.top, both shifted by Pivot.y minus PivotOffset.y.
	/// </summary>
	public galneZo.OriginVerti VertiOrigin {
		get {
			return _vertiOrigin;
		}
		set {
			_vertiOrigin = value;
		}
	}
	public bool VertiOrigin_IsStyled {
		get {
			return _vertiOrigin_IsStyled;
		}
		set {
			_vertiOrigin_IsStyled = value;
		}
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, and Reset_Self calls
	/// it for a detected duplicate. It attaches the object to a parent, sets depth, scale, layer
	/// and identity, flags a recalculation for Start, and finally raises OnObjectCreated.
	/// </summary>
	void Reset() {
		kissLayout me = this;

		me._objectType = galneZo.kissObjectType.Layout;

		// With no transform parent, the object is moved under kissUtility.activeTransform.
		Transform parent_tran = me.Tran.parent == null ? kissUtility.activeTransform : me.Tran.parent;
		me.Tran.parent = parent_tran;

		galneZo.kissObjectType parent_type = galneZo.kissObjectType.Unknown;
		Component parent_comp = null;

		if (me.Node.Parent != null) {
			parent_comp = me.Node.Parent.comp;
			parent_type = me.Node.Parent.type;
		}
		else {
			kissUtility.GetObjectType(parent_tran, ref parent_type, ref parent_comp);
		}

		// A fresh layout is put at x = y = 0 and one DepthStepAmount below zero on z, at unit
		// scale; a duplicate keeps the placement it was copied with.
		if ( ! me.isDuplicate) {
			kissStyleLayout style_layout = kissStyleLayout.GetStyle("Default/Layout");
			if (style_layout != null) {
				me.Pos = new Vector3(0f, 0f, -(float) kissPrefs.DepthStepAmount.Value);
				me.Tran.localPosition = new Vector3(me.Pos.x, me.Pos.y, me.Pos.z);
				me.Tran.localScale = new Vector3(1f, 1f, 1f);
			}
			else {
				me.Pos = new Vector3(0f, 0f, -(float) kissPrefs.DepthStepAmount.Value);
				me.Tran.localPosition = new Vector3(me.Pos.x, me.Pos.y, me.Pos.z);
				me.Tran.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		// Hides the Transform component in the Inspector.
		transform.hideFlags = HideFlags.HideInInspector;

		me.ParentLast = me.Tran.parent;

		// Takes the parent's layer, or the fixed value 10 when there is no parent.
		me.gameObject.layer = me.Tran.parent == null ? 10 : me.Tran.parent.gameObject.layer;

		// A duplicate's copied children are reset recursively.
		if (me.isDuplicate) {
			kissUtility.Reset_Children_Recursive(me.Tran);
		}

		// Start reads this flag and triggers a recalculation of the surrounding hierarchy once.
		me.OnStart_RecalcChildren = true;

		// Stored so that Awake, via kissUtility.kissLayouts_FindInstanceID, can tell whether
		// another layout carries the same ID.
		me.InstanceID = GetInstanceID();
		me.Version = "" + kissUtility.GetVersion();

		// The duplicate state is kept in hct_wasDuplicated and then cleared, so a later Reset runs
		// the non-duplicate path.
		me.hct_wasDuplicated = me.isDuplicate;
		me.isDuplicate = false;

		if (OnObjectCreated != null) {
			OnObjectCreated(this);
		}
	}

	
	/// <summary>
	/// Sets the object type, restores or fills ParentLast, and detects duplicates before any Start
	/// runs.
	/// </summary>
	void Awake() {
		if ( _lo == null) {
			_lo = this;
		}
		_lo._objectType = galneZo.kissObjectType.Layout;
		if (_lo.ParentLast == null) {
			_lo.ParentLast = _lo.Tran.parent;
		}
		Transform parent_tran = _lo.ParentLast;

		// Only while kissUtility.isInstantiating is set does a parentless layout get attached to
		// activeTransform here.
		if (parent_tran == null && galneZo.kissUtility.isInstantiating) {
			parent_tran = _lo.Tran.parent == null ? kissUtility.activeTransform : _lo.Tran.parent;
			transform.parent = parent_tran;
			_lo.ParentLast = parent_tran;
		}

		// Editor only: the layout is registered in CheckPrefabType and, while wasInitialized is
		// false, marked for a recalculation in Start.
		if (Application.isEditor) {
			CheckPrefabType.Add(this);

			if ( ! _lo.wasInitialized) {
				_lo.OnStart_RecalcChildren = true;
				_lo.Changed = true;
			}
		}

		int existing_id = kissUtility.kissLayouts_FindInstanceID(_lo);

		// A nonzero result means another layout carries this InstanceID, so this one is reset as a
		// duplicate through Reset_Self, which also clears isDuplicate.
		if (existing_id != 0) {
			_lo.isDuplicate = true;
			_lo.Reset_Self();
		}
		// Ensures every layout ends Awake with a nonzero InstanceID, even when Reset never ran.
		if (InstanceID == 0) {
			InstanceID = GetInstanceID();
		}
	}

	/// <summary>
	/// Runs a pending recalculation requested by Reset or Awake; the flag is cleared first so it
	/// fires once.
	/// </summary>
	void Start() {
		if ( _lo == null) {
			_lo = this;
		}
		if (_lo.ObjectType != galneZo.kissObjectType.Layout) {
			_lo.ObjectType = galneZo.kissObjectType.Layout;
		}

		if (_lo.OnStart_RecalcChildren) {
			_lo.OnStart_RecalcChildren = false;

			// With auto depth sorting on, every kissCamera that Resources.FindObjectsOfTypeAll
			// returns, inactive ones included, refreshes its depth instead of a local
			// recalculation.
			if (kissPrefs.AutoDepthSorting == true) {
				kissCamera[] cams = (kissCamera[]) Resources.FindObjectsOfTypeAll(typeof(kissCamera));
				foreach (kissCamera cam in cams) {
					cam.Refresh_Depth();
				}
			} else {
				// Otherwise recalculation starts two levels up when a grandparent node exists,
				// else one level up, else at this layout's own node.
				if (_lo.Node.Parent != null) {
					if (_lo.Node.Parent.Parent != null) {
						kissUtility.ReCalculate_Children(_lo.Node.Parent.Parent);
					} else {
						kissUtility.ReCalculate_Children(_lo.Node.Parent);
					}
				} else {
					kissUtility.ReCalculate_Children(_lo.Node);
				}
			}
		}
	}

	/// <summary>
	/// Raises OnObjectDestroyed, then marks the parent node to rediscover its children and queues
	/// the parent object in kissRaycast.refresh_list.
	/// </summary>
	void OnDestroy() {
		if (OnObjectDestroyed != null) {
			OnObjectDestroyed(this);
		}
		if (Node.Parent != null) {
			Node.Parent.Queue_ReDiscoverChildren = true;
			kissRaycast.refresh_list.Enqueue(Node.Parent.obj);
		}
	}

	public void OnReloaded() {
		isDuplicate = false;
	}

	/// <summary>
	/// Public entry to the private Reset, used by Awake when a duplicate is found.
	/// </summary>
	public void Reset_Self() {
		Reset();
	}

	/// <summary>
	/// Builds a new GameObject under parent_tran with a kissLayout that starts with a 1920 by 1080
	/// maximum size, registers it through AddResizedByContent and refreshes it. The layer comes
	/// from the parent, or is the fixed value 20 with no parent. The GameObject is returned, not
	/// the component.
	/// </summary>
	public static GameObject Create_kissLayout(bool isDragDrop, Transform parent_tran, string sObjectName) {
		GameObject created_obj = new GameObject("GameObject");
		bool isEditor = Application.isEditor;
		created_obj.transform.parent = parent_tran;
		created_obj.name = sObjectName;
		created_obj.layer = created_obj.transform.parent == null ? 20 : created_obj.transform.parent.gameObject.layer;
		kissLayout created_obj_lo = created_obj.AddComponent<kissLayout>();

		created_obj_lo.WidthMax = 1920;
		created_obj_lo.HeightMax = 1080;

		galneZo.kissObjectType parent_type = galneZo.kissObjectType.Unknown;
		Component parent_comp = null;
		kissUtility.GetObjectType(parent_tran, ref parent_type, ref parent_comp);

		kissUtility.AddResizedByContent(created_obj_lo);
		created_obj_lo.Refresh();

		return created_obj;

	}

	/// <summary>
	/// These public static wrappers share the ReCalculate_* names called on kissGroup, kissImage
	/// and kissText, so the passes in Children_ReCalculate_SizePosition can dispatch each child
	/// type the same way.
	/// </summary>
	public static void ReCalculate_Size(kissLayout lo) {
		Self_ReSize(lo);
	}

	public static void ReCalculate_ClampingExpandedSize(kissLayout lo) {
		Self_ReSize_ClampingExpanded(lo);
	}

	public static void ReCalculate_ExpandedSize(kissLayout lo) {
		Self_ReSize_Expanded(lo);
	}

	public static void ReCalculate_Position(kissLayout lo) {
		Self_RePosition(lo);
	}

	public static void ReCalculate_Children(kissLayout lo) {
		Children_ReCalculate_SizePosition(lo);
	}

	public static void ReCalculate_Children_Clipping(kissLayout lo) {
		Children_ReCalculate_Clipping(lo);
	}

	/// <summary>
	/// Walks the direct children recursively: layouts and groups only pass the call down, images
	/// update their own clipping then their children, text updates its own clipping. Unknown-type
	/// nodes are skipped and null nodes are logged.
	/// </summary>
	static void Children_ReCalculate_Clipping(kissLayout lo) {

		galneZo.kissNode node = null;
		if (lo == null) {
			return;
		}
		for (int i = 0; i < lo.Node.Children.Count; i++) {
			node = lo.Node.Children[i];
			if (node == null) {
				Debug.Log("ERRRRRRRRRRR");
			}
			else if (node.type != galneZo.kissObjectType.Unknown) {
				if (node.type == galneZo.kissObjectType.Layout) {
					kissLayout.ReCalculate_Children_Clipping(node.comp as kissLayout);
				}
				else if (node.type == galneZo.kissObjectType.Group) {
					kissGroup.ReCalculate_Children_Clipping(node.comp as kissGroup);
				}
				else if (node.type == galneZo.kissObjectType.Image) {
					kissImage.ReCalculate_Clipping(node.comp as kissImage);
					kissImage.ReCalculate_Children_Clipping(node.comp as kissImage);
				}
				else if (node.type == galneZo.kissObjectType.Text) {
					kissText.ReCalculate_Clipping(node.comp as kissText);
				}
			}
		}
	}


	/// <summary>
	/// Skips layouts marked dontReSize; otherwise Update_Size sizes the layout for the current
	/// pass.
	/// </summary>
	static void Self_ReSize( kissLayout child_lo) {
		if (child_lo == null) {
			return;
		}
		if (child_lo.dontReSize) {
			return;
		}

		child_lo.Update_Size();
	}

	/// <summary>
	/// Only a layout inside a layout takes part in the clamping pass; a root, camera or group
	/// parent returns without change.
	/// </summary>
	static void Self_ReSize_ClampingExpanded(kissLayout lo) {

		if (lo == null) {
			return;
		}

		if (lo.Tran.parent == null) {
			return;
		}

		// Assumes Node.Parent is set whenever the transform has a parent.
		if (lo.Node.Parent.type == galneZo.kissObjectType.Camera) {
			return;
		}
		if (lo.Node.Parent.type == galneZo.kissObjectType.Group) {
			return;
		}
		if (lo.Node.Parent.type == galneZo.kissObjectType.Layout) {
			Layout_InLayout_SetSize_For_ClampingExpandToFill(lo.Node.Parent.comp as kissLayout, lo);
		}
	}


	/// <summary>
	/// Second share of the ExpandToFill sizing: a layout parent shares its remaining FreeWidth or
	/// FreeHeight, and an image parent splits its FreeHeight; root, unknown, camera and group
	/// parents return.
	/// </summary>
	static void Self_ReSize_Expanded(kissLayout child_lo) {

		if (child_lo == null) {
			return;
		}

		if (child_lo.Tran.parent == null) {
			return;
		}

		if (child_lo.Node.Parent.type == galneZo.kissObjectType.Unknown) {
			return;
		}
		if (child_lo.Node.Parent.type == galneZo.kissObjectType.Camera) {
			return;
		}
		if (child_lo.Node.Parent.type == galneZo.kissObjectType.Group) {
			return;
		}
		if (child_lo.Node.Parent.type == galneZo.kissObjectType.Layout) {
			Layout_InLayout_SetSize_for_ExpandToFill(child_lo.Node.Parent.comp as kissLayout, child_lo);
		}
		else if (child_lo.Node.Parent.type == galneZo.kissObjectType.Image) {
			Layout_InImage_SetSize_for_ExpandToFill(child_lo.Node.Parent.comp as kissImage, child_lo);
		}
	}

	static void Self_RePosition( kissLayout lo ) {
		if (lo == null) {
			return;
		}

		lo.Update_Position();
	}


	/// <summary>
	/// Prepares a parent for a new recalculation. Example: Width 200 with left and right padding of
	/// 10 gives FreeWidth 180, and Clamping_FreeWidth starts at the same 180. tempPos is zeroed
	/// here and later set to the starting corner for placement.
	/// </summary>
	public static void 	Sizing_ResetVals(kissLayout parent_lo) {
		parent_lo.Clamping_UsedWidth = 0;
		parent_lo.Clamping_UsedHeight = 0;

		parent_lo.FreeWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right;
		parent_lo.FreeHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top;

		parent_lo.Clamping_FreeWidth = parent_lo.FreeWidth;
		parent_lo.Clamping_FreeHeight = parent_lo.FreeHeight;

		parent_lo.Child_Start_Index = 0;

		parent_lo.tempPos.x = 0;
		parent_lo.tempPos.y = 0;
		parent_lo.tempPos.z = 0;
	}

	/// <summary>
	/// Sums one spacing per gap between children: the loop stops before the last child, so n
	/// children add at most n minus 1 gaps. Background groups and images and null objects add none.
	/// Example: four non-background children in Columns with HoriSpacing 5 give 15.
	/// </summary>
	public static int GetExtraSpacingForChildren( kissLayout parent_lo ) {
		int Amount = 0;

		kissObject c;
		for (int i = 0; i < parent_lo.Node.Children.Count - 1; i++) {
			c = parent_lo.Node.Children[i].obj;
			if (c == null) {
				continue;
			}
			if (c.ObjectType == galneZo.kissObjectType.Group) {
				kissGroup grp = (c as kissGroup);
				if (grp != null) {
					if ( ! grp.IsBackground) {
						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns
							|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {
							Amount += parent_lo.HoriSpacing;
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows
							|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
							Amount += parent_lo.VertiSpacing;
						}
					}
				}
			}
			else if (c.ObjectType == galneZo.kissObjectType.Image) {
				kissImage img = (c as kissImage);
				if (img != null) {
					if ( ! img.IsBackground) {
						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns
							|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {
							Amount += parent_lo.HoriSpacing;
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows
							|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
							Amount += parent_lo.VertiSpacing;
						}
					}
				}
			}
			else {
				if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns
					|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {
					Amount += parent_lo.HoriSpacing;
				}
				else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows
					|| parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
					Amount += parent_lo.VertiSpacing;
				}
			}
		}

		return Amount;
	}

	/// <summary>
	/// Measures the content extent of parent_lo's children into MaxWidth and MaxHeight: along the
	/// layout axis child sizes plus margins are added, across it the largest is kept. Only Rows and
	/// Columns change the results in most branches. Callers pass both refs as zero because the
	/// method accumulates into them. Example: Rows with texts 20 and 30 high (margins 2 and 2) and
	/// 100 and 80 wide gives MaxHeight 58 and MaxWidth 100.
	/// </summary>
	public static void Layout_Children_GetMaxSize(kissLayout parent_lo, ref int MaxWidth, ref int MaxHeight) {

		int tempMaxWidth = 0;
		int tempMaxHeight = 0;

		galneZo.kissNode node = null;

		for (int i = 0; i < parent_lo.Node.Children.Count; i++) {
			// The per-child temporaries are cleared so one nested measurement does not leak into
			// the next child.
			tempMaxWidth = 0;
			tempMaxHeight = 0;

			node = parent_lo.Node.Children[i];
			if (node == null) {
				Debug.Log("ERRRRRRRRRRRR");
			}
			else if (node.type != galneZo.kissObjectType.Unknown) {
				if (node.type == galneZo.kissObjectType.Layout) {
					if (parent_lo.ResizeHeightTo == ResizeTo.CustomSize) {
						MaxHeight = (Mathf.Max(MaxHeight, ((kissLayout) node.comp).Height + parent_lo.Padding.bottom + parent_lo.Padding.top));
					}
					else if (parent_lo.ResizeHeightTo == ResizeTo.ContentSize) {

						// A ContentSize parent measures a nested layout's own content recursively
						// before combining it.
						kissLayout.Layout_Children_GetMaxSize((kissLayout) node.comp, ref tempMaxWidth, ref tempMaxHeight);

						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
							tempMaxHeight = Mathf.Max(tempMaxHeight, MaxHeight);
							MaxHeight = Mathf.Max(tempMaxHeight, ((kissLayout) node.comp).Height + ((kissLayout) node.comp).Margin.bottom + ((kissLayout) node.comp).Margin.top);
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
							MaxHeight = MaxHeight + (((kissLayout) node.comp).Height + ((kissLayout) node.comp).Margin.bottom + ((kissLayout) node.comp).Margin.top);

						}
					}

					if (parent_lo.ResizeWidthTo == ResizeTo.CustomSize) {
						MaxWidth = (Mathf.Max(MaxWidth, ((kissLayout) node.comp).Width + parent_lo.Padding.left + parent_lo.Padding.right));
					}
					else if (parent_lo.ResizeWidthTo == ResizeTo.ContentSize) {
						// Reuses the nested measurement from the height branch when it already
						// ran, so the recursion happens at most once per child.
						if (tempMaxWidth == 0 && tempMaxHeight == 0) {
							kissLayout.Layout_Children_GetMaxSize((kissLayout) node.comp, ref tempMaxWidth, ref tempMaxHeight);
						}

						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
							MaxWidth = MaxWidth + (((kissLayout) node.comp).Width + ((kissLayout) node.comp).Margin.left + ((kissLayout) node.comp).Margin.right);
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {

							tempMaxWidth = Mathf.Max(tempMaxWidth, MaxWidth);
							MaxWidth = (Mathf.Max(tempMaxWidth, ((kissLayout) node.comp).Width + ((kissLayout) node.comp).Margin.left + ((kissLayout) node.comp).Margin.right));
						}

					}
				}
				else if (node.type == galneZo.kissObjectType.Group) {
					// Background groups do not take up layout space, so they are left out of the
					// extent.
					if ( ! ((kissGroup) node.comp).IsBackground) {

						// An ExpandToFill parent axis has no content size to measure, so groups
						// add nothing on that axis.
						if (parent_lo.ResizeHeightTo != kissObject.ResizeTo.ExpandToFill) {
							if (parent_lo.ResizeHeightTo == kissObject.ResizeTo.CustomSize) {

								if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
									MaxHeight = MaxHeight + (((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top);

								}
								else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
									MaxHeight = (Mathf.Max(MaxHeight, ((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top));
								}

							}
							else if (parent_lo.ResizeHeightTo == kissObject.ResizeTo.ContentSize) {

								if (((kissGroup) node.comp).ResizeHeightTo != kissObject.ResizeTo.ExpandToFill) {
									if (((kissGroup) node.comp).ResizeHeightTo == kissObject.ResizeTo.ContentSize) {
										kissGroup.Group_Children_GetMaxSize((kissGroup) node.comp, ref tempMaxWidth, ref tempMaxHeight);

										if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
											MaxHeight = MaxHeight + Mathf.Max(tempMaxHeight, ((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top);
										}
										else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
											tempMaxHeight = Mathf.Max(tempMaxHeight, MaxHeight);
											MaxHeight = Mathf.Max(tempMaxHeight, ((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top);
										}
									}
									else {
										if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
											MaxHeight = MaxHeight + (((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top);
										}
										else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
											MaxHeight = (Mathf.Max(MaxHeight, ((kissGroup) node.comp).Height + ((kissGroup) node.comp).Margin.bottom + ((kissGroup) node.comp).Margin.top));
										}
									}
								}
							}
						}
						if (parent_lo.ResizeWidthTo != kissObject.ResizeTo.ExpandToFill) {
							if (parent_lo.ResizeWidthTo == kissObject.ResizeTo.CustomSize) {

								if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
									MaxWidth = (Mathf.Max(MaxWidth, ((kissGroup) node.comp).Width + ((kissGroup) node.comp).Margin.left + ((kissGroup) node.comp).Margin.right));

								}
								else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
									MaxWidth = MaxWidth + ((((kissGroup) node.comp).Width + ((kissGroup) node.comp).Margin.left + ((kissGroup) node.comp).Margin.right));
								}

							}
							else if (parent_lo.ResizeWidthTo == kissObject.ResizeTo.ContentSize) {

								if (((kissGroup) node.comp).ResizeWidthTo != kissObject.ResizeTo.ExpandToFill) {
									if (((kissGroup) node.comp).ResizeWidthTo == kissObject.ResizeTo.ContentSize) {

										if (tempMaxWidth == 0 && tempMaxHeight == 0) {
											kissGroup.Group_Children_GetMaxSize((kissGroup) node.comp, ref tempMaxWidth, ref tempMaxHeight);
										}

										if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
											MaxWidth = MaxWidth + (Mathf.Max(tempMaxWidth, ((kissGroup) node.comp).Width + ((kissGroup) node.comp).Margin.left + ((kissGroup) node.comp).Margin.right));
										}
										else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
											tempMaxWidth = Mathf.Max(tempMaxWidth, MaxWidth);
											MaxWidth = Mathf.Max(tempMaxWidth, ((kissGroup) node.comp).Width);
										}
									}
									else {
										if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
											MaxWidth = MaxWidth + (((kissGroup) node.comp).Width + ((kissGroup) node.comp).Margin.left + ((kissGroup) node.comp).Margin.right);
										}
										else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
											MaxWidth = (Mathf.Max(MaxWidth, ((kissGroup) node.comp).Width + ((kissGroup) node.comp).Margin.left + ((kissGroup) node.comp).Margin.right));
										}
									}
								}

							}
						}
					}
				}
				else if (node.type == galneZo.kissObjectType.Image) {
					// Background images are left out of the extent like background groups.
					if ( ! ((kissImage) node.comp).IsBackground) {
						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
							MaxHeight = Mathf.Max(MaxHeight, ((kissImage) node.comp).Height + ((kissImage) node.comp).Margin.bottom + ((kissImage) node.comp).Margin.top);
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
							MaxHeight = MaxHeight + (((kissImage) node.comp).Height + ((kissImage) node.comp).Margin.bottom + ((kissImage) node.comp).Margin.top);
						}

						if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
							MaxWidth = MaxWidth + (((kissImage) node.comp).Width + ((kissImage) node.comp).Margin.left + ((kissImage) node.comp).Margin.right);
						}
						else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
							MaxWidth = Mathf.Max(MaxWidth, ((kissImage) node.comp).Width + ((kissImage) node.comp).Margin.left + ((kissImage) node.comp).Margin.right);
						}
					}
				}
				else if (node.type == galneZo.kissObjectType.Text) {
					if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
						MaxHeight = Mathf.Max(MaxHeight, ((kissText) node.comp).Height + ((kissText) node.comp).Margin.bottom + ((kissText) node.comp).Margin.top);

					}
					else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
						MaxHeight = MaxHeight + (((kissText) node.comp).Height + ((kissText) node.comp).Margin.bottom + ((kissText) node.comp).Margin.top);
					}

					if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {
						MaxWidth = MaxWidth + (((kissText) node.comp).Width + ((kissText) node.comp).Margin.left + ((kissText) node.comp).Margin.right);

					}
					else if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {
						MaxWidth = Mathf.Max(MaxWidth, ((kissText) node.comp).Width + ((kissText) node.comp).Margin.left + ((kissText) node.comp).Margin.right);
					}
				}
			}
		}
	}


	/// <summary>
	/// First-pass sizing of a layout inside a layout. On the parent's layout axis, ExpandToFill
	/// children are only counted (their size comes later), while fixed, content and percentage
	/// children are sized and their space taken off FreeHeight or FreeWidth, spacing included
	/// unless the child is last in walk order. On the cross axis the child is sized without
	/// touching free space. Ends with CheckIfSizeChanged.
	/// </summary>
	public static void Layout_InLayout_SetSize( kissLayout parent_lo, kissLayout child_lo) {
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		int newMaxWidth = 0;
		int newMaxHeight = 0;


		if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
			if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {

				// Clears any clamp left from an earlier recalculation so the clamping pass decides
				// afresh.
				parent_lo.Chld_ExpToFill_Height_Count++;
				child_lo.isClamped_Exp2Fill_Height = false;
				child_lo.Clamped_Exp2Fill_Height = 0;

			}
			else if (child_lo.ResizeHeightTo == ResizeTo.CustomSize) {

				newHeight = child_lo.Height;
				Layout_HeightClamp(child_lo, ref newHeight);

				parent_lo.FreeHeight -= newHeight + child_lo.Margin.bottom + child_lo.Margin.top;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
				}
			}
			else if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {

				// The content height is the children's extent plus this child's padding, plus the
				// gaps between its children when it stacks them as Rows.
				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
				newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;

				if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
					newHeight += GetExtraSpacingForChildren(child_lo);
				}
				parent_lo.FreeHeight -= newHeight;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
				}
			}
			else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
				// Example: parent Height 300, padding 10 and 10, child margins 5 and 5,
				// HeightPercent 50 gives (300 - 20 - 10) * 0.5 = 135, and FreeHeight then drops by
				// 145 plus VertiSpacing if more children follow.
				int parentHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;

				newHeight = (int) (parentHeight * (child_lo.HeightPercent / 100f));
				Layout_HeightClamp(child_lo, ref newHeight);
				parent_lo.FreeHeight -= newHeight + child_lo.Margin.bottom + child_lo.Margin.top;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
				}
			}

			// Cross axis: ExpandToFill keeps the current width here, and the expand pass later
			// fills it to the parent's inner width.
			if (child_lo.ResizeWidthTo != ResizeTo.ExpandToFill) {
				if (child_lo.ResizeWidthTo == ResizeTo.CustomSize) {
					newWidth = child_lo.Width;
					newWidth = Mathf.Clamp(newWidth, child_lo.WidthMin < 0 ? 0 : child_lo.WidthMin, child_lo.WidthMax <= 0 ? 100000 : child_lo.WidthMax);
				}
				else if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {
					if (newMaxWidth == 0 && newMaxHeight == 0) {
						Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
					}
					newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;

					if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
						newWidth += GetExtraSpacingForChildren(child_lo);
					}
				}
				else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
					int parentWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_lo.Margin.left - child_lo.Margin.right;

					newWidth = ((int) (parentWidth * (child_lo.WidthPercent / 100f)));
				}
			}

			// Every cross-axis width, the kept ExpandToFill width included, is held inside
			// WidthMin and WidthMax.
			Layout_WidthClamp(child_lo, ref newWidth);
		}
		else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {
			if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {

				// Counted here and sized in the clamping and expand passes once all fixed widths
				// are known.
				parent_lo.Chld_ExpToFill_Width_Count++;
				child_lo.isClamped_Exp2Fill_Width = false;
				child_lo.Clamped_Exp2Fill_Width = 0;

			}
			else if (child_lo.ResizeWidthTo == ResizeTo.CustomSize) {

				newWidth = child_lo.Width;
				Layout_WidthClamp(child_lo, ref newWidth);

				parent_lo.FreeWidth -= newWidth + child_lo.Margin.left + child_lo.Margin.right;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
				}
			}
			else if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {

				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
				newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;

				Layout_WidthClamp(child_lo, ref newWidth);

				if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
					newWidth += GetExtraSpacingForChildren(child_lo);
				}
				parent_lo.FreeWidth -= newWidth;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
				}
			}
			else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
				int parentWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_lo.Margin.left - child_lo.Margin.right;

				newWidth = (int) (parentWidth * (child_lo.WidthPercent / 100f));
				Layout_WidthClamp(child_lo, ref newWidth);
				parent_lo.FreeWidth -= newWidth + child_lo.Margin.left + child_lo.Margin.right;
				if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
				}
			}

			// Cross axis for columns: ExpandToFill keeps the current height until the expand pass.
			if (child_lo.ResizeHeightTo != ResizeTo.ExpandToFill) {
				if (child_lo.ResizeHeightTo == ResizeTo.CustomSize) {

					newHeight = child_lo.Height;
					Layout_HeightClamp(child_lo, ref newHeight);
				}
				else if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {
					if (newMaxWidth == 0 && newMaxHeight == 0) {
						Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
					}
					newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;
					Layout_HeightClamp(child_lo, ref newHeight);

					if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
						newHeight += GetExtraSpacingForChildren(child_lo);
					}
				}
				else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
					int parentHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;

					newHeight = (int) (parentHeight * (child_lo.HeightPercent / 100f));
					Layout_HeightClamp(child_lo, ref newHeight);
				}
			}
		}

		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}

	/// <summary>
	/// Clamping pass: each ExpandToFill child on the layout axis takes an even share of
	/// Clamping_FreeHeight or Clamping_FreeWidth within its min and max. The k-th of N gets free /
	/// (N - k + 1) minus margins and the last gets the rest. Example: 300 free, three children with
	/// no margins get 100 each; if the first has HeightMax 80 it gets 80, leaving 110 for each of
	/// the others.
	/// </summary>
	public static void Layout_InLayout_SetSize_For_ClampingExpandToFill(kissLayout parent_lo, kissLayout child_lo) {
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
			if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill && parent_lo.Chld_ExpToFill_Height_Count > 0) {
				parent_lo.Clamping_Chld_ExpToFill_Height_Index++;

				int temp_height = 0;
				if (parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Clamping_Chld_ExpToFill_Height_Index) {
					temp_height = parent_lo.Clamping_FreeHeight - (child_lo.Margin.bottom + child_lo.Margin.top);
				}
				else {
					// Divisor is the number of expanders still to be sized, this one included; the
					// zero guard keeps the division defined.
					int Divisor = parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Clamping_Chld_ExpToFill_Height_Index - 1);
					if (Divisor == 0) {
						Divisor = 1;
					}
					temp_height = (parent_lo.Clamping_FreeHeight / Divisor) - (child_lo.Margin.bottom + child_lo.Margin.top);
				}

				newHeight = Mathf.Clamp(temp_height, child_lo.HeightMin < 0 ? 0 : child_lo.HeightMin, child_lo.HeightMax <= 0 ? 100000 : child_lo.HeightMax);
				parent_lo.Clamping_FreeHeight -= newHeight + child_lo.Margin.bottom + child_lo.Margin.top;

				// A child counts as clamped when its share equals HeightMin, or equals HeightMax
				// while its current Height already has that value, and is above zero; its height
				// and margins (plus spacing unless last) are booked into Clamping_UsedHeight.
				if ((newHeight == child_lo.HeightMin || (newHeight == child_lo.HeightMax && child_lo.Height == newHeight)) && newHeight > 0) {
					parent_lo.Clamping_Chld_ExpToFill_Height_Count++;
					child_lo.isClamped_Exp2Fill_Height = true;
					child_lo.Clamped_Exp2Fill_Height = newHeight;

					parent_lo.Clamping_UsedHeight += newHeight + child_lo.Margin.bottom + child_lo.Margin.top;
					if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
						parent_lo.Clamping_UsedHeight += parent_lo.VertiSpacing;
					}
				}
				else {
					child_lo.isClamped_Exp2Fill_Height = false;
				}
			}
		}
		else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {

			if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill && parent_lo.Chld_ExpToFill_Width_Count > 0) {
				parent_lo.Clamping_Chld_ExpToFill_Width_Index++;

				int temp_width = 0;
				if (parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Clamping_Chld_ExpToFill_Width_Index) {
					temp_width = parent_lo.Clamping_FreeWidth - (child_lo.Margin.left + child_lo.Margin.right);
				}
				else {
					int Divisor = parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Clamping_Chld_ExpToFill_Width_Index - 1);
					if (Divisor == 0) {
						Divisor = 1;
					}
					temp_width = (parent_lo.Clamping_FreeWidth / Divisor) - (child_lo.Margin.left + child_lo.Margin.right);
				}

				newWidth = Mathf.Clamp(temp_width, child_lo.WidthMin < 0 ? 0 : child_lo.WidthMin, child_lo.WidthMax <= 0 ? 100000 : child_lo.WidthMax);
				parent_lo.Clamping_FreeWidth -= newWidth + child_lo.Margin.left + child_lo.Margin.right;

				// Same clamp test as for height: WidthMin, or WidthMax while the current Width
				// already matches, and above zero.
				if ((newWidth == child_lo.WidthMin || (newWidth == child_lo.WidthMax && child_lo.Width == newWidth)) && newWidth > 0) {
					parent_lo.Clamping_Chld_ExpToFill_Width_Count++;
					child_lo.isClamped_Exp2Fill_Width = true;
					child_lo.Clamped_Exp2Fill_Width = newWidth;

					parent_lo.Clamping_UsedWidth += newWidth + (child_lo.Margin.left + child_lo.Margin.right);
					if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
						parent_lo.Clamping_UsedWidth += parent_lo.HoriSpacing;
					}
				}
				else {
					child_lo.isClamped_Exp2Fill_Width = false;
				}
			}
		}
	}

	/// <summary>
	/// Expand pass: after the clamped sizes are removed from free space, each unclamped
	/// ExpandToFill child takes an even share of the remaining FreeHeight or FreeWidth, the last
	/// one taking the remainder; clamped children reuse their recorded size. On the cross axis an
	/// ExpandToFill child fills the parent's inner size minus its own margins.
	/// </summary>
	public static void Layout_InLayout_SetSize_for_ExpandToFill(kissLayout parent_lo, kissLayout child_lo) {
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
			if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {

				if (child_lo.isClamped_Exp2Fill_Height == false) {

					// Only unclamped children advance the index, matching the count reduced by the
					// clamped ones, so the last unclamped child hits equality and absorbs rounding
					// leftovers.
					parent_lo.Chld_ExpToFill_Height_Index++;

					if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
						parent_lo.FreeHeight -= parent_lo.VertiSpacing;
					}

					int temp_height = 0;
					// Example: FreeHeight 221 with two unclamped expanders and no margins or
					// spacing: the first gets 221 / 2 = 110, FreeHeight becomes 111, and the
					// second, being last, gets all 111.
					if (parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Chld_ExpToFill_Height_Index) {
						temp_height = parent_lo.FreeHeight - (child_lo.Margin.bottom + child_lo.Margin.top);
					}
					else {

						int Divisor = parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Chld_ExpToFill_Height_Index - 1);

						if (Divisor == 0) {
							Divisor = 1;
						}
						temp_height = (parent_lo.FreeHeight / Divisor) - (child_lo.Margin.bottom + child_lo.Margin.top);
					}
					newHeight = Mathf.Clamp(temp_height, child_lo.HeightMin < 0 ? 0 : child_lo.HeightMin, child_lo.HeightMax <= 0 ? 100000 : child_lo.HeightMax);
					parent_lo.FreeHeight -= newHeight + child_lo.Margin.bottom + child_lo.Margin.top;
				}
				else {

					int temp_height = child_lo.Clamped_Exp2Fill_Height;
					newHeight = Mathf.Clamp(temp_height, child_lo.HeightMin < 0 ? 0 : child_lo.HeightMin, child_lo.HeightMax <= 0 ? 100000 : child_lo.HeightMax);
				}
			}

			if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {
				// Cross-axis fill: parent Width minus its left and right padding and the child's
				// own margins, clamped to the child's limits.
				int parentWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
				newWidth = Mathf.Clamp(parentWidth, child_lo.WidthMin < 0 ? 0 : child_lo.WidthMin, child_lo.WidthMax <= 0 ? 100000 : child_lo.WidthMax);
			}
			CheckIfSizeChanged(child_lo, newWidth, newHeight);
		}
		else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {

			if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {

				if (child_lo.isClamped_Exp2Fill_Width == false) {

					parent_lo.Chld_ExpToFill_Width_Index++;

					if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1) {
						parent_lo.FreeWidth -= parent_lo.HoriSpacing;
					}

					int temp_width = 0;
					if (parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Chld_ExpToFill_Width_Index) {
						temp_width = parent_lo.FreeWidth - (child_lo.Margin.left + child_lo.Margin.right);
					}
					else {

						int Divisor = parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Chld_ExpToFill_Width_Index - 1);
						if (Divisor == 0) {
							Divisor = 1;
						}
						temp_width = (parent_lo.FreeWidth / Divisor) - (child_lo.Margin.left + child_lo.Margin.right);
					}
					newWidth = Mathf.Clamp(temp_width, child_lo.WidthMin < 0 ? 0 : child_lo.WidthMin, child_lo.WidthMax <= 0 ? 100000 : child_lo.WidthMax);
					parent_lo.FreeWidth -= newWidth + child_lo.Margin.left + child_lo.Margin.right;
				}
				else {

					int temp_width = child_lo.Clamped_Exp2Fill_Width;
					newWidth = Mathf.Clamp(temp_width, child_lo.WidthMin < 0 ? 0 : child_lo.WidthMin, child_lo.WidthMax <= 0 ? 100000 : child_lo.WidthMax);
				}
			}

			if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
				int parentHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
				newHeight = Mathf.Clamp(parentHeight, child_lo.HeightMin < 0 ? 0 : child_lo.HeightMin, child_lo.HeightMax <= 0 ? 100000 : child_lo.HeightMax);
			}
			CheckIfSizeChanged(child_lo, newWidth, newHeight);
		}
	}

	//SET CHILD SIZE IN IMAGE

	public static void Layout_InImage_SetSize(kissImage parent_img, kissLayout child_lo) {
		// Sizes a layout inside an image. ExpandToFill fills the image's inner area minus margins
		// and sets the matching percent to 100; ContentSize and Percentage work as in
		// Layout_InLayout_SetSize; CustomSize keeps the current value; each axis is then clamped.
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		int newMaxWidth = 0;
		int newMaxHeight = 0;

		if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {
			newWidth = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
			child_lo.WidthPercent = 100;
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {
			Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;

			if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
				newWidth += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
			int imgWidth = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
			newWidth = (int) (imgWidth * (child_lo.WidthPercent / 100f));
		}
		Layout_WidthClamp(child_lo, ref newWidth);

		if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
			newHeight = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
			child_lo.HeightPercent = 100;
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {
			if (newMaxWidth == 0 && newMaxHeight == 0) {
				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			}
			newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;

			if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
				newHeight += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
			int imgHeight = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
			newHeight = (int) (imgHeight * (child_lo.HeightPercent / 100f));
		}
		Layout_HeightClamp(child_lo, ref newHeight);
		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}

	/// <summary>
	/// Only height is expanded here: the image's FreeHeight is split evenly among its ExpandToFill
	/// children, for example 300 over 3 gives 100. With a count of zero the current height is kept,
	/// and the width is never changed.
	/// </summary>
	public static void Layout_InImage_SetSize_for_ExpandToFill(kissImage parent_img, kissLayout child_lo) {
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
			if (parent_img.Chld_ExpToFill_Height_Count > 0) {
				newHeight = parent_img.FreeHeight / (parent_img.Chld_ExpToFill_Height_Count);
			}
		}

		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}

	//SET CHILD SIZE IN GROUP

	public static void Layout_InGroup_SetSize(kissGroup parent_grp, kissLayout child_lo) {
		// Same rules as Layout_InImage_SetSize, measured against the group's size and padding.
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		int newMaxWidth = 0;
		int newMaxHeight = 0;

		if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {
			newWidth = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
			child_lo.WidthPercent = 100;
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {

			Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;

			if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
				newWidth += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
			int grpWidth = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
			newWidth = (int) (grpWidth * (child_lo.WidthPercent / 100f));
		}
		Layout_WidthClamp(child_lo, ref newWidth);

		if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
			newHeight = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
			child_lo.HeightPercent = 100;
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {
			if (newMaxWidth == 0 && newMaxHeight == 0) {
				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			}
			newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;

			if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
				newHeight += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
			int grpHeight = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
			newHeight = (int) (grpHeight * (child_lo.HeightPercent / 100f));
		}
		Layout_HeightClamp(child_lo, ref newHeight);
		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}


	//SET CHILD SIZE IN CAMERA

	public static void Layout_InCamera_SetSize(kissCamera parent_cam, kissLayout child_lo) {
		// Same rules as Layout_InImage_SetSize, measured against the camera's size and padding.
		int newWidth = child_lo.Width;
		int newHeight = child_lo.Height;

		int newMaxWidth = 0;
		int newMaxHeight = 0;
		if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {
			newWidth = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
			child_lo.WidthPercent = 100;
		}
		else {
			if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {
				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
				newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;

				if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
					newWidth += GetExtraSpacingForChildren(child_lo);
				}
			}
			else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
				int camWidth = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_lo.Margin.left - child_lo.Margin.right;
				newWidth = (int) (camWidth * (child_lo.WidthPercent / 100f));
			}
		}
		Layout_WidthClamp(child_lo, ref newWidth);

		if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
			newHeight = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
			child_lo.HeightPercent = 100;
		}
		else {
			if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {

				if (newMaxWidth == 0 && newMaxHeight == 0) {
					Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
				}
				newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;

				if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
					newHeight += GetExtraSpacingForChildren(child_lo);
				}
			}
			else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
				int camHeight = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_lo.Margin.bottom - child_lo.Margin.top;
				newHeight = (int) (camHeight * (child_lo.HeightPercent / 100f));
			}
		}
		Layout_HeightClamp(child_lo, ref newHeight);
		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}

	//SET CHILD SIZE IN NO PARENT
	public static void Layout_InNothing_SetSize( kissLayout child_lo) {
		// Sizes a root layout against the screen: ExpandToFill takes kissCamera.ScreenHeight or
		// ScreenWidth, Percentage takes a share of the screen minus margins, CustomSize keeps the
		// current value, and ContentSize measures the children.
		int newWidth = 0;
		int newHeight = 0;

		int newMaxWidth = 0;
		int newMaxHeight = 0;

		if (child_lo.ResizeHeightTo == ResizeTo.ExpandToFill) {
			newHeight = kissCamera.ScreenHeight;
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.CustomSize) {

			newHeight = child_lo.Height;
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.ContentSize) {
			Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			newHeight = newMaxHeight + child_lo.Padding.bottom + child_lo.Padding.top;
			if (child_lo.LayoutChildren == galneZo.LayoutType.Rows) {
				newHeight += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeHeightTo == ResizeTo.Percentage) {
			int camHeight = kissCamera.ScreenHeight - child_lo.Margin.bottom - child_lo.Margin.top;
			newHeight = (int) (camHeight * (child_lo.HeightPercent / 100f));
		}
		Layout_HeightClamp(child_lo, ref newHeight);



		if (child_lo.ResizeWidthTo == ResizeTo.ExpandToFill) {
			newWidth = kissCamera.ScreenWidth;
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.CustomSize) {
			newWidth = child_lo.Width;
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.ContentSize) {
			if (newMaxWidth == 0 && newMaxHeight == 0) {
				Layout_Children_GetMaxSize(child_lo, ref newMaxWidth, ref newMaxHeight);
			}
			newWidth = newMaxWidth + child_lo.Padding.left + child_lo.Padding.right;
			if (child_lo.LayoutChildren == galneZo.LayoutType.Columns) {
				newWidth += GetExtraSpacingForChildren(child_lo);
			}
		}
		else if (child_lo.ResizeWidthTo == ResizeTo.Percentage) {
			int camWidth = kissCamera.ScreenWidth - child_lo.Margin.left - child_lo.Margin.right;
			newWidth = (int) (camWidth * (child_lo.WidthPercent / 100f));
		}
		Layout_WidthClamp(child_lo, ref newWidth);


		CheckIfSizeChanged(child_lo, newWidth, newHeight);
	}

	/// <summary>
	/// Clamps W into the range from WidthMin to WidthMax, with a negative minimum treated as 0 and
	/// a maximum of 0 or below treated as 100000. When it clamps it also writes lo.Width at once.
	/// Example: WidthMin 50, WidthMax 0 turns 30 into 50 and 200000 into 100000.
	/// </summary>
	public static void Layout_WidthClamp(kissLayout lo, ref int W) {
		int tempMinWidth = lo.WidthMin < 0 ? 0 : lo.WidthMin;
		if (W < tempMinWidth) {
			lo.Width = tempMinWidth;
			W = tempMinWidth;
		}

		int tempMaxWidth = lo.WidthMax <= 0 ? 100000 : lo.WidthMax;
		if (W > tempMaxWidth) {
			lo.Width = tempMaxWidth;
			W = tempMaxWidth;
		}
	}

	/// <summary>
	/// Height counterpart of Layout_WidthClamp with the same limits and the same immediate write to
	/// lo.Height.
	/// </summary>
	public static void Layout_HeightClamp(kissLayout lo, ref int H) {
		int tempMinHeight = lo.HeightMin < 0 ? 0 : lo.HeightMin;
		if (H < tempMinHeight) {
			lo.Height = tempMinHeight;
			H = tempMinHeight;
		}

		int tempMaxHeight = lo.HeightMax <= 0 ? 100000 : lo.HeightMax;
		if (H > tempMaxHeight) {
			lo.Height = tempMaxHeight;
			H = tempMaxHeight;
		}
	}


	/// <summary>
	/// Applies the new size and raises OnSizeChanged when it differs from either the current or the
	/// last recorded size. Comparing WidthLast and HeightLast catches changes that a clamp already
	/// wrote into Width or Height. The Last values are updated after the callback, so a handler
	/// still sees the previous size there.
	/// </summary>
	public static void CheckIfSizeChanged(kissLayout child_lo, int new_W, int new_H) {

		if (child_lo.WidthLast != new_W || child_lo.HeightLast != new_H || child_lo.Width != new_W || child_lo.Height != new_H) {
			child_lo.Width = new_W;
			child_lo.Height = new_H;

			if (child_lo.OnSizeChanged != null) {
				child_lo.OnSizeChanged();
			}
			child_lo.WidthLast = child_lo.Width;
			child_lo.HeightLast = child_lo.Height;
		}
	}


	/// <summary>
	/// Runs the four passes for one parent; every counter is zeroed first because the passes add to
	/// them.
	/// </summary>
	static void Children_ReCalculate_SizePosition(kissLayout parent_lo) {
		if (parent_lo == null) {
			return;
		}

		parent_lo.Chld_ExpToFill_Width_Count = 0;
		parent_lo.Chld_ExpToFill_Width_Index = 0;
		parent_lo.Chld_ExpToFill_Height_Count = 0;
		parent_lo.Chld_ExpToFill_Height_Index = 0;
		parent_lo.Clamping_Chld_ExpToFill_Width_Count = 0;
		parent_lo.Clamping_Chld_ExpToFill_Width_Index = 0;
		parent_lo.Clamping_Chld_ExpToFill_Height_Count = 0;
		parent_lo.Clamping_Chld_ExpToFill_Height_Index = 0;

		Sizing_ResetVals(parent_lo);

		parent_lo.format.Reset();

		galneZo.kissNode node = null;

		int Child_index_temp = 0;

		//SIZE TOP LEVEL CHILDREN FIRST.
		parent_lo.Child_Index = 0;
		for (int i = 0; i < parent_lo.Node.Children.Count; i++) {
			parent_lo.Child_Index = i;

			// For any sorting other than First2Last, the children are walked from last to first.
			// Child_Index still counts 0..n-1 in walk order, and the "not the last child" spacing
			// checks use Child_Index.
			if (parent_lo.Sorting != galneZo.Order.First2Last) {
				Child_index_temp = parent_lo.Node.Children.Count - 1 - i;
			}
			else {
				Child_index_temp = i;
			}

			// Child_index_temp picks the list entry and Child_Index records the walk position.
			node = parent_lo.Node.Children[Child_index_temp];

			if (node == null) {
				Debug.Log("ERRRRRRRRRRRRRRRRRRRR");
			}
			else if (node.type == galneZo.kissObjectType.Layout) {
				kissLayout.ReCalculate_Size(node.comp as kissLayout);
			}
			else if (node.type == galneZo.kissObjectType.Group) {
				// Child_index_temp is the list position, so in reversed sorting this matches the
				// child walked last.
				if (((kissGroup) node.comp).IsBackground || Child_index_temp == 0) {
					parent_lo.Child_Start_Index++;
				}
				kissGroup.ReCalculate_Size(node.comp as kissGroup);

			}
			else if (node.type == galneZo.kissObjectType.Image) {
				if (((kissImage) node.comp).IsBackground || Child_index_temp == 0) {
					parent_lo.Child_Start_Index++;
				}
				kissImage.ReCalculate_Size(node.comp as kissImage);

			}
			else if (node.type == galneZo.kissObjectType.Text) {
				(node.comp as kissText).ReCalculate_Size();

			}
		}

		//USE ALREADY SIZED TOP LEVEL CHILDREN, TO SIZE EXPAND_TO_FILL CHILDREN.
		parent_lo.Child_Index = 0;
		for (int i = 0; i < parent_lo.Node.Children.Count; i++) {
			parent_lo.Child_Index = i;

			if (parent_lo.Sorting != galneZo.Order.First2Last) {
				Child_index_temp = parent_lo.Node.Children.Count - 1 - i;
			}
			else {
				Child_index_temp = i;
			}

			node = parent_lo.Node.Children[Child_index_temp];

			if (node == null) {
				Debug.Log("ERRRRRRRRRRRRRRRRRRRR");
			}
			else if (node.type == galneZo.kissObjectType.Layout) {
				kissLayout.ReCalculate_ClampingExpandedSize(node.comp as kissLayout);

			}
			else if (node.type == galneZo.kissObjectType.Group) {

				kissGroup.ReCalculate_ClampingExpandedSize(node.comp as kissGroup);

			}
			else if (node.type == galneZo.kissObjectType.Image) {

				kissImage.ReCalculate_ClampingExpandedSize(node.comp as kissImage);

			}
			else if (node.type == galneZo.kissObjectType.Text) {

				kissText.ReCalculate_ClampingExpandedSize(node.comp as kissText);

			}
		}

		//USED EXPANDED CHILDREN, TO OPEN UP FREE SPACE IN THIS FRAME
		if (parent_lo.Clamping_Chld_ExpToFill_Width_Count > 0) {
			parent_lo.FreeWidth -= parent_lo.Clamping_UsedWidth;
			parent_lo.Chld_ExpToFill_Width_Count -= parent_lo.Clamping_Chld_ExpToFill_Width_Count;
		}
		if (parent_lo.Clamping_Chld_ExpToFill_Height_Count > 0) {
			parent_lo.FreeHeight -= parent_lo.Clamping_UsedHeight;
			parent_lo.Chld_ExpToFill_Height_Count -= parent_lo.Clamping_Chld_ExpToFill_Height_Count;
		}

		//USE THE OPENED UP FREE SPACE, TO SIZE THE REST OF THE EXPAND_TO_FILL CHILDREN.
		parent_lo.Child_Index = 0;
		for (int i = 0; i < parent_lo.Node.Children.Count; i++) {
			parent_lo.Child_Index = i;

			if (parent_lo.Sorting != galneZo.Order.First2Last) {
				Child_index_temp = parent_lo.Node.Children.Count - 1 - i;
			}
			else {
				Child_index_temp = i;
			}

			node = parent_lo.Node.Children[Child_index_temp];

			if (node == null) {
				Debug.Log("ERRRRRRRRRRRRRRRRRRRR");
			}
			else if (node.type == galneZo.kissObjectType.Layout) {
				kissLayout.ReCalculate_ExpandedSize(node.comp as kissLayout);

			}
			else if (node.type == galneZo.kissObjectType.Group) {

				kissGroup.ReCalculate_ExpandedSize(node.comp as kissGroup);

			}
			else if (node.type == galneZo.kissObjectType.Image) {

				kissImage.ReCalculate_ExpandedSize(node.comp as kissImage);

			}
			else if (node.type == galneZo.kissObjectType.Text) {
				(node.comp as kissText).ReCalculate_ExpandedSize();

			}
		}


		// Sets the starting corner for placement from the layout type and origins, each offset by
		// Pivot minus PivotOffset. Example: Rows, Top, Height 400, Padding.top 10, Pivot.y 200,
		// PivotOffset.y 0 gives y = 190. An origin other than the two handled values leaves that
		// coordinate at the zero set by Sizing_ResetVals.
		if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows) {

			if (parent_lo.VertiOrigin == galneZo.OriginVerti.Bottom) {
				parent_lo.tempPos.y = parent_lo.Padding.bottom - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
			else if (parent_lo.VertiOrigin == galneZo.OriginVerti.Top) {
				parent_lo.tempPos.y = parent_lo.Height - parent_lo.Padding.top - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
			parent_lo.tempPos.x = 0 - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
		}
		else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns) {

			if (parent_lo.HoriOrigin == galneZo.OriginHori.Left) {
				parent_lo.tempPos.x = parent_lo.Padding.left - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}
			else if (parent_lo.HoriOrigin == galneZo.OriginHori.Right) {
				parent_lo.tempPos.x = parent_lo.Width - parent_lo.Padding.right - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}

			parent_lo.tempPos.y = 0 - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
		}

		else if (parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows) {
			if (parent_lo.HoriOrigin == galneZo.OriginHori.Left) {
				parent_lo.tempPos.x = parent_lo.Padding.left - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}
			else if (parent_lo.HoriOrigin == galneZo.OriginHori.Right) {
				parent_lo.tempPos.x = parent_lo.Width - parent_lo.Padding.right - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}
			if (parent_lo.VertiOrigin == galneZo.OriginVerti.Bottom) {
				parent_lo.tempPos.y = parent_lo.Padding.bottom - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
			else if (parent_lo.VertiOrigin == galneZo.OriginVerti.Top) {
				parent_lo.tempPos.y = parent_lo.Height - parent_lo.Padding.top - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
		}

		else if (parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns) {
			if (parent_lo.HoriOrigin == galneZo.OriginHori.Left) {
				parent_lo.tempPos.x = parent_lo.Padding.left - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}
			else if (parent_lo.HoriOrigin == galneZo.OriginHori.Right) {
				parent_lo.tempPos.x = parent_lo.Width - parent_lo.Padding.right - (parent_lo.Pivot.x - parent_lo.PivotOffset.x);
			}

			if (parent_lo.VertiOrigin == galneZo.OriginVerti.Bottom) {
				parent_lo.tempPos.y = parent_lo.Padding.bottom - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
			else if (parent_lo.VertiOrigin == galneZo.OriginVerti.Top) {
				parent_lo.tempPos.y = parent_lo.Height - parent_lo.Padding.top - (parent_lo.Pivot.y - parent_lo.PivotOffset.y);
			}
		}
		//PLACE ALL THE CHILDREN, IN THE SIZE AND PLACE THEY THINK THEY ARE, ACCORDING TO THEIR PARENT.
		parent_lo.Child_Index = 0;
		// Each child is positioned before its own children are recalculated, so nested layouts
		// work from their final size and position; images and text also recompute clipping and
		// visibility after moving.
		for (int i = 0; i < parent_lo.Node.Children.Count; i++) {
			parent_lo.Child_Index = i;

			if (parent_lo.Sorting != galneZo.Order.First2Last) {
				Child_index_temp = parent_lo.Node.Children.Count - 1 - i;
			}
			else {
				Child_index_temp = i;
			}

			node = parent_lo.Node.Children[Child_index_temp];

			if (node == null) {
				Debug.Log("ERRRRRRRRRRRRRRRRRRRR");
			}
			else if (node.type == galneZo.kissObjectType.Layout) {
				kissLayout.ReCalculate_Position(node.comp as kissLayout);
				kissLayout.ReCalculate_Children(node.comp as kissLayout);

			}
			else if (node.type == galneZo.kissObjectType.Group) {
				kissGroup.ReCalculate_Position(node.comp as kissGroup);
				kissGroup.ReCalculate_Children(node.comp as kissGroup);

			}
			else if (node.type == galneZo.kissObjectType.Image) {
				kissImage.ReCalculate_Position(node.comp as kissImage);
				kissImage.ReCalculate_Clipping(node.comp as kissImage);
				kissImage.ReCalculate_Visibility(node.comp as kissImage);
				kissImage.ReCalculate_Children(node.comp as kissImage);

			}
			else if (node.type == galneZo.kissObjectType.Text) {
				kissText.ReCalculate_Position(node.comp as kissText);
				kissText.ReCalculate_Clipping(node.comp as kissText);
				kissText.ReCalculate_Visibility(node.comp as kissText);
			}
		}
	}

}
