/*
 * Turns Unity GUI mouse and keyboard events into events on kissImage objects found by a physics
 * raycast from a camera. OnGUI records each event into inputs.cache. Outside the editor, the frame
 * Update calls Update(null), which throttles by interval, takes replayed or dirty input into
 * inputs.current, raycasts, and treats the pass as over nothing, over a different image, an input
 * event or a move. Pass-through images grow a HitInfo chain through hiUnder, one node per level,
 * handled by recursive calls. Process_EventHandlers runs image callbacks and reflection-configured
 * handlers; focus groups, Tab navigation, cursors, an info window and gizmos share this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using galneZo;

/// <summary>
/// One raycaster per GameObject; it looks for its kissCamera on the same GameObject. With
/// ExecuteInEditMode its Update, OnGUI and OnDrawGizmos also run in the editor outside play mode,
/// and several methods branch on Application.isEditor to handle that case.
/// </summary>
[DisallowMultipleComponent]
[ExecuteInEditMode]
[ScriptOrder(-190)]
public class kissRaycast : MonoBehaviour {
    /// <summary>
    /// Top node, level 0, of the hit chain. Deeper nodes hang off hiUnder and are created only when
    /// a pass-through image is hit. Only this node's RC_MouseDown_Level is read: it holds the
    /// deepest level with a press and is set to -1 whenever a press ends.
    /// </summary>
    public HitInfo hitInfo = new HitInfo();

    /// <summary>
    /// Shared by every raycaster. OnGUI copies Screen.fullScreen here, and when it flips it resets
    /// this instance's last-known size to -1. The next Update then repositions the info window and
    /// raises Screen_OnSizeChanged.
    /// </summary>
    [System.NonSerialized] public static bool isFullScreen = false;
    /// <summary>
    /// Static game view size, copied from Screen in OnGUI. Update seeds it from Screen only when
    /// width and height are both still 0, so a raycaster whose Update runs before any OnGUI still
    /// sees a real size.
    /// </summary>
    [System.NonSerialized] public static int GameViewWidth = 0;
    [System.NonSerialized] public static int GameViewHeight = 0;
    /// <summary>
    /// Size seen by this instance's last Update. The start value -1 can never equal a real size,
    /// and OnEnable in the editor and a full-screen change restore it. That forces the size-changed
    /// block in Update to run once.
    /// </summary>
    [System.NonSerialized] public int GameViewWidthLast = -1;
    [System.NonSerialized] public int GameViewHeightLast = -1;

    /// <summary>
    /// Layout constants for the info window; windowHeight works out to 19 + 15 × 2 = 49.
    /// Draw_MouseOverWin steps each label down by bodylineHeight.
    /// </summary>
    private const int titlebarHeight = 19;
    private const int bodylineHeight = 15;
    private const int lineCount = 2;
    private const int windowHeight = titlebarHeight + (bodylineHeight * lineCount);
    /// <summary>
    /// Info window rect, 120 by 50. An x and y of -1 mean not yet placed: OnGUI moves the window to
    /// (4, 4) on first draw. Update recomputes x and y from the alignment and offset fields
    /// whenever the game view size changes.
    /// </summary>
    [System.NonSerialized] private Rect rectMouseOverWin = new Rect(-1, -1, 120, 50);
    /// <summary>
    /// Area the info window may be dragged in. A width of 0 means unset, and Draw_MouseOverWin then
    /// fills it with the whole game view.
    /// </summary>
    [System.NonSerialized] private Rect rectMouseOverWin_DragBounds = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Scratch rect reused for each label in Draw_MouseOverWin; its x, y, width and height are
    /// reset at the start of every draw.
    /// </summary>
    [System.NonSerialized] private Rect tempRect = new Rect(-1, -1, 120, 14);

    /// <summary>
    /// Name shown in the info window. It is "None" after a raycast miss, and the dragged object's
    /// name while a drag skips the raycast. Only the top level writes it on a hit. OnDrawGizmos
    /// draws nothing while it is "None".
    /// </summary>
    [System.NonSerialized] internal string sLookingAtName = "None";
    [System.NonSerialized] public kissRaycast _ray;
    /// <summary>
    /// Resolved with GetComponent on this GameObject in Awake, OnEnable and the editor Update.
    /// While it is null, Update(hi) performs no raycast and the focus-group methods return at once.
    /// </summary>
    [System.NonSerialized] private kissCamera _cam; //!< Parent galneZo Camera
    /// <summary>
    /// Camera that turns the mouse position into a ray. With a kissCamera present it is taken from
    /// that camera's children; otherwise from this GameObject, or in OnGUI from this GameObject and
    /// its children. _LastUpdateTime restarts whenever it is resolved.
    /// </summary>
    [System.NonSerialized] private Camera _uniCam;
    /// <summary>
    /// Real time at the end of the last processed pass; Update(hi) throttles against it. It is
    /// written only at the end of a call, and every recursive call inside one pass starts before
    /// any call ends. So all levels of one pass see the same elapsed time and none is throttled.
    /// </summary>
    [System.NonSerialized] internal float _LastUpdateTime;
    /// <summary>
    /// Master switch. When false, OnGUI, OnDrawGizmos and Update(hi) all return before processing
    /// input.
    /// </summary>
    [System.NonSerialized] public bool handleEvents = true;
    public static List<kissRaycast> Raycasters = new List<kissRaycast>();
    /// <summary>
    /// Set in OnGUI from the flipped mouse position. The bounds are inclusive, so a mouse exactly
    /// on the right or top edge still counts as inside.
    /// </summary>
    [System.NonSerialized] public bool isMouseInGameView;
    /// <summary>
    /// Only read in this class. In the editor, when ProcessInputOnlyWhenGameViewInFocus is on and
    /// this is false, OnGUI and Update(hi) return early.
    /// </summary>
    [System.NonSerialized] public bool doesGameViewHaveFocus;
    /// <summary>
    /// Last key code from a KeyDown or KeyUp event. ProcessTabKeys, the key-code filter of the
    /// handler list and the key event payloads all read it.
    /// </summary>
    [System.NonSerialized] private KeyCode RC_KeyCode;
    [System.NonSerialized] private float RC_KeyCode_HeldTime;
    /// <summary>
    /// KeyDown event counter: -1 means no key is down, 0 marks the first KeyDown, and higher values
    /// are repeats. OnGUI_HandleEvents raises it and wraps it from 1001 back to 1, never to 0, so a
    /// long hold is never taken for a new press. Example: the first KeyDown takes it from -1 to 0,
    /// which raises KeyDown; the next repeat makes it 1, which checks the held time.
    /// </summary>
    [System.NonSerialized] private int RC_KeyCode_Count = -1;
    /// <summary>
    /// Counter value already handled by InputChanged_Check_KeyboardEvents. A difference from
    /// RC_KeyCode_Count means a KeyDown arrived since the last handled pass.
    /// </summary>
    [System.NonSerialized] private int RC_KeyCode_Count_Last = -1;
    /// <summary>
    /// Last typed character; (char)0 is stored when key state is reset.
    /// </summary>
    [System.NonSerialized] private char RC_KeyChar;
    /// <summary>
    /// Same counting rules as RC_KeyCode_Count, but raised only by KeyDown events that carry a
    /// character. It drives the CharDown, CharHeld and CharUp handlers.
    /// </summary>
    [System.NonSerialized] private int RC_KeyChar_Count = -1;
    [System.NonSerialized] private int RC_KeyChar_Count_Last = -1;
    [System.NonSerialized] private float RC_KeyChar_HeldTime;
    /// <summary>
    /// Modifier state for the current pass, copied from inputs.current in Update(hi). Ctrl is true
    /// for Control or Command, as recorded by OnGUI_HandleEvents.
    /// </summary>
    [System.NonSerialized] private bool RC_KeyCtrl;
    [System.NonSerialized] private bool RC_KeyShift;
    [System.NonSerialized] private bool RC_KeyAlt;
    /// <summary>
    /// Serialized anchor of the info window. Draw_MouseOverWin rewrites these three fields when a
    /// drag ends. Update rebuilds the window position from them on every game view size change, so
    /// the window keeps its distance from the nearer edges.
    /// </summary>
    [SerializeField] AlignHori MouseOverWin_AlignHori = AlignHori.Right;
    [SerializeField] AlignVerti MouseOverWin_AlignVerti = AlignVerti.Top;
    [SerializeField] Vector2 MouseOverWin_PosOffset = new Vector2(5, 5);
    /// <summary>
    /// GUI or Gizmos color saved before drawing and restored afterwards.
    /// </summary>
    [System.NonSerialized] private Color origColor = Color.white;
    /// <summary>
    /// Padding subtracted from atlas rect coordinates before the atlas texture is sampled in
    /// IsHitPointTransparent. In the sliced-mesh branch padLeft is subtracted for both x and y.
    /// </summary>
    private int padLeft = 40;
    private int padTop = 40;

    /// <summary>
    /// Set when an F or P KeyUp reaches OnGUI_HandleEvents; this class never clears them.
    /// </summary>
    [System.NonSerialized] internal bool RC_FocusRequsted = false;
    [System.NonSerialized] internal bool RC_PingRequsted = false;
    /// <summary>
    /// Minimum seconds between processed passes; Application.isPlaying picks 0.01 in play mode and
    /// 0.04 otherwise. Example: at 60 frames per second frames are about 0.0167 s apart, above
    /// 0.01, so every frame's pass runs in play mode. A 0.04 interval lets roughly every third
    /// frame through.
    /// </summary>
    public float raycast_update_interval = 0.01f;
    public float raycast_update_interval_inEditor = 0.04f;
    /// <summary>
    /// When true, a fresh MouseDown over nothing returns the focused image to Normal, raises
    /// FocusLost on it if its Focused state is enabled, and clears tran_Focused.
    /// </summary>
    public bool stealFocusIfNothingClicked = true;
    /// <summary>
    /// Seconds used three ways. It is how long a press must last before MouseHeld fires, the
    /// longest gap between two MouseDowns that still counts toward a double click, and the longest
    /// press-to-release time for each click of one.
    /// </summary>
    public float MouseDown_HeldAmount = 0.6f;
    /// <summary>
    /// Seconds a key must stay down, measured from its first KeyDown, before repeats raise KeyHeld
    /// or CharHeld.
    /// </summary>
    public float KeyDown_HeldAmount = 0.6f;
    /// <summary>
    /// Default cursor. When null, resets pass a null texture to Cursor.SetCursor, which restores
    /// the system cursor.
    /// </summary>
    public Texture2D cursorTexture;
    public Vector2 cursorHotSpot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.Auto;
    /// <summary>
    /// True while the mouse is inside the game view. OnGUI uses it to set or reset the cursor only
    /// on the GUI event where the mouse crosses the edge.
    /// </summary>
    [System.NonSerialized] private bool wasMouseCursorActivated;
    /// <summary>
    /// Set when an image's state cursor is applied. While true, HitChanged_Check_MouseEnter_Cursor
    /// leaves the cursor alone above level 0, and InputChanged_Check_MouseEvents_Cursor decides by
    /// it whether to restore the default cursor.
    /// </summary>
    [System.NonSerialized] private bool isCustomMouseCursorInUse;
    public int layerMask = -1;
    /// <summary>
    /// Shows the draggable info window while the mouse is in the game view.
    /// </summary>
    public bool isInfoWindowShown = true;
    /// <summary>
    /// Set to true after every processed pass in the editor.
    /// </summary>
    [System.NonSerialized] public bool isGameViewRefreshNeeded = true;
    [System.NonSerialized] public bool isSceneViewRefreshNeeded = false;
    public bool alwaysSetDirty = true;
    /// <summary>
    /// OnDrawGizmos draws the hit chain only when this and handleEvents are both true.
    /// </summary>
    public bool drawRaycastWhenOverImage = true;
    /// <summary>
    /// Editor-only gate: when true, input is ignored while doesGameViewHaveFocus is false.
    /// </summary>
    public bool ProcessInputOnlyWhenGameViewInFocus = false;
    /// <summary>
    /// Delegates for parameterless void handler methods, keyed "instanceId:Component;Method", so
    /// later calls skip reflection. A failed bind stores null, and that key then calls nothing.
    /// </summary>
    Dictionary<string, delGenericFunc1> dictDels = new Dictionary<string, delGenericFunc1>();
    /// <summary>
    /// Components found by GetComponentCached, keyed "instanceId:ComponentName".
    /// </summary>
    Dictionary<string, object> dictComps = new Dictionary<string, object>();
    /// <summary>
    /// Focus groups under the camera, in the order RediscoverFocusGroups or AddFocusGroup put them;
    /// Ctrl+Tab steps through this order. FocusedGroupIndex indexes it, with -1 meaning none.
    /// </summary>
    [SerializeField] public List<kissFocusGroup> FocusGroups = new List<kissFocusGroup>();
    /// <summary>
    /// Group last given focus by ProcessTabKeys or SetActiveFocusGroupTo. SetActiveFocusGroupTo
    /// raises OnFocusLost on it when a different group becomes active.
    /// </summary>
    [SerializeField]kissFocusGroup FocusedGroupLast;
    /// <summary>
    /// Gizmo colors by chain level: level 0 red, or green during a MouseDown; level 1 green, 2
    /// blue, 3 white, deeper levels cyan.
    /// </summary>
    [System.NonSerialized] Color cOne = new Color(1, 0, 0, 1.0f);
    [System.NonSerialized] Color cOne_MouseDown = new Color(0, 1, 0, 1.0f);
    [System.NonSerialized] Color cTwo = new Color(0, 1, 0, 1.0f);
    [System.NonSerialized] Color cThree = new Color(0, 0, 1, 1.0f);
    [System.NonSerialized] Color cFour = new Color(1, 1, 1, 1.0f);
    [System.NonSerialized] Color cFive = new Color(0, 1, 1, 1.0f);

    /// <summary>
    /// Objects waiting for Refresh. The queue is static, so whichever raycaster's Update runs first
    /// in a frame drains it for all of them.
    /// </summary>
    internal static Queue<kissObject> refresh_list = new Queue<kissObject>();
    public delegate void delGenericFunc1();
    /// <summary>
    /// Raised from Update when the game view size differs from the last size this instance saw,
    /// with the new width and height.
    /// </summary>
    public delegate void del_Screen_OnSizeChanged(int Width, int Height);
    public del_Screen_OnSizeChanged Screen_OnSizeChanged;
    public delegate void del_Image_OnFocusChanged(kissImage Focused, kissImage UnFocused);
    public del_Image_OnFocusChanged Image_OnFocusChanged;
    /// <summary>
    /// Callbacks raised when input lands where the raycast found no image. The button is the raw
    /// Unity button index cast to kissMouseButton, the modifier is a bit set built from Alt, Shift
    /// and Ctrl, and the position is the bottom-up mouse position.
    /// </summary>
    public delegate void del_OverNothing_OnMouseDown(kissMouseButton Btn, kissModifier KeyMod, Vector2 Pos);
    public del_OverNothing_OnMouseDown OverNothing_OnMouseDown;
    public delegate void del_OverNothing_OnMouseUp(kissMouseButton Btn, kissModifier KeyMod, Vector2 Pos);
    public del_OverNothing_OnMouseUp OverNothing_OnMouseUp;
    public delegate void del_OverNothing_OnMouseDrag(kissMouseButton Btn, kissModifier KeyMod, Vector2 Pos);
    public del_OverNothing_OnMouseDrag OverNothing_OnMouseDrag;
    public delegate void del_OverNothing_OnMouseHeld(kissMouseButton Btn, kissModifier KeyMod, Vector2 Pos);
    public del_OverNothing_OnMouseHeld OverNothing_OnMouseHeld;
    public delegate void del_OverNothing_OnMouseDoubleClick(kissMouseButton Btn, kissModifier KeyMod, Vector2 Pos);
    public del_OverNothing_OnMouseDoubleClick OverNothing_OnMouseDoubleClick;
    public delegate void del_OverNothing_OnMouseMoved(Vector2 Pos);
    public del_OverNothing_OnMouseMoved OverNothing_OnMouseMoved;
    /// <summary>
    /// Receives the wheel delta truncated to ints. Example: a delta of (0, -2.7) arrives as DeltaX
    /// 0 and DeltaY -2.
    /// </summary>
    public delegate void del_OverNothing_OnMouseWheel(int DeltaX,int DeltaY, kissModifier KeyMod);
    public del_OverNothing_OnMouseWheel OverNothing_OnMouseWheel;

    internal static bool wereEventsConsumed = false;

    public bool consumeEvents = true;
    /// <summary>
    /// Instance numbering. The static counter rises once per raycaster, and OnEnable assigns a
    /// number only while thisRaycastInstance is 0, so re-enabling keeps the number. Example: the
    /// first two raycasters enabled get 1 and 2.
    /// </summary>
    internal static int incrementRaycastInstance = 0;
    internal int thisRaycastInstance = 0;
    /// <summary>
    /// Input channels: cache holds what OnGUI recorded, current what this pass processes, and que
    /// the replayed entries. OnUserInput receives a copy of each live input, and inputs.cast points
    /// back to this raycaster.
    /// </summary>
    public kissInput inputs = new kissInput();

    /// <summary>
    /// Mouse position as last recorded by OnGUI, bottom-up in pixels; _mousePos is the Vector2
    /// passed to ScreenPointToRay.
    /// </summary>
    private Vector2 _mousePos = new Vector2();
    private int _mouseX;
    private int _mouseY;
    /// <summary>
    /// True while OnGUI_HandleEvents is visiting the level-0 node; only that node writes mouse
    /// fields into inputs.cache.
    /// </summary>
    bool _isTopHitInfo = true;

    /// <summary>
    /// Serialized backing fields for AutoFocusing, Changed and FocusedGroupIndex.
    /// </summary>
    [SerializeField] bool _autoFocusing = true;
    [SerializeField] bool _changed;
    [SerializeField] int _focusedGroupIndex = 0;
    
    /// <summary>
    /// Node where OnGUI_HandleEvents starts its walk. The walk runs to the end of the chain and
    /// leaves this null, so the next call restarts from hitInfo.
    /// </summary>
    HitInfo _hiUsed;

    //  Events Reference
    kissEventInfo eventInfo = new kissEventInfo();
    /// <summary>
    /// Reported as eventInfo.SourceType for every event.
    /// </summary>
    System.Type this_type = typeof(kissRaycast);

    /// <summary>
    /// Setting a new value marks Changed, then subscribes or unsubscribes the focus-group handlers.
    /// Setting the current value does nothing.
    /// </summary>
    public bool AutoFocusing {
        get { return _autoFocusing; }
        set {
            if (_autoFocusing != value) {
                _autoFocusing = value;
                Changed = true;
                if (_autoFocusing) {
                    EnableAutoFocusing();
                } else {
                    DisableAutoFocusing();
                }
            }
        }
    }

    /// <summary>
    /// Sticky dirty flag, set by AutoFocusing and FocusedGroupIndex changes. No code in this class
    /// turns it back to false.
    /// </summary>
    internal bool Changed {
        get { return _changed; }
        set {
            _changed = value;
        }
    }
    /// <summary>
    /// Once Changed is true it stays true; otherwise it becomes true only for a different value.
    /// Example: index 0 with Changed false; setting 2 gives Changed true and index 2, and setting 2
    /// again keeps both. No range check is made, so -1 or any other index can be stored.
    /// </summary>
    public int FocusedGroupIndex {
        get { return _focusedGroupIndex; }
        set {
            bool isDifferent = _focusedGroupIndex != value;
            Changed = (Changed ? true : isDifferent);
            if (isDifferent) {
                _focusedGroupIndex = value;
            }
        }
    }

    void Reset() {

    }
    /// <summary>
    /// Registers with the kissCamera on this GameObject through AddOther, paired with RemoveOther
    /// in OnDestroy, and clears kissUtility.FoundAllkissUIRaycasts.
    /// </summary>
    void Awake() {

        _ray = this;
        kissUtility.FoundAllkissUIRaycasts = false;

        if (_cam == null) {
            _cam = GetComponent<kissCamera>();
        }
        if (_cam != null) {
            _cam.AddOther(this);
        }
    }

    void OnDestroy() {
        if (_cam != null) {
            _cam.RemoveOther(this);
        }
    }
    void Start() {
    }
    /// <summary>
    /// Resolves cameras if needed. In the editor it then forces the next Update to redo the
    /// size-change work; in a player it calls kissUtility.Runtime_Start instead. Auto focusing is
    /// subscribed here and unsubscribed in OnDisable.
    /// </summary>
    void OnEnable() {
        if (_ray == null) {
            _ray = this;
        }

        if (_cam == null) {
            _cam = GetComponent<kissCamera>();
        }
        if (_uniCam == null) {
            if (_cam == null) {
                _uniCam = GetComponent<Camera>();
            } else {
                _uniCam = _cam.GetComponentInChildren<Camera>();
            }
            // The throttle clock restarts when the camera is found, so the first pass waits at
            // least one interval.
            _LastUpdateTime = Time.realtimeSinceStartup;
        }
        if (Application.isEditor) {
            GameViewWidthLast = -1;
            GameViewHeightLast = -1;
            isGameViewRefreshNeeded = true;
        } else {
            kissUtility.Runtime_Start();
        }

        if (thisRaycastInstance == 0) {
            incrementRaycastInstance++;
            thisRaycastInstance = incrementRaycastInstance;
        }
        // Lets inputs report this raycaster as the source in OnUserInput.
        inputs.cast = this;

        if (AutoFocusing) {
            EnableAutoFocusing();
        }
    }

    /// <summary>
    /// Unsubscribes from the static focus-group events, so a disabled raycaster stops reacting to
    /// them.
    /// </summary>
    void OnDisable() {
        if (AutoFocusing) {
            DisableAutoFocusing();
        }
    }

    /// <summary>
    /// Per-frame work. In the editor it first resolves missing cameras; in a player it runs a full
    /// input pass through Update(null). Both then handle game view size changes and drain the
    /// refresh queue.
    /// </summary>
    void Update() {
        if (Application.isEditor) {
            if (_cam == null) {
                _cam = GetComponent<kissCamera>();
            }
            if (_uniCam == null) {
                if (_cam == null) {
                    _uniCam = GetComponent<Camera>();
                } else {
                    _uniCam = _cam.GetComponentInChildren<Camera>();
                }
                _LastUpdateTime = Time.realtimeSinceStartup;
            }
        } else {
            //  If Touch Type, then do an initial Update so Events are up to date for FixedUpdate
            Update(null);
        }

        // Both zero means no OnGUI has yet stored a size.
        if(GameViewWidth == 0 && GameViewHeight == 0) {
            GameViewWidth = Screen.width;
            GameViewHeight = Screen.height;
        }
        // Example: an 800-wide view, window width 120 and x offset 5 give x = 5 when left-aligned
        // and 800 - 120 - 5 = 675 when right-aligned. y works the same way from the top or the
        // bottom.
        if (GameViewWidth != GameViewWidthLast || GameViewHeight != GameViewHeightLast) {
            if (Screen_OnSizeChanged != null) {
                Screen_OnSizeChanged(GameViewWidth, GameViewHeight);
            }
            rectMouseOverWin_DragBounds = new Rect(0, 0, GameViewWidth, GameViewHeight);
            if (MouseOverWin_AlignHori == AlignHori.Left) {
                rectMouseOverWin.x = MouseOverWin_PosOffset.x;
            } else {
                rectMouseOverWin.x = GameViewWidth - rectMouseOverWin.width - MouseOverWin_PosOffset.x;
            }
            if (MouseOverWin_AlignVerti == AlignVerti.Top) {
                rectMouseOverWin.y = MouseOverWin_PosOffset.y;
            } else {
                rectMouseOverWin.y = GameViewHeight - rectMouseOverWin.height - MouseOverWin_PosOffset.y;
            }
            // Recording the size after the work keeps this block from running again until the size
            // changes.
            GameViewWidthLast = GameViewWidth;
            GameViewHeightLast = GameViewHeight;
        }
        // Null entries are dequeued and skipped.
        while (refresh_list.Count > 0) {
            kissObject kO = refresh_list.Dequeue();
            if (kO != null) {
                kO.Refresh();
            }
        }
    }
    /// <summary>
    /// Runs for each GUI event. It updates the shared game view size, draws the info window,
    /// handles cursor changes and records the event into inputs.cache; the raycast itself waits for
    /// Update(hi).
    /// </summary>
    void OnGUI() {
        
        Event e = Event.current;

        if (GameViewWidth != Screen.width) {
            GameViewWidth = Screen.width;
        }
        if (GameViewHeight != Screen.height) {
            GameViewHeight = Screen.height;
        }
        // A full-screen toggle forces Update's size-change block even when the size itself is
        // unchanged.
        if (isFullScreen != Screen.fullScreen) {
            GameViewWidthLast = -1;
            GameViewHeightLast = -1;
            isFullScreen = Screen.fullScreen;
        }

        if (!this.enabled) return;

        if (!handleEvents) return;

        if (Application.isEditor && ProcessInputOnlyWhenGameViewInFocus && !doesGameViewHaveFocus) return;

        //  Verify Input Camera is Valid
        if (_uniCam == null) {
            // Without a kissCamera, the camera is searched on this GameObject and its children.
            if (_cam == null) {
                _uniCam = GetComponentInChildren<Camera>();
            } else {
                _uniCam = _cam.GetComponentInChildren<Camera>();
            }
            _LastUpdateTime = Time.realtimeSinceStartup;
        }

        // Saved so Draw_MouseOverWin can restore GUI.color after drawing its labels in white.
        origColor = GUI.color;
        
        //  Collect Vars
        _mouseX = (int)(e.mousePosition.x);
        // GUI coordinates grow downward; the flip makes y grow upward, as ScreenPointToRay
        // expects. Example: Screen.height 600 and GUI y 100 give _mouseY 500.
        _mouseY = Screen.height - (int)(e.mousePosition.y);

        isMouseInGameView = (_mouseX >= 0 && _mouseX <= GameViewWidth) && (_mouseY >= 0 && _mouseY <= GameViewHeight);

        // Cursor changes happen only on the edge crossing tracked by wasMouseCursorActivated, not
        // on every GUI event.
        if (isMouseInGameView) {
            if (!wasMouseCursorActivated) {
                wasMouseCursorActivated = true;
                if(cursorTexture != null) {
                    Cursor.SetCursor(cursorTexture,cursorHotSpot,cursorMode);
                }
            }
            if (isInfoWindowShown) {
                // If Update has not yet placed the window, the (-1, -1) placeholder becomes (4,
                // 4).
                if (rectMouseOverWin.x == -1 && rectMouseOverWin.y == -1) {
                    rectMouseOverWin.x = 4;
                    rectMouseOverWin.y = 4;
                }
                // GUI.Window returns the rect after any drag handled inside Draw_MouseOverWin, so
                // storing it keeps the window where it was dragged to.
                rectMouseOverWin = GUI.Window(0, rectMouseOverWin, Draw_MouseOverWin, "Mouse Over");
            }
        } else {
            if (wasMouseCursorActivated) {
                wasMouseCursorActivated = false;
                // While something is being dragged the cursor is left as it is, so a drag cursor
                // survives leaving the game view.
                if (hitInfo.tran_MouseDrag == null) {
                    if (cursorTexture == null) {
                        Cursor.SetCursor(null, Vector2.zero, cursorMode);
                    } else {
                        Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                    }
                }
            }
        }

        // Events are recorded even when the mouse is outside the game view, so releases and keys
        // there are still seen.
        OnGUI_HandleEvents(e, _mouseX, _mouseY);
    }
    /// <summary>
    /// Editor view of the hit chain: one line per level from the camera (level 0) or that level's
    /// ray origin to its hit point, colored by level. While an image that ignores other images is
    /// pressed, the end point moves by the mouse offset since the press. The walk stops after a
    /// level whose image does not raycast through, or one with no image.
    /// </summary>
    void OnDrawGizmos() {
        if (!handleEvents) return;
        if (!drawRaycastWhenOverImage) return;
        if (isMouseInGameView) {
            if (sLookingAtName != "None") {
                origColor = Gizmos.color;
                HitInfo hi = hitInfo;
                HitInfo hiLast = hitInfo;
                int cycles = 0;
                float zPos = (125.0f);
                while (hi != null) {
                    hiLast = hi;
                    hi = hi.hiUnder;
                    if (hiLast != null) {
                        zPos += 40f;
                        if (hiLast.level == 0) {
                            if (hiLast.EventType == EventType.MouseDown) {
                                Gizmos.color = cOne_MouseDown;
                            } else {
                                Gizmos.color = cOne;
                            }
                        } else if (hiLast.level == 1) {
                            Gizmos.color = cTwo;
                        } else if (hiLast.level == 2) {
                            Gizmos.color = cThree;
                        } else if (hiLast.level == 3) {
                            Gizmos.color = cFour;
                        } else if (hiLast.level > 3) {
                            Gizmos.color = cFive;
                        }
                        // Level 0 starts at the camera. Deeper levels start at the pushed origin
                        // set by ProcessLowerLevel or by a rejected hit.
                        Vector3 orig = hiLast.level == 0 ? _uniCam.transform.position : hiLast.ray.origin;
                        Vector3 finalpos = hiLast.hit.point;
                        if (hiLast.img_MouseDown != null) {
                            if (hiLast.img_MouseDown.WhenMouseDrag_IgnoreOtherImages) {
                                // Example: pressed at x 100 and now at x 130, the line ends 30
                                // units right of the stored hit point.
                                float dif = hiLast.MousePos.x - hiLast.MouseDown_Pos.x;
                                finalpos.x = hiLast.hit.point.x + dif;
                                float difY = hiLast.MousePos.y - hiLast.MouseDown_Pos.y;
                                finalpos.y = hiLast.hit.point.y + difY;
                            }
                        }
                        Gizmos.DrawLine(orig, finalpos);
                        Gizmos.color = origColor;
                    }
                    cycles++;
                    if (hiLast.img_Hit != null) {
                        if (hiLast.img_Hit.RaycastThroughAfterHandlingEvents == false) {
                            return;
                        }
                    } else {
                        break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Requires AutoFocusing and a kissCamera. It rediscovers the groups, then subscribes to three
    /// static events. Each call adds one more subscription and DisableAutoFocusing removes one per
    /// call, so the two calls need to stay paired.
    /// </summary>
    void EnableAutoFocusing() {
        if (!AutoFocusing) return;
        if (_cam == null) return;
        RediscoverFocusGroups();
        //  Add FocusGroup Handlers
        kissFocusGroup.OnFocusGroupCreated += new kissFocusGroup.del_OnFocusGroupCreated(Global_OnFocusGroupCreated);
        kissFocusGroup.OnFocusGroupDestroyed += new kissFocusGroup.del_OnFocusGroupDestroyed(Global_OnFocusGroupDestroyed);
        kissObject.OnParentChanged += Global_OnParentChanged;
    }

    /// <summary>
    /// Removing a freshly made delegate works because delegates with the same target and method
    /// compare equal.
    /// </summary>
    void DisableAutoFocusing() {
        if (_cam == null) return;
        //  Remove FocusGroup Handlers
        kissFocusGroup.OnFocusGroupCreated -= new kissFocusGroup.del_OnFocusGroupCreated(Global_OnFocusGroupCreated);
        kissFocusGroup.OnFocusGroupDestroyed -= new kissFocusGroup.del_OnFocusGroupDestroyed(Global_OnFocusGroupDestroyed);
        kissObject.OnParentChanged -= Global_OnParentChanged;
    }

    /// <summary>
    /// Rebuilds FocusGroups from the camera's children and keeps the active group by reference.
    /// Example: list [A, B, C] with index 1 (B); a rebuild giving [C, B] keeps B at index 1, while
    /// one giving [A, C] sets the index to -1 because IndexOf cannot find B. When the old index was
    /// out of range, the index is left unchanged.
    /// </summary>
    public void RediscoverFocusGroups() {

        if (_cam == null) return;

        kissFocusGroup cacheActiveFocusGroup = null;
        if (FocusedGroupIndex > -1) {
            if (FocusedGroupIndex < FocusGroups.Count) {
                cacheActiveFocusGroup = FocusGroups[FocusedGroupIndex];
            }
        }

        FocusGroups.Clear();
        // The true argument is passed through to the camera's search. Results that are not
        // kissFocusGroup become null through the cast and are skipped.
        List<Component> listcompfg = _cam.FindOtherInChildren(typeof(kissFocusGroup), true);
        for (int i = 0; i < listcompfg.Count; i++) {
            kissFocusGroup fg = (listcompfg[i] as kissFocusGroup);
            FocusGroups_AddEntry(fg);
        }
        FocusGroups_SuplementalCheck();

        //	ReSet Active Index
        if (cacheActiveFocusGroup != null) {
            FocusedGroupIndex = FocusGroups.IndexOf(cacheActiveFocusGroup);
        }
    }

    /// <summary>
    /// Null-guarded wrappers; AddFocusGroup also ignores groups already in the list.
    /// </summary>
    void FocusGroups_AddEntry(kissFocusGroup fg) {
        if (fg == null) return;
        AddFocusGroup(fg);
    }
    void FocusGroups_SuplementalCheck() {
        int count = FocusGroups.Count;
    }
    void FocusGroups_RemoveEntry(kissFocusGroup fg) {
        if (fg == null) return;
        RemoveFocusGroup(fg);
    }

    //  Auto Focusing
    void Global_OnFocusGroupCreated(kissFocusGroup fg) {
        // Every raycaster with auto focusing on receives every group created or destroyed, whether
        // or not the group lies under its own camera.
        FocusGroups_AddEntry(fg);
        FocusGroups_SuplementalCheck();
    }
    void Global_OnFocusGroupDestroyed(kissFocusGroup fg) {
        FocusGroups_RemoveEntry(fg);
        FocusGroups_SuplementalCheck();
    }
    /// <summary>
    /// Only reparented objects that carry a kissFocusGroup matter. A full rediscovery then rereads
    /// the camera hierarchy, so a group moved into or out of it is added or dropped.
    /// </summary>
    void Global_OnParentChanged(kissObject ko, kissObject oldParent, kissObject newParent) {
        if (!AutoFocusing) return;
        kissFocusGroup fg = ko.GetComponent<kissFocusGroup>();
        if (fg == null) return;
        RediscoverFocusGroups();
    }
    /// <summary>
    /// Walks from the top node and returns the pressed transform of the first node at that level.
    /// It returns null when no node has that level or nothing is pressed there.
    /// </summary>
    public Transform GetMouseDownTranByLevel(int level) {
        Transform tran = null;
        HitInfo hi = hitInfo;
        while (hi != null) {
            if (hi.level == level) {
                tran = hi.tran_MouseDown;
                break;
            }
            hi = hi.hiUnder;
        }
        return tran;
    }
    /// <summary>
    /// Returns null when the chain has no node at that level.
    /// </summary>
    public HitInfo GetHitInfoByLevel(int level) {
        HitInfo hiReturn = hitInfo;
        while (hiReturn != null) {
            if (hiReturn.level == level) {
                break;
            }
            hiReturn = hiReturn.hiUnder;
        }
        return hiReturn;
    }
    /// <summary>
    /// Returns the first node whose current hit is tran; passing null matches the first node with
    /// no hit.
    /// </summary>
    public HitInfo GetHitInfo(Transform tran) {
        HitInfo hiReturn = hitInfo;
        while (hiReturn != null) {
            if (hiReturn.tran_Hit == tran) {
                break;
            }
            hiReturn = hiReturn.hiUnder;
        }
        return hiReturn;
    }

    /// <summary>
    /// One pass for one level. Called with null from the frame Update, it handles the top node,
    /// gathers input and spreads it to every node. ProcessLowerLevel calls it again with a deeper
    /// node, and a rejected hit calls it again with the same node; those calls take no new input.
    /// Each call raycasts, rejects hidden, clipped or transparent hits by pushing the ray past
    /// them, then picks one of five outcomes and dispatches events.
    /// </summary>
    public void Update(HitInfo hi) {

        if (!handleEvents) return;
        if (!this.enabled) return;
        if (Application.isEditor && ProcessInputOnlyWhenGameViewInFocus && !doesGameViewHaveFocus) return;

        // Example: with raycast_update_interval 0.01, a pass 0.008 s after the last one returns
        // here, and one 0.012 s after runs.
        float timeAmount = Time.realtimeSinceStartup - _LastUpdateTime;
        bool readyToUpdateInput =  Application.isPlaying ? (timeAmount > raycast_update_interval) : (timeAmount > raycast_update_interval_inEditor);

        if (readyToUpdateInput == false) return;
        
        //  Check if there are replays to be played?
        int queueCount = inputs.que.Count;
        bool hasInput = false;
        // Queued replay input comes first; while playback runs with an empty queue nothing is
        // handled; otherwise live input is taken only if the cache is dirty. Only the outermost
        // call of a pass (hi null) takes input; the calls it makes for lower levels take none.
        if (queueCount > 0 && hi == null) {
            //  REPLAY playing
            kissInputInfo kip = inputs.que.Dequeue();
            inputs.current.Copy(kip);
            // A played-back key goes through the same key handling as a live one.
            if (inputs.current.KeyboardType == EventType.KeyDown || inputs.current.KeyboardType == EventType.KeyUp) {
                // Recording the replayed key writes into inputs.cache. Marking the cache clean
                // keeps that key from being taken again as live input on the next pass.
                OnGUI_HandleEvents(new Event { type = inputs.current.KeyboardType, keyCode = inputs.current.KeyCode, character = inputs.current.KeyChar, alt = inputs.current.Alt, control = inputs.current.Ctrl, shift = inputs.current.Shift }, inputs.current.MouseX, inputs.current.MouseY);
                inputs.cache.IsDirty = false;
            }
            if (inputs.current == null) {
                inputs.current = new kissInputInfo();
            }
            hasInput = true;
        } else if (inputs.InPlayback || hi != null) {
            //  NO INPUT
            hasInput = false;
        } else {
            // IsDirty tells whether anything was recorded since the last pass. A clean cache
            // leaves hasInput false, and the pass still raycasts with the nodes' stored positions
            // and event types.
            hasInput = inputs.cache.IsDirty;
            if (hasInput) {
                inputs.current.Copy(inputs.cache);
                if (inputs.OnUserInput != null) {
                    // Listeners get their own copy, timestamped and marked clean, so later changes
                    // to current do not reach it.
                    kissInputInfo kii = new kissInputInfo(inputs.current);
                    kii.TimeStamp = Time.realtimeSinceStartup;
                    kii.IsDirty = false;
                    inputs.OnUserInput(inputs.cast, kii);
                }
                // Clears the dirty flag and restarts the next OnGUI walk at the top node.
                OnGUI_HandleEvents_ResetVars();
            }
        }

        if (hasInput) {
            // Only the top node's ray is replaced; deeper nodes get theirs from ProcessLowerLevel.
            RC_KeyAlt = inputs.current.Alt;
            RC_KeyCtrl = inputs.current.Ctrl;
            RC_KeyShift = inputs.current.Shift;
            hitInfo.ray = inputs.current.Ray;
        }

        if (hasInput) {
            // Every level sees the same mouse position and event type. The button is copied only
            // for presses and releases, so it keeps its value through other events. Each wheel
            // event clears ScrollWheel_DeltaY_Used, so each level can handle it once.
            HitInfo hiProcess = hitInfo;
            while (hiProcess != null) {
                if (hiProcess.MousePos.x != inputs.current.MouseX) {
                    hiProcess.MousePos.x = inputs.current.MouseX;
                }
                if (hiProcess.MousePos.y != inputs.current.MouseY) {
                    hiProcess.MousePos.y = inputs.current.MouseY;
                }
                if (hiProcess.EventType != inputs.current.MouseType) {
                    hiProcess.EventType = inputs.current.MouseType;
                }
                if (inputs.current.MouseType == EventType.MouseDown || inputs.current.MouseType == EventType.MouseUp) {
                    hiProcess.MouseButton = inputs.current.MouseButton;
                }
                if (inputs.current.MouseType == EventType.ScrollWheel) {
                    hiProcess.ScrollWheel_Delta = inputs.current.MouseWheelDelta;
                    hiProcess.ScrollWheel_DeltaY_Used = 0;
                }
                hiProcess = hiProcess.hiUnder;
            }
        }

        // Recursive calls pass their own node; a fresh pass starts from the top.
        if (hi == null) {
            hi = hitInfo;
        }

        bool didHit = false;
        bool isHitProcessValid = true;
        // While an image with WhenMouseDrag_IgnoreOtherImages is pressed and dragged, the raycast
        // is skipped until MouseUp. The node keeps its previous hit, so events keep going to the
        // pressed image.
        if (hi.tran_MouseDrag != null) {
            if (hi.img_MouseDown != null) {
                if (hi.img_MouseDown.WhenMouseDrag_IgnoreOtherImages) {
                    if (hi.EventType != EventType.MouseUp) {
                        //  Skip Raycast
                        isHitProcessValid = false;
                    }
                }
            }
        }
        if (isHitProcessValid) {
            if (_cam != null) {
                // Only the camera's active layer is tested, up to its far clip distance. Example:
                // ActiveLayer 8 gives the mask 1 << 8 = 256.
                int camMask = 1 << _cam.ActiveLayer;
                didHit = Physics.Raycast(hi.ray, out hi.hit, _cam.CamClipFar, camMask);
                hi.tran_HitZone = hi.hit.transform;
                // The collider's transform is kept as the hit zone, and its parent is taken as the
                // hit image.
                hi.tran_Hit = hi.tran_HitZone == null ? null : hi.tran_HitZone.parent;
            }
        }

        bool isImageInteractable;
        bool isImageHidden;
        bool isHitPointClipped;
        bool isHitPointTransp;
        // A hit is rejected when its object has no interactable kissImage, is hidden, is clipped
        // at the hit point, or is transparent there. Transparency is sampled only for unclipped
        // hits, since it reads the texture.
        if (didHit) {
            //  Check Image Clipping Rect:
            isImageInteractable = IsHitImageInteractable(hi);
            isImageHidden = IsHitImageHidden(hi);
            hi.isHitPointBeingClipped = IsHitPointBeingClipped(hi);
            isHitPointTransp = false;
            if (hi.isHitPointBeingClipped == false) {
                isHitPointTransp = IsHitPointTransparent(hi);
            }
            if (isImageInteractable == false || isImageHidden || hi.isHitPointBeingClipped || isHitPointTransp) {
                // Rejection moves the origin just past the rejected object's z, keeping x and y,
                // and reruns the pass on the same node. The rerun does the rest of the work, hence
                // the return. Example: a hidden image at z 5 moves the origin's z to 5.001. The
                // reruns end when a hit is accepted or nothing more is hit.
                hi.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z + 0.001f);
                Update(hi);
                return;
            } else {
                
                // Only the top level names what the mouse is over; deeper levels leave the name
                // alone.
                if (hi.tran_Hit == null) {
                    sLookingAtName = "n/a";
                } else if (hi.level == 0) {
                    sLookingAtName = hi.tran_Hit.name;
                }
            }
        } else {
            // A miss while raycasting reports "None"; a skipped raycast during a drag reports the
            // dragged object.
            if (isHitProcessValid) {
                sLookingAtName = "None";
            } else {
                sLookingAtName = hi.tran_MouseDrag.name;
            }
        }
        
        bool isImageUsable = false;
        // img_Hit is refreshed only when the hit transform changed, so GetComponent runs once per
        // new hit. Pass-through is read from the image, which lets the chain grow below it.
        if (hi.tran_Hit != null) {
            if (hi.tran_Hit != hi.img_Hit.Tran) {//  Caching could be an issue here
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            // Without a kissImage the hit is not usable and pass-through is off.
            isImageUsable = hi.img_Hit != null;

            if (isImageUsable) {
                hi.isHitPassThrough = hi.img_Hit.RaycastThroughAfterHandlingEvents;
            } else {
                hi.isHitPassThrough = false;
            }
        }
        
        // Counts a press recorded on this node, even when the mouse has since moved off the
        // pressed image.
        bool isMouseDown = hi.tran_MouseDown != null;
        // Example: leaving an image gives tran_Hit null and tran_PrevHit set, which is over
        // nothing for one pass. Later passes with no hit count as over nothing only when the event
        // is not MouseDrag.
        bool isOverNothing = (hi.tran_Hit == null && hi.tran_PrevHit != null) || (hi.tran_Hit == null && hi.EventType != EventType.MouseDrag);
        bool isOverSomething = false;

        // A pass-through image creates the lower node once, at level + 1, looking along +z and
        // seeded with this hit. When the hit changes, the lower node inherits the previous hit so
        // it can send MouseLeave for it.
        if (isImageUsable) {
            if (hi.isHitPassThrough) {
                isOverSomething = hi.tran_Hit != hi.tran_PrevHit;
                if (hi.hiUnder == null) {
                    hi.hiUnder = new HitInfo();
                    hi.hiUnder.hiOver = hi;
                    hi.hiUnder.level = hi.level + 1;
                    hi.hiUnder.ray.direction = Vector3.forward;
                    hi.hiUnder.tran_Hit = hi.tran_Hit;
                    hi.hiUnder.img_Hit = hi.img_Hit;
                }
                if (isOverSomething) {
                    hi.hiUnder.tran_PrevHit = hi.tran_PrevHit;
                    hi.hiUnder.img_PrevHit = hi.img_PrevHit;
                }
                // Below a DragSource the lower node ignores mouse buttons except MouseUp, which
                // the drop check in InputChanged_Check_MouseEvents relies on.
                hi.hiUnder.ignoreMouseButtons = hi.img_Hit.DragDropKind == kissImage.DragDropType.DragSource;
            } else {
                isOverSomething = hi.tran_Hit != hi.tran_PrevHit;
            }
        }

        // Example: a node below a DragSource image accepts no input event except a MouseUp, while
        // a normal node accepts every input event.
        bool isEventMouseUp = hi.ignoreMouseButtons && hi.EventType == EventType.MouseUp;
        bool isMouseButtonsAllowed = hi.ignoreMouseButtons == false ? true : isEventMouseUp;

        bool isProcOnEvent_Input = false;
        // Input events need an image under the mouse or an active press. They count only for
        // non-move mouse events or a pending key event. Example: a plain MouseMove with no key
        // pending falls through to the mouse-moved branch.
        if (isImageUsable || isMouseDown) {
            if (isMouseButtonsAllowed) {
                isProcOnEvent_Input = (hi.EventType != EventType.MouseMove || hi.EventType_Keys != EventType.Ignore);
            }
        }

        bool isMouseMoved = false;
        // Compared with MousePosLast, which only the move, drag and press handlers advance.
        isMouseMoved = hi.MousePos.x != hi.MousePosLast.x || hi.MousePos.y != hi.MousePosLast.y;

        // Exactly one branch runs per level and pass, in priority order: over nothing, over a
        // different image, input event, mouse moved, then idle. Each of the first four hands the
        // lower level its turn through ProcessLowerLevel first, so deeper levels raise their
        // events before this one.
        if (isOverNothing) {
            //  Clear hi.tran_PrevHit
            hi.processType = RaycastProcess.isOverNothing;
            ProcessLowerLevel(hi);

            PrevHit_Check_MouseLeave(hi, hi.isHitPassThrough);
            PrevHit_Check_MouseLeave_Cursor(hi, hi.isHitPassThrough);
            InputChanged_Check_KeyboardEvents(hi, hi.isHitPassThrough);
            
            // Over nothing, mouse events go to the OverNothing callbacks. The MouseUp, MouseMove
            // and ScrollWheel paths consume the event, while MouseDown is kept, so a held press
            // keeps being seen.
            if (hi.EventType == EventType.MouseDown) {
                MouseOverNothing_doMouseDown(hi);
            } else if (hi.EventType == EventType.MouseUp) {
                MouseOverNothing_doMouseUp(hi);
            } else if (hi.EventType == EventType.MouseMove) {
                MouseOverNothing_doMouseMove(hi);
            } else if (hi.EventType == EventType.ScrollWheel) {
                MouseOverNothing_doScrollWheel(hi);
            }
            // Clearing the previous hit makes the next hit anywhere count as a different image.
            hi.tran_PrevHit = null;
            hi.img_PrevHit = null;
            if (hi.isHitPassThrough) {
                //  Do Nothing - Let Children Process
            }
        } else if (isOverSomething) {
            hi.processType = RaycastProcess.isOverDifferent;
            ProcessLowerLevel(hi);

            // The previous image gets MouseLeave before the new one gets MouseEnter.
            PrevHit_Check_MouseLeave_MergeLaterMaybe(hi, hi.isHitPassThrough);

            HitChanged_Check_MouseEnter(hi, hi.isHitPassThrough);
            HitChanged_Check_MouseEnter_Cursor(hi, hi.isHitPassThrough);

            if (hi.isHitPassThrough) {
                if (hi.tran_Hit != null) {
                    //  Clear Previous Hit Under, since it's about to move over something
                    hi.hiUnder.tran_PrevHit = null;
                    hi.hiUnder.img_PrevHit = null;
                }
            }
            // Recording the current hit as previous stops the same image from counting as
            // different on the next pass.
            hi.tran_PrevHit = hi.tran_Hit == null ? null : hi.tran_Hit;
            hi.img_PrevHit = hi.img_Hit;
            hi.wasHitPassThroughLast = hi.isHitPassThrough;
            if (hi.isHitPassThrough) {
                //  Do Nothing - Let Children Process
            }
        } else if (isProcOnEvent_Input) {
            hi.processType = RaycastProcess.isInputEvent;
            ProcessLowerLevel(hi);

            InputChanged_Check_KeyboardEvents(hi, hi.isHitPassThrough);
            InputChanged_Check_MouseEvents(hi, hi.isHitPassThrough);
            InputChanged_Check_MouseEvents_Cursor(hi, hi.isHitPassThrough);

            // UpdateVars runs last because it records the press and clears event types that the
            // checks before it still read.
            InputChanged_Check_MouseEvents_UpdateVars(hi, hi.isHitPassThrough);
        } else if (isMouseMoved) {
            hi.processType = RaycastProcess.isMouseMoved;
            ProcessLowerLevel(hi);

            // Mouse moved over the same image: raises MouseMoved and stores the position for the
            // next comparison.
            MouseChanged_Check_MouseMoved(hi, hi.isHitPassThrough);
            hi.wasHitPassThroughLast = hi.isHitPassThrough;
            if (hi.isHitPassThrough) {
            }
        } else {
            // Idle: nothing changed at this level, but a pending KeyUp still runs Tab handling and
            // resets key state.
            hi.processType = RaycastProcess.None;
            //  Handle General Keyboard Inputs - Like changing Active Input Window with TAB key
            HandleGeneral_KeyboardEvents(hi, true);
            // A lower node that still has a hit is marked idle, since this branch gave it no pass.
            if (hi.hiUnder != null) {
                if (hi.hiUnder.processType != RaycastProcess.None) {
                    if (hi.hiUnder.tran_Hit != null) {
                        hi.hiUnder.processType = RaycastProcess.None;
                    }
                }
            }
        }
        
        if (Application.isEditor) {
            isGameViewRefreshNeeded = true;
            isSceneViewRefreshNeeded = true;
        }
        // Reached at the end of every call that gets this far, including recursive ones. The cache
        // then holds current as the handlers left it, for example with MouseType set to Ignore
        // after a release, and is marked clean.
        _LastUpdateTime = Time.realtimeSinceStartup;
        //	Copy Cached to Current:
        inputs.cache.Copy(inputs.current);
        inputs.cache.IsDirty = false;
    }
    /// <summary>
    /// Runs only on KeyUp. With resetVars it also clears the key counters to -1, so the next
    /// KeyDown starts again at 0. InputChanged_Check_KeyboardEvents passes false and resets the
    /// counters itself.
    /// </summary>
    void HandleGeneral_KeyboardEvents(HitInfo hi, bool resetVars) {

        if (hi.EventType_Keys == EventType.KeyUp) {
            ProcessTabKeys(hi);
            if (resetVars) {
                hi.EventType_Keys = EventType.Ignore;
                RC_KeyCode_Count = -1;
                RC_KeyCode_Count_Last = -1;
                RC_KeyChar_Count = -1;
                RC_KeyChar_Count_Last = -1;
                RC_KeyChar = (char)0;
                inputs.current.KeyboardType = EventType.Ignore;
            }
        }
    }
    /// <summary>
    /// Two kinds of navigation. Ctrl+Tab and Ctrl+Shift+Tab cycle the active focus group, with the
    /// editor substitute key checked below. Plain Tab and Shift+Tab, with no Ctrl or Alt, move
    /// focus inside the focused image's group along its FocusRight and FocusLeft links.
    /// </summary>
    void ProcessTabKeys(HitInfo hi) {

        //  RC_KeyCode is a tab key: 
        bool isTabKey = false;
        if (Application.isEditor) {
            //  KeyCode.BackQuote is the editor tab key
            isTabKey = RC_KeyCode == KeyCode.BackQuote;
        } else {
            isTabKey = RC_KeyCode == KeyCode.Tab;
        }

        int FocusedGroupIndex_old;
        kissFocusGroup fg_old;
        kissFocusGroup fg_new;
        // Forward with wrap. Example: with three groups, index 2 goes to 0. With no groups the
        // index becomes 0 and no group is fetched.
        if (RC_KeyCtrl && !RC_KeyShift && isTabKey != false) {
            FocusedGroupIndex_old = FocusedGroupIndex;
            //  Control+Tab Key
            //      Go Forward
            if (FocusedGroupIndex < FocusGroups.Count - 1) {
                FocusedGroupIndex += 1;
            } else {
                FocusedGroupIndex = 0;
            }
            fg_new = null;
            //  Does the newly focused FocusGroup have a focused entry
            if (FocusedGroupIndex < FocusGroups.Count) {
                //  Get Newly Focused Group
                fg_new = FocusGroups[FocusedGroupIndex];
                //  Set Extra Vars for Focused Object:
                if (fg_new.FocusedIndex >= 0
                && fg_new.FocusedIndex < fg_new.FocusList.Count) {
                    // The newly active group's own focused entry becomes the focused image for
                    // this node.
                    hi.img_Focused = (fg_new.FocusList[fg_new.FocusedIndex].Self) as kissImage;
                    hi.tran_Focused = hi.img_Focused.Tran;
                }

                // The new group hears OnFocusReceived before the old one hears OnFocusLost. With a
                // single group both are the same group, and OnFocusLost is skipped.
                if (fg_new.OnFocusReceived != null) {
                    fg_new.OnFocusReceived(fg_new);
                }
                FocusedGroupLast = fg_new;
            }
            //  Does the old FocusGroup have OnFocusLost Function
            fg_old = null;
            if (FocusedGroupIndex_old >= 0 && FocusedGroupIndex_old < FocusGroups.Count) {
                //  Exclude Old FocusGroup
                fg_old = FocusGroups[FocusedGroupIndex_old];
                if (fg_old != fg_new && fg_old.OnFocusLost != null) {
                    fg_old.OnFocusLost(fg_old);
                }
            }
        } else if (RC_KeyCtrl && RC_KeyShift) {
            //  Check Tab Key
            if (isTabKey) {
                FocusedGroupIndex_old = FocusedGroupIndex;
                //  Control+Shift+Tab Key
                //      Go Backward
                if (FocusedGroupIndex > 0) {
                    FocusedGroupIndex -= 1;
                } else {
                    // Backward with wrap. Example: index 0 with three groups goes to 2; with no
                    // groups it stays 0.
                    FocusedGroupIndex = FocusGroups.Count > 0 ? FocusGroups.Count - 1 : 0;
                }
                fg_new = null;
                //  Does the newly focused FocusGroup have a focused entry
                if (FocusedGroupIndex < FocusGroups.Count) {
                    //  Get Newly Focused Group
                    fg_new = FocusGroups[FocusedGroupIndex];
                    //  Set Extra Vars for Focused Object:
                    if (fg_new.FocusedIndex >= 0
                    && fg_new.FocusedIndex < fg_new.FocusList.Count) {
                        hi.img_Focused = (fg_new.FocusList[fg_new.FocusedIndex].Self) as kissImage;
                        hi.tran_Focused = hi.img_Focused.Tran;
                    }

                    if (fg_new.OnFocusReceived != null) {
                        fg_new.OnFocusReceived(fg_new);
                    }
                    FocusedGroupLast = fg_new;

                }
                //  Does the old FocusGroup have OnFocusLost Function
                if (FocusedGroupIndex_old >= 0 && FocusedGroupIndex_old < FocusGroups.Count) {
                    //  Exclude Old FocusGroup
                    kissFocusGroup fgOld = FocusGroups[FocusedGroupIndex_old];
                    if (fgOld != fg_new && fgOld.OnFocusLost != null) {
                        fgOld.OnFocusLost(fgOld);
                    }
                }
            }
        }

        // Plain Tab is checked against KeyCode.Tab even in the editor. Shift+Tab sets both flags,
        // and isPrevFocus decides the direction.
        bool isNextFocus = RC_KeyCode == KeyCode.Tab;
        bool isPrevFocus = RC_KeyShift && RC_KeyCode == KeyCode.Tab;
        bool isModifiersHeld = RC_KeyCtrl || RC_KeyAlt;

        if (isNextFocus || isPrevFocus) {
            if (isModifiersHeld == false) {
                if (hi.img_Focused != null) {
                    if (hi.img_Focused.FocusGroup != null) {
                        int nextIndex = 0;
                        int prevIndex = 0;
                        int maxIndex = hi.img_Focused.FocusGroup.FocusList.Count - 1;
                        kissFocusInfo fi;
                        kissImage imgFI;
                        // Finds the focused image's own entry, then looks up the index of its left
                        // or right neighbor in the same group.
                        for (int i = 0; i < hi.img_Focused.FocusGroup.FocusList.Count; i++) {
                            //  Get Next or Prev Image:
                            fi = hi.img_Focused.FocusGroup.FocusList[i];
                            if (fi != null) {
                                imgFI = fi.Self as kissImage;
                                if (imgFI != null) {
                                    if (imgFI.Tran == hi.img_Focused.Tran) {
                                        //  FOUND Currently Focused Image Entry:
                                        if (isPrevFocus) {
                                            nextIndex = imgFI.FocusGroup.GetFocusEntryIndex(fi.FocusLeft as kissImage);
                                        } else {
                                            nextIndex = imgFI.FocusGroup.GetFocusEntryIndex(fi.FocusRight as kissImage);
                                        }
                                        // prevIndex stays 0, so this stops on any negative index
                                        // or on one past the end of the list.
                                        if (nextIndex < prevIndex || nextIndex > maxIndex) {
                                            //  Out of range, stop to prevent an infinite loop
                                            break;
                                        }

                                        //  Fix Current [Focused/Normal] State:
                                        kissFocusInfo fi2 = hi.img_Focused.FocusGroup.FocusList[i];
                                        kissImage img2 = fi2.Self as kissImage;
                                        // The old image returns to Normal; FocusLost is raised
                                        // only when its Normal state is enabled.
                                        kissUtility.CurrentState_SetTo(img2,kissState.Normal);
                                        if (img2.StateData[(int)kissState.Normal].isStateEnabled) {
                                            Process_EventHandlers(hi, img2, InputHandlerType.FocusLost);
                                        }
                                        img2.hasAtlasChanged = true;
                                        kissImage.Update_ShaderFX(img2);

                                        //  Set Focused Index
                                        hi.img_Focused.FocusGroup.FocusedIndex = nextIndex;
                                        // With the group's FocusedIndex moved, the entry at
                                        // nextIndex supplies the focused transform, and
                                        // img_Focused is fetched again when its transform differs.
                                        kissFocusInfo fi_new = hi.img_Focused.FocusGroup.FocusList[nextIndex];
                                        hi.tran_Focused = fi_new.Self.Tran;
                                        if (hi.img_Focused == null || hi.tran_Focused != hi.img_Focused.Tran) {
                                            hi.img_Focused = hi.tran_Focused.GetComponent<kissImage>();
                                        }
                                        // The newly focused image gets Focused and, if that state
                                        // is enabled, FocusReceived. The method returns after the
                                        // first match.
                                        kissUtility.CurrentState_SetTo(hi.img_Focused, kissState.Focused);
                                        if (hi.img_Focused.StateData[(int)kissState.Focused].isStateEnabled) {
                                            Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.FocusReceived);
                                        }
                                        hi.img_Focused.hasAtlasChanged = true;
                                        kissImage.Update_ShaderFX(hi.img_Focused);

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates a group. The previously active group hears OnFocusLost first if it is still in the
    /// list and differs from the new one. Null sets the index to -1. A group not in the list
    /// changes nothing further. Activating the current group again raises OnFocusReceived again.
    /// </summary>
    public void SetActiveFocusGroupTo(kissFocusGroup focusGroup) {
        kissFocusGroup fg;
        int i;
        if (FocusedGroupLast != null) {
            for (i = 0; i < FocusGroups.Count; i++) {
                fg = FocusGroups[i];
                if (fg == FocusedGroupLast) {
                    //  This Group now lost focus, stop it:
                    if (focusGroup != FocusedGroupLast && FocusedGroupLast.OnFocusLost != null) {
                        FocusedGroupLast.OnFocusLost(FocusedGroupLast);
                    }
                }
            }
        }
        int brokenFocusGroups = 0;
        if (focusGroup == null) {
            FocusedGroupIndex = -1;
            FocusedGroupLast = focusGroup;
        } else {
            for (i = 0; i < FocusGroups.Count; i++) {
                fg = FocusGroups[i];
                if (fg == focusGroup) {
                    FocusedGroupIndex = i;
                    kissFocusGroup fin = FocusGroups[FocusedGroupIndex];
                    // A null entry is counted and reported below.
                    if (fin.FocusedIndex >= 0 && fin.FocusedIndex < fin.FocusList.Count) {
                        if (fin.FocusList[fin.FocusedIndex].Self == null) {
                            brokenFocusGroups++;
                        } else {
                            // Sets the focus fields on the top node only; the image's visual state
                            // is not changed here.
                            hitInfo.img_Focused = fin.FocusList[fin.FocusedIndex].Self as kissImage;
                            hitInfo.tran_Focused = hitInfo.img_Focused.Tran;
                        }
                    }

                    if (FocusedGroupIndex >= 0 && FocusedGroupIndex < FocusGroups.Count) {
                        if (fin.OnFocusReceived != null) {
                            fin.OnFocusReceived(fin);
                        }
                    }
                    FocusedGroupLast = focusGroup;
                    break;
                }
            }
        }
        // The group is passed as log context, so clicking the log entry selects it in the editor.
        if(brokenFocusGroups > 0) {
            Debug.LogWarning("Focus Group is missing some entries!  Please left click this to highlight it.", focusGroup);
        }
    }
    /// <summary>
    /// Linear search by reference; returns -1 when the group is absent.
    /// </summary>
    public int GetFocusGroupIndex(kissFocusGroup focusGroup) {
        int index = -1;
        for (int i = 0; i < FocusGroups.Count; i++) {
            if (FocusGroups[i] == focusGroup) {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Decides whether the lower node gets a pass now and where its ray starts. The rules are tried
    /// in order, and the first match recurses into Update(hiUnder) and returns. When none match,
    /// the lower level is left alone this pass.
    /// </summary>
    internal void ProcessLowerLevel(HitInfo hi) {

        if (hi == null) return;
        if (hi.hiUnder == null) return;
        // A pass-through hit always gives the lower level a pass, starting just past this image.
        // Example: this image at z 5 starts the lower ray at z 5.001.
        if (hi.isHitPassThrough) {
            //  This hit marked as pass through for [isOverDifference, isOver..., isMouseInput]
            if (hi.hiUnder != null) {
                if (hi.tran_Hit != null) {
                    hi.hiUnder.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z + 0.001f);//  Push down
                    Update(hi.hiUnder);
                    return;
                }
            }
        }
        // After the pointer moves from a pass-through image onto a different one, the lower level
        // still gets one pass so it can react to the change.
        if (hi.isHitPassThrough || hi.wasHitPassThroughLast) {
            if (hi.processType == RaycastProcess.isOverDifferent) {
                //  This Hit is Over Different than Before
                if (hi.hiUnder != null) {
                    hi.hiUnder.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z + 0.001f);//  Push UP, since clipped
                    Update(hi.hiUnder);
                    return;
                }
            }
        }

        bool hasMouseDown = false;
        if (hi.hiUnder != null) {
            // True when this level does not pass through but the lower node holds a press from an
            // earlier pass.
            hasMouseDown = !hi.isHitPassThrough && hi.hiUnder.tran_MouseDown != null;
        }

        if (hi.isHitPassThrough || hasMouseDown) {
            //  Check Under if MouseDown Happened on Top of what we're getting input for:
            if (hi.processType == RaycastProcess.isInputEvent) {
                // Only for input events, and only when no press is recorded or the recorded press
                // sits at the lower level. Example with this image at z 5: a press held below
                // starts the lower ray at 4.999, in front of this image, so the +z lower ray can
                // hit this image again. Otherwise the ray starts at 5.001, past it.
                if (hitInfo.RC_MouseDown_Level == -1 || hitInfo.RC_MouseDown_Level == hi.hiUnder.level) {

                    //  This Hit is asking for input
                    //      Therefore always check under Hit
                    //      And send the appropriate Z depth
                    if (hasMouseDown) {
                        //  Current Hit has MouseDown
                        //  Check if Hiddent image under it
                        //  Inverse Z Depth
                        hi.hiUnder.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z - 0.001f);//  Push Down to Get Under Image
                    } else {
                        //  Current Hit has NO MouseDown
                        //  Check if Hiddent image under it
                        //  Normal Z Depth
                        hi.hiUnder.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z + 0.001f);//  Push Down to Get Under Image
                    }
                    Update(hi.hiUnder);
                    return;
                }
            }
        }


        // Mouse moves over a pass-through image are passed down as well, so the lower level gets
        // its own pass.
        if (hi.isHitPassThrough) {
            if (hi.processType == RaycastProcess.isMouseMoved) {
                //  This Mouse Moved
                if (hi.hiUnder != null) {
                    if (hi.tran_Hit != null) {
                        hi.hiUnder.ray.origin = new Vector3(hi.ray.origin.x, hi.ray.origin.y, hi.tran_Hit.position.z + 0.001f);//  Push up
                        Update(hi.hiUnder);
                        return;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Restores the previous image's state, then sends it MouseLeave. The focused image stays
    /// Focused when that state is enabled. Another image with Focused enabled stays Focused only if
    /// it is its own group's focused entry and the focused image is in another group; everything
    /// else returns to Normal. Example: with focus in group A, leaving B's focused entry keeps it
    /// highlighted, and leaving an unfocused image of A sets it Normal.
    /// </summary>
    void PrevHit_Check_MouseLeave(HitInfo hi, bool isHitPassThrough) {

        if (hi.tran_PrevHit == null) return;
        if (hi.img_PrevHit == null || hi.tran_PrevHit != hi.img_PrevHit.Tran) {
            hi.img_PrevHit = hi.tran_PrevHit.GetComponent<kissImage>();
        }
        
        //  Is image over new tran a part of a FocusGroup that differs from last focused img?
        bool isImgInDifferentFocusGroup = false;
        if (hi.img_Focused != null && hi.img_Focused.FocusGroup != null) {
            if (hi.img_Focused.FocusGroup != hi.img_PrevHit.FocusGroup) {
                //  Images are in different FocusGroups
                isImgInDifferentFocusGroup = true;
            }
        }

        bool isFocusEnabled = hi.img_PrevHit.StateData[(int)kissState.Focused].isStateEnabled;
        if (hi.tran_Focused == hi.tran_PrevHit) {
            //  Entry to make sure Img that is being focused stays that way:
            if (hi.img_PrevHit.StateData[(int)kissState.Focused].isStateEnabled) {
                kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Focused);
            } else {
                kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
            }
        } else if (isFocusEnabled) {
            bool isFocused = DoesImageHaveFocusInGroup(hi.img_PrevHit);
            if (isImgInDifferentFocusGroup == false || isFocused == false) {
                kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
            } else {
                kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Focused);
            }
        } else {
            kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
        }
        hi.img_PrevHit.hasAtlasChanged = true;
        kissImage.Update_ShaderFX(hi.img_PrevHit);
        Process_EventHandlers(hi, hi.img_PrevHit, InputHandlerType.MouseLeave);
    }
    /// <summary>
    /// Cursor on leaving an image. During a MouseDown on a pressable image that shows a pressed
    /// cursor while dragging, that cursor is used; otherwise the default.
    /// </summary>
    void PrevHit_Check_MouseLeave_Cursor(HitInfo hi, bool isHitPassThrough) {

        if (hi.EventType == EventType.MouseDown) {
            //  contented? No change.
            if (hi.img_MouseDown != null) {
                if (hi.img_MouseDown.WhenMouseDrag_ShowPressedCursor) {
                    if (hi.MouseDown_IsPressable) {
                        Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                        return;
                    }
                }
            }
        }


        if (cursorTexture == null) {
            Cursor.SetCursor(null, Vector2.zero, cursorMode);
        } else {
            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
        }
    }
    /// <summary>
    /// Variant of the leave handling used when the hit changes to another image. While the image at
    /// the recorded press level is pressed with WhenMouseDrag_IgnoreOtherImages, a previous image
    /// other than the focused one is neither restored nor sent MouseLeave. The exception is when
    /// the top-level pressed image is a DragSource. Example: while such an image is dragged,
    /// passing over a button leaves the button's state and events untouched.
    /// </summary>
    void PrevHit_Check_MouseLeave_MergeLaterMaybe(HitInfo hi, bool isHitPassThrough) {

        if (hi.tran_PrevHit != null) {
            bool procMouse_img_PrevHit = true;
            if (hi.img_PrevHit == null || hi.tran_PrevHit != hi.img_PrevHit.Tran) {
                hi.img_PrevHit = hi.tran_PrevHit.GetComponent<kissImage>();
            }
            //  Is image over new tran a part of a FocusGroup that differs from last focused img?
            bool isImgInDifferentFocusGroup = false;
            if (hi.img_Focused != null && hi.img_Focused.FocusGroup != null) {
                if (hi.img_Focused.FocusGroup != hi.img_PrevHit.FocusGroup) {
                    //  Images are in different FocusGroups
                    isImgInDifferentFocusGroup = true;
                }
            }
            bool isFocusEnabled = hi.img_PrevHit.StateData[(int)kissState.Focused].isStateEnabled;
            if (hi.tran_Focused == hi.tran_PrevHit) {
                //  Entry to make sure Img that is being focused stays that way:
                if (hi.img_PrevHit.StateData[(int)kissState.Focused].isStateEnabled) {
                    kissUtility.CurrentState_SetTo(hi.img_PrevHit,kissState.Focused);
                } else {
                    kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
                }
            } else {
                if (hitInfo.RC_MouseDown_Level >= 0) {
                    bool isMouseDownDragSource = hitInfo.img_MouseDown != null && hitInfo.img_MouseDown.DragDropKind == kissImage.DragDropType.DragSource;
                    var hiFoundReceiver = GetHitInfoByLevel(hitInfo.RC_MouseDown_Level);
                    if (hiFoundReceiver.img_MouseDown.WhenMouseDrag_IgnoreOtherImages) {
                        procMouse_img_PrevHit = isMouseDownDragSource;
                    }
                }
                if (procMouse_img_PrevHit) {
                    if (isFocusEnabled) {
                        bool isFocused = DoesImageHaveFocusInGroup(hi.img_PrevHit);
                        if (isImgInDifferentFocusGroup == false || isFocused == false) {
                            kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
                        } else {
                            kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Focused);
                        }
                    } else {
                        kissUtility.CurrentState_SetTo(hi.img_PrevHit, kissState.Normal);
                    }
                }
            }
            
            if (procMouse_img_PrevHit) {
                hi.img_PrevHit.hasAtlasChanged = true;
                kissImage.Update_ShaderFX(hi.img_PrevHit);
                Process_EventHandlers(hi, hi.img_PrevHit, InputHandlerType.MouseLeave);
            }
        }
    }
    /// <summary>
    /// True only when the image's group points its FocusedIndex at this image's entry. Entries with
    /// no Self are skipped, and an image without a group is never focused in one.
    /// </summary>
    bool DoesImageHaveFocusInGroup(kissImage img) {
        bool isFocusedInGroup = false;
        if (img == null || img.FocusGroup == null) return isFocusedInGroup;
        kissFocusInfo fi = null;
        for (int i = 0; i < img.FocusGroup.FocusList.Count; i++) {
            fi = img.FocusGroup.FocusList[i];
            if (fi.Self == null) continue;
            if (img.FocusGroup.FocusedIndex == i) {
                if (fi.Self.Tran == img.Tran) {
                    isFocusedInGroup = true;
                    break;
                }
            }
        }
        return isFocusedInGroup;
    }
    /// <summary>
    /// Cursor for an image being left; its three branches apply the same order. First comes the
    /// pressed cursor on a MouseDown of a pressable image that shows it while dragging. Next is the
    /// left image's cursor for its current state, and last the default cursor.
    /// </summary>
    void PrevHit_Check_MouseLeave_Cursor_MergeLaterMaybe(HitInfo hi, bool isHitPassThrough) {
        if (hi.tran_PrevHit != null) {
            if (hi.img_PrevHit == null || hi.tran_PrevHit != hi.img_PrevHit.Tran) {
                hi.img_PrevHit = hi.tran_PrevHit.GetComponent<kissImage>();
            }
            if (hi.tran_Focused == hi.tran_PrevHit) {
                if (hi.img_PrevHit.StateData[(int)kissState.Focused].isStateEnabled) {
                    if (hi.EventType == EventType.MouseDown) {
                        //  contented? No change.
                        if (hi.img_MouseDown != null) {
                            if (hi.img_MouseDown.WhenMouseDrag_ShowPressedCursor) {
                                if (hi.MouseDown_IsPressable) {
                                    Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                                    return;
                                }
                            }
                        }
                    }
                    if (hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] != null) {
                        Cursor.SetCursor(hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] as Texture2D, hi.img_PrevHit.stateCursorHotspots[(int)hi.img_PrevHit.CurrentState], cursorMode);
                        return;
                    } else {
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                        return;
                    }
                } else {
                    if (hi.EventType == EventType.MouseDown) {
                        //  contented? No change.
                        if (hi.img_MouseDown != null) {
                            if (hi.img_MouseDown.WhenMouseDrag_ShowPressedCursor) {
                                if (hi.MouseDown_IsPressable) {
                                    Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                                    return;
                                }
                            }
                        }
                    }
                    if (hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] != null) {
                        Cursor.SetCursor(hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] as Texture2D, hi.img_PrevHit.stateCursorHotspots[(int)hi.img_PrevHit.CurrentState], cursorMode);
                        return;
                    } else {
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                        return;
                    }
                }
            } else {
                if (hi.EventType == EventType.MouseDown) {
                    //  contented? No change.
                    if (hi.img_MouseDown != null) {
                        if (hi.img_MouseDown.WhenMouseDrag_ShowPressedCursor) {
                            if (hi.MouseDown_IsPressable) {
                                Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                                return;
                            }
                        }
                    }
                }
                if (hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] != null) {
                    Cursor.SetCursor(hi.img_PrevHit.stateCursors[(int)hi.img_PrevHit.CurrentState] as Texture2D, hi.img_PrevHit.stateCursorHotspots[(int)hi.img_PrevHit.CurrentState], cursorMode);
                    return;
                } else {
                    if (cursorTexture == null) {
                        Cursor.SetCursor(null, Vector2.zero, cursorMode);
                    } else {
                        Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Sets the visual state of the image the mouse entered, then raises MouseEnter. Re-entering
    /// the pressed image shows Pressed when that state is enabled and the press is pressable,
    /// otherwise Hover. Other images with Hover enabled get it only when there is no drag and no
    /// MouseDown event, or when a DropTarget is entered while the top-level pressed image is a
    /// DragSource.
    /// </summary>
    void HitChanged_Check_MouseEnter(HitInfo hi, bool isHitPassThrough) {
        if (hi.tran_Hit != null) {
            bool isImgDirty = false;
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }

            if (hi.tran_MouseDown == hi.tran_Hit) {
                if (hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled && hi.MouseDown_IsPressable) {
                    kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Pressed);
                    isImgDirty = true;
                } else if (hi.img_Hit.StateData[(int)kissState.Hover].isStateEnabled) {
                    kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Hover);
                    isImgDirty = true;
                }
            } else {
                //  Allow "DragTarget" and "DragSource" to glow
                bool isHover_State_Active = hi.img_Hit.StateData[(int)kissState.Hover].isStateEnabled;
                bool isNoDrags = hi.tran_MouseDrag == null && hi.EventType != EventType.MouseDown;
                bool isCurrImgTarget = hi.img_Hit.DragDropKind == kissImage.DragDropType.DropTarget;
                bool isLastImgSource = hitInfo.img_MouseDown != null && hitInfo.img_MouseDown.DragDropKind == kissImage.DragDropType.DragSource;
                if (isHover_State_Active) {
                    if (isNoDrags || (isCurrImgTarget && isLastImgSource)) {
                        kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Hover);
                        isImgDirty = true;
                    }
                }
            }


            if (isImgDirty) {
                hi.img_Hit.hasAtlasChanged = true;
                kissImage.Update_ShaderFX(hi.img_Hit);
            }
            // MouseEnter is raised even when no state changed.
            Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseEnter);
        }
    }
    /// <summary>
    /// Cursor for the entered image. It is left unchanged in three cases: the image at the press
    /// level ignores others; that pressed image is this same image seen from another level; or,
    /// above level 0, a custom cursor is already in use.
    /// </summary>
    void HitChanged_Check_MouseEnter_Cursor(HitInfo hi, bool isHitPassThrough) {
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            HitInfo hiFoundReceiver = null;
            bool isProc_img_Hit = true;
            //  Possibly last img is receiving MouseDrag, check if current is last:
            if (hitInfo.RC_MouseDown_Level >= 0) {
                hiFoundReceiver = GetHitInfoByLevel(hitInfo.RC_MouseDown_Level);
                if (hiFoundReceiver != null) {
                    if (hiFoundReceiver.img_MouseDown.WhenMouseDrag_IgnoreOtherImages) {
                        isProc_img_Hit = false;
                    } else {
                        
                        if(hiFoundReceiver.level != hi.level) {
                            if (hiFoundReceiver.img_MouseDown == hi.img_Hit) {
                                isProc_img_Hit = false;
                            }
                        }
                        
                    }
                }
            }
            //  UPDATE: Found a rim case to force not using custom cursor for imagezones:
            if (hi.level > 0) {
                if (isCustomMouseCursorInUse == true) {
                    isProc_img_Hit = false;
                }
            }
            if (isProc_img_Hit) {
                // Back over the pressed image: the pressed cursor on a pressable MouseDown, else
                // the image's hover cursor, else the default.
                if (hi.tran_MouseDown == hi.tran_Hit) {
                    if (hi.EventType == EventType.MouseDown) {
                        if (hi.img_MouseDown != null && hi.MouseDown_IsPressable) {
                            //  contented? No change.
                            Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                            return;
                        }
                    }
                    //  Otherwise use the HitImage's Hover Cursor, if it has one
                    if (hi.img_Hit.stateCursors[(int)kissState.Hover] != null) {
                        Cursor.SetCursor(hi.img_Hit.stateCursors[(int)kissState.Hover] as Texture2D, hi.img_Hit.stateCursorHotspots[(int)kissState.Hover], cursorMode);
                        return;
                    }
                    
                    if (cursorTexture == null) {
                        Cursor.SetCursor(null, Vector2.zero, cursorMode);
                    } else {
                        Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                    }
                    return;
                    
                } else {
                    if (hi.tran_Hit != null) {
                        if(hi.tran_Hit == hi.tran_MouseDown) {
                            //  Expand Cursors
                            if (hi.img_MouseDown.stateCursors[(int)kissState.Pressed] != null) {
                                Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                            } else {
                                if (cursorTexture == null) {
                                    Cursor.SetCursor(null, Vector2.zero, cursorMode);
                                } else {
                                    Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                                }
                            }
                            return;
                        }
                    }
                    
                    //  Expand Cursors
                    if (hi.tran_MouseDown != null) {
                        // A press held elsewhere: the pressed cursor only on a MouseDown whose
                        // image shows it while dragging, otherwise the default.
                        if (hi.EventType == EventType.MouseDown) {
                            //  contented? No change.
                            if (hi.img_MouseDown != null) {
                                if (hi.img_MouseDown.WhenMouseDrag_ShowPressedCursor) {
                                    if (hi.MouseDown_IsPressable) {
                                        Cursor.SetCursor(hi.img_MouseDown.stateCursors[(int)kissState.Pressed] as Texture2D, hi.img_MouseDown.stateCursorHotspots[(int)kissState.Pressed], cursorMode);
                                        return;
                                    }
                                }
                            }
                        }
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                        return;
                    }
                    
                    //  Is Only Moved_Img
                    if (hi.img_Hit.stateCursors[(int)kissState.Hover] != null && hitInfo.EventType != EventType.MouseDown) {
                        // Plain hover: the image's hover cursor unless the top-level event is a
                        // MouseDown, which also marks a custom cursor as in use.
                        Cursor.SetCursor(hi.img_Hit.stateCursors[(int)kissState.Hover] as Texture2D, hi.img_Hit.stateCursorHotspots[(int)kissState.Hover], cursorMode);
                        isCustomMouseCursorInUse = true;
                        return;
                    } else {
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                        return;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Raises key events on the focused image, using the counters from OnGUI_HandleEvents to tell a
    /// new KeyDown from a repeat. Count 0 raises KeyDown or CharDown and starts the hold timer.
    /// Higher counts raise KeyHeld or CharHeld once the timer passes KeyDown_HeldAmount. Example
    /// with 0.6: a repeat at 0.3 s raises nothing, one at 0.7 s raises KeyHeld. KeyUp raises KeyUp
    /// and CharUp for whichever counters ran, runs Tab handling and resets all key state.
    /// </summary>
    void InputChanged_Check_KeyboardEvents(HitInfo hi, bool isHitPassThrough) {

        if (hi.EventType_Keys == EventType.KeyDown) {
            if (RC_KeyCode_Count != RC_KeyCode_Count_Last) {
                //  NEW key input
                if (RC_KeyCode_Count == 0) {
                    //  Start timer
                    if (hi.tran_Focused != null) {
                        Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.KeyDown);
                    }
                    RC_KeyCode_HeldTime = Time.realtimeSinceStartup;
                } else {
                    //  KEYUP detection
                    float heldTime = Time.realtimeSinceStartup - RC_KeyCode_HeldTime;
                    bool isHeldLongEnough = heldTime > KeyDown_HeldAmount;
                    if (isHeldLongEnough) {
                        if (hi.tran_Focused != null) {
                            Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.KeyHeld);
                        }
                    }
                }
                RC_KeyCode_Count_Last = RC_KeyCode_Count;
            }
            if (RC_KeyChar_Count != RC_KeyChar_Count_Last) {
                //  NEW key input
                if (RC_KeyChar_Count == 0) {
                    //  Start timer
                    if (hi.tran_Focused != null) {
                        Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.CharDown);
                    }
                    RC_KeyChar_HeldTime = Time.realtimeSinceStartup;
                } else {
                    //  KEYUP detection
                    float heldTime = Time.realtimeSinceStartup - RC_KeyChar_HeldTime;
                    bool isHeldLongEnough = heldTime > KeyDown_HeldAmount;
                    if (isHeldLongEnough) {
                        if (hi.tran_Focused != null) {
                            Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.CharHeld);
                        }
                    }
                }
                RC_KeyChar_Count_Last = RC_KeyChar_Count;
            } else {
                // A KeyDown pass that brings no new character, once the character counter is above
                // 0, is switched to KeyUp so the next handling releases the key.
                if (RC_KeyChar_Count > 0) {
                    //  SWITCH to KeyUp, since active key holding can't remain:
                    hi.EventType_Keys = EventType.KeyUp;
                }
            }
        } else if (hi.EventType_Keys == EventType.KeyUp) {
            if (RC_KeyCode_Count >= 0) {
                if (hi.tran_Focused != null) {
                    Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.KeyUp);
                }
            }
            if (RC_KeyChar_Count >= 0) {
                if (hi.tran_Focused != null) {
                    Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.CharUp);
                }
            }

            HandleGeneral_KeyboardEvents(hi, false);

            //  Reset Vars:
            hi.EventType_Keys = EventType.Ignore;
            RC_KeyCode_Count = -1;
            RC_KeyCode_Count_Last = -1;
            RC_KeyChar_Count = -1;
            RC_KeyChar_Count_Last = -1;
            RC_KeyChar = (char)0;
            inputs.current.KeyboardType = EventType.Ignore;
        }
    }
    /// <summary>
    /// Mouse handling for an image under the mouse. A fresh press updates focus, sets Pressed,
    /// starts the hold and double-click timers and raises MouseDown; later passes of the same press
    /// raise MouseHeld. MouseUp restores the pressed image, flips toggles and may raise MouseDrop,
    /// MouseUp and MouseDoubleClick. ScrollWheel raises MouseWheel once per level.
    /// </summary>
    void InputChanged_Check_MouseEvents(HitInfo hi, bool isHitPassThrough) {

        if (hi.EventType == EventType.MouseDown) {
            // MouseDown_Count is 0 only on the first pass of a press; UpdateVars raises it
            // afterwards. Pressable means the button and held modifiers match the image's
            // Pressed-state masks, and most steps below require it.
            if (hi.MouseDown_Count == 0) {
                //  NEW mouse input
                hi.MouseDown_IsPressable = IsMouseButtonForPressExecutable(hi, hi.img_Hit);
                //  UPDATE Unfocus Logic
                if (hi.tran_Focused != null && hi.tran_Focused != hi.tran_Hit && hi.img_Hit.StateData[(int)kissState.Focused].isStateEnabled && hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled
                && hi.MouseDown_IsPressable) {
                    // Clicking another focusable, pressable image takes focus from the current
                    // one. If both images share a group, or the focused image has none, the
                    // focused image loses focus. If they are in different groups, only the clicked
                    // group's own focused entry loses focus, so the other group keeps its
                    // highlight.
                    if (hi.img_Focused == null || hi.tran_Focused != hi.img_Focused.Tran) {
                        hi.img_Focused = hi.tran_Focused.GetComponent<kissImage>();
                    }
                    //  Is image over new tran a part of a FocusGroup that differs from last focused img?
                    bool isImgInDifferentFocusGroup = false;
                    if (hi.img_Focused != null) {
                        if (hi.img_Focused.FocusGroup != null) {
                            if (hi.img_Focused.FocusGroup != hi.img_Hit.FocusGroup) {
                                //  Images are in different FocusGroups
                                isImgInDifferentFocusGroup = true;
                            }
                        }
                    }
                    if (!isImgInDifferentFocusGroup) {
                        kissUtility.CurrentState_SetTo(hi.img_Focused, kissState.Normal);
                        if (hi.img_Focused.StateData[(int)kissState.Focused].isStateEnabled) {
                            Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.FocusLost);
                        }
                        hi.img_Focused.hasAtlasChanged = true;
                        kissImage.Update_ShaderFX(hi.img_Focused);
                    } else {
                        kissImage img_last = null;
                        if (hi.img_Hit.FocusGroup != null && hi.img_Hit.FocusGroup.FocusedIndex != -1) {
                            img_last = hi.img_Hit.FocusGroup.FocusList[hi.img_Hit.FocusGroup.FocusedIndex].Self as kissImage;
                        }
                        if (img_last != null) {
                            if (img_last.Tran != hi.img_Hit.Tran) {
                                kissUtility.CurrentState_SetTo(img_last, kissState.Normal);
                                if (img_last.StateData[(int)kissState.Focused].isStateEnabled) {
                                    Process_EventHandlers(hi, img_last, InputHandlerType.FocusLost);
                                }
                                img_last.hasAtlasChanged = true;
                                kissImage.Update_ShaderFX(img_last);
                            }
                        }
                    }
                }
                //  Refresh Stored Image:
                if(hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                    hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                }
                // FocusReceived is raised at press time only for an image that is not already
                // focused and has Focused enabled. UpdateVars sets the focus fields afterwards.
                if (hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled && hi.MouseDown_IsPressable) {
                    kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Pressed);
                    if (hi.tran_Focused != hi.tran_Hit) {
                        if (hi.img_Hit.StateData[(int)kissState.Focused].isStateEnabled) {
                            Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.FocusReceived);
                        }
                    }
                }
                if (hi.MouseDown_IsPressable) {
                    hi.MouseDown_HeldTime = Time.realtimeSinceStartup;
                }

                // Double-click timing. The first press stores its time and a second press stores
                // its own; a gap over MouseDown_HeldAmount restarts the sequence from the newer
                // press.
                if (hi.MouseDown_IsPressable) {
                    if (hi.RC_MouseDown_DblClick_Count == 0) {
                        hi.RC_MouseDown_DblClick1_Time = Time.realtimeSinceStartup;
                    } else if (hi.RC_MouseDown_DblClick_Count == 1) {
                        hi.RC_MouseDown_DblClick2_Time = Time.realtimeSinceStartup;
                        //  Are mouse downs close enough?
                        float heldTime = hi.RC_MouseDown_DblClick2_Time - hi.RC_MouseDown_DblClick1_Time;
                        bool isHeldLongEnough = heldTime > MouseDown_HeldAmount;// UPDATE: using regular held amount
                        if (isHeldLongEnough) {
                            //  Reset
                            hi.RC_MouseDown_DblClick_Count = 0;
                            hi.RC_MouseDown_DblClick1_Time = Time.realtimeSinceStartup;
                        }
                    }
                }

                if (hi.MouseDown_IsPressable) {
                    hi.img_Hit.hasAtlasChanged = true;
                    kissImage.Update_ShaderFX(hi.img_Hit);
                    Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseDown);
                }
            } else {

                //  EXISTING mouse input
                if (hi.tran_MouseDown == hi.tran_Hit) {
                    // Later passes of a held press raise MouseHeld on every pass once the press is
                    // older than MouseDown_HeldAmount, but only while the mouse is over the
                    // pressed image.
                    float heldTime = Time.realtimeSinceStartup - hi.MouseDown_HeldTime;
                    bool isHeldLongEnough = heldTime > MouseDown_HeldAmount;
                    if (isHeldLongEnough) {
                        Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseHeld);
                    }
                }
            }
        } else if (hi.EventType == EventType.MouseUp) {

            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            HitInfo hiFoundReceiver = null;
            bool isProc_img_Hit;

            // Released over a different image than the one pressed: the pressed image at the
            // recorded level returns to Focused if that state is enabled, otherwise Normal. True
            // is passed as the third argument to CurrentState_SetTo.
            if (hitInfo.RC_MouseDown_Level >= 0) {
                hiFoundReceiver = GetHitInfoByLevel(hitInfo.RC_MouseDown_Level);
                isProc_img_Hit = hiFoundReceiver.img_MouseDown != hi.img_Hit;
                if (hiFoundReceiver.MouseDown_IsPressable) {
                    if (isProc_img_Hit) {
                        if (hiFoundReceiver.img_MouseDown.StateData[(int)kissState.Focused].isStateEnabled) {
                            kissUtility.CurrentState_SetTo(hiFoundReceiver.img_MouseDown, kissState.Focused, true);
                        } else {
                            kissUtility.CurrentState_SetTo(hiFoundReceiver.img_MouseDown, kissState.Normal, true);
                        }
                        hiFoundReceiver.img_MouseDown.hasAtlasChanged = true;
                        kissImage.Update_ShaderFX(hiFoundReceiver.img_MouseDown);
                    }
                }
            }
            // Pressability is recomputed for the released image. Only a pressable release flips
            // isToggledOn on toggle images and moves the image to Hover, or to Normal when Hover
            // is disabled.
            hi.MouseDown_IsPressable = IsMouseButtonForPressExecutable(hi, hi.img_Hit);
            if (hi.img_Hit.StateData[(int)kissState.Hover].isStateEnabled) {
                if (hi.MouseDown_IsPressable) {
                    if (hi.img_Hit.HasToggleOnStates && hi.MouseDown_IsPressable) {
                        hi.img_Hit.isToggledOn = !hi.img_Hit.isToggledOn;
                    }
                    kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Hover, true);
                    //  Hover State Here
                }
            } else if (hi.MouseDown_IsPressable) {
                if (hi.img_Hit.HasToggleOnStates) {
                    hi.img_Hit.isToggledOn = !hi.img_Hit.isToggledOn;
                }
                kissUtility.CurrentState_SetTo(hi.img_Hit, kissState.Normal, true);
                //  Normal State Here
            }
            hi.img_Hit.hasAtlasChanged = true;
            kissImage.Update_ShaderFX(hi.img_Hit);

            //	OnMouseDrop
            bool isEventMouseUp = hi.ignoreMouseButtons == true && hi.EventType == EventType.MouseUp;
            // Drops happen only on nodes that ignore buttons, that is below a DragSource. The top
            // node must hold a press, and the image under the mouse must be a DropTarget other
            // than the pressed one.
            bool isHitDropTarget;
            if (isEventMouseUp && hitInfo.tran_MouseDown != null) {
                if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                    hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                }
                if (hitInfo.img_MouseDown == null || hitInfo.tran_MouseDown != hitInfo.img_MouseDown.Tran) {
                    hitInfo.img_MouseDown = hitInfo.tran_MouseDown.GetComponent<kissImage>();
                }
                isHitDropTarget = hi.img_Hit.DragDropKind == kissImage.DragDropType.DropTarget;
                if (isHitDropTarget && hi.tran_Hit != hitInfo.tran_MouseDown) {
                    Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseDrop);
                }
            }

            // MouseUp goes to the pressed image, not the one under the mouse, and only when the
            // release matches its press masks.
            bool isValidMouse = IsMouseButtonForPressExecutable(hi, hi.img_MouseDown);
            if (isValidMouse) {
                if (hi.img_MouseDown == null || hi.tran_MouseDown != hi.img_MouseDown.Tran) {
                    hi.img_MouseDown = hi.tran_MouseDown.GetComponent<kissImage>();
                }
                Process_EventHandlers(hi, hi.img_MouseDown, InputHandlerType.MouseUp);
            }

            // Example with MouseDown_HeldAmount 0.6: a press at 0.0 and a release at 0.1 raise the
            // click count to 1. A second press at 0.3 and release at 0.4, 0.1 s after that press,
            // raise MouseDoubleClick and reset the count. A first release more than 0.6 s after
            // its press leaves the count at 0.
            if (hi.RC_MouseDown_DblClick_Count == 0) {
                float held = Time.realtimeSinceStartup - hi.RC_MouseDown_DblClick1_Time;
                bool isWithinClickThreshold = held < MouseDown_HeldAmount;
                if (isWithinClickThreshold) {
                    hi.RC_MouseDown_DblClick_Count++;
                    return;
                }
            } else {
                float held = Time.realtimeSinceStartup - hi.RC_MouseDown_DblClick2_Time;
                bool isWithinClickThreshold = held < MouseDown_HeldAmount;
                if (isWithinClickThreshold) {
                    Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseDoubleClick);
                    
                }
                hi.RC_MouseDown_DblClick_Count = 0;
                return;
            }
        } else if (hi.EventType == EventType.ScrollWheel) {
            // ScrollWheel_DeltaY_Used stays 0 until UpdateVars marks this wheel event as used.
            bool isValidWheel = hi.ScrollWheel_DeltaY_Used == 0;
            if (isValidWheel) {
                if (hi.tran_Hit != null) {
                    if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                        hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                    }
                    Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseWheel);
                }
            }
        }
    }
    /// <summary>
    /// Cursor after an input event. On a fresh, pressable press with Pressed enabled, the image's
    /// current-state cursor is shown; on release, the released image's current-state cursor.
    /// Otherwise the default cursor is used, depending on isCustomMouseCursorInUse.
    /// </summary>
    void InputChanged_Check_MouseEvents_Cursor(HitInfo hi, bool isHitPassThrough) {
        if (hi.EventType == EventType.MouseDown) {
            if (hi.MouseDown_Count == 0) {
                //  NEW mouse input
                if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                    hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                }
                if (hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled && hi.MouseDown_IsPressable) {
                    if (hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] != null && hi.MouseDown_IsPressable) {
                        Cursor.SetCursor(hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] as Texture2D, hi.img_Hit.stateCursorHotspots[(int)hi.img_Hit.CurrentState], cursorMode);
                        isCustomMouseCursorInUse = true;
                        return;
                    } else {
                        if (isCustomMouseCursorInUse == false) {
                            if (cursorTexture == null) {
                                Cursor.SetCursor(null, Vector2.zero, cursorMode);
                            } else {
                                Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                            }
                        }
                    }
                } else {
                    if (isCustomMouseCursorInUse == true) {
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                    }
                }
            }
        } else if (hi.EventType == EventType.MouseUp) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            if (hi.img_Hit.StateData[(int)kissState.Hover].isStateEnabled) {
                if (hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] != null) {
                    Cursor.SetCursor(hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] as Texture2D, hi.img_Hit.stateCursorHotspots[(int)hi.img_Hit.CurrentState], cursorMode);
                    isCustomMouseCursorInUse = true;
                } else {
                    if (isCustomMouseCursorInUse == false) {
                        if (cursorTexture == null) {
                            Cursor.SetCursor(null, Vector2.zero, cursorMode);
                        } else {
                            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                        }
                    }
                }
            } else {
                //  Update Cursor
                if (hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] != null) {
                    Cursor.SetCursor(hi.img_Hit.stateCursors[(int)hi.img_Hit.CurrentState] as Texture2D, hi.img_Hit.stateCursorHotspots[(int)hi.img_Hit.CurrentState], cursorMode);
                    isCustomMouseCursorInUse = true;
                } else {
                    if (cursorTexture == null) {
                        Cursor.SetCursor(null, Vector2.zero, cursorMode);
                    } else {
                        Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
                    }
                }
            }
        } else if (hi.EventType == EventType.ScrollWheel) {
            bool isValidWheel = hi.ScrollWheel_DeltaY_Used == 0;
        }
    }
    /// <summary>
    /// Bookkeeping after the input checks. A fresh press records focus, when the image has Pressed
    /// and Focused enabled, and stores the pressed and dragged transforms. Every press pass raises
    /// MouseDrag on movement and counts passes. MouseUp and wheel events clear their event so they
    /// are not handled twice.
    /// </summary>
    void InputChanged_Check_MouseEvents_UpdateVars(HitInfo hi, bool isHitPassThrough) {
        if (hi.EventType == EventType.MouseDown) {
            if (hi.MouseDown_Count == 0) {
                //  NEW mouse input
                if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                    hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                }
                if (hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled && hi.MouseDown_IsPressable
                && hi.img_Hit.StateData[(int)kissState.Focused].isStateEnabled && hi.img_Hit.StateData[(int)kissState.Pressed].isStateEnabled) {
                    hi.tran_Focused = hi.tran_Hit;
                    if (hi.img_Focused == null || hi.tran_Focused != hi.img_Focused.Tran) {
                        hi.img_Focused = hi.tran_Focused.GetComponent<kissImage>();
                        //  Sync the FocusGroup's FocusedIndex with the focused image
                        if (hi.img_Focused != null && hi.img_Focused.FocusGroup != null) {
                            // Keeps the group's FocusedIndex on the clicked image, which
                            // DoesImageHaveFocusInGroup and group switching read.
                            for (int i = 0; i < hi.img_Focused.FocusGroup.FocusList.Count; i++) {
                                kissFocusInfo fi = hi.img_Focused.FocusGroup.FocusList[i];
                                if (fi != null) {
                                    kissImage imgFI = fi.Self as kissImage;
                                    if (imgFI != null) {
                                        if (imgFI.Tran == hi.img_Focused.Tran) {
                                            hi.img_Focused.FocusGroup.FocusedIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (hi.MouseDown_IsPressable) {
                    hi.tran_MouseDown = hi.tran_Hit; //  RC_MouseDown_Tran
                    hi.img_MouseDown = hi.img_Hit;
                    hi.tran_MouseDrag = hi.tran_MouseDown; //  RC_MouseDrag_Tran
                    // The top node records the deepest level that holds a press. Example: a press
                    // at level 1 with -1 recorded gives 1, and a later record from level 0 keeps
                    // 1.
                    hitInfo.RC_MouseDown_Level = System.Math.Max(hi.level, hitInfo.RC_MouseDown_Level);
                    // Press position and last position start equal, so no drag is seen until the
                    // mouse moves.
                    hi.MouseDown_Pos.x = hi.MousePos.x;
                    hi.MouseDown_Pos.y = hi.MousePos.y;
                    hi.MousePosLast.x = hi.MousePos.x;
                    hi.MousePosLast.y = hi.MousePos.y;
                } else {
                    // A non-pressable press records nothing and clears the press level for the
                    // whole chain.
                    hi.tran_MouseDown = null;
                    hi.img_MouseDown = null;
                    hi.tran_MouseDrag = null;
                    hitInfo.RC_MouseDown_Level = -1;
                }
            }

            bool isMouseMoved = hi.MousePos.x != hi.MousePosLast.x || hi.MousePos.y != hi.MousePosLast.y;
            if (isMouseMoved) {
                Process_MouseDrag(hi);
            }

            // Wraps from 1001 to 1, never to 0, since 0 means a fresh press.
            hi.MouseDown_Count++;
            if (hi.MouseDown_Count > 1000) {
                hi.MouseDown_Count = 1;
            }
        } else {
            if (hi.EventType == EventType.MouseUp) {
                if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                    hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
                }

                // A release clears the whole press, including the chain's press level. It sets the
                // event to Ignore in both the node and inputs.current, which the end of Update(hi)
                // copies to the cache.
                if (hi != null) {
                    hi.tran_MouseDown = null;
                    hi.img_MouseDown = null;
                    hi.tran_MouseDrag = null;
                    hi.MouseDown_Count = 0;
                    hi.MouseDown_wasOverNothing = false;
                    hitInfo.RC_MouseDown_Level = -1;
                    hi.EventType = EventType.Ignore;
                    inputs.current.MouseType = EventType.Ignore;
                }
                
            } else if (hi.EventType == EventType.ScrollWheel) {
                // The wheel delta is kept, marked used so this level raises MouseWheel only once,
                // and the event is cleared.
                bool isValidWheel = hi.ScrollWheel_DeltaY_Used == 0;
                if (isValidWheel) {
                    hi.lastScrollWheel_Delta = hi.ScrollWheel_Delta;
                    hi.ScrollWheel_DeltaY_Used = 1;
                    hi.EventType = EventType.Ignore;
                    inputs.current.MouseType = EventType.Ignore;
                }
            }
        }
    }

    /// <summary>
    /// Raises MouseMoved on the image under the mouse, if any, and stores the position for the next
    /// comparison.
    /// </summary>
    void MouseChanged_Check_MouseMoved(HitInfo hi, bool isHitPassThrough) {
        //  MouseMove for Non-Pressed Processing
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            Process_EventHandlers(hi, hi.img_Hit, InputHandlerType.MouseMoved);
        }
        hi.MousePosLast.x = hi.MousePos.x;
        hi.MousePosLast.y = hi.MousePos.y;
    }
    /// <summary>
    /// Press over empty space. The first pass may take focus away, clears any press and records the
    /// time. Later passes raise OverNothing_OnMouseHeld on every pass once MouseDown_HeldAmount has
    /// passed. The counter wraps like the image press counter.
    /// </summary>
    void MouseOverNothing_doMouseDown(HitInfo hi) {
        if (hi.MouseDown_Count == 0) {

            if (stealFocusIfNothingClicked) {
                if (hi.tran_Focused != null) {
                    if (hi.img_Focused == null || hi.tran_Focused != hi.img_Focused.Tran) {
                        hi.img_Focused = hi.tran_Focused.GetComponent<kissImage>();
                    }
                    kissUtility.CurrentState_SetTo(hi.img_Focused, kissState.Normal);
                    if (hi.img_Focused.StateData[(int)kissState.Focused].isStateEnabled) {
                        Process_EventHandlers(hi, hi.img_Focused, InputHandlerType.FocusLost);
                    }
                    hi.img_Focused.hasAtlasChanged = true;
                    kissImage.Update_ShaderFX(hi.img_Focused);
                    hi.tran_Focused = null;
                }
            }

            hi.tran_MouseDown = null;
            hi.img_MouseDown = null;
            hi.tran_MouseDrag = null;
            hi.MouseDown_wasOverNothing = true;
            hi.MouseDown_HeldTime = Time.realtimeSinceStartup;
            if (OverNothing_OnMouseDown != null) {
                // Modifier bits are combined with OR. Example: Alt and Ctrl held give Alt |
                // Control.
                kissModifier kmod = (kissModifier)((RC_KeyAlt ? (int)kissModifier.Alt : 0) | (RC_KeyShift ? (int)kissModifier.Shift : 0) | (RC_KeyCtrl ? (int)kissModifier.Control : 0));
                OverNothing_OnMouseDown((kissMouseButton)hi.MouseButton, kmod, hi.MousePos);
            }
        } else {
            float heldTime = Time.realtimeSinceStartup - hi.MouseDown_HeldTime;
            bool isHeldLongEnough = heldTime > MouseDown_HeldAmount;
            if (isHeldLongEnough && OverNothing_OnMouseHeld != null) {
                kissModifier kmod = (kissModifier)((RC_KeyAlt ? (int)kissModifier.Alt : 0) | (RC_KeyShift ? (int)kissModifier.Shift : 0) | (RC_KeyCtrl ? (int)kissModifier.Control : 0));
                OverNothing_OnMouseHeld((kissMouseButton)hi.MouseButton, kmod, hi.MousePos);
            }
        }
        hi.MouseDown_Count++;
        if (hi.MouseDown_Count > 1000) {
            hi.MouseDown_Count = 1;
        }
    }
    /// <summary>
    /// Release over empty space. A pressed image still gets MouseUp although the release is not
    /// over it. The cursor returns to the default, all press state is cleared, and
    /// OverNothing_OnMouseUp runs last.
    /// </summary>
    void MouseOverNothing_doMouseUp(HitInfo hi) {

        if (hi.tran_MouseDown != null) {
            if (hi.img_MouseDown == null || hi.tran_MouseDown != hi.img_MouseDown.Tran) {
                hi.img_MouseDown = hi.tran_MouseDown.GetComponent<kissImage>();
            }
            Process_EventHandlers(hi, hi.img_MouseDown, InputHandlerType.MouseUp);
        }

        if (cursorTexture == null) {
            Cursor.SetCursor(null, Vector2.zero, cursorMode);
        } else {
            Cursor.SetCursor(cursorTexture, cursorHotSpot, cursorMode);
        }

        hi.EventType = EventType.Ignore;
        inputs.current.MouseType = EventType.Ignore;
        hi.tran_MouseDown = null;
        hi.img_MouseDown = null;
        hi.tran_MouseDrag = null;
        hi.MouseDown_Count = 0;
        hi.MouseDown_wasOverNothing = false;
        hitInfo.RC_MouseDown_Level = -1;
        if (OverNothing_OnMouseUp != null) {
            kissModifier kmod = (kissModifier)((RC_KeyAlt ? (int)kissModifier.Alt : 0) | (RC_KeyShift ? (int)kissModifier.Shift : 0) | (RC_KeyCtrl ? (int)kissModifier.Control : 0));
            OverNothing_OnMouseUp((kissMouseButton)hi.MouseButton, kmod, hi.MousePos);
        }
    }
    /// <summary>
    /// Move over empty space: informs the callback, stores the position and consumes the event.
    /// </summary>
    void MouseOverNothing_doMouseMove(HitInfo hi) {
        //  MouseMove for Non-Pressed Processing
        if (OverNothing_OnMouseMoved != null) {
            OverNothing_OnMouseMoved(hi.MousePos);
        }
        hi.MousePosLast.x = hi.MousePos.x;
        hi.MousePosLast.y = hi.MousePos.y;
        hi.EventType = EventType.Ignore;
        inputs.current.MouseType = EventType.Ignore;
    }
    /// <summary>
    /// Wheel over empty space: the delta is truncated to ints for the callback, then the event is
    /// consumed.
    /// </summary>
    void MouseOverNothing_doScrollWheel(HitInfo hi) {
        if (OverNothing_OnMouseWheel != null) {
            kissModifier kmod = (kissModifier)((RC_KeyAlt ? (int)kissModifier.Alt : 0) | (RC_KeyShift ? (int)kissModifier.Shift : 0) | (RC_KeyCtrl ? (int)kissModifier.Control : 0));
            OverNothing_OnMouseWheel((int)hi.ScrollWheel_Delta.x,(int)hi.ScrollWheel_Delta.y, kmod);
        }
        hi.EventType = EventType.Ignore;
        inputs.current.MouseType = EventType.Ignore;
    }
    /// <summary>
    /// True when the pressed button is enabled in the image's Pressed-state button mask and the
    /// held modifiers match its modifier mask exactly. Each of Alt, Shift and Ctrl must be in the
    /// mask if and only if it is held. Example: a mask of Left with AndShift accepts Shift+left
    /// click, but not a plain left click or Ctrl+Shift+left click. A null image, or a button other
    /// than left, right or middle, gives false.
    /// </summary>
    public bool IsMouseButtonForPressExecutable(HitInfo hi, kissImage img) {
        bool isExecutable = false;
        if (img == null) return isExecutable;
        bool Left = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForPress, (int)kissMouseButton.Left);
        bool Right = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForPress, (int)kissMouseButton.Right);
        bool Middle = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForPress, (int)kissMouseButton.Middle);
        bool Alt = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForModifierKey, (int)InputOptionsForModifierKey.AndAlt);
        bool Shift = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForModifierKey, (int)InputOptionsForModifierKey.AndShift);
        bool Ctrl = kissUtility.MaskedOption_IsChecked((int)img.StateData[(int)kissState.Pressed].inputMaskForModifierKey, (int)InputOptionsForModifierKey.AndControl);
        bool isModded = false;
        bool isAlt = Alt == RC_KeyAlt;
        bool isShift = Shift == RC_KeyShift;
        bool isCtrl = Ctrl == RC_KeyCtrl;
        if (isAlt) {
            if (isShift) {
                if (isCtrl) {
                    isModded = true;
                }
            }
        }
        if ((hi.MouseButton == (int)kissMouseButton.Left && Left == true && isModded == true)
        || (hi.MouseButton == (int)kissMouseButton.Right && Right == true && isModded == true)
        || (hi.MouseButton == (int)kissMouseButton.Middle && Middle == true && isModded == true)) {
            isExecutable = true;
        }
        return isExecutable;
    }
    /// <summary>
    /// Raises MouseDrag on the pressed image and advances the last position, so each move is
    /// reported once.
    /// </summary>
    void Process_MouseDrag(HitInfo hi) {
        if (hi.tran_MouseDown != null) {
            if (hi.img_MouseDown == null || hi.tran_MouseDown != hi.img_MouseDown.Tran) {
                hi.img_MouseDown = hi.tran_MouseDown.GetComponent<kissImage>();
            }
            if (hi.img_MouseDown != null) {
                Process_EventHandlers(hi, hi.img_MouseDown, InputHandlerType.MouseDrag);
                hi.MousePosLast.x = hi.MousePos.x;
                hi.MousePosLast.y = hi.MousePos.y;
            }
        }
    }

    /// <summary>
    /// Tells whether the hit point lies in an image's clipped margin, and needs a kissImageZone on
    /// the collider. The ClipSide values are used negated, so negative values cut inward.
    /// </summary>
    bool IsHitPointBeingClipped(HitInfo hi) {
        bool isClipped = false;
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            kissImage img = hi.img_Hit;
            kissImageZone kiz = hi.tran_HitZone.GetComponent<kissImageZone>();
            Vector2 vPixelPos = new Vector2();
            if (kiz == null) return isClipped;
            // Unique and Shared meshes compare the mouse position, relative to the image's corner,
            // with the margins, and only when some ClippedBy entry is enabled. Example:
            // ClipSide.left -10 clips local x below 10, and ClipSide.top -10 on an image 100 tall
            // clips local y above 90.
            if (img.VertType == kissImage.MeshVertType.Unique || img.VertType == kissImage.MeshVertType.Shared) {
                if(img.ClippedBy.Count == 0) return isClipped;
                int clippedByEnabledCount = 0;
                //  Count enabled ClippedBy entries
                for (int i = 0; i < img.ClippedBy.Count; i++) {
                    if (img.ClippedBy[i].enabled == true) {
                        clippedByEnabledCount++;
                    }
                }
                if (clippedByEnabledCount == 0) return isClipped;

                bool left = false;
                bool bottom = false;
                bool right = false;
                bool top = false;

                // The image's corner is its position minus the pivot plus the pivot offset; the
                // mouse minus this gives the local position.
                float imgOffsetX = img.Tran.position.x - img.Pivot.x + img.PivotOffset.x;
                float imgOffsetY = img.Tran.position.y - img.Pivot.y + img.PivotOffset.y;
                if (hitInfo.MousePos.x - imgOffsetX < -img.ClipSide.left) {
                    //  Hit is to the left of the image
                    left = true;
                }
                if (hitInfo.MousePos.y - imgOffsetY < -img.ClipSide.bottom) {
                    //  Hit is to the bottom of the image
                    bottom = true;
                }
                if (hitInfo.MousePos.y - imgOffsetY > img.Height - -img.ClipSide.top) {
                    //  Hit is to the top of the image
                    top = true;
                }
                if (hitInfo.MousePos.x - imgOffsetX > img.Width - -img.ClipSide.right) {
                    //  Hit is to the right of the image
                    right = true;
                }

                isClipped = top || right || left || bottom;
            } else {
                
                //  Left Bottom Section
                if (kiz.sliceZone == kissImage.SliceZone.Right ||
                kiz.sliceZone == kissImage.SliceZone.TopRight ||
                kiz.sliceZone == kissImage.SliceZone.BottomRight) {

                    // Sliced meshes rebuild the hit's pixel position inside the whole image. x is
                    // the widths of the zones to the left plus the hit zone's width times
                    // textureCoord2.x, rounded up, and y comes likewise from the zones below.
                    // Example: Left 10 and Middle 80 wide, with a hit halfway across a Right zone
                    // 10 wide, give x = 10 + 80 + 5 = 95. This branch applies the margins without
                    // looking at ClippedBy.
                    vPixelPos.x += img.sliceZones[(int)kissImage.SliceZone.Left].Width;
                    vPixelPos.x += img.sliceZones[(int)kissImage.SliceZone.Middle].Width;
                    vPixelPos.x += Mathf.Ceil(hi.hit.textureCoord2.x * img.sliceZones[(int)kissImage.SliceZone.Right].Width);

                } else if (kiz.sliceZone == kissImage.SliceZone.Middle ||
                kiz.sliceZone == kissImage.SliceZone.Top ||
                kiz.sliceZone == kissImage.SliceZone.Bottom) {

                    vPixelPos.x += img.sliceZones[(int)kissImage.SliceZone.Left].Width;
                    vPixelPos.x += Mathf.Ceil(hi.hit.textureCoord2.x * img.sliceZones[(int)kissImage.SliceZone.Middle].Width);

                } else if (kiz.sliceZone == kissImage.SliceZone.Left ||
                kiz.sliceZone == kissImage.SliceZone.TopLeft ||
                kiz.sliceZone == kissImage.SliceZone.BottomLeft) {

                    vPixelPos.x += Mathf.Ceil(hi.hit.textureCoord2.x * img.sliceZones[(int)kissImage.SliceZone.Left].Width);

                }

                //  Left Top Section
                if (kiz.sliceZone == kissImage.SliceZone.TopLeft ||
                kiz.sliceZone == kissImage.SliceZone.Top ||
                kiz.sliceZone == kissImage.SliceZone.TopRight) {

                    vPixelPos.y += img.sliceZones[(int)kissImage.SliceZone.Bottom].Height;
                    vPixelPos.y += img.sliceZones[(int)kissImage.SliceZone.Middle].Height;
                    vPixelPos.y += Mathf.Ceil(hi.hit.textureCoord2.y * img.sliceZones[(int)kissImage.SliceZone.Top].Height);

                } else if (kiz.sliceZone == kissImage.SliceZone.Middle ||
                kiz.sliceZone == kissImage.SliceZone.Left ||
                kiz.sliceZone == kissImage.SliceZone.Right) {

                    vPixelPos.y += img.sliceZones[(int)kissImage.SliceZone.Bottom].Height;
                    vPixelPos.y += Mathf.Ceil(hi.hit.textureCoord2.y * img.sliceZones[(int)kissImage.SliceZone.Middle].Height);

                } else if (kiz.sliceZone == kissImage.SliceZone.Bottom ||
                kiz.sliceZone == kissImage.SliceZone.BottomLeft ||
                kiz.sliceZone == kissImage.SliceZone.BottomRight) {

                    vPixelPos.y += Mathf.Ceil(hi.hit.textureCoord2.y * img.sliceZones[(int)kissImage.SliceZone.Bottom].Height);

                }

                // The unclipped area as a rect. Example: width 100 with all ClipSide values at -5
                // gives x from 5 and width 101 - 5 - 5 = 91. Rect.Contains includes the minimum
                // and excludes the maximum, so x 95 is inside and x 96 is not.
                Rect r = new Rect(-img.ClipSide.left, -img.ClipSide.bottom, img.Width + 1 - -img.ClipSide.left - -img.ClipSide.right, img.Height + 1 - -img.ClipSide.bottom - -img.ClipSide.top);
                bool contains = r.Contains(vPixelPos);
                isClipped = !contains;
            }
        }
        return isClipped;
    }
    /// <summary>
    /// False when nothing was hit or the hit has no kissImage, which makes Update(hi) push past any
    /// such collider.
    /// </summary>
    bool IsHitImageInteractable(HitInfo hi) {
        bool isInteractable = false;
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            kissImage img = hi.img_Hit;
            if (img) {
                isInteractable = img.IsInteractable;
            }
        }
        return isInteractable;
    }
    /// <summary>
    /// Hidden when the image is not visible or any HiddenBy entry is enabled; a hit without a
    /// kissImage is not hidden.
    /// </summary>
    bool IsHitImageHidden(HitInfo hi) {
        bool isHidden = false;
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            kissImage img = hi.img_Hit;
            if (img) {
                int hiddenByEnabledCount = 0;
                for (int i = 0; i < img.HiddenBy.Count; i++) {
                    if (img.HiddenBy[i].enabled == true) {
                        hiddenByEnabledCount++;
                    }
                }

                if (!img.IsVisible || hiddenByEnabledCount > 0) {
                    isHidden = true;
                } else if (img.IsVisible) {
                    isHidden = false;
                }
            }
        }
        return isHidden;
    }
    /// <summary>
    /// Samples the image texture at the hit point and reports transparent when its alpha is below
    /// RaycastThroughTranspCutoff. Only images with RaycastThroughTranspAreas opt in. A missing
    /// material or texture, or a point outside the texture, gives false.
    /// </summary>
    bool IsHitPointTransparent(HitInfo hi) {
        bool isTransp = false;
        if (hi.tran_Hit != null) {
            if (hi.img_Hit == null || hi.tran_Hit != hi.img_Hit.Tran) {
                hi.img_Hit = hi.tran_Hit.GetComponent<kissImage>();
            }
            if (hi.img_Hit == null) return isTransp;
            if (hi.img_Hit.RaycastThroughTranspAreas == false) return isTransp;
            kissImage img = hi.img_Hit;

            if (img.VertType == kissImage.MeshVertType.Unique || img.VertType == kissImage.MeshVertType.Shared) {
                // Pixel position inside the image: the mouse position minus the image's
                // bottom-left edge, with that edge taken relative to the camera position.
                float left = hi.img_Hit.Tran.position.x - img.Pivot.x - img.PivotOffset.x - _cam.Tran.position.x;
                float bottom = hi.img_Hit.Tran.position.y - img.Pivot.y - img.PivotOffset.y - _cam.Tran.position.y;
                int PosX = (int)(hi.MousePos.x - left);
                int PosY = (int)(hi.MousePos.y - bottom);
                Color c = Color.white;
                bool foundTransp = false;

                // Atlas rects come from the image's active state data; the texture comes from the
                // first slice zone's shared material.
                kissImageData kid = kissUtility.GetActiveImageData(img);
                kissImageZone kiz = img.sliceZones[0];
                if (kiz.mesh_rend == null) {
                    kiz.mesh_rend = kiz.GetComponent<MeshRenderer>();
                }
                Material m = kiz.mesh_rend.sharedMaterial;
                if (m == null) return isTransp;
                Texture2D tex = m.mainTexture as Texture2D;
                if (tex == null) return isTransp;

                bool isInLeftArea = false;
                bool isInMiddleYArea = false;
                bool isInRightArea = false;
                // The column of the nine-slice layout comes from the corner widths. Example: width
                // 100 with both corners 10 wide puts x 5 in the left column, x 95 in the right and
                // x 50 in the middle. Rows follow the same rule using the corner heights.
                if (PosX >= 0 && PosX < kid.rc_BottomLeft.width) {
                    //  Hit is to the LEFT of the image
                    isInLeftArea = true;
                } else if (PosX >= img.Width - kid.rc_BottomRight.width && PosX < img.Width) {
                    //  Hit is to the RIGHT of the image
                    isInRightArea = true;
                } else {
                    //  Hit is to the Middle
                    isInMiddleYArea = true;
                }

                bool isInBottomArea = false;
                bool isInMiddleXArea = false;
                bool isInTopArea = false;
                if (PosY >= 0 && PosY < kid.rc_BottomLeft.height) {
                    //  Hit is to the BOTTOM of the image
                    isInBottomArea = true;
                } else if (PosY >= img.Height - kid.rc_BottomRight.height && PosY < img.Height) {
                    //  Hit is to the TOP of the image
                    isInTopArea = true;
                } else {
                    //  Hit is to the Middle
                    isInMiddleXArea = true;
                }

                int CalcX = 0;
                int CalcY = 0;
                // Each region maps to its rect in the atlas, with rows flipped: y = tex.height -
                // (rect.y - padTop + rect.height) + local y. Example: texture height 512 with rect
                // y 100, height 20 and padTop 40 gives 432 + local y.
                if (isInLeftArea && isInBottomArea) {
                    //  Bottom Left
                    float zoneX = PosX;
                    CalcX = (int)(kid.rc_BottomLeft.x - padLeft + zoneX);
                    CalcY = (int)(tex.height - (kid.rc_BottomLeft.y - padTop + kid.rc_BottomLeft.height) + PosY);
                } else if (isInMiddleYArea && isInBottomArea) {
                    //  Bottom Middle
                    float offsetX = PosX - kid.rc_BottomLeft.width;
                    float zoneX = 0f;
                    float fillWidth = img.Width - (kid.rc_BottomLeft.width + kid.rc_BottomRight.width);
                    if (kid.ts_Bottom == kissImageData.FillMethod.Tile) {
                        zoneX = Mathf.RoundToInt(fillWidth % kid.rc_Bottom.width);
                    } else {
                        // Stretched edges scale the offset into the source rect. Example: a source
                        // 20 wide over a fill 80 wide at offset 40 gives floor(40 × 0.25) = 10.
                        float ratio = kid.rc_Bottom.width / fillWidth;
                        zoneX = Mathf.Floor(offsetX * ratio);
                    }
                    CalcX = (int)(kid.rc_Bottom.x - padLeft + zoneX);
                    CalcY = (int)(tex.height - (kid.rc_Bottom.y - padTop + kid.rc_Bottom.height) + PosY);
                } else if (isInRightArea && isInBottomArea) {
                    //  Bottom Right
                    float offsetX = PosX - (img.Width - kid.rc_BottomRight.width);
                    CalcX = (int)(kid.rc_BottomRight.x - padLeft + offsetX);
                    CalcY = (int)(tex.height - (kid.rc_BottomRight.y - padTop + kid.rc_BottomRight.height) + PosY);
                } else if (isInLeftArea && isInMiddleXArea) {
                    //  Middle Left
                    float zoneX = PosX;
                    float offsetY = PosY - kid.rc_BottomLeft.height;
                    float zoneY = 0f;
                    float fillHeight = img.Height - (kid.rc_BottomLeft.height + kid.rc_TopLeft.height);
                    if (kid.ts_Left == kissImageData.FillMethod.Tile) {
                        zoneY = Mathf.RoundToInt(fillHeight % kid.rc_Left.height);
                    } else {
                        float ratio = kid.rc_Left.height / fillHeight;
                        zoneY = Mathf.Floor(offsetY * ratio);
                    }
                    CalcX = (int)(kid.rc_Left.x - padLeft + zoneX);
                    CalcY = (int)(tex.height - (kid.rc_Left.y - padTop + kid.rc_Left.height) + zoneY);
                } else if (isInRightArea && isInMiddleXArea) {
                    //  Middle Right
                    float offsetX = PosX - (img.Width - kid.rc_Right.width);
                    float offsetY = PosY - kid.rc_BottomRight.height;
                    float zoneY = 0f;
                    float fillHeight = img.Height - (kid.rc_BottomLeft.height + kid.rc_TopLeft.height);
                    if (kid.ts_Right == kissImageData.FillMethod.Tile) {
                        zoneY = Mathf.RoundToInt(fillHeight % kid.rc_Right.height);
                    } else {
                        float ratio = kid.rc_Right.height / fillHeight;
                        zoneY = Mathf.Floor(offsetY * ratio);
                    }
                    CalcX = (int)(kid.rc_Right.x - padLeft + offsetX);
                    CalcY = (int)(tex.height - (kid.rc_Right.y - padTop + kid.rc_Right.height) + zoneY);
                } else if (isInMiddleYArea && isInMiddleXArea) {
                    //  Middle Middle
                    float offsetX = PosX - kid.rc_Left.width;
                    float offsetY = PosY - kid.rc_Bottom.height;
                    float zoneX = 0f;
                    float zoneY = 0f;
                    float fillWidth = img.Width - (kid.rc_Left.width + kid.rc_Right.width);
                    if (kid.ts_Middle == kissImageData.FillMethod.Tile) {
                        zoneX = Mathf.RoundToInt(fillWidth % kid.rc_Middle.width);
                    } else {
                        // The middle source is inset one pixel on each side: its width minus 2 is
                        // stretched, and CalcX adds 1.
                        float ratioX = (kid.rc_Middle.width - 2f) / fillWidth;
                        zoneX = Mathf.Floor(offsetX * ratioX);
                    }
                    float fillHeight = img.Height - (kid.rc_Bottom.height + kid.rc_Top.height);
                    if (kid.ts_Middle == kissImageData.FillMethod.Tile) {
                        zoneY = Mathf.RoundToInt(fillHeight % (kid.rc_Middle.height - 2f));
                    } else {
                        float ratioY = (kid.rc_Middle.height - 2f) / fillHeight;
                        zoneY = Mathf.Floor(offsetY * ratioY);
                    }
                    CalcX = (int)(kid.rc_Middle.x + 1f - padLeft + zoneX);
                    CalcY = (int)(tex.height - (kid.rc_Middle.y - padTop + kid.rc_Middle.height) + zoneY);
                } else if (isInLeftArea && isInTopArea) {
                    //  Top Left
                    float zoneX = PosX;
                    float fillHeight = img.Height - (kid.rc_BottomLeft.height + kid.rc_TopLeft.height);
                    float offsetY = PosY - kid.rc_TopLeft.height - fillHeight;
                    CalcX = (int)(kid.rc_TopLeft.x - padLeft + zoneX);
                    CalcY = (int)(tex.height - (kid.rc_TopLeft.y - padTop + kid.rc_TopLeft.height) + offsetY);
                } else if (isInRightArea && isInTopArea) {
                    //  Top Right
                    float offsetX = PosX - (img.Width - kid.rc_TopRight.width);
                    float fillHeight = img.Height - (kid.rc_BottomRight.height + kid.rc_TopRight.height);
                    float offsetY = PosY - kid.rc_TopRight.height - fillHeight;
                    CalcX = (int)(kid.rc_Right.x - padLeft + offsetX);
                    CalcY = (int)(tex.height - (kid.rc_TopRight.y - padTop + kid.rc_TopRight.height) + offsetY);
                } else if (isInMiddleYArea) {
                    if (isInTopArea) {
                        //  Top Middle
                        float offsetX = PosX - kid.rc_TopLeft.width;
                        float zoneX = 0f;
                        float fillHeight = img.Height - (kid.rc_Bottom.height + kid.rc_Top.height);
                        float offsetY = PosY - kid.rc_Top.height - fillHeight;
                        float fillWidth = img.Width - (kid.rc_TopLeft.width + kid.rc_TopRight.width);
                        if (kid.ts_Top == kissImageData.FillMethod.Tile) {
                            zoneX = Mathf.RoundToInt(fillWidth % kid.rc_Top.width);
                        } else {
                            float ratio = kid.rc_Top.width / fillWidth;
                            zoneX = Mathf.Floor(offsetX * ratio);
                        }
                        CalcX = (int)(kid.rc_Top.x - padLeft + zoneX);
                        CalcY = (int)(tex.height - (kid.rc_Top.y - padTop + kid.rc_Top.height) + offsetY);
                    }
                }

                // Coordinates outside the texture leave the point counted as opaque.
                if ((CalcX >= 0 && CalcX < tex.width) && ((CalcY >= 0 && CalcY < tex.height))) {
                    //  Verify Texture is Marked as Readable
                    try {
                        // GetPixel on a texture without read access throws; that is logged and the
                        // point counted as opaque.
                        c = tex.GetPixel(CalcX, CalcY);
                    } catch {
                        Debug.LogWarning("Raycast Pass Through: Failed to check if Mouse Over a Transparent pixel, texture isn't Readable! Aborted!", img.gameObject);
                        return isTransp;
                    }
                    foundTransp = c.a < img.RaycastThroughTranspCutoff;
                }
                isTransp = foundTransp;
            } else {
                // Sliced meshes start from the hit's UV on the zone, then map it into that zone's
                // rect in the atlas.
                kissImageZone kiz = hi.tran_HitZone.GetComponent<kissImageZone>();
                if (kiz == null) return isTransp;
                
                MeshRenderer mr = kiz.GetComponent<MeshRenderer>();
                Material m = null;
                // At runtime renderer.material gives the renderer its own material instance; the
                // editor reads the shared one.
                if (Application.isEditor) {
                    m = mr.sharedMaterial;
                } else {
                    m = mr.material;
                }
                if (m == null)return isTransp;
                Texture2D tex = m.mainTexture as Texture2D;
                if (tex == null) return isTransp;

                // The Normal state's rects are used whatever state the image is in.
                kissImageData kid = img.StateData[(int)kissState.Normal];

                // UVs are first scaled by the atlas size; each zone branch below replaces them
                // with a position inside its own rect.
                int aW = img.Atlas.width;
                int aH = img.Atlas.height;

                //  Multiply UV by Pixel Sizing
                int PosX = (int)(aW * hi.hit.textureCoord.x);
                int PosY = (int)(aH * hi.hit.textureCoord.y);

                //  Add Position of Hit Zone to the UVs
                if (kiz.sliceZone == kissImage.SliceZone.BottomLeft) {
                    // Example: rect x 140, padLeft 40, width 21 and u 0.5 give 100 + round(20 ×
                    // 0.5) = 110.
                    float zoneLeft = (int)kid.rc_BottomLeft.x - padLeft;
                    float zonePxAmtX = Mathf.RoundToInt((kid.rc_BottomLeft.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zonePxAmtX);

                    float zoneBottom = aH - ((int)kid.rc_BottomLeft.y - padLeft + (int)kid.rc_BottomLeft.height);
                    float zonePxAmtY = Mathf.RoundToInt((kid.rc_BottomLeft.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zonePxAmtY);
                } else if (kiz.sliceZone == kissImage.SliceZone.TopLeft) {
                    float zoneLeft = (int)kid.rc_TopLeft.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_TopLeft.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_TopLeft.y - padLeft + (int)kid.rc_TopLeft.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_TopLeft.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);
                } else if (kiz.sliceZone == kissImage.SliceZone.TopRight) {
                    float zoneLeft = (int)kid.rc_TopRight.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_TopRight.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_TopRight.y - padLeft + (int)kid.rc_TopRight.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_TopRight.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);
                } else if (kiz.sliceZone == kissImage.SliceZone.BottomRight) {
                    float zoneLeft = (int)kid.rc_BottomRight.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_BottomRight.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_BottomRight.y - padLeft + (int)kid.rc_BottomRight.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_BottomRight.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);
                } else if (kiz.sliceZone == kissImage.SliceZone.Left) {
                    float zoneLeft = (int)kid.rc_Left.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_Left.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_Left.y - padLeft + (int)kid.rc_Left.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_Left.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);
                } else if (kiz.sliceZone == kissImage.SliceZone.Bottom) {
                    float zoneLeft = (int)kid.rc_Bottom.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_Bottom.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_Bottom.y - padLeft + (int)kid.rc_Bottom.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_Bottom.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);

                } else if (kiz.sliceZone == kissImage.SliceZone.Right) {
                    float zoneLeft = (int)kid.rc_Right.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_Right.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_Right.y - padLeft + (int)kid.rc_Right.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_Right.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);

                } else if (kiz.sliceZone == kissImage.SliceZone.Top) {

                    float zoneLeft = (int)kid.rc_Top.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_Top.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_Top.y - padLeft + (int)kid.rc_Top.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_Top.height - 1) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);

                } else if (kiz.sliceZone == kissImage.SliceZone.Middle) {
                    float zoneLeft = (int)kid.rc_Middle.x - padLeft;
                    float zoneWidth = Mathf.RoundToInt((kid.rc_Middle.width - 1) * hitInfo.hit.textureCoord.x);

                    PosX = (int)(zoneLeft + zoneWidth);

                    float zoneBottom = aH - ((int)kid.rc_Middle.y - padLeft + (int)kid.rc_Middle.height);
                    float zoneHeight = Mathf.RoundToInt((kid.rc_Middle.height - 2) * hitInfo.hit.textureCoord.y);

                    PosY = (int)(zoneBottom + zoneHeight);
                }

                Color c = Color.white;
                bool foundTransp = false;
                if ((PosX >= 0 && PosX < tex.width) && ((PosY >= 0 && PosY < tex.height))) {
                    //  Verify Texture is Marked as Readable
                    try {
                        c = tex.GetPixel(PosX, PosY);
                    } catch {
                        // An unreadable texture here gives false without a warning.
                        return isTransp;
                    }
                    foundTransp = c.a < img.RaycastThroughTranspCutoff;
                }
                isTransp = foundTransp;
            }
        }
        return isTransp;
    }
    
    object GetComponentCached(kissImage img, string sComponent, object oTarget) {

        object oC = null;
        // Components are cached by target instance id and component name. A destroyed component
        // stringifies to "null", and its entry is then dropped and looked up again.
        string cacheKey = (oTarget as UnityEngine.Object).GetInstanceID() + ":" + sComponent;
        bool getResult;
        if (dictComps.ContainsKey(cacheKey)) {
            getResult = dictComps.TryGetValue(cacheKey, out oC);
            string strVal = oC.ToString();
            if (strVal == "null") {
                dictComps.Remove(cacheKey);
                oC = null;
            }
        }
        // A failed lookup is not cached, so a missing component is searched again on every call.
        // The lookup uses GetComponent by type name on the target as a GameObject.
        if (oC == null) {
            oC = (oTarget as GameObject).GetComponent(sComponent);
            if (oC != null) {
                dictComps.Add(cacheKey, oC);
            }
        }
        return oC;
    }

    /// <summary>
    /// Called once live input is taken: the cache is clean again, and the next recording starts at
    /// the top node.
    /// </summary>
    void OnGUI_HandleEvents_ResetVars() {
        inputs.cache.IsDirty = false;
        _isTopHitInfo = true;
        _hiUsed = hitInfo;
    }
    /// <summary>
    /// Records one GUI event into inputs.cache and the key counters. Layout events carry no input
    /// and are skipped. Mouse fields are written only at the top node, while the key counters and
    /// EventType_Keys are updated at each node walked.
    /// </summary>
    void OnGUI_HandleEvents(Event e, int mouseX, int mouseY) {

        if (e.type == EventType.Layout) return;
        
        // The ray is recomputed only when the position differs from the top node's last handled
        // position.
        if (mouseX != hitInfo.MousePosLast.x || mouseY != hitInfo.MousePosLast.y) {
            inputs.cache.MouseX = mouseX;
            inputs.cache.MouseY = mouseY;
            _mousePos.x = mouseX;
            _mousePos.y = mouseY;
            inputs.cache.Ray = _uniCam.ScreenPointToRay(_mousePos);
        }

        if (inputs.cache.Alt != e.alt) {
            inputs.cache.Alt = e.alt;
        }
        // Command counts as Ctrl, so the same handlers respond to either key.
        if (inputs.cache.Ctrl != e.control || inputs.cache.Ctrl != e.command) {
            inputs.cache.Ctrl = e.control || e.command;
        }
        if (inputs.cache.Shift != e.shift) {
            inputs.cache.Shift = e.shift;
        }
        
        if (_hiUsed == null) _hiUsed = hitInfo;
        while (_hiUsed != null) {
            
            _isTopHitInfo = _hiUsed.level == 0;
            
            if (e.type == EventType.MouseDown) {
                if (_isTopHitInfo) {
                    inputs.cache.MouseType = e.type;
                    inputs.cache.MouseButton = e.button;
                }
            } else if (e.type == EventType.MouseUp) {
                if (_isTopHitInfo) {
                    inputs.cache.MouseType = e.type;
                    inputs.cache.MouseButton = e.button;
                }
            } else if (e.type == EventType.ScrollWheel) {
                if (_isTopHitInfo) {
                    inputs.cache.MouseType = e.type;
                    inputs.cache.MouseWheelDelta = e.delta;
                }
            } else if (e.type == EventType.MouseMove) {
                if (_isTopHitInfo) {
                    inputs.cache.MouseType = e.type;
                }
            } else if (e.type == EventType.KeyDown) {
                // KeyCode.None and character 0 are not counted, so a text event without a key code
                // raises only the character counter.
                if (e.keyCode != KeyCode.None) {
                    RC_KeyCode = e.keyCode;
                    RC_KeyCode_Count++;
                    if (RC_KeyCode_Count > 1000) {
                        RC_KeyCode_Count = 1;//  Don't use 0!!!
                    }
                }
                if (e.character != 0) {
                    RC_KeyChar = e.character;
                    RC_KeyChar_Count++;
                    if (RC_KeyChar_Count > 1000) {
                        RC_KeyChar_Count = 1;//  Don't use 0!!!
                    }
                }
                _hiUsed.EventType_Keys = e.type;
                if (_isTopHitInfo) {
                    inputs.cache.KeyboardType = e.type;
                    inputs.cache.KeyCode = e.keyCode;
                    inputs.cache.KeyChar = e.character;
                }
            } else if (e.type == EventType.KeyUp) {
                RC_KeyCode = e.keyCode;
                _hiUsed.EventType_Keys = e.type;
                if (_isTopHitInfo) {
                    inputs.cache.KeyboardType = e.type;
                    inputs.cache.KeyCode = e.keyCode;
                }
                // F and P releases also set the focus and ping request flags.
                if (e.keyCode == KeyCode.F) {
                    RC_FocusRequsted = true;
                } else if (e.keyCode == KeyCode.P) {
                    RC_PingRequsted = true;
                }
            }
            _hiUsed = _hiUsed.hiUnder;
        }
    }
    /// <summary>
    /// Info window contents: the mouse position and, while it is inside the game view, the hovered
    /// name. It also handles dragging, keeps the window inside the view and records its anchor when
    /// a drag ends.
    /// </summary>
    void Draw_MouseOverWin(int windowID) {

        tempRect.x = 4;
        tempRect.y = 0;
        tempRect.width = rectMouseOverWin.width - 8;
        tempRect.height = 30;
        
        GUI.color = Color.white;
        tempRect.y += bodylineHeight;
        GUI.Label(tempRect, "Pos: " + hitInfo.MousePos.x + ", " + hitInfo.MousePos.y);
        GUI.color = origColor;

        bool isMouseInGameView = (hitInfo.MousePos.x >= 0 && hitInfo.MousePos.x <= GameViewWidth) && (hitInfo.MousePos.y >= 0 && hitInfo.MousePos.y <= GameViewHeight);
        if (isMouseInGameView) {
            GUI.color = Color.white;
            tempRect.y += bodylineHeight;
            GUI.Label(tempRect, sLookingAtName ?? "");
            GUI.color = origColor;
        }

        if (rectMouseOverWin_DragBounds.width == 0) {
            rectMouseOverWin_DragBounds = new Rect(0, 0, GameViewWidth, GameViewHeight);
        }
        // The event type is read before DragWindow, which may consume the event.
        EventType type = Event.current.type;
        GUI.DragWindow(rectMouseOverWin_DragBounds);

        // Example: an 800 × 600 view and a 120 × 50 window keep x in 0..680 and y in 0..550.
        int minX = 0;
        int maxX = GameViewWidth - (int)rectMouseOverWin.width;
        int minY = 0;
        int maxY = GameViewHeight - (int)rectMouseOverWin.height;
        rectMouseOverWin.x = Mathf.Clamp(rectMouseOverWin.x, minX, maxX);
        rectMouseOverWin.y = Mathf.Clamp(rectMouseOverWin.y, minY, maxY);

        //  Record New Location
        if (type == EventType.MouseUp) {
            // On release the window anchors to the nearer half. Example: x 600 in a view 800 wide
            // lies past 400, so it anchors right with offset 800 - (600 + 120) = 80. Update later
            // rebuilds x as 800 - 120 - 80 = 600.
            int posOffsetX = 0;
            int posOffsetY = 0;
            if (rectMouseOverWin.x < GameViewWidth / 2f) {
                MouseOverWin_AlignHori = AlignHori.Left;
                posOffsetX = (int)(rectMouseOverWin.x);
            } else {
                MouseOverWin_AlignHori = AlignHori.Right;
                posOffsetX = GameViewWidth - (int)(rectMouseOverWin.x + rectMouseOverWin.width);
            }
            if (rectMouseOverWin.y < GameViewHeight / 2f) {
                MouseOverWin_AlignVerti = AlignVerti.Top;
                posOffsetY = (int)(rectMouseOverWin.y);
            } else {
                MouseOverWin_AlignVerti = AlignVerti.Bottom;
                posOffsetY = GameViewHeight - (int)(rectMouseOverWin.y + rectMouseOverWin.height);
            }
            MouseOverWin_PosOffset = new Vector2(posOffsetX, posOffsetY);
        }
    }
    /// <summary>
    /// Comparing this with null uses Unity's overload, so a destroyed raycaster returns 0. Example:
    /// a delta y of -2.6 rounds to -3.
    /// </summary>
    public int GetScrollWheelDeltaY() {
        if (this != null) {
            return Mathf.RoundToInt(hitInfo.ScrollWheel_Delta.y);
        } else {
            return 0;
        }
    }
    /// <summary>
    /// Example: -2.6 gives 3.
    /// </summary>
    public int GetScrollWheelDeltaY_Abs() {
        if (this != null) {
            return Mathf.Abs(Mathf.RoundToInt(hitInfo.ScrollWheel_Delta.y));
        } else {
            return 0;
        }
    }
    /// <summary>
    /// Mouse position inside an image, in pixels from its bottom-left, for the top node's hit; (0,
    /// 0) when nothing is hit. Unique and Shared meshes use img's position. Sliced meshes use the
    /// hit zone and the top node's hit image, whatever img is passed.
    /// </summary>
    public Vector2 GetMouseRelativePos(kissImage img) {

        if (hitInfo.tran_Hit == null) return new Vector2(0, 0);
        if (hitInfo.img_Hit == null || hitInfo.tran_Hit != hitInfo.img_Hit.Tran) {
            hitInfo.img_Hit = hitInfo.tran_Hit.GetComponent<kissImage>();
        }

        Vector2 pos = new Vector2();
        if (img.VertType == kissImage.MeshVertType.Unique || img.VertType == kissImage.MeshVertType.Shared) {
            // Example: image x 300, pivot x 50, no pivot offset and camera at x 0 give left 250,
            // so mouse x 275.4 yields 25.
            float left = img.Tran.position.x - img.Pivot.x - img.PivotOffset.x - _cam.Tran.position.x;
            float bottom = img.Tran.position.y - img.Pivot.y - img.PivotOffset.y - _cam.Tran.position.y;
            pos.x = Mathf.Round(hitInfo.MousePos.x - left);
            pos.y = Mathf.Round(hitInfo.MousePos.y - bottom);
        } else {
            // The zone component is cached like img_Hit and fetched again when the zone transform
            // changes.
            if (hitInfo.imgZone_Hit == null || hitInfo.tran_HitZone != hitInfo.imgZone_Hit.transform) {
                hitInfo.imgZone_Hit = hitInfo.tran_HitZone.GetComponent<kissImageZone>();
            }
            //  Calculate Vert Chunk Position and Add to Return Value (pos):
            if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Right ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.TopRight ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.BottomRight) {

                pos.x += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Left].Width;
                pos.x += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Middle].Width;
                pos.x += Mathf.Ceil(hitInfo.hit.textureCoord2.x * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Right].Width);

            } else if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Middle ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Top ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Bottom) {

                pos.x += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Left].Width;
                pos.x += Mathf.Ceil(hitInfo.hit.textureCoord2.x * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Middle].Width);

            } else if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Left ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.TopLeft ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.BottomLeft) {

                pos.x += Mathf.Ceil(hitInfo.hit.textureCoord2.x * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Left].Width);

            }

            //  Left Top Section
            if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.TopLeft ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Top ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.TopRight) {

                pos.y += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Bottom].Height;
                pos.y += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Middle].Height;
                pos.y += Mathf.Ceil(hitInfo.hit.textureCoord2.y * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Top].Height);

            } else if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Middle ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Left ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Right) {

                pos.y += hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Bottom].Height;
                pos.y += Mathf.Ceil(hitInfo.hit.textureCoord2.y * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Middle].Height);

            } else if (hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.Bottom ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.BottomLeft ||
            hitInfo.imgZone_Hit.sliceZone == kissImage.SliceZone.BottomRight) {

                pos.y += Mathf.Ceil(hitInfo.hit.textureCoord2.y * hitInfo.img_Hit.sliceZones[(int)kissImage.SliceZone.Bottom].Height);
            }
        }
        return pos;
    }
    /// <summary>
    /// Moves focus by hand. The old focused image goes to Normal and hears FocusLost if Focused is
    /// enabled; the new one goes to Focused and hears FocusReceived. Passing null leaves
    /// tran_Focused at the old transform while img_Focused becomes null. The group's FocusedIndex
    /// is not changed.
    /// </summary>
    public void SetFocusTo(kissImage focused_img) {

        if (hitInfo.img_Focused != null) {
            kissUtility.CurrentState_SetTo(hitInfo.img_Focused, kissState.Normal);
            if (hitInfo.img_Focused.StateData[(int)kissState.Focused].isStateEnabled) {
                Process_EventHandlers(hitInfo, hitInfo.img_Focused, InputHandlerType.FocusLost);
            }
            hitInfo.img_Focused.hasAtlasChanged = true;
            kissImage.Update_ShaderFX(hitInfo.img_Focused);
        }

        if (focused_img != null) {
            hitInfo.tran_Focused = focused_img.Tran;
        }
        hitInfo.img_Focused = focused_img;

        if (focused_img != null) {
            kissUtility.CurrentState_SetTo(focused_img, kissState.Focused);
            if (focused_img.StateData[(int)kissState.Focused].isStateEnabled) {
                Process_EventHandlers(hitInfo, focused_img, InputHandlerType.FocusReceived);
            }
            focused_img.hasAtlasChanged = true;
            kissImage.Update_ShaderFX(focused_img);
        }
    }

	/// <summary>
	/// Appends unless the group is null or already listed; order of addition sets the Ctrl+Tab
	/// order.
	/// </summary>
	public void AddFocusGroup(kissFocusGroup newFocusGroup) {

		if(newFocusGroup == null) return;

		bool found = false;
		for(int i=0;i<FocusGroups.Count;i++){
			if(newFocusGroup == FocusGroups[i]){
                found = true;
                break;
            }
        }
        if (!found) {
            FocusGroups.Add(newFocusGroup);
        }
	}
	/// <summary>
	/// Removes a group. When it was the active one and sat at the end, the new last group is
	/// activated. By then the removed group is out of the list, so SetActiveFocusGroupTo does not
	/// raise its OnFocusLost. Removing an active group from elsewhere in the list activates
	/// nothing, and FocusedGroupIndex is not adjusted here.
	/// </summary>
	public void RemoveFocusGroup(kissFocusGroup oldFocusGroup) {

		if(oldFocusGroup == null) return;

		int removedIndex = -1;
		for(int i=0;i<FocusGroups.Count;i++){
			if(oldFocusGroup == FocusGroups[i]){
				removedIndex = i;
				break;
			}
		}
		//	Found it, remove it:
		if(removedIndex >= 0){
            bool isFocusRemovedSoLastActive = oldFocusGroup == FocusedGroupLast;
            bool isRemovedLast = removedIndex == FocusGroups.Count-1;
			FocusGroups.RemoveAt(removedIndex);
			if(isFocusRemovedSoLastActive){
				if(isRemovedLast){
					//	Set Active FocusGroup to Last:
					if(FocusGroups.Count > 0){
                        SetActiveFocusGroupTo(FocusGroups[FocusGroups.Count - 1]);
					}
				}
			}
		} else {
            //  Check if oldFocusGroup is the currently active one, if so remove active and switch to the last focus group
            bool isRemovedFocusSoLastActive = oldFocusGroup == FocusedGroupLast;
            if (isRemovedFocusSoLastActive) {
                if (FocusGroups.Count > 0) {
                    SetActiveFocusGroupTo(FocusGroups[FocusGroups.Count - 1]);
                }
            }
        }
	}

	/// <summary>
	/// Delivers one event type to one image in two stages. First comes the image's built-in
	/// callback for that type, then every entry of its handler list whose type matches and whose
	/// filters pass. One eventInfo object is reused for all events, so fields an event type does
	/// not set keep values from earlier events.
	/// </summary>
	void Process_EventHandlers(HitInfo hi, kissImage img, InputHandlerType mht) {

		if(img == null) return;

        //  Send EventInfo
        eventInfo.Hit = hi;
        eventInfo.SourceType = this_type;
        eventInfo.Source = this;
        if (img.OnFocusReceived != null && mht == InputHandlerType.FocusReceived) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            img.OnFocusReceived.Invoke(eventInfo);
        }
        if (img.OnFocusLost != null && mht == InputHandlerType.FocusLost) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            img.OnFocusLost.Invoke(eventInfo);
        }
        if (img.OnMouseEnter != null && mht == InputHandlerType.MouseEnter) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            img.OnMouseEnter.Invoke(eventInfo);
        }
        if (img.OnMouseLeave != null && mht == InputHandlerType.MouseLeave) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            img.OnMouseLeave.Invoke(eventInfo);
        }
        if (img.OnMouseDown != null && mht == InputHandlerType.MouseDown) {
            // Mouse-button callbacks fire only for the left, right or middle button.
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                img.OnMouseDown.Invoke(eventInfo);
            }
        }
        if (img.OnMouseHeld != null && mht == InputHandlerType.MouseHeld) {
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                // IsMouseOver tells handlers whether the pointer is still over this image; a null
                // hit counts as not over.
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);;
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                img.OnMouseHeld.Invoke(eventInfo);
            }
        }
        if (img.OnMouseUp != null && mht == InputHandlerType.MouseUp) {
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos = GetMouseRelativePos(img);
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                img.OnMouseUp.Invoke(eventInfo);
            }
        }
        if (img.OnMouseDoubleClick != null && mht == InputHandlerType.MouseDoubleClick) {
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                img.OnMouseDoubleClick.Invoke(eventInfo);
            }
        }
        if (img.OnMouseDrag != null && mht == InputHandlerType.MouseDrag) {
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                img.OnMouseDrag.Invoke(eventInfo);
            }
        }
        if (img.OnMouseDrop != null && mht == InputHandlerType.MouseDrop) {
            if (hi.MouseButton == (int)kissMouseButton.Left || hi.MouseButton == (int)kissMouseButton.Right || hi.MouseButton == (int)kissMouseButton.Middle) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                // The drag source is the top node's pressed image, stored on this node and passed
                // on as DragSourceImage.
                hi.img_MouseDragSource = hitInfo.img_MouseDown;
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseButton = (kissMouseButton)hi.MouseButton;
                eventInfo.DragSourceType = kissObjectType.Image;
                eventInfo.DragSourceImage = hi.img_MouseDragSource;
                eventInfo.DragSourceText = null;
                img.OnMouseDrop.Invoke(eventInfo);
            }
        }
        if (img.OnMouseMoved != null && mht == InputHandlerType.MouseMoved) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                img.OnMouseMoved.Invoke(eventInfo);
        }
        if (img.OnMouseWheel != null && mht == InputHandlerType.MouseWheel) {
                bool isMouseOver = (img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit));
                eventInfo.TargetType = kissObjectType.Image;
                eventInfo.TargetImage = img;
                eventInfo.TargetText = null;
                eventInfo.MousePos =  GetMouseRelativePos(img);;
                eventInfo.IsMouseOver = isMouseOver;
                eventInfo.Alt = RC_KeyAlt;
                eventInfo.Ctrl = RC_KeyCtrl;
                eventInfo.Shift = RC_KeyShift;
                eventInfo.MouseWheelDelta = hi.ScrollWheel_Delta;
                img.OnMouseWheel.Invoke(eventInfo);
        }

        if (img.OnKeyCodeDown != null && mht == InputHandlerType.KeyDown) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyCode = RC_KeyCode;
            img.OnKeyCodeDown.Invoke(eventInfo);
        }
        if (img.OnKeyCodeUp != null && mht == InputHandlerType.KeyUp) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyCode = RC_KeyCode;
            img.OnKeyCodeUp.Invoke(eventInfo);
        }
        if (img.OnKeyCodeHeld != null && mht == InputHandlerType.KeyHeld) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyCode = RC_KeyCode;
            img.OnKeyCodeHeld.Invoke(eventInfo);
        }
        if (img.OnKeyCharDown != null && mht == InputHandlerType.CharDown) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyChar = RC_KeyChar;
            img.OnKeyCharDown.Invoke(eventInfo);
        }
        if (img.OnKeyCharUp != null && mht == InputHandlerType.CharUp) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyChar = RC_KeyChar;
            img.OnKeyCharUp.Invoke(eventInfo);
        }
        if (img.OnKeyCharHeld != null && mht == InputHandlerType.CharHeld) {
            eventInfo.TargetType = kissObjectType.Image;
            eventInfo.TargetImage = img;
            eventInfo.TargetText = null;
            eventInfo.MousePos =  GetMouseRelativePos(img);;
            eventInfo.Alt = RC_KeyAlt;
            eventInfo.Ctrl = RC_KeyCtrl;
            eventInfo.Shift = RC_KeyShift;
            eventInfo.KeyChar = RC_KeyChar;
            img.OnKeyCharHeld.Invoke(eventInfo);
        }

        // Handler list: each handler has a type, filters and an ordered list of entries. The
        // filters run first; a matching handler then runs its entries in order. An entry can use
        // another entry's saved boxedValue.
        if (img.listMouseHandlers.Count == 0) return;
        for (int i = 0; i < img.listMouseHandlers.Count; i++) {

            kissInputHandler mh = img.listMouseHandlers[i];
            bool isFuncCallPrevented = false;

            // Button events need the button in ButtonMask and an exact modifier match, as in
            // IsMouseButtonForPressExecutable. For MouseUp the release position must also be
            // allowed by MouseUp_isOverMask.
            if (mh.Type == InputHandlerType.MouseDown || mh.Type == InputHandlerType.MouseUp || mh.Type == InputHandlerType.MouseHeld || mh.Type == InputHandlerType.MouseDoubleClick || mh.Type == InputHandlerType.MouseDrag) {

                bool isMouseButtonAllowed = false;
                bool isLeftMouseChecked = kissUtility.MaskedOption_IsChecked((int)mh.ButtonMask, (int)kissMouseButton.Left);
                bool isRightMouseChecked = kissUtility.MaskedOption_IsChecked((int)mh.ButtonMask, (int)kissMouseButton.Right);
                bool isMiddleMouseChecked = kissUtility.MaskedOption_IsChecked((int)mh.ButtonMask, (int)kissMouseButton.Middle);
                if ((hi.MouseButton == (int)kissMouseButton.Left && isLeftMouseChecked == true)
                || (hi.MouseButton == (int)kissMouseButton.Right && isRightMouseChecked == true)
                || (hi.MouseButton == (int)kissMouseButton.Middle && isMiddleMouseChecked == true)) {
                    isMouseButtonAllowed = true;
                }

                bool isMouseUpPreventedByHover = false;
                if (mh.Type == InputHandlerType.MouseUp) {
                    // In MouseUp_isOverMask the Over bit means "released over the image" and the
                    // NotOver bit means "released away from it".
                    bool isOverChecked = kissUtility.MaskedOption_IsChecked((int)mh.MouseUp_isOverMask, (int)kissMouseIsOver.Over);
                    bool isNotOverChecked = kissUtility.MaskedOption_IsChecked((int)mh.MouseUp_isOverMask, (int)kissMouseIsOver.NotOver);
                    bool isMouseOver = img.Tran == (hi.tran_Hit == null ? null : hi.tran_Hit);
                    // Example: a mask with only Over blocks a release away from the image; one
                    // with both bits allows either.
                    if (isMouseOver && isOverChecked == true) {
                        isMouseUpPreventedByHover = false;
                    } else if (isMouseOver == false && isNotOverChecked == true) {
                        isMouseUpPreventedByHover = false;
                    } else {
                        isMouseUpPreventedByHover = true;
                    }
                }

                bool isModdedProper = false;
                bool isAltChecked = kissUtility.MaskedOption_IsChecked((int)mh.ModifierMask, (int)kissKeyboardModifier.AndAlt);
                bool isCtrlChecked = kissUtility.MaskedOption_IsChecked((int)mh.ModifierMask, (int)kissKeyboardModifier.AndControl);
                bool isShiftChecked = kissUtility.MaskedOption_IsChecked((int)mh.ModifierMask, (int)kissKeyboardModifier.AndShift);
                bool wasModified = false;
                bool isAlt = isAltChecked == RC_KeyAlt;
                bool isShift = isShiftChecked == RC_KeyShift;
                bool isCtrl = isCtrlChecked == RC_KeyCtrl;
                if (isAlt) {
                    if (isShift) {
                        if (isCtrl) {
                            wasModified = true;
                        }
                    }
                }
                if (isMouseButtonAllowed == false || isMouseUpPreventedByHover == true || wasModified == false) {
                    isFuncCallPrevented = true;
                }
            } else if (mh.Type == InputHandlerType.MouseWheel && hi.ScrollWheel_DeltaY_Used == 0) {
                // VertIncreased skips negative y deltas and VertDecreased positive ones; other
                // settings accept both.
                if (mh.ScrollWheelToCheck == ScrollWheelCheck.VertIncreased) {
                    if (hi.ScrollWheel_Delta.y < 0) {
                        isFuncCallPrevented = true;
                    }
                } else if (mh.ScrollWheelToCheck == ScrollWheelCheck.VertDecreased) {
                    if (hi.ScrollWheel_Delta.y > 0) {
                        isFuncCallPrevented = true;
                    }
                }
            } else if (mh.Type == InputHandlerType.KeyUp || mh.Type == InputHandlerType.KeyDown || mh.Type == InputHandlerType.KeyHeld) {
                // Key handlers run only for their configured key code.
                if (mh.keyCode != RC_KeyCode) {
                    isFuncCallPrevented = true;
                }
            }

            // The filters run for every handler, but only a handler of the requested type that
            // nothing prevented is executed.
            bool isValidProc = mh.Type == mht && isFuncCallPrevented == false;
            if (isValidProc) {
                for (int j = 0; j < mh.list.Count; j++) {
                    kissInputHandlerEntry ime = mh.list[j];
                    if (ime.isActive) {
                        // CallFunction: resolve the component type, method and arguments, then
                        // call when the target is active.
                        if (ime.action == kiAction.CallFunction) {

                            try {

                                if (ime.Target == null) {
                                    Debug.LogWarning("kissImage `" + img.name + "` Event Handler " + (j + 1) + ": Target is NULL");
                                    continue;
                                }

                                // Fewer than two component names skips the entry.
                                if (ime.COMP_Names.Count < 2) continue;
                                string sComponent = ime.COMP_Names[ime.COMP_Index];
                                Type typeComp;
                                if (sComponent == "GameObject") {
                                    typeComp = typeof(GameObject);
                                } else {
                                    // The type is looked up by name, then again with the
                                    // Assembly-CSharp suffix. A type still not found logs a
                                    // warning and stops the remaining entries of this handler.
                                    typeComp = Type.GetType(sComponent);
                                }
                                
                                if (typeComp == null) {
                                    typeComp = Type.GetType(sComponent + ", Assembly-CSharp");
                                    if (typeComp == null) {
                                        Debug.LogWarning("Input Handling for '" + img.name + "' " + mht.ToString() + ":  Component '" + sComponent + "' Not Found! Aborting.  Make sure its a C# Script!", img);
                                        break;
                                    }
                                }
                                
                                // Method_Index 0 means no method chosen. The method list is
                                // repopulated when it is empty.
                                if (ime.Method_Index == 0) continue;

                                if (ime.Method_Index > 0) {
                                    if (ime.ehMethods.Count == 0) {
                                        ime.RePopulate_Methods();
                                    }
                                }

                                galneZo.EHMethod ehM = ime.ehMethods[ime.Method_Index];
                                //  Verify current ehMethod sName is matching the current Method_Index:
                                string sMethodName = ehM.sName;

                                Type[] ptypes = new Type[ehM.Params.Count];

                                // The entry's stored method is replaced by a copy of the listed
                                // one when it is unset or names a different method, and the rest
                                // of the call uses that copy.
                                if (ime.Method.sName == "" || (ehM.sName != "" && ehM.sName != ime.Method.sName)) {
                                    ime.Method = new galneZo.EHMethod(ehM);
                                    mh.list[j] = ime;
                                    ehM = ime.Method;
                                    sMethodName = ime.Method.sName;
                                }
                                // Parameter types come from stored type names. Enums are looked up
                                // like components, primitives by their stored type name, and
                                // GameObject directly; an unsupported type is logged and leaves a
                                // null slot.
                                for (int k = 0; k < ehM.Params.Count; k++) {
                                    galneZo.EHMethodParam ehMP = ehM.Params[k];
                                    if(ehMP.isEnum) {
                                        //  will get properly handled when "Get Method"
                                        Type tEnum = Type.GetType(ehMP.sType);
                                        if (tEnum == null) {
                                            tEnum = Type.GetType(ehMP.sType + ", Assembly-CSharp");
                                        }
                                        if (tEnum != null) {
                                            ptypes[k] = tEnum;
                                        }
                                    } else {
                                        switch (ehMP.sTypeShort) {
                                            case "bool":
                                            case "string":
                                                ptypes[k] = Type.GetType(ehMP.sType);
                                                break;
                                            case "float":
                                                ptypes[k] = Type.GetType(ehMP.sType);
                                                break;
                                            case "int":
                                                ptypes[k] = Type.GetType(ehMP.sType);
                                                break;
                                            case "GameObject":
                                                ptypes[k] = typeof(GameObject);
                                                break;
                                            default:
                                                Debug.Log("type '" + 111111 + "' not supported! ");
                                                break;
                                        }                                        
                                    }
                                }

                                // GetMethod matches both the name and the parameter types.
                                MethodInfo m = typeComp.GetMethod(sMethodName, ptypes);
                                object oC;
                                // GameObject entries target the object itself; other components
                                // come from GetComponentCached.
                                if (sComponent == "GameObject") {
                                    oC = ime.Target as GameObject;
                                } else {
                                     oC = GetComponentCached(img, sComponent, ime.Target);
                                }
                                
                                bool isActive = false;
                                if (oC != null) {
                                    MonoBehaviour oM = oC as MonoBehaviour;
                                    if (oM != null) {
                                        isActive = oM.isActiveAndEnabled;
                                    } else {
                                        isActive = oC is GameObject;
                                    }
                                }

                                //  Handle Parameters
                                object[] pvalues = new object[ehM.Params.Count];
                                bool foundRuntimeIssue = false;
                                int foundEntryIssue = 0;
                                // Argument values: custom values are parsed from their stored
                                // strings, and entry values are taken from another entry's
                                // boxedValue by way of its string form. A failed parse leaves the
                                // slot null.
                                for (int k = 0; k < ehM.Params.Count; k++) {
                                    galneZo.EHMethodParam ehMP = ehM.Params[k];
                                    if (ehMP.operation == Operation.SetToCustomValue) {
                                        if (ehMP.isEnum) {
                                            //  Convert enumstring variable to Type, will get properly handled when "Get Method"
                                            Type tEnum = Type.GetType(ehMP.sType);
                                            if (tEnum == null) {
                                                tEnum = Type.GetType(ehMP.sType + ", Assembly-CSharp");
                                            }
                                            if (tEnum != null) {
                                                // Enum.Parse throws on an unknown name, and the
                                                // catch around the entry logs it.
                                                object o = Enum.Parse(tEnum, ehMP.sValue);
                                                pvalues[k] = o;
                                            }
                                        } else {
                                            switch (ehMP.sTypeShort) {
                                                case "int":
                                                    int iVal = 0;
                                                    if (int.TryParse(ehMP.sValue, out iVal)) {
                                                        pvalues[k] = iVal;
                                                    }
                                                    break;
                                                case "float":
                                                    float fVal = 0;
                                                    if (float.TryParse(ehMP.sValue, out fVal)) {
                                                        pvalues[k] = fVal;
                                                    }
                                                    break;
                                                case "string":
                                                    pvalues[k] = ehMP.sValue;
                                                    break;
                                                case "bool":
                                                    bool bVal = false;
                                                    if (bool.TryParse(ehMP.sValue, out bVal)) {
                                                        pvalues[k] = bVal;
                                                    }
                                                    break;
                                                default:

                                                    break;
                                            }                                                                                      
                                        }
                                    }else
                                    if (ehMP.operation == Operation.SetToEntryReturnValue) {
                                        // entryToUse indexes this handler's entry list. The
                                        // referenced entry counts only when it saves its return
                                        // value.
                                        kissInputHandlerEntry kih = mh.list[ehMP.entryToUse];
                                        if (kih.SaveReturnVal) {

                                            bool isFound = false;
                                            string val2Conv = "";
                                            if (kih.action == kiAction.GetVariable) {
                                                //  GET VARIABLE
                                                galneZo.EHVariable ehV = kih.ehVariables[kih.Variable_Index];
                                                if (ehV.isEnum) {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehV.sTypeShort == "string") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehV.sTypeShort == "int") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehV.sTypeShort == "float") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehV.sTypeShort == "bool") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehV.sTypeShort == "GameObject") {
                                                    isFound = true;
                                                } else {
                                                    foundRuntimeIssue = true;
                                                    Debug.LogWarning("Function parameter " + (k + 1) + " of Type{" + ehMP.sType + "} is not handled. Aborting!", img);
                                                }
                                            } else if (kih.action == kiAction.CallFunction) {
                                                //  INVOKE METHOD
                                                galneZo.EHMethod ehM2 = kih.ehMethods[kih.Method_Index];
                                                if (ehM2.sReturnTypeShort == "string") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehM2.sReturnTypeShort == "int") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehM2.sReturnTypeShort == "float") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehM2.sReturnTypeShort == "bool") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (ehM2.sReturnTypeShort == "GameObject") {
                                                    isFound = true;
                                                } else {
                                                    foundRuntimeIssue = true;
                                                    Debug.LogWarning("Function parameter " + (k + 1) + " of Type{" + ehMP.sType + "} is not handled. Aborting!", img);
                                                }
                                            } else if (kih.action == kiAction.ModifyReturnValue) {
                                                //  MODIFY RETURN VALUE
                                                if (kih.ModifyType_ShortName == "string") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (kih.ModifyType_ShortName == "int") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                } else if (kih.ModifyType_ShortName == "float") {
                                                    if (ehMP.sTypeShort == "int") {
                                                        // A float result passed to an int parameter is
                                                        // rounded first. Example: 3.7 becomes "4".
                                                        float floatValue = (float)kih.boxedValue;
                                                        int round = Mathf.RoundToInt(floatValue);
                                                        val2Conv = round.ToString();
                                                    } else {
                                                        val2Conv = kih.boxedValue.ToString();
                                                    }
                                                    isFound = true;
                                                } else if (kih.ModifyType_ShortName == "bool") {
                                                    val2Conv = kih.boxedValue.ToString();
                                                    isFound = true;
                                                }
                                            }

                                            // The gathered string is converted to the parameter's
                                            // type. Enums parse by name, and GameObject values are
                                            // taken from boxedValue directly.
                                            if (isFound) {
                                                if (ehMP.isEnum) {
                                                    //  Convert enumstring variable to Type
                                                    Type tEnum = Type.GetType(ehMP.sType);
                                                    if (tEnum == null) {
                                                        tEnum = Type.GetType(ehMP.sType + ", Assembly-CSharp");
                                                    }
                                                    if (tEnum != null) {
                                                        object o = Enum.Parse(tEnum, val2Conv);
                                                        pvalues[k] = o;
                                                    }
                                                } else if (ehMP.sTypeShort == "string") {
                                                    pvalues[k] = val2Conv;
                                                } else if (ehMP.sTypeShort == "int") {
                                                    int intConv = 0;
                                                    bool parseResult = int.TryParse(val2Conv, out intConv);
                                                    if(parseResult == true) {
                                                        pvalues[k] = intConv;
                                                    }
                                                } else if (ehMP.sTypeShort == "float") {
                                                    float floatConv = 0;
                                                    bool parseResult = float.TryParse(val2Conv, out floatConv);
                                                    if (parseResult == true) {
                                                        pvalues[k] = floatConv;
                                                    }
                                                } else if (ehMP.sTypeShort == "bool") {
                                                    bool boolConv = false;
                                                    bool parseResult = bool.TryParse(val2Conv, out boolConv);
                                                    if (parseResult == true) {
                                                        pvalues[k] = boolConv;
                                                    }
                                                } else if (ehMP.sTypeShort == "GameObject") {
                                                    GameObject goConv = (GameObject)kih.boxedValue;
                                                    pvalues[k] = goConv;
                                                }
                                            }
                                        }
                                    }
                                }


                                // Calls are made only when the target component is an active and
                                // enabled MonoBehaviour, or the target's GameObject itself.
                                if (isActive && foundRuntimeIssue == false && foundEntryIssue == 0) {
                                    // Parameterless void methods are called through delegates
                                    // cached per target, component and method; everything else goes
                                    // through reflection on each call.
                                    if (m.ReturnType == typeof(void) && pvalues.Length == 0) {

                                        // Delegate key per target instance, component and method
                                        // name.
                                        string cached_script_info = ime.Target.GetInstanceID() + ":" + sComponent + ";" + m.Name;

                                        delGenericFunc1 func1;
                                        bool getResult;
                                        if (dictDels.ContainsKey(cached_script_info)) {
                                            getResult = dictDels.TryGetValue(cached_script_info, out func1);
                                            if (func1 != null) {
                                                func1();
                                            }
                                        } else {
                                            // The false argument makes CreateDelegate return null
                                            // instead of throwing when binding fails.
                                            Delegate d = Delegate.CreateDelegate(typeof(delGenericFunc1), oC, m, false);
                                            func1 = (delGenericFunc1)d;
                                            dictDels.Add(cached_script_info, func1);
                                            func1();
                                        }
                                    } else {

                                        object oResult = null;
                                        // Methods with parameters or a return value go through
                                        // reflection on every call; the result is kept only when
                                        // SaveReturnVal is set.
                                        oResult = m.Invoke(oC, pvalues);

                                        if (ime.SaveReturnVal) {
                                            ime.boxedValue = oResult;
                                        }
                                    }
                                }

                            } catch (Exception ex) {
                                // Any exception in this entry is logged with its one-based entry
                                // number, and the next entry still runs.
                                Debug.LogWarning("Event Handler on Object `" + img.name + "` from Entry: `" + (j + 1) + ") " + ime.Title + "'    caused an Error: " + ex.Message, img);
                            }
                        } else if (ime.action == kiAction.ModifyReturnValue) {
                            //  Modify A Value Programatically
                            object ent1Val = null;
                            object ent2Val = null;

                            kissInputHandlerEntry kih = null;
                            kissInputHandlerEntry kih2 = null;

                            // ModifyReturnValue computes one float from two operands and stores it
                            // in boxedValue. A ListIndex of 0 means the operand is a literal from
                            // strValue or strValue2; otherwise it is another entry's saved value.
                            // Example: an int variable entry holding 7 divided by the literal 2
                            // stores 3.5.
                            if (ime.entryToUse_ListIndex == 0) {
                                if (ime.ModifyType_ShortName == "float") {
                                    float valOne = 0;
                                    bool parseResult = float.TryParse(ime.strValue, out valOne);
                                    if (!parseResult) {
                                            Debug.LogError("galneZo Input Handling: parsing error", img);
                                    }

                                    ent1Val = valOne;
                                } else if (ime.ModifyType_ShortName == "int") {
                                    int iValOne = 0;
                                    bool parseResult = int.TryParse(ime.strValue, out iValOne);
                                    if (!parseResult) {
                                        Debug.LogError("galneZo Input Handling: parsing error", img);
                                    }
                                    // Int literals are stored as floats, so both operands can be
                                    // unboxed as float below.
                                    ent1Val = (float)iValOne;
                                }
                            } else {
                                kih = mh.list[ime.entryToUse];
                                if (kih.action == kiAction.GetVariable) {
                                    if (kih.SaveReturnVal) {
                                        ent1Val = kih.boxedValue;
                                    }
                                } else if (kih.action == kiAction.CallFunction) {
                                    if (kih.SaveReturnVal) {
                                        ent1Val = kih.boxedValue;
                                    }
                                } else if (kih.action == kiAction.ModifyReturnValue) {
                                    if (kih.SaveReturnVal) {
                                        ent1Val = kih.boxedValue;
                                    }
                                }
                            }
                            if (ime.entryToUse2_ListIndex == 0) {
                                if (ime.ModifyType_ShortName == "float") {
                                    float valTwo = 0;
                                    bool parseResult = float.TryParse(ime.strValue2, out valTwo);
                                    if (!parseResult) {
                                        Debug.LogError("galneZo Input Handling: parsing error", img);
                                    }
                                    ent2Val = valTwo;
                                } else if (ime.ModifyType_ShortName == "int") {
                                    int iValTwo = 0;
                                    bool parseResult = int.TryParse(ime.strValue2, out iValTwo);
                                    if (!parseResult) {
                                        Debug.LogError("galneZo Input Handling: parsing error", img);
                                    }
                                    ent2Val = (float)iValTwo;
                                } else if (ime.ModifyType_ShortName == "string") {
                                    float stringTempParseModifyVal = 0;
                                    bool parseResult = float.TryParse(ime.strValue2, out stringTempParseModifyVal);
                                    if (!parseResult) {
                                        Debug.LogError("galneZo Input Handling: parsing error", img);
                                    }
                                    ent2Val = stringTempParseModifyVal;
                                }
                            } else {
                                kih2 = mh.list[ime.entryToUse2];
                                if (kih2.action == kiAction.GetVariable) {
                                    if (kih2.SaveReturnVal) {
                                        ent2Val = kih2.boxedValue;
                                    }
                                } else if (kih2.action == kiAction.CallFunction) {
                                    if (kih2.SaveReturnVal) {
                                        ent2Val = kih2.boxedValue;
                                    }
                                } else if (kih2.action == kiAction.ModifyReturnValue) {
                                    if (kih2.SaveReturnVal) {
                                        ent2Val = kih2.boxedValue;
                                    }
                                }
                            }

                            // Without both operands nothing is computed, and boxedValue keeps its
                            // old value.
                            if (ent1Val != null && ent2Val != null) {
                                float calcVal = 0;
                                float val1 = 0;
                                float val2 = 0;
                                // Each operand is unboxed according to its source's declared type.
                                // Strings are parsed as floats, a failed parse leaves 0, and an
                                // index of 0 also leaves 0.
                                if (ime.entryToUse_ListIndex == 0) {
                                    val1 = (float)ent1Val;
                                } else if (kih.action == kiAction.GetVariable) {
                                    if (kih.Variable_Index > 0) {
                                    galneZo.EHVariable ehV = kih.ehVariables[kih.Variable_Index];
                                    if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                            if (ehV.sTypeShort == "float") {
                                                val1 = (float)kih.boxedValue;
                                            } else if (ehV.sTypeShort == "int") {
                                                val1 = (int)kih.boxedValue;
                                            } else if (ehV.sTypeShort == "string") {
                                                if (!float.TryParse((string)kih.boxedValue, out val1)) {
                                                    Debug.Log("string parse failed ent1");
                                                }
                                            }
                                        }
                                    }
                                } else if (kih.action == kiAction.CallFunction) {
                                    if (kih.Method_Index > 0) {
                                    galneZo.EHMethod ehM = kih.ehMethods[kih.Method_Index];
                                    if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                            if (ehM.sReturnTypeShort == "float") {
                                                val1 = (float)kih.boxedValue;
                                            } else if (ehM.sReturnTypeShort == "int") {
                                                val1 = (int)kih.boxedValue;
                                            } else if (ehM.sReturnTypeShort == "string") {
                                                if (!float.TryParse((string)kih.boxedValue, out val1)) {
                                                    Debug.Log("string parse failed");
                                                }
                                            }
                                        }
                                    }
                                } else if (kih.action == kiAction.ModifyReturnValue) {
                                    if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                        if (kih.ModifyType_ShortName == "float") {
                                            val1 = (float)kih.boxedValue;
                                        } else if (kih.ModifyType_ShortName == "int") {
                                            val1 = (float)kih.boxedValue;
                                        } else if (kih.ModifyType_ShortName == "string") {
                                            if (!float.TryParse((string)kih.boxedValue, out val1)) {
                                                Debug.Log("string parse failed");
                                            }
                                        }
                                    }
                                }

                                if (ime.entryToUse2_ListIndex == 0) {
                                    val2 = (float)ent2Val;
                                } else if (kih2.action == kiAction.GetVariable) {
                                    if (kih2.Variable_Index > 0) {
                                    galneZo.EHVariable ehV = kih2.ehVariables[kih2.Variable_Index];
                                    if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                            if (ehV.sTypeShort == "float") {
                                                val2 = (float)kih2.boxedValue;
                                            } else if (ehV.sTypeShort == "int") {
                                                val2 = (int)kih2.boxedValue;
                                            } else if (ehV.sTypeShort == "string") {
                                                if (!float.TryParse((string)kih2.boxedValue, out val2)) {
                                                    Debug.Log("string parse failed ent2");
                                                }
                                            }
                                        }
                                    }

                                } else if (kih2.action == kiAction.CallFunction) {
                                    if (kih2.Method_Index > 0) {
                                        galneZo.EHMethod ehM = kih2.ehMethods[kih2.Method_Index];
                                        if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                            if (ehM.sReturnTypeShort == "float") {
                                                val2 = (float)kih2.boxedValue;
                                            } else if (ehM.sReturnTypeShort == "int") {
                                                val2 = (int)kih2.boxedValue;
                                            } else if (ehM.sReturnTypeShort == "string") {
                                                if (!float.TryParse((string)kih2.boxedValue, out val2)) {
                                                    Debug.Log("string parse failed");
                                                }
                                            }
                                        }
                                    }
                                } else if (kih2.action == kiAction.ModifyReturnValue) {
                                    if (ime.mod == Modification.Add || ime.mod == Modification.Subtract || ime.mod == Modification.Multiply || ime.mod == Modification.Divide) {
                                        if (kih2.ModifyType_ShortName == "float") {
                                            val2 = (float)kih2.boxedValue;
                                        } else if (kih2.ModifyType_ShortName == "int") {
                                            val2 = (float)kih2.boxedValue;
                                        } else if (kih2.ModifyType_ShortName == "string") {
                                            if (!float.TryParse((string)kih2.boxedValue, out val2)) {
                                                Debug.Log("string parse failed");
                                            }
                                        }
                                    }
                                }

                                // Division by zero leaves the result at 0.
                                if (ime.mod == Modification.Add) {
                                    calcVal = val1 + val2;
                                } else if (ime.mod == Modification.Subtract) {
                                    calcVal = val1 - val2;
                                } else if (ime.mod == Modification.Multiply) {
                                    calcVal = val1 * val2;
                                } else if (ime.mod == Modification.Divide) {
                                    if (val2 != 0) {
                                        calcVal = val1 / val2;
                                    }
                                }

                                //  Save Value
                                ime.boxedValue = calcVal;
                            }
                        } else {
                            // Get and SetVariable: resolve the component type and field, then read
                            // or write the field.
                            if (ime.Target == null) {
                                Debug.LogWarning("kissImage Event Handler " + (j + 1) + ": Target is NULL");
                            } else {

                                if (ime.COMP_Names.Count < 2) continue;
                                string sComponent = ime.COMP_Names[ime.COMP_Index];
                                Type typeComp;
                                if (sComponent == "GameObject") {
                                    typeComp = typeof(GameObject);
                                } else {
                                    typeComp = Type.GetType(sComponent);
                                }

                                if (typeComp == null) {
                                    typeComp = Type.GetType(sComponent + ", Assembly-CSharp");
                                    if (typeComp == null) {
                                        Debug.LogWarning("Input Handling for '" + img.name + "' " + mht.ToString() + ":  Component '" + sComponent + "' Not Found! Aborting.  Make sure its a C# Script!", img);
                                        break;
                                    }
                                }


                                // Variable_Index 0 means no field chosen, and the entry is
                                // skipped.
                                if (ime.Variable_Index != 0) {
                                    if (ime.Variable_Index > 0) {
                                        if (ime.ehVariables.Count == 0) {
                                            ime.RePopulate_Variables();
                                        }
                                    }
                                    galneZo.EHVariable ehV = ime.ehVariables[ime.Variable_Index];
                                //  Verify current ehVariable sName is matching the current Variable_Index:
                                string sFieldName = ehV.sName;

                                    // Type.GetField(string) finds public fields by name.
                                    FieldInfo fieldInfo = typeComp.GetField(sFieldName);
                                    object oC = GetComponentCached(img, sComponent, ime.Target);

                                    //  Wish there was a simpler way, but we have to do it this way to prevent crash AND let 
                                    //  any unknown exceptions get logged visually!
                                    try {
                                        // GetVariable reads the field and keeps the value only
                                        // when SaveReturnVal is set.
                                        if (ime.action == kiAction.GetVariable) {
                                            //  SUPPORT GET VARIABLE
                                            object fieldval = fieldInfo.GetValue(oC);
                                            if (ime.SaveReturnVal) {
                                                ime.boxedValue = fieldval;
                                            }
                                        } else if (ime.action == kiAction.SetVariable) {
                                            //  SUPPORT SET VARIABLE
                                            if (ime.operation == Operation.SetToCustomValue) {
                                                // SetVariable builds boxedValue from a literal or
                                                // from another entry, then writes it. When a parse
                                                // fails, boxedValue keeps its previous value, and
                                                // that value is written.
                                                if (ehV.isEnum) {
                                                    //  Convert enumstring variable to Type
                                                    Type tEnum = Type.GetType(ehV.sType);
                                                    if (tEnum == null) {
                                                        tEnum = Type.GetType(ehV.sType + ", Assembly-CSharp");
                                                    }
                                                    if (tEnum != null) {
                                                        object o = Enum.Parse(tEnum, ime.strValue);
                                                        ime.boxedValue = o;
                                                    }
                                                } else {
                                                    switch (ehV.sTypeShort) {
                                                        case "int":
                                                            int iVal = 0;
                                                            if (int.TryParse(ime.strValue, out iVal)) {
                                                                ime.boxedValue = iVal;
                                                            }
                                                            break;
                                                        case "float":
                                                            float fVal = 0;
                                                            if (float.TryParse(ime.strValue, out fVal)) {
                                                                ime.boxedValue = fVal;
                                                            }
                                                            break;
                                                        case "string":
                                                            ime.boxedValue = ime.strValue;
                                                            break;
                                                        case "bool":
                                                            bool bVal = false;
                                                            if (bool.TryParse(ime.strValue, out bVal)) {
                                                                ime.boxedValue = bVal;
                                                            }
                                                            break;
                                                        default:

                                                            break;
                                                    }
                                                }
                                            } else if (ime.operation == Operation.SetToEntryReturnValue) {
                                                kissInputHandlerEntry kih = mh.list[ime.entryToUse];
                                                if (kih.SaveReturnVal) {
                                                    bool isFound = false;
                                                    string val2Conv = "";
                                                    if (kih.action == kiAction.GetVariable) {
                                                        //  GET VARIABLE
                                                        galneZo.EHVariable ehV2 = kih.ehVariables[kih.Variable_Index];
                                                        if (ehV2.sTypeShort == "string") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehV2.sTypeShort == "int") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehV2.sTypeShort == "float") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehV2.sTypeShort == "bool") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        }
                                                    } else if (kih.action == kiAction.CallFunction) {
                                                        //  INVOKE METHOD
                                                        galneZo.EHMethod ehM2 = kih.ehMethods[kih.Method_Index];
                                                        if (ehM2.sReturnTypeShort == "string") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehM2.sReturnTypeShort == "int") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehM2.sReturnTypeShort == "float") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (ehM2.sReturnTypeShort == "bool") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        }
                                                    } else if (kih.action == kiAction.ModifyReturnValue) {
                                                        //  MODIFY RETURN VALUE
                                                        if (kih.ModifyType_ShortName == "string") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (kih.ModifyType_ShortName == "int") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        } else if (kih.ModifyType_ShortName == "float") {

                                                            if (ehV.sTypeShort == "int") {
                                                                float floatValue = (float)kih.boxedValue;
                                                                int round = Mathf.RoundToInt(floatValue);
                                                                val2Conv = round.ToString();
                                                            } else {
                                                                val2Conv = kih.boxedValue.ToString();
                                                            }

                                                            isFound = true;
                                                        } else if (kih.ModifyType_ShortName == "bool") {
                                                            val2Conv = kih.boxedValue.ToString();
                                                            isFound = true;
                                                        }
                                                    }

                                                    if (isFound) {
                                                        if (ehV.sTypeShort == "string") {
                                                            string strConv = val2Conv;
                                                            ime.boxedValue = strConv;
                                                        } else if (ehV.sTypeShort == "int") {
                                                            int intConv = 0;
                                                            bool parseResult = int.TryParse(val2Conv, out intConv);
                                                            if(parseResult == true) {
                                                                ime.boxedValue = intConv;
                                                            }
                                                        } else if (ehV.sTypeShort == "float") {
                                                            float floatConv = 0;
                                                            bool parseResult = float.TryParse(val2Conv, out floatConv);
                                                            if (parseResult == true) {
                                                                ime.boxedValue = floatConv;
                                                            }
                                                        } else if (ehV.sTypeShort == "bool") {
                                                            bool boolConv = false;
                                                            bool parseResult = bool.TryParse(val2Conv, out boolConv);
                                                            if (parseResult == true) {
                                                                ime.boxedValue = boolConv;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Runs on every SetVariable, whichever operation
                                            // filled boxedValue.
                                            fieldInfo.SetValue(oC, ime.boxedValue);
                                        }
                                    } catch (Exception ex) {
                                        // Field errors are logged as errors, and the next entry
                                        // still runs.
                                        Debug.LogError("Event Handler on Object `" + img.name + "` from Entry: `" + (j + 1) + ") " + ime.Title + "'    caused an Error: " + ex.Message, img);
                                    }

                                }

                            }
                        }
                    }//  if (ime.isActive
                }
            }
        }
    }//  MouseHandlerType

}
