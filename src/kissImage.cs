using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using galneZo;


/// <summary>
/// Runs its Unity lifecycle methods in the editor as well as in play mode (ExecuteInEditMode) and
/// allows only one instance per GameObject. Many settings come in pairs of a value and an _IsStyled
/// flag; this class only stores and exposes the flags, while the Style setter hands the style over
/// to kissStyle.TransferStyleDataToImageData. The ScriptOrder value of -160 is carried as an
/// attribute and not read here.
/// </summary>
[ExecuteInEditMode]
[DisallowMultipleComponent]
[ScriptOrder(-160)]
public class kissImage : kissObject
{
	/// <summary>
	/// Atlas slice rectangles are stored offset by this padding. NineSlice_Draw subtracts it to get
	/// back to atlas pixels.
	/// </summary>
	internal static int padLeft = 40;
    /// <summary>
    /// Vertical counterpart of padLeft: slice rectangle y values are stored 40 above their offset
    /// from the atlas top, so the default rc_TopLeft.y of 40 maps back to offset 0, and
    /// NineSlice_Draw subtracts padTop before flipping rows to the texture's bottom-up order.
    /// </summary>
    internal static int padTop = 40;
    
	/// <summary>
	/// Editor-only register of images: Reset appends each new image and Awake inserts each
	/// awakening image at the front, so the newest Awake is first; nothing in this class removes
	/// entries.
	/// </summary>
	internal static List<kissImage> CheckPrefabType = new List<kissImage>();
	/// <summary>
	/// Filled only from Awake in the editor, newest image first, alongside CheckPrefabType.
	/// </summary>
	internal static List<kissImage> Editor_CheckWireframe = new List<kissImage>();

	/// <summary>
	/// Chooses the drawing model. SingleQuad uses a MeshRenderer and MeshFilter on this object with
	/// a texture repainted by NineSlice_Draw; MultiQuad uses kissImageZone children whose meshes
	/// carry the slices. Most methods branch on this value, and Reset always sets MultiQuad.
	/// </summary>
	public enum QuadStructure
    {
        SingleQuad = 0,
        MultiQuad = 1
    }

    /// <summary>
    /// Unique is 0, so a freshly added component's _vertType starts as Unique. For MultiQuad images
    /// either named value means a single kissImageZone in sliceZones[0], and this value picks which
    /// kissImageZone update and UV/color reassignment methods run.
    /// </summary>
    public enum MeshVertType
    {
        Shared = 1,
        Unique = 0
    }

    /// <summary>
    /// Stored in imageType, which defaults to NineSlices; no method in this class branches on it.
    /// </summary>
    public enum ImageType
    {
        PlainTexture = 0,
        NineSlices = 1
    }

    /// <summary>
    /// Selects shader or cached material: AlphaClip maps to the galneZo/ImageClip shader or
    /// kissUtility.ImageClip_GetMaterial, AlphaBlend (the default held in _blendType) to
    /// galneZo/ImageBlend or kissUtility.ImageBlend_GetMaterial.
    /// </summary>
    public enum AlphaBlendType
    {
        AlphaClip = 0,
        AlphaBlend = 1
    }

    /// <summary>
    /// The numeric value is the index into sliceZones when nine zones exist: bottom row left to
    /// right (0 to 2), middle row (3 to 5, Middle is 4), then top row (6 to 8). Loops written as i
    /// &lt;= 4, or up to (int)SliceZone.Middle, therefore visit BottomLeft, Bottom, BottomRight,
    /// Left and Middle.
    /// </summary>
    public enum SliceZone
    {
        BottomLeft,//0
        Bottom,

        BottomRight,
        Left,

        Middle,
        Right,

        TopLeft,
        Top,

        TopRight
    }

    /// <summary>
    /// Backing type of DragDropKind, which this class only stores and exposes; None is the default.
    /// </summary>
    public enum DragDropType
    {
        None,
        DragSource,
        DropTarget
    }

    /// <summary>
    /// Image-specific sizing modes. This class uses only TextureSize, cast into ResizeTo and
    /// compared with ResizeWidthTo and ResizeHeightTo; it sizes the image to the atlas width or
    /// height and falls back to 120 when no atlas is set. Start converts ResizeTo.AspectRatio into
    /// this mode.
    /// </summary>
    public enum ImageResizeTo
    {
        ExpandToFill = 0,
        CustomSize = 1,
        ContentSize = 2,
        Percentage = 3,
        AspectRatio = 4,
        TextureSize = 20
    }



    /// <summary>
    /// Source texture for every slice: AddRegions sizes rc_FullArea from it, NineSlice_Draw reads
    /// its pixels, and CheckIfSizeChanged copies it onto zone 0 when hasAtlasChanged is set. Reset
    /// and Awake load Resources Textures/circle1 when it is null.
    /// </summary>
    public Texture2D Atlas;

    /// <summary>
    /// AddRegions appends one null cursor here and one zero hotspot to stateCursorHotspots inside
    /// its per-state loop.
    /// </summary>
    public List<Texture> stateCursors = new List<Texture>();
    public List<Vector2> stateCursorHotspots = new List<Vector2>();
    
    /// <summary>
    /// Per-state slice rectangles, fill methods and shader colors, indexed by (int)CurrentState.
    /// AddRegions clears it and adds ten entries; entry 0 holds the working slice layout and is the
    /// one NineSlice_Draw, CreateMesh and Reset read for sizes.
    /// </summary>
    public List<kissImageData> StateData = new List<kissImageData>();

    public List<kissImageState> States = new List<kissImageState>();

    public bool SizeChanged;

    public List<kissInputHandler> listMouseHandlers = new List<kissInputHandler>();

    /// <summary>
    /// Makes CheckIfSizeChanged rebuild even when the size has not changed; Awake sets it for
    /// images that were never initialized, and the MultiQuad rebuild clears it when done.
    /// </summary>
    internal bool ForceRefresh = false;
    /// <summary>
    /// When set, the next CheckIfSizeChanged copies Atlas to zone 0, fetches a fresh material,
    /// rebuilds the mesh, runs Update_ShaderFX and then clears the flag.
    /// </summary>
    internal bool hasAtlasChanged = false;

    /// <summary>
    /// One entry per clipping source, holding the source's bounds in world units. ClippingBy_Add
    /// appends, ClippingBy_Remove removes by source transform, ClippedBy_CheckForUpdates refreshes
    /// every entry's bounds, and only entries with enabled set take part in ClippedBy_ReCalcBounds.
    /// </summary>
    public List<kissClippedBy> ClippedBy = new List<kissClippedBy>();
    /// <summary>
    /// Hide sources keyed either by transform (source) or by kissObject (obj), depending on which
    /// HiddenBy_Add overload added them; any enabled entry makes HiddenBy_ApplyVisibility hide the
    /// image.
    /// </summary>
    public List<kissHiddenBy> HiddenBy = new List<kissHiddenBy>();

    /// <summary>
    /// Per-side overhang beyond the tightest clipping bound, in pixels. ClippedBy_ReCalcBounds
    /// starts every side at 0 and keeps the minimum, so values are 0 or negative, and the apply
    /// methods use their absolute value.
    /// </summary>
    public kissSides ClipSide = new kissSides();
    /// <summary>
    /// Per-side mask distances kept for MultiQuad images; with no clippers each side is the image
    /// size plus half of it, e.g. 300 for a 200-pixel-wide image.
    /// </summary>
    public kissSides ClipTest = new kissSides();

    /// <summary>
    /// Parallel to MirrorTos: Reset adds one null component here and one MirrorTo.Image there in
    /// the same step, keeping both lists the same length.
    /// </summary>
    public List<Component> StateMirrors = new List<Component>();
    public List<MirrorTo> MirrorTos = new List<MirrorTo>();

    public kissFocusGroup FocusGroup;
    
    /// <summary>
    /// Child zones that hold the image meshes. The paths this class builds keep one zone at index
    /// 0; code that expects nine zones indexes them by SliceZone and checks Count == 9 first.
    /// </summary>
    public List<kissImageZone> sliceZones = new List<kissImageZone>();
    
    public bool UniqueVerts = true;
    public bool ManuallySetToFocusedFromCode = false;
    public bool isToggledOn;
    public kissImage ImageAsMask;
    public bool ShowParentLinesInSceneView;
    public bool ShowSiblingLinesInSceneView;
    public ImageType imageType = ImageType.NineSlices;

    public bool HideWireframe = true;
    public float RaycastThroughTranspCutoff = 1;

    public bool CanStealFocus=true;

    [NonSerialized]
    public bool hasFocus;

    /// <summary>
    /// Reusable vertex buffer for the SingleQuad mesh; CheckIfSizeChanged takes it from the mesh
    /// once and afterwards only rewrites its four corners.
    /// </summary>
    private Vector3[] tmpVerts;

    [NonSerialized]
    private kissImage _img;

    [NonSerialized]
    private Shader shdr_AlphaClip;

    [NonSerialized]
    private Shader shdr_AlphaBlend;
    
    /// <summary>
    /// Guards NineSlice_Draw against reentry; it is set before drawing and cleared after the
    /// try/catch, so a thrown error still clears it.
    /// </summary>
    internal bool isBusyDrawing = false;
    /// <summary>
    /// Counters of expanding children, reset to 0 by Children_ReCalculate_SizePosition and
    /// Children_ReSize before each child pass.
    /// </summary>
    internal int Chld_ExpToFill_Width_Count;
    internal int Chld_ExpToFill_Height_Count;
    /// <summary>
    /// Space left inside this image after its own margins, set at the start of each child sizing
    /// pass; e.g. Width 300 with left and right margins of 10 gives FreeWidth 280.
    /// </summary>
    internal int FreeHeight;
    internal int FreeWidth;
    /// <summary>
    /// Set once Image_Texture_ReSize_ReDraw has swapped in its own texture; later calls resize that
    /// texture instead of creating another.
    /// </summary>
    internal bool wasNewTextureInstanceCreated = false;

    /// <summary>
    /// When true, Reset and Awake hide the zone child objects from the hierarchy.
    /// </summary>
    public bool HideMeshObject = true;
    public bool doCheckForReset=false;

    /// <summary>
    /// Marked obsolete with the error flag set, so any code that names it fails to compile;
    /// CurrentState is the member to use.
    /// </summary>
    [Obsolete("ActiveState is deprecated, please use CurrentState instead.", true)]
    private kissState ActiveState;

    /// <summary>
    /// Serialized backing field of CurrentState; its integer value indexes StateData.
    /// </summary>
    [SerializeField]
    private kissState _CurrentState;

    [SerializeField]
    private bool _isVisible = true;

    [SerializeField]
    private bool _isVisible_IsStyled = true;


    [SerializeField]
    private DragDropType _dragDropKind = DragDropType.None;

    [SerializeField]
    private bool _dragDropKind_IsStyled = true;

    [SerializeField]
    private AlphaBlendType _blendType = AlphaBlendType.AlphaBlend;

    [SerializeField]
    private bool _blendType_IsStyled = true;

    [SerializeField]
    private QuadStructure _planeType = QuadStructure.MultiQuad;

    [SerializeField]
    private MeshVertType _vertType;

    [SerializeField]
    private bool _vertType_IsStyled = true;

    [SerializeField]
    private float _antiAlias_UVOffset_Vert;

    [SerializeField]
    private bool _antiAlias_UVOffset_Vert_IsStyled = true;

    [SerializeField]
    private float _antiAlias_UVOffset_Hori;

    [SerializeField]
    private bool _antiAlias_UVOffset_Hori_IsStyled = true;

    [SerializeField]
    private float _antiAlias_QuadOverlap;

    [SerializeField]
    private bool _antiAlias_QuadOverlap_IsStyled = true;

    [SerializeField]
    private float _antiAlias_QuadDepth;

    [SerializeField]
    private bool _antiAlias_QuadDepth_IsStyled = true;

    [SerializeField]
    private bool _isInteractable = true;

    [SerializeField]
    private bool _isInteractable_IsStyled = true;

    [SerializeField]
    private bool _raycastThroughTranspAreas;

    [SerializeField]
    private bool _raycastThroughTranspAreas_IsStyled = true;

    [SerializeField]
    private bool _raycastThroughAfterHandlingEvents;

    [SerializeField]
    private bool _raycastThroughAfterHandlingEvents_IsStyled = true;

    [SerializeField]
    private bool _whenMouseDrag_IgnoreOtherImages;

    [SerializeField]
    private bool _whenMouseDrag_IgnoreOtherImages_IsStyled = true;

    [SerializeField]
    private bool _statesEnabled_IsStyled = true;

    [SerializeField]
    private bool _hasToggleOnStates;

    [SerializeField]
    private bool _hasToggleOnStates_IsStyled = true;

    [SerializeField]
    private bool _isDisabled;

    [SerializeField]
    private bool _isDisabled_IsStyled = true;

    [SerializeField]
    private bool _stateMirrors_IsStyled = true;

    [SerializeField]
    private bool _stateCursors_IsStyled = true;

    [SerializeField]
    private bool _whenMouseDrag_ShowPressedCursor;

    [SerializeField]
    private bool _whenMouseDrag_ShowPressedCursor_IsStyled = true;

    /// <summary>
    /// Two serialized copies of the background flag: the IsBackground getter copies isBackground
    /// into _isBackground when they differ, so isBackground wins, and the setter writes both. The
    /// clip-bound methods read isBackground directly, while layout sizing reads IsBackground.
    /// </summary>
    [SerializeField]
    private bool isBackground;

    [SerializeField]
    private bool _isBackground;



    //_styleLast = the datafile/style that was set last
    //_style = the datafile/style that we are in the process of setting
    [SerializeField]
    private kissStyleImage _styleLast;

    [SerializeField]
    private kissStyleImage _style;

    internal kissObjectType Parent_CompType = kissObjectType.Unknown;

    /// <summary>
    /// Script picker entries: UserScripts_Reload puts a prompt and an empty spacer before the
    /// names, while aScriptsType holds only the types, so entry n of this list matches type n - 2.
    /// </summary>
    internal string[] aScripts = new string[0];
    internal Type[] aScriptsType = new Type[0];
    internal string aScript = "";
    /// <summary>
    /// Selected index into aScripts; values 0 and 1 are the prompt and spacer, and the
    /// Methods_AutoDetect variants fall back to type 0 for them.
    /// </summary>
    internal int aScript_idx = 0;
    internal int aScript_idx_last = -1;

    /// <summary>
    /// Index 0 always holds the '- Choose a Function -' placeholder from Methods_Populate, which is
    /// also what FindMethodIdx returns on a miss.
    /// </summary>
    internal string[] aMethods = new string[0];//filled in from aScriptsType[aScript_idx]
    [NonSerialized]
    public bool doMethods_NeedRefreshing = true;
    /// <summary>
    /// UserScripts_Reload appends every MonoBehaviour on this object whose type is not kissImage.
    /// </summary>
    internal List<MonoBehaviour> _UserScripts = new List<MonoBehaviour>();
    
    
    /// <summary>
    /// Chosen handler names and their aMethods indices; both Methods_AutoDetect variants reset the
    /// names to empty and the indices to -1 before detecting.
    /// </summary>
    internal string aMethods_OnMouseEnter = "";
    internal string aMethods_OnMouseLeave = "";
    internal string aMethods_OnMouseDown = "";
    internal string aMethods_OnMouseUp = "";
    internal string aMethods_OnMouseOver = "";

    internal int aMethods_OnMouseEnter_idx = -1;
    internal int aMethods_OnMouseLeave_idx = -1;
    internal int aMethods_OnMouseDown_idx = -1;
    internal int aMethods_OnMouseUp_idx = -1;
    internal int aMethods_OnMouseOver_idx = -1;

    /// <summary>
    /// Set by Methods_Populate to the last public method whose name contains onmouseenter or
    /// onmouseleave, ignoring case.
    /// </summary>
    internal MethodInfo OnMouseEnter_MethodInfo;
    internal MethodInfo OnMouseLeave_MethodInfo;
    
    
    internal Component Parent_Comp;
    internal bool isClamped_Exp2Fill_Width;
    internal bool isClamped_Exp2Fill_Height;
    internal int Clamped_Exp2Fill_Width;
    internal int Clamped_Exp2Fill_Height;
    internal int timesExpandedInHierarchy;
    internal int lastChildTranCount;
    /// <summary>
    /// Marks a copied image while Awake and Reset run: Reset then skips the default setup and
    /// reuses the existing zone, and clears the flag after copying it into hct_wasDuplicated.
    /// </summary>
    internal bool isDuplicate;
    /// <summary>
    /// Set at the end of Reset; Awake forces a full refresh for images where it is still false and,
    /// in the editor, logs when an initialized image has lost its atlas.
    /// </summary>
    internal bool wasInitialized = false;
    [NonSerialized]
    internal int prefab_type=0;
    [NonSerialized]
    internal bool hct_wasDuplicated = false;

    //Events
    public delegate void del_OnFocusReceived(kissEventInfo info);
    public delegate void del_OnFocusLost(kissEventInfo info);

    public delegate void del_OnMouseEnter(kissEventInfo info);
    public delegate void del_OnMouseLeave(kissEventInfo info);

    public delegate void del_OnMouseDown(kissEventInfo info);
    public delegate void del_OnMouseUp(kissEventInfo info);
    public delegate void del_OnMouseDrag(kissEventInfo info);
    public delegate void del_OnMouseDrop(kissEventInfo info);
    public delegate void del_OnMouseHeld(kissEventInfo info);
    public delegate void del_OnMouseDoubleClick(kissEventInfo info);
    public delegate void del_OnMouseMoved(kissEventInfo info);
    public delegate void del_OnMouseWheel(kissEventInfo info);

    public delegate void del_OnKeyCodeDown(kissEventInfo info);
    public delegate void del_OnKeyCodeUp(kissEventInfo info);
    public delegate void del_OnKeyCodeHeld(kissEventInfo info);

    public delegate void del_OnKeyCharDown(kissEventInfo info);
    public delegate void del_OnKeyCharUp(kissEventInfo info);
    public delegate void del_OnKeyCharHeld(kissEventInfo info);

    /// <summary>
    /// Receives the image with the state before and after the change; raised only by the
    /// CurrentState setter and only when the value differs.
    /// </summary>
    public delegate void del_OnStateChanged(kissImage img, kissState Old, kissState New);

    public del_OnFocusReceived OnFocusReceived;
    public del_OnFocusLost OnFocusLost;

    public del_OnMouseEnter OnMouseEnter;
    public del_OnMouseLeave OnMouseLeave;

    public del_OnMouseDown OnMouseDown;
    public del_OnMouseUp OnMouseUp;
    public del_OnMouseDrag OnMouseDrag;
    public del_OnMouseDrop OnMouseDrop;
    public del_OnMouseHeld OnMouseHeld;
    public del_OnMouseDoubleClick OnMouseDoubleClick;
    public del_OnMouseMoved OnMouseMoved;
    public del_OnMouseWheel OnMouseWheel;

    public del_OnKeyCodeDown OnKeyCodeDown;
    public del_OnKeyCodeUp OnKeyCodeUp;
    public del_OnKeyCodeHeld OnKeyCodeHeld;

    public del_OnKeyCharDown OnKeyCharDown;
    public del_OnKeyCharUp OnKeyCharUp;
    public del_OnKeyCharHeld OnKeyCharHeld;

    public del_OnStateChanged OnStateChanged;




    internal delegate void del_OnEnabled(kissImage img);
    internal delegate void del_OnDisabled(kissImage img);

    internal del_OnEnabled OnEnabled;
    internal del_OnDisabled OnDisabled;

    /// <summary>
    /// Stores the state and, on a real change, raises OnStateChanged with the old and new state and
    /// then OnPropertyChanged with "CurrentState". It does not touch meshes or shader values;
    /// Update_State reapplies them for the new state.
    /// </summary>
    public kissState CurrentState
    {
        get
        {
            return _CurrentState;
        }
        set
        {
            bool filter = (_CurrentState == value) ? false : true;
            // Keeps Changed true if it already was and otherwise sets it to whether the value
            // differs, so assigning an unchanged value never clears a pending change; IsVisible
            // and IsBackground use the same rule.
            Changed = (Changed == true) ? true : filter;

            kissState stLast = _CurrentState;
            _CurrentState = value;
                
            if (filter)
            {
                if (OnStateChanged != null)
                {
                    // Listeners see the new value already stored, since _CurrentState is assigned
                    // before the event is raised.
                    this.OnStateChanged(this, stLast, this._CurrentState);
                }

                if (this.OnPropertyChanged != null)
                {
                    this.OnPropertyChanged(this, "CurrentState");
                }
            }
        }
    }

    /// <summary>
    /// The getter fills an empty AssetPath or Path on the style lazily. The setter transfers the
    /// style's data into this image only when it differs from the style set last, so reassigning
    /// the same style does not transfer again.
    /// </summary>
    public kissStyleImage Style
    {
        get
        {
            if (_style != null)
            {
                if (_style.AssetPath == "")
                {
                    _style.AssetPath = _style.GetAssetPath();
                }
                if (_style.Path == "")
                {
                    _style.Path = _style.GetResourcePath();
                }
            }
            return _style;
        }
        set
        {
            _style = value;
            if (_style != null)
            {
                // Paths are refreshed before the transfer so
                // kissStyle.TransferStyleDataToImageData sees the style's current locations.
                if (_style != _styleLast)
                {
                    _style.AssetPath = _style.GetAssetPath();
                    _style.Path = _style.GetResourcePath();
                    kissStyle.TransferStyleDataToImageData(this, _style);
                }
            }
            // Updated even for null, so setting null and then the same style again counts as a new
            // style and transfers its data.
            _styleLast = _style;
        }
    }

    /// <summary>
    /// On a real change it calls SetVisibility, which switches zone renderers and colliders, then
    /// raises OnPropertyChanged. HiddenBy entries are not consulted here; HiddenBy_ApplyVisibility
    /// combines the flag with them.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            bool filter = (_isVisible == value) ? false : true;
            Changed = (Changed == true) ? true : filter;

