/*
 * Runs a UI camera node that owns a hidden child Unity Camera and lays out the kiss objects
 * (groups, layouts, images, text) beneath it. Reset either builds a new camera from the
 * "Default/Camera" style or from hard-coded defaults, or adjusts a copy that Awake has detected as
 * a duplicate. OnEnable and Update cache the child Camera and the sibling kissRaycast, whose
 * Screen_OnSizeChanged event drives resizing. Each screen change writes the static
 * ScreenWidth/ScreenHeight shared by all cameras, updates this camera's size, then recalculates
 * size, position and children in that order. Children are laid out in three passes over the node's
 * direct children: sizes, then expanded sizes, then positions with clipping and visibility.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq; 
using galneZo;
using Matrix4x4 = UnityEngine.Matrix4x4;



/// <summary>
/// ExecuteInEditMode makes the lifecycle methods below run in the editor as well as in play mode,
/// and DisallowMultipleComponent keeps one camera per GameObject.
/// </summary>
[ExecuteInEditMode, ScriptOrder(-200), DisallowMultipleComponent]
public class kissCamera : kissObject
{
    

    /// <summary>
    /// Layer index shared by this object and its hidden child Camera; it is used as 1 &lt;&lt;
    /// ActiveLayer for the culling mask, so it must be 0..31 once Reset has replaced the -1
    /// default.
    /// </summary>
    public int ActiveLayer = -1;
    /// <summary>
    /// When true, the duplicate branch of Reset re-hides the copied child camera's GameObject in
    /// the hierarchy.
    /// </summary>
    public bool isUniCamHidden;

    [NonSerialized]
    public Rect windowRect = new Rect(-1, -1, 280, 100);
    public Rect  tempRect = new Rect(-1, -1, 280, 14);
    /// <summary>
    /// Set by Awake when the instance-ID lookup finds a match; Reset reads it to pick the duplicate
    /// branch, copies it into hct_wasDuplicated and clears it.
    /// </summary>
    [NonSerialized]
    public bool isDuplicate = false;
    [NonSerialized]
    public bool isGameViewRefreshNeeded = false;
    
    /// <summary>
    /// Always this once Awake, OnEnable or Update has run; the lifecycle code reaches its own
    /// fields through it.
    /// </summary>
    kissCamera _cam = null;
    /// <summary>
    /// Child Camera found with GetComponentInChildren, looked up again in Update while null.
    /// </summary>
    internal Camera _uniCam = null;
    /// <summary>
    /// Sibling kissRaycast that raises screen-size events; subscribed in OnEnable or Update and
    /// unsubscribed in OnDisable.
    /// </summary>
    internal kissRaycast _ray = null;

    /// <summary>
    /// Every kissCamera that wakes while running in the editor is appended here in Awake.
    /// </summary>
    public static List<kissCamera> CheckPrefabType = new List<kissCamera>();


    /// <summary>
    /// Static and shared by all cameras: Screen_OnSizeChanged writes these and
    /// Camera_InNothing_SetSize reads them, so they stay 0 until the first size event.
    /// </summary>
    public static int ScreenWidth = 0;
    public static int ScreenHeight = 0;
    [NonSerialized]
    public bool wasGameViewResized = false;
    [NonSerialized]
    public bool hasFocus = false;

    /// <summary>
    /// Screen.fullScreen as of the last handled size event; a difference forces
    /// Screen_OnSizeChanged to treat the size as changed.
    /// </summary>
    public bool wasFullScreenLast = false;


    public enum CameraResizeTo
    {
        GameView,
        CustomSize,
        ContentSize,
        Percentage,
        AspectRatio
    }

    [NonSerialized]
    public int prefab_type = 0;
    [NonSerialized]
    public bool hct_wasDuplicated = false;

    /// <summary>
    /// Style assigned on the previous set; the Style setter compares against it so style data is
    /// copied into the camera only when the style actually changes.
    /// </summary>
    [SerializeField]
    kissStyleCamera _styleLast = null;
    [SerializeField]
    kissStyleCamera _style = null;

    public Camera UnityCam
    {
        get
        {
            return _uniCam;
        }
    }

    /// <summary>
    /// The getter fills an empty AssetPath or Path on demand. The setter always refreshes both
    /// paths and calls TransferStyleDataToCameraData for a new non-null style; re-assigning the
    /// same style or null copies nothing.
    /// </summary>
    public kissStyleCamera Style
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
            if (_style != null && _style != _styleLast)
            {
                _style.AssetPath = _style.GetAssetPath();
                _style.Path = _style.GetResourcePath();
                kissStyle.TransferStyleDataToCameraData(this, _style);
            }
            _styleLast = _style;
        }
    }

    /// <summary>
    /// Each camera setting from here on is a serialized value paired with a serialized _IsStyled
    /// flag that defaults to true; both are plain get/set with no side effects.
    /// </summary>
    [SerializeField]
    bool _isCameraEnabled = true;
    [SerializeField]
    bool _isCameraEnabled_IsStyled = true;
    public bool IsCameraEnabled
    {
        get
        {
            return _isCameraEnabled; 
        }
        set
        {
            _isCameraEnabled = value; 
        }
    }
    public bool IsCameraEnabled_IsStyled
    {
        get
        {
            return _isCameraEnabled_IsStyled; 
        }
        set
        {
            _isCameraEnabled_IsStyled = value; 
        }
    }
    /// <summary>
    /// Default depth 11 equals the depth Reset gives the child Camera when no style is found.
    /// </summary>
    [SerializeField]
    int _camDepth = 11;
    [SerializeField]
    bool _camDepth_IsStyled = true;
    public int CamDepth
    {
        get
        {
            return _camDepth;
        }
        set
        {
            _camDepth = value;
        }
    }
    public bool CamDepth_IsStyled
    {
        get
        {
            return _camDepth_IsStyled;
        }
        set
        {
            _camDepth_IsStyled = value;
        }
    }

    /// <summary>
    /// Defaults 0 and 400 match the near and far planes set in Reset's no-style branch.
    /// </summary>
    [SerializeField]
    float _camClipNear = 0;
    [SerializeField]
    bool _camClipNear_IsStyled = true;
    public float CamClipNear
    {
        get
        {
            return _camClipNear;
        }
        set
        {
            _camClipNear = value;
        }
    }
    public bool CamClipNear_IsStyled
    {
        get
        {
            return _camClipNear_IsStyled;
        }
        set
        {
            _camClipNear_IsStyled = value;
        }
    }

    [SerializeField]
    float _camClipFar = 400;
    [SerializeField]
    bool _camClipFar_IsStyled = true;
    public float CamClipFar
    {
        get
        {
            return _camClipFar;
        }
        set
        {
            _camClipFar = value;
        }
    }
    public bool CamClipFar_IsStyled
    {
        get
        {
            return _camClipFar_IsStyled;
        }
        set
        {
            _camClipFar_IsStyled = value;
        }
    }



    [SerializeField]
    int _OffsetPresets = 1;
    [SerializeField]
    bool _OffsetPresets_IsStyled = true;
    public int OffsetPresets
    {
        get
        {
            return _OffsetPresets;
        }
        set
        {
            _OffsetPresets = value;
        }
    }
    public bool OffsetPresets_IsStyled
    {
        get
        {
            return _OffsetPresets_IsStyled;
        }
        set
        {
            _OffsetPresets_IsStyled = value;
        }
    }

    [SerializeField]
    bool _LayerMask_IsStyled = true;
    public bool LayerMask_IsStyled
    {
        get
        {
            return _LayerMask_IsStyled; 
        }
        set
        {
            _LayerMask_IsStyled = value; 
        }
    }


    /// <summary>
    /// Parent and name are set before the components are added so that Awake sees the final parent
    /// for ParentLast. kissCamera is added before kissRaycast, so its OnEnable finds no raycast yet
    /// and Update does the subscription later.
    /// </summary>
    public static GameObject Create_kissCamera(bool isDragDrop, Transform parent_tran, string sObjectName)
    {
        GameObject cam_go = new GameObject("GameObject");

        cam_go.transform.parent = parent_tran;

        cam_go.name = sObjectName;
        cam_go.AddComponent<kissCamera>();
        cam_go.AddComponent<kissRaycast>();


        return cam_go;
    }

    #region MONO OVERRIDES
	/// <summary>
	/// Two paths. A new camera inherits its layer, sizing and padding from the style or defaults,
	/// and gets a hidden "UniCamera" child configured as an orthographic Camera. A duplicate keeps
	/// its copied child and is only pushed back in depth. Both paths then record the instance ID
	/// and version and raise OnObjectCreated.
	/// </summary>
	void Reset()
	{
        kissCamera _cam = this;
        _cam._objectType = kissObjectType.Camera;
        if (!_cam.isDuplicate)
        {

            kissStyleCamera _style_last = kissStyleCamera.GetStyle("Default/Camera");


            if (_style_last != null)
            {
                // A nested camera takes its parent's layer so the whole subtree renders in one
                // layer; only a root camera takes the style's ActiveLayer.
                _cam.gameObject.layer = _cam.Tran.parent == null ? _style_last.ActiveLayer : _cam.Tran.parent.gameObject.layer;
                _cam.ActiveLayer = _cam.gameObject.layer;
                _cam.isUniCamHidden = true;
                // The camera sits at z equal to the far clip distance, and Pos is set to the same
                // value below once the child Camera exists.
                _cam.Tran.localPosition = new Vector3(0, 0, _style_last.CamClipFar);
                _cam.Tran.localScale = new Vector3(1, 1, 1);
                _cam.ResizeWidthTo = _style_last.ResizeWidthTo;
                _cam.ResizeHeightTo = _style_last.ResizeHeightTo;
                _cam.WidthMin = _style_last.WidthMin;
                _cam.WidthMax = _style_last.WidthMax;
                _cam.HeightMin = _style_last.HeightMin;
                _cam.HeightMax = _style_last.HeightMax;

                _cam.PosAlignHori = AlignHori.Left;
                _cam.PosAlignVerti = AlignVerti.Bottom;
                _cam.PosOffset = new Vector3(_style_last.PosOffsetX, _style_last.PosOffsetY, _style_last.PosOffsetZ);


                _cam.Padding.left = _style_last.Padding.left;
                _cam.Padding.right = _style_last.Padding.right;
                _cam.Padding.bottom = _style_last.Padding.bottom;
                _cam.Padding.top = _style_last.Padding.top;

                // The child is hidden in the hierarchy and shares the camera's layer; the Camera
                // is read back after AddComponent<kissUniCamera> and used with no null check, so
                // that component must bring a Camera with it.
                GameObject Cam_GO = new GameObject("GameObject");
                Cam_GO.hideFlags = HideFlags.HideInHierarchy;
                Cam_GO.layer = _cam.gameObject.layer;
                Cam_GO.name = "UniCamera";
                Cam_GO.transform.parent = _cam.Tran;
                Cam_GO.AddComponent<kissUniCamera>();

                Camera cli_cam = Cam_GO.GetComponent<Camera>();
                // Clearing only depth leaves whatever lower-depth cameras drew underneath.
                cli_cam.clearFlags = CameraClearFlags.Depth;
                // Restricts rendering to the one active layer, e.g. layer 10 gives mask 1 << 10 =
                // 1024.
                cli_cam.cullingMask = 1 << _cam.ActiveLayer;
                cli_cam.orthographic = true;
                cli_cam.orthographicSize = 400;
                cli_cam.nearClipPlane = _style_last.CamClipNear;
                cli_cam.farClipPlane = _style_last.CamClipFar;
                cli_cam.depth = _style_last.CamDepth;

                _cam.Pos = new Vector3(0, 0, cli_cam.farClipPlane);
                
            }
            else
            {
                // Without a style, a root camera uses layer 10, is capped at 1920 by 1080 and
                // expands to fill both axes.
                _cam.gameObject.layer = _cam.Tran.parent == null ? 10 : _cam.Tran.parent.gameObject.layer;
                _cam.ActiveLayer = _cam.gameObject.layer;
                _cam.WidthMax = 1920;
                _cam.HeightMax = 1080;
                _cam.isUniCamHidden = true;
                _cam.ResizeWidthTo = kissObject.ResizeTo.ExpandToFill;
                _cam.ResizeHeightTo = kissObject.ResizeTo.ExpandToFill;
                _cam.Tran.localPosition = new Vector3(0, 0, 400);
                _cam.Tran.localScale = new Vector3(1, 1, 1);

                _cam.PosAlignHori = AlignHori.Left;
                _cam.PosAlignVerti = AlignVerti.Bottom;

                GameObject Cam_GO = new GameObject("GameObject");
                Cam_GO.hideFlags = HideFlags.HideInHierarchy;
                Cam_GO.layer = _cam.gameObject.layer;
                Cam_GO.name = "UniCamera";
                Cam_GO.transform.parent = _cam.Tran;
                Cam_GO.AddComponent<kissUniCamera>();

                Camera cli_cam = Cam_GO.GetComponent<Camera>();
                cli_cam.clearFlags = CameraClearFlags.Depth;
                cli_cam.cullingMask = 1 << _cam.ActiveLayer;
                cli_cam.orthographic = true;
                cli_cam.orthographicSize = 400;
                cli_cam.nearClipPlane = 0;
                cli_cam.farClipPlane = 400;
                cli_cam.depth = 11;

                _cam.Pos = new Vector3(0, 0, cli_cam.farClipPlane);
                
            }
        }
        else
        {
            // The copy already carries its child Camera, so only the hide flag is restored.
            Camera uniCam = _cam.GetComponentInChildren<Camera>();
            if (uniCam != null && _cam.isUniCamHidden)
            {
                uniCam.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
            // Moves the copy back by DepthStepAmount so it does not share the original's z; e.g. z
            // 400 with a step of 10 becomes 390.
            _cam.Pos = new Vector3(_cam.Pos.x, _cam.Pos.y, _cam.Pos.z - (float)kissPrefs.DepthStepAmount.Value);


            kissUtility.Reset_Children_Recursive(_cam.Tran);
        }

        // Hides the Transform from the inspector; position is driven by Pos and the layout code.
        this.transform.hideFlags = HideFlags.HideInInspector;
        // Consumed once by OnEnable, which clears it and recalculates the surrounding nodes.
        _cam.OnStart_RecalcChildren = true;
        // Recorded so that the Awake of a copy can hand this camera to kissCameras_FindInstanceID,
        // which marks it a duplicate on a nonzero result.
        _cam.InstanceID = this.GetInstanceID();
        _cam.Version = galneZo.kissUtility.GetVersion().ToString();
        // Clearing isDuplicate here makes the next Reset on this object take the new-camera
        // branch.
        _cam.hct_wasDuplicated = _cam.isDuplicate;
        _cam.isDuplicate = false;
        if (OnObjectCreated != null)
            OnObjectCreated(this);
    }

    /// <summary>
    /// Awake forces the camera object type, records the starting parent, registers editor instances
    /// and runs Reset_Self for detected duplicates. InstanceID is filled only if still 0, so a
    /// value written by Reset is kept.
    /// </summary>
    void Awake()
    {
        if (_cam == null)
            _cam = this;
        if (_cam.ObjectType != kissObjectType.Camera)
            _cam.ObjectType = kissObjectType.Camera;
        if (_cam.ParentLast == null)
            _cam.ParentLast = _cam.Tran.parent;

        if(Application.isEditor)
            CheckPrefabType.Add(this);

        int wasDuplicated = galneZo.kissUtility.kissCameras_FindInstanceID(_cam);
        if (wasDuplicated != 0)
        {
            _cam.isDuplicate = true;
            _cam.Reset_Self();
        }

        if(InstanceID == 0)
            InstanceID = this.GetInstanceID();
    }

    /// <summary>
    /// Asks the node tree for a refresh once the object starts.
    /// </summary>
    void Start()
    {
        Node.request_Refresh = true;
    }
	/// <summary>
	/// Runs on every enable, and subscribes to the raycast's size event each time; OnDisable
	/// removes that handler, so repeated enables do not stack handlers.
	/// </summary>
	void OnEnable()
    {
        if(_cam == null)
            _cam = this;
    
        if(_cam.ObjectType != kissObjectType.Camera)
            _cam.ObjectType = kissObjectType.Camera;


        _uniCam = _cam.GetComponentInChildren<Camera>();
        // The flag is cleared before recalculating so this runs once per Reset. Recalculation
        // starts at the grandparent node if there is one, otherwise at the parent, otherwise at
        // the camera itself, so that siblings and containers re-lay out around the new camera.
        if (_cam.OnStart_RecalcChildren)
        {
            _cam.OnStart_RecalcChildren = false;
            if (_cam.Node.Parent != null)
            {
                if (_cam.Node.Parent.Parent != null)
                {
                    kissUtility.ReCalculate_Children(_cam.Node.Parent.Parent);
                }
                else
                {
                    kissUtility.ReCalculate_Children(_cam.Node.Parent);
                }
            }
            else
            {
                kissUtility.ReCalculate_Children(_cam.Node);
            }
        }
        

        _ray = _cam.Tran.GetComponent<kissRaycast>();
        if (_ray != null)
        {
            _ray.Screen_OnSizeChanged += Screen_OnSizeChanged;
        }
    }
	/// <summary>
	/// Removes the handler added in OnEnable or Update, keeping one subscription per enabled
	/// period.
	/// </summary>
	void OnDisable()
    {
        if (_ray != null)
        {
            _ray.Screen_OnSizeChanged -= Screen_OnSizeChanged;
        }
    }
    /// <summary>
    /// Raises OnObjectDestroyed, then flags the parent node to rediscover its children and queues
    /// the parent's object for a kissRaycast refresh.
    /// </summary>
    void OnDestroy()
    {
        if (OnObjectDestroyed != null)
            OnObjectDestroyed(this);

        if (Node.Parent != null)
        {
            Node.Parent.Queue_ReDiscoverChildren = true;
            kissRaycast.refresh_list.Enqueue(Node.Parent.obj);
        }
    }


    /// <summary>
    /// Repeats the cached lookups each frame while they are null, which covers a kissRaycast added
    /// after OnEnable, as Create_kissCamera does.
    /// </summary>
    void Update()
    {
        if (_cam == null)
            _cam = this;

        if (_cam != null && _uniCam == null)
            _uniCam = _cam.GetComponentInChildren<Camera>();

        if (_ray == null)
        {
            _ray = _cam.Tran.GetComponent<kissRaycast>();
            if (_ray != null)
            {
                _ray.Screen_OnSizeChanged += Screen_OnSizeChanged;
                // In the editor, a newly found raycast is also asked to refresh the game view.
                if (Application.isEditor)
                    _ray.isGameViewRefreshNeeded = true;
            }
        }

        if (_ray != null)
        {
            // Elapsed real time since the raycast's last update, compared with the play-mode or
            // editor interval depending on Application.isPlaying.
            float cur_time = Time.realtimeSinceStartup - _ray._LastUpdateTime;
            bool isTimeToUpdate = Application.isPlaying ? cur_time > _ray.raycast_update_interval : cur_time > _ray.raycast_update_interval_inEditor;
        }
    }
    #endregion


    #region PUBLIC METHODS
    /// <summary>
    /// Public route into the private Unity Reset; Awake uses it so a duplicate goes through Reset's
    /// duplicate branch.
    /// </summary>
    public void Reset_Self()
    {
        Reset();
    }
    
    /// <summary>
    /// Clears the duplicate flag so a later Reset treats the object as new.
    /// </summary>
    public void OnReloaded()
    {
        this.isDuplicate = false;
    }






    //RE-CALCULATE SIZE
    public static void ReCalculate_Size(kissCamera cam)
    {
        // Null cameras are ignored; Self_ReSize then respects dontReSize.
        if (cam == null)
            return;

        Self_ReSize(cam);
    }
    //RE-CALCULATE EXPANED SIZE
    public static void ReCalculate_ExpandedSize(kissCamera cam)
    {
        // Only the null check runs here; children get their expanded-size step inside
        // Children_ReCalculate_SizePosition.
        if (cam == null)
            return;
    }
    //RE-CALCULATE POSITION
    public static void ReCalculate_Position(kissCamera cam)
    {
        // Null cameras are ignored before delegating to Update_Position.
        if (cam == null)
            return;

        Self_RePosition(cam);
    }

    public static void ReCalculate_Children(kissCamera cam)
    {
        // Null cameras are ignored; the three-pass child layout does the work.
        if (cam == null)
            return;

        Children_ReCalculate_SizePosition(cam);
    }
    #endregion

    #region PRIVATE FUNCTIONS
    //re-positions the object based on its alignment and position offset
    public static void Self_RePosition(kissCamera cam)
    {
        // Delegates to the camera's own Update_Position.
        if (cam == null)
            return;

        cam.Update_Position();
    }

    //re-scales the object based on its alignment and position offset
    public static void Self_ReSize(kissCamera cam)
    {
        // ReCalculate_Size checks for null before calling here; dontReSize skips resizing
        // entirely.
        if (cam.dontReSize)
            return;
        cam.Update_Size();
        
    }

    /// <summary>
    /// Height is resolved first, then width, from the static screen size. ContentSize scans
    /// children once into Max_W and Max_H, and the width step reuses that scan. For Percentage,
    /// ScreenHeight 1080 with margins 20 and 20 and HeightPercent 50 gives (int)(1040 * 0.5) = 520.
    /// Any other mode keeps the current size. Both values are clamped before CheckIfSizeChanged.
    /// </summary>
    public static void Camera_InNothing_SetSize(kissCamera cam)
    {
        int W = 0;
        int H = 0;

        int Max_W = 0;
        int Max_H = 0;

        if (cam.ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
        {
            H = ScreenHeight;
        }
        else if (cam.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
        {
            Camera_Children_GetMaxSize(cam, ref Max_W, ref Max_H);
            H = Max_H;
        }
        else if (cam.ResizeHeightTo == kissObject.ResizeTo.Percentage)
        {
            int SH = ScreenHeight - cam.Margin.bottom - cam.Margin.top;
            H = (int)(SH * (cam.HeightPercent / 100.0f));
        }
        else
        {
            H = cam.Height;
        }
        Camera_HeightClamp(cam, ref H);

        if (cam.ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
        {
            W = ScreenWidth;
        }
        else if (cam.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
        {
            // The scan is repeated only if the height step did not run it, or if it returned zero
            // on both axes.
            if (Max_W == 0 && Max_H == 0)
                Camera_Children_GetMaxSize(cam, ref Max_W, ref Max_H);
            W = Max_W;
        }
        else if (cam.ResizeWidthTo == kissObject.ResizeTo.Percentage)
        {
            int SW = ScreenWidth - cam.Margin.left - cam.Margin.right;
            W = (int)(SW * (cam.WidthPercent / 100.0f));
        }
        else
        {
            W = cam.Width;
        }
        Camera_WidthClamp(cam, ref W);

        CheckIfSizeChanged(cam, W, H);

    }
    /// <summary>
    /// A negative minimum counts as 0, and a maximum of 0 or less becomes 100000, so it never
    /// limits. A clamped value is also written into cam.Width, e.g. W 2560 with WidthMax 1920 sets
    /// both to 1920.
    /// </summary>
    public static void Camera_WidthClamp(kissCamera cam, ref int W)
    {
        int _widthMin = cam.WidthMin < 0 ? 0 : cam.WidthMin;
        if (W < _widthMin)
        {
            cam.Width = _widthMin;
            W = _widthMin;
        }

        int _widthMax = (cam.WidthMax <= 0) ? 100000 : cam.WidthMax;
        if (W > _widthMax)
        {
            cam.Width = _widthMax;
            W = _widthMax;
        }
    }
    /// <summary>
    /// Same rules as Camera_WidthClamp, applied to HeightMin, HeightMax and cam.Height.
    /// </summary>
    public static void Camera_HeightClamp(kissCamera cam, ref int H)
    {
        int _heightMin = cam.HeightMin < 0 ? 0 : cam.HeightMin;
        if (H < _heightMin)
        {
            cam.Height = _heightMin;
            H = _heightMin;
        }
        int _heightMax = cam.HeightMax <= 0 ? 100000 : cam.HeightMax;
        if (H > _heightMax)
        {
            cam.Height = _heightMax;
            H = _heightMax;
        }
    }

    //gets the max extents of all the children
    public static void Camera_Children_GetMaxSize(kissCamera parent_cam, ref int MaxWidth, ref int MaxHeight)
    {
        // Walks only direct children; the results only ever grow through Mathf.Max, so callers
        // pass zeros to get a fresh measurement. Null nodes are logged and skipped, and Unknown
        // types are ignored.
        kissNode node = null;

        int _W = 0;
        int _H = 0;
        
        for (int c = 0; c < parent_cam.Node.Children.Count; c++)
        {
            node = parent_cam.Node.Children[c];
            if (node == null)
            {
                Debug.Log("ERRRRRRRRRRRR");
                continue;
            }
            _W = 0;
            _H = 0;

            if (node.type != kissObjectType.Unknown)
            {

                // A group contributes only on axes where the camera is not ExpandToFill: its own
                // size under CustomSize, or the larger of its content and its own size under
                // ContentSize.
                if (node.type == kissObjectType.Group)
                {
                    if (parent_cam.ResizeHeightTo != kissObject.ResizeTo.ExpandToFill)
                    {
                        if (parent_cam.ResizeHeightTo == kissObject.ResizeTo.CustomSize)
                        {
                            MaxHeight = Mathf.Max(MaxHeight, (node.comp as kissGroup).Height);
                        }
                        else if (parent_cam.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
                        {
                            kissGroup.Group_Children_GetMaxSize(node.comp as kissGroup, ref _W, ref _H);
                            _H = Mathf.Max(_H, MaxHeight);
                            MaxHeight = Mathf.Max(_H, (node.comp as kissGroup).Height);
                        }
                    }
                    if (parent_cam.ResizeWidthTo != kissObject.ResizeTo.ExpandToFill)
                    {
                        if (parent_cam.ResizeWidthTo == kissObject.ResizeTo.CustomSize)
                        {
                            MaxWidth = Mathf.Max(MaxWidth, (node.comp as kissGroup).Width);
                        }
                        else if (parent_cam.ResizeWidthTo == kissObject.ResizeTo.ContentSize)
                        {
                            // The group's content is scanned again for width only if the height
                            // branch did not already fill _W or _H.
                            if (_W == 0 && _H == 0)
                                kissGroup.Group_Children_GetMaxSize(node.comp as kissGroup, ref _W, ref _H);
                            _W = Mathf.Max(_W, MaxWidth);
                            MaxWidth = Mathf.Max(_W, (node.comp as kissGroup).Width);
                        }
                    }
                }
                else if (node.type == kissObjectType.Layout)
                {
                    // Layouts always contribute on both axes, whatever the camera's resize modes.
                    kissLayout.Layout_Children_GetMaxSize(node.comp as kissLayout, ref _W, ref _H);
                    _W = Mathf.Max(_W, MaxWidth);
                    MaxWidth = Mathf.Max(_W, (node.comp as kissLayout).Width);
                    _H = Mathf.Max(_H, MaxHeight);
                    MaxHeight = Mathf.Max(_H, (node.comp as kissLayout).Height);

                }
                else if (node.type == kissObjectType.Image)
                {
                    // Images and text count their margins, e.g. height 100 with bottom 5 and top 5
                    // contributes 110.
                    MaxHeight = Mathf.Max(MaxHeight, (node.comp as kissImage).Height + (node.comp as kissImage).Margin.bottom + (node.comp as kissImage).Margin.top);
                    MaxWidth = Mathf.Max(MaxWidth, (node.comp as kissImage).Width + (node.comp as kissImage).Margin.left + (node.comp as kissImage).Margin.right);

                }
                else if (node.type == kissObjectType.Text)
                {
                    MaxHeight = Mathf.Max(MaxHeight, (node.comp as kissText).Height + (node.comp as kissText).Margin.bottom + (node.comp as kissText).Margin.top);
                    MaxWidth = Mathf.Max(MaxWidth, (node.comp as kissText).Width + (node.comp as kissText).Margin.left + (node.comp as kissText).Margin.right);
                }
            }
        }
    }

    //checks if the size of the child has changed and if the size is different, Triggers the appropriate events.
    public static void CheckIfSizeChanged(kissCamera child_cam, int new_W, int new_H)
    {
        // Compares against the Last values rather than Width and Height, because the clamps may
        // already have written the new size into those. Width and Height are set before
        // OnSizeChanged so handlers see the new size; the Last values are updated afterwards.
        if (child_cam.WidthLast != new_W || child_cam.HeightLast != new_H)
        {
            child_cam.Width = new_W;
            child_cam.Height = new_H;
            if (child_cam.OnSizeChanged != null)
                child_cam.OnSizeChanged();

            child_cam.WidthLast = child_cam.Width;
            child_cam.HeightLast = child_cam.Height;
        }
    }
    
    // Recalculates the size of all children
    static void Children_ReCalculate_SizePosition(kissCamera parent_cam)
    {
        // All sizes are computed in the first pass, expanded sizes in the second and positions in
        // the third, so positioning sees every sibling's final size. Child_Index tracks the
        // current child in each pass and is reset between passes.
        kissNode node = null;
        parent_cam.tempPos.x = 0;
        parent_cam.tempPos.y = 0;
        parent_cam.tempPos.z = 0;
        parent_cam.Child_Index = 0;

        for (int c = 0; c < parent_cam.Node.Children.Count; c++)
        {
            parent_cam.Child_Index = c;
            node = parent_cam.Node.Children[c];
            if (node == null)
            {
                Debug.Log("ERRRRRRRRRRRR");
                continue;
            }


            if (node.type != kissObjectType.Unknown)
            {
                if (node.type == kissObjectType.Layout)
                {
                    kissLayout.ReCalculate_Size(node.comp as kissLayout);
                }
                else if (node.type == kissObjectType.Group)
                {
                    kissGroup.ReCalculate_Size(node.comp as kissGroup);
                }
                else if (node.type == kissObjectType.Image)
                {
                    kissImage.ReCalculate_Size(node.comp as kissImage);
                }
                else if (node.type == kissObjectType.Text)
                {
                    (node.comp as kissText).ReCalculate_Size();
                }
            }
        }

        parent_cam.Child_Index = 0;

        for (int c = 0; c < parent_cam.Node.Children.Count; c++)
        {
            parent_cam.Child_Index = c;
            node = parent_cam.Node.Children[c];
            if (node == null)
            {
                Debug.Log("ERRRRRRRRRRRR");
                continue;
            }


            if (node.type != kissObjectType.Unknown)
            {
                if (node.type == kissObjectType.Layout)
                {
                    kissLayout.ReCalculate_ExpandedSize(node.comp as kissLayout);
                }
                else if (node.type == kissObjectType.Group)
                {
                    kissGroup.ReCalculate_ExpandedSize(node.comp as kissGroup);
                }
                else if (node.type == kissObjectType.Image)
                {
                    kissImage.ReCalculate_ExpandedSize(node.comp as kissImage);
                }
                else if (node.type == kissObjectType.Text)
                {
                    (node.comp as kissText).ReCalculate_ExpandedSize();
                }
            }
        }

        // Position comes before clipping and visibility for images and text. Layouts, groups and
        // images then recurse into their own children.
        parent_cam.Child_Index = 0;

        for (int c = 0; c < parent_cam.Node.Children.Count; c++)
        {
            parent_cam.Child_Index = c;
            node = parent_cam.Node.Children[c];
            if (node == null)
            {
                Debug.Log("ERRRRRRRRRRRR");
                continue;
            }


            if (node.type != kissObjectType.Unknown)
            {
                if (node.type == kissObjectType.Layout)
                {
                    kissLayout.ReCalculate_Position(node.comp as kissLayout);
                    kissLayout.ReCalculate_Children(node.comp as kissLayout);
                }
                else if (node.type == kissObjectType.Group)
                {
                    kissGroup.ReCalculate_Position(node.comp as kissGroup);
                    kissGroup.ReCalculate_Children(node.comp as kissGroup);
                }
                else if (node.type == kissObjectType.Image)
                {
                    kissImage.ReCalculate_Position(node.comp as kissImage);
                    kissImage.ReCalculate_Clipping(node.comp as kissImage);
                    kissImage.ReCalculate_Visibility(node.comp as kissImage);
                    kissImage.ReCalculate_Children(node.comp as kissImage);
                }
                else if (node.type == kissObjectType.Text)
                {
                    kissText.ReCalculate_Position(node.comp as kissText);
                    kissText.ReCalculate_Clipping(node.comp as kissText);
                    kissText.ReCalculate_Visibility(node.comp as kissText);
                }
            }
        }
    }

    /// <summary>
    /// Applies the layer to this transform according to its kiss type, then recurses into every
    /// child whose type is known. Children of Unknown type are skipped along with their whole
    /// subtree.
    /// </summary>
    public static void ChangeLayerMask_Recursive(Transform parent_tran, int newLayerMaskNumber)
    {
        kissObjectType tempType = kissObjectType.Unknown;
        Component tempComponent = null;

        kissUtility.GetObjectType(parent_tran, ref tempType, ref tempComponent);


        switch (tempType)
        {
            #region CAMERA

            case kissObjectType.Camera:
                (tempComponent as kissCamera).ActiveLayer = newLayerMaskNumber;
                (tempComponent as kissCamera).gameObject.layer = newLayerMaskNumber;
                // A camera also moves its child Camera to the layer and points the culling mask at
                // that layer alone.
                Camera cam = (tempComponent as kissCamera).GetComponentInChildren<Camera>();
                if (cam != null)
                {
                    cam.cullingMask = (1 << newLayerMaskNumber);
                    cam.gameObject.layer = newLayerMaskNumber;
                }

                break;
            #endregion

            #region GROUP
            case kissObjectType.Group:
                (tempComponent as kissGroup).gameObject.layer = newLayerMaskNumber;
                break;
            #endregion

            #region LAYOUT
            case kissObjectType.Layout:
                (tempComponent as kissLayout).gameObject.layer = newLayerMaskNumber;
                break;
            #endregion

            #region IMAGE
            case kissObjectType.Image:
                (tempComponent as kissImage).gameObject.layer = newLayerMaskNumber;
                // Slice zones are separate objects, so they are moved to the layer explicitly.
                ChangeLayerMask_ImageZones(tempComponent as kissImage, newLayerMaskNumber);
                break;
            #endregion

            #region TEXT
            case kissObjectType.Text:
                (tempComponent as kissText).gameObject.layer = newLayerMaskNumber;
                // The character mesh object of a text node is moved as well when it exists.
                if ((tempComponent as kissText).CharsMesh != null)
                {
                    (tempComponent as kissText).CharsMesh.gameObject.layer = newLayerMaskNumber;
                }
                break;
            #endregion


            default:
                {
                    break;
                }
        }

        for (int c = 0; c < parent_tran.childCount; c++)
        {
            Transform child_tran = parent_tran.GetChild(c);
            kissUtility.GetObjectType(child_tran, ref tempType, ref tempComponent);

            switch (tempType)
            {
                #region UNKNOWN
                case kissObjectType.Unknown:
                    {
                        continue; //just keep running through the whole loop, this object hasn't been added to the Canvas yet
                    }
                #endregion

                #region ELSE

                default:
                    {
                        ChangeLayerMask_Recursive(child_tran, newLayerMaskNumber);
                        break;
                    }


                #endregion
            }
        }
    }
    /// <summary>
    /// Null entries in sliceZones are skipped.
    /// </summary>
    public static void ChangeLayerMask_ImageZones(kissImage img, int newLayerMaskNumber)
    {
        for (int i = 0; i < img.sliceZones.Count; i++)
        {
            if(img.sliceZones[i] != null)
                img.sliceZones[i].gameObject.layer = newLayerMaskNumber;
        }
    }
    /// <summary>
    /// Stores the new screen size in the shared statics first, since Camera_InNothing_SetSize reads
    /// them during the recalculation at the end.
    /// </summary>
    private void Screen_OnSizeChanged(int newWidth, int newHeight)
    {
        kissCamera.ScreenWidth = newWidth;
        kissCamera.ScreenHeight = newHeight;

        // False only when the reported size is exactly 640 by 480.
        bool size_changed = newWidth != 640 || newHeight != 480;
        bool fullscreen_stateChanged = UnityEngine.Screen.fullScreen != wasFullScreenLast;

        // After a fullscreen toggle, the Last values are set one below the new size, e.g.
        // 1920x1080 gives 1919x1079, so the later CheckIfSizeChanged sees a difference and fires
        // OnSizeChanged.
        if (fullscreen_stateChanged)
        {
            WidthLast = newWidth - 1;
            HeightLast = newHeight - 1;
        }


        // ExpandToFill adopts the new width when it differs and size_changed holds, or on any
        // fullscreen toggle. Any other mode reads as (Width != WidthLast && size_changed) ||
        // fullscreen_stateChanged, because && binds tighter than ||.
        if (ResizeWidthTo == kissObject.ResizeTo.ExpandToFill)
        {
            if ((Width != newWidth && size_changed) || fullscreen_stateChanged)
            {
                Width = newWidth;
                WidthPercent = 100;
            }
        }
        else if (Width != WidthLast && size_changed || fullscreen_stateChanged)
        {
            Width = newWidth;
            WidthPercent = 100;
        }
        if (ResizeHeightTo == kissObject.ResizeTo.ExpandToFill)
        {
            if ((Height != newHeight && size_changed) || fullscreen_stateChanged)
            {
                Height = newHeight;
                HeightPercent = 100;
            }
        }
        else if (Height != HeightLast && size_changed || fullscreen_stateChanged)
        {
            Height = newHeight;
            HeightPercent = 100;
        }

        // The fullscreen state is stored only after both axes have used the old value.
        if (fullscreen_stateChanged)
        {
            wasFullScreenLast = UnityEngine.Screen.fullScreen;
        }

        // Size comes before position, and the children are laid out last, against the camera's
        // final rectangle.
        ReCalculate_Size(this._cam);
        ReCalculate_ExpandedSize(this._cam);
        ReCalculate_Position(this._cam);
        ReCalculate_Children(this._cam);

    }
    #endregion
}
