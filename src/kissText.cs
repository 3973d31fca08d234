/*
 * Lays out and draws a block of text inside a tree of kissCamera, kissGroup, kissLayout and
 * kissImage parents, and runs in edit mode as well as in play mode. The property setters record
 * changes in Changed and raise events, and the font and blend setters push updates to a child
 * kissTextMesh that holds the glyph mesh and its renderer. The SetSize overloads work out width
 * and height from the ResizeTo modes, clamp them to the min/max limits and pass them to
 * CheckIfSizeChanged, which redraws the mesh only when the size or text changed or ForceRefresh is
 * set. Inside a layout, expand-to-fill children share free space in two passes: a clamping pass
 * marks children pinned at a limit, and an expand pass splits what is left, so the clamping pass
 * must run first. The SetPosition overloads place the text by its alignment. The clipping code
 * gathers the rectangles of clipping ancestors, reduces them to per-side ClipSide overhangs and
 * applies those to the material or to the mesh vertices.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using galneZo;

using Object = UnityEngine.Object;



/// <summary>
/// ExecuteInEditMode makes Awake, Start and OnDestroy run in the editor too, which is why Reset and
/// Awake have editor-only branches. DisallowMultipleComponent keeps at most one kissText on a
/// GameObject.
/// </summary>
[ExecuteInEditMode]
[DisallowMultipleComponent]
[ScriptOrder(-140)]
public class kissText : kissObject
{
	#region Enums

	/// <summary>
	/// The code reaches these values only by casting ExpandToFill and TextSize to
	/// kissObject.ResizeTo and comparing against ResizeWidthTo/ResizeHeightTo, so the numbers are
	/// what matter. CustomSize and Percentage are compared through ResizeTo directly. Start turns
	/// AspectRatio into TextSize on both axes, so a text never keeps AspectRatio.
	/// </summary>
	public enum TextResizeTo
	{
		ExpandToFill=0,
		CustomSize=1,
		ContentSize=2,
		Percentage=3,  // from the Text's Parent
		AspectRatio=4,
		/// <summary>
		/// TextSize means the axis takes the glyph extent measured by Text_GetSize.
		/// </summary>
		TextSize=20
	};

	// the justified mode to set for a whole paragraph of text lines.

	public enum JustifiedHori{Left,Center,Right,Fully};
	public enum JustifiedVerti{Top,Middle,Bottom,Fully};

	// alpha blending state. For alpha-clip the text needs an exact opaque color, such 
	// as perhaps a RGB shader with no transparent color in the alpha channel.

	public enum AlphaBlendType{AlphaClip, AlphaBlend};


	/// <summary>
	/// ClippedBy_ApplyClipping branches on this: SingleQuad clips by writing edge fractions into
	/// the material, and MultiQuad trims the glyph mesh vertices through CharsMesh.
	/// </summary>
	public enum QuadStructure{SingleQuad, MultiQuad};


	/// <summary>
	/// This class only stores the wrap mode and copies it from the default style in Reset_Normal.
	/// Nothing here wraps text.
	/// </summary>
	public enum WrapType{None,Word,Character};


	/// <summary>
	/// Picks which font field TextMesh_Create and Reset_Duplicate build the material from, and the
	/// _MainTex_Invert value: 1 for UnityFont, 0 for BitmapFont.
	/// </summary>
	public enum kissFontType{UnityFont,BitmapFont};



	#endregion


	#region Public Vars


	// fx properties

	public kissText.JustifiedHori JustifiedHoriTo=JustifiedHori.Left;
	public kissText.JustifiedVerti JustifiedVertiTo=JustifiedVerti.Top;

	/// <summary>
	/// Written by ClippedBy_ReCalcBounds. Each side is 0 when not clipped and negative by the
	/// number of pixels the text overhangs its tightest clipper. The apply methods take the
	/// absolute value.
	/// </summary>
	public galneZo.kissSides ClipSide=new galneZo.kissSides();


	// text 

	[HideInInspector] public string Text = "sample text"; //should have at least one letter
	/// <summary>
	/// CheckIfSizeChanged compares this with Text so that editing the text alone still triggers a
	/// redraw, even when the size stays the same.
	/// </summary>
	[HideInInspector] public string lastText = "sample text"; // should have at least one letter
	[HideInInspector] public List<string> textList = new List<string>();

	[HideInInspector] public bool wastextChanged=false;


	[HideInInspector]
	public bool wasNewTextureInstanceCreated=false;

	/// <summary>
	/// The width/height last accepted by CheckIfSizeChanged. Reset_Duplicate sets x one below the
	/// measured width so the next check sees a change.
	/// </summary>
	[HideInInspector] public Vector2 lastSize=new Vector2();

	public Component Parent_Comp=null;

	public int LineHeight=0;

	public bool wasResized=false;

	/// <summary>
	/// Used in CB_CheckIfSourceIsSameLocation. When isSizeDownScaled is set, the downscaled sizes
	/// multiply the text's local position before positions are compared.
	/// </summary>
	public bool isSizeDownScaled=false;
	public int DownScaledWidth;
	public int DownScaledHeight;

	// General

	public bool IsVertical=false;
	public bool RotateBy180=false;
	[HideInInspector] public bool IsInteractable=true;
	public bool willReDrawOnSizeChange=true;


	public bool ForceRefresh=false;

	public bool wasInitialized=false;

	/// <summary>
	/// Not serialized, so it starts false on every load. Awake sets it when the instance ID is
	/// already registered. Reset then takes the Reset_Duplicate path and copies the flag into
	/// hct_wasDuplicated before clearing it.
	/// </summary>
	[System.NonSerialized]
	public bool isDuplicate=false;

	[System.NonSerialized]
	kissText _txt=null;
	[System.NonSerialized]
	public bool hct_wasDuplicated=false;

	public bool isToggledOn=false;


	// internal flags

	internal bool isMeshFilterHidden=true;
	internal bool isMeshRendererHidden=true;
	internal bool HideWireframe=true;


	/// <summary>
	/// Static lists filled only in the editor. Reset adds this instance only when it is absent.
	/// Awake appends it to CheckPrefabType and inserts it at the front of Editor_CheckWireframe.
	/// </summary>
	internal static List<kissText> CheckPrefabType=new List<kissText>();
	internal static List<kissText> Editor_CheckWireframe=new List<kissText>();



	// Fill & Clamping

	internal bool isClamped_Exp2Fill_Width=false;
	internal bool isClamped_Exp2Fill_Height=false;
	internal int Clamped_Exp2Fill_Width=0;
	internal int Clamped_Exp2Fill_Height=0;


	// transparency

	public bool ShowParentLinesInSceneView=false;
	public bool ShowSiblingLinesInSceneView=false;

	[System.NonSerialized]
	internal int prefab_type=0;

	public bool RaycastThroughTranspAreas=false;
	public float RaycastThroughTranspCutoff=1.0f;

	/// <summary>
	/// One entry per ancestor that hides or clips this text. HiddenBy_FindIndex and ClippedBy_Find
	/// match entries by their source transform.
	/// </summary>
	public List<kissHiddenBy> HiddenBy=new List<kissHiddenBy>();
	public List<kissClippedBy> ClippedBy=new List<kissClippedBy>();
	public kissObjectType Parent_CompType=kissObjectType.Unknown;

	/// <summary>
	/// Decides whether the Blend or the Clip material getter is used in TextMesh_Create and
	/// Reset_Duplicate.
	/// </summary>
	[SerializeField] kissText.AlphaBlendType _blendType=kissText.AlphaBlendType.AlphaBlend;

	[SerializeField] bool _BlendType_IsStyled=true;





	public bool HideMeshObject=true;




	// fonting

	[SerializeField] public kissTextMesh CharsMesh;


	public bool CanStealFocus=true;
	public bool WhenMouseDrag_ShowPressedCursor=false;
	public bool RaycastThroughAfterHandlingEvents=false;

	public delegate void del_OnTextResized();
	/// <summary>
	/// Raised from CheckIfSizeChanged after the mesh has been refreshed and before lastSize is
	/// updated.
	/// </summary>
	public del_OnTextResized OnTextResized;

	public delegate void del_OnTextFontTypeChanged();
	public del_OnTextFontTypeChanged OnTextFontTypeChanged;


	/// <summary>
	/// Receives the text, the previous state and the new state, and is raised only when the state
	/// really changes.
	/// </summary>
	public delegate void del_OnStateChanged(kissText txt,galneZo.kissState Old,galneZo.kissState New);
	public del_OnStateChanged OnStateChanged;

	[SerializeField] galneZo.kissState _CurrentState=kissState.Normal;
	/// <summary>
	/// The setter ORs into Changed so that a pending change is not lost when the same value is
	/// assigned again. The field is updated before the events fire, so handlers read the new state.
	/// OnStateChanged runs before OnPropertyChanged. Assigning Normal while already Normal raises
	/// nothing and leaves Changed as it was.
	/// </summary>
	public galneZo.kissState CurrentState
	{ 
		get
		{
			return this._CurrentState;
		}
		set
		{
			bool wasChanged=(!(this._CurrentState==value));
			this.Changed=(this.Changed || wasChanged);
			kissState Old=this._CurrentState;
			this._CurrentState=value;
			if(wasChanged)
			{
				if(this.OnStateChanged!=null)this.OnStateChanged(this,Old,this._CurrentState);
				if(this.OnPropertyChanged!=null)this.OnPropertyChanged(this,"CurrentState");

			}
		}
	}


	// style

	[SerializeField] kissStyleText _styleLast=null;
	[SerializeField] kissStyleText _style=null;

	/// <summary>
	/// A real change rebuilds the material through CharsMesh.Update_Material when a mesh exists,
	/// then raises OnPropertyChanged with "BlendType".
	/// </summary>
	public kissText.AlphaBlendType BlendType
	{ 
		get
		{
			return this._blendType;
		}
		set
		{
			bool wasChanged=(!(this._blendType==value));
			this.Changed=(this.Changed || wasChanged);
			this._blendType=value;
			if(wasChanged)
			{
				if(this.CharsMesh!=null)
				{
					this.CharsMesh.Update_Material();
				}
				
				if(this.OnPropertyChanged!=null)this.OnPropertyChanged(this,"BlendType");
			}
		}
	}
	/// <summary>
	/// This and the other *_IsStyled flags are plain stored booleans. This class never reads them.
	/// </summary>
	public bool BlendType_IsStyled
	{ 
		get
		{
			return (this._BlendType_IsStyled);
		}
		set
		{
			this._BlendType_IsStyled=value;
		}
	}



	/// <summary>
	/// The getter fills an empty AssetPath or Path lazily. The setter refreshes the paths and
	/// copies style values into this text through kissStyle.TransferStyleDataToTextData only when a
	/// non-null style differs from _styleLast. Assigning the same style again does nothing. Because
	/// _styleLast also records null, the sequence A, null, A applies A a second time.
	/// </summary>
	public kissStyleText Style
	{
		get
		{
			if(this._style!=null)
			{
				if(this._style.AssetPath=="")this._style.AssetPath=this._style.GetAssetPath();
				if(this._style.Path=="")this._style.Path=this._style.GetResourcePath();
			}

			return this._style;
		}
		set
		{
			this._style=value;

			if(this._style!=null)
			{
				if(this._styleLast!=this._style)
				{
					this._style.AssetPath=this._style.GetAssetPath();
					this._style.Path=this._style.GetResourcePath();

					kissStyle.TransferStyleDataToTextData(this,this._style);
				}
			}

			this._styleLast=this._style;
		}
	}


	#endregion


	#region Vars



	[SerializeField] kissText.kissFontType _FontTypeLast=kissFontType.UnityFont;
	[SerializeField] kissText.kissFontType _FontType=kissFontType.UnityFont;
	[SerializeField] bool _FontType_IsStyled=true;
	[SerializeField] UnityEngine.Font _unityFontLast=null;
	[SerializeField] UnityEngine.Font _unityFont=null;
	[SerializeField] BFont _bitmapFontLast=null;
	[SerializeField] BFont _bitmapFont=null;


	/// <summary>
	/// The change test is against _FontTypeLast rather than the old field. The child mesh is looked
	/// up if it is not yet known. _MainTex_Invert goes into the renderer's MaterialPropertyBlock,
	/// so the shared material is not edited per text. _FontTypeLast is updated last, after
	/// OnTextFontTypeChanged has run.
	/// </summary>
	public kissText.kissFontType FontType
	{ 
		get
		{
			return _FontType;
		}
		set
		{
			_FontType=value;
			if(_FontType!=_FontTypeLast)
			{
				bool isUnityFont=(_FontType==kissText.kissFontType.UnityFont);

				if(this.CharsMesh==null) {this.CharsMesh=this.gameObject.GetComponentInChildren<kissTextMesh>();}

				if(CharsMesh!=null)
				{
					CharsMesh.Update_Material();

					if(CharsMesh.props_block==null)
					{
						CharsMesh.props_block=new MaterialPropertyBlock();
					}

					CharsMesh.props_block.SetFloat("_MainTex_Invert",(isUnityFont?1:0));
                	CharsMesh.mesh_rend.SetPropertyBlock(CharsMesh.props_block);
				}

				if(OnTextFontTypeChanged!=null)OnTextFontTypeChanged();

				_FontTypeLast=_FontType;
			}
		}
	}
	public bool FontType_IsStyled
	{ 
		get
		{
			return (this._FontType_IsStyled);
		}
		set
		{
			this._FontType_IsStyled=value;
		}
	}
	/// <summary>
	/// CharsMesh.UnityFontChanged runs only for a non-null font that differs from the last one
	/// while a mesh exists. Assigning null still updates _unityFontLast, so assigning the old font
	/// again afterwards notifies the mesh again.
	/// </summary>
	public UnityEngine.Font UnityFont
	{ 
		get
		{
			return this._unityFont;
		}
		set
		{
			this._unityFont=value;
			if(this._unityFont!=null && this._unityFont!=this._unityFontLast && this.CharsMesh!=null)
			{
				CharsMesh.UnityFontChanged();
			}
			this._unityFontLast=this._unityFont;
		}
	}
	/// <summary>
	/// Same rule as UnityFont, but it notifies CharsMesh.BitmapFontChanged.
	/// </summary>
	public BFont BitmapFont
	{ 
		get
		{
			return this._bitmapFont;
		}
		set
		{
			this._bitmapFont=value;
			if(this._bitmapFont!=null && this._bitmapFont!=this._bitmapFontLast && this.CharsMesh!=null)
			{
				CharsMesh.BitmapFontChanged();
			}
			this._bitmapFontLast=this._bitmapFont;
		}
	}



	[SerializeField] bool _isVisible=true;
	/// <summary>
	/// A change enables or disables the mesh renderer right away through SetVisibility.
	/// HiddenBy_ApplyVisibility can still hide a text that is visible here.
	/// </summary>
	public bool IsVisible
	{ 
		get
		{
			return this._isVisible;
		}
		set
		{
			bool wasChanged=(!(this._isVisible==value));
			this.Changed=(this.Changed || wasChanged);
			this._isVisible=value;
			if(wasChanged)
			{
				kissText.SetVisibility(this,this.IsVisible);

				if(this.OnPropertyChanged!=null)this.OnPropertyChanged(this,"IsVisible");

			}
		}
	}
	[SerializeField] bool _isVisible_IsStyled=true;
	public bool IsVisible_IsStyled
	{ 
		get
		{
			return (this._isVisible_IsStyled);
		}
		set
		{
			this._isVisible_IsStyled=value;
		}
	}




	[SerializeField] int _lineSpacing=0;
	/// <summary>
	/// Like CharSpacing, TextWrapping and the other plain properties below, setting this neither
	/// marks Changed nor raises an event, so nothing here redraws on the change.
	/// </summary>
	public int LineSpacing
	{ 
		get
		{
			return (this._lineSpacing);
		}
		set
		{
			this._lineSpacing=value;
		}
	}
	[SerializeField] bool _lineSpacing_IsStyled=true;
	public bool LineSpacing_IsStyled
	{ 
		get
		{
			return (this._lineSpacing_IsStyled);
		}
		set
		{
			this._lineSpacing_IsStyled=value;
		}
	}





	[SerializeField] int _charSpacing=0;
	public int CharSpacing
	{ 
		get
		{
			return (this._charSpacing);
		}
		set
		{
			this._charSpacing=value;
		}
	}
	[SerializeField] bool _charSpacing_IsStyled=true;
	public bool CharSpacing_IsStyled
	{ 
		get
		{
			return (this._charSpacing_IsStyled);
		}
		set
		{
			this._charSpacing_IsStyled=value;
		}
	}



	[SerializeField] kissText.WrapType _textWrapping=kissText.WrapType.None;
	public kissText.WrapType TextWrapping
	{ 
		get
		{
			return (this._textWrapping);
		}
		set
		{
			this._textWrapping=value;
		}
	}
	[SerializeField] bool _textWrapping_IsStyled=true;
	public bool TextWrapping_IsStyled
	{ 
		get
		{
			return (this._textWrapping_IsStyled);
		}
		set
		{
			this._textWrapping_IsStyled=value;
		}
	}



	[SerializeField] bool _hasRGBFx=false;
	public bool HasRGBFx
	{ 
		get
		{
			return (this._hasRGBFx);
		}
		set
		{
			this._hasRGBFx=value;
		}
	}
	[SerializeField] bool _hasRGBFx_IsStyled=true;
	public bool HasRGBFx_IsStyled
	{ 
		get
		{
			return (this._hasRGBFx_IsStyled);
		}
		set
		{
			this._hasRGBFx_IsStyled=value;
		}
	}
	public bool AllRGBFx_IsStyled 
	{ 
		get
		{
			return (this._allRGBFx_IsStyled);
		}
		set
		{
			this._allRGBFx_IsStyled=value;
		}
	}
	[SerializeField] bool _allRGBFx_IsStyled=true;



	[SerializeField] bool _hasToggleOnStates=true;
	public bool HasToggleOnStates
	{ 
		get
		{
			return (this._hasToggleOnStates);
		}
		set
		{
			this._hasToggleOnStates=value;
		}
	}
	[SerializeField] bool _hasToggleOnStates_IsStyled=true;
	public bool HasToggleOnStates_IsStyled
	{ 
		get
		{
			return (this._hasToggleOnStates_IsStyled);
		}
		set
		{
			this._hasToggleOnStates_IsStyled=value;
		}
	}
	[SerializeField] bool _statesEnabled_IsStyled=true;
	internal bool StatesEnabled_IsStyled
	{ 
		get
		{
			return (this._statesEnabled_IsStyled);
		}
		set
		{
			this._statesEnabled_IsStyled=value;
		}
	}


	[SerializeField] bool _isDisabled=false;
	public bool IsDisabled
	{
		get
		{
			return (this._isDisabled);
		}
		set
		{
			this._isDisabled=value;
		}
	}
	[SerializeField] bool _isDisabled_IsStyled=true;
	public bool IsDisabled_IsStyled
	{ 
		get
		{
			return (this._isDisabled_IsStyled);
		}
		set
		{
			this._isDisabled_IsStyled=value;
		}
	}




	/// <summary>
	/// ChangeTextStateFx indexes this list with (int)CurrentState. Reset_Normal fills entries 0 to
	/// 9, so after a normal reset a state value must fall in that range.
	/// </summary>
	[HideInInspector] public List<kissTextData> StateData=new List<kissTextData>();



	[SerializeField] kissText.QuadStructure _planeType=kissText.QuadStructure.MultiQuad;
	public kissText.QuadStructure PlaneType
	{ 
		get
		{
			return _planeType;
		}
		set
		{
			_planeType=value;
		}
	}






	#endregion




	#region MonoBehaviour Events




	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, and Awake calls it
	/// through Reset_Self for duplicates. The steps run in this order: register, reparent, build as
	/// new or duplicate, set the font invert flag, apply state colours, stamp the ID and version,
	/// and announce the object.
	/// </summary>
	void Reset()
	{
		kissText txt=this;

		txt._objectType=galneZo.kissObjectType.Text;


		if(Application.isEditor)
			if(CheckPrefabType.IndexOf(this)==-1)
				CheckPrefabType.Add(this);


		txt.PlaneType=kissText.QuadStructure.MultiQuad;

		// force the sub-textObject onto the parent
		Transform parent=(txt.Tran.parent==null?kissUtility.activeTransform:txt.Tran.parent);
		txt.Tran.parent=parent;

		// A new text gets style defaults and a new mesh. A duplicate keeps its copied settings but
		// gets its own mesh and material.
		if(!txt.isDuplicate)
			Reset_Normal(txt);
		else
			Reset_Duplicate(txt);


		// CharsMesh must exist here. Reset_Normal creates it when it is missing, and
		// Reset_Duplicate dereferences it. Both branches write the same invert value; only the
		// first call has to create the block.
		if(CharsMesh.props_block==null)
		{
			CharsMesh.props_block=new MaterialPropertyBlock();
			bool isUnityFont=(FontType==kissText.kissFontType.UnityFont);
			CharsMesh.props_block.SetFloat("_MainTex_Invert",(isUnityFont?1:0));
		}
		else
		{
			bool isUnityFont=(FontType==kissText.kissFontType.UnityFont);
			CharsMesh.props_block.SetFloat("_MainTex_Invert",(isUnityFont?1:0));
		}
		CharsMesh.mesh_rend.SetPropertyBlock(CharsMesh.props_block);

		// This runs after the material is in place, because ChangeTextStateFx does nothing without
		// one, and it writes the current state's colours into the mesh.
		ChangeTextStateFx(txt);

		// Consumed once by Start, which then recalculates depth or the parent's children.
		txt.OnStart_RecalcChildren=true;

		txt.wasInitialized=true;
		txt.InstanceID=GetInstanceID();
		txt.Version=kissUtility.GetVersion().ToString();
		// Keeps a record that this object began as a copy, then clears isDuplicate so a later
		// Reset takes the normal path.
		txt.hct_wasDuplicated=txt.isDuplicate;
		txt.isDuplicate=false;


		if(kissObject.OnObjectCreated!=null)
			kissObject.OnObjectCreated(this);
	}


	/// <summary>
	/// Detects copies: a non-zero ID from kissUtility.kissTexts_FindInstanceID marks this object as
	/// a duplicate. It is then given a fresh clipping registration and rebuilt through Reset_Self
	/// with its own mesh, and on every load the renderer's invert flag is synced with the font
	/// type.
	/// </summary>
	void Awake()
	{


		if(this._txt==null)_txt=this;

		_txt._objectType=kissObjectType.Text;

		// ParentLast is set only when it is empty, so the first known parent is kept.
		if(_txt.ParentLast==null) {_txt.ParentLast=_txt.Tran.parent;}


		int InstanceFound=0;


		// The serialized reference can be empty, so the child kissTextMesh is looked up among the
		// children.
		if(CharsMesh==null) {this.CharsMesh=this.gameObject.GetComponentInChildren<kissTextMesh>();}

		if(Application.isEditor) 
		{
			CheckPrefabType.Add(this);
			Editor_CheckWireframe.Insert(0,this);
		}

		int instance_id=kissUtility.kissTexts_FindInstanceID(_txt);
		if((instance_id!=0) || (InstanceFound==1))
		{
			_txt.isDuplicate=true;

			// Removing and then re-adding the clipping registration through kissUtility gives the
			// copy its own entries.
			kissUtility.RemoveClipping(_txt);
			kissUtility.AddClipping(_txt);

			_txt.Reset_Self();

			// Looked up again after Reset_Self in case the reset left the reference empty.
			if(CharsMesh==null) {this.CharsMesh=this.gameObject.GetComponentInChildren<kissTextMesh>();}

		}


		// Repeats the _MainTex_Invert setup so the renderer's property block matches the current
		// font type.
		if(CharsMesh!=null)
		{
			if(CharsMesh.props_block==null)
			{
				CharsMesh.props_block=new MaterialPropertyBlock();
				bool isUnityFont=(FontType==kissText.kissFontType.UnityFont);
				CharsMesh.props_block.SetFloat("_MainTex_Invert",(isUnityFont?1:0));
			}
			else
			{
				bool isUnityFont=(FontType==kissText.kissFontType.UnityFont);
				CharsMesh.props_block.SetFloat("_MainTex_Invert",(isUnityFont?1:0));
			}
			CharsMesh.mesh_rend.SetPropertyBlock(CharsMesh.props_block);
		}

		// An InstanceID of 0 means no earlier stamp, so Unity's instance ID is recorded.
		if(this.InstanceID==0)
		{
			this.InstanceID=GetInstanceID();
		}


	}


	/// <summary>
	/// Converts an AspectRatio mode to TextSize and forces a refresh. Then, once after Reset, it
	/// either re-sorts the depth of every kissCamera or recalculates children from the grandparent
	/// node, the parent node or this node.
	/// </summary>
	void Start()
	{


		if(_txt==null)_txt=this;

		if(_txt.ObjectType!=kissObjectType.Text)_txt.ObjectType=kissObjectType.Text;




		int ReSetEvent=0;
		// Texts cannot keep AspectRatio. Either axis set to it becomes TextSize, and ForceRefresh
		// makes Refresh redraw even when the size comes out the same.
		if((this._txt.ResizeWidthTo==kissObject.ResizeTo.AspectRatio)) 
		{
			this._txt.ResizeWidthTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
			ReSetEvent=1;
		}
		if((this._txt.ResizeHeightTo==kissObject.ResizeTo.AspectRatio)) 
		{
			this._txt.ResizeHeightTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
			ReSetEvent=1;
		}
		if(ReSetEvent>0)
		{
			this._txt.ForceRefresh=true;
			this._txt.Refresh();
		}



		if(this._txt.OnStart_RecalcChildren)
		{
			this._txt.OnStart_RecalcChildren=false;

			if(kissPrefs.AutoDepthSorting)
			{
				// Resources.FindObjectsOfTypeAll also returns inactive objects, so cameras that
				// are switched off are re-sorted as well.
				kissCamera[] foundObjects=(kissCamera[])Resources.FindObjectsOfTypeAll(typeof(kissCamera));
				for(int i=0; i<foundObjects.Length; i++)
				{
					kissCamera cam=foundObjects[i];
					cam.Refresh_Depth();
				}
			}
			else
			{
				if(this._txt.Node.Parent!=null)
				{
					// Whether the transform has a grandparent decides between recalculating from
					// Node.Parent.Parent and from Node.Parent.
					if(this._txt.Tran.parent.parent!=null)
						kissUtility.ReCalculate_Children(_txt.Node.Parent.Parent);
					else
						kissUtility.ReCalculate_Children(_txt.Node.Parent);
				}
				else
				{
					kissUtility.ReCalculate_Children(_txt.Node);
				}
			}

		}




	}


	/// <summary>
	/// Before the object goes away, the parent node is flagged to rediscover its children and is
	/// queued in kissRaycast.refresh_list, so the parent drops this text from its layout and
	/// raycast data.
	/// </summary>
	void OnDestroy()
	{
		if(kissObject.OnObjectDestroyed!=null) kissObject.OnObjectDestroyed(this);

		if(Node.Parent!=null)
		{
			Node.Parent.Queue_ReDiscoverChildren=true;
			kissRaycast.refresh_list.Enqueue(Node.Parent.obj);
		}


	}





	#endregion




	#region Public Methods





		/// <summary>
		/// Unless the call comes from drag and drop, a parent that is Unknown or another Text
		/// aborts with a warning and leaves go untouched. When go is null, a new named GameObject
		/// is created under parent_tran and returned through the ref. The component is added only
		/// if it is missing, then registered with kissUtility.AddResizedByContent.
		/// </summary>
		public static void Create_kissText(bool isDragDrop,Transform parent_tran,string sObjectName,ref GameObject go)
		{
			kissObjectType parent_type=kissObjectType.Unknown;
			Component Parent_Comp=null;
			kissUtility.GetObjectType(parent_tran,ref parent_type,ref Parent_Comp);
		
			if(!isDragDrop)
				if(parent_type == kissObjectType.Unknown || parent_type==kissObjectType.Text)
				{
					Debug.LogWarning("Aborting: kissText needs a parent of type kissCamera/kissGroup/kissLayout/kissImage");
					return;
				}
			

			if(go==null)
			{
				go=new GameObject(sObjectName);
				go.transform.parent=parent_tran;
			}

			kissText txt=go.GetComponent<kissText>();
			if(txt==null)txt=go.AddComponent<kissText>();
			kissUtility.AddResizedByContent(txt);

		}



		/// <summary>
		/// Clears the duplicate mark so a reload is not treated as a copy.
		/// </summary>
		public  void OnReloaded()
		{
			this.isDuplicate=false;
		}


		/// <summary>
		/// A public route into the private Reset; Awake uses it to rebuild duplicates.
		/// </summary>
		public void Reset_Self()
		{
			Reset();
		}




		/// <summary>
		/// Uses the "Default/Text" style when kissStyleText.GetStyle finds it, and otherwise
		/// hard-coded defaults. FontType is set before BitmapFont so the font-type handling runs
		/// first. After the transform is set up, sizes and alignment come from the same source, a
		/// bitmap font is forced if none is set, the mesh is created when missing, StateData is
		/// rebuilt and the size is recalculated.
		/// </summary>
		void Reset_Normal(kissText txt)
		{


			kissStyleText sd=kissStyleText.GetStyle("Default/Text");
				if(sd!=null)
				{

					txt.LineSpacing=sd.LineSpacing;
					txt.CharSpacing=sd.CharSpacing;

					txt.IsVertical=sd.isVertical;
					txt.HasRGBFx=sd.HasRGBFx;

					txt.RotateBy180=sd.RotateBy180;

					txt.TextWrapping=sd.TextWrapping;

					txt.FontType=sd.FontType;
					txt.BitmapFont=sd.BitmapFont;

				}
				else
				{
					txt.LineSpacing=0;
					txt.CharSpacing=0;

					txt.IsVertical=false;
					txt.HasRGBFx=false;

					txt.RotateBy180=false;

					txt.TextWrapping=kissText.WrapType.None;

					txt.FontType=kissText.kissFontType.BitmapFont;
					txt.BitmapFont=Resources.Load("Fonts/bf.Tahoma.13",typeof(BFont)) as BFont;

					txt.ResizeWidthTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
					txt.ResizeHeightTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
					txt.WidthMin=0;
					txt.WidthMax=1920;
					txt.HeightMin=0;
					txt.HeightMax=1080;
					txt.Text="New Text";

				}



			txt.transform.hideFlags=HideFlags.HideInInspector;

			txt.ParentLast=txt.transform.parent;


			// Takes the parent's layer, or layer 10 when there is no parent.
			txt.gameObject.layer=(txt.Tran.parent==null?10:txt.Tran.parent.gameObject.layer);

			// Starts one DepthStepAmount toward negative local z from the parent, with scale 1.
			txt.Pos=new Vector3(0,0,-((float)kissPrefs.DepthStepAmount.Value));
			txt.transform.localPosition=new Vector3(txt.Pos.x,txt.Pos.y,txt.Pos.z);
			txt.transform.localScale=new Vector3(1,1,1);




			if(sd!=null)
			{
				txt.ResizeWidthTo=sd.ResizeWidthTo;
				txt.ResizeHeightTo=sd.ResizeHeightTo;
				txt.WidthMin=sd.WidthMin;
				txt.WidthMax=sd.WidthMax;
				txt.HeightMin=sd.HeightMin;
				txt.HeightMax=sd.HeightMax;
				txt.Text=sd.Text;

				txt.PosAlignHori=sd.AlignHoriTo;
				txt.PosAlignVerti=sd.AlignVertTo;
				txt.PosOffset=new Vector3(sd.PosOffsetX,sd.PosOffsetY,0);
			}
			else

			{
				txt.Pos=new Vector3(0,0,-((float)kissPrefs.DepthStepAmount.Value));
				txt.ResizeWidthTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
				txt.ResizeHeightTo=(kissObject.ResizeTo)kissText.TextResizeTo.TextSize;
				txt.WidthMin=0;
				txt.WidthMax=1920;
				txt.HeightMin=0;
				txt.HeightMax=1080;
				txt.Text="New Text";
			}






			// new font

			if(txt.BitmapFont==null) {txt.FontType=kissText.kissFontType.BitmapFont; txt.BitmapFont=Resources.Load("Fonts/bf.Tahoma.13",typeof(BFont)) as BFont;} 



			// mesh

			if(CharsMesh==null) TextMesh_Create(txt);


			// Ten state slots, 0 to 9, are built. With a style, each slot copies isEnabled and the
			// fill from, to and angle of sd.states[i], so the style must provide at least ten
			// states.
			txt.StateData.Clear();
			for(int i=0; i<=9; i++)
			{
				kissTextData state=new kissTextData();
				txt.StateData.Add(state);

				if(sd!=null)
				{
					txt.StateData[i].isStateEnabled=sd.states[ i ].isEnabled;
					state.FillFrom=sd.states[ i ].FillFrom;
					state.FillTo=sd.states[ i ].FillTo;
					state.FillRotate=sd.states[ i ].FillAngle;
				}
			}
			// Slot 0 is always enabled, whatever the style says.
			txt.StateData[0].isStateEnabled=true;

			txt.ReCalculate_Size();

		}






		/// <summary>
		/// The copy gets a new Mesh instead of sharing the original's. The material is rebuilt from
		/// the font page or the font texture, and it is assigned only when the getter returns one.
		/// When width mode is TextSize, the text is measured and lastSize.x is set one below the
		/// measured width to force the next size check to redraw.
		/// </summary>
		void Reset_Duplicate(kissText txt)
		{

			txt.CharsMesh.mesh_filt.sharedMesh=new Mesh();

			Material mat=txt.CharsMesh.mesh_rend.sharedMaterial;
			if(txt.FontType==kissText.kissFontType.BitmapFont)
			{
				if(txt.BitmapFont!=null)
					if(txt.BlendType==kissText.AlphaBlendType.AlphaBlend) 
					{
						mat=kissUtility.TextBlend_GetBitmapFontMaterial(txt.BitmapFont.Pages[0], mat);
					}
					else
					{
						mat=kissUtility.TextClip_GetBitmapFontMaterial(txt.BitmapFont.Pages[0], mat);
					}
			}
			else
			{
				if(txt.UnityFont!=null)
					if(txt.BlendType==kissText.AlphaBlendType.AlphaBlend) 
					{
						mat=kissUtility.TextBlend_GetUnityFontMaterial((txt.UnityFont.material.mainTexture as Texture2D), mat);
					}
					else
					{
						mat=kissUtility.TextClip_GetUnityFontMaterial((txt.UnityFont.material.mainTexture as Texture2D), mat);
					}
			}
			if(mat!=null) txt.CharsMesh.mesh_rend.sharedMaterial=mat;



			if(txt.HideMeshObject)
				if(this.CharsMesh!=null) this.CharsMesh.transform.hideFlags=HideFlags.HideInHierarchy;

			txt.transform.hideFlags=HideFlags.HideInInspector;
			txt.gameObject.layer=(txt.gameObject.transform.parent==null?10:txt.gameObject.transform.parent.gameObject.layer);
			txt.ParentLast=txt.transform.parent;




			if(txt.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
			{
				int WidthX=0; int HeightY=0;
				Text_GetSize(ref WidthX,ref HeightY);
				txt.Width=WidthX; 
				txt.Height=HeightY;
				// For example, a measured width of 120 stores 119, so a later
				// CheckIfSizeChanged(120, h) sees a difference and refreshes.
				txt.lastSize.x=WidthX-1;
			}

			
			// Redraws right away unless willReDrawOnSizeChange is off.
			Text_OnSizeChanged();


	}








	/// <summary>
	/// Thin public entry points over the private and static workers below.
	/// </summary>
	public void ReCalculate_Size()
	{
		Self_ReSize();
	}
	public static void ReCalculate_ClampingExpandedSize(kissText txt)
	{
		Self_ReSize_ClampingExpanded(txt);
	}
	public void ReCalculate_ExpandedSize()
	{
		Self_ReSize_Expanded();
	}
	/// <summary>
	/// The order matters: CheckForUpdates refreshes each clipper's rectangle, ReCalcBounds reduces
	/// those rectangles to ClipSide, and ApplyClipping reads ClipSide.
	/// </summary>
	public static void ReCalculate_Clipping(kissText txt)
	{
		ClippedBy_CheckForUpdates(txt);
		ClippedBy_ReCalcBounds(txt);
		ClippedBy_ApplyClipping(txt);
	}
	public static void ReCalculate_Visibility(kissText txt)
	{
		HiddenBy_ApplyVisibility(txt);
	}
	public static void ReCalculate_Position(kissText txt)
	{
		Self_RePosition(txt);
	}






	/// <summary>
	/// The inherited dontReSize flag suppresses resizing entirely.
	/// </summary>
	void Self_ReSize()
	{

		if(this.dontReSize) return;

		Update_Size();
	}

	/// <summary>
	/// The clamping pre-pass runs only for texts inside a Layout. It returns early for null, for a
	/// root text, and for Camera or Group parents. It expects Node.Parent to be set whenever the
	/// transform has a parent.
	/// </summary>
	static void Self_ReSize_ClampingExpanded(kissText txt)
	{
		if(txt==null) return;
		if(txt.Tran.parent==null) return;
		if(txt.Node.Parent.type == kissObjectType.Camera ) return;	// by definition, camera's are always anchored and never fill or clamp to other objects.
		if(txt.Node.Parent.type == kissObjectType.Group) return;		// by definition, group's are always anchored and never fill or clamp to other objects.


		if(txt.Node.Parent.type == kissObjectType.Layout) 
		{
			//	It's in are Flowing Layout.

			kissText.SetSize_ClampingExpandToFill((txt.Node.Parent.comp as kissLayout),txt);
		}

	}


	/// <summary>
	/// The expand pass runs for Layout and Image parents. Camera and Group parents are skipped, as
	/// are texts at the root.
	/// </summary>
	void Self_ReSize_Expanded()
	{
		if(Tran.parent==null) return;
		if(Node.Parent.type == kissObjectType.Camera ) return;	// by definition, camera's are always anchored and never fill or clamp to other objects.
		if(Node.Parent.type == kissObjectType.Group) return;		// by definition, group's are always anchored and never fill or clamp to other objects.


		if(Node.Parent.type == kissObjectType.Layout) 
		{
			//	It's in are Flowing Layout.

			SetSize_ExpandToFill(Node.Parent.comp as kissLayout);
		}
		else
		{
			if(Node.Parent.type == kissObjectType.Image) 
			{
				//	It's in are Image.

				SetSize_ExpandToFill(Node.Parent.comp as kissImage);
			}

		}
	}



	public static void Self_RePosition(kissText txt)
	{
		if(txt==null) {return;}
		txt.Update_Position();
	}









	#endregion




	#region Border Collies








	/// <summary>
	/// Sizes against a camera parent. Modes that match no branch keep 120 by 60. ExpandToFill takes
	/// the camera's full size without padding or margins. TextSize measures once and shares the
	/// result with the height through the -1 sentinels. Percentage scales the camera size minus
	/// padding and margins by WidthPercent/100.
	/// </summary>
	public void SetSize(kissCamera parent_cam)
	{
		int nWidthX=-1; int nHeightY=-1;
		int Width=120;
		int Height=60;

		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Width=parent_cam.Width;
		}
		else
		{
			if(this.ResizeWidthTo ==kissObject.ResizeTo.CustomSize)
			{
				Width=this.Width;
			}
			else
			{
				if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					Text_GetSize(ref nWidthX,ref nHeightY);
					Width=nWidthX;
				}
				else
				{
					if(this.ResizeWidthTo ==kissObject.ResizeTo.Percentage)
					{
						// For example, an 800-wide camera with padding 10 on each side and margin
						// 5 on each side leaves 770 before the percentage is applied.
						int parent_width=parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - this.Margin.left - this.Margin.right;
						Width=(int)((parent_width)*(this.WidthPercent/100));
					}
				}
			}
		}
		Text_WidthClamp(ref Width);






		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Height=parent_cam.Height;
		}
		else
		{
			if(this.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
			{
				Height=this.Height;
			}
			else
			{
				if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					// The -1 pair means nothing was measured yet, so height measures only if width
					// did not. With no CharsMesh, Text_GetSize leaves -1, and the clamp then
					// raises it to at least 0.
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Height=nHeightY;
				}
				else
				{
					if(this.ResizeHeightTo==kissObject.ResizeTo.Percentage)
					{
						int parent_height=parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - this.Margin.bottom - this.Margin.top;
						Height=(int)((parent_height)*(HeightPercent/100));
					}
				}
			}
		}
		Text_HeightClamp(ref Height);


		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);
	}




	/// <summary>
	/// A negative WidthMin counts as 0, and a WidthMax of 0 or below counts as a cap of 100000.
	/// Whenever W is clamped, the Width property is also set to the clamped value. For example,
	/// WidthMin 50 with W 30 gives W 50 and Width 50; WidthMax 0 with W 2000 leaves 2000.
	/// </summary>
	public void Text_WidthClamp(ref int W)
	{
		int nWidthMin=(this.WidthMin<0?0:this.WidthMin);
		if(W < nWidthMin) {Width=nWidthMin; W=nWidthMin;}
		int nWidthMax=((this.WidthMax<=0)?100000:this.WidthMax);
		if(W > nWidthMax) {Width=nWidthMax; W=nWidthMax;}

	}
	/// <summary>
	/// Same rule as Text_WidthClamp, applied to the height limits and the Height property.
	/// </summary>
	public void Text_HeightClamp(ref int H)
	{
		int nHeightMin=(this.HeightMin<0?0:this.HeightMin);
		if(H < nHeightMin) {Height=nHeightMin; H=nHeightMin;}
		int nHeightMax=((this.HeightMax<=0)?100000:this.HeightMax);
		if(H > nHeightMax) {Height=nHeightMax; H=nHeightMax;}
	}





	/// <summary>
	/// Sizes against a group parent. Unlike the camera overload, ExpandToFill subtracts the group's
	/// padding and this text's margins, and modes that match no branch start at 0.
	/// </summary>
	public void SetSize(kissGroup parent_grp)
	{
		int nWidthX=-1; int nHeightY=-1;
		int Width=0;
		int Height=0;

		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Width=parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - this.Margin.left - this.Margin.right;
		}
		else
		{
			if(this.ResizeWidthTo ==kissObject.ResizeTo.CustomSize)
			{
				Width=this.Width;

			}
			else
			{
				if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Width=nWidthX;
				}
				else
				{
					if(this.ResizeWidthTo ==kissObject.ResizeTo.Percentage)
					{
						int parent_width=parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - this.Margin.left - this.Margin.right;
						Width=(int)((parent_width)*(this.WidthPercent/100));
					}
				}
			}
		}
		Text_WidthClamp(ref Width);






		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Height=parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - this.Margin.bottom - this.Margin.top;
		}
		else
		{
			if(this.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
			{
				Height=this.Height;
			}
			else
			{
				if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Height=nHeightY;
				}
				else
				{
					if(this.ResizeHeightTo==kissObject.ResizeTo.Percentage)
					{
						int parent_height=parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - this.Margin.bottom - this.Margin.top;
						Height=(int)((parent_height)*(HeightPercent/100));
					}
				}
			}
		}
		Text_HeightClamp(ref Height);

		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);
	}









	/// <summary>
	/// Only Rows/FlowingRows and Columns/FlowingColumns are handled. Any other LayoutChildren value
	/// leaves the size unchanged.
	/// </summary>
	public void SetSize(kissLayout parent_lo)
	{
	   if(parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
			{
				SetSize_Rows(parent_lo);
			}
			else
			{
				if(parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
				{
					SetSize_Columns(parent_lo);
				}
			}
	}



	/// <summary>
	/// First pass of a Rows layout. Every child with a fixed height takes its height, margins and
	/// VertiSpacing out of parent_lo.FreeHeight. An ExpandToFill child only adds to
	/// Chld_ExpToFill_Height_Count and keeps height 0, leaving the split to the expand pass. The
	/// width does not touch shared layout state.
	/// </summary>
	void SetSize_Rows(kissLayout parent_lo)
	{

		int nWidthX=-1; int nHeightY=-1;
		int Width=0;
		int Height=0;


		int parent_width=parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - this.Margin.left - this.Margin.right;
		int parent_height=parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - this.Margin.bottom - this.Margin.top;


		// Vertical alignment is forced to Bottom for texts in a rows layout, whatever was set
		// before.
		this.PosAlignVerti=galneZo.AlignVerti.Bottom;



		// The clamp marks are cleared so the clamping pass decides again on each layout run.
		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			// can height fill be calculated?
			parent_lo.Chld_ExpToFill_Height_Count=(parent_lo.Chld_ExpToFill_Height_Count+1);
			this.isClamped_Exp2Fill_Height=false;
			this.Clamped_Exp2Fill_Height=0;

		}
		else
		{
			if(this.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
			{
				// custom height..
				Height=this.Height;
				Text_HeightClamp(ref Height);

				// subtract from remaining free height space
				parent_lo.FreeHeight-=(Height+this.Margin.bottom+this.Margin.top);
				// Spacing is taken only when this is not the last child, so it falls between
				// children. For example, FreeHeight 300, height 40, margins 2 and 2, spacing 5
				// gives 251. The result is floored at 0.
				if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.FreeHeight-=parent_lo.VertiSpacing;
				parent_lo.FreeHeight=Mathf.Max(parent_lo.FreeHeight,0);

			}
			else
			{
				if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
						Text_GetSize(ref nWidthX,ref nHeightY);

						Height=nHeightY;
						Text_HeightClamp(ref Height);

						// subtract from remaining free height space
						parent_lo.FreeHeight-=(Height+this.Margin.bottom+this.Margin.top);
						if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.FreeHeight-=parent_lo.VertiSpacing;
						parent_lo.FreeHeight=Mathf.Max(parent_lo.FreeHeight,0);
				}
				else
				{
					if(this.ResizeHeightTo == kissObject.ResizeTo.Percentage)
					{
						Height=(int)((parent_height)*(HeightPercent/100));
						Text_HeightClamp(ref Height);


						// subtract from remaining free height space
						parent_lo.FreeHeight-=(Height+this.Margin.bottom+this.Margin.top);
						if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.FreeHeight-=parent_lo.VertiSpacing;
						parent_lo.FreeHeight=Mathf.Max(parent_lo.FreeHeight,0);

					}
				}
			}
		}
		Text_HeightClamp(ref Height);





		// Margins are not subtracted on this branch; the Percentage branch below does subtract
		// them.
		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Width=parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right;
		}
		else
		{
			if(this.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
			{
				Width=this.Width;
			}
			else
			{
				if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Width=nWidthX;
				}
				else
				{
					if(this.ResizeWidthTo == kissObject.ResizeTo.Percentage)
					{
						parent_width=parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - this.Margin.left - this.Margin.right;
						Width=(int)((parent_width)*(WidthPercent/100));
					}
				}
			}
		}

		// clamp the width
		Text_WidthClamp(ref Width);

		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);

	}



	/// <summary>
	/// First pass of a Columns layout, mirroring SetSize_Rows along the x axis. The width is
	/// clamped before it is taken from FreeWidth, so a capped width uses only its clamped amount.
	/// ExpandToFill children are only counted.
	/// </summary>
	void SetSize_Columns(kissLayout parent_lo)
	{

		int nWidthX=-1; int nHeightY=-1;
		int Width=0;
		int Height=0;

		int parent_width=parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - this.Margin.left - this.Margin.right;
		int parent_height=parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - this.Margin.bottom - this.Margin.top;




		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			// tally number of connected children that expand to fill width
			parent_lo.Chld_ExpToFill_Width_Count=(parent_lo.Chld_ExpToFill_Width_Count+1);
			this.isClamped_Exp2Fill_Width=false;
			this.Clamped_Exp2Fill_Width=0;
	
		}
		else
		{
			if(this.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
			{
				Width=this.Width;
			}
			else
			{
				if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Width=nWidthX;
				}
				else
				{
					if(this.ResizeWidthTo == kissObject.ResizeTo.Percentage)
					{
						Width=(int)((parent_width)*(WidthPercent/100));
					}
				}
			}
		}
		Text_WidthClamp(ref Width);


		// ExpandToFill children are left out here; the expand pass takes their share from
		// FreeWidth.
		if(this.ResizeWidthTo != (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			// subtract from remaining free width space
			parent_lo.FreeWidth-=(Width+this.Margin.left+this.Margin.right);
			if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.FreeWidth-=parent_lo.HoriSpacing;
			parent_lo.FreeWidth=Mathf.Max(parent_lo.FreeWidth,0);
		}



		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Height=parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top;
		}
		else
		{
			if(this.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
			{
				Height=this.Height;
			}
			else
			{
				if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					if(nWidthX==-1 && nHeightY==-1)
						Text_GetSize(ref nWidthX,ref nHeightY);
					Height=nHeightY;
				}
				else
				{
					if(this.ResizeHeightTo == kissObject.ResizeTo.Percentage)
					{
						Height=(int)((parent_height)*(HeightPercent/100));
					}
				}
			}
		}
		Text_HeightClamp(ref Height);


		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);

	}








	/// <summary>
	/// Sizes against an image parent. An empty or null Text is replaced by one space and a lone tab
	/// by four spaces, so the text itself changes. ExpandToFill is clamped directly against the
	/// limits. TextSize measures once and reuses the result for height when width was measured too.
	/// </summary>
	public void SetSize(kissImage parent_img)
	{

		int nWidthX=0; int nHeightY=0;
		int Width=0;
		int Height=0;

		// use a blank in place of an empty text
		if(this.Text==null || this.Text=="") this.Text=" ";
		else
		if(this.Text=="\t") this.Text="    ";

	
		if(this.ResizeWidthTo==(kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			 int Parent_Width=parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - this.Margin.left - this.Margin.right;
			 Width=Mathf.Clamp(Parent_Width,((WidthMin<0)?0:WidthMin),((WidthMax<=0)?100000:WidthMax));
		}
		else
		{
			if(this.ResizeWidthTo==kissObject.ResizeTo.CustomSize)
			{
				Width=this.Width;

			}
			else
			{
				if(this.ResizeWidthTo==(kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					// A vertical text is measured along its own axis, so the outputs are swapped:
					// the measured width becomes the height here.
					if(this.IsVertical)
					{
						Text_GetSize(ref nHeightY,ref nWidthX);
					}
					else
					{
						Text_GetSize(ref nWidthX,ref nHeightY);
					}
					Width=nWidthX;
					
				}
				else
				{
					if(this.ResizeWidthTo==kissObject.ResizeTo.Percentage)
					{
						int Parent_Width=parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - this.Margin.left - this.Margin.right;

						Width=(int)((Parent_Width)*(WidthPercent/100));
					}
				}
			}
		}

		// clamp the width
		Text_WidthClamp(ref Width);







		if(this.ResizeHeightTo==(kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			 int Parent_Height=parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - this.Margin.bottom - this.Margin.top;
			 Height=Mathf.Clamp(Parent_Height,((HeightMin<0)?0:HeightMin),((HeightMax<=0)?100000:HeightMax));
		}
		else
		{
			if(this.ResizeHeightTo==kissObject.ResizeTo.CustomSize)
			{
				Height=this.Height;
			}
			else
			{
				if(this.ResizeHeightTo==(kissObject.ResizeTo)kissText.TextResizeTo.TextSize) 
				{
					// Height measures on its own only when width did not already measure.
					// Otherwise the values from the width branch are reused.
					if(this.ResizeWidthTo != (kissObject.ResizeTo)kissText.TextResizeTo.TextSize)
					{
						if(this.IsVertical)
						{
							Text_GetSize(ref nHeightY,ref nWidthX);
						}
						else
						{
							Text_GetSize(ref nWidthX,ref nHeightY);
						}
					}
					Height=nHeightY;
				}
				else
				{
					if(this.ResizeHeightTo==kissObject.ResizeTo.Percentage)
					{
						int Parent_Height=parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - this.Margin.bottom - this.Margin.top;
						Height=(int)((Parent_Height)*(HeightPercent/100));
					}
				}
			}
		}

		// clamp the height
		Text_HeightClamp(ref Height);

		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);



	}




	/// <summary>
	/// Acts only when the size differs from lastSize, the text differs from lastText, or
	/// ForceRefresh is set. Text_OnSizeChanged reads ForceRefresh before it is cleared here, so the
	/// mesh still sees the forced flag. For example, with lastSize (100,20), a call with (100,20),
	/// the same text and ForceRefresh false does nothing.
	/// </summary>
	public void CheckIfSizeChanged(int new_W,int new_H)
	{
		if((lastSize.x != new_W) ||
		   (lastSize.y != new_H) ||
			(lastText != Text || ForceRefresh)
		) {


			this.Width=new_W; 
			this.Height=new_H;
		   	this.Text_OnSizeChanged();
		
		   	if(OnTextResized!=null) OnTextResized();

			lastSize.x=Width;
			lastSize.y=Height;
			lastText=Text;

			this.ForceRefresh=false;


		}
	}



	#endregion










	#region Filling Children


	/// <summary>
	/// Expand pass for an image parent. The height is FreeHeight divided evenly among the
	/// expand-to-fill children, minus margins. For example, FreeHeight 200 with 2 children and
	/// margins 4 and 4 gives 92. The width is the image width minus the image's Margin and this
	/// text's margins, floored at 0.
	/// </summary>
	public void SetSize_ExpandToFill(kissImage parent_img)
	{
		int Width=this.Width;
		int Height=this.Height;


		if((this.ResizeHeightTo==(kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill) && parent_img.Chld_ExpToFill_Height_Count>0)
		{
			int Parent_Height=Mathf.Clamp(parent_img.FreeHeight / parent_img.Chld_ExpToFill_Height_Count-this.Margin.bottom-this.Margin.top,0,100000);

			Height=Mathf.Clamp(Parent_Height,((HeightMin<0)?0:HeightMin),((HeightMax<=0)?100000:HeightMax));
		}
		Text_HeightClamp(ref Height);

		if((this.ResizeWidthTo==(kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill) && parent_img.Chld_ExpToFill_Width_Count>0)
		{
			int Parent_Width=Mathf.Clamp(parent_img.Width - parent_img.Margin.left - parent_img.Margin.right - this.Margin.left - this.Margin.right,0,100000);

			Width=Mathf.Clamp(Parent_Width,((WidthMin<0)?0:WidthMin),((WidthMax<=0)?100000:WidthMax));
		}
		Text_WidthClamp(ref Width);

		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);
	}






	/// <summary>
	/// Dispatches the clamping pre-pass by layout direction. Other LayoutChildren values do
	/// nothing.
	/// </summary>
	public static void SetSize_ClampingExpandToFill(kissLayout parent_lo,kissText txt)
	{
		if(parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
		{
			SetSize_ClampingExpandToFill_Rows(parent_lo,txt);
		}
		else
		{
			if(parent_lo.LayoutChildren == galneZo.LayoutType.Columns  || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
			{
				SetSize_ClampingExpandToFill_Columns(parent_lo,txt);
			}
		}
	}



	/// <summary>
	/// Dispatches the expand pass by layout direction. It reads the marks the clamping pass set.
	/// </summary>
	public void SetSize_ExpandToFill(kissLayout parent_lo)
	{
		if(parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
		{
			SetSize_ExpandToFill_Rows(parent_lo);
		}
		else
		{
			if(parent_lo.LayoutChildren == galneZo.LayoutType.Columns  || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
			{
				SetSize_ExpandToFill_Columns(parent_lo);
			}
		}


	}



	/// <summary>
	/// Walks the expand-to-fill children in order and gives each one an even share of
	/// Clamping_FreeHeight: the last one takes everything left, and the others divide by the number
	/// of expanders not yet served. A child whose clamped height exactly equals HeightMin or
	/// HeightMax, and is above 0, is marked clamped and counted in Clamping_UsedHeight. For
	/// example, 300 free among 3 children, the first capped at 60: shares of 60, then 240/2=120,
	/// then the remaining 120.
	/// </summary>
	static void SetSize_ClampingExpandToFill_Rows(kissLayout parent_lo,kissText txt)
	{
			int Height=txt.Height;


		if(txt.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill && parent_lo.Chld_ExpToFill_Height_Count>0)
		{
			parent_lo.Clamping_Chld_ExpToFill_Height_Index=(parent_lo.Clamping_Chld_ExpToFill_Height_Index+1);



			int evenDividedHeightSpace=0;
			if(parent_lo.Chld_ExpToFill_Height_Count==parent_lo.Clamping_Chld_ExpToFill_Height_Index)evenDividedHeightSpace=parent_lo.Clamping_FreeHeight - txt.Margin.bottom - txt.Margin.top;
			else
			{
				int divide_val_int_full=parent_lo.Chld_ExpToFill_Height_Count-(parent_lo.Clamping_Chld_ExpToFill_Height_Index-1);
				// Guards against dividing by zero when the index runs past the count.
				if(divide_val_int_full==0) divide_val_int_full=1;

				evenDividedHeightSpace=parent_lo.Clamping_FreeHeight /divide_val_int_full - txt.Margin.bottom - txt.Margin.top;
			}



			Height=Mathf.Clamp(evenDividedHeightSpace,((txt.HeightMin<0)?0:txt.HeightMin),((txt.HeightMax<=0)?100000:txt.HeightMax));


			parent_lo.Clamping_FreeHeight-=(Height+txt.Margin.bottom+txt.Margin.top);

			int ChildHeightSpace=Height+txt.Margin.bottom+txt.Margin.top;

			if((Height==txt.HeightMin || Height==txt.HeightMax) && Height>0) 
			{
				// clamped
				parent_lo.Clamping_Chld_ExpToFill_Height_Count=(parent_lo.Clamping_Chld_ExpToFill_Height_Count+1);

				// mark the txt field as clamped
				txt.isClamped_Exp2Fill_Height=true;
				txt.Clamped_Exp2Fill_Height=Height;
				parent_lo.Clamping_UsedHeight+=(ChildHeightSpace);
				if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.Clamping_UsedHeight+=parent_lo.VertiSpacing;
			}
			else
			{
				// mark the txt field as not clamped
				txt.isClamped_Exp2Fill_Height=false;

			}
		}


	}



	/// <summary>
	/// Expand pass for a Rows layout. An unclamped expander advances Chld_ExpToFill_Height_Index,
	/// takes spacing unless it is the last child, and then gets an even share of FreeHeight, or all
	/// of it when it is the last expander. A clamped one reuses Clamped_Exp2Fill_Height. For
	/// example, FreeHeight 205, spacing 5, two expanders with no margins: the first takes 100 and
	/// leaves 100, and the second takes that 100.
	/// </summary>
	void SetSize_ExpandToFill_Rows(kissLayout parent_lo)
	{
		int Width=this.Width;
		int Height=this.Height;


		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{

			if(!this.isClamped_Exp2Fill_Height)
			{
				parent_lo.Chld_ExpToFill_Height_Index=(parent_lo.Chld_ExpToFill_Height_Index+1);

				if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) 
					{
						parent_lo.FreeHeight-=parent_lo.VertiSpacing;
					}

				if(parent_lo.Chld_ExpToFill_Height_Count==parent_lo.Chld_ExpToFill_Height_Index) Height=parent_lo.FreeHeight - (this.Margin.bottom+this.Margin.top);
				else
				{
					int descreasing_val=(parent_lo.Chld_ExpToFill_Height_Count-(parent_lo.Chld_ExpToFill_Height_Index-1));
					if(descreasing_val==0)descreasing_val=1;
					Height=parent_lo.FreeHeight / descreasing_val -(this.Margin.bottom+this.Margin.top);
				}

				Text_HeightClamp(ref Height);

				parent_lo.FreeHeight-=(Height+(this.Margin.bottom+this.Margin.top));

			}
			else
			{
				Height=Clamped_Exp2Fill_Height;
				Text_HeightClamp(ref Height);
			}


		}


		// In a rows layout, an expanding width spans the layout's inner width minus this text's
		// margins, held between 0 and 100000.
		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Width=Mathf.Clamp(parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - this.Margin.left - this.Margin.right,0,100000);
			Text_WidthClamp(ref Width);
		}

		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);

	}


	/// <summary>
	/// Columns counterpart of SetSize_ClampingExpandToFill_Rows. It shares out Clamping_FreeWidth
	/// and marks children that stop at exactly WidthMin or WidthMax.
	/// </summary>
	static void SetSize_ClampingExpandToFill_Columns(kissLayout parent_lo,kissText txt)
	{
		int Width=txt.Width;


		if(txt.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill && parent_lo.Chld_ExpToFill_Width_Count>0)
		{
			parent_lo.Clamping_Chld_ExpToFill_Width_Index=(parent_lo.Clamping_Chld_ExpToFill_Width_Index+1);



			int evenDividedWidthSpace=0;
			if(parent_lo.Chld_ExpToFill_Width_Count==parent_lo.Clamping_Chld_ExpToFill_Width_Index)evenDividedWidthSpace=parent_lo.Clamping_FreeWidth - txt.Margin.left - txt.Margin.right;
			else
			{
				int divide_val_int_full=parent_lo.Chld_ExpToFill_Width_Count-(parent_lo.Clamping_Chld_ExpToFill_Width_Index-1);
				if(divide_val_int_full==0) divide_val_int_full=1;
				

				evenDividedWidthSpace=parent_lo.Clamping_FreeWidth /divide_val_int_full - txt.Margin.left - txt.Margin.right;
			}

			Width=Mathf.Clamp(evenDividedWidthSpace,((txt.WidthMin<0)?0:txt.WidthMin),((txt.WidthMax<=0)?100000:txt.WidthMax));


			parent_lo.Clamping_FreeWidth-=(Width+txt.Margin.left+txt.Margin.right);

			int ChildWidthSpace=Width+txt.Margin.left+txt.Margin.right;

			if((Width==txt.WidthMin || Width==txt.WidthMax) && Width>0) 
			{
				// clamped
				parent_lo.Clamping_Chld_ExpToFill_Width_Count=(parent_lo.Clamping_Chld_ExpToFill_Width_Count+1);

				// mark the txt field as clamped
				txt.isClamped_Exp2Fill_Width=true;
				txt.Clamped_Exp2Fill_Width=Width;
				parent_lo.Clamping_UsedWidth+=(ChildWidthSpace);
				if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) parent_lo.Clamping_UsedWidth+=parent_lo.HoriSpacing;
			}
			else
			{
				// mark the txt field as not clamped
				txt.isClamped_Exp2Fill_Width=false;

			}
		}


	}



	/// <summary>
	/// Columns counterpart of SetSize_ExpandToFill_Rows. It splits FreeWidth among unclamped width
	/// expanders, and an expanding height spans the layout's inner height.
	/// </summary>
	void SetSize_ExpandToFill_Columns(kissLayout parent_lo)
	{
		int Width=this.Width;
		int Height=this.Height;


		if(this.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			if(!this.isClamped_Exp2Fill_Width)
			{
				parent_lo.Chld_ExpToFill_Width_Index=(parent_lo.Chld_ExpToFill_Width_Index+1);


				if(parent_lo.Child_Index<(parent_lo.Node.Children.Count-1)) 
					{
						parent_lo.FreeWidth-=parent_lo.HoriSpacing;
					}


				if(parent_lo.Chld_ExpToFill_Width_Count==parent_lo.Chld_ExpToFill_Width_Index) Width=parent_lo.FreeWidth - (this.Margin.left+this.Margin.right);
				else
				{
					int descreasing_val=(parent_lo.Chld_ExpToFill_Width_Count-(parent_lo.Chld_ExpToFill_Width_Index-1));
					if(descreasing_val==0)descreasing_val=1;
					Width=parent_lo.FreeWidth / descreasing_val -(this.Margin.left+this.Margin.right);
				}

				Text_WidthClamp(ref Width);
				
				parent_lo.FreeWidth-=(Width+(this.Margin.left+this.Margin.right));         // reduce leftover width


			}
			else
			{
				Width=Clamped_Exp2Fill_Width;
				Text_WidthClamp(ref Width);
			}

		}


		if(this.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill)
		{
			Height=Mathf.Clamp(parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top- this.Margin.bottom - this.Margin.top,0,100000);
		}


		Text_HeightClamp(ref Height);


		this.wasResized=false;
		CheckIfSizeChanged(Width,Height);
	}















	/// <summary>
	/// Sizes a text that has no kiss parent against kissCamera.ScreenWidth/ScreenHeight. The
	/// TextSize mode matches no branch here, so that axis starts at 0 and ends at the clamped
	/// minimum. The result goes through the static kissObject.CheckIfSizeChanged rather than this
	/// class's instance method.
	/// </summary>
	public static void Text_InNothing_SetSize(kissText child_txt)
	{


		int Width=0;
		int Height=0;

		if(child_txt.ResizeHeightTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill) 
		{
			Height=kissCamera.ScreenHeight; 
		} 
		else 
		{ 
			if(child_txt.ResizeHeightTo==kissObject.ResizeTo.CustomSize) 
			{
				Height=child_txt.Height;
			} 
			else
			{
	            if(child_txt.ResizeHeightTo==kissObject.ResizeTo.Percentage) 
	            {
				   	int parent_height=kissCamera.ScreenHeight - child_txt.Margin.bottom - child_txt.Margin.top;
				   	Height=(int)((parent_height)*(child_txt.HeightPercent/100)); 
				}
			}
		}

		child_txt.Text_HeightClamp(ref Height);



		if(child_txt.ResizeWidthTo == (kissObject.ResizeTo)kissText.TextResizeTo.ExpandToFill) 
		{
			Width=kissCamera.ScreenWidth; 
		} 
		else 
		{ 
			if(child_txt.ResizeWidthTo==kissObject.ResizeTo.CustomSize) 
			{
				Width=child_txt.Width;
			} 
			else
			{
				if(child_txt.ResizeWidthTo == kissObject.ResizeTo.Percentage) 
				{
					int parent_width=kissCamera.ScreenWidth - child_txt.Margin.left - child_txt.Margin.right;
					Width=(int)((parent_width)*(child_txt.WidthPercent/100)); 
				}
			}
		}

		child_txt.Text_WidthClamp(ref Width);


		kissObject.CheckIfSizeChanged(child_txt,Width,Height);
	}





	#endregion












	#region Position Methods







	/// <summary>
	/// Places a text inside a layout using tempPos as a cursor that the parent shares across its
	/// children. Each child advances the cursor past its own size and margins. FlowingRows and
	/// FlowingColumns reach the default branch and only log.
	/// </summary>
	public static void SetPosition(kissLayout parent_lo,kissText txt,bool isForloop,int loopIndex)
	{
	
		int line_x=0;
		int line_y=0;

		switch(parent_lo.LayoutChildren)
		{
			case galneZo.LayoutType.Rows :
			{
				// Rows stack upward: the cursor moves past the bottom margin, the text is placed,
				// and then the cursor moves past its height and top margin.
				parent_lo.tempPos.y=parent_lo.tempPos.y + txt.Margin.bottom + line_y;

				if(txt.PosAlignHori==galneZo.AlignHori.Left)
				{
					parent_lo.tempPos.x=parent_lo.Padding.left;
					line_x=txt.Margin.left;
				}
				else
				{
					if(txt.PosAlignHori==galneZo.AlignHori.Center) 
					{
						// For centring, with width 100, no margins and a 300-wide layout without
						// padding, the result is -round(50-150)=100, leaving 100 on each side.
						// Right alignment gives -(100-300)=200.
						parent_lo.tempPos.x=-Mathf.Round(((txt.Width-txt.Margin.right+txt.Margin.left)/2f)-((parent_lo.Width-parent_lo.Padding.right+parent_lo.Padding.left)/2f));
					}
					else
					{
						if(txt.PosAlignHori==galneZo.AlignHori.Right) 
						{
							parent_lo.tempPos.x=-(txt.Width+txt.Margin.right-parent_lo.Width+parent_lo.Padding.right);
						}
					}
				}

				// The depth comes from the text's own Pos.z, so the cursor never changes depth.
				// Pos keeps the position without PosOffset or line_x, and the transform adds them.
				parent_lo.tempPos.z=txt.Pos.z;
				txt.Pos=parent_lo.tempPos;
				txt.transform.localPosition=parent_lo.tempPos+new Vector3(line_x+txt.PosOffset.x,txt.PosOffset.y,txt.PosOffset.z);
				parent_lo.tempPos.y=parent_lo.tempPos.y+txt.Height+txt.Margin.top;
				break;
			}
			case galneZo.LayoutType.Columns :
			{
				// Columns advance to the right: the cursor moves past the left margin, and
				// afterwards past the width and right margin.
				parent_lo.tempPos.x=parent_lo.tempPos.x + txt.Margin.left + line_x;


				if(txt.PosAlignVerti==galneZo.AlignVerti.Bottom)
				{
					parent_lo.tempPos.y=parent_lo.Padding.bottom+txt.Margin.bottom;
				}
				else
				{
					if(txt.PosAlignVerti==galneZo.AlignVerti.Middle) 
					{
						parent_lo.tempPos.y= -Mathf.Round(((txt.Height-txt.Margin.top+txt.Margin.bottom)/2f)-((parent_lo.Height-parent_lo.Padding.top+parent_lo.Padding.bottom)/2f));
					}
					else
					{
						if(txt.PosAlignVerti==galneZo.AlignVerti.Top) 
						{
							parent_lo.tempPos.y= -(txt.Height+txt.Margin.top-parent_lo.Height+parent_lo.Padding.top);
						}
					}
				}
				parent_lo.tempPos.z=txt.Pos.z;
				txt.Pos=parent_lo.tempPos;
				txt.transform.localPosition=parent_lo.tempPos+new Vector3(line_x+txt.PosOffset.x,txt.PosOffset.y,txt.PosOffset.z);
				parent_lo.tempPos.x=parent_lo.tempPos.x+txt.Width+txt.Margin.right;
				break;
			}
			default :
			{
				Debug.Log("Unknown Orientation!");
				break;
			}
		}


	}



	/// <summary>
	/// Inside a group each text is placed on its own by its alignment. tempPos is only scratch
	/// space here and is not carried over between children. For Middle, a height of 20 in a
	/// 100-high group without padding gives -round(10-50)=40.
	/// </summary>
	public static void SetPosition(kissGroup parent_grp,kissText child_txt,bool isForloop,int loopIndex)
	{
		if(child_txt.PosAlignVerti==galneZo.AlignVerti.Bottom)
		{
			parent_grp.tempPos.y=parent_grp.Padding.bottom+child_txt.Margin.bottom;
		}
		else
		{
			if(child_txt.PosAlignVerti==galneZo.AlignVerti.Middle) 
			{
				parent_grp.tempPos.y= -Mathf.Round(((child_txt.Height-child_txt.Margin.top+child_txt.Margin.bottom)/2f)-((parent_grp.Height-parent_grp.Padding.top+parent_grp.Padding.bottom)/2f));
			}
			else
			{
				if(child_txt.PosAlignVerti==galneZo.AlignVerti.Top) 
				{
					parent_grp.tempPos.y= -(child_txt.Height+child_txt.Margin.top-parent_grp.Height+parent_grp.Padding.top);
				}
			}
		}


		if(child_txt.PosAlignHori==galneZo.AlignHori.Left)
		{
			parent_grp.tempPos.x=parent_grp.Padding.left+child_txt.Margin.left;
		}
		else
		{
			if(child_txt.PosAlignHori==galneZo.AlignHori.Center) 
			{
				parent_grp.tempPos.x=-Mathf.Round(((child_txt.Width-child_txt.Margin.right+child_txt.Margin.left)/2f)-((parent_grp.Width-parent_grp.Padding.right+parent_grp.Padding.left)/2f));
			}
			else
			{
				if(child_txt.PosAlignHori==galneZo.AlignHori.Right) 
				{
					parent_grp.tempPos.x=-(child_txt.Width+child_txt.Margin.right-parent_grp.Width+parent_grp.Padding.right);
				}
			}
		}



				parent_grp.tempPos.z=child_txt.Pos.z;
				child_txt.Pos=parent_grp.tempPos;
				child_txt.transform.localPosition=parent_grp.tempPos+new Vector3(child_txt.PosOffset.x,child_txt.PosOffset.y,child_txt.PosOffset.z);
	}


	/// <summary>
	/// The same alignment rules as the group overload, applied to the camera's size and padding.
	/// </summary>
	public static void SetPosition(kissCamera parent_cam,kissText child_txt,bool isForloop,int loopIndex)
	{
		if(child_txt.PosAlignVerti==galneZo.AlignVerti.Bottom)
		{
			parent_cam.tempPos.y=parent_cam.Padding.bottom+child_txt.Margin.bottom;
		}
		else
		{
			if(child_txt.PosAlignVerti==galneZo.AlignVerti.Middle) 
			{
				parent_cam.tempPos.y= -Mathf.Round(((child_txt.Height-child_txt.Margin.top+child_txt.Margin.bottom)/2f)-((parent_cam.Height-parent_cam.Padding.top+parent_cam.Padding.bottom)/2f));
			}
			else
			{
				if(child_txt.PosAlignVerti==galneZo.AlignVerti.Top) 
				{
					parent_cam.tempPos.y= -(child_txt.Height+child_txt.Margin.top-parent_cam.Height+parent_cam.Padding.top);
				}
			}
		}


		if(child_txt.PosAlignHori==galneZo.AlignHori.Left)
		{
			parent_cam.tempPos.x=parent_cam.Padding.left+child_txt.Margin.left;
		}
		else
		{
			if(child_txt.PosAlignHori==galneZo.AlignHori.Center) 
			{
				parent_cam.tempPos.x=-Mathf.Round(((child_txt.Width-child_txt.Margin.right+child_txt.Margin.left)/2f)-((parent_cam.Width-parent_cam.Padding.right+parent_cam.Padding.left)/2f));
			}
			else
			{
				if(child_txt.PosAlignHori==galneZo.AlignHori.Right) 
				{
					parent_cam.tempPos.x=-(child_txt.Width+child_txt.Margin.right-parent_cam.Width+parent_cam.Padding.right);
				}
			}
		}



				parent_cam.tempPos.z=child_txt.Pos.z;
				child_txt.Pos=parent_cam.tempPos;
				child_txt.transform.localPosition=parent_cam.tempPos+new Vector3(child_txt.PosOffset.x,child_txt.PosOffset.y,child_txt.PosOffset.z);
	}


	/// <summary>
	/// The same alignment rules as the group overload, applied to the image's size and padding.
	/// </summary>
	public static void SetPosition(kissImage parent_img,kissText child_txt)
	{

		if(child_txt.PosAlignVerti==galneZo.AlignVerti.Bottom)
		{
			parent_img.tempPos.y=parent_img.Padding.bottom+child_txt.Margin.bottom;
		}
		else
		{
			if(child_txt.PosAlignVerti==galneZo.AlignVerti.Middle) 
			{
				parent_img.tempPos.y= -Mathf.Round(((child_txt.Height-child_txt.Margin.top+child_txt.Margin.bottom)/2f)-((parent_img.Height-parent_img.Padding.top+parent_img.Padding.bottom)/2f));
			}
			else
			{
				if(child_txt.PosAlignVerti==galneZo.AlignVerti.Top) 
				{
					parent_img.tempPos.y= -(child_txt.Height+child_txt.Margin.top-parent_img.Height+parent_img.Padding.top);
				}
			}
		}


		if(child_txt.PosAlignHori==galneZo.AlignHori.Left)
		{
			parent_img.tempPos.x=parent_img.Padding.left+child_txt.Margin.left;
		}
		else
		{
			if(child_txt.PosAlignHori==galneZo.AlignHori.Center) 
			{
				parent_img.tempPos.x=-Mathf.Round(((child_txt.Width-child_txt.Margin.right+child_txt.Margin.left)/2f)-((parent_img.Width-parent_img.Padding.right+parent_img.Padding.left)/2f));
			}
			else
			{
				if(child_txt.PosAlignHori==galneZo.AlignHori.Right) 
				{
					parent_img.tempPos.x=-(child_txt.Width+child_txt.Margin.right-parent_img.Width+parent_img.Padding.right);
				}
			}
		}



				parent_img.tempPos.z=child_txt.Pos.z;
				child_txt.Pos=parent_img.tempPos;
				child_txt.transform.localPosition=parent_img.tempPos+new Vector3(child_txt.PosOffset.x,child_txt.PosOffset.y,child_txt.PosOffset.z);
	}


	#endregion














	#region Character Size



		/// <summary>
		/// When there is no CharsMesh, W and H keep whatever the caller passed in. Otherwise the
		/// mesh's float estimate for the current Text is truncated to whole pixels.
		/// </summary>
		public void Text_GetSize(ref int W,ref int H)
		{
			if(this.CharsMesh==null) return;


			Vector2 v2=this.CharsMesh.GetEstimateSize(this.Text);

			W=(int)v2.x;
			H=(int)v2.y;

		}






	#endregion



	#region Other Methods







		/// <summary>
		/// Does nothing when willReDrawOnSizeChange is off. Otherwise it hands the current
		/// ForceRefresh to the mesh and asks it to rebuild.
		/// </summary>
		public void Text_OnSizeChanged()
		{
			if(!this.willReDrawOnSizeChange) return;
			this.wasResized=false;

			if(this.CharsMesh!=null)
			{
				this.CharsMesh.ForceRefresh=this.ForceRefresh;
				this.CharsMesh.Refresh();
			}


		}



		#endregion












		#region Clipping



	/// <summary>
	/// Any action other than Add counts as a removal.
	/// </summary>
	public void Clipping(galneZo.CollectionAction Action,kissObject ko_ClippedBy)
	{
		if(Action==galneZo.CollectionAction.Add) ClippingBy_Add(this,ko_ClippedBy);
		else ClippingBy_Remove(this,ko_ClippedBy);
	}

	public void Hiding(galneZo.CollectionAction Action,Transform SrcOfHiding)
	{
		if(Action==galneZo.CollectionAction.Add) HiddenBy_Add(this,SrcOfHiding);
		else HiddenBy_Remove(this,SrcOfHiding);
	}


	/// <summary>
	/// Only Camera, Group, Layout and Image sources are recorded. The first rectangle sits at the
	/// origin with the source's size, and ClippedBy_CheckForUpdates later moves it to world space.
	/// Adding the same source twice leaves two entries.
	/// </summary>
	public static void ClippingBy_Add(kissText txt,kissObject ko_ClippedBy)
	{
		if(ko_ClippedBy.ObjectType==galneZo.kissObjectType.Camera)
		{
			kissClippedBy ClipByData=new kissClippedBy();

			ClipByData.bounds=new Rect(0,0,(ko_ClippedBy as kissCamera).Width,(ko_ClippedBy as kissCamera).Height);
			ClipByData.source=ko_ClippedBy.Tran;
			ClipByData.type=ko_ClippedBy.ObjectType;
			ClipByData.comp=ko_ClippedBy;
			ClipByData.tran=ko_ClippedBy.Tran;

			txt.ClippedBy.Add(ClipByData);
		}
		else
		{
			if(ko_ClippedBy.ObjectType==galneZo.kissObjectType.Group)
			{
				kissClippedBy ClipByData=new kissClippedBy();

				ClipByData.bounds=new Rect(0,0,(ko_ClippedBy as kissGroup).Width,(ko_ClippedBy as kissGroup).Height);
				ClipByData.source=ko_ClippedBy.Tran;
				ClipByData.type=ko_ClippedBy.ObjectType;
				ClipByData.comp=ko_ClippedBy;
				ClipByData.tran=ko_ClippedBy.Tran;


				txt.ClippedBy.Add(ClipByData);
			}
			else
			{
				if(ko_ClippedBy.ObjectType==galneZo.kissObjectType.Layout)
				{
					kissClippedBy ClipByData=new kissClippedBy();

					ClipByData.bounds=new Rect(0,0,(ko_ClippedBy as kissLayout).Width,(ko_ClippedBy as kissLayout).Height);
					ClipByData.source=ko_ClippedBy.Tran;
					ClipByData.type=ko_ClippedBy.ObjectType;
					ClipByData.comp=ko_ClippedBy;
					ClipByData.tran=ko_ClippedBy.Tran;


					txt.ClippedBy.Add(ClipByData);
				}
				else
				{
					if(ko_ClippedBy.ObjectType==galneZo.kissObjectType.Image)
					{
						kissClippedBy ClipByData=new kissClippedBy();

						ClipByData.bounds=new Rect(0,0,(ko_ClippedBy as kissImage).Width,(ko_ClippedBy as kissImage).Height);
						ClipByData.source=ko_ClippedBy.Tran;
						ClipByData.type=ko_ClippedBy.ObjectType;
						ClipByData.comp=ko_ClippedBy;
						ClipByData.tran=ko_ClippedBy.Tran;


						txt.ClippedBy.Add(ClipByData);
					}
				}
			}


		}


	}





	/// <summary>
	/// Sources already listed are ignored. A source with none of the four kiss components is not
	/// added. Each new entry starts enabled, so the text counts as hidden from the next
	/// HiddenBy_ApplyVisibility onward.
	/// </summary>
	public static void HiddenBy_Add(kissText txt,Transform tHideSrc)
	{
		kissCamera kc=tHideSrc.GetComponent<kissCamera>();
		kissGroup kg=tHideSrc.GetComponent<kissGroup>();
		kissLayout kl=tHideSrc.GetComponent<kissLayout>();
		kissImage ki=tHideSrc.GetComponent<kissImage>();


			int FindIndex=HiddenBy_FindIndex(txt,tHideSrc);
			if(FindIndex>=0) return;


			if(kc!=null)
			{
				kissHiddenBy data=new kissHiddenBy(); 
				data.source=tHideSrc;
				data.enabled=true;

				txt.HiddenBy.Add(data);
				return;
			}



			if(kg!=null)
			{
				kissHiddenBy data=new kissHiddenBy(); 
				data.source=tHideSrc;
				data.enabled=true;

				txt.HiddenBy.Add(data);
				return;
			}


			if(kl!=null)
			{
				kissHiddenBy data=new kissHiddenBy();
				data.source=tHideSrc;
				data.enabled=true;

				txt.HiddenBy.Add(data);
				return;
			}


			if(ki!=null)
			{
				kissHiddenBy data=new kissHiddenBy();
				data.source=tHideSrc;
				data.enabled=true;

				txt.HiddenBy.Add(data);
				return;
			}


	}





	/// <summary>
	/// Removes only the first entry whose source matches.
	/// </summary>
	public static void ClippingBy_Remove(kissText txt,kissObject ko_ClippedBy)
	{
		int iFound=ClippedBy_Find(txt,ko_ClippedBy.Tran);
		if(iFound>=0)
			if(iFound<txt.ClippedBy.Count) txt.ClippedBy.RemoveAt(iFound);


	}


	public static void HiddenBy_Remove(kissText txt,Transform tHideSrc)
	{
		int iFound=HiddenBy_FindIndex(txt,tHideSrc);
		if(iFound>=0 && iFound<=txt.HiddenBy.Count-1) txt.HiddenBy.RemoveAt(iFound);
	}


	/// <summary>
	/// Linear search by source transform; returns -1 when there is no match.
	/// </summary>
	static int ClippedBy_Find(kissText txt,Transform SrcOfClipping)
	{
			int n=txt.ClippedBy.Count;
			for(int i=0; i<n; i++)
			{
				kissClippedBy bys=txt.ClippedBy[i];
				if(bys.source==SrcOfClipping) return i;
			}





		return -1;

	}



		public static int HiddenBy_FindIndex(kissText txt,Transform tHideSrc)
		{
				int n=txt.HiddenBy.Count;
				for(int i=0; i<n; i++)
				{
					kissHiddenBy bs=txt.HiddenBy[i];
					if(bs.source==tHideSrc) return i; 
				}





			return -1;
		}









		/// <summary>
		/// Looks up the entry for the current state. A disabled state returns early and keeps the
		/// previous colours. A missing renderer is fetched once more. Colours are rebuilt only when
		/// a material exists, then copied into the shared mesh.
		/// </summary>
		public static void ChangeTextStateFx(kissText txt)
		{
			int iState=(int)(txt.CurrentState);
			kissTextData curState=txt.StateData[ iState ]; 

			if(!curState.isStateEnabled) return;

			if(txt.CharsMesh==null) return;
			if(txt.CharsMesh.mesh_rend==null) {txt.CharsMesh.mesh_rend=txt.CharsMesh.GetComponent<MeshRenderer>();}
			if(txt.CharsMesh.mesh_rend==null) return;

			Material mat=txt.CharsMesh.mesh_rend.sharedMaterial;

			if(mat!=null)
			{
				txt.CharsMesh.Indexes_Reset();
				txt.CharsMesh.Glyphs_Colors_Update();
				txt.CharsMesh.mesh_filt.sharedMesh.colors=txt.CharsMesh.colors;
			}


		}





		public void Update_State()
		{
			kissText.ChangeTextStateFx(this);
		}









		/// <summary>
		/// Recomputes each clipper's world rectangle by its type. Passing ref
		/// txt.ClippedBy[i].bounds compiles only because kissClippedBy is a reference type, so the
		/// rectangle inside the stored entry is updated in place.
		/// </summary>
		public static void ClippedBy_CheckForUpdates(kissText txt)
		{
			if(txt==null) return;


			int n=txt.ClippedBy.Count;
			for(int i=0; i<n; i++)
			{
				kissClippedBy bs=txt.ClippedBy[i];

				if(bs.type==galneZo.kissObjectType.Camera)
				{
					ClipBounds_ReCalculate_ForCamera(txt,bs.comp as kissCamera, ref txt.ClippedBy[i].bounds);
				} 
				else
				{
					if(bs.type==galneZo.kissObjectType.Group)
					{
						ClipBounds_ReCalculate_ForGroup(txt,bs.comp as kissGroup, ref txt.ClippedBy[i].bounds);
					}
					else
					{
						if(bs.type==galneZo.kissObjectType.Layout)
						{
							ClipBounds_ReCalculate_ForLayout(txt,bs.comp as kissLayout, ref txt.ClippedBy[i].bounds);
						}
						else
						{
							if(bs.type==galneZo.kissObjectType.Image)
							{
								ClipBounds_ReCalculate_ForImage(txt,bs.comp as kissImage, ref txt.ClippedBy[i].bounds);
							}
						}
					}
				}

			}
		}




		/// <summary>
		/// Builds the text's world rectangle from its position minus (Pivot - PivotOffset). For
		/// each enabled clipper it measures how far each edge sits inside the clipper. ClipSide
		/// keeps the most negative value per side, starting from 0. For example, a clipper spanning
		/// x 0 to 200 and a text spanning -30 to 100 give left -30 and right 0.
		/// </summary>
		static void ClippedBy_ReCalcBounds(kissText txt)
		{
			if(txt==null) return;


			if(txt.ClippedBy.Count==0) 
			{


				txt.ClipSide.left=0;
				txt.ClipSide.right=0;
				txt.ClipSide.top=0;
				txt.ClipSide.bottom=0;

				return;
			}


			txt.ClipSide.right=0;
			txt.ClipSide.top=0;
			txt.ClipSide.left=0;
			txt.ClipSide.bottom=0;


			int left=0, right=0, top=0, bottom=0;

			// The casts truncate fractional positions and pivots to whole pixels.
			int elem_left=(int)txt.Tran.position.x - ((int)txt.Pivot.x - (int)txt.PivotOffset.x);
			int elem_bottom=(int)txt.Tran.position.y - ((int)txt.Pivot.y - (int)txt.PivotOffset.y);

			int elem_right=elem_left + txt.Width;
			int elem_top=elem_bottom + txt.Height;

			int clip_left=0, clip_right=0, clip_bottom=0, clip_top=0 ;



			for(int i=0; i<txt.ClippedBy.Count; i++)
			{

				if(txt.ClippedBy[i].enabled)
				{

					// Camera/Group/Layout/Image bounds for Clipping
					clip_left=(int)txt.ClippedBy[i].bounds.x;
					clip_bottom=(int)txt.ClippedBy[i].bounds.y;
					clip_right=clip_left+(int)txt.ClippedBy[i].bounds.width;
					clip_top=clip_bottom+(int)txt.ClippedBy[i].bounds.height;



					right=clip_right-elem_right;
					top=clip_top-elem_top;

					left=elem_left-clip_left;
					bottom=elem_bottom-clip_bottom;



					txt.ClipSide.right=Mathf.Min(txt.ClipSide.right, right);
					txt.ClipSide.top=Mathf.Min(txt.ClipSide.top, top);
					txt.ClipSide.left=Mathf.Min(txt.ClipSide.left, left);
					txt.ClipSide.bottom=Mathf.Min(txt.ClipSide.bottom, bottom);


				}

			}


		}


		/// <summary>
		/// The text is hidden when IsVisible is false or any enabled HiddenBy entry exists, and
		/// shown otherwise.
		/// </summary>
		public static void HiddenBy_ApplyVisibility(kissText txt)
		{
			int hiddenByCount=0;
			for(int i=0; i<txt.HiddenBy.Count; i++)
			{
				if(txt.HiddenBy[i].enabled) hiddenByCount++;
			}
			

			
			if(!txt.IsVisible || hiddenByCount>0) {SetVisibility(txt,false); return;}
			if(txt.IsVisible) {SetVisibility(txt,true); }

		}




		public static void ClippedBy_ApplyClipping(kissText txt)
		{
			if(txt.PlaneType==kissText.QuadStructure.SingleQuad) ClipBounds_SinglePlane_ApplyClipping(txt);
			else ClipBounds_MultiPlane_ApplyClipping(txt);

		}




		/// <summary>
		/// Turns the pixel overhangs into fractions of the text's width and height and writes them
		/// to the _Left, _Top, _Right and _Bottom material floats. In the editor the shared
		/// material is used, because Renderer.material would create a per-renderer copy. For
		/// example, width 200 with ClipSide.left -30 gives _Left 0.15, and ClipSide.right 0 gives
		/// _Right 1.
		/// </summary>
		public static void ClipBounds_SinglePlane_ApplyClipping(kissText txt)
		{
			if(txt==null) return;


			float 	rX=1.0f / txt.Width,
					rY=1.0f / txt.Height,

					Top=0,
					Left=0,
					Right=0,
					Bottom=0;


			MeshRenderer mr=txt.GetComponentInChildren<MeshRenderer>();
			if(mr==null) return;

			Material mat=null; 

			if(Application.isEditor)
			{
				mat=mr.sharedMaterial;
			}
			else
			{
				mat=mr.material;
			}


			// A vertical text swaps the axes, so its ratios and sides are mapped onto the rotated
			// quad.
			if(txt.IsVertical)
			{
				rX=(1f / txt.Height);
				rY=(1f / txt.Width);

			}


			Left=Mathf.Abs(txt.ClipSide.left);
			Top=Mathf.Abs(txt.ClipSide.top);
			Right=Mathf.Abs(txt.ClipSide.right);
			Bottom=Mathf.Abs(txt.ClipSide.bottom);

			if(txt.IsVertical)
			{
				Left=Mathf.Abs(txt.ClipSide.bottom);
				Top=Mathf.Abs(txt.ClipSide.left);
				Right=Mathf.Abs(txt.ClipSide.top);
				Bottom=Mathf.Abs(txt.ClipSide.right);
			}



			if(mat!=null)
			{
				mat.SetFloat("_Left",(rX*Mathf.Clamp(Left,0,100000)));
				mat.SetFloat("_Top",(1-(rY*Mathf.Clamp(Top,0,100000))));
				mat.SetFloat("_Right",(1-(rX*Mathf.Clamp(Right,0,100000))));  
				mat.SetFloat("_Bottom",((rY*Mathf.Clamp((Bottom),0,100000))));
			}

		}


		/// <summary>
		/// Works out the same ratios and sides as the single-quad path, with the same vertical
		/// mapping, then asks CharsMesh to trim the glyph vertices.
		/// </summary>
		public static void ClipBounds_MultiPlane_ApplyClipping(kissText txt)
		{

			if(txt==null) return;


			float	rX=1.0f / txt.Width,
					rY=1.0f / txt.Height,

					Top=0,
					Left=0,
					Right=0,
					Bottom=0;


			if(txt.IsVertical)
			{
				rX=(1f / txt.Height);
				rY=(1f / txt.Width);


			}



			if(txt.IsVertical)
			{
				Left=Mathf.Abs(txt.ClipSide.bottom);
				Top=Mathf.Abs(txt.ClipSide.left);
				Right=Mathf.Abs(txt.ClipSide.top);
				Bottom=Mathf.Abs(txt.ClipSide.right);
			}
			else
			{
				try
				{
					Left=Mathf.Abs(txt.ClipSide.left);
					Top=Mathf.Abs(txt.ClipSide.top);
					Right=Mathf.Abs(txt.ClipSide.right);
					Bottom=Mathf.Abs(txt.ClipSide.bottom);
				}
				catch(Exception e)
				{
					Debug.Log("kissText.ClipBounds_MultiPlane_ApplyClipping()   Exception msg: "+e.Message);
					Debug.Log("txt.ClipSide:  "+txt.ClipSide.ToString());
				}
				
			}


			if(txt.CharsMesh!=null)
				txt.CharsMesh.Mesh_Verts_ApplyClipping();

		}






		/// <summary>
		/// The clipper's rectangle in world space: its position minus (Pivot - PivotOffset), inset
		/// by padding when ClipWithPadding is set, with negative padding counted as 0. For example,
		/// x 400, pivot 400 and padding 10 on each side of an 800-wide camera give x 10 and width
		/// 780.
		/// </summary>
		public static void ClipBounds_ReCalculate_ForCamera(kissText txt,kissCamera src_cam, ref Rect rcClipping)
		{
			if(src_cam==null) return;

			if(src_cam.ClipWithPadding)
			{
				rcClipping.x=src_cam.Tran.position.x - ((int)src_cam.Pivot.x-(int)src_cam.PivotOffset.x)+Mathf.Max(src_cam.Padding.left,0);
				rcClipping.y=src_cam.Tran.position.y - ((int)src_cam.Pivot.y-(int)src_cam.PivotOffset.y)+Mathf.Max(src_cam.Padding.bottom,0);
				rcClipping.width=src_cam.Width - Mathf.Max(src_cam.Padding.right,0) - Mathf.Max(src_cam.Padding.left,0);
				rcClipping.height=src_cam.Height - Mathf.Max(src_cam.Padding.top,0) - Mathf.Max(src_cam.Padding.bottom,0);
			}
			else
			{
				rcClipping.x=src_cam.Tran.position.x - ((int)src_cam.Pivot.x-(int)src_cam.PivotOffset.x);
				rcClipping.y=src_cam.Tran.position.y - ((int)src_cam.Pivot.y-(int)src_cam.PivotOffset.y);
				rcClipping.width=src_cam.Width ;
				rcClipping.height=src_cam.Height ;
			}


		}



		/// <summary>
		/// Same computation as the camera version, using the group's pivot, padding and size.
		/// </summary>
		public static void ClipBounds_ReCalculate_ForGroup(kissText txt,kissGroup src_grp, ref Rect rcClipping)
		{
			if(src_grp==null) return;

			if(src_grp.ClipWithPadding)
			{
				rcClipping.x=src_grp.Tran.position.x - ((int)src_grp.Pivot.x-(int)src_grp.PivotOffset.x)+Mathf.Max(src_grp.Padding.left,0);
				rcClipping.y=src_grp.Tran.position.y - ((int)src_grp.Pivot.y-(int)src_grp.PivotOffset.y)+Mathf.Max(src_grp.Padding.bottom,0);
				rcClipping.width=src_grp.Width - Mathf.Max(src_grp.Padding.right,0) - Mathf.Max(src_grp.Padding.left,0);
				rcClipping.height=src_grp.Height - Mathf.Max(src_grp.Padding.top,0) - Mathf.Max(src_grp.Padding.bottom,0);
			}
			else
			{
				rcClipping.x=src_grp.Tran.position.x - ((int)src_grp.Pivot.x-(int)src_grp.PivotOffset.x);
				rcClipping.y=src_grp.Tran.position.y - ((int)src_grp.Pivot.y-(int)src_grp.PivotOffset.y);
				rcClipping.width=src_grp.Width ;
				rcClipping.height=src_grp.Height ;
			}


		}



		/// <summary>
		/// Same computation as the camera version, using the layout's pivot, padding and size.
		/// </summary>
		public static void ClipBounds_ReCalculate_ForLayout(kissText txt,kissLayout src_lo, ref Rect rcClipping)
		{
			if(src_lo==null) return;

			if(src_lo.ClipWithPadding)
			{
				rcClipping.x=src_lo.Tran.position.x - ((int)src_lo.Pivot.x-(int)src_lo.PivotOffset.x)+Mathf.Max(src_lo.Padding.left,0);
				rcClipping.y=src_lo.Tran.position.y - ((int)src_lo.Pivot.y-(int)src_lo.PivotOffset.y)+Mathf.Max(src_lo.Padding.bottom,0);
				rcClipping.width=src_lo.Width - Mathf.Max(src_lo.Padding.right,0) - Mathf.Max(src_lo.Padding.left,0);
				rcClipping.height=src_lo.Height - Mathf.Max(src_lo.Padding.top,0) - Mathf.Max(src_lo.Padding.bottom,0);
			}
			else
			{
				rcClipping.x=src_lo.Tran.position.x - ((int)src_lo.Pivot.x-(int)src_lo.PivotOffset.x);
				rcClipping.y=src_lo.Tran.position.y - ((int)src_lo.Pivot.y-(int)src_lo.PivotOffset.y);
				rcClipping.width=src_lo.Width ;
				rcClipping.height=src_lo.Height ;
			}


		}



		/// <summary>
		/// Same computation as the camera version, using the image's pivot, padding and size.
		/// </summary>
		public static void ClipBounds_ReCalculate_ForImage(kissText txt,kissImage src_img, ref Rect rcClipping)
		{
			if(src_img==null) return;

			if(src_img.ClipWithPadding)
			{
				rcClipping.x=src_img.Tran.position.x - ((int)src_img.Pivot.x-(int)src_img.PivotOffset.x)+Mathf.Max(src_img.Padding.left,0);
				rcClipping.y=src_img.Tran.position.y - ((int)src_img.Pivot.y-(int)src_img.PivotOffset.y)+Mathf.Max(src_img.Padding.bottom,0);
				rcClipping.width=src_img.Width - Mathf.Max(src_img.Padding.right,0) - Mathf.Max(src_img.Padding.left,0);
				rcClipping.height=src_img.Height - Mathf.Max(src_img.Padding.top,0) - Mathf.Max(src_img.Padding.bottom,0);
			}
			else
			{
				rcClipping.x=src_img.Tran.position.x - ((int)src_img.Pivot.x-(int)src_img.PivotOffset.x);
				rcClipping.y=src_img.Tran.position.y - ((int)src_img.Pivot.y-(int)src_img.PivotOffset.y);
				rcClipping.width=src_img.Width ;
				rcClipping.height=src_img.Height ;
			}


		}


		/// <summary>
		/// Checks, level by level, whether tran's origin matches the text's position minus its
		/// local position, and recurses up the parents until SourceTran is reached. Components are
		/// tried in the order camera, group, layout, image, text. Every alignment branch yields the
		/// same value, so only the component type decides. With none of them present, the source
		/// coordinates stay 0.
		/// </summary>
		public static bool CB_CheckIfSourceIsSameLocation(kissText orig_txt,Transform tran,Transform SourceTran)
		{
			bool isSameLoc=false;



			kissCamera src_cam=tran.GetComponent<kissCamera>();
			kissGroup src_grp=tran.GetComponent<kissGroup>();
			kissLayout src_lo=tran.GetComponent<kissLayout>();
			kissImage src_img=tran.GetComponent<kissImage>();
			
			kissText src_txt=tran.GetComponent<kissText>();



			float Same_src_X=0;
			float Same_src_Y=0;
			float Same_txt_X=0;
			float Same_txt_Y=0;


			int XO=0;
			int YO=0;

			if(src_cam!=null)
			{
					if(src_cam.PosAlignHori==galneZo.AlignHori.Left)
					{
						Same_src_X=src_cam.Tran.position.x;
					}
					else
					{
						if(src_cam.PosAlignHori==galneZo.AlignHori.Center) 
						{
							Same_src_X=src_cam.Tran.position.x;
						}
						else
						{
							if(src_cam.PosAlignHori==galneZo.AlignHori.Right) 
							{
								Same_src_X=src_cam.Tran.position.x;
							}
						}
					}			

					if(src_cam.PosAlignVerti==galneZo.AlignVerti.Bottom)
					{
						Same_src_Y=src_cam.Tran.position.y;
					}
					else
					{
							if(src_cam.PosAlignVerti==galneZo.AlignVerti.Top) 
							{
								Same_src_Y=src_cam.Tran.position.y;
							}
							else
							{
									if(src_cam.PosAlignVerti==galneZo.AlignVerti.Middle) 
									{
										Same_src_Y=src_cam.Tran.position.y;
									}
							}
					}
			}
			else
			{

				if(src_grp!=null)
				{
						if(src_grp.PosAlignHori==galneZo.AlignHori.Left)
						{
							Same_src_X=src_grp.Tran.position.x;
						}
						else
						{
							if(src_grp.PosAlignHori==galneZo.AlignHori.Center) 
							{
								Same_src_X=src_grp.Tran.position.x;
							}
							else
							{
								if(src_grp.PosAlignHori==galneZo.AlignHori.Right) 
								{
									Same_src_X=src_grp.Tran.position.x;
								}
							}
						}			
	
						if(src_grp.PosAlignVerti==galneZo.AlignVerti.Bottom)
						{
							Same_src_Y=src_grp.Tran.position.y;
						}
						else
						{
								if(src_grp.PosAlignVerti==galneZo.AlignVerti.Top) 
								{
									Same_src_Y=src_grp.Tran.position.y;
								}
								else
								{
										if(src_grp.PosAlignVerti==galneZo.AlignVerti.Middle) 
										{
											Same_src_Y=src_grp.Tran.position.y;
										}
								}
						}
				}
				else
				{
						if(src_lo!=null)
						{
								if(src_lo.PosAlignHori==galneZo.AlignHori.Left)
								{
									Same_src_X=src_lo.Tran.position.x;
								}
								else
								{
									if(src_lo.PosAlignHori==galneZo.AlignHori.Center) 
									{
										Same_src_X=src_lo.Tran.position.x;
									}
									else
									{
										if(src_lo.PosAlignHori==galneZo.AlignHori.Right) 
										{
											Same_src_X=src_lo.Tran.position.x;
										}
									}
								}			
			
								if(src_lo.PosAlignVerti==galneZo.AlignVerti.Bottom)
								{
									Same_src_Y=src_lo.Tran.position.y;
								}
								else
								{
										if(src_lo.PosAlignVerti==galneZo.AlignVerti.Top) 
										{
											Same_src_Y=src_lo.Tran.position.y;
										}
										else
										{
												if(src_lo.PosAlignVerti==galneZo.AlignVerti.Middle) 
												{
													Same_src_Y=src_lo.Tran.position.y;
												}
										}
								}
						}
						else
						{
							if(src_img!=null)
							{
									if(src_img.PosAlignHori==galneZo.AlignHori.Left)
									{
										Same_src_X=src_img.Tran.position.x-src_img.Tran.localPosition.x;
									}
									else
									{
										if(src_img.PosAlignHori==galneZo.AlignHori.Center) 
										{
											Same_src_X=src_img.Tran.position.x-src_img.Tran.localPosition.x;
										}
										else
										{
											if(src_img.PosAlignHori==galneZo.AlignHori.Right) 
											{
												Same_src_X=src_img.Tran.position.x-src_img.Tran.localPosition.x;
											}
										}
									}			
				
									if(src_img.PosAlignVerti==galneZo.AlignVerti.Bottom)
									{
										Same_src_Y=src_img.Tran.position.y-src_img.Tran.localPosition.y;
									}
									else
									{
											if(src_img.PosAlignVerti==galneZo.AlignVerti.Top) 
											{
												Same_src_Y=src_img.Tran.position.y-src_img.Tran.localPosition.y;
											}
											else
											{
													if(src_img.PosAlignVerti==galneZo.AlignVerti.Middle) 
													{
														Same_src_Y=src_img.Tran.position.y-src_img.Tran.localPosition.y;
													}
											}
									}

									XO=(int)src_img.PosOffset.x;
									YO=(int)src_img.PosOffset.y;
							}
							else
							{
								if(src_txt!=null)
								{
										if(src_txt.PosAlignHori==galneZo.AlignHori.Left)
										{
											Same_src_X=src_txt.transform.position.x-src_txt.transform.localPosition.x;
										}
										else
										{
											if(src_txt.PosAlignHori==galneZo.AlignHori.Center) 
											{
												Same_src_X=src_txt.transform.position.x-src_txt.transform.localPosition.x;
											}
											else
											{
												if(src_txt.PosAlignHori==galneZo.AlignHori.Right) 
												{
													Same_src_X=src_txt.transform.position.x-src_txt.transform.localPosition.x;
												}
											}
										}			
					
										if(src_txt.PosAlignVerti==galneZo.AlignVerti.Bottom)
										{
											Same_src_Y=src_txt.transform.position.y-src_txt.transform.localPosition.y;
										}
										else
										{
												if(src_txt.PosAlignVerti==galneZo.AlignVerti.Top) 
												{
													Same_src_Y=src_txt.transform.position.y-src_txt.transform.localPosition.y;
												}
												else
												{
														if(src_txt.PosAlignVerti==galneZo.AlignVerti.Middle) 
														{
															Same_src_Y=src_txt.transform.position.y-src_txt.transform.localPosition.y;
														}
												}
										}
								}
							}
						}
				}

			}




			float SizeXMul=1, SizeYMul=1;
			// A downscaled text multiplies its local position by the downscaled size, except at
			// its own transform.
			if((orig_txt.transform!=tran) && (orig_txt.isSizeDownScaled))
			{
				SizeXMul=orig_txt.DownScaledWidth;
				SizeYMul=orig_txt.DownScaledHeight;

			}


			float p1X=((orig_txt.transform.position.x-XO));
			float l1X=((orig_txt.transform.localPosition.x*SizeXMul));
			Same_txt_X=p1X-l1X;

			float p1Y=((orig_txt.transform.position.y-YO));
			float l1Y=((orig_txt.transform.localPosition.y*SizeYMul));


			Same_txt_Y=p1Y-l1Y;



			// The float comparison decides the result. The integer comparison only logs when the
			// two disagree.
			if(Same_src_X==Same_txt_X && Same_src_Y==Same_txt_Y)
			{
				isSameLoc=true;


			}




			bool isSameLocInt=((int)Same_src_X==(int)Same_txt_X && (int)Same_src_Y==(int)Same_txt_Y);



			// floats are not accurate enough. they don't match.
			if(isSameLoc!=isSameLocInt)
			{
				Debug.Log("isSameLoc != isSameLocInt   :/");
			}





			// A mismatch at any level ends the search with false. Reaching SourceTran ends it with
			// true, and reaching the root without meeting SourceTran gives false.
			if(!isSameLoc) return false;
			if(tran==SourceTran) return isSameLoc;

			if(tran.parent==null) return false;
			isSameLoc=CB_CheckIfSourceIsSameLocation(orig_txt,tran.parent,SourceTran);


			return isSameLoc;
		}




		/// <summary>
		/// Climbs from bottom towards top. At each level, the sizes of the siblings listed before
		/// bottom are added along the axis of a Rows or Columns parent layout. Groups and images
		/// marked IsBackground are skipped, and layouts always count. For example, in a Rows layout
		/// with a 30-high group and a background image before the text, YOffset grows by 30.
		/// </summary>
		public static void SumPositionOffsets(Transform top,Transform bottom,ref int XOffset,ref int YOffset,ref bool wasTopReached)
		{
			if(bottom.parent==null || top==bottom) 
			{
				wasTopReached=true;

				return;
			}





			bool use_XOffset=false;
			bool use_YOffset=false;



			Transform RootStarter=bottom.parent;

			Component rs_comp=null;
			galneZo.kissObjectType rs_type=galneZo.kissObjectType.Unknown;



			kissUtility.GetObjectType(RootStarter,ref rs_type,ref rs_comp);
			// Only a Layout parent sets an axis. Any other known type, and FlowingRows or
			// FlowingColumns layouts, add nothing at this level.
			if(rs_type!=galneZo.kissObjectType.Unknown && rs_type!=galneZo.kissObjectType.Group)
			{
				if(rs_type==galneZo.kissObjectType.Layout)
				{
					if((int)(rs_comp as kissLayout).LayoutChildren==(int)galneZo.LayoutType.Rows) 
					{
						use_YOffset=true;
					}
					else
					{
						if((rs_comp as kissLayout).LayoutChildren==galneZo.LayoutType.Columns) 
						{
							use_XOffset=true;
						}
					}

				}
			}



			Transform child_tran=null;
			Component child_comp=null;
			galneZo.kissObjectType child_type=galneZo.kissObjectType.Unknown;




			for(int i=0; i<RootStarter.childCount; i++)
			{
				child_tran=RootStarter.GetChild(i);


				if(wasTopReached) return;

				if(child_tran==top) 
				{
					wasTopReached=true;

					return;
				}


				// Once bottom is found, the walk moves one level up with its parent as the new
				// bottom, so siblings after bottom are never added.
				if(child_tran==bottom) 
				{
					kissText.SumPositionOffsets(top,child_tran.parent ,ref XOffset,ref YOffset,ref wasTopReached );
					return;	
				}






				
				if((use_XOffset) || (use_YOffset))
				{
					kissUtility.GetObjectType(child_tran,ref child_type,ref child_comp);
					if(child_type!=galneZo.kissObjectType.Unknown)
					{
						if(child_type==galneZo.kissObjectType.Group)
						{
							if((use_XOffset) && (!(child_comp as kissGroup).IsBackground))
							{
								XOffset=XOffset + (child_comp as kissGroup).Width; 
							}
							if((use_YOffset) && (!(child_comp as kissGroup).IsBackground))
							{
								YOffset=YOffset + (child_comp as kissGroup).Height; 
							}

						}
						else
						{
							if(child_type==galneZo.kissObjectType.Layout)
							{
								if(use_XOffset) 
								{ 
									XOffset=XOffset + (child_comp as kissLayout).Width; 
								}
								if(use_YOffset) 
								{ 
									YOffset=YOffset + (child_comp as kissLayout).Height; 
								}
							}
							else
							{
								if(child_type==galneZo.kissObjectType.Image)
								{
									if((use_XOffset) && (!(child_comp as kissImage).IsBackground))
									{
										XOffset=XOffset + (child_comp as kissImage).Width; 
									}
									if((use_YOffset) && (!(child_comp as kissImage).IsBackground))
									{
										YOffset=YOffset + (child_comp as kissImage).Height; 
									}
								}
							}
						}
					}
				}

			}

		}



		/// <summary>
		/// Creates a child named kissTextMesh at local origin on the text's layer, with a filter
		/// and renderer that do not cast or receive shadows and do not use light or reflection
		/// probes. A new Mesh is assigned, and the material is picked by font type and blend type.
		/// With no font set, the material is left unassigned.
		/// </summary>
		public void TextMesh_Create(kissText txt)
		{


			GameObject newmesh_obj=new GameObject("kissTextMesh");
			newmesh_obj.transform.parent=txt.Tran;
			newmesh_obj.layer=txt.gameObject.layer;
			newmesh_obj.transform.localPosition=new Vector3(0,0,0);


			txt.CharsMesh=newmesh_obj.AddComponent<kissTextMesh>();
			txt.CharsMesh.Parent=this;
			txt.CharsMesh.mesh_filt=newmesh_obj.AddComponent<MeshFilter>();
			txt.CharsMesh.mesh_rend=newmesh_obj.AddComponent<MeshRenderer>();
			txt.CharsMesh.mesh_rend.receiveShadows=false;
			txt.CharsMesh.mesh_rend.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
	    	txt.CharsMesh.mesh_rend.useLightProbes=false;
			txt.CharsMesh.mesh_rend.reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;


			txt.CharsMesh.mesh_filt.sharedMesh=new Mesh();


			if(txt.FontType==kissText.kissFontType.BitmapFont)
			{
				if(txt.BitmapFont!=null)
					if(txt.BlendType==kissText.AlphaBlendType.AlphaBlend) 
					{
						txt.CharsMesh.mesh_rend.sharedMaterial=kissUtility.TextBlend_GetBitmapFontMaterial(txt.BitmapFont.Pages[0], txt.CharsMesh.mesh_rend.sharedMaterial);
					}
					else
					{
						txt.CharsMesh.mesh_rend.sharedMaterial=kissUtility.TextClip_GetBitmapFontMaterial(txt.BitmapFont.Pages[0], txt.CharsMesh.mesh_rend.sharedMaterial);
					}
			}
			else
			{
				if(txt.UnityFont!=null)
					if(txt.BlendType==kissText.AlphaBlendType.AlphaBlend) 
					{
						txt.CharsMesh.mesh_rend.sharedMaterial=kissUtility.TextBlend_GetUnityFontMaterial((txt.UnityFont.material.mainTexture as Texture2D), txt.CharsMesh.mesh_rend.sharedMaterial);
					}
					else
					{
						txt.CharsMesh.mesh_rend.sharedMaterial=kissUtility.TextClip_GetUnityFontMaterial((txt.UnityFont.material.mainTexture as Texture2D), txt.CharsMesh.mesh_rend.sharedMaterial);
					}
			}

			// In the shown call from Reset_Normal, txt is this, so this.CharsMesh is the mesh
			// created above.
			if(txt.HideMeshObject)
				if(this.CharsMesh!=null) this.CharsMesh.transform.hideFlags=HideFlags.HideInHierarchy;


	}








	/// <summary>
	/// Null text or mesh returns quietly. A missing renderer is fetched once and kept on the mesh.
	/// </summary>
	public static void SetVisibility(kissText txt,bool visible)
	{
		if(txt==null) return;
		if(txt.CharsMesh==null) return;
		if(txt.CharsMesh.mesh_rend==null) {txt.CharsMesh.mesh_rend=txt.CharsMesh.GetComponent<MeshRenderer>();}
		if(txt.CharsMesh.mesh_rend!=null) 
		{
			txt.CharsMesh.mesh_rend.enabled=visible;
		}
	}



	/// <summary>
	/// Shifts the glyph mesh by -(Pivot - PivotOffset) so its origin sits at the text's pivot. For
	/// example, pivot (50,10,0) with no offset puts the mesh at (-50,-10,0). CharsMesh must already
	/// exist.
	/// </summary>
	public static void SetMeshPositions(kissText child_txt)
	{
		child_txt.CharsMesh.transform.localPosition=new Vector3(-child_txt.Pivot.x+child_txt.PivotOffset.x,-child_txt.Pivot.y+child_txt.PivotOffset.y,-child_txt.Pivot.z+child_txt.PivotOffset.z);

	}




		#endregion



}
