using System;
using System.Collections.Generic;
using UnityEngine;
using galneZo;
#if UNITY_EDITOR
using UnityEditor;
#endif



[ExecuteInEditMode]
[ScriptOrder(-170)]
[DisallowMultipleComponent()]
public class kissGroup: kissObject {

	// ########### ENUM #########
	public enum GroupResizeTo
	{
		ExpandToFill,
		CustomSize,
		ContentSize,
		Percentage,
		//sometimes people may want to maintain aspectRatio
		AspectRatio,
	}
	
	public static List<kissGroup> CheckPrefabType = new List<kissGroup>();
	[NonSerializedAttribute]
	private kissGroup _grp;
	[NonSerializedAttribute]
	public bool isDuplicate= false;
	internal bool isClamped_Exp2Fill_Width = false;
	internal bool isClamped_Exp2Fill_Height = false;
	internal int Clamped_Exp2Fill_Width = 0;
	internal int Clamped_Exp2Fill_Height = 0;
	[SerializeField]
	public bool CheckersInBackground = false;
	[SerializeField]
	public int CheckersSize = 5;
	[SerializeField]
	public Color CheckersColor = new Color(1f,1f,1f,0.1f);
	[NonSerializedAttribute]
	public bool hasFocus;
	[NonSerializedAttribute]
	public bool wasGroupResized = false;
	[NonSerializedAttribute]
	public bool hct_wasDuplicated = false;
    //#### ___ METHODS RELATED TO THIS COMPONENT STARTS HERE ############################################################

#region Style
	//###############################
	//#### Style and IsBackground ####
	//###############################
	[SerializeField]
	kissStyleGroup _styleLast;
	[SerializeField]
	kissStyleGroup _style;
	public kissStyleGroup Style
	{
		get
		{
			if (_style != null)
			{
				if (_style.AssetPath == "")
					_style.AssetPath = _style.GetAssetPath();
				if (_style.Path == "")
					_style.Path = _style.GetResourcePath();
			}
			return _style;
		}
		set
		{
			_style = value;
			if (_style != null)
			{
				if(_style != _styleLast)
				{
					_style.AssetPath = _style.GetAssetPath();
					_style.Path = _style.GetResourcePath();
					kissStyle.TransferStyleDataToGroupData (this, _style);
				}
			}
			_styleLast = _style;
		}
	}

	[SerializeField]
	bool isBackground;
	[SerializeField]
	bool _isBackground;
	public bool IsBackground
	{
		get
		{
			if (_isBackground != isBackground)
				_isBackground = isBackground;
			return _isBackground;
		}
		set
		{
			bool changed = _isBackground == value ? false : true;
			Changed = Changed ? true : changed;
			_isBackground = value;
			isBackground = _isBackground;
			if (changed && OnPropertyChanged != null)
				OnPropertyChanged(this, "IsBackground");
		}
	}
#endregion
#region Component Private Methods

	void Reset()
	{
		kissGroup grp = this;
		grp._objectType = kissObjectType.Group;
		Transform parent_tran = grp.Tran.parent == null ? kissUtility.activeTransform : grp.Tran.parent;
		grp.Tran.parent = parent_tran;
		kissObjectType parent_type = kissObjectType.Unknown;
		Component parent_comp = null;
		if(grp.Node.Parent != null)
		{
			parent_comp = grp.Node.Parent.comp;
			parent_type = grp.Node.Parent.type;
		}
		else
			kissUtility.GetObjectType(parent_tran, ref parent_type, ref parent_comp);
		if(!grp.isDuplicate)
		{
			kissStyleGroup group_style = kissStyleGroup.GetStyle("Default/Group");
#if UNITY_EDITOR
			if (group_style != null)
				grp.DefaultStyle = group_style;
#endif
		}
		this.transform.hideFlags = HideFlags.HideInInspector;
		grp.ParentLast = parent_tran;
		grp.gameObject.layer = parent_tran == null ? 10 : parent_tran.gameObject.layer;
		if(grp.isDuplicate)
			kissUtility.Reset_Children_Recursive(grp.Tran);
		grp.OnStart_RecalcChildren = true;
		grp.InstanceID = this.GetInstanceID();
		grp.Version = kissUtility.GetVersion().ToString();
		this.hct_wasDuplicated = grp.isDuplicate;
		grp.isDuplicate = false;
		if(OnObjectCreated != null)
			OnObjectCreated(this);
	}
	
	void Awake()
	{
		if(_grp == null)
			_grp = this;
		_grp._objectType = kissObjectType.Group;
		if(_grp.ParentLast == null)
			_grp.ParentLast = _grp.Tran.parent;
		if (Application.isEditor)
			CheckPrefabType.Add(this);
		int old_instanceID = kissUtility.kissGroups_FindInstanceID(_grp);
		if(old_instanceID != 0)
		{
			_grp.isDuplicate = true;
			_grp.Reset_Self();
		}
		if(this.InstanceID == 0)
		{
			this.InstanceID = this.GetInstanceID();
		}
	}
	