            _isVisible = value;
            if (filter)
            {
                kissImage.SetVisibility(this, _isVisible);

                if (this.OnPropertyChanged != null)
                {
                    this.OnPropertyChanged(this, "IsVisible");
                }
            }
        }
    }

    public bool IsVisible_IsStyled
    {
        get
        {
            return _isVisible_IsStyled;
        }
        set
        {
            _isVisible_IsStyled = value;
        }
    }

    public DragDropType DragDropKind
    {
        get
        {
            return _dragDropKind;
        }
        set
        {
            _dragDropKind = value;
        }
    }

    public bool DragDropKind_IsStyled
    {
        get
        {
            return _dragDropKind_IsStyled;
        }
        set
        {
            _dragDropKind_IsStyled = value;
        }
    }

    public AlphaBlendType BlendType
    {
        get
        {
            return _blendType;
        }
        set
        {
            _blendType = value;
        }
    }

    public bool BlendType_IsStyled
    {
        get
        {
            return _blendType_IsStyled;
        }
        set
        {
            _blendType_IsStyled = value;
        }
    }

    public QuadStructure PlaneType
    {
        get
        {
            return _planeType;
        }
        set
        {
            _planeType = value;
        }
    }

    public MeshVertType VertType
    {
        get
        {
            return _vertType;
        }
        set
        {
            _vertType = value;
        }
    }

    public bool VertType_IsStyled
    {
        get
        {
            return _vertType_IsStyled;
        }
        set
        {
            _vertType_IsStyled = value;
        }
    }

    public float AntiAlias_UVOffset_Vert
    {
        get
        {
            return _antiAlias_UVOffset_Vert;
        }
        set
        {
            _antiAlias_UVOffset_Vert = value;
        }
    }

    public bool AntiAlias_UVOffset_Vert_IsStyled
    {
        get
        {
            return _antiAlias_UVOffset_Vert_IsStyled;
        }
        set
        {
            _antiAlias_UVOffset_Vert_IsStyled = value;
        }
    }

    public float AntiAlias_UVOffset_Hori
    {
        get
        {
            return _antiAlias_UVOffset_Hori;
        }
        set
        {
            _antiAlias_UVOffset_Hori = value;
        }
    }

    public bool AntiAlias_UVOffset_Hori_IsStyled
    {
        get
        {
            return _antiAlias_UVOffset_Hori_IsStyled;
        }
        set
        {
            _antiAlias_UVOffset_Hori_IsStyled = value;
        }
    }

    public float AntiAlias_QuadOverlap
    {
        get
        {
            return _antiAlias_QuadOverlap;
        }
        set
        {
            _antiAlias_QuadOverlap = value;
        }
    }

    public bool AntiAlias_QuadOverlap_IsStyled
    {
        get
        {
            return _antiAlias_QuadOverlap_IsStyled;
        }
        set
        {
            _antiAlias_QuadOverlap_IsStyled = value;
        }
    }

    public float AntiAlias_QuadDepth
    {
        get
        {
            return _antiAlias_QuadDepth;
        }
        set
        {
            _antiAlias_QuadDepth = value;
        }
    }

    public bool AntiAlias_QuadDepth_IsStyled
    {
        get
        {
            return _antiAlias_QuadDepth_IsStyled;
        }
        set
        {
            _antiAlias_QuadDepth_IsStyled = value;
        }
    }

    public bool IsInteractable
    {
        get
        {
            return _isInteractable;
        }
        set
        {
            _isInteractable = value;
        }
    }

    public bool IsInteractable_IsStyled
    {
        get
        {
            return _isInteractable_IsStyled;
        }
        set
        {
            _isInteractable_IsStyled = value;
        }
    }

    public bool RaycastThroughTranspAreas
    {
        get
        {
            return _raycastThroughTranspAreas;
        }
        set
        {
            _raycastThroughTranspAreas = value;
        }
    }

    public bool RaycastThroughTranspAreas_IsStyled
    {
        get
        {
            return _raycastThroughTranspAreas_IsStyled;
        }
        set
        {
            _raycastThroughTranspAreas_IsStyled = value;
        }
    }

    public bool RaycastThroughAfterHandlingEvents
    {
        get
        {
            return _raycastThroughAfterHandlingEvents;
        }
        set
        {
            _raycastThroughAfterHandlingEvents = value;
        }
    }

    public bool RaycastThroughAfterHandlingEvents_IsStyled
    {
        get
        {
            return _raycastThroughAfterHandlingEvents_IsStyled;
        }
        set
        {
            _raycastThroughAfterHandlingEvents_IsStyled = value;
        }
    }

    public bool WhenMouseDrag_IgnoreOtherImages
    {
        get
        {
            return _whenMouseDrag_IgnoreOtherImages;
        }
        set
        {
            _whenMouseDrag_IgnoreOtherImages = value;
        }
    }

    public bool WhenMouseDrag_IgnoreOtherImages_IsStyled
    {
        get
        {
            return _whenMouseDrag_IgnoreOtherImages_IsStyled;
        }
        set
        {
            _whenMouseDrag_IgnoreOtherImages_IsStyled = value;
        }
    }

    internal bool StatesEnabled_IsStyled
    {
        get
        {
            return _statesEnabled_IsStyled;
        }
        set
        {
            _statesEnabled_IsStyled = value;
        }
    }

    public bool HasToggleOnStates
    {
        get
        {
            return _hasToggleOnStates;
        }
        set
        {
            _hasToggleOnStates = value;
        }
    }

    public bool HasToggleOnStates_IsStyled
    {
        get
        {
            return _hasToggleOnStates_IsStyled;
        }
        set
        {
            _hasToggleOnStates_IsStyled = value;
        }
    }

    public bool IsDisabled
    {
        get
        {
            return _isDisabled;
        }
        set
        {
            _isDisabled = value;
        }
    }

    public bool IsDisabled_IsStyled
    {
        get
        {
            return _isDisabled_IsStyled;
        }
        set
        {
            _isDisabled_IsStyled = value;
        }
    }

    public bool StateMirrors_IsStyled
    {
        get
        {
            return _stateMirrors_IsStyled;
        }
        set
        {
            _stateMirrors_IsStyled = value;
        }
    }

    public bool StateCursors_IsStyled
    {
        get
        {
            return _stateCursors_IsStyled;
        }
        set
        {
            _stateCursors_IsStyled = value;
        }
    }

    public bool WhenMouseDrag_ShowPressedCursor
    {
        get
        {
            return _whenMouseDrag_ShowPressedCursor;
        }
        set
        {
            _whenMouseDrag_ShowPressedCursor = value;
        }
    }

    public bool WhenMouseDrag_ShowPressedCursor_IsStyled
    {
        get
        {
            return _whenMouseDrag_ShowPressedCursor_IsStyled;
        }
        set
        {
            _whenMouseDrag_ShowPressedCursor_IsStyled = value;
        }
    }

    public bool IsBackground
    {
        get
        {
            // When the two serialized copies disagree, isBackground is taken as the truth and
            // copied over.
            if (_isBackground != isBackground)
            {
                _isBackground = isBackground;
            }
            return this._isBackground;
        }
        set
        {
            bool filter = (_isBackground == value) ? false : true;
            Changed = (Changed == true) ? true : filter;

            this._isBackground = value;
            isBackground = _isBackground;

            if (filter)
            {
                if (this.OnPropertyChanged != null)
                {
                    this.OnPropertyChanged(this, "IsBackground");
                }
            }
        }
    }


    //INIT: Constructor-like if its only creation called once
    private void Reset()
    {
        // Unity calls Reset when the component is added in the editor or reset from its menu, and
        // Awake calls it through Reset_Self for copies. It sets defaults, builds default slices
        // for new images, creates or reuses the zone object and its mesh, pushes the current
        // state's shader values, loads user scripts and finally raises OnObjectCreated.
        kissImage img = this;
        img._objectType = kissObjectType.Image;

        if (Application.isEditor)
        {
            // Registration happens only in the editor and adds one entry per Reset call.
            kissImage.CheckPrefabType.Add(this);
        }

        // Fixed to MultiQuad here, so the SingleQuad branch further down is not taken from Reset.
        img.PlaneType = kissImage.QuadStructure.MultiQuad;
        // An image without a parent is placed under kissUtility.activeTransform.
        Transform parent_tran = (img.Tran.parent == null) ? kissUtility.activeTransform : img.Tran.parent;
        img.Tran.parent = parent_tran;
        
        // Copies already carry slice data and a zone, so the default setup below is skipped for
        // them.
        if (img.isDuplicate == false)
        {
            // The style is only tested for null; both branches apply the same defaults.
            kissStyleImage style = kissStyleImage.GetStyle("Default/Image");

            if (style != null)
            {
                // Places the image one DepthStepAmount step along negative z from its parent, at
                // unit scale.
                img.Pos = new Vector3(0, 0, -(float)kissPrefs.DepthStepAmount.Value);
                img.Tran.localPosition = new Vector3(img.Pos.x, img.Pos.y, img.Pos.z);
                img.Tran.localScale = new Vector3(1f, 1f, 1f);
                
                if (img.Atlas == null)
                {
                    img.Atlas = Resources.Load("Textures/circle1", typeof(Texture2D)) as Texture2D;
                }
                // AddRegions reads Atlas.width and Atlas.height, so the fallback above must come
                // first; afterwards StateData[0].rc_FullArea holds the atlas size, which becomes
                // the starting Width and Height.
                kissImage.AddRegions(img);
                int width = (int)img.StateData[0].rc_FullArea.width;
                int height = (int)img.StateData[0].rc_FullArea.height;

                // Both axes start as ExpandToFill, so the first layout pass resizes the image to
                // its parent.
                img.ResizeWidthTo = ResizeTo.ExpandToFill;
                img.ResizeHeightTo = ResizeTo.ExpandToFill;
                img.Width = width;
                img.Height = height;

                // One entry is added to each of the two mirror lists together so they stay
                // parallel.
                Component cmp = null;
                img.StateMirrors.Add(cmp);
                MirrorTo mt = MirrorTo.Image;
                img.MirrorTos.Add(mt);
            }
            else
            {
                img.Pos = new Vector3(0, 0, -(float)kissPrefs.DepthStepAmount.Value);
                img.Tran.localPosition = new Vector3(img.Pos.x, img.Pos.y, img.Pos.z);
                img.Tran.localScale = new Vector3(1f, 1f, 1f);
                if (img.Atlas == null)
                {
                    img.Atlas = Resources.Load("Textures/circle1", typeof(Texture2D)) as Texture2D;
                }
                kissImage.AddRegions(img);
                int width = (int)img.StateData[0].rc_FullArea.width;
                int height = (int)img.StateData[0].rc_FullArea.height;

                img.ResizeWidthTo = ResizeTo.ExpandToFill;
                img.ResizeHeightTo = ResizeTo.ExpandToFill;
                img.Width = width;
                img.Height = height;

                Component cmp = null;
                img.StateMirrors.Add(cmp);
                MirrorTo mt = MirrorTo.Image;
                img.MirrorTos.Add(mt);
            }
        }
        
        // Recorded so Awake can later restore parenting from ParentLast.
        img.ParentTran = parent_tran;
        img.ParentLast = parent_tran;

        // The image takes its parent's layer; without a parent it uses layer 10.
        if (img.Tran.parent == null)
        {
            img.gameObject.layer = 10;
        }
        else
        {
            img.gameObject.layer = img.Tran.parent.gameObject.layer;
        }

        
        if (img.PlaneType == kissImage.QuadStructure.SingleQuad)
        {
            img.gameObject.AddComponent<MeshRenderer>();
            img.gameObject.AddComponent<MeshFilter>();
            kissImage.CreateMaterial(img);
            kissImage.CreateMesh(img);
            kissImage.Image_Texture_ReSize_ReDraw(img);
        }
        else if (PlaneType == kissImage.QuadStructure.MultiQuad)
        {
            // New images get a hidden child named after the image plus " Mesh Verts" holding the
            // zone, filter and renderer; copies reuse sliceZones[0], so a copy must already have
            // that zone.
            GameObject childGameObjectWithMeshes = null;
            kissImageZone img_zone = null;
            if (img.isDuplicate == false)
            {
                childGameObjectWithMeshes = new GameObject(img.name + " Mesh Verts");
                childGameObjectWithMeshes.transform.parent = img.Tran;

                if (img.HideMeshObject)
                {
                    childGameObjectWithMeshes.transform.hideFlags = HideFlags.HideInHierarchy;
                }

                img_zone = childGameObjectWithMeshes.AddComponent<kissImageZone>();
                img_zone.mesh_filt = childGameObjectWithMeshes.AddComponent<MeshFilter>();
                img_zone.mesh_rend = childGameObjectWithMeshes.AddComponent<MeshRenderer>();

                img.sliceZones.Add(img_zone);
            }
            else
            {
                childGameObjectWithMeshes = img.sliceZones[0].gameObject;
                if (childGameObjectWithMeshes != null)
                {

                    img_zone = childGameObjectWithMeshes.GetComponent<kissImageZone>();
                    img_zone.mesh_filt = childGameObjectWithMeshes.GetComponent<MeshFilter>();
                    img_zone.mesh_rend = childGameObjectWithMeshes.GetComponent<MeshRenderer>();

                    if (img.HideMeshObject)
                    {
                        childGameObjectWithMeshes.transform.hideFlags = HideFlags.HideInHierarchy;
                    }
                }

            }
                
                // The zone is initialised with this image before its mesh is built from it.
                img_zone.Mesh_Init(img);
                img_zone.Mesh_Create(img);
                // Copies this image's layer to the zone, which for Unique verts covers every zone.
                kissImage.ApplyLayerToZones(img);
                // The first refresh gives the new zone its shared atlas material.
                img.hasAtlasChanged = true;

                // Reads the current state's full-area shader data; StateData must cover
                // (int)CurrentState, and AddRegions fills ten entries for new images.
                kissImageData img_data = img.StateData[(int)img.CurrentState];
                kissImageShaderData shdr_data = img_data.sh_FullArea1;

                // The property block is created once; in both branches _desaturate and _brightness
                // are written before the block is applied to the zone renderer, so the state's
                // look shows without changing the material.
                if (img_zone.props_block == null)
                {
                    img_zone.props_block = new MaterialPropertyBlock();
                    img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                    img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
                }
                else
                {
                    img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                    img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
                }

                img_zone.mesh_rend.SetPropertyBlock(img_zone.props_block);

        }

        // Hides the Transform in the inspector when HideTransform is set.
        if (img.HideTransform == true)
        {
            this.transform.hideFlags = HideFlags.HideInInspector;
        }

        // For copies, child objects are reset recursively and the shader state is pushed again.
        if (img.isDuplicate)
        {
            kissUtility.Reset_Children_Recursive(img.Tran);
            kissImage.Update_ShaderFX(img);
        }
        
        // Asks Start to run one layout pass for this image.
        img.OnStart_RecalcChildren = true;

        kissImage.UserScripts_Reload(img);

        this.wasInitialized = true;
        // Stores this object's instance ID and the current library version on the image.
        img.InstanceID = this.GetInstanceID();
        img.Version = kissUtility.GetVersion().ToString();

        // The copy flag moves into hct_wasDuplicated and is cleared, so later passes do not treat
        // the image as a copy again.
        img.hct_wasDuplicated = img.isDuplicate;
        img.isDuplicate = false;


        // Raised last so listeners receive a fully built image.
        if (kissObject.OnObjectCreated != null)
        {
            kissObject.OnObjectCreated(this);
        }
    }

    /// <summary>
    /// Unity calls Awake when the object loads or is instantiated, and under ExecuteInEditMode also
    /// in the editor. It restores the parent link, repairs cached zone components, decides whether
    /// this object is a copy and if so rebuilds it through Reset, then pushes the current state's
    /// desaturate and brightness values to zone 0.
    /// </summary>
    private void Awake()
    {
        

        // _img is not serialized, so it is set again on every load.
        if (_img == null)
        {
            _img = this;
        }
        _img._objectType = kissObjectType.Image;
        //
        // Restore parenting!
        //
        if (_img.ParentLast == null)
        {
            _img.ParentLast = _img.Tran.parent;
        }

        Transform parent_tran = _img.ParentLast;

        // When an image is being instantiated with no remembered parent, it is parented as Reset
        // does, and the parent's node runs discovery if it is not yet linked to a parent of its
        // own.
        if (parent_tran == null && kissUtility.isInstantiating == true)
        {
            parent_tran = (_img.Tran.parent == null) ? kissUtility.activeTransform : _img.Tran.parent;
            transform.parent = parent_tran;
            if (parent_tran != null)
            {
                kissObject koParent = parent_tran.GetComponent<kissObject>();
                if (koParent != null)
                {
                    kissNode node = koParent.Node;
                    if (koParent.Node.Parent == null)
                    {
                        koParent.Node.DoDiscovery(koParent);
                    }
                }
            }
            _img.ParentLast = parent_tran;
        }

        // Counts zones lacking both a material and a mesh; nine such zones are one of the two
        // signals of a copy checked below.
        int object_count = 0;
        if (Application.isEditor)
        {
            for (int i = 0; i < _img.sliceZones.Count; i++)
            {
                kissImageZone img_zone = _img.sliceZones[i];
                if (_img.HideMeshObject)
                {
                    img_zone.transform.hideFlags = HideFlags.HideInHierarchy;
                }

                // Cached renderer and filter references are refetched from the zone when missing.
                MeshRenderer cmpR = img_zone.mesh_rend;
                if (cmpR == null)
                {
                    cmpR = img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
                }

                MeshFilter cmpMF = img_zone.mesh_filt;
                if (cmpMF == null)
                {
                    cmpMF = img_zone.mesh_filt = img_zone.GetComponent<MeshFilter>();
                }
                if (cmpR.sharedMaterial == null && cmpMF.sharedMesh == null)
                {
                    object_count++;
                }
            }


            // Logs only for images that finished Reset earlier, so a brand new image without an
            // atlas is not reported.
            if (_img.Atlas == null && _img.wasInitialized)
            {
                Debug.Log("kissImage Atlas Texture no longer present for:  `" + _img.name+"`", _img);
            }

            // An image that never completed Reset gets a full refresh and a child layout pass.
            if (_img.wasInitialized == false)
            {
                _img.OnStart_RecalcChildren = true;
                _img.Changed = true;
                _img.ForceRefresh = true;
            }

            // Inserted at the front, so the most recently awakened image comes first in both
            // lists.
            kissImage.CheckPrefabType.Insert(0, this);
            kissImage.Editor_CheckWireframe.Insert(0, this);
     
        }

        // A nonzero result from kissUtility.kissImages_FindInstanceID, or nine empty zones, marks
        // the image as a copy: its clipping registration is removed and added again, and Reset
        // rebuilds it with isDuplicate set so the existing zone is reused.
        int id = kissUtility.kissImages_FindInstanceID(_img);
        if (id != 0 || object_count==9)
        {
            _img.isDuplicate = true;

            kissUtility.RemoveClipping(_img);
            kissUtility.AddClipping(_img);

            _img.Reset_Self();
        }


        // Fills InstanceID for images that have none stored yet.
        if (this.InstanceID == 0)
        {
            this.InstanceID = this.GetInstanceID();
        }

        // Force reset colors & stateData for sceneView.
        if (_img.sliceZones.Count > 0)
        {
            kissImageZone img_zone = _img.sliceZones[0];
            // Indexing StateData with CurrentState expects the slice data to cover that state.
            kissImageData data = _img.StateData[(int)_img.CurrentState];
            kissImageShaderData shdr_data = data.sh_FullArea1;
            if (img_zone.mesh_rend == null)
            {
                img_zone.mesh_rend = img_zone.gameObject.GetComponent<MeshRenderer>();
            }

            // The zone falls back to the image's atlas, or to the default circle texture when the
            // image has none either.
            if (img_zone.Atlas == null)
            {
                if (_img.Atlas == null)
                {
                    img_zone.Atlas = Resources.Load("Textures/circle1", typeof(Texture2D)) as Texture2D;
                }
                else
                {
                    img_zone.Atlas = _img.Atlas;
                }
            }

            if (img_zone.props_block == null)
            {
                img_zone.props_block = new MaterialPropertyBlock();
                img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
            }
            else
            {
                img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
            }

            img_zone.mesh_rend.SetPropertyBlock(img_zone.props_block);
        }
    }

    /// <summary>
    /// Runs once before the first frame update, and in the editor under ExecuteInEditMode. It fixes
    /// the object type and resize modes, runs the layout pass requested by Reset or Awake, and
    /// applies the current state's shader values.
    /// </summary>
    private void Start()
    {

        if (_img == null)
        {
            _img = this;
        }

        if (_img.ObjectType != kissObjectType.Image)
        {
            _img.ObjectType = kissObjectType.Image;
        }

        // Images do not use AspectRatio; it is replaced by the image-only TextureSize mode, so the
        // image takes the atlas size instead.
        if (_img.ResizeWidthTo == ResizeTo.AspectRatio)
        {
            _img.ResizeWidthTo = (ResizeTo)ImageResizeTo.TextureSize;
        }
        if (_img.ResizeHeightTo == ResizeTo.AspectRatio)
        {
            _img.ResizeHeightTo = (ResizeTo)ImageResizeTo.TextureSize;
        }

        // The flag is cleared before recalculating, so each request produces one pass.
        if (_img.OnStart_RecalcChildren)
        {
            _img.OnStart_RecalcChildren = false;
            if (kissPrefs.AutoDepthSorting)
            {
                // With auto depth sorting every kissCamera refreshes depth;
                // Resources.FindObjectsOfTypeAll also returns inactive objects. Without it,
                // recalculation starts at the grandparent node when there is one, otherwise at the
                // parent, otherwise at this node.
                kissCamera[] cams = (kissCamera[])Resources.FindObjectsOfTypeAll(typeof(kissCamera));
                foreach (kissCamera cam in cams)
                {
                    cam.Refresh_Depth();
                }
            }
            else if (_img.Node.Parent != null)
            {
                if (_img.Node.Parent.Parent != null)
                {
                    kissUtility.ReCalculate_Children(_img.Node.Parent.Parent);
                }
                else
                {
                    kissUtility.ReCalculate_Children(_img.Node.Parent);
                }
            }
            else
            {
                kissUtility.ReCalculate_Children(_img.Node);
            }
        }

        // Pushes the current state's UVs, colors and shader values to the zones.
        _img.Update_State();
    }



    private void OnEnable()
    {
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Raises OnObjectDestroyed, then flags the parent node to rediscover its children and queues
    /// the parent object in kissRaycast.refresh_list, so both are rebuilt without this image.
    /// </summary>
    private void OnDestroy()
    {
        if (kissObject.OnObjectDestroyed != null)
        {
            kissObject.OnObjectDestroyed(this);
        }

        if (this.Node.Parent != null)
        {
            this.Node.Parent.Queue_ReDiscoverChildren = true;
            kissRaycast.refresh_list.Enqueue(this.Node.Parent.obj);
        }
    }

    /// <summary>
    /// Public entry to Reset, used by Awake to rebuild copies.
    /// </summary>
    public void Reset_Self()
    {
        Reset();
    }

    /// <summary>
    /// Clears the copy flag so a reloaded image is not treated as a duplicate.
    /// </summary>
    internal void OnReloaded()
    {
        this.isDuplicate = false;
    }


    /// <summary>
    /// Creates or completes an image under parent_tran. Unless this is a drag-and-drop, a parent
    /// that is unknown or a text object aborts with a warning and leaves go unchanged. A null go is
    /// replaced by a new GameObject named sObjectName under the parent and returned to the caller
    /// through ref; an existing kissImage on go is reused rather than added twice.
    /// </summary>
    public static void Create_kissImage(bool isDragDrop, Transform parent_tran, string sObjectName, ref GameObject go)
    {
        kissObjectType kot = kissObjectType.Unknown;

        Component parent_comp = null;

        kissUtility.GetObjectType(parent_tran, ref kot, ref parent_comp);


        
        // Drag-and-drop skips the parent type check, so any parent is accepted on that path.
        if (isDragDrop == false)
        {
            if (kot == kissObjectType.Unknown || kot == kissObjectType.Text)
            {
                Debug.LogWarning("Aborting: kissImage needs a parent of type kissCamera/kissGroup/kissLayout/kissImage");
                return;
            }
        }
        

        
        if (go == null)
        {
            go = new GameObject(sObjectName);
            go.transform.parent = parent_tran;
        }
       
        kissImage img = go.GetComponent<kissImage>();
        if (img == null)
        {
            img = go.AddComponent<kissImage>();
        }
        kissUtility.AddResizedByContent(img);
        img.Refresh();

        
    }

    //INIT: setup a default nineslice image
    public static void AddRegions(kissImage img)
    {
        // Replaces StateData with ten entries (i from 0 to 9). Entry 0 gets a working 3x3 layout
        // cut from a small region starting at (padLeft, padTop); the other entries get placeholder
        // rectangles and slice offsets of -1. Adjacent slices share one pixel: with pads of 40,
        // TopLeft covers columns 40 to 50 and Top starts at column 50.
        img.StateData.Clear();
        // Atlas must be non-null here; Reset loads a fallback before calling.
        float image_Width = img.Atlas.width;
        float image_Height = img.Atlas.height;

        for (int i = 0; i <= 9; i++)
        {
            kissImageData img_sliceData = new kissImageData();
            //even non-nineslice images have rc_FullArea
            img_sliceData.rc_FullArea.x = padLeft;
            img_sliceData.rc_FullArea.y = padTop;

            // Only entry 0 gets the atlas size as its full area; the others keep zero width and
            // height.
            if (i == 0)
            {
                img_sliceData.rc_FullArea.width = image_Width;
                img_sliceData.rc_FullArea.height = image_Height;
            }
            
            // Every edge and the middle start as Stretch, so NineSlice_Draw scales rather than
            // repeats them.
            img_sliceData.ts_Top = kissImageData.FillMethod.Stretch;
            img_sliceData.ts_Bottom = kissImageData.FillMethod.Stretch;
            img_sliceData.ts_Left = kissImageData.FillMethod.Stretch;
            img_sliceData.ts_Right = kissImageData.FillMethod.Stretch;
            img_sliceData.ts_Middle = kissImageData.FillMethod.Stretch;

            
            if (i == 0)
            {
                img_sliceData.rc_TopLeft.x = padLeft;
                img_sliceData.rc_TopLeft.y = padTop;
                img_sliceData.rc_TopLeft.width = 11;
                img_sliceData.rc_TopLeft.height = 11;
                // The left and top slice offsets take the corner's width and height, 11 each.
                img_sliceData.SliceLeft_OffsetX = img_sliceData.rc_TopLeft.width;
                img_sliceData.SliceLeft_OffsetY = img_sliceData.SliceLeft_OffsetX;

                img_sliceData.SliceTop_OffsetY = img_sliceData.rc_TopLeft.height;
                img_sliceData.SliceTop_OffsetX = img_sliceData.SliceTop_OffsetY;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_TopLeft.x = padLeft;
                img_sliceData.rc_TopLeft.y = padTop;

                img_sliceData.SliceLeft_OffsetX = -1;
                img_sliceData.SliceLeft_OffsetY = -1;

                img_sliceData.SliceTop_OffsetY = -1;
                img_sliceData.SliceTop_OffsetX = -1;
            }
            
            //T
            if (i == 0)
            {
                // Top starts on TopLeft's last column: 40 + 11 - 1 = 50, spans 4 columns (50 to
                // 53) and matches the corner's height of 11.
                img_sliceData.rc_Top.x = img_sliceData.rc_TopLeft.x + img_sliceData.rc_TopLeft.width - 1;
                img_sliceData.rc_Top.y = padTop;
                img_sliceData.rc_Top.width = 4;
                img_sliceData.rc_Top.height = img_sliceData.rc_TopLeft.height;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_Top.x = padLeft - 1;
                img_sliceData.rc_Top.y = padTop;
                img_sliceData.rc_Top.width = 2;
            }

            
            //TR
            if (i == 0)
            {
                // TopRight starts on Top's last column, 50 + (4 - 1) = 53, and its width of 11
                // becomes the right slice offset.
                img_sliceData.rc_TopRight.x = img_sliceData.rc_Top.x + (img_sliceData.rc_Top.width - 1);
                img_sliceData.rc_TopRight.y = padTop;
                img_sliceData.rc_TopRight.width = 11;
                img_sliceData.rc_TopRight.height = img_sliceData.rc_Top.height;

                img_sliceData.SliceRight_OffsetX = img_sliceData.rc_TopRight.width;
                img_sliceData.SliceRight_OffsetY = img_sliceData.SliceRight_OffsetX;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_TopRight.x = padLeft;
                img_sliceData.rc_TopRight.y = padTop;

                img_sliceData.SliceRight_OffsetX = -1;
                img_sliceData.SliceRight_OffsetY = -1;
            }
                        
            //LE
            if (i == 0)
            {
                img_sliceData.rc_Left.x = img_sliceData.rc_TopLeft.x;
                // Left starts on TopLeft's last row, 40 + 11 - 1 = 50, keeps the corner's width of
                // 11 and is 4 rows high.
                img_sliceData.rc_Left.y = img_sliceData.rc_TopLeft.y + img_sliceData.rc_TopLeft.height - 1;
                img_sliceData.rc_Left.width = img_sliceData.rc_TopLeft.width;
                img_sliceData.rc_Left.height = 4;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_Left.x = padLeft;
                img_sliceData.rc_Left.y = padTop - 1;
                img_sliceData.rc_Left.height = 2;
            }
            
            if (i == 0)
            {
                //M
                img_sliceData.rc_Middle.x = img_sliceData.rc_Top.x;
                // Middle takes Top's columns and Left's rows: x 50, y 50, 4 by 4.
                img_sliceData.rc_Middle.y = img_sliceData.rc_Left.y;
                img_sliceData.rc_Middle.width = img_sliceData.rc_Top.width;
                img_sliceData.rc_Middle.height = img_sliceData.rc_Left.height;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_Middle.x = padLeft - 1;
                img_sliceData.rc_Middle.y = padTop - 1;
                img_sliceData.rc_Middle.width = 2 ;
                img_sliceData.rc_Middle.height = 2 ;
            }

            //R
            if (i == 0)
            {
                // Right starts on Middle's last column, 50 + 3 = 53, with Middle's rows and
                // TopRight's width of 11.
                img_sliceData.rc_Right.x = img_sliceData.rc_Middle.x + (img_sliceData.rc_Middle.width - 1);
                img_sliceData.rc_Right.y = img_sliceData.rc_Middle.y;
                img_sliceData.rc_Right.width = img_sliceData.rc_TopRight.width;
                img_sliceData.rc_Right.height = img_sliceData.rc_Middle.height;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_Right.x = padLeft;
                img_sliceData.rc_Right.y = padTop - 1;
                img_sliceData.rc_Right.height = 2;
            }
            



            if (i == 0)
            {
                img_sliceData.rc_BottomLeft.x = img_sliceData.rc_Left.x;
                // BottomLeft starts on Left's last row, 50 + 3 = 53, and is 11 high; that height
                // becomes the bottom slice offset.
                img_sliceData.rc_BottomLeft.y = img_sliceData.rc_Left.y + (img_sliceData.rc_Left.height - 1);
                img_sliceData.rc_BottomLeft.width = img_sliceData.rc_Left.width;
                img_sliceData.rc_BottomLeft.height = 11;

                img_sliceData.SliceBottom_OffsetY = img_sliceData.rc_BottomLeft.height;
                img_sliceData.SliceBottom_OffsetX = img_sliceData.SliceBottom_OffsetY;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_BottomLeft.x = padLeft;
                img_sliceData.rc_BottomLeft.y = padTop;

                img_sliceData.SliceBottom_OffsetY = -1;
                img_sliceData.SliceBottom_OffsetX = -1;
            }

            if (i == 0)
            {
                // Bottom sits under Middle: x 50, y 53, 4 wide and 11 high.
                img_sliceData.rc_Bottom.x = img_sliceData.rc_Middle.x;
                img_sliceData.rc_Bottom.y = img_sliceData.rc_BottomLeft.y;
                img_sliceData.rc_Bottom.width = img_sliceData.rc_Middle.width;
                img_sliceData.rc_Bottom.height = img_sliceData.rc_BottomLeft.height;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_Bottom.x = padLeft - 1;
                img_sliceData.rc_Bottom.y = padTop;
                img_sliceData.rc_Bottom.width = 2;
            }

            if (i == 0)
            {
                //BR
                img_sliceData.rc_BottomRight.x = img_sliceData.rc_Right.x;
                img_sliceData.rc_BottomRight.y = img_sliceData.rc_Bottom.y;
                img_sliceData.rc_BottomRight.width = img_sliceData.rc_Right.width;
                img_sliceData.rc_BottomRight.height = img_sliceData.rc_Bottom.height;
            }
            else//other states will inherit these slices from the image :)
            {
                img_sliceData.rc_BottomRight.x = padLeft;
                img_sliceData.rc_BottomRight.y = padTop;
            }

            
            // Every region of every entry starts with plain white From and To colors and a
            // top-to-bottom gradient at 90 degrees.
            img_sliceData.sh_FullArea1 = new kissImageShaderData();
            img_sliceData.sh_FullArea1.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_FullArea1.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_FullArea1.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_FullArea1.GradientAngle = 90;

            img_sliceData.sh_FullArea2 = new kissImageShaderData();
            img_sliceData.sh_FullArea2.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_FullArea2.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_FullArea2.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_FullArea2.GradientAngle = 90;

            img_sliceData.sh_TopLeft = new kissImageShaderData();
            img_sliceData.sh_TopLeft.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_TopLeft.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_TopLeft.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_TopLeft.GradientAngle = 90;

            img_sliceData.sh_Top = new kissImageShaderData();
            img_sliceData.sh_Top.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_Top.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_Top.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_Top.GradientAngle = 90;

            img_sliceData.sh_TopRight = new kissImageShaderData();
            img_sliceData.sh_TopRight.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_TopRight.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_TopRight.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_TopRight.GradientAngle = 90;

            img_sliceData.sh_Left = new kissImageShaderData();
            img_sliceData.sh_Left.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_Left.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_Left.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_Left.GradientAngle = 90;

            img_sliceData.sh_Middle = new kissImageShaderData();
            img_sliceData.sh_Middle.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_Middle.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_Middle.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_Middle.GradientAngle = 90;

            img_sliceData.sh_Right = new kissImageShaderData();
            img_sliceData.sh_Right.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_Right.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_Right.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_Right.GradientAngle = 90;

            img_sliceData.sh_BottomLeft = new kissImageShaderData();
            img_sliceData.sh_BottomLeft.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_BottomLeft.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_BottomLeft.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_BottomLeft.GradientAngle = 90;

            img_sliceData.sh_Bottom = new kissImageShaderData();
            img_sliceData.sh_Bottom.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_Bottom.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_Bottom.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_Bottom.GradientAngle = 90;

            img_sliceData.sh_BottomRight = new kissImageShaderData();
            img_sliceData.sh_BottomRight.From = new Color(1, 1, 1, 1);
            img_sliceData.sh_BottomRight.To = new Color(1, 1, 1, 1);
            img_sliceData.sh_BottomRight.GradientDir = kissImageData.GradientDirection.TopToBottom;
            img_sliceData.sh_BottomRight.GradientAngle = 90;


            // One cursor slot and one hotspot are appended per state entry, ten per call.
            img.stateCursors.Add(null);
            img.stateCursorHotspots.Add(new Vector2());


            //_disabled state - enabled by default so user sees it in userinterface
            if ((i % 5) == 0)
            {
                // True for i = 0 and i = 5 only; the other eight entries start disabled.
                img_sliceData.isStateEnabled = true;
            }
            img.StateData.Add(img_sliceData);
        }
        // The minimum size is the two corners together, 11 + 11 = 22 pixels each way, so clamping
        // keeps both corners whole.
        img.WidthMin = (int)(img.StateData[0].rc_TopLeft.width + img.StateData[0].rc_TopRight.width);
        img.HeightMin = (int)(img.StateData[0].rc_TopLeft.height + img.StateData[0].rc_BottomLeft.height);
    }
    
    /// <summary>
    /// Rebuilds the SingleQuad mesh on this object's MeshFilter as one quad the size of
    /// StateData[0].rc_FullArea with its origin at the bottom-left. It returns without a filter and
    /// creates a mesh when the filter has none. UVs cover 0 to 1, and the triangles 0-1-2 and 2-3-0
    /// join bl, tl, tr and tr, br, bl.
    /// </summary>
    public static void CreateMesh(kissImage img)
    {
        MeshFilter mf = img.gameObject.GetComponent<MeshFilter>();
        if (mf == null)
        {
            Debug.Log(" img filter is null");
            return;
        }
        Mesh m = mf.sharedMesh;

        if (m == null)
        {
            Debug.Log(" img mesh is null");
            mf.sharedMesh = new Mesh();
            m = mf.sharedMesh;
        }

        // Clearing first drops any previous vertex, UV and index data before the new arrays are
        // assigned.
        m.Clear();
        m.name = "kissImage Plane";
        int width = (int)img.StateData[0].rc_FullArea.width;
        int height = (int)img.StateData[0].rc_FullArea.height;
        
        m.vertices = new Vector3[] {
										new Vector3(0+0, 0+0, 0), //bl
										new Vector3(0+0, height, 0), //tl
										new Vector3(width, height, 0), // tr
										new Vector3(width, 0+0, 0), //br
									};
        

        m.uv = new Vector2[] {
									new Vector2 (0, 0),   //bl
									new Vector2 (0f, 1f), //tl
									new Vector2 (1f, 1),  //tr
									new Vector2 (1f, 0),  //br
								};

        m.triangles = new int[] { 0, 1, 2, 2, 3, 0 };

        m.RecalculateBounds();
    }

    /// <summary>
    /// Gives the SingleQuad renderer its own copy of the Resources material "Materials/kissImage
    /// Material" with Atlas as main texture. Without a renderer it logs and returns; any error
    /// while loading or copying is swallowed and leaves the renderer's material as it was.
    /// </summary>
    public static void CreateMaterial(kissImage img)
    {
        MeshRenderer mr = img.GetComponent<MeshRenderer>();

        if (mr == null)
        {
            Debug.Log(" img renderer is null");
            return;
        }


        try
        {
            Material mat = new Material(Resources.Load("Materials/kissImage Material", typeof(Material)) as Material);
            mat.mainTexture = img.Atlas;
            mr.sharedMaterial = mat;
        }

        catch
        {
        }
    }

    /// <summary>
    /// Any action other than Add removes the source.
    /// </summary>
    public void Clipping(galneZo.CollectionAction Action, kissObject navClippedBy)
    {
        if (Action == galneZo.CollectionAction.Add)
        {
            kissImage.ClippingBy_Add(this, navClippedBy);
        }
        else
        {
            kissImage.ClippingBy_Remove(this, navClippedBy);
        }
    }

    /// <summary>
    /// Transform-keyed variant; entries added through it are matched by their source transform.
    /// </summary>
    public void Hiding(galneZo.CollectionAction Action, Transform SrcOfHiding)
    {
        if (Action == galneZo.CollectionAction.Add)
        {
            kissImage.HiddenBy_Add(this, SrcOfHiding);
        }
        else
        {
            kissImage.HiddenBy_Remove(this, SrcOfHiding);
        }
    }

    /// <summary>
    /// Object-keyed variant; entries added through it are matched by their kissObject.
    /// </summary>
    public void Hiding(galneZo.CollectionAction Action, kissObject SrcOfHiding)
    {
        if (Action == galneZo.CollectionAction.Add)
        {
            kissImage.HiddenBy_Add(this, SrcOfHiding);
        }
        else
        {
            kissImage.HiddenBy_Remove(this, SrcOfHiding);
        }
    }

    /// <summary>
    /// Appends one ClippedBy entry for a camera, group, layout or image source and ignores other
    /// object types. Camera bounds are computed in world units right away; the other kinds start
    /// with a local rectangle (0, 0, Width, Height) and get world bounds the next time
    /// ClippedBy_CheckForUpdates runs.
    /// </summary>
    public static void ClippingBy_Add(kissImage img, kissObject navClippedBy)
    {

        if (navClippedBy.ObjectType == galneZo.kissObjectType.Camera)
        {
            kissClippedBy kclip = new kissClippedBy();
            // The bounds are written in place through ref into the new entry before it is added.
            kissImage.ClipBounds_ReCalculate_ForCamera(img, navClippedBy as kissCamera, ref kclip.bounds);
            kclip.source = navClippedBy.Tran;
            kclip.type = navClippedBy.ObjectType;
            kclip.comp = navClippedBy;
            kclip.tran = navClippedBy.Tran;
            img.ClippedBy.Add(kclip);
            return;
        }


        if (navClippedBy.ObjectType == galneZo.kissObjectType.Group)
        {
            kissClippedBy kclip = new kissClippedBy();
            kclip.bounds = new Rect(0, 0, (navClippedBy as kissGroup).Width, (navClippedBy as kissGroup).Height);

            kclip.source = navClippedBy.Tran;
            kclip.type = kissObjectType.Group;
            kclip.comp = navClippedBy;
            kclip.tran = navClippedBy.Tran;
            img.ClippedBy.Add(kclip);
            return;
        }


        if (navClippedBy.ObjectType == galneZo.kissObjectType.Layout)
        {
            kissClippedBy kclip = new kissClippedBy();
            kissLayout lay = navClippedBy as kissLayout;
            kclip.bounds = new Rect(0, 0, lay.Width, lay.Height);

            kclip.source = navClippedBy.Tran;
            kclip.type = navClippedBy.ObjectType;
            kclip.comp = navClippedBy;
            kclip.tran = navClippedBy.Tran;
            img.ClippedBy.Add(kclip);
            return;
        }


        if (navClippedBy.ObjectType == galneZo.kissObjectType.Image)
        {
            kissClippedBy kclip = new kissClippedBy();
            kclip.bounds = new Rect(0, 0, (navClippedBy as kissImage).Width, (navClippedBy as kissImage).Height);

            kclip.source = navClippedBy.Tran;
            kclip.type = navClippedBy.ObjectType;
            kclip.comp = navClippedBy;
            kclip.tran = navClippedBy.Tran;
            img.ClippedBy.Add(kclip);
            return;
        }

    }

    /// <summary>
    /// Adds a transform-keyed hide entry when tHideSrc carries a kissCamera, kissGroup, kissLayout
    /// or kissImage, tested in that order; all four branches store the same data. A transform
    /// already listed returns early, and one with none of these components is ignored.
    /// </summary>
    public static void HiddenBy_Add(kissImage img, Transform tHideSrc)
    {
        kissCamera koCam = tHideSrc.GetComponent<kissCamera>();
        kissGroup koGrp = tHideSrc.GetComponent<kissGroup>();
        kissLayout koLay = tHideSrc.GetComponent<kissLayout>();
        kissImage koImg = tHideSrc.GetComponent<kissImage>();

        // The duplicate check runs after the four component lookups and before any entry is
        // created.
        int i = kissImage.HiddenBy_FindIndex(img, tHideSrc);
        if (i >= 0)
        {
            return;
        }

        if (koCam != null)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.source = tHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }

        if (koGrp != null)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.source = tHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }

        if (koLay != null)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.source = tHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }

        if (koImg != null)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.source = tHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }
    }

    /// <summary>
    /// Object-keyed variant: stores the kissObject in obj rather than a transform, so it is found
    /// and removed only through the kissObject overloads; camera, group, layout and image sources
    /// are added, other types ignored.
    /// </summary>
    public static void HiddenBy_Add(kissImage img, kissObject objHideSrc)
    {
        int i = kissImage.HiddenBy_FindIndex(img, objHideSrc);
        if (i >= 0)
        {
            return;
        }
        
        if (objHideSrc.ObjectType == galneZo.kissObjectType.Camera)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.obj = objHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }


        if (objHideSrc.ObjectType == galneZo.kissObjectType.Group)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.obj = objHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }


        if (objHideSrc.ObjectType == galneZo.kissObjectType.Layout)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.obj = objHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }


        if (objHideSrc.ObjectType == galneZo.kissObjectType.Image)
        {
            kissHiddenBy hidden_by_obj = new kissHiddenBy();

            hidden_by_obj.obj = objHideSrc;
            hidden_by_obj.enabled = true;
            img.HiddenBy.Add(hidden_by_obj);
            return;
        }
    }

    /// <summary>
    /// Removes the entry whose source is the clipper's transform; the range check also rejects the
    /// -1 returned on a miss.
    /// </summary>
    public static void ClippingBy_Remove(kissImage img, kissObject navClippedBy)
    {
        int pos = ClippedBy_Find(img, navClippedBy.Tran);
        if (pos >= 0 && pos < img.ClippedBy.Count)
        {
            img.ClippedBy.RemoveAt(pos);
        }
    }

    /// <summary>
    /// Removes the entry added for this transform; object-keyed entries are not matched here.
    /// </summary>
    public static void HiddenBy_Remove(kissImage img, Transform tHide)
    {
        int pos = kissImage.HiddenBy_FindIndex(img, tHide);
        if (pos >= 0 && pos < img.HiddenBy.Count)
        {
            img.HiddenBy.RemoveAt(pos);
        }
    }

    /// <summary>
    /// Removes the entry added for this kissObject; transform-keyed entries are not matched here.
    /// </summary>
    public static void HiddenBy_Remove(kissImage img, kissObject objHide)
    {
        int pos = kissImage.HiddenBy_FindIndex(img, objHide);
        if (pos >= 0 && pos < img.HiddenBy.Count)
        {
            img.HiddenBy.RemoveAt(pos);
        }
    }

    /// <summary>
    /// Writes the camera's clip rectangle in world units into rcClipping and leaves it unchanged
    /// when src_cam is null. The lower-left corner is the transform position minus the pivot
    /// shifted by PivotOffset; with padding clipping on, each padding counts as at least 0 and is
    /// cut from its side. Example: position x 100, Pivot.x 50, PivotOffset.x 0, Padding.left 10 and
    /// right 5, Width 300 give x 60 and width 285.
    /// </summary>
    public static void ClipBounds_ReCalculate_ForCamera(kissImage img, kissCamera src_cam, ref Rect rcClipping)
    {
        if (src_cam == null)
        {
            return;
        }

        // Background images ignore the padding when the source's ClipBackgroundsWithPadding is
        // off, so they clip to the full rectangle.
        bool bDoClipping = src_cam.ClipWithPadding;
        if (bDoClipping)
        {
            if (img.isBackground)
            {
                if (src_cam.ClipBackgroundsWithPadding == false)
                {
                    bDoClipping = false;
                }
            }
        }

        if (bDoClipping)
        {
            // Pivot and PivotOffset are truncated to whole pixels before subtracting, while the
            // position keeps its fraction.
            rcClipping.x = src_cam.Tran.position.x - ((int)src_cam.Pivot.x - (int)src_cam.PivotOffset.x) + Mathf.Max(src_cam.Padding.left, 0);
            rcClipping.y = src_cam.Tran.position.y - ((int)src_cam.Pivot.y - (int)src_cam.PivotOffset.y) + Mathf.Max(src_cam.Padding.bottom, 0);
            rcClipping.width = src_cam.Width - Mathf.Max(src_cam.Padding.right, 0) - Mathf.Max(src_cam.Padding.left, 0);
            rcClipping.height = src_cam.Height - Mathf.Max(src_cam.Padding.top, 0) - Mathf.Max(src_cam.Padding.bottom, 0);
        }
        else
        {
            rcClipping.x = src_cam.Tran.position.x - ((int)src_cam.Pivot.x - (int)src_cam.PivotOffset.x);
            rcClipping.y = src_cam.Tran.position.y - ((int)src_cam.Pivot.y - (int)src_cam.PivotOffset.y);
            rcClipping.width = src_cam.Width;
            rcClipping.height = src_cam.Height;
        }
    }

    /// <summary>
    /// Same computation as the camera version, using the group's position, pivot, padding and size.
    /// </summary>
    public static void ClipBounds_ReCalculate_ForGroup(kissImage img, kissGroup src_grp, ref Rect rcClipping)
    {
        if (src_grp == null)
        {
            return;
        }

        bool bDoClipping = src_grp.ClipWithPadding;
        if (bDoClipping)
        {
            if (img.isBackground)
            {
                if (src_grp.ClipBackgroundsWithPadding == false)
                {
                    bDoClipping = false;
                }
            }
        }

        if (bDoClipping)
        {
            rcClipping.x = src_grp.Tran.position.x - ((int)src_grp.Pivot.x - (int)src_grp.PivotOffset.x) + Mathf.Max(src_grp.Padding.left, 0);
            rcClipping.y = src_grp.Tran.position.y - ((int)src_grp.Pivot.y - (int)src_grp.PivotOffset.y) + Mathf.Max(src_grp.Padding.bottom, 0);
            rcClipping.width = src_grp.Width - Mathf.Max(src_grp.Padding.right, 0) - Mathf.Max(src_grp.Padding.left, 0);
            rcClipping.height = src_grp.Height - Mathf.Max(src_grp.Padding.top, 0) - Mathf.Max(src_grp.Padding.bottom, 0);
        }
        else
        {
            rcClipping.x = src_grp.Tran.position.x - ((int)src_grp.Pivot.x - (int)src_grp.PivotOffset.x);
            rcClipping.y = src_grp.Tran.position.y - ((int)src_grp.Pivot.y - (int)src_grp.PivotOffset.y);
            rcClipping.width = src_grp.Width;
            rcClipping.height = src_grp.Height;
        }
    }

    /// <summary>
    /// Same computation as the camera version, using the layout's position, pivot, padding and
    /// size.
    /// </summary>
    public static void ClipBounds_ReCalculate_ForLayout(kissImage img, kissLayout src_lo, ref Rect rcClipping)
    {
        if (src_lo == null)
        {
            return;
        }

        bool bDoClipping = src_lo.ClipWithPadding;
        if (bDoClipping)
        {
            if (img.isBackground)
            {
                if (src_lo.ClipBackgroundsWithPadding == false)
                {
                    bDoClipping = false;
                }
            }
        }

        if (bDoClipping)
        {
            rcClipping.x = src_lo.Tran.position.x - ((int)src_lo.Pivot.x - (int)src_lo.PivotOffset.x) + Mathf.Max(src_lo.Padding.left, 0);
            rcClipping.y = src_lo.Tran.position.y - ((int)src_lo.Pivot.y - (int)src_lo.PivotOffset.y) + Mathf.Max(src_lo.Padding.bottom, 0);
            rcClipping.width = src_lo.Width - Mathf.Max(src_lo.Padding.right, 0) - Mathf.Max(src_lo.Padding.left, 0);
            rcClipping.height = src_lo.Height - Mathf.Max(src_lo.Padding.top, 0) - Mathf.Max(src_lo.Padding.bottom, 0);
        }
        else
        {
            rcClipping.x = src_lo.Tran.position.x - ((int)src_lo.Pivot.x - (int)src_lo.PivotOffset.x);
            rcClipping.y = src_lo.Tran.position.y - ((int)src_lo.Pivot.y - (int)src_lo.PivotOffset.y);
            rcClipping.width = src_lo.Width;
            rcClipping.height = src_lo.Height;
        }
    }

    /// <summary>
    /// Branches on the clipped image's PlaneType, not the source's. For SingleQuad the bounds are
    /// the source's transform position and size, with no pivot or padding; for MultiQuad the
    /// camera-style pivot and padding computation applies.
    /// </summary>
    public static void ClipBounds_ReCalculate_ForImage(kissImage img, kissImage src_img, ref Rect rcClipping)
    {
        if (src_img == null)
        {
            return;
        }

        if (img.PlaneType == kissImage.QuadStructure.SingleQuad)
        {
            rcClipping.x = src_img.Tran.position.x;
            rcClipping.y = src_img.Tran.position.y;

            rcClipping.width = src_img.Width;
            rcClipping.height = src_img.Height;

            return;
        }

        else if (img.PlaneType == kissImage.QuadStructure.MultiQuad)
        {

            bool bDoClipping = src_img.ClipWithPadding;
            if (bDoClipping)
            {
                if (img.isBackground)
                {
                    if (src_img.ClipBackgroundsWithPadding == false)
                    {
                        bDoClipping = false;
                    }
                }
            }


            if (bDoClipping)
            {
                rcClipping.x = src_img.Tran.position.x - ((int)src_img.Pivot.x - (int)src_img.PivotOffset.x) + Mathf.Max(src_img.Padding.left, 0);
                rcClipping.y = src_img.Tran.position.y - ((int)src_img.Pivot.y - (int)src_img.PivotOffset.y) + Mathf.Max(src_img.Padding.bottom, 0);
                rcClipping.width = src_img.Width - Mathf.Max(src_img.Padding.right, 0) - Mathf.Max(src_img.Padding.left, 0);
                rcClipping.height = src_img.Height - Mathf.Max(src_img.Padding.top, 0) - Mathf.Max(src_img.Padding.bottom, 0);
            }
            else
            {
                rcClipping.x = src_img.Tran.position.x - ((int)src_img.Pivot.x - (int)src_img.PivotOffset.x);
                rcClipping.y = src_img.Tran.position.y - ((int)src_img.Pivot.y - (int)src_img.PivotOffset.y);
                rcClipping.width = src_img.Width;
                rcClipping.height = src_img.Height;
            }
        }
    }

    private static int ClippedBy_Find(kissImage img, Transform SrcOfClipping)
    {
        for (int i = 0; i < img.ClippedBy.Count; i++)
        {
            if (img.ClippedBy[i].source == SrcOfClipping)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The image shows only when IsVisible is true and no HiddenBy entry is enabled; e.g. IsVisible
    /// true with one enabled hider out of three gives hidden. The result goes to SetVisibility
    /// without changing IsVisible, so disabling that hider and calling this again shows the image.
    /// </summary>
    public static void HiddenBy_ApplyVisibility(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        int true_count = 0;
        for (int i = 0; i < img.HiddenBy.Count; i++)
        {
            if (img.HiddenBy[i].enabled == true)
            {
                true_count++;
            }
        }

        // Visible only if IsVisible holds and the count of enabled hiders is 0.
        bool visible = (img.IsVisible == false || true_count > 0) ? false : true;
        kissImage.SetVisibility(img, visible);
    }

    /// <summary>
    /// Returns the first entry added for this transform, or -1.
    /// </summary>
    public static int HiddenBy_FindIndex(kissImage img, Transform tHide)
    {
        for (int i = 0; i < img.HiddenBy.Count; i++)
        {
            if (img.HiddenBy[i].source == tHide)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first entry added for this kissObject, or -1.
    /// </summary>
    public static int HiddenBy_FindIndex(kissImage img, kissObject koHide)
    {
        for (int i = 0; i < img.HiddenBy.Count; i++)
        {
            if (img.HiddenBy[i].obj == koHide)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Turns the enabled clip bounds into per-side overhangs in ClipSide. For each bound every
    /// side's distance is measured from the image edge to the bound edge, and each side keeps the
    /// minimum with 0, so only overhang survives as a negative number. Example: image across x 0 to
    /// 200 and bound across 0 to 150 give clip_Right = 150 - 200 = -50, so ClipSide.right is -50; a
    /// bound wider than the image leaves every side at 0.
    /// </summary>
    private static void ClippedBy_ReCalcBounds(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        // With no clippers the sides reset to 0 and the mask distances to size plus half size
        // using integer division, e.g. Height 101 gives 101 + 50 = 151.
        if (img.ClippedBy.Count == 0)
        {
            img.ClipSide.left = 0;
            img.ClipSide.right = 0;
            img.ClipSide.top = 0;
            img.ClipSide.bottom = 0;

            img.ClipTest.left = img.Width + (img.Width / 2);
            img.ClipTest.bottom = img.Height + (img.Height / 2);
            img.ClipTest.right = img.Width + (img.Width / 2);
            img.ClipTest.top = img.Height + (img.Height / 2);

            return;
        }

        img.ClipSide.right = 0;
        img.ClipSide.top = 0;
        img.ClipSide.left = 0;
        img.ClipSide.bottom = 0;

        int clip_Left = 0;
        int clip_Right = 0;
        int clip_Top = 0;
        int clip_Bottom = 0;

        int mask_left = img.Width + (img.Width / 2);
        int mask_right = img.Width + (img.Width / 2);
        int mask_top = img.Height + (img.Height / 2);
        int mask_bottom = img.Height + (img.Height / 2);
        


        // The image's lower-left corner in world units, with the pivot removed the same way as for
        // clip sources, so both rectangles share one reference point.
        int img_X = (int)img.Tran.position.x - ((int)img.Pivot.x - (int)img.PivotOffset.x);
        int img_Y = (int)img.Tran.position.y - ((int)img.Pivot.y - (int)img.PivotOffset.y);
        // img_Y_Bottom is img_Y + Height, the upper edge when y grows upward, so it is compared
        // with the bound's y plus height and feeds ClipSide.top; clip_Top compares the lower edges
        // and feeds ClipSide.bottom.
        int img_X_Right = img_X + img.Width;
        int img_Y_Bottom = img_Y + img.Height;
        int bnd_X = 0;
        int bnd_Y = 0;
        int bnd_X_Right = 0;
        int bnd_Y_Bottom = 0;

        


        // Disabled entries are skipped, so they neither cut the image nor tighten the mask
        // distances.
        for (int i = 0; i < img.ClippedBy.Count; i++)
        {
            if (img.ClippedBy[i].enabled == true)
            {
                if (img.PlaneType == QuadStructure.SingleQuad)
                {
                    bnd_X = (int)img.ClippedBy[i].bounds.x;
                    bnd_Y = (int)img.ClippedBy[i].bounds.y;
                    bnd_X_Right = bnd_X + (int)img.ClippedBy[i].bounds.width;
                    bnd_Y_Bottom = bnd_Y + (int)img.ClippedBy[i].bounds.height;

                    // Right and upper distances are bound minus image, left and lower distances
                    // image minus bound, so a negative result always means the image reaches past
                    // the bound on that side.
                    clip_Right = bnd_X_Right - img_X_Right;
                    clip_Bottom = bnd_Y_Bottom - img_Y_Bottom;

                    clip_Left = img_X - bnd_X;
                    clip_Top = img_Y - bnd_Y;

                    
                    // Several clippers combine by taking the deepest overhang on each side.
                    img.ClipSide.right = Mathf.Min(img.ClipSide.right, clip_Right);
                    img.ClipSide.top = Mathf.Min(img.ClipSide.top, clip_Bottom);
                    img.ClipSide.left = Mathf.Min(img.ClipSide.left, clip_Left);
                    img.ClipSide.bottom = Mathf.Min(img.ClipSide.bottom, clip_Top);
                }
                
                else if (img.PlaneType == QuadStructure.MultiQuad)
                {
                    bnd_X = (int)img.ClippedBy[i].bounds.x;
                    bnd_Y = (int)img.ClippedBy[i].bounds.y;
                    bnd_X_Right = bnd_X + (int)img.ClippedBy[i].bounds.width;
                    bnd_Y_Bottom = bnd_Y + (int)img.ClippedBy[i].bounds.height;

                    clip_Right = bnd_X_Right - img_X_Right;
                    clip_Bottom = bnd_Y_Bottom - img_Y_Bottom;

                    clip_Left = img_X - bnd_X;
                    clip_Top = img_Y - bnd_Y;


                    img.ClipSide.right = Mathf.Min(img.ClipSide.right, clip_Right);
                    img.ClipSide.top = Mathf.Min(img.ClipSide.top, clip_Bottom);
                    img.ClipSide.left = Mathf.Min(img.ClipSide.left, clip_Left);
                    img.ClipSide.bottom = Mathf.Min(img.ClipSide.bottom, clip_Top);


                    // Mask distances start at size plus half size, so any clipper whose distance
                    // is smaller replaces that start value, whether positive or negative.
                    mask_left = Mathf.Min(mask_left, clip_Left);
                    mask_bottom = Mathf.Min(mask_bottom, clip_Top);
                    mask_right = Mathf.Min(mask_right, clip_Right);
                    mask_top = Mathf.Min(mask_top, clip_Bottom);
                }
            }
        }
        // Only MultiQuad images store mask distances; SingleQuad images keep their previous
        // ClipTest values when clipped.
        if (img.PlaneType == QuadStructure.MultiQuad)
        {
            //store 4-sides for masking
            img.ClipTest.left = mask_left;
            img.ClipTest.bottom = mask_bottom;
            img.ClipTest.right = mask_right;
            img.ClipTest.top = mask_top;
        }
    }

    /// <summary>
    /// Recomputes every entry's world bounds in place from its stored component, dispatching on the
    /// recorded type; disabled entries are refreshed too. It has to run before
    /// ClippedBy_ReCalcBounds, which reads these bounds.
    /// </summary>
    public static void ClippedBy_CheckForUpdates(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        for (int i = 0; i < img.ClippedBy.Count; i++)
        {
            if (img.ClippedBy[i].type == galneZo.kissObjectType.Camera)
            {
                kissImage.ClipBounds_ReCalculate_ForCamera(img, img.ClippedBy[i].comp as kissCamera, ref img.ClippedBy[i].bounds);
            }

            else if (img.ClippedBy[i].type == galneZo.kissObjectType.Group)
            {
                kissImage.ClipBounds_ReCalculate_ForGroup(img, img.ClippedBy[i].comp as kissGroup, ref img.ClippedBy[i].bounds);
            }

            else if (img.ClippedBy[i].type == galneZo.kissObjectType.Layout)
            {
                kissImage.ClipBounds_ReCalculate_ForLayout(img, img.ClippedBy[i].comp as kissLayout, ref img.ClippedBy[i].bounds);
            }

            else if (img.ClippedBy[i].type == galneZo.kissObjectType.Image)
            {
                kissImage.ClipBounds_ReCalculate_ForImage(img, img.ClippedBy[i].comp as kissImage, ref img.ClippedBy[i].bounds);
            }
        }
    }

    /// <summary>
    /// Dispatches to the SingleQuad material path or the MultiQuad zone path; other plane types do
    /// nothing.
    /// </summary>
    public static void ClippedBy_ApplyClipping(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        if (img.PlaneType == QuadStructure.SingleQuad)
        {
            kissImage.ClipBounds_SingleQuad_ApplyClipping(img);
        }

        else if (img.PlaneType == QuadStructure.MultiQuad)
        {
            kissImage.ClipBounds_MultiQuad_ApplyClipping(img);
        }
    }

    /// <summary>
    /// Converts ClipSide overhangs into 0 to 1 fractions on the SingleQuad's shared material: _Left
    /// and _Bottom give the fraction cut from that side, _Right and _Top the fraction kept measured
    /// from the other side. Example: Width 200 and ClipSide.right -50 give _Right = 1 - 50 / 200 =
    /// 0.75, while ClipSide.left 0 gives _Left 0.
    /// </summary>
    public static void ClipBounds_SingleQuad_ApplyClipping(kissImage img)
    {
        float clipWidth = 1f / (float)img.Width;
        float clipHeight = 1f / (float)img.Height;
        float clipLeft = 0;
        float clipTop = 0;
        float clipRight = 0;
        float clipBottom = 0;
        

        Material mat = null;

        MeshRenderer mr = img.GetComponent<MeshRenderer>();
        if (mr == null)
        {
            return;
        }

        mat = mr.sharedMaterial;

        clipWidth = 1f / (float)img.Width;
        clipHeight = 1f / (float)img.Height;
        clipLeft = Mathf.Abs(img.ClipSide.left);
        clipTop = Mathf.Abs(img.ClipSide.top);
        clipRight = Mathf.Abs(img.ClipSide.right);
        clipBottom = Mathf.Abs(img.ClipSide.bottom);

        // Each overhang is held between 0 and 100000 before it is scaled by one over the image
        // size.
        clipLeft = Mathf.Clamp(clipLeft, 0, 100000);
        mat.SetFloat("_Left", clipWidth * (clipLeft));


        clipTop = Mathf.Clamp(clipTop, 0, 100000);
        // The upper value is stored as the kept fraction, e.g. Height 100 with 20 cut from the top
        // gives 0.8.
        mat.SetFloat("_Top", 1f - (clipHeight * (clipTop)));


        clipRight = Mathf.Clamp(clipRight, 0, 100000);
        mat.SetFloat("_Right", 1f - (clipWidth * (clipRight)));


        clipBottom = Mathf.Clamp(clipBottom, 0, 100000);
        mat.SetFloat("_Bottom", clipHeight * (clipBottom));
    }


    /// <summary>
    /// For single-zone images (Unique or Shared verts) it makes sure zone 0 exists, creating one
    /// with its mesh when sliceZones is empty, and leaves the cutting to
    /// kissImageZone.Mesh_Verts_ApplyClipping. The nine-zone material path below subtracts, for
    /// each zone, the widths or heights of the zones lying between it and the clipped side, because
    /// overhang reaches the outer zones first.
    /// </summary>
    public static void ClipBounds_MultiQuad_ApplyClipping(kissImage img)
    {

        float clipWidth = 1f / (float)img.Width;
        float clipHeight = 1f / (float)img.Height;
        float clipLeft = 0;
        float clipTop = 0;
        float clipRight = 0;
        float clipBottom = 0;

        kissImageZone img_zone = null;
        Material mat = null;
        MeshRenderer mr = null;
        
        if (img.VertType == kissImage.MeshVertType.Unique || img.VertType == kissImage.MeshVertType.Shared)
        {
            // A zone created here is parented to the image at world origin and gets its mesh built
            // before use.
            if (img.sliceZones.Count == 0)
            {
                GameObject cMeshes = new GameObject(img.name + " Mesh " + img.sliceZones.Count);
                cMeshes.transform.position = Vector3.zero;
                cMeshes.transform.parent = img.Tran;
                img_zone = cMeshes.AddComponent<kissImageZone>();
                img_zone.mesh_filt = cMeshes.AddComponent<MeshFilter>();
                img_zone.mesh_rend = cMeshes.AddComponent<MeshRenderer>();
                img.sliceZones.Add(img_zone);

                img_zone.Mesh_Init(img);
                Debug.Log(".. Mesh_Create() ..");
                img_zone.Mesh_Create(img);
                Debug.Log("errrrrr", img);
            }

            img_zone = img.sliceZones[0];


            kissImageData img_data = img.StateData[(int)img.CurrentState];
            
            // The zone reads the image's ClipSide and ClipTest itself.
            img_zone.Mesh_Verts_ApplyClipping(img);

            return;
        }

        // Requires nine zones and visits indices 0 to 4 (BottomLeft through Middle); in the editor
        // it edits sharedMaterial, while in a player .material gives each renderer its own copy.
        for (int i = 0; i <= 4; i++)
        {
            if (img.sliceZones.Count != 9)
            {
                return;
            }
            img_zone = img.sliceZones[i];
            mr = img_zone.mesh_rend;
            if (mr == null)
            {
                mr = img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
            }

            if (Application.isEditor)
            {
                mat = mr.sharedMaterial;
            }
            else
            {
                mat = mr.material;
            }
            if (mat == null)
            {
                continue;
            }

            // Fractions are relative to the zone's own size, not the image's.
            clipWidth = 1f / (float)img_zone.Width;
            clipHeight = 1f / (float)img_zone.Height;

            if (img_zone.sliceZone == SliceZone.TopLeft)
            {
                clipLeft = Mathf.Abs((float)img.ClipSide.left); 
                clipTop = Mathf.Abs((float)img.ClipSide.top);
                // TopLeft: overhang on the right first passes through Top and TopRight, e.g. a
                // right overhang of 30 with Top 20 wide and TopRight 8 wide leaves 2 pixels cut
                // from TopLeft; negative leftovers are clamped to 0 below.
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.Top].Width - (float)img.sliceZones[(int)SliceZone.TopRight].Width;
                clipBottom = Mathf.Abs( (float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.Left].Height - (float)img.sliceZones[(int)SliceZone.BottomLeft].Height;
            }
            else if (img_zone.sliceZone == SliceZone.Top)
            {
                // Top: the left overhang passes TopLeft first and the right overhang passes
                // TopRight; the lower overhang passes Middle and Bottom.
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.TopLeft].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top);
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.TopRight].Width;
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.Middle].Height - (float)img.sliceZones[(int)SliceZone.Bottom].Height;
            }
            else if (img_zone.sliceZone == SliceZone.TopRight)
            {
                // TopRight: the left overhang must first pass through TopLeft and Top.
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.Top].Width - (float)img.sliceZones[(int)SliceZone.TopLeft].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top);
                clipRight = Mathf.Abs((float)img.ClipSide.right);
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.Right].Height - (float)img.sliceZones[(int)SliceZone.BottomRight].Height;
            }
            else if (img_zone.sliceZone == SliceZone.Left)
            {
                // Left touches the left side directly; the upper and lower overhangs pass the
                // corner above or below it first.
                clipLeft = Mathf.Abs((float)img.ClipSide.left);
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.TopLeft].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.Middle].Width - (float)img.sliceZones[(int)SliceZone.Right].Width;
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.BottomLeft].Height;
            }
            else if (img_zone.sliceZone == SliceZone.Middle)
            {
                // Middle lies inside all four edges, so each side subtracts only the single
                // neighbouring zone on that side.
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.Left].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.Top].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.Right].Width;
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.Bottom].Height;
            }
            else if (img_zone.sliceZone == SliceZone.Right)
            {
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.Middle].Width - (float)img.sliceZones[(int)SliceZone.Left].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.TopRight].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right);
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom) - (float)img.sliceZones[(int)SliceZone.BottomRight].Height;
            }
            else if (img_zone.sliceZone == SliceZone.BottomLeft)
            {
                clipLeft = Mathf.Abs((float)img.ClipSide.left);
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.Left].Height - (float)img.sliceZones[(int)SliceZone.TopLeft].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.Bottom].Width - (float)img.sliceZones[(int)SliceZone.BottomRight].Width;
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom);
            }
            else if (img_zone.sliceZone == SliceZone.Bottom)
            {
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.BottomLeft].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.Middle].Height - (float)img.sliceZones[(int)SliceZone.Top].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right) - (float)img.sliceZones[(int)SliceZone.BottomRight].Width;
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom);
            }
            else if (img_zone.sliceZone == SliceZone.BottomRight)
            {
                clipLeft = Mathf.Abs((float)img.ClipSide.left) - (float)img.sliceZones[(int)SliceZone.Bottom].Width - (float)img.sliceZones[(int)SliceZone.BottomLeft].Width;
                clipTop = Mathf.Abs((float)img.ClipSide.top) - (float)img.sliceZones[(int)SliceZone.Right].Height - (float)img.sliceZones[(int)SliceZone.TopRight].Height;
                clipRight = Mathf.Abs((float)img.ClipSide.right);
                clipBottom = Mathf.Abs((float)img.ClipSide.bottom);
            }


            // A zone untouched by the overhang gets 0 from the clamp, giving _Left 0, _Top 1,
            // _Right 1 and _Bottom 0, so nothing is cut.
            clipLeft = Mathf.Clamp(clipLeft, 0, 100000);
            mat.SetFloat("_Left", clipWidth * (clipLeft));


            clipTop = Mathf.Clamp(clipTop, 0, 100000);
            mat.SetFloat("_Top", 1f - (clipHeight * (clipTop)));


            clipRight = Mathf.Clamp(clipRight, 0, 100000);
            mat.SetFloat("_Right", 1f - (clipWidth * (clipRight)));


            clipBottom = Mathf.Clamp(clipBottom, 0, 100000);
            mat.SetFloat("_Bottom", clipHeight * (clipBottom));

        }
    }

    public static void ReCalculate_Size(kissImage img)
    {
        kissImage.Self_ReSize(img);
    }

    public static void ReCalculate_ClampingExpandedSize(kissImage img)
    {
        kissImage.Self_ReSize_ClampingExpanded(img);
    }

    /// <summary>
    /// The expand pass is followed by a texture redraw, which only acts on SingleQuad images.
    /// </summary>
    public static void ReCalculate_ExpandedSize(kissImage img)
    {
        kissImage.Self_ReSize_Expanded(img);
        kissImage.Image_Texture_ReSize_ReDraw(img);
    }

    public static void ReCalculate_Position(kissImage img)
    {
        kissImage.Self_RePosition(img);
    }

    public static void ReCalculate_Visibility(kissImage img)
    {
        kissImage.HiddenBy_ApplyVisibility(img);
    }

    /// <summary>
    /// Order matters: bounds are refreshed first, then turned into ClipSide overhangs, then pushed
    /// to the material or mesh.
    /// </summary>
    public static void ReCalculate_Clipping(kissImage img)
    {
        kissImage.ClippedBy_CheckForUpdates(img);
        kissImage.ClippedBy_ReCalcBounds(img);
        kissImage.ClippedBy_ApplyClipping(img);
    }

    public static void ReCalculate_Children(kissImage img)
    {
        kissImage.Children_ReCalculate_SizePosition(img);
    }

    public static void ReCalculate_Children_Clipping(kissImage img)
    {
        kissImage.Children_ReCalculate_Clipping(img);
    }

    /// <summary>
    /// Walks this image's node children once and refreshes clipping per type; image children also
    /// recurse into their own children, so nested images, layouts and groups pass the work further
    /// down. Null nodes are logged and skipped, and unknown types are skipped silently.
    /// </summary>
    private static void Children_ReCalculate_Clipping(kissImage img)
    {

        if (img == null)
        {
            return;
        }

        
        kissNode node = null;
        bool bSkip = false;
        if (img.Node.Children.Count == 0)
        {
            bSkip = true;
        }
        if (bSkip)
        {
            return;
        }

        for (int i = 0; i < img.Node.Children.Count; i++)
        {
            node = img.Node.Children[i];
            if (node == null)
            {
                Debug.Log("ERRRRRRRR");
                continue;
            }
            if (node.type == galneZo.kissObjectType.Unknown)
            {
                continue;
            }

            if (node.type == galneZo.kissObjectType.Layout)
            {
                kissLayout.ReCalculate_Children_Clipping(node.comp as kissLayout);
            }
            else if (node.type == galneZo.kissObjectType.Group)
            {
                kissGroup.ReCalculate_Children_Clipping(node.comp as kissGroup);
            }
            else if (node.type == galneZo.kissObjectType.Image)
            {
                // The child's own clipping runs before its children's, so they are refreshed after
                // it.
                kissImage.ReCalculate_Clipping(node.comp as kissImage);
                kissImage.ReCalculate_Children_Clipping(node.comp as kissImage);
            }
            else if (node.type == galneZo.kissObjectType.Text)
            {
                kissText.ReCalculate_Clipping(node.comp as kissText);
            }
        }
    }

    /// <summary>
    /// Lays out this image's children in three passes, each of which needs the previous one
    /// finished for all siblings: first each child's own size, then expand-to-fill sizes shared
    /// from what is left, then position, clipping, visibility and the child's own children.
    /// Child_Index is set before each call so callees can tell which child they are, e.g. the last
    /// one.
    /// </summary>
    private static void Children_ReCalculate_SizePosition(kissImage parent_img)
    {

        if (parent_img == null)
        {
            return;
        }

        parent_img.tempPos.x = 0;
        parent_img.tempPos.y = 0;
        parent_img.tempPos.z = 0;

        parent_img.Chld_ExpToFill_Width_Count = 0;
        parent_img.Chld_ExpToFill_Height_Count = 0;

        // Free space inside this image's margins, e.g. Width 300 with margins 10 and 10 leaves
        // 280.
        parent_img.FreeWidth = parent_img.Width - parent_img.Margin.left - parent_img.Margin.right;
        parent_img.FreeHeight = parent_img.Height - parent_img.Margin.bottom - parent_img.Margin.top;

        kissNode node = null;
        parent_img.Child_Index = 0;
        for (int i = 0; i < parent_img.Node.Children.Count; i++)
        {
            // Child_Index is read by callees through this parent during the call, so it must be
            // set before dispatching.
            parent_img.Child_Index = i;
            node = parent_img.Node.Children[i];

            if (node == null)
            {
                Debug.Log("ERRRRRR");
                continue;
            }

            if (node.type == galneZo.kissObjectType.Unknown)
            {
                continue;
            }
            else if (node.type == galneZo.kissObjectType.Layout)
            {
                kissLayout.ReCalculate_Size(node.comp as kissLayout);
            }

            else if (node.type == galneZo.kissObjectType.Group)
            {
                kissGroup.ReCalculate_Size(node.comp as kissGroup);
            }

            else if (node.type == galneZo.kissObjectType.Image)
            {
                kissImage.ReCalculate_Size(node.comp as kissImage);
            }

            else if (node.type == galneZo.kissObjectType.Text)
            {
                (node.comp as kissText).ReCalculate_Size();
            }
        }

        //permits the child elements to expand to fill TO this parents size!
        parent_img.Child_Index = 0;
        // Expand sizes are computed only after every sibling has its fixed size from the first
        // pass.
        for (int i = 0; i < parent_img.Node.Children.Count; i++)
        {
            parent_img.Child_Index = i;
            node = parent_img.Node.Children[i];
            if (node == null)
            {
                Debug.Log("ERRRRRR");
                continue;
            }

            if (node.type == galneZo.kissObjectType.Unknown)
            {
                continue;
            }

            if (node.type == galneZo.kissObjectType.Layout)
            {
                kissLayout.ReCalculate_ExpandedSize(node.comp as kissLayout);
            }
            else if (node.type == galneZo.kissObjectType.Group)
            {
                kissGroup.ReCalculate_ExpandedSize(node.comp as kissGroup);
            }
            else if (node.type == galneZo.kissObjectType.Image)
            {
                kissImage.ReCalculate_ExpandedSize(node.comp as kissImage);
            }
            else if (node.type == galneZo.kissObjectType.Text)
            {
                (node.comp as kissText).ReCalculate_ExpandedSize();
            }
        }

        // Positions need final sizes, and clipping needs final positions, so this pass comes last.
        parent_img.Child_Index = 0;
        for (int i = 0; i < parent_img.Node.Children.Count; i++)
        {
            parent_img.Child_Index = i;
            node = parent_img.Node.Children[i];
            if (node == null)
            {
                Debug.Log("ERRRRRR");
                continue;
            }

            if (node.type == galneZo.kissObjectType.Unknown)
            {
                continue;
            }

            if (node.type == galneZo.kissObjectType.Layout)
            {
                kissLayout.ReCalculate_Position(node.comp as kissLayout);
                kissLayout.ReCalculate_Children(node.comp as kissLayout);
            }

            else if (node.type == galneZo.kissObjectType.Group)
            {
                kissGroup.ReCalculate_Position(node.comp as kissGroup);
                kissGroup.ReCalculate_Children(node.comp as kissGroup);                
            }

            else if (node.type == galneZo.kissObjectType.Image)
            {
                kissImage.ReCalculate_Position(node.comp as kissImage);
                kissImage.ReCalculate_Clipping(node.comp as kissImage);
                kissImage.ReCalculate_Visibility(node.comp as kissImage);
                kissImage.ReCalculate_Children(node.comp as kissImage);

            }

            else if (node.type == galneZo.kissObjectType.Text)
            {
                kissText.ReCalculate_Position(node.comp as kissText);
                kissText.ReCalculate_Clipping(node.comp as kissText);
                kissText.ReCalculate_Visibility(node.comp as kissText);
            }
        }
    }
    
    /// <summary>
    /// Does nothing for a null image or one with dontReSize set; otherwise Update_Size does the
    /// sizing.
    /// </summary>
    private static void Self_ReSize(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        // dontReSize freezes the image at its current size during layout passes.
        if (img.dontReSize == true)
        {
            return;
        }

        img.Update_Size();
    }

    /// <summary>
    /// Only an image inside a layout takes part in clamping; an image without a parent transform,
    /// or under a camera, group or image, returns unchanged. Node.Parent is read after the
    /// transform check, so it must be set for every parented image.
    /// </summary>
    private static void Self_ReSize_ClampingExpanded(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        kissLayout layParent;
        if (img.Tran.parent == null)
        {
            return;
        }

        if (img.Node.Parent.type == galneZo.kissObjectType.Camera)
        {
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Group)
        {
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Layout)
        {
            layParent = img.Node.Parent.comp as kissLayout;
            kissImage.Image_InLayout_SetSize_For_ClampingExpandToFill(layParent, img);
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Image)
        {
            return;
        }
    }


    /// <summary>
    /// Only an image inside a layout gets an expand-to-fill size here; other parents return
    /// unchanged. As in the clamping variant, Node.Parent must be set once the transform has a
    /// parent.
    /// </summary>
    private static void Self_ReSize_Expanded(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        kissLayout layParent;
        if (img.Tran.parent == null)
        {
            return;
        }

        if (img.Node.Parent.type == galneZo.kissObjectType.Camera)
        {
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Group)
        {
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Layout)
        {
            layParent = img.Node.Parent.comp as kissLayout;
            kissImage.Image_InLayout_SetSize_For_ExpandToFill(layParent, img);
            return;
        }

        else if (img.Node.Parent.type == galneZo.kissObjectType.Image)
        {
            return;
        }
    }

    /// <summary>
    /// tempPos x and y are cleared so Update_Position starts from zero.
    /// </summary>
    public static void Self_RePosition(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        img.tempPos.x = 0;
        img.tempPos.y = 0;

        img.Update_Position();
    }

    /// <summary>
    /// Called after the SingleQuad mesh is resized so the texture is repainted at the new pixel
    /// size.
    /// </summary>
    public static void SingleQuad_onSizedChanged(kissImage img)
    {
        kissImage.Image_Texture_ReSize_ReDraw(img);
    }

    /// <summary>
    /// Transform-based variant of the child sizing passes: it reads components from each child
    /// GameObject rather than from node data. The first pass sizes groups, layouts, images and
    /// texts against this image; the second applies expand-to-fill to layouts, groups and texts. A
    /// child carrying several of these components is handled as the first match in each pass's
    /// order.
    /// </summary>
    public static void Children_ReSize(kissImage parent_img)
    {
        parent_img.Chld_ExpToFill_Width_Count = 0;
        parent_img.Chld_ExpToFill_Height_Count = 0;

        parent_img.FreeWidth = parent_img.Width - parent_img.Margin.left - parent_img.Margin.right;
        parent_img.FreeHeight = parent_img.Height - parent_img.Margin.bottom - parent_img.Margin.top;
        
        for (int i = 0; i < parent_img.Tran.childCount; i++)
        {
            Transform child = parent_img.Tran.GetChild(i);
            kissGroup koCG = child.gameObject.GetComponent<kissGroup>();
            kissLayout koLo = child.gameObject.GetComponent<kissLayout>();
            kissImage koImg = child.gameObject.GetComponent<kissImage>();
            kissText koTxt = child.gameObject.GetComponent<kissText>();

            if (koCG != null)
            {
                kissGroup.Group_InImage_SetSize(parent_img, koCG);
            }

            else if (koLo != null)
            {
                kissLayout.Layout_InImage_SetSize(parent_img, koLo);
            }

            else if (koImg != null)
            {
                kissImage.Image_InImage_SetSize(parent_img, koImg);
            }

            else if (koTxt != null)
            {
                koTxt.SetSize(parent_img);
            }
            
        }

        // Null children are skipped here; the first pass reads each child without that check.
        for (int i = 0; i < parent_img.Tran.childCount; i++)
        {
            Transform child = parent_img.Tran.GetChild(i);

            if (child == null)
            {
                continue;
            }

            kissGroup koCG = child.gameObject.GetComponent<kissGroup>();
            kissLayout koLo = child.gameObject.GetComponent<kissLayout>();
            kissText koTxt = child.gameObject.GetComponent<kissText>();

            if (koLo != null)
            {
                kissLayout.Layout_InImage_SetSize_for_ExpandToFill(parent_img, koLo);
            }

            else if (koCG != null)
            {
                kissGroup.Group_InImage_SetSize_For_ExpandToFill(parent_img, koCG);
            }

            else if (koTxt != null)
            {
                koTxt.SetSize_ExpandToFill(parent_img);
            }

        }

    }

    /// <summary>
    /// Sizes an image whose parent is a camera, height first, then width. Per axis, ExpandToFill
    /// takes the camera size minus its padding and the image's margins; CustomSize keeps the
    /// current value; TextureSize uses the atlas size or 120; ContentSize measures children and
    /// adds the image's padding; Percentage takes that share of the ExpandToFill space. Example:
    /// camera Height 600, padding 20 and 20, margins 5 and 5 give 550, and HeightPercent 50 gives
    /// 275.
    /// </summary>
    public static void SetSize(kissCamera parent_cam, kissImage child_img)
    {


        //detect vals
        int w = child_img.Width;
        int h = child_img.Height;
        int MaxWidth = 0;
        int MaxHeight = 0;


        // w and h start at the current size, so a mode not handled here keeps it.
        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            h = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
        }
        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
        }
        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            // A missing atlas falls back to 120 pixels.
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
        }
        else if (child_img.ResizeHeightTo == ResizeTo.ContentSize)
        {
            // Returns the largest child extent; the image's own padding is added on top.
            Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);
            h = MaxHeight + child_img.Padding.bottom + child_img.Padding.top;
        }
        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            // Float math then truncation, e.g. 550 * 0.333 = 183.15 gives 183.
            int FreeSpace = parent_cam.Height - parent_cam.Padding.bottom - parent_cam.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
        }
        // Clamping can also write Height directly when it raises or lowers the value.
        kissImage.Image_HeightClamp(child_img, ref h);




        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            w = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_img.Margin.left - child_img.Margin.right;
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.ContentSize)
        {

            // The height pass may already have measured the children; they are measured again only
            // while both results are still 0.
            if (MaxWidth == 0 && MaxHeight == 0)
            {
                kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            }

            w = MaxWidth + child_img.Padding.left + child_img.Padding.right;

        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_cam.Width - parent_cam.Padding.left - parent_cam.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
        }

        kissImage.Image_WidthClamp(child_img, ref w);
        


        // Applies the size and rebuilds only if something differs from the last applied size.
        CheckIfSizeChanged(child_img, w, h);
    }

    /// <summary>
    /// Same rules as the camera version, measured against the parent image's size and padding. Here
    /// w and h start at 0 rather than the current size, so a mode outside the five handled yields
    /// 0, which the clamps then raise to the minimum.
    /// </summary>
    public static void Image_InImage_SetSize(kissImage parent_img, kissImage child_img)
    {
        //detect vals
        int w = 0;
        int h = 0;
        int MaxWidth = 0;
        int MaxHeight = 0;

        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            h = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
        }

        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
        }

        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.ContentSize)
        {

            kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            h = MaxHeight + child_img.Padding.bottom + child_img.Padding.top;
        }

        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_img.Height - parent_img.Padding.bottom - parent_img.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
        }
        kissImage.Image_HeightClamp(child_img, ref h);




        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            w = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_img.Margin.left - child_img.Margin.right;
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.ContentSize)
        {

            if (MaxWidth == 0 && MaxHeight == 0)
            {
                kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            }
            w = MaxWidth + child_img.Padding.left + child_img.Padding.right;
        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_img.Width - parent_img.Padding.left - parent_img.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
        }

        kissImage.Image_WidthClamp(child_img, ref w);

        CheckIfSizeChanged(child_img, w, h);



    }


    /// <summary>
    /// Clamps W into WidthMin to WidthMax, treating a negative minimum as 0 and a maximum of 0 or
    /// less as 100000. When it clamps, it also writes img.Width, which is why CheckIfSizeChanged
    /// compares against WidthLast rather than Width. Example: WidthMin 22 and W 10 give W and Width
    /// 22.
    /// </summary>
    public static void Image_WidthClamp(kissImage img, ref int W)
    {
        int min = (img.WidthMin < 0) ? 0 : img.WidthMin;
        if (W < min)
        {
            img.Width = min;
            W = min;
        }

        // A WidthMax of 0 leaves the width practically unbounded.
        int max = (img.WidthMax <= 0) ? 100000 : img.WidthMax;
        if (W > max)
        {
            img.Width = max;
            W = max;
        }
    }

    /// <summary>
    /// Height counterpart of Image_WidthClamp, with the same 0 and 100000 defaults and the same
    /// write to img.Height.
    /// </summary>
    public static void Image_HeightClamp(kissImage img, ref int H)
    {
        int min = (img.HeightMin < 0) ? 0 : img.HeightMin;
        if (H < min)
        {
            img.Height = min;
            H = min;
        }

        int max = (img.HeightMax <= 0) ? 100000 : img.HeightMax;
        if (H > max)
        {
            img.Height = max;
            H = max;
        }
    }

    /// <summary>
    /// Measures the largest child extent of parent_img for ContentSize, walking its transform
    /// children and folding each child's size plus margins into MaxWidth and MaxHeight with Max, so
    /// the result is the biggest single child, not a sum. How a group or image child counts depends
    /// on the parent's resize mode: CustomSize adds the parent's margins to the child size,
    /// ContentSize recurses into the child first, ExpandToFill skips that axis. Texts and layouts
    /// always count.
    /// </summary>
    public static void Image_Children_GetMaxSize(kissImage parent_img, ref int MaxWidth, ref int MaxHeight)
    {
        Transform tran_Child = null;
        galneZo.kissObjectType koType = galneZo.kissObjectType.Unknown;
        UnityEngine.Component koComp = null;
        int width = 0;
        int height = 0;

        kissNode node = null;
        int node_index = 0;

        for (int i = 0; i < parent_img.Tran.childCount; i++)
        {
            tran_Child = parent_img.Tran.GetChild(i);


            // node_index only advances on a match and never exceeds i, so bounding i keeps the
            // node lookup in range; when it is skipped, node still holds an earlier child whose
            // transform differs, and the type is looked up from the transform instead.
            if (parent_img.Node != null && i < parent_img.Node.Children.Count)
            {
                node = parent_img.Node.Children[node_index];
            }

            // Node data is used only when the node belongs to this very transform.
            if (node != null && node.comp != null && node.tran == tran_Child)
            {
                koComp = node.comp;
                koType = node.type;
                node_index++;
            }
            else
            {
                kissUtility.GetObjectType(tran_Child, ref koType, ref koComp);
            }

            width = 0;
            height = 0;

            // Children of unknown type add nothing.
            if (koType == galneZo.kissObjectType.Unknown)
            {
                continue;
            }

            else if (koType == galneZo.kissObjectType.Group)
            {
                // An axis the parent fills by expansion is not measured, since its size does not
                // come from the children.
                if (parent_img.ResizeHeightTo != ResizeTo.ExpandToFill)
                {
                    if (parent_img.ResizeHeightTo == ResizeTo.CustomSize)
                    {
                        MaxHeight = Mathf.Max(MaxHeight, (koComp as kissGroup).Height + parent_img.Margin.bottom + parent_img.Margin.top);
                    }

                    else if (parent_img.ResizeHeightTo == ResizeTo.ContentSize)
                    {
                        // Recursion into the group gives its content size, which is compared with
                        // the group's own size plus margins and the running maximum.
                        kissGroup.Group_Children_GetMaxSize((koComp as kissGroup), ref width, ref height);

                        height = Mathf.Max(height, MaxHeight);
                        MaxHeight = Mathf.Max(height, (koComp as kissGroup).Height + parent_img.Margin.bottom + parent_img.Margin.top);
                    }
                }

                if (parent_img.ResizeWidthTo != ResizeTo.ExpandToFill)
                {
                    if (parent_img.ResizeWidthTo == ResizeTo.CustomSize)
                    {
                        MaxWidth = Mathf.Max(MaxWidth, (koComp as kissGroup).Width + parent_img.Margin.left + parent_img.Margin.right);
                    }
                    else if (parent_img.ResizeWidthTo == ResizeTo.ContentSize)
                    {
                        // The height branch may already have filled width and height; the group is
                        // measured again only if both are 0.
                        if (width == 0 && height == 0)
                        {
                            kissGroup.Group_Children_GetMaxSize((koComp as kissGroup), ref width, ref height);
                        }

                        width = Mathf.Max(width, MaxWidth);
                        MaxWidth = Mathf.Max(width, (koComp as kissGroup).Width + parent_img.Margin.left + parent_img.Margin.right);
                    }
                }

            }

            else if (koType == galneZo.kissObjectType.Layout)
            {
                // Layouts are measured on both axes whatever the parent's resize modes are.
                kissLayout.Layout_Children_GetMaxSize((koComp as kissLayout), ref width, ref height);

                width = Mathf.Max(width, MaxWidth);
                MaxWidth = Mathf.Max(width, (koComp as kissLayout).Width + parent_img.Margin.left + parent_img.Margin.right);

                height = Mathf.Max(height, MaxHeight);
                MaxHeight = Mathf.Max(height, (koComp as kissLayout).Height + parent_img.Margin.bottom + parent_img.Margin.top);
            }

            else if (koType == galneZo.kissObjectType.Image)
            {
                if (parent_img.ResizeHeightTo != ResizeTo.ExpandToFill)
                {
                    if (parent_img.ResizeHeightTo == ResizeTo.CustomSize)
                    {
                        MaxHeight = Mathf.Max(MaxHeight, (koComp as kissImage).Height + parent_img.Margin.bottom + parent_img.Margin.top);
                    }

                    else if (parent_img.ResizeHeightTo == ResizeTo.ContentSize)
                    {
                        // Nested ContentSize images recurse through this same method, so depth
                        // follows the image tree.
                        kissImage.Image_Children_GetMaxSize((koComp as kissImage), ref width, ref height);

                        height = Mathf.Max(height, MaxHeight);
                        MaxHeight = Mathf.Max(height, (koComp as kissImage).Height + (koComp as kissImage).Margin.bottom + (koComp as kissImage).Margin.top);
                    }
                }

                if (parent_img.ResizeWidthTo != ResizeTo.ExpandToFill)
                {
                    if (parent_img.ResizeWidthTo == ResizeTo.CustomSize)
                    {
                        MaxWidth = Mathf.Max(MaxWidth, (koComp as kissImage).Width + parent_img.Margin.left + parent_img.Margin.right);
                    }
                    else if (parent_img.ResizeWidthTo == ResizeTo.ContentSize)
                    {
                        if (width == 0 && height == 0)
                        {
                            kissImage.Image_Children_GetMaxSize((koComp as kissImage), ref width, ref height);
                        }

                        width = Mathf.Max(width, MaxWidth);
                        MaxWidth = Mathf.Max(width, (koComp as kissImage).Width + (koComp as kissImage).Margin.left + (koComp as kissImage).Margin.right);
                    }
                }

            }

            else if (koType == galneZo.kissObjectType.Text)
            {

                // Text children always count their size plus their own margins on both axes.
                MaxHeight = Mathf.Max(MaxHeight, (koComp as kissText).Height + (koComp as kissText).Margin.bottom + (koComp as kissText).Margin.top);
                MaxWidth = Mathf.Max(MaxWidth, (koComp as kissText).Width + (koComp as kissText).Margin.left + (koComp as kissText).Margin.right);
            }




        }


    }

    /// <summary>
    /// Sizes an image with no kiss parent against the screen: ExpandToFill takes
    /// kissCamera.ScreenWidth and ScreenHeight without subtracting margins, and Percentage takes
    /// its share of the screen minus margins. ContentSize is not handled, so it leaves 0 and the
    /// clamps lift it to the minimum.
    /// </summary>
    public static void Image_InNothing_SetSize(kissImage child_img)
    {

        //detect vals
        int w = 0;
        int h = 0;


        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            // The whole screen height, margins included.
            h = kissCamera.ScreenHeight;
        }

        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
        }

        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            int FreeSpace = kissCamera.ScreenHeight - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
        }
        kissImage.Image_HeightClamp(child_img, ref h);




        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            w = kissCamera.ScreenWidth;
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = kissCamera.ScreenWidth - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
        }

        kissImage.Image_WidthClamp(child_img, ref w);


        CheckIfSizeChanged(child_img, w, h);



    }

    /// <summary>
    /// Repaints the SingleQuad texture at the image's pixel size. The first call replaces the
    /// material's main texture with a new ARGB32 texture of Width by Height without mipmaps; later
    /// calls resize that texture. The pixels are cleared, the nine slices drawn into the same array
    /// by NineSlice_Draw, then written back and uploaded with Apply.
    /// </summary>
    public static void Image_Texture_ReSize_ReDraw(kissImage img)
    {
        if (img == null)
        {
            return;
        }

        // MultiQuad images draw through zone meshes, so nothing is painted here.
        if (img.PlaneType != QuadStructure.SingleQuad)
        {
            return;
        }

        MeshRenderer mr = img.GetComponent<MeshRenderer>();

        if (mr == null)
        {
            return;
        }

        // Reads the first shared material's main texture; without one it logs and returns, so
        // CreateMaterial must have assigned a texture.
        Texture2D tx_2D = (Texture2D)mr.sharedMaterials[0].mainTexture;

        if (tx_2D == null)
        {
            Debug.Log("_MainTex == null");
            return;
        }

        // Only the first call creates a texture; the flag makes later calls reuse it.
        if (img.wasNewTextureInstanceCreated == false)
        {
            img.wasNewTextureInstanceCreated = true;
            Texture2D tx_2D_new1 = new Texture2D(img.Width, img.Height, TextureFormat.ARGB32, false, false);
            mr.sharedMaterials[0].mainTexture = tx_2D_new1;
            tx_2D = mr.sharedMaterials[0].mainTexture as Texture2D;
        }
        else
        {
            // Resizing reuses the texture object; its previous pixels are not kept, and the clear
            // below overwrites them anyway.
            Texture2D tx_2d = mr.sharedMaterials[0].mainTexture as Texture2D;
            tx_2d.Resize(img.Width, img.Height);
        }

        //try/catch because of a prefab preview bug that occurs.
        try
        {
            // Point filtering and clamp wrapping copy atlas pixels one to one with no blending
            // across edges.
            tx_2D.filterMode = FilterMode.Point;
            tx_2D.wrapMode = TextureWrapMode.Clamp;
            tx_2D.mipMapBias = 0;

            Color32[] pixels32 = tx_2D.GetPixels32();

            // Clears the whole area to transparent so regions the slices do not cover stay empty.
            Texture2D_Extended.FloodFillArea32(tx_2D, img.Width, img.Height, Texture2D_Extended.Color32_Clear, ref pixels32);

            kissImage.NineSlice_Draw(img, ref tx_2D, ref pixels32);
            tx_2D.SetPixels32(pixels32);
            tx_2D.Apply();

        }

        catch
        {
        }
    }

    /// <summary>
    /// Sizes an image inside a group with the same per-axis rules as the camera version, measured
    /// against the group's size and padding; w and h start at 0, so unhandled modes end at the
    /// minimum size.
    /// </summary>
    public static void Image_InGroup_SetSize(kissGroup parent_grp, kissImage child_img)
    {
        int w = 0;
        int h = 0;
        int MaxWidth = 0;
        int MaxHeight = 0;


        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            h = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
        }

        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
        }

        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.ContentSize)
        {

            kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            h = MaxHeight + child_img.Padding.bottom + child_img.Padding.top;
        }


        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_grp.Height - parent_grp.Padding.bottom - parent_grp.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
        }
        kissImage.Image_HeightClamp(child_img, ref h);



        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            int FreeSpace = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = FreeSpace;
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.ContentSize)
        {
            if (MaxWidth == 0 && MaxHeight == 0)
            {
                kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            }

            w = MaxWidth + child_img.Padding.left + child_img.Padding.right;

        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_grp.Width - parent_grp.Padding.left - parent_grp.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
        }

        kissImage.Image_WidthClamp(child_img, ref w);


        CheckIfSizeChanged(child_img, w, h);

    }

    /// <summary>
    /// Dispatches on the layout direction; layout types other than rows and columns, flowing or
    /// not, leave the image unsized.
    /// </summary>
    public static void Image_InLayout_SetSize(kissLayout parent_lo, kissImage img)
    {

        if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
        {
            kissImage.Image_InLayout_SetSize_ForRows(parent_lo, img);
        }

        else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
        {
            kissImage.Image_InLayout_SetSize_ForColumns(parent_lo, img);
        }

    }

    /// <summary>
    /// Sizes an image in a row layout, where children stack vertically. Height is the layout axis:
    /// ExpandToFill children are only counted and keep their current height until the expand pass,
    /// while fixed heights are clamped and taken out of the layout's FreeHeight with their margins,
    /// plus VertiSpacing unless this is the last child. Width is the cross axis and ExpandToFill
    /// fills the layout width minus padding and margins. Background images are not counted and take
    /// no space.
    /// </summary>
    public static void Image_InLayout_SetSize_ForRows(kissLayout parent_lo, kissImage child_img)
    {

        //detect vals
        int w = child_img.Width;
        int h = child_img.Height;
        int MaxWidth = 0;
        int MaxHeight = 0;

        // Resetting the clamped flag here lets the clamping pass decide afresh in every layout
        // run.
        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            if (child_img.IsBackground == false)
            {
                parent_lo.Chld_ExpToFill_Height_Count++;
                child_img.isClamped_Exp2Fill_Height = false;
                child_img.Clamped_Exp2Fill_Height = 0;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
            kissImage.Image_HeightClamp(child_img, ref h);
        }

        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
            kissImage.Image_HeightClamp(child_img, ref h);
        }

        else if (child_img.ResizeHeightTo == ResizeTo.ContentSize)
        {

            kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            h = MaxHeight + child_img.Padding.bottom + child_img.Padding.top;
            kissImage.Image_HeightClamp(child_img, ref h);
        }


        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
            kissImage.Image_HeightClamp(child_img, ref h);
        }

        // Example: FreeHeight 400, h 100, margins 5 and 5, spacing 10 and not the last child: 400
        // - 110 - 10 = 280 remain for expanding siblings.
        if (child_img.ResizeHeightTo != ResizeTo.ExpandToFill && child_img.IsBackground == false)
        {
            parent_lo.FreeHeight -= h + child_img.Margin.bottom + child_img.Margin.top;
            if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
            {
                parent_lo.FreeHeight -= parent_lo.VertiSpacing;
            }
        }



        // A background image with ExpandToFill keeps its current width here; the expand pass later
        // sizes it to the full layout width.
        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            if (child_img.IsBackground == false)
            {
                int FreeSpace = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_img.Margin.left - child_img.Margin.right;
                w = FreeSpace;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.ContentSize)
        {
            if (MaxWidth == 0 && MaxHeight == 0)
            {
                kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            }

            w = MaxWidth + child_img.Padding.left + child_img.Padding.right;

        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
        }

        kissImage.Image_WidthClamp(child_img, ref w);


        CheckIfSizeChanged(child_img, w, h);

    }

    /// <summary>
    /// Column counterpart of the row version: width is the layout axis and consumes FreeWidth and
    /// HoriSpacing, height is the cross axis and fills the layout height minus padding and margins.
    /// </summary>
    public static void Image_InLayout_SetSize_ForColumns(kissLayout parent_lo, kissImage child_img)
    {

        //detect vals
        int w = child_img.Width;
        int h = child_img.Height;
        int MaxWidth = 0;
        int MaxHeight = 0;

        if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
        {
            if (child_img.IsBackground == false)
            {
                parent_lo.Chld_ExpToFill_Width_Count++;
                child_img.isClamped_Exp2Fill_Width = false;
                child_img.Clamped_Exp2Fill_Width = 0;
            }
        }

        else if (child_img.ResizeWidthTo == ResizeTo.CustomSize)
        {
            w = child_img.Width;
            kissImage.Image_WidthClamp(child_img, ref w);
        }

        else if (child_img.ResizeWidthTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                w = 120;
            }
            else
            {
                w = child_img.Atlas.width;
            }
            kissImage.Image_WidthClamp(child_img, ref w);
        }

        else if (child_img.ResizeWidthTo == ResizeTo.ContentSize)
        {

            kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            w = MaxWidth + child_img.Padding.left + child_img.Padding.right;
            kissImage.Image_WidthClamp(child_img, ref w);
        }

        else if (child_img.ResizeWidthTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_img.Margin.left - child_img.Margin.right;
            w = (int)((float)FreeSpace * (child_img.WidthPercent / 100f));
            kissImage.Image_WidthClamp(child_img, ref w);
        }

        // Example: FreeWidth 500, w 120, margins 4 and 4, HoriSpacing 6 and not the last child:
        // 500 - 128 - 6 = 366 remain.
        if (child_img.ResizeWidthTo != ResizeTo.ExpandToFill && child_img.IsBackground == false)
        {
            parent_lo.FreeWidth -= w + child_img.Margin.left + child_img.Margin.right;
            if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
            {
                parent_lo.FreeWidth -= parent_lo.HoriSpacing;
            }
        }




        if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
        {
            if (child_img.IsBackground == false)
            {
                int FreeSpace = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
                h = FreeSpace;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.CustomSize)
        {
            h = child_img.Height;
        }

        else if (child_img.ResizeHeightTo == (ResizeTo)ImageResizeTo.TextureSize)
        {
            if (child_img.Atlas == null)
            {
                h = 120;
            }
            else
            {
                h = child_img.Atlas.height;
            }
        }

        else if (child_img.ResizeHeightTo == ResizeTo.ContentSize)
        {
            if (MaxWidth == 0 && MaxHeight == 0)
            {
                kissImage.Image_Children_GetMaxSize(child_img, ref MaxWidth, ref MaxHeight);

            }
            h = MaxHeight + child_img.Padding.bottom + child_img.Padding.top;

        }


        else if (child_img.ResizeHeightTo == ResizeTo.Percentage)
        {
            int FreeSpace = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
            h = (int)((float)FreeSpace * (child_img.HeightPercent / 100f));
        }
        kissImage.Image_HeightClamp(child_img, ref h);

        CheckIfSizeChanged(child_img, w, h);
    }
    
    /// <summary>
    /// Pre-pass that finds expanding children whose even share is cut by their minimum or maximum.
    /// Each non-background expanding child takes Clamping_FreeHeight divided among the expanders
    /// not yet visited, and the last one takes all that remains. Example: Clamping_FreeHeight 300,
    /// three expanders, zero margins: the first gets 300 / 3 = 100 and free space drops to 200, the
    /// second gets 200 / 2 = 100, the third the remaining 100.
    /// </summary>
    public static void Image_InLayout_SetSize_For_ClampingExpandToFill(kissLayout parent_lo, kissImage child_img)
    {

        int new_width = child_img.Width;
        int new_height = child_img.Height;
        if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
        {
            if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
            {
                if (child_img.IsBackground == false)
                {
                    // The count comes from the row sizing pass, so that pass must run first in the
                    // same layout run.
                    if (parent_lo.Chld_ExpToFill_Height_Count > 0)
                    {
                        parent_lo.Clamping_Chld_ExpToFill_Height_Index++;

                        int free_space = 0;
                        // The last expander takes the whole remainder instead of a share, so
                        // rounding leftovers land on it.
                        if (parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Clamping_Chld_ExpToFill_Height_Index)
                        {
                            free_space = parent_lo.Clamping_FreeHeight - (child_img.Margin.bottom + child_img.Margin.top);
                        }
                        else
                        {
                            // The divisor is the number of expanders not yet visited, including
                            // this one.
                            int free_div = parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Clamping_Chld_ExpToFill_Height_Index - 1);
                            // The divisor reaches 0 only if the index has passed the count; 1 then
                            // avoids dividing by zero.
                            if (free_div == 0)
                            {
                                free_div = 1;
                            }
                            free_space = parent_lo.Clamping_FreeHeight / free_div - (child_img.Margin.bottom + child_img.Margin.top);
                        }

                        // The share is clamped with the same 0 and 100000 defaults as
                        // Image_HeightClamp, then removed from the clamping free space with
                        // margins.
                        new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);
                        parent_lo.Clamping_FreeHeight -= new_height + (child_img.Margin.bottom + child_img.Margin.top);

                        // A share equal to HeightMin, or equal to HeightMax while the image
                        // already has that height, marks the child as clamped, stores the value
                        // and adds it with margins and spacing to Clamping_UsedHeight.
                        if (new_height == child_img.HeightMin || (new_height == child_img.HeightMax && child_img.Height == new_height))
                        {
                            // A zero result is not recorded as clamped, so that child shares space
                            // in the expand pass.
                            if (new_height > 0)
                            {
                                parent_lo.Clamping_Chld_ExpToFill_Height_Count++;
                                child_img.isClamped_Exp2Fill_Height = true;
                                child_img.Clamped_Exp2Fill_Height = new_height;
                                parent_lo.Clamping_UsedHeight += new_height + child_img.Margin.bottom + child_img.Margin.top;
                                if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
                                {
                                    parent_lo.Clamping_UsedHeight += parent_lo.VertiSpacing;
                                }
                            }
                            else
                            {
                                child_img.isClamped_Exp2Fill_Height = false;
                            }
                        }
                        else
                        {
                            child_img.isClamped_Exp2Fill_Height = false;
                        }
                    }
                }

                if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
                {
                    if (child_img.IsBackground == true)
                    {
                        return;
                    }
                }

            }
        }

        else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
        {

            // Width counterpart for column layouts, using the Clamping_ width fields and
            // HoriSpacing.
            if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
            {
                if (child_img.IsBackground == false)
                {
                    if (parent_lo.Chld_ExpToFill_Width_Count > 0)
                    {
                        parent_lo.Clamping_Chld_ExpToFill_Width_Index++;

                        int free_space = 0;
                        if (parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Clamping_Chld_ExpToFill_Width_Index)
                        {
                            free_space = parent_lo.Clamping_FreeWidth - (child_img.Margin.left + child_img.Margin.right);
                        }
                        else
                        {
                            int free_div = parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Clamping_Chld_ExpToFill_Width_Index - 1);
                            if (free_div == 0)
                            {
                                free_div = 1;
                            }
                            free_space = parent_lo.Clamping_FreeWidth / free_div - (child_img.Margin.left + child_img.Margin.right);
                        }

                        new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);
                        parent_lo.Clamping_FreeWidth -= new_width + child_img.Margin.left + child_img.Margin.right;

                        if (new_width == child_img.WidthMin || (new_width == child_img.WidthMax && child_img.Width == new_width))
                        {
                            if (new_width > 0)
                            {
                                parent_lo.Clamping_Chld_ExpToFill_Width_Count++;
                                child_img.isClamped_Exp2Fill_Width = true;
                                child_img.Clamped_Exp2Fill_Width = new_width;

                                int free_margin = (child_img.Margin.left + child_img.Margin.right);
                                parent_lo.Clamping_UsedWidth += new_width + free_margin;
                                if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
                                {
                                    parent_lo.Clamping_UsedWidth += parent_lo.HoriSpacing;
                                }
                            }
                            else
                            {
                                child_img.isClamped_Exp2Fill_Width = false;
                            }
                        }
                        else
                        {
                            child_img.isClamped_Exp2Fill_Width = false;
                        }
                    }
                }

                if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
                {
                    if (child_img.IsBackground == true)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Final expand-to-fill size for a child of a row or column layout. Background images fill the
    /// whole layout minus their own margins, ignoring padding; clamped children reuse the value
    /// stored by the clamping pass; the rest split the remaining free space among the expanders not
    /// yet sized. The cross axis fills the layout minus padding and margins.
    /// </summary>
    public static void Image_InLayout_SetSize_For_ExpandToFill(kissLayout parent_lo, kissImage child_img)
    {
        int new_width = child_img.Width;
        int new_height = child_img.Height;
        if (parent_lo.LayoutChildren == galneZo.LayoutType.Rows || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingRows)
        {

            if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
            {
                // Backgrounds skip the index and free-space bookkeeping, so they do not reduce
                // what siblings get.
                if (child_img.IsBackground == true)
                {
                    int free_space = parent_lo.Height - child_img.Margin.bottom - child_img.Margin.top;
                    new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);

                }
                else if (child_img.isClamped_Exp2Fill_Height == false)
                {
                    // The index counts expanders as they are sized, so the divisor below shrinks
                    // by one per child.
                    parent_lo.Chld_ExpToFill_Height_Index++;

                    // Spacing after this child is removed before the split, except after the last
                    // child.
                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
                    {
                        parent_lo.FreeHeight -= parent_lo.VertiSpacing;
                    }

                    int free_space = 0;
                    // Example: FreeHeight 301, three expanders, zero margins and spacing: 301 / 3
                    // = 100, then 201 / 2 = 100, then the last takes 101.
                    if (parent_lo.Chld_ExpToFill_Height_Count == parent_lo.Chld_ExpToFill_Height_Index)
                    {
                        free_space = parent_lo.FreeHeight - (child_img.Margin.bottom + child_img.Margin.top);
                    }
                    else
                    {
                        int free_div = parent_lo.Chld_ExpToFill_Height_Count - (parent_lo.Chld_ExpToFill_Height_Index - 1);

                        if (free_div == 0)
                        {
                            free_div = 1;
                        }
                        free_space = parent_lo.FreeHeight / free_div - (child_img.Margin.bottom + child_img.Margin.top);
                    }

                    new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);
                    parent_lo.FreeHeight -= new_height + child_img.Margin.bottom + child_img.Margin.top;
                }
                else
                {
                    // A clamped child reuses the value found by the clamping pass, clamped again
                    // to its limits.
                    int free_space = child_img.Clamped_Exp2Fill_Height;
                    new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);

                }
            }

            // Cross axis for rows: backgrounds take the full layout width minus margins, others
            // the width inside padding and margins.
            if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
            {
                if (child_img.IsBackground == true)
                {
                    int free_space = parent_lo.Width - child_img.Margin.left - child_img.Margin.right;
                    new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);

                }
                else
                {

                    // Example: layout Width 400, padding 10 and 10, margins 5 and 5 give 370
                    // before clamping.
                    int free_space = parent_lo.Width - parent_lo.Padding.left - parent_lo.Padding.right - child_img.Margin.left - child_img.Margin.right;
                    new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);

                }
            }
        }

        else if (parent_lo.LayoutChildren == galneZo.LayoutType.Columns || parent_lo.LayoutChildren == galneZo.LayoutType.FlowingColumns)
        {
            if (child_img.ResizeWidthTo == ResizeTo.ExpandToFill)
            {
                if (child_img.IsBackground == true)
                {
                    int free_space = parent_lo.Width - child_img.Margin.left - child_img.Margin.right;
                    new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);

                }
                else if (child_img.isClamped_Exp2Fill_Width == false)
                {
                    parent_lo.Chld_ExpToFill_Width_Index++;

                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count - 1)
                    {
                        parent_lo.FreeWidth -= parent_lo.HoriSpacing;
                    }

                    int free_space = 0;
                    if (parent_lo.Chld_ExpToFill_Width_Count == parent_lo.Chld_ExpToFill_Width_Index)
                    {
                        free_space = parent_lo.FreeWidth - (child_img.Margin.left + child_img.Margin.right);
                    }
                    else
                    {
                        int free_div = parent_lo.Chld_ExpToFill_Width_Count - (parent_lo.Chld_ExpToFill_Width_Index - 1);

                        if (free_div == 0)
                        {
                            free_div = 1;
                        }
                        free_space = parent_lo.FreeWidth / free_div - (child_img.Margin.left + child_img.Margin.right);
                    }

                    new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);
                    parent_lo.FreeWidth -= new_width + (child_img.Margin.left + child_img.Margin.right);
                }
                else
                {
                    int free_space = child_img.Clamped_Exp2Fill_Width;
                    new_width = Mathf.Clamp(free_space, child_img.WidthMin < 0 ? 0 : child_img.WidthMin, child_img.WidthMax <= 0 ? 100000 : child_img.WidthMax);

                }
            }


            if (child_img.ResizeHeightTo == ResizeTo.ExpandToFill)
            {
                if (child_img.IsBackground == true)
                {
                    int free_space = parent_lo.Height - child_img.Margin.bottom - child_img.Margin.top;
                    new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);
                }
                else
                {

                    int free_space = parent_lo.Height - parent_lo.Padding.bottom - parent_lo.Padding.top - child_img.Margin.bottom - child_img.Margin.top;
                    new_height = Mathf.Clamp(free_space, child_img.HeightMin < 0 ? 0 : child_img.HeightMin, child_img.HeightMax <= 0 ? 100000 : child_img.HeightMax);
                }
            }
        }

        CheckIfSizeChanged(child_img, new_width, new_height);
    }

    /// <summary>
    /// Places zone objects. For a SingleQuad image with nine zones, each visited zone goes to its
    /// corner or edge: the bottom-left at 0,0, edges shifted by the neighbouring corner's size, and
    /// upper and right zones pushed to Height or Width minus their own size. Otherwise each zone's
    /// local position is minus the pivot and zone offset plus PivotOffset on every axis.
    /// </summary>
    public static void SetZonePositions(kissImage child_img)
    {

        // The nine-zone placement requires Count == 9 and returns otherwise without moving
        // anything.
        if (child_img.PlaneType == QuadStructure.SingleQuad)
        {
            float x = 0f;
            float y = 0f;

            kissImageZone img_zone;
            for (int i = 0; i <= 4; i++)
            {
                if (child_img.sliceZones.Count != 9)
                {
                    return;
                }
                img_zone = child_img.sliceZones[i];

                // Example: Height 100 and a TopLeft zone 11 high put it at y 100 - 11 = 89.
                if (i == (int)SliceZone.BottomLeft)
                {
                    x = 0;
                    y = 0;
                }
                else if (i == (int)SliceZone.Left)
                {
                    x = 0;
                    y = child_img.sliceZones[(int)SliceZone.BottomLeft].Height;
                }
                else if (i == (int)SliceZone.TopLeft)
                {
                    x = 0;
                    y = child_img.Height - img_zone.Height;
                }
                else if (i == (int)SliceZone.Top)
                {
                    x = child_img.sliceZones[(int)SliceZone.TopLeft].Width;
                    y = child_img.Height - img_zone.Height;
                }
                else if (i == (int)SliceZone.TopRight)
                {
                    x = child_img.Width - img_zone.Width;
                    y = child_img.Height - img_zone.Height;
                }
                else if (i == (int)SliceZone.Right)
                {
                    x = child_img.Width - img_zone.Width;
                    y = child_img.sliceZones[(int)SliceZone.BottomRight].Height;
                }
                else if (i == (int)SliceZone.BottomRight)
                {
                    x = child_img.Width - img_zone.Width;
                    y = 0;
                }
                else if (i == (int)SliceZone.Bottom)
                {
                    x = child_img.sliceZones[(int)SliceZone.BottomLeft].Width;
                    y = 0;
                }
                else if (i == (int)SliceZone.Middle)
                {
                    x = child_img.sliceZones[(int)SliceZone.Left].Width;
                    y = child_img.sliceZones[(int)SliceZone.Bottom].Height;
                }
                img_zone.transform.localPosition = new Vector3(x, y, 0);
            }



            return;
        }

        kissImageZone child_zone;
        for (int i = 0; i < child_img.sliceZones.Count; i++)
        {
            child_zone = child_img.sliceZones[i];

            // Example: Pivot (100, 50, 0) with zero zone offset and PivotOffset gives (-100, -50,
            // 0), putting the pivot point on this image's origin.
            child_zone.transform.localPosition = new Vector3(0 - (child_img.Pivot.x + child_zone.offset.x) + child_img.PivotOffset.x, 0 - (child_img.Pivot.y + child_zone.offset.y) + child_img.PivotOffset.y, 0 - (child_img.Pivot.z + child_zone.offset.z) + child_img.PivotOffset.z);

        }
    }

    /// <summary>
    /// Copies the slices of StateData[0] from the atlas into pixels32, the target's pixel array, at
    /// the image's current Width by Height. Corners are copied one to one into the four corners;
    /// left, right, top, bottom and middle pieces are tiled or stretched across the space between
    /// the corners following ts_Left, ts_Right, ts_Top, ts_Bottom and ts_Middle. Slice rectangles
    /// are measured from the atlas top with padding added, while texture rows count from the
    /// bottom, so each source y is Atlas.height - (rect.y - padTop + rect.height).
    /// </summary>
    public static void NineSlice_Draw(kissImage img, ref Texture2D tx, ref Color32[] pixels32)
    {
        galneZo.kissImageData data = img.StateData[0];

        // Returns when a draw is already in progress on this image.
        if (img.isBusyDrawing == true)
        {
            return;
        }
        // A BottomLeft slice of zero size means no nine-slice layout, and nothing is drawn.
        if (data.rc_BottomLeft.width == 0 && data.rc_BottomLeft.height == 0)
        {
            return;
        }

        if (img.Atlas == null)
        {
            return;
        }

        try
        {
            img.isBusyDrawing = true;

            // The atlas pixels are read once and shared by every region copy.
            Color32[] pixels32_Orig = img.Atlas.GetPixels32();
            Color32[] pixels32_Draw = null;


            int x = (int)(data.rc_BottomLeft.x - padLeft);
            // Example: atlas height 64, rc_BottomLeft y 53 and height 11 give 64 - (53 - 40 + 11)
            // = 40, so the corner is read from row 40 upward, and x is 40 - 40 = 0.
            int y = (int)(img.Atlas.height - (data.rc_BottomLeft.y - padTop + data.rc_BottomLeft.height));
            int width = (int)data.rc_BottomLeft.width;
            int height = (int)data.rc_BottomLeft.height;
            if (width > 0)//plain probably doesn't have this
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);
                
                // Destination starts at the texture's bottom-left corner.
                x = 0;
                y = 0;
                width = (int)data.rc_BottomLeft.width;
                height = (int)data.rc_BottomLeft.height;

                Texture2D_Extended.SetPixels32_InRegion(tx, x, y, width, height, pixels32_Draw, ref pixels32);
            }

            //TL
            x = (int)(data.rc_TopLeft.x - padLeft);
            y = (int)(img.Atlas.height - (data.rc_TopLeft.y - padTop + data.rc_TopLeft.height));
            width = (int)data.rc_TopLeft.width;
            height = (int)data.rc_TopLeft.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);

                x = 0;
                // TopLeft lands at the top of the texture, e.g. Height 100 with an 11-high corner
                // gives y 89.
                y = (int)(img.Height - data.rc_TopLeft.height );
                width = (int)data.rc_TopLeft.width;
                height = (int)data.rc_TopLeft.height;

                Texture2D_Extended.SetPixels32_InRegion(tx, x, y, width, height, pixels32_Draw, ref pixels32);
            }

            //L
            x = (int)(data.rc_Left.x - padLeft);
            y = (int)(img.Atlas.height - (data.rc_Left.y - padTop  -1 + data.rc_Left.height));
            width = (int)data.rc_Left.width;
            // The left edge's source height is the full-area height minus both left corners, e.g.
            // 64 - 11 - 11 = 42; the y formula subtracts one extra row from rect.y.
            height = (int)data.rc_FullArea.height - (int)data.rc_BottomLeft.height - (int)data.rc_TopLeft.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                

                x = 0;
                y = (int)(data.rc_BottomLeft.height);
                width = (int)(data.rc_Left.width);
                height = (int)(data.rc_Left.height) - 2;


                Rect rcSrc = new Rect();
                Rect rcDest = new Rect();

                rcSrc.x = 0;
                rcSrc.y = 0;
                rcSrc.width = width;
                rcSrc.height = height;

                rcDest.x = 0;
                rcDest.y = (int)data.rc_BottomLeft.height;
                rcDest.width = (int)data.rc_Left.width;
                // Destination spans from the top of the lower corner to the bottom of the upper
                // one, e.g. Height 100 with 11-pixel corners gives 78 rows starting at y 11.
                rcDest.height = img.Height - (int)data.rc_BottomLeft.height - (int)data.rc_TopLeft.height;

                // Tile repeats the source strip across the destination, Stretch scales it with
                // point sampling; any other fill method leaves the strip empty.
                if (data.ts_Left == kissImageData.FillMethod.Tile)
                {
                    Texture2D_Extended.DrawTextureTiled32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
                else if (data.ts_Left == kissImageData.FillMethod.Stretch)
                {
                    Texture2D_Extended.DrawTextureStretched_Point32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);
                }

            }



            //BR
            x = (int)(data.rc_BottomRight.x - padLeft);
            y = (int)(img.Atlas.height - (data.rc_BottomRight.y - padTop + data.rc_BottomRight.height));
            width = (int)data.rc_BottomRight.width;
            height = (int)data.rc_BottomRight.height;


            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                
                // BottomRight is aligned to the right edge, e.g. Width 200 and an 11-wide corner
                // give x 189.
                x = img.Width - width;
                y = 0;

                Texture2D_Extended.SetPixels32_InRegion(tx, x, y, width, height, pixels32_Draw, ref pixels32);
            }

            //TR
            x = (int)(data.rc_TopRight.x - padLeft);
            y = (int)(img.Atlas.height - (data.rc_TopRight.y - padTop + data.rc_TopRight.height));
            width = (int)data.rc_TopRight.width;
            height = (int)data.rc_TopRight.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                x = img.Width - width;
                // TopRight takes the upper-right corner at x Width - width and y Height - corner
                // height.
                y = img.Height - (int)data.rc_TopRight.height;

                Texture2D_Extended.SetPixels32_InRegion(tx, x, y, width, height, pixels32_Draw, ref pixels32);
            }



            //R
            x = (int)(data.rc_Right.x - padLeft);
            y = (int)(img.Atlas.height - (data.rc_Right.y - padTop - 1 + data.rc_Right.height));
            width = (int)data.rc_Right.width;
            // As on the left, the right edge's source height is the full area minus both right
            // corners.
            height = (int)data.rc_FullArea.height - (int)data.rc_BottomRight.height - (int)data.rc_TopRight.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                Rect rcSrc = new Rect();
                Rect rcDest = new Rect();


                rcSrc.x = 0;
                rcSrc.y = 0;
                rcSrc.width = width;
                rcSrc.height = height;

                rcDest.x = img.Width - width;
                rcDest.y = (int)data.rc_BottomRight.height;
                rcDest.width = width;
                rcDest.height = img.Height - (int)data.rc_BottomRight.height - (int)data.rc_TopRight.height;

                if (data.ts_Right == kissImageData.FillMethod.Tile)
                {

                    Texture2D_Extended.DrawTextureTiled32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
                else if (data.ts_Right == kissImageData.FillMethod.Stretch)
                {
                    Texture2D_Extended.DrawTextureStretched_Point32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
            }



            //B
            x = (int)(data.rc_Bottom.x - padLeft + 1);
            // Top, bottom and middle sources drop one column on each side (x + 1, width - 2); in
            // the default layout, where slices share a pixel with their neighbours, the Top at x
            // 50, width 4 reads columns 11 and 12 after removing padLeft.
            y = (int)(img.Atlas.height - (data.rc_Bottom.y - padTop + data.rc_Bottom.height));
            width = (int)data.rc_Bottom.width - 2;
            height = (int)data.rc_Bottom.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                Rect rcSrc = new Rect();
                Rect rcDest = new Rect();


                rcSrc.x = 0;
                rcSrc.y = 0;
                rcSrc.width = width;
                rcSrc.height = height;

                rcDest.x = (int)data.rc_BottomLeft.width;
                rcDest.y = 0;
                // Destination width runs between the two bottom corners, e.g. Width 200 - 11 - 11
                // = 178.
                rcDest.width = img.Width - (int)data.rc_BottomLeft.width - data.rc_BottomRight.width;
                rcDest.height = (int)data.rc_Bottom.height;

                if (data.ts_Bottom == kissImageData.FillMethod.Tile)
                {

                    Texture2D_Extended.DrawTextureTiled32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
                else if (data.ts_Bottom == kissImageData.FillMethod.Stretch)
                {
                    Texture2D_Extended.DrawTextureStretched_Point32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
            }


            //T
            x = (int)(data.rc_Top.x - padLeft + 1);
            y = (int)(img.Atlas.height - (data.rc_Top.y - padTop + data.rc_Top.height));
            // With the default 4-pixel Top this leaves a 2-pixel-wide strip, which fails the width
            // check only when the slice is 2 wide or less.
            width = (int)data.rc_Top.width - 2;
            height = (int)data.rc_Top.height;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                Rect rcSrc = new Rect();
                Rect rcDest = new Rect();


                rcSrc.x = 0;
                rcSrc.y = 0;
                rcSrc.width = width;
                rcSrc.height = height;


                rcDest.x = (int)data.rc_TopLeft.width;
                rcDest.y = img.Height - (int)data.rc_Top.height;
                // Destination runs between the two top corners along the texture's upper rows.
                rcDest.width = img.Width - (int)data.rc_TopLeft.width - data.rc_TopRight.width;
                rcDest.height = (int)data.rc_Top.height;
                if (data.ts_Top == kissImageData.FillMethod.Tile)
                {

                    Texture2D_Extended.DrawTextureTiled32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
                else if (data.ts_Top == kissImageData.FillMethod.Stretch)
                {
                    Texture2D_Extended.DrawTextureStretched_Point32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
            }


            //M
            x = (int)(data.rc_Middle.x - padLeft + 1);
            y = (int)(img.Atlas.height - (data.rc_Middle.y - padTop - 1  + data.rc_Middle.height));
            // The middle source drops one pixel on every side, so both its width and height shrink
            // by 2.
            width = (int)data.rc_Middle.width - 2;
            height = (int)data.rc_Middle.height - 2;
            if (width > 0)
            {
                pixels32_Draw = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, x, y, width, height, ref pixels32_Orig);


                Rect rcSrc = new Rect();
                Rect rcDest = new Rect();


                rcSrc.x = 0;
                rcSrc.y = 0;
                rcSrc.width = width;
                rcSrc.height = height;

                rcDest.x = (int)data.rc_Left.width;
                rcDest.y = (int)data.rc_Bottom.height;
                rcDest.width = img.Width - (int)data.rc_Left.width - data.rc_Right.width;
                // Destination is everything inside the four edge strips, e.g. 200 by 100 with
                // 11-pixel edges gives 178 by 78.
                rcDest.height = img.Height - (int)data.rc_Top.height - data.rc_Bottom.height;

                if (data.ts_Middle == kissImageData.FillMethod.Tile)
                {

                    Texture2D_Extended.DrawTextureTiled32(tx,  rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
                else if (data.ts_Middle == kissImageData.FillMethod.Stretch)
                {
                    Texture2D_Extended.DrawTextureStretched_Point32(tx, rcDest, pixels32_Draw, rcSrc, ref pixels32);

                }
            }
        }

        catch
        {
            // A failure in any region helper is logged and stops drawing; regions already drawn
            // stay in pixels32.
            Debug.Log("NineSlice_Draw issue!");
        }

        // Cleared after the try/catch, so the next draw is allowed whether or not this one failed.
        img.isBusyDrawing = false;

    }

    /// <summary>
    /// Applies a new size and rebuilds what depends on it, but only when the size differs from
    /// WidthLast and HeightLast or hasAtlasChanged or ForceRefresh is set; otherwise it does
    /// nothing, which keeps repeated layout passes cheap. SingleQuad images get their four vertices
    /// rewritten and the texture repainted. MultiQuad images resize zone 0, refresh its material
    /// when the atlas changed, rebuild the mesh and reapply shader data. OnSizeChanged then fires
    /// and the last-size fields are updated.
    /// </summary>
    public static void CheckIfSizeChanged(kissImage child_img, int new_W, int new_H)
    {
        // Compares with the last applied size rather than Width and Height, since the clamp
        // helpers may already have written those.
        if (child_img.WidthLast != new_W || child_img.HeightLast != new_H || child_img.hasAtlasChanged == true || child_img.ForceRefresh == true)
        {

            child_img.Width = new_W;
            child_img.Height = new_H;

            // Without a MeshFilter a SingleQuad image takes its new size but nothing is rebuilt.
            if (child_img.PlaneType == kissImage.QuadStructure.SingleQuad)
            {
                MeshFilter mf = child_img.GetComponent<MeshFilter>();
                if (mf != null)
                {
                    Mesh mesh = child_img.GetComponent<MeshFilter>().sharedMesh;



                    // The cached array is taken from the mesh on first use; afterwards only its
                    // four corners change, in the bl, tl, tr, br order CreateMesh uses.
                    if (child_img.tmpVerts == null || child_img.tmpVerts.Length <= 1)
                    {
                        child_img.tmpVerts = mesh.vertices;
                    }


                    // Corners are rebuilt from the origin, so the quad always grows up and to the
                    // right.
                    child_img.tmpVerts[0].x = 0;
                    child_img.tmpVerts[0].y = 0;
                    child_img.tmpVerts[0].z = 0;

                    child_img.tmpVerts[1].x = 0;
                    child_img.tmpVerts[1].y = child_img.Height;
                    child_img.tmpVerts[1].z = 0;

                    child_img.tmpVerts[2].x = child_img.Width;
                    child_img.tmpVerts[2].y = child_img.Height;
                    child_img.tmpVerts[2].z = 0;

                    child_img.tmpVerts[3].x = child_img.Width;
                    child_img.tmpVerts[3].y = 0;
                    child_img.tmpVerts[3].z = 0;

                    mesh.vertices = child_img.tmpVerts;
                    mesh.RecalculateBounds();

                    // The texture is repainted after the mesh so the pixel size matches the new
                    // quad.
                    kissImage.SingleQuad_onSizedChanged(child_img);

                }
            }

            // Multi Quad
            else
            {
                // Zone 0 must exist for MultiQuad images; it receives the image size directly.
                kissImageZone child_zone = child_img.sliceZones[0];

                child_zone.Width = child_img.Width;
                child_zone.Height = child_img.Height;
                // Material work happens only when the atlas changed, since the material is looked
                // up by atlas name.
                if (child_img.hasAtlasChanged)
                {

                    child_zone.Atlas = child_img.Atlas;

                    Material mat = null;
                    // A nine-zone image is collapsed into one zone named after the image plus "
                    // Unique Verts"; each visited zone's material and mesh are detached before its
                    // object is destroyed immediately.
                    if (child_img.sliceZones.Count == 9)
                    {
                        for (int i = 0; i <= 4; i++)
                        {
                            child_zone = child_img.sliceZones[i];
                            MeshRenderer mr = child_zone.mesh_rend;
                            if (mr == null)
                            {
                                mr = child_zone.mesh_rend = child_zone.GetComponent<MeshRenderer>();
                            }

                            if (Application.isEditor)
                            {
                                mr.sharedMaterial = null;
                            }
                            else
                            {
                                mr.material = null;
                            }

                            MeshFilter mfltr = child_zone.mesh_filt;
                            if (mfltr == null)
                            {
                                mfltr = child_zone.mesh_filt = child_zone.gameObject.GetComponent<MeshFilter>();
                            }
                            Mesh t = null;
                            if (Application.isEditor)
                            {
                                t = mfltr.sharedMesh;
                            }
                            else
                            {
                                t = mfltr.mesh;
                            }
                            if (t != null)
                            {
                                mfltr.mesh = null;
                            }
                            // DestroyImmediate removes the object at once, so the list can be
                            // cleared and rebuilt in the same call.
                            UnityEngine.Object.DestroyImmediate(child_zone.gameObject);
                        }
                        child_img.sliceZones.Clear();


                        // The replacement zone is parented at world origin and initialised before
                        // its mesh is built.
                        GameObject cMeshes = new GameObject(child_img.name + " Unique Verts");
                        cMeshes.transform.position = Vector3.zero;
                        cMeshes.transform.parent = child_img.Tran;
                        child_zone = cMeshes.AddComponent<kissImageZone>();
                        child_zone.mesh_filt = cMeshes.AddComponent<MeshFilter>();
                        child_zone.mesh_rend = cMeshes.AddComponent<MeshRenderer>();
                        child_img.sliceZones.Add(child_zone);
                        child_zone.Mesh_Init(child_img);
                        Debug.Log(".. Mesh_Create() ..");
                        child_zone.Mesh_Create(child_img);
                    }
                    if (child_zone.mesh_rend == null)
                    {
                        child_zone.mesh_rend = child_zone.gameObject.GetComponent<MeshRenderer>();
                    }
                    // The material is fetched from kissUtility by atlas name and current shared
                    // material, choosing the clip or blend variant from BlendType; a null result
                    // is logged as an error and the renderer keeps what it had.
                    if (child_zone.Atlas != null)
                    {
                        if (child_img.BlendType == AlphaBlendType.AlphaClip)
                        {
                            mat = kissUtility.ImageClip_GetMaterial(child_zone.Atlas.name, child_zone.mesh_rend.sharedMaterial);
                        }
                        else
                        {
                            mat = kissUtility.ImageBlend_GetMaterial(child_zone.Atlas.name, child_zone.mesh_rend.sharedMaterial);

                        }
                        if (mat != null)
                        {
                            mat.mainTexture = child_zone.Atlas;
                            child_zone.mesh_rend.sharedMaterial = mat;
                        }
                        else
                        {
                            Debug.LogError("Arggh.. Failed to Cache Material == null. Can you Reload the Scene? :p", child_img);
                        }
                    }
                    // Clearing the property block drops the old desaturate and brightness values;
                    // Update_ShaderFX below writes them again in the same call, since both run
                    // only when the atlas changed.
                    child_zone.mesh_rend.SetPropertyBlock(null);

                }
                
                // The mesh is rebuilt before shader data because Update_ShaderFX writes UVs and
                // colors into that mesh.
                child_img.UpdateMesh();

                // The flag is cleared only after shader data is pushed, so a failure before this
                // point retries on the next call.
                if (child_img.hasAtlasChanged)
                {
                    kissImage.Update_ShaderFX(child_img);
                    child_img.hasAtlasChanged = false;
                }
                child_img.ForceRefresh = false;
            }

            // Listeners run after the rebuild but before WidthLast and HeightLast are updated.
            if (child_img.OnSizeChanged != null)
            {
                child_img.OnSizeChanged();
            }

            // Updated last, so the next call compares against the size just applied.
            child_img.WidthLast = child_img.Width;
            child_img.HeightLast = child_img.Height;

        }
    }

    /// <summary>
    /// Reapplies the current state's UVs, colors and shader values; call it after changing
    /// CurrentState, whose setter only raises events.
    /// </summary>
    public void Update_State()
    {
        kissImage.Update_ShaderFX(this);
    }

    /// <summary>
    /// Rebuilds zone 0's mesh with the update method matching VertType; without zones it does
    /// nothing.
    /// </summary>
    public void UpdateMesh()
    {

        if (sliceZones.Count == 0)
        {
            return;
        }
        kissImageZone img_zone = sliceZones[0];
        // Unique returns right after its update, so at most one of the two updates runs.
        if (this.VertType == MeshVertType.Unique)
        {
            img_zone.Mesh_UniqueVerts_Update(this);
            return;
        }
        if (this.VertType == MeshVertType.Shared)
        {
            img_zone.Mesh_SharedSome_Update(this);
        }
    }

    /// <summary>
    /// Copies zone 0's prepared newUV2 and newUV3 arrays into its mesh's second and third UV
    /// channels; without zones it does nothing.
    /// </summary>
    internal void UpdateUV2UV3()
    {
        if (sliceZones.Count == 0)
        {
            return;
        }
        var img_zone = sliceZones[0];

        // The arrays must already be filled and sized to the mesh's vertex count, since a mesh
        // channel must match it.
        img_zone.meshData.mesh.uv2 = img_zone.newUV2;
        img_zone.meshData.mesh.uv3 = img_zone.newUV3;        
    }

    /// <summary>
    /// Pushes the current state's look into the renderer; SingleQuad images are skipped. For
    /// single-zone images (Unique or Shared verts) it recomputes UVs and vertex colors region by
    /// region from StateData[(int)CurrentState], assigns them to the zone mesh and sets _desaturate
    /// and _brightness through a property block, creating zone 0 first if there is none. The other
    /// path sets shader, gradient colors, angle and grayscale values on each visited zone's
    /// material.
    /// </summary>
    public static void Update_ShaderFX(kissImage child_img)
    {
        if (child_img == null)
        {
            return;
        }

        // SingleQuad images get their look from the repainted texture instead.
        if (child_img.PlaneType == QuadStructure.SingleQuad)
        {
            return;
        }

        kissState st = child_img.CurrentState;
        kissImageZone img_zone = null;
        kissImageData data;
        kissImageShaderData shdr_data = null;
        int atlases = 0;

        if (child_img.VertType == MeshVertType.Unique || child_img.VertType == MeshVertType.Shared)
        {

            // A zone created here is built the same way as in CheckIfSizeChanged.
            if (child_img.sliceZones.Count == 0)
            {
                GameObject cMeshes = new GameObject(child_img.name + " Unique Verts");
                cMeshes.transform.position = Vector3.zero;
                cMeshes.transform.parent = child_img.Tran;
                img_zone = cMeshes.AddComponent<kissImageZone>();
                img_zone.mesh_filt = cMeshes.AddComponent<MeshFilter>();
                img_zone.mesh_rend = cMeshes.AddComponent<MeshRenderer>();
                child_img.sliceZones.Add(img_zone);

                img_zone.Mesh_Init(child_img);
                Debug.Log(".. Mesh_Create() ..");
                img_zone.Mesh_Create(child_img);
            }
            img_zone = child_img.sliceZones[0];




            // StateData must cover the current state's index.
            data = child_img.StateData[(int)st];
            if (img_zone != null)
            {
                if (img_zone.mesh_rend == null)
                {
                    img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
                }
                if (img_zone.mesh_rend != null)
                {
                    shdr_data = data.sh_FullArea1;
                    if (shdr_data != null)
                    {
                        // The same j is passed by reference through the nine region calls, in a
                        // fixed order from the bottom row to the top row.
                        int j = 0;

                        if (child_img.VertType == MeshVertType.Unique)
                        {
                            img_zone.UniqueUV1_ReAssign_BL(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_B(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_BR(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_L(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_M(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_R(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_TL(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_T(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueUV1_ReAssign_TR(child_img, img_zone.meshData, ref j);



                            // Reset to 0 so the color pass starts from the same position as the UV
                            // pass.
                            j = 0;

                            img_zone.UniqueColors32_ReAssign_BL(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_B(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_BR(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_L(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_M(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_R(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_TL(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_T(child_img, img_zone.meshData, ref j);
                            img_zone.UniqueColors32_ReAssign_TR(child_img, img_zone.meshData, ref j);
                        }
                        else if (child_img.VertType == MeshVertType.Shared)
                        {
                            img_zone.SharedUV1_ReAssign_BL(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_B(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_BR(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_L(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_M(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_R(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_TL(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_T(child_img, img_zone.meshData, ref j);
                            img_zone.SharedUV1_ReAssign_TR(child_img, img_zone.meshData, ref j);


                            j = 0;

                            img_zone.SharedColors32_ReAssign_BL(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_B(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_BR(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_L(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_M(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_R(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_TL(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_T(child_img, img_zone.meshData, ref j);
                            img_zone.SharedColors32_ReAssign_TR(child_img, img_zone.meshData, ref j);
                        }

                        // Without a mesh, nine zones are collapsed into one new zone as in
                        // CheckIfSizeChanged; otherwise the mesh is taken back from the zone's
                        // MeshFilter.
                        if (img_zone.meshData.mesh == null)
                        {
                            if (child_img.sliceZones.Count == 9)
                            {


                                for (int i = 0; i <= 4; i++)
                                {
                                    img_zone = child_img.sliceZones[i];
                                    MeshRenderer mr = img_zone.mesh_rend;
                                    if (mr == null)
                                    {
                                        mr = img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
                                    }

                                    if (Application.isEditor)
                                    {
                                        mr.sharedMaterial = null;
                                    }
                                    else
                                    {
                                        mr.material = null;
                                    }

                                    MeshFilter mfltr = img_zone.mesh_filt;
                                    if (mfltr == null)
                                    {
                                        mfltr = img_zone.mesh_filt = img_zone.gameObject.GetComponent<MeshFilter>();
                                    }
                                    Mesh t = null;
                                    if (Application.isEditor)
                                    {
                                        t = mfltr.sharedMesh;
                                    }
                                    else
                                    {
                                        t = mfltr.mesh;
                                    }
                                    if (t != null)
                                    {
                                        mfltr.mesh = null;
                                    }
                                    UnityEngine.Object.DestroyImmediate(img_zone.gameObject);
                                }
                                child_img.sliceZones.Clear();


                                GameObject cMeshes = new GameObject(child_img.name + " Mesh " + child_img.sliceZones.Count);
                                cMeshes.transform.position = Vector3.zero;
                                cMeshes.transform.parent = child_img.Tran;
                                img_zone = cMeshes.AddComponent<kissImageZone>();
                                img_zone.mesh_filt = cMeshes.AddComponent<MeshFilter>();
                                img_zone.mesh_rend = cMeshes.AddComponent<MeshRenderer>();
                                child_img.sliceZones.Add(img_zone);
                                img_zone.Mesh_Init(child_img);
                                Debug.Log(".. Mesh_Create() ..");
                                img_zone.Mesh_Create(child_img);
                            }
                            else
                            {
                                img_zone.meshData.mesh = img_zone.GetComponent<MeshFilter>().sharedMesh;
                            }
                        }
                        if (img_zone.meshData != null)
                        {
                            // uv and colors32 are assigned from the zone's new arrays, which must
                            // match the mesh's vertex count.
                            img_zone.meshData.mesh.uv = img_zone.newUV;
                            img_zone.meshData.mesh.colors32 = img_zone.newColors32;
                        }

                        // The block is created once and both values are written in either case, so
                        // the renderer always gets the current state's values.
                        if (img_zone.props_block == null)
                        {
                            img_zone.props_block = new MaterialPropertyBlock();
                            img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                            img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
                        }
                        else
                        {
                            img_zone.props_block.SetFloat("_desaturate", shdr_data.Desaturate);
                            img_zone.props_block.SetFloat("_brightness", shdr_data.Brightness);
                        }

                        img_zone.mesh_rend.SetPropertyBlock(img_zone.props_block);
                        return;
                    }
                }
            }
        }

        else
        {
            // Shaders are found once per image and reused by every later call.
            if (child_img.shdr_AlphaClip == null)
            {
                child_img.shdr_AlphaClip = Shader.Find("galneZo/ImageClip");
            }
            if (child_img.shdr_AlphaBlend == null)
            {
                child_img.shdr_AlphaBlend = Shader.Find("galneZo/ImageBlend");
            }
            // Requires nine zones and visits indices 0 to 4, choosing each zone's shader data from
            // the slice it represents.
            for (int i = 0; i <= 4; i++)
            {
                if (child_img.sliceZones.Count != 9)
                {
                    return;
                }
                img_zone = child_img.sliceZones[i];
                data = child_img.StateData[(int)st];

                MeshRenderer mr = img_zone.mesh_rend;
                if (mr == null)
                {
                    mr = img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
                }

                if (img_zone.sliceZone == SliceZone.BottomLeft)
                {
                    shdr_data = data.sh_BottomLeft;
                }
                else if (img_zone.sliceZone == SliceZone.Left)
                {
                    shdr_data = data.sh_Left;
                }
                else if (img_zone.sliceZone == SliceZone.TopLeft)
                {
                    shdr_data = data.sh_TopLeft;
                }
                else if (img_zone.sliceZone == SliceZone.Top)
                {
                    shdr_data = data.sh_Top;
                }
                else if (img_zone.sliceZone == SliceZone.TopRight)
                {
                    shdr_data = data.sh_TopRight;
                }
                else if (img_zone.sliceZone == SliceZone.Right)
                {
                    shdr_data = data.sh_Right;
                }
                else if (img_zone.sliceZone == SliceZone.BottomRight)
                {
                    shdr_data = data.sh_BottomRight;
                }
                else if (img_zone.sliceZone == SliceZone.Bottom)
                {
                    shdr_data = data.sh_Bottom;
                }
                else if (img_zone.sliceZone == SliceZone.Middle)
                {
                    shdr_data = data.sh_Middle;
                }
                else
                {
                    Debug.Log("execution should never see this. Investigate!");
                }

                if (shdr_data != null)
                {
                    Material mat = null;
                    // In the editor the shared material is edited; in a player .material gives
                    // each renderer its own copy, so one zone's colors stay on that zone.
                    if (Application.isEditor)
                    {
                        mat = mr.sharedMaterial;
                    }
                    else
                    {
                        mat = mr.material;
                    }
                    // The shader is switched on each call to follow BlendType.
                    if (child_img.BlendType == AlphaBlendType.AlphaClip)
                    {
                        mat.shader = child_img.shdr_AlphaClip;
                    }
                    else
                    {
                        mat.shader = child_img.shdr_AlphaBlend;
                    }
                    mat.SetColor("_From", shdr_data.From);
                    mat.SetColor("_To", shdr_data.To);

                    mat.SetFloat("_Angle", (float)shdr_data.GradientAngle);

                    mat.SetInt("_useLumin", shdr_data.ApplyGrayscale ? 1 : 0);
                    // _LuminBy is GrayscaleBrightness shifted by 0.5, e.g. 0.2 becomes 0.7.
                    mat.SetFloat("_LuminBy", shdr_data.GrayscaleBrightness + 0.5f);
                    mat.SetInt("_wipeInvert", 1);
                    atlases++;
                }
            }
        }
    }



    /// <summary>
    /// Returns the index of the first entry whose lowercased text contains the lowercased
    /// methodName, so "OnMouseEnter" matches "OnMouseEnter()" and also any longer name that
    /// contains it.
    /// </summary>
    public static int FindMethodIdx(string[] aMethods, string methodName)
    {
        methodName = methodName.ToLower();
        for (int i = 0; i < aMethods.Length; i++)
        {
            if (aMethods[i].ToLower().IndexOf(methodName) >= 0)
            {
                return i;
            }
        }
        // A miss returns 0, which in a list from Methods_Populate is the "- Choose a Function -"
        // placeholder.
        return 0;
    }

    /// <summary>
    /// Fills lst with a placeholder, then "Name()" for each public instance method of t in
    /// reflection order, one entry per overload and inherited public methods included.
    /// </summary>
    public static void Methods_Populate(kissImage img, Type t, ref List<string> lst)
    {
        MethodInfo[] methodInfo = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

        lst.Clear();
        lst.Add("- Choose a Function -");
        foreach (MethodInfo sMethod in methodInfo)
        {
            lst.Add(sMethod.Name + "()");
            // Each match overwrites the previous one, so the last method whose name contains the
            // text wins.
            if (sMethod.Name.ToLower().IndexOf("onmouseenter") >= 0)
            {
                img.OnMouseEnter_MethodInfo = sMethod;
            }
            if (sMethod.Name.ToLower().IndexOf("onmouseleave") >= 0)
            {
                img.OnMouseLeave_MethodInfo = sMethod;
            }
        }
        
    }

    /// <summary>
    /// Resets all handler names and indices, then, when user scripts exist, lists the selected
    /// script's methods into aMethods and picks default enter and leave handlers by name. Since the
    /// names were just cleared, both lookups run on every call.
    /// </summary>
    public static void Methods_AutoDetect(kissImage img)
    {
        img.aMethods_OnMouseEnter = "";
        img.aMethods_OnMouseLeave = "";
        img.aMethods_OnMouseDown = "";
        img.aMethods_OnMouseUp = "";
        img.aMethods_OnMouseOver = "";

        img.aMethods_OnMouseEnter_idx = -1;
        img.aMethods_OnMouseLeave_idx = -1;
        img.aMethods_OnMouseDown_idx = -1;
        img.aMethods_OnMouseUp_idx = -1;
        img.aMethods_OnMouseOver_idx = -1;


        
        if (img.aScriptsType.Length > 0)
        {
            List<string> temp_aMethods = new List<string>();

            // aScript_idx is offset by two to skip the prompt and spacer in aScripts; 0 or 1 falls
            // back to type 0. Example: aScript_idx 3 selects aScriptsType[1].
            int sc_idx = (img.aScript_idx > 1) ? img.aScript_idx - 2 : 0;
            kissImage.Methods_Populate(img, img.aScriptsType[sc_idx], ref temp_aMethods);
            img.aMethods = temp_aMethods.ToArray();

            

            if (img.aMethods_OnMouseEnter == "")
            {
                img.aMethods_OnMouseEnter_idx = FindMethodIdx(img.aMethods, "OnMouseEnter");
                // With no match the index is 0 and the chosen name is the placeholder entry.
                img.aMethods_OnMouseEnter = img.aMethods[img.aMethods_OnMouseEnter_idx];
            }

            if (img.aMethods_OnMouseLeave == "")
            {
                img.aMethods_OnMouseLeave_idx = FindMethodIdx(img.aMethods, "OnMouseLeave");
                img.aMethods_OnMouseLeave = img.aMethods[img.aMethods_OnMouseLeave_idx];
            }


        }
    }

    /// <summary>
    /// Performs the same steps as Methods_AutoDetect, including the two-entry offset for the script
    /// index.
    /// </summary>
    public static void Methods_AutoDetect2(kissImage img)
    {
        img.aMethods_OnMouseEnter = "";
        img.aMethods_OnMouseLeave = "";
        img.aMethods_OnMouseDown = "";
        img.aMethods_OnMouseUp = "";
        img.aMethods_OnMouseOver = "";

        img.aMethods_OnMouseEnter_idx = -1;
        img.aMethods_OnMouseLeave_idx = -1;
        img.aMethods_OnMouseDown_idx = -1;
        img.aMethods_OnMouseUp_idx = -1;
        img.aMethods_OnMouseOver_idx = -1;



        if (img.aScriptsType.Length > 0)
        {
            List<string> temp_aMethods = new List<string>();

			int sc_idx = (img.aScript_idx > 1) ? img.aScript_idx - 2 : 0;

			kissImage.Methods_Populate(img, img.aScriptsType[sc_idx], ref temp_aMethods);
			img.aMethods = temp_aMethods.ToArray();



            if (img.aMethods_OnMouseEnter == "")
            {
                img.aMethods_OnMouseEnter_idx = FindMethodIdx(img.aMethods, "OnMouseEnter");
                img.aMethods_OnMouseEnter = img.aMethods[img.aMethods_OnMouseEnter_idx];
            }

            if (img.aMethods_OnMouseLeave == "")
            {
                img.aMethods_OnMouseLeave_idx = FindMethodIdx(img.aMethods, "OnMouseLeave");
                img.aMethods_OnMouseLeave = img.aMethods[img.aMethods_OnMouseLeave_idx];
            }
        }
    }

    /// <summary>
    /// Rebuilds aScripts and aScriptsType from the MonoBehaviours on this object and empties
    /// aMethods, so methods must be listed again afterwards. aScripts begins with a prompt and a
    /// spacer, which puts each name two places after its type in aScriptsType.
    /// </summary>
    public static void UserScripts_Reload(kissImage child_img)
    {
        List<Type> lstScriptsType = new List<Type>();
        List<string> lst = new List<string>();

        GameObject go = child_img.gameObject;

        child_img.aMethods = new string[] { };


        lst.Clear();
        lstScriptsType.Clear();
        lst.Add("- Choose a Script -");
        // The spacer keeps the two-entry offset that the Methods_AutoDetect variants subtract.
        lst.Add(""); // spacer
        int script_index = 0;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            // Components whose script is missing come back as null and are skipped.
            if (script == null)
            {
                continue;
            }
            Type t = script.GetType();
            string ty = t.ToString();
            // Compares the type's full name; kissImage is declared without a namespace, so this
            // excludes the image component itself.
            if (ty != "kissImage")
            {
                lst.Add(ty);
                lstScriptsType.Add(t);
                child_img._UserScripts.Add(script);
                script_index++;
            }
        }
        child_img.aScripts = lst.ToArray();
        child_img.aScriptsType = lstScriptsType.ToArray();

        // With no user scripts, or a selection on the prompt or spacer, the selection resets to 0.
        if (script_index == 0)
        {
            child_img.aScript_idx = 0;
            return;
        }
        else if (child_img.aScript_idx <= 1)
        {
            child_img.aScript_idx = 0;
        }
    }



    /// <summary>
    /// Copies this object's layer to the zone objects: every zone for Unique verts, none for
    /// Shared, and indices BottomLeft through Middle (0 to 4) for any other value.
    /// </summary>
    public static void ApplyLayerToZones(kissImage img1)
    {
        if (img1.VertType == MeshVertType.Unique)
        {
            for (int i = 0; i < img1.sliceZones.Count; i++)
            {
                GameObject img_zone = img1.sliceZones[i].gameObject;
                img_zone.layer = img1.gameObject.layer;
            }
        }
        else if (img1.VertType == MeshVertType.Shared)
        {
            return;
        }
        else
        {
            for (int i = (int)SliceZone.BottomLeft; i <= (int)SliceZone.Middle; i++)
            {
                GameObject img_zone = img1.sliceZones[i].gameObject;
                img_zone.layer = img1.gameObject.layer;
            }
        }
    }

    /// <summary>
    /// Turns a visible flag into the hide flag ShowHideRegions expects.
    /// </summary>
    public static void SetVisibility(kissImage img, bool isVisible)
    {
        kissImage.ShowHideRegions(img, !isVisible);
    }

    /// <summary>
    /// Goes through the IsVisible setter, so it only acts, and raises OnPropertyChanged, when the
    /// value changes; _img must already be set by Awake or Start.
    /// </summary>
    public void Show()
    {
        _img.IsVisible = true;
    }

    /// <summary>
    /// Same path as Show with false; HiddenBy entries stay as they are.
    /// </summary>
    public void Hide()
    {
        _img.IsVisible = false;
    }

    /// <summary>
    /// SingleQuad images are skipped. For single-zone images, zone 0's renderer is on only when not
    /// hidden and both Width and Height are above zero, and sliceZones[0] must exist. Its
    /// BoxCollider is managed only when RaycastThroughTranspAreas is off: disabled when the image
    /// is not interactable or has no size, otherwise following the renderer. The nine-zone path
    /// below works per zone on MeshRenderers and MeshColliders.
    /// </summary>
    public static void ShowHideRegions(kissImage img, bool hideRegions)
    {
        if (img.PlaneType == QuadStructure.SingleQuad)
        {
            return;
        }

        else if (img.PlaneType == QuadStructure.MultiQuad)
        {
            if (img.VertType == MeshVertType.Unique || img.VertType == MeshVertType.Shared)
            {
                kissImageZone img_zone = img.sliceZones[0];

                if (img_zone != null)
                {
                    bool bHasSizeAboveZero = false;
                    if (img_zone.mesh_rend == null)
                    {
                        img_zone.mesh_rend = img_zone.gameObject.GetComponent<MeshRenderer>();
                    }

                    // A zero-sized image stays hidden whatever the flag says, e.g. Width 0 with
                    // Height 50.
                    if (img.Width > 0 && img.Height > 0)
                    {
                        bHasSizeAboveZero = true;
                    }
                    if (bHasSizeAboveZero)
                    {
                        img_zone.mesh_rend.enabled = !hideRegions;
                    }
                    else
                    {
                        img_zone.mesh_rend.enabled = false;
                    }

                    // When raycasts pass through transparent areas the collider is left as it is.
                    if (img.RaycastThroughTranspAreas == false)
                    {
                        if (img_zone.box_cldr == null)
                        {
                            img_zone.box_cldr = img_zone.gameObject.GetComponent<BoxCollider>();
                        }


                        if (img.IsInteractable == false)
                        {
                            img_zone.box_cldr.enabled = false;
                        }
                        else if (bHasSizeAboveZero)
                        {
                            img_zone.box_cldr.enabled = !hideRegions;
                        }
                        else
                        {
                            img_zone.box_cldr.enabled = false;
                        }
                    }
                }
            }
            
            else
            {
                // The per-zone path needs all nine zones and visits indices 0 to 4, testing each
                // zone's own size.
                if (img.sliceZones.Count != 9)
                {
                    return;
                }

                kissImageZone img_zone = null;
                MeshRenderer mr = null;
                MeshCollider mc = null;
                for (int i = 0; i <= 4; i++)
                {
                    img_zone = img.sliceZones[i];

                    if (img_zone != null)
                    {
                        
                        bool bHasSizeAboveZero = false;
                        
                        if (img_zone.Width > 0 && img_zone.Height > 0)
                        {
                            bHasSizeAboveZero = true;
                        }
                        mr = img_zone.mesh_rend;
                        if (mr == null)
                        {
                            mr = img_zone.mesh_rend = img_zone.GetComponent<MeshRenderer>();
                        }
                        if (mr != null)
                        {
                            if (bHasSizeAboveZero)
                            {
                                mr.enabled = hideRegions;
                            }
                            else
                            {
                                mr.enabled = false;
                            }
                        }


                        mc = img_zone.mesh_cldr;
                        if (mc == null)
                        {
                            mc = img_zone.mesh_cldr = img_zone.GetComponent<MeshCollider>();
                        }

                        if (mc != null)
                        {
                            if (img.IsInteractable == false)
                            {
                                mc.enabled = false;
                            }
                            else if (bHasSizeAboveZero)
                            {
                                mc.enabled = hideRegions;
                            }
                            else
                            {
                                mc.enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets zone collider enabled flags to the value passed in: BoxColliders on every zone for
    /// Unique verts, nothing for Shared, and MeshColliders on zones 0 to 4 for nine-zone images.
    /// Missing colliders are skipped.
    /// </summary>
    public static void ShowHideColliders(kissImage img, bool hideColliders)
    {
        if (img.PlaneType == QuadStructure.SingleQuad)
        {
            return;
        }

        else if (img.PlaneType == QuadStructure.MultiQuad)
        {
            // Unique verts touch every zone in the list, whatever its count.
            if (img.VertType == MeshVertType.Unique)
            {
                kissImageZone img_zone = null;
                for (int i = 0; i < img.sliceZones.Count; i++)
                {
                    img_zone = img.sliceZones[i];
                    if (img_zone.box_cldr == null)
                    {
                        img_zone.box_cldr = img_zone.GetComponent<BoxCollider>();
                    }
                    if (img_zone.box_cldr != null)
                    {
                        img_zone.box_cldr.enabled = hideColliders;
                    }
                }
            }
            
            else if (img.VertType == MeshVertType.Shared)
            {
                return;
            }
            
            else
            {
                if (img.sliceZones.Count != 9)
                {
                    return;
                }

                kissImageZone img_zone = null;
                MeshCollider mc = null;
                for (int i = 0; i <= 4; i++)
                {
                    img_zone = img.sliceZones[i];

                    if (img_zone != null)
                    {
                        mc = img_zone.mesh_cldr;
                        if (mc == null)
                        {
                            mc = img_zone.mesh_cldr = img_zone.GetComponent<MeshCollider>();
                        }

                        if (mc != null)
                        {
                            mc.enabled = hideColliders;
                        }
                    }
                }
            }
        }
    }




}