	void Start()
	{
		if(_grp == null)
			_grp = this;
		if (_grp.ObjectType != kissObjectType.Group)
			_grp.ObjectType = kissObjectType.Group;
		if (_grp.Node == null)
		{
			Debug.Log ("ERRRRR");
		}
		if(_grp.OnStart_RecalcChildren)
		{
			_grp.OnStart_RecalcChildren = false;
			if(kissPrefs.AutoDepthSorting)
			{
				kissCamera[] these_cams = (kissCamera[])Resources.FindObjectsOfTypeAll(typeof(kissCamera));
				for(int i=0;i < these_cams.Length;i++)
				{
					these_cams[i].Refresh_Depth();
				}
			}
			else if(_grp.Node.Parent != null)
			{
				//if parent is camera
				if(_grp.Tran.parent.parent != null)
					kissUtility.ReCalculate_Children (_grp.Node.Parent.Parent);
				else
					kissUtility.ReCalculate_Children (_grp.Node.Parent);
			}
			else//Node Parent is null, NO cameras are parent
				kissUtility.ReCalculate_Children (_grp.Node);
		}
	}
	
	void OnDestroy()
	{
		if (OnObjectDestroyed != null)
			OnObjectDestroyed(this);
		if(Node.Parent != null)
		{
			Node.Parent.Queue_ReDiscoverChildren = true;
			kissRaycast.refresh_list.Enqueue(Node.Parent.obj);
		}
	}

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}


	
	public void OnReloaded()
	{
		isDuplicate = false;
	}
	
	public void Reset_Self()
	{
		Reset ();
	}
	
	public static GameObject Create_kissGroup(bool isDragDrop,Transform parent_tran,string sObjectName)
	{
		bool isInEditor = Application.isEditor;
		GameObject go = new GameObject("GameObject");
#if UNITY_EDITOR
		if (isDragDrop && isInEditor)
			Undo.RegisterCreatedObjectUndo(go, "New kissGroup");
#endif
		go.transform.parent =parent_tran;
		go.layer = go.transform.parent == null ? 20 : go.transform.parent.gameObject.layer;
		go.name = sObjectName;
		kissGroup grp = go.AddComponent<kissGroup>();
		Component parent_comp = null;
		kissObjectType parent_type = kissObjectType.Unknown;
		kissUtility.GetObjectType(parent_tran, ref parent_type, ref parent_comp);
#if UNITY_EDITOR
		if(parent_type != kissObjectType.Camera && parent_type != kissObjectType.Group && parent_type != kissObjectType.Layout)
		{
			kissCamera parent_cam = null;
			if(parent_type == kissObjectType.Image)
			{
				parent_cam = ((parent_comp as kissImage) as kissObject).Camera;
			}
			else if(parent_type == kissObjectType.Text)
			{
				parent_cam = ((parent_comp as kissText) as kissObject).Camera;
			}
			else if(parent_type == kissObjectType.TextMesh)
			{
				parent_cam = ((parent_comp as kissTextMesh) as kissObject).Camera;
			}
			else if(parent_type == kissObjectType.Unknown)
			{
				parent_cam = kissCamera.ActiveCam;
			}
			if(parent_cam != null)
				grp.Camera = parent_cam;
		}
#endif
		kissUtility.AddResizedByContent(grp);
		grp.Refresh ();
		return go;
	}
	
#endregion

#region Component public functions
	
	#region 1.0 General
	public static void ReCalculate_Size(kissGroup grp)
	{
		Self_ReSize(grp);
	}
	public static void ReCalculate_ClampingExpandedSize(kissGroup grp)
	{
		Self_ReSize_ClampingExpanded (grp);
	}
	
	public static void ReCalculate_ExpandedSize(kissGroup grp)
	{
		Self_ReSize_Expanded(grp);
	}
	
	public static void ReCalculate_Position(kissGroup grp)
	{
		Self_RePosition(grp);
	}

	public static void ReCalculate_Children(kissGroup grp)
	{
		Children_ReCalculate_SizePosition (grp);
	}
	public static void ReCalculate_Children_Clipping(kissGroup grp)
	{
		Children_ReCalculate_Clipping (grp);
	}
	static void Children_ReCalculate_Clipping(kissGroup grp)
	{
		if (grp==null)
			return;
		kissNode current_node = null;
		for(int i=0;i < grp.Node.Children.Count ;i++)
		{
			current_node = grp.Node.Children[i];
			if (current_node == null) {
					Debug.Log ("ERRRRRRRRRRRRRRRRRR");
					continue;
			}
			if(current_node.type == kissObjectType.Unknown)
			{
				continue;
			}
			if(current_node.type == kissObjectType.Layout)
			{
				kissLayout.ReCalculate_Children_Clipping(current_node.comp as kissLayout);
			}
			if(current_node.type == kissObjectType.Group)
			{
				ReCalculate_Children_Clipping(current_node.comp as kissGroup);
			}
			else if(current_node.type == kissObjectType.Image)
			{
				kissImage.ReCalculate_Clipping(current_node.comp as kissImage);
				kissImage.ReCalculate_Children_Clipping(current_node.comp as kissImage);
			}
			else if(current_node.type == kissObjectType.Text)
			{
				kissText.ReCalculate_Clipping(current_node.comp as kissText);
			}
		}
	}
	static void Children_ReCalculate_SizePosition(kissGroup grp)
	{
		if (grp==null)
			return;
		
		grp.tempPos.x=0;
		grp.tempPos.y=0;
		grp.tempPos.z=0;
		kissNode current_node = null;
		grp.Child_Index = 0;
		//when applying size
		for(int i=0;i < grp.Node.Children.Count ;i++)
		{
			grp.Child_Index = i;
			current_node = grp.Node.Children[i];
			if (current_node == null) {
					Debug.Log ("ERRRRR");
					continue;
			}
			if(current_node.type == kissObjectType.Unknown)
			{
				continue;
			}
			if(current_node.type == kissObjectType.Layout)
			{
				kissLayout.ReCalculate_Size(current_node.comp as kissLayout);
			}
			else if(current_node.type == kissObjectType.Group)
			{
				ReCalculate_Size(current_node.comp as kissGroup);
			}
			else if(current_node.type == kissObjectType.Image)
			{
				kissImage.ReCalculate_Size(current_node.comp as kissImage);
			}
			else if(current_node.type == kissObjectType.Text)
			{
				(current_node.comp as kissText).ReCalculate_Size();
			}
		}
		//when Layout PP resizing for childGroup of other groups and layouts
		grp.Child_Index = 0;
		for(int i=0;i < grp.Node.Children.Count ;i++)
		{
			grp.Child_Index = i;
			current_node = grp.Node.Children[i];
			if (current_node == null) {
					Debug.Log ("ERRRRR");
					continue;
			}
			if(current_node.type == kissObjectType.Unknown)
			{
				continue;
			}
			if(current_node.type == kissObjectType.Layout)
			{
				kissLayout.ReCalculate_ExpandedSize(current_node.comp as kissLayout);
			}
			else if(current_node.type == kissObjectType.Group)
			{
				ReCalculate_ExpandedSize(current_node.comp as kissGroup);
			}
			else if(current_node.type == kissObjectType.Image)
			{
				kissImage.ReCalculate_ExpandedSize(current_node.comp as kissImage);
			}
			else if(current_node.type == kissObjectType.Text)
			{
				(current_node.comp as kissText).ReCalculate_ExpandedSize();
			}
		}
		
		grp.Child_Index = 0;
		for(int i=0;i < grp.Node.Children.Count ;i++)
		{
			grp.Child_Index = i;
			current_node = grp.Node.Children[i];
			if (current_node == null) {
					Debug.Log ("ERRRRR");
					continue;
			}
			if(current_node.type == kissObjectType.Unknown)
			{
				continue;
			}
			if(current_node.type == kissObjectType.Layout)
			{
				kissLayout.ReCalculate_Position(current_node.comp as kissLayout);
				kissLayout.ReCalculate_Children(current_node.comp as kissLayout);
			}
			else if(current_node.type == kissObjectType.Group)
			{
				ReCalculate_Position(current_node.comp as kissGroup);
				ReCalculate_Children(current_node.comp as kissGroup);
			}
			else if(current_node.type == kissObjectType.Image)
			{
				kissImage.ReCalculate_Position(current_node.comp as kissImage);
				kissImage.ReCalculate_Clipping(current_node.comp as kissImage);
				kissImage.ReCalculate_Visibility(current_node.comp as kissImage);
				kissImage.ReCalculate_Children(current_node.comp as kissImage);
			}
			else if(current_node.type == kissObjectType.Text)
			{
				kissText.ReCalculate_Position(current_node.comp as kissText);
				kissText.ReCalculate_Clipping(current_node.comp as kissText);
				kissText.ReCalculate_Visibility(current_node.comp as kissText);
			}
		}
	}
	#endregion 
	
	public static void Self_ReSize(kissGroup grp)
	{
		if (grp == null)
			return;
		if(grp.dontReSize)
			return;
		grp.Update_Size ();
	}
	
	static void Self_ReSize_ClampingExpanded(kissGroup grp)
	{
		if (grp == null)
			return;
		if(grp.Tran.parent == null)
		{
			return;
		}
		if(grp.Node.Parent.type == kissObjectType.Camera)
			return;
		if(grp.Node.Parent.type == kissObjectType.Group)
			return;
		if(grp.Node.Parent.type == kissObjectType.Layout)
		{
			Group_InLayout_SetSize_For_ClampingExpandToFill(grp.Node.Parent.comp as kissLayout, grp);
		}
		else if(grp.Node.Parent.type == kissObjectType.Image)
		{
		}
	}
	
	public static void Self_ReSize_Expanded(kissGroup grp)
	{
		if (grp == null)
			return;
		if(grp.Node.Parent == null || grp.Node.Parent.type == kissObjectType.Unknown)
		{
			Group_InNothing_SetSize_For_ExpandToFill(grp);
			return;
		}
		if(grp.Node.Parent.type == kissObjectType.Camera)
			return;
		if(grp.Node.Parent.type == kissObjectType.Group)
			return;
		if(grp.Node.Parent.type == kissObjectType.Layout)
		{
			Group_InLayout_SetSize_For_ExpandToFill(grp.Node.Parent.comp as kissLayout, grp);
		}
		else if(grp.Node.Parent.type == kissObjectType.Image)
		{
			Group_InImage_SetSize_For_ExpandToFill(grp.Node.Parent.comp as kissImage, grp);
		}
	}
	
	public static void Self_RePosition(kissGroup grp)
	{
		if (grp == null)
			return;
		grp.Update_Position ();
	}
	
	public static void CheckIfSizeChanged(kissGroup child_grp, int new_W, int new_H)
	{
		if(child_grp.WidthLast != new_W || child_grp.HeightLast != new_H)
		{
			child_grp.Width = new_W;
			child_grp.Height = new_H;
			if (child_grp.OnSizeChanged != null)
				child_grp.OnSizeChanged ();
			child_grp.WidthLast = child_grp.Width;
			child_grp.HeightLast = child_grp.Height;
		}
	}
	
	public static void Group_WidthClamp(kissGroup grp, ref int W)
	{
		
		int min = grp.WidthMin < 0 ? 0 : grp.WidthMin;
		if(W < min)
		{
			grp.Width= min;	
			W = min;
		}
		int max = grp.WidthMax <= 0 ? 100000 : grp.WidthMax;
		if(W > max)
		{
			grp.Width= max;	
			W = max;
		}
	}
	
	public static void Group_HeightClamp(kissGroup grp, ref int H)
	{
		int min = grp.HeightMin < 0 ? 0 : grp.HeightMin;
		if(H < min)
		{
			grp.Height= min;	
			H = min;
		}
		int max = grp.HeightMax <= 0 ? 100000 : grp.HeightMax;
		if(H > max)
		{
			grp.Height= max;	
			H = max;
		}
	}
	
	public static void Group_Children_GetMaxSize(kissGroup parent_grp, ref int MaxWidth, ref int MaxHeight)
	{
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		kissNode child_node = null;
		for(int i=0;i < parent_grp.Node.Children.Count ;i++)
		{
			child_node = parent_grp.Node.Children[i];
			if (child_node == null) {
					Debug.Log ("ERRRRRR");
					continue;
			}
			MaxWidthChild = 0;
			MaxHeightChild = 0;
			if(child_node.type == kissObjectType.Unknown)
			{
				continue;
			}
			if(child_node.type == kissObjectType.Group)
			{
				kissGroup child_grp = child_node.comp as kissGroup;
				if(parent_grp.ResizeHeightTo != kissObject.ResizeTo.ExpandToFill)
				{
					if(parent_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
						MaxHeight = Mathf.Max(MaxHeight, child_grp.Height + child_grp.Margin.bottom + child_grp.Margin.top);
					else if(parent_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
					{
						Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
						MaxHeight = Mathf.Max(MaxHeight, Mathf.Max(MaxHeightChild, child_grp.Height + child_grp.Margin.bottom + child_grp.Margin.top));
					}
				}
				if(parent_grp.ResizeWidthTo != kissObject.ResizeTo.ExpandToFill)
				{
					if(parent_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
						MaxWidth = Mathf.Max(MaxWidth, child_grp.Width + child_grp.Margin.left + child_grp.Margin.right);
					else if(parent_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
					{
						if(MaxWidthChild == 0 && MaxHeightChild == 0)
							Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
						MaxWidth = Mathf.Max(MaxWidth, Mathf.Max(MaxWidthChild, child_grp.Width + child_grp.Margin.left + child_grp.Margin.right));
					}
				}
			}
			else if(child_node.type == kissObjectType.Layout)
			{
				MaxWidthChild = 0;
				MaxHeightChild = 0;
				kissLayout child_layout = child_node.comp as kissLayout;
				kissLayout.Layout_Children_GetMaxSize(child_layout, ref MaxWidthChild, ref MaxHeightChild);
				if(MaxWidthChild < MaxWidth)
					MaxWidthChild = MaxWidth;
				MaxWidth = Mathf.Max(MaxWidthChild, child_layout.Width + child_layout.Margin.left + child_layout.Margin.right);
				if(MaxHeightChild < MaxHeight)
					MaxHeightChild = MaxHeight;
				MaxHeight = Mathf.Max(MaxHeightChild, child_layout.Height + child_layout.Margin.bottom + child_layout.Margin.top);
			}
			else if(child_node.type == kissObjectType.Image)
			{
				kissImage child_img = child_node.comp as kissImage;
				MaxHeight = Mathf.Max (MaxHeight, child_img.Height + child_img.Margin.bottom + child_img.Margin.top);
				MaxWidth = Mathf.Max (MaxWidth, child_img.Width + child_img.Margin.left + child_img.Margin.right);
			}
			else if(child_node.type == kissObjectType.Text)
			{
				kissText child_text = child_node.comp as kissText;
				MaxHeight = Mathf.Max (MaxHeight, child_text.Height + child_text.Margin.bottom + child_text.Margin.top);
				MaxWidth = Mathf.Max (MaxWidth, child_text.Width + child_text.Margin.left + child_text.Margin.right);
			}
		}
	}
	
	public static void Group_InLayout_SetSize(kissLayout parent_lo, kissGroup grp)
	{
		if(parent_lo.LayoutChildren == LayoutType.Rows || parent_lo.LayoutChildren == LayoutType.FlowingRows)
			Group_InLayout_SetSize_ForRows(parent_lo, grp);
		else if(parent_lo.LayoutChildren == LayoutType.Columns || parent_lo.LayoutChildren == LayoutType.FlowingColumns)
			Group_InLayout_SetSize_ForColumns(parent_lo, grp);
	}
	
	public static void Group_InLayout_SetSize_ForRows(kissLayout parent_lo, kissGroup child_grp)//by gui grp
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		//inside kissLayout
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		//____vertical child sizes
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			if(!child_grp.IsBackground)//1 added
			{
				parent_lo.Chld_ExpToFill_Height_Count++;
				child_grp.isClamped_Exp2Fill_Width = false;
				child_grp.Clamped_Exp2Fill_Width = 0;
			}
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{
			new_H = child_grp.Height;
			Group_HeightClamp(child_grp, ref new_H);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeHeight -= (new_H + child_grp.Margin.bottom + child_grp.Margin.top);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
			}
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_H = MaxHeightChild + child_grp.Padding.bottom + child_grp.Padding.top;
			Group_HeightClamp(child_grp, ref new_H);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeHeight -= (new_H + child_grp.Margin.bottom + child_grp.Margin.top);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
			}
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int myFullHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			new_H = (int)(myFullHeight * (child_grp.HeightPercent / 100.0f));
			Group_HeightClamp(child_grp, ref new_H);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeHeight -= (new_H + child_grp.Margin.bottom + child_grp.Margin.top);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeHeight -= parent_lo.VertiSpacing;
			}
		}
		
		//___horizontal child size option
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)//Expand max by max (assigned later)
		{
			if(!child_grp.IsBackground)
			{
				new_W = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right;
				Group_WidthClamp(child_grp, ref new_W);
			}
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{
			new_W = child_grp.Width;
			Group_WidthClamp(child_grp, ref new_W);
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			if(MaxWidthChild == 0 && MaxHeightChild == 0)
				Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_W = MaxWidthChild + child_grp.Padding.left + child_grp.Padding.right;
			Group_WidthClamp(child_grp, ref new_W);
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int myFullWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = (int)(myFullWidth * (child_grp.WidthPercent / 100.0f));
			Group_WidthClamp(child_grp, ref new_W);
		}
		
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}
	
	public static void Group_InLayout_SetSize_ForColumns(kissLayout parent_lo, kissGroup child_grp)
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		//inside kissLayout
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		//____horizontal child sizes
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			if(!child_grp.IsBackground)//1 added
			{
				parent_lo.Chld_ExpToFill_Width_Count++;
				child_grp.isClamped_Exp2Fill_Width = false;
				child_grp.Clamped_Exp2Fill_Width = 0;
			}
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{
			new_W = child_grp.Width;
			Group_WidthClamp(child_grp, ref new_W);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeWidth -= (new_W + child_grp.Margin.left + child_grp.Margin.right);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
			}
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_W = MaxWidthChild + child_grp.Padding.left + child_grp.Padding.right;
			Group_WidthClamp(child_grp, ref new_W);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeWidth -= (new_W + child_grp.Margin.left + child_grp.Margin.right);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
			}
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int myFullWidth = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = (int)(myFullWidth * (child_grp.WidthPercent / 100.0f));
			Group_WidthClamp(child_grp, ref new_W);
			if(!child_grp.IsBackground)
			{
				parent_lo.FreeWidth -= (new_W + child_grp.Margin.left + child_grp.Margin.right);
				if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
					parent_lo.FreeWidth -= parent_lo.HoriSpacing;
			}
		}
		
		//___vertical child size option
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)//Expand max by max
		{
			if(!child_grp.IsBackground)
			{
				new_H = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top;
				Group_HeightClamp(child_grp, ref new_H);
			}
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{
			new_H = child_grp.Height;
			Group_HeightClamp(child_grp, ref new_H);
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			if(MaxWidthChild == 0 && MaxHeightChild == 0)
				Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_H = MaxHeightChild + child_grp.Padding.bottom + child_grp.Padding.top;
			Group_HeightClamp(child_grp, ref new_H);
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int myFullHeight = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			new_H = (int)(myFullHeight * (child_grp.HeightPercent / 100.0f));
			Group_HeightClamp(child_grp, ref new_H);
		}
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}
	
	public static void Group_InLayout_SetSize_For_ClampingExpandToFill(kissLayout parent_lo, kissGroup child_grp)
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		if(parent_lo.LayoutChildren == LayoutType.Rows || parent_lo.LayoutChildren == LayoutType.FlowingRows)
		{
			if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill && !child_grp.IsBackground)
			{
				if(parent_lo.Chld_ExpToFill_Height_Count > 0)
				{
					parent_lo.Clamping_Chld_ExpToFill_Height_Index++;
					
					int clamping_cells = 0;
					if(parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Clamping_Chld_ExpToFill_Height_Index)
					{							
						clamping_cells = parent_lo.Clamping_FreeHeight - child_grp.Margin.bottom - child_grp.Margin.top;
					}
					else
					{
						int temp = (parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Clamping_Chld_ExpToFill_Height_Index - 1));
						if(temp == 0)
							temp = 1;
						clamping_cells = parent_lo.Clamping_FreeHeight / temp - child_grp.Margin.bottom - child_grp.Margin.top;
					}
					new_H = Mathf.Clamp(clamping_cells, 
		                    child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                    child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
					parent_lo.Clamping_FreeHeight -= new_H + child_grp.Margin.bottom + child_grp.Margin.top;
					if(new_H == child_grp.HeightMin || (new_H == child_grp.HeightMax && child_grp.Height == new_H))
					{
						if(new_H > 0)
						{
							parent_lo.Clamping_Chld_ExpToFill_Height_Count++;
							child_grp.isClamped_Exp2Fill_Height = true;
							child_grp.Clamped_Exp2Fill_Height = new_H;
							parent_lo.Clamping_UsedHeight += new_H + child_grp.Margin.bottom + child_grp.Margin.top;
							if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
								parent_lo.Clamping_UsedHeight += parent_lo.VertiSpacing;
						}
						else
							child_grp.isClamped_Exp2Fill_Height = false;
					}
					else
						child_grp.isClamped_Exp2Fill_Height = false;
				}
			}
			if(child_grp.ResizeWidthTo != kissObject.ResizeTo.ExpandToFill || (child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill && child_grp.IsBackground))
				return;//no width resizing if layout is row
		}
		else if(parent_lo.LayoutChildren == LayoutType.Columns || parent_lo.LayoutChildren == LayoutType.FlowingColumns)
		{
			if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill && !child_grp.IsBackground)
			{
				if(parent_lo.Chld_ExpToFill_Width_Count > 0)
				{
					parent_lo.Clamping_Chld_ExpToFill_Width_Index++;
	
					int clamping_cells = 0;
					if(parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Clamping_Chld_ExpToFill_Width_Index)
					{							
						clamping_cells = parent_lo.Clamping_FreeWidth - child_grp.Margin.left - child_grp.Margin.right;
					}
					else
					{
						int temp = (parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Clamping_Chld_ExpToFill_Width_Index - 1));
						if(temp == 0)
							temp = 1;
						clamping_cells = parent_lo.Clamping_FreeWidth / temp - child_grp.Margin.left - child_grp.Margin.right;
					}
					new_W = Mathf.Clamp(clamping_cells,
		                    child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin,
		                    child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
					parent_lo.Clamping_FreeWidth -= (new_W + child_grp.Margin.left + child_grp.Margin.right);
					if(new_W == child_grp.WidthMin || (new_W == child_grp.WidthMax && child_grp.Width == new_W))
					{
						if(new_W > 0)
						{
							parent_lo.Clamping_Chld_ExpToFill_Width_Count++;
							child_grp.isClamped_Exp2Fill_Width = true;
							child_grp.Clamped_Exp2Fill_Width = new_W;
							parent_lo.Clamping_UsedWidth += new_W + child_grp.Margin.left + child_grp.Margin.right;
							if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
								parent_lo.Clamping_UsedWidth += parent_lo.HoriSpacing;
						}
						else
							child_grp.isClamped_Exp2Fill_Width = false;
					}
					else
						child_grp.isClamped_Exp2Fill_Width = false;
				}
			}
			if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill && child_grp.IsBackground)
				return;//no width resizing if layout is row
		}
	}
	
	public static void Group_InLayout_SetSize_For_ExpandToFill(kissLayout parent_lo, kissGroup child_grp)//by gui grp
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		if(parent_lo.LayoutChildren == LayoutType.Rows || parent_lo.LayoutChildren == LayoutType.FlowingRows)
		{
			if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
			{
				if(child_grp.IsBackground)
				{
					int bg_height = parent_lo.Height - child_grp.Margin.bottom - child_grp.Margin.top;
					new_H = Mathf.Clamp(bg_height, 
		                         child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                         child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
				}
				else if(!child_grp.isClamped_Exp2Fill_Height)//pick from incog
				{
					parent_lo.Chld_ExpToFill_Height_Index++;
					if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
						parent_lo.FreeHeight -= parent_lo.VertiSpacing;
					
					int temp_cells = 0;
					if(parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Chld_ExpToFill_Height_Index)
					{							
						temp_cells = parent_lo.FreeHeight - child_grp.Margin.bottom - child_grp.Margin.top;
					}
					else
					{
						int temp = (parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Chld_ExpToFill_Height_Index - 1));
						if(temp == 0)
							temp = 1;
						temp_cells = parent_lo.FreeHeight / temp - child_grp.Margin.bottom - child_grp.Margin.top;
					}
					new_H = Mathf.Clamp(temp_cells, 
		                         child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                         child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
					parent_lo.FreeHeight -= (new_H + child_grp.Margin.bottom + child_grp.Margin.top);
				}
				else
				{
					int temp_height = child_grp.Clamped_Exp2Fill_Height;
					new_H = Mathf.Clamp(temp_height, 
		                         child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                         child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
				}
			}
			if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
			{
				if(child_grp.IsBackground)
				{
					int bg_width = parent_lo.Width - child_grp.Margin.left - child_grp.Margin.right;
					new_W = Mathf.Clamp(bg_width, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
				}
				else
				{
					int new_W_T = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
					new_W = Mathf.Clamp(new_W_T, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
				}
			}
		}
		else if(parent_lo.LayoutChildren == LayoutType.Columns || parent_lo.LayoutChildren == LayoutType.FlowingColumns)
		{
			if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
			{
				if(child_grp.IsBackground)
				{
					int bg_width = parent_lo.Width - child_grp.Margin.left - child_grp.Margin.right;
					new_W = Mathf.Clamp(bg_width, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
				}
				else if(!child_grp.isClamped_Exp2Fill_Width)
				{
					parent_lo.Chld_ExpToFill_Width_Index++;
					if(parent_lo.Child_Index < parent_lo.Node.Children.Count-1)
						parent_lo.FreeWidth -= parent_lo.HoriSpacing;
					
					int temp_cells = 0;
					if(parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Chld_ExpToFill_Width_Index)
					{							
						temp_cells = parent_lo.FreeWidth - child_grp.Margin.left - child_grp.Margin.right;
					}
					else
					{
						int temp = (parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Chld_ExpToFill_Width_Index - 1));
						if(temp == 0)
							temp = 1;
						temp_cells = parent_lo.FreeWidth / temp - child_grp.Margin.left - child_grp.Margin.right;
					}
					new_W = Mathf.Clamp(temp_cells, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
					parent_lo.FreeWidth -= (new_W + child_grp.Margin.left + child_grp.Margin.right);
				}
				else
				{
					int temp_width = child_grp.Clamped_Exp2Fill_Width;
					new_W = Mathf.Clamp(temp_width, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
				}
			}
			if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
			{
				if(child_grp.IsBackground)
				{
					int bg_height = parent_lo.Height - child_grp.Margin.bottom - child_grp.Margin.top;
					new_H = Mathf.Clamp(bg_height, 
		                         child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                         child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
				}
				else
				{
					int new_H_T = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
					new_H = Mathf.Clamp(new_H_T, 
		                         child_grp.HeightMin < 0 ? 0 : child_grp.HeightMin, 
		                         child_grp.HeightMax <= 0 ? 100000 : child_grp.HeightMax);
				}
			}
		}
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}
	
	public static void Group_InImage_SetSize(kissImage parent_img, kissGroup child_grp)
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		//____horizontal img sizes
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_W = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			child_grp.WidthPercent = 100;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_W = MaxWidthChild + child_grp.Padding.left + child_grp.Padding.right;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{
			
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int myFullWidth = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = (int)(myFullWidth * (child_grp.WidthPercent / 100.0f));
		}
		Group_WidthClamp(child_grp, ref new_W);
		
		//___vertical child sizes option
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_H = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			child_grp.HeightPercent = 100;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			if(MaxWidthChild == 0 && MaxHeightChild == 0)
				Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_H = MaxHeightChild + child_grp.Padding.bottom + child_grp.Padding.top;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{
			
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int myFullHeight = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			new_H = (int)(myFullHeight * (child_grp.HeightPercent / 100.0f));
		}
		Group_HeightClamp(child_grp, ref new_H);
		
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}
	
	public static void Group_InCamera_SetSize(kissCamera parent_cam, kissGroup child_grp)
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		//____horizontal child sizes
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_W = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			child_grp.WidthPercent = 100;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{

		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			//will get most of times when the cam is in layout
			Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_W = MaxWidthChild + child_grp.Padding.left + child_grp.Padding.right;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int myFullWidth = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = (int)(myFullWidth * (child_grp.WidthPercent / 100.0f));
		}
		Group_WidthClamp(child_grp, ref new_W);
		
		
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_H = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			child_grp.HeightPercent = 100;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{

		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			if(MaxWidthChild == 0 && MaxHeightChild == 0)
				Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_H = MaxHeightChild + child_grp.Padding.bottom + child_grp.Padding.top;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int myFullHeight = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			new_H = (int)(myFullHeight * (child_grp.HeightPercent / 100.0f));
		}
		Group_HeightClamp(child_grp, ref new_H);
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}
	
	public static void Group_InGroup_SetSize(kissGroup parent_grp, kissGroup child_grp)
	{
		int new_W = child_grp.Width;
		int new_H = child_grp.Height;
		int MaxWidthChild = 0;
		int MaxHeightChild = 0;
		//____horizontal child sizes
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			int temp = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = Mathf.Clamp(temp, 
		                         child_grp.WidthMin < 0 ? 0 : child_grp.WidthMin, 
		                         child_grp.WidthMax <= 0 ? 100000 : child_grp.WidthMax);
			child_grp.WidthPercent = 100;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_W = MaxWidthChild + child_grp.Padding.left + child_grp.Padding.right;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{
			new_W = child_grp.Width;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int myFullWidth = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_grp.Margin.left - child_grp.Margin.right;
			new_W = (int)(myFullWidth * (child_grp.WidthPercent / 100.0f));
		}
		Group_WidthClamp(child_grp, ref new_W);
		
		//___vertical child size option
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)//Expand max by max
		{
			new_H = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			child_grp.HeightPercent = 100;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			if(MaxWidthChild == 0 && MaxHeightChild == 0)
				Group_Children_GetMaxSize(child_grp, ref MaxWidthChild, ref MaxHeightChild);
			new_H = MaxHeightChild + child_grp.Padding.bottom + child_grp.Padding.top;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{
			new_H = child_grp.Height;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int myFullHeight = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_grp.Margin.bottom - child_grp.Margin.top;
			new_H = (int)(myFullHeight * (child_grp.HeightPercent / 100.0f));
		}
		Group_HeightClamp(child_grp, ref new_H);
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}


	public static void Group_InImage_SetSize_For_ExpandToFill(kissImage parent_img, kissGroup grp)
	{
		int new_W = grp.Width;
		int new_H = grp.Height;
		if(grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			if(parent_img.Chld_ExpToFill_Height_Count > 0)
			{
				new_H = Mathf.Clamp(parent_img.FreeHeight / parent_img.Chld_ExpToFill_Height_Count,
			                         0, 
			                         100000);
			}
		}
		if(grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			if(parent_img.Chld_ExpToFill_Width_Count > 0)
			{
				new_W = Mathf.Clamp(parent_img.Width - parent_img.Margin.left - parent_img.Margin.right,
			                         0, 
			                         100000);
			}
		}
		CheckIfSizeChanged(grp, new_W, new_H);
	}
	
	public static void Group_InNothing_SetSize(kissGroup child_grp)
	{
		int W = 0;
		int H = 0;
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			H = kissCamera.ScreenHeight;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
		{
			H = child_grp.Height;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
		{
			Group_Children_GetMaxSize(child_grp, ref W, ref H);
			H += child_grp.Padding.bottom + child_grp.Padding.top;
		}
		else if(child_grp.ResizeHeightTo == kissObject.ResizeTo.Percentage)
		{
			int tempHeight = kissCamera.ScreenHeight - child_grp.Margin.bottom - child_grp.Margin.top;
			H = (int)(tempHeight * (child_grp.HeightPercent / 100.0f));
		}
		Group_HeightClamp(child_grp, ref H);
		
		
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			W = kissCamera.ScreenWidth;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
		{
			W = child_grp.Width;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
		{
			int H0 = 0;
			Group_Children_GetMaxSize(child_grp, ref W, ref H0);
			W += child_grp.Padding.left + child_grp.Padding.right;
		}
		else if(child_grp.ResizeWidthTo == kissObject.ResizeTo.Percentage)
		{
			int tempWidth = kissCamera.ScreenWidth - child_grp.Margin.left - child_grp.Margin.right;
			W = (int)(tempWidth * (child_grp.WidthPercent / 100.0f));
		}
		Group_WidthClamp(child_grp, ref W);
		
		CheckIfSizeChanged(child_grp, W, H);
	}
	
	public static void Group_InNothing_SetSize_For_ExpandToFill(kissGroup child_grp)
	{
		int new_W = 0;
		int new_H = 0;
		if(child_grp.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_H = kissRaycast.GameViewHeight;
		}
		else
		{
			new_H = child_grp.Height;
		}
		Group_HeightClamp(child_grp, ref new_H);
		
		if(child_grp.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
		{
			new_W = kissRaycast.GameViewWidth;
		}
		else
		{
			new_W = child_grp.Width;
		}
		Group_WidthClamp(child_grp, ref new_W);
		CheckIfSizeChanged(child_grp, new_W, new_H);
	}

#endregion



}
