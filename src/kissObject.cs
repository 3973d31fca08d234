/*
 * Keeps the size, position, pivot, margin, padding, alignment and clipping settings of one UI
 * element on a Unity component, and turns them into a width, a height and a Transform local
 * position. Property setters raise a shared dirty flag and change events, and a few of them also
 * start a recalculation. Sizing and positioning choose a path by the parent's kind: no parent
 * (measured against the game view), a layout parent, or a regular parent. They then call static
 * methods on the typed subclass picked by ObjectType. Layout placement uses the parent's tempPos
 * as a cursor, so each call depends on the cursor left behind by the previous sibling.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using galneZo;

    /// <summary>
    /// The typed behaviour (image, group, layout, camera, text) is reached by casting this instance
    /// after testing ObjectType. The casts yield a usable object only when ObjectType matches the
    /// real subclass; a mismatch gives null and the static calls receive null.
    /// </summary>
    public class kissObject : MonoBehaviour {
        #region // Public Delegators
        /// <summary>
        /// Per-instance hooks with no arguments. OnPosOffsetChanged is raised by the positioning
        /// methods and by PosOffset_CheckForChange whenever the offset's x or y differs from
        /// PosOffsetLast, and that code then copies the offset into PosOffsetLast.
        /// </summary>
        public delegate void del_OnPosChanged();
        public del_OnPosChanged OnPosChanged;
        public delegate void del_OnPosOffsetChanged();
        public del_OnPosOffsetChanged OnPosOffsetChanged;
        public delegate void del_OnSizeChanged();
        public del_OnSizeChanged OnSizeChanged;
        public delegate void del_OnAlignmentChanged();
        public del_OnAlignmentChanged OnAlignmentChanged;
        public delegate void del_OnMarginsChanged();
        public del_OnMarginsChanged OnMarginsChanged;
        public delegate void del_OnPaddingChanged();
        public del_OnPaddingChanged OnPaddingChanged;
        public delegate void del_OnVisibilityChanged();
        public del_OnVisibilityChanged OnVisibilityChanged;
        public delegate void del_OnClippingChanged();
        public del_OnClippingChanged OnClippingChanged;
        /// <summary>
        /// The Style setter raises this with the previous and the new style, after it has raised
        /// OnPropertyChanged for the same change.
        /// </summary>
        public delegate void del_OnStyleChanged(kissStyle oldStyle, kissStyle newStyle);
        public del_OnStyleChanged OnStyleChanged;
        public delegate void del_OnChildAdded(kissObject ko, kissObject child_ko);
        public del_OnChildAdded OnChildAdded;
        public delegate void del_OnChildRemoved(kissObject ko, kissObject child_ko);
        public del_OnChildRemoved OnChildRemoved;
        public delegate void del_OnObjectCreated(kissObject ko);
        public delegate void del_OnObjectDestroyed(kissObject ko);
        public delegate void del_OnParentChanged(kissObject ko, kissObject oldParent, kissObject newParent);
        public delegate void del_OnSiblingIndexChanged(kissObject ko, int oldIndex, int newIndex);
        /// <summary>
        /// These hooks are static, so one handler receives calls for every kissObject that raises
        /// them. ParentTo raises OnParentChanged. The three SetSibling methods raise
        /// OnSiblingIndexChanged only when the index really moved.
        /// </summary>
        public static kissObject.del_OnObjectCreated OnObjectCreated = null;
        public static kissObject.del_OnObjectDestroyed OnObjectDestroyed = null;
        public static kissObject.del_OnParentChanged OnParentChanged = null;
        public static kissObject.del_OnSiblingIndexChanged OnSiblingIndexChanged = null;
        public delegate void del_OnScriptAttached(kissObject ko);
        public del_OnScriptAttached OnScriptAttached;
        public delegate void del_OnScriptDetached(kissObject ko);
        public del_OnScriptDetached OnScriptDetached;
        /// <summary>
        /// Raised by the public property setters with the property's name as a string, and only
        /// when the new value differs from the stored one.
        /// </summary>
        public delegate void del_OnPropertyChanged(kissObject ko, string Name);
        public del_OnPropertyChanged OnPropertyChanged;

        #endregion

        #region // Internal Delegators
        /// <summary>
        /// Internal hooks. The setters of the bookkeeping properties (the *Last values, outline
        /// flags, expand count, prefab type and project-asset flag) report through
        /// OnInternalPropertyChanged, which keeps them out of the public OnPropertyChanged stream.
        /// </summary>
        internal delegate void del_OnValidated(kissObject ko);
        internal del_OnValidated OnValidated;
        internal delegate void del_OnNameChanged(kissObject ko, string oldName, string newName);
        internal del_OnNameChanged OnNameChanged;
        internal delegate void del_OnInternalPropertyChanged(kissObject ko, string Name);
        internal del_OnInternalPropertyChanged OnInternalPropertyChanged;
        #endregion

        /// <summary>
        /// Update_Size_InRegular handles ExpandToFill, CustomSize, ContentSize and Percentage for
        /// any element type. Text measures text elements and, for images, takes the atlas size.
        /// AspectRatio has no branch there, so an element in that mode keeps its stored size. The
        /// explicit numbers are what serialization stores, so reordering the members would not
        /// change saved data.
        /// </summary>
        public enum ResizeTo : int {
            ExpandToFill = 0,
            CustomSize = 1,
            ContentSize = 2,
            Percentage = 3,
            AspectRatio = 4,
            Text = 20,
        }

        #region // Serialized Variables
        /// <summary>
        /// Fields ending in Last hold the value seen at the previous pass, so a later comparison
        /// can tell whether something changed. Their properties report through the internal event
        /// rather than the public one.
        /// </summary>
        [SerializeField] string _version;
        [SerializeField] int    _width;
        [SerializeField] int    _widthLast;
        [SerializeField] int    _widthMin;
        /// <summary>
        /// Read as a percentage out of 100: 50 gives half of the parent's inner size in
        /// Update_Size_InRegular.
        /// </summary>
        [SerializeField] float  _widthPercent ;
        [SerializeField] int    _height;
        [SerializeField] int    _heightLast;
        [SerializeField] int    _heightMin;
        [SerializeField] float  _heightPercent;
        [SerializeField] AlignVerti _pivotVerti;
        [SerializeField] AlignHori  _pivotHori;
        [SerializeField] AlignVerti _posAlignVerti;
        [SerializeField] AlignHori  _posAlignHori;
        [SerializeField] ResizeTo _resizeWidthTo;
        [SerializeField] ResizeTo _resizeHeightTo;
        /// <summary>
        /// How deep the element sits in the hierarchy. ResizedByContent_GetRefreshObject picks the
        /// listed element with the smallest value.
        /// </summary>
        [SerializeField] int    _levelsDeep;
        [SerializeField] int    _siblingIndex;
        [SerializeField] int    _siblingIndexLast;
        [SerializeField] bool   _hideChildren;
        [SerializeField] bool   _hideChildrenLast;
        [SerializeField] bool   _clipChildren;
        [SerializeField] bool   _clipChildrenLast;
        [SerializeField] bool   _clipWithPadding;
        [SerializeField] bool   _clipBackgroundsWithPadding;
        [SerializeField] bool   _showParentOutline = false;
        [SerializeField] bool   _showSiblingsOutline = false;
        [SerializeField] bool   _showChildrenOutline = false;
        [SerializeField] int    _hierarchyExpandCount = 0;
        [SerializeField] int    _prefabType;
        [SerializeField] int    _childCountLast;
        [SerializeField] int    _instanceID;
        /// <summary>
        /// Not serialized, so after a reload the fallback branch of the Style getter returns null
        /// until a style is assigned again.
        /// </summary>
        [System.NonSerialized] kissStyle _styleLast;
        [System.NonSerialized] kissStyle _style;

        /// <summary>
        /// Default upper bounds read by WidthClamp and HeightClamp. A bound of zero or less is
        /// treated there as 100000, which means no practical limit.
        /// </summary>
        [SerializeField] int    _widthMax = 1920;
        [SerializeField] bool   _width_IsStyled = true;
        [SerializeField] bool   _widthMinMax_IsStyled = true;

        [SerializeField] int    _heightMax = 1080;
        [SerializeField] bool   _height_IsStyled = true;
        [SerializeField] bool   _heightMinMax_IsStyled = true;

        [SerializeField] Vector3 _pos = new Vector3();
        [SerializeField] bool   _pos_IsStyled = true;
        [SerializeField] Vector3 _posOff = new Vector3();
        [SerializeField] bool   _posOffset_IsStyled = true;
        /// <summary>
        /// Not serialized, so after deserialization this starts at zero. A stored nonzero offset
        /// then differs from it, and the first OnValidate treats the offset as changed and
        /// recalculates the position.
        /// </summary>
        Vector3 _posOffLast = new Vector3();

        [SerializeField] Vector3 _rot = new Vector3();
        [SerializeField] bool   _rot_IsStyled = true;

        [SerializeField] Vector3 _pivot = new Vector3();
        [SerializeField] bool   _pivotHoriVerti_IsStyled = true;
        [SerializeField] Vector3 _pivotOffset = new Vector3();
        [SerializeField] bool   _pivotOffset_IsStyled = true;

        /// <summary>
        /// Margin is space the element keeps around itself, and padding is space it keeps inside
        /// for its children. The sizing and positioning code subtracts the parent's padding and the
        /// child's margin from the available area.
        /// </summary>
        [SerializeField] kissSides _margin = new kissSides();
        [SerializeField] kissSides _marginLast = new kissSides();
        [SerializeField] bool   _margin_IsStyled = true;
        [SerializeField] kissSides _padding = new kissSides();
        [SerializeField] kissSides _paddingLast = new kissSides();
        [SerializeField] bool   _padding_IsStyled = true;

        [SerializeField] bool   _posAlignHoriVerti_IsStyled = true;
        [SerializeField] bool   _hideChildren_IsStyled = true;

        [SerializeField] bool   _clipChildren_IsStyled = true;

        [SerializeField] bool   _hideTransform = true;

        [SerializeField] bool   _ParentAtRuntime = true;

        /// <summary>
        /// Scratch vector that a parent owns while its children are placed. In layouts it is a
        /// running cursor, and elsewhere it holds an intermediate position. Every child placement
        /// writes it, so placements of two different child sets under one parent must not
        /// interleave.
        /// </summary>
        internal Vector3 tempPos;
        internal Transform ParentLast;
        [SerializeField] public Transform RuntimeReParentTo;
        [SerializeField] public bool doRuntimeReParent;
        [SerializeField] internal bool OnStart_RecalcChildren;
        [SerializeField] public float DepthInHierarchy;
        [SerializeField] public float DepthOfTopChild;
        [SerializeField] public int currentlyAttachedComponentCount;
        [SerializeField] public int lastAttachedComponentCount;
        /// <summary>
        /// ResizedByContent_RefreshEnd sets this back to false on every element listed in
        /// ResizedByContent.
        /// </summary>
        internal bool dontReSize;
        /// <summary>
        /// Index of the child a layout is placing at the moment. The layout methods add spacing
        /// after a child only while Child_Index is below the last child index, so the final child
        /// gets no trailing spacing.
        /// </summary>
        internal int Child_Index;

        #endregion


        #region // Array Fields
        [SerializeField] internal List<kissObject> FoundFromTemplate = new List<kissObject>();
        [SerializeField] internal string lastName = "";
        /// <summary>
        /// Elements whose size follows this one's content. Refresh and the ResizedByContent_Refresh
        /// methods walk this list and read each entry's obj and its LevelsDeep.
        /// </summary>
        [SerializeField] internal List<kissResizedByContent> ResizedByContent = new List<kissResizedByContent>();
        /// <summary>
        /// Registry of extra components attached to the element. Lookups compare the stored type
        /// exactly, and the child and parent searches treat an entry with a null type as destroyed
        /// and prune it.
        /// </summary>
        [SerializeField] public List<kissComponentInfo> otherComponents = new List<kissComponentInfo>();
        #endregion


        #region // Custom Properties
        /// <summary>
        /// Every plain property here follows one pattern. It computes the comparison before
        /// writing, ORs the result into Changed (so setters only ever raise the dirty flag), writes
        /// the field, and raises the event only when the value differed. Assigning the same value
        /// twice therefore raises one event.
        /// </summary>
        public string Version {
            get { return _version; }
            set { bool Changed = (_version != value);
                  this.Changed = this.Changed || (Changed);
                _version = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Version"); }
            }
        }
        public int Width {
            get { return _width; }
            set { bool Changed = (_width != value);
                  this.Changed = this.Changed || (Changed);
                _width = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Width"); }
            }
        }
        internal int WidthLast {
            get { return _widthLast; }
            set { bool Changed = (_widthLast != value);
                  this.Changed = this.Changed || (Changed);
                _widthLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "WidthLast"); }
            }
        }
        public int WidthMin {
            get { return _widthMin; }
            set { bool Changed = (_widthMin != value);
                  this.Changed = this.Changed || (Changed);
                _widthMin = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "WidthMin"); }
            }
        }
        public int WidthMax {
            get { return _widthMax; }
            set { bool Changed = (_widthMax != value);
                  this.Changed = this.Changed || (Changed);
                _widthMax = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "WidthMax"); }
            }
        }
        public float WidthPercent {
            get { return _widthPercent; }
            set { bool Changed = (_widthPercent != value);
                  this.Changed = this.Changed || (Changed);
                _widthPercent = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "WidthPercent"); }
            }
        }
        public bool Width_IsStyled {
            get { return _width_IsStyled; }
            set { bool Changed = (_width_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _width_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Width_IsStyled"); }
            }
        }
        public bool WidthMinMax_IsStyled {
            get { return _widthMinMax_IsStyled; }
            set { bool Changed = (_widthMinMax_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _widthMinMax_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "WidthMinMax_IsStyled"); }
            }
        }
        public int Height {
            get { return _height; }
            set { bool Changed = (_height != value);
                  this.Changed = this.Changed || (Changed);
                _height = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Height"); }
            }
        }
        internal int HeightLast {
            get { return _heightLast; }
            set { bool Changed = (_heightLast != value);
                  this.Changed = this.Changed || (Changed);
                _heightLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "HeightLast"); }
            }
        }
        public int HeightMin {
            get { return _heightMin; }
            set { bool Changed = (_heightMin != value);
                  this.Changed = this.Changed || (Changed);
                _heightMin = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "HeightMin"); }
            }
        }
        public int HeightMax {
            get { return _heightMax; }
            set { bool Changed = (_heightMax != value);
                  this.Changed = this.Changed || (Changed);
                _heightMax = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "HeightMax"); }
            }
        }
        public float HeightPercent {
            get { return _heightPercent; }
            set { bool Changed = (_heightPercent != value);
                  this.Changed = this.Changed || (Changed);
                _heightPercent = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "HeightPercent"); }
            }
        }
        public bool Height_IsStyled {
            get { return _height_IsStyled; }
            set { bool Changed = (_height_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _height_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Height_IsStyled"); }
            }
        }
        public bool HeightMinMax_IsStyled {
            get { return _heightMinMax_IsStyled; }
            set { bool Changed = (_heightMinMax_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _heightMinMax_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "HeightMinMax_IsStyled"); }
            }
        }
        /// <summary>
        /// Corner position relative to the parent's coordinate frame, before pivot and offset are
        /// applied. The positioning methods write it and then add Pivot minus PivotOffset and
        /// PosOffset to get Tran.localPosition.
        /// </summary>
        public Vector3 Pos {
            get { return _pos; }
            set { bool Changed = (_pos != value);
                  this.Changed = this.Changed || (Changed);
                _pos = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Pos"); }
            }
        }
        public bool Pos_IsStyled {
            get { return _pos_IsStyled; }
            set { bool Changed = (_pos_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _pos_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Pos_IsStyled"); }
            }
        }
        /// <summary>
        /// The only offset setter that recalculates layout itself. The plain PosOffsetX, PosOffsetY
        /// and PosOffsetZ setters and the SetPosOffset methods store a value and do nothing more.
        /// </summary>
        public Vector3 PosOffset {
            get { return _posOff; }
            set {
                bool Changed = (_posOff != value);
                this.Changed = this.Changed || (Changed);
                // Compares by vector length, so recalculation is skipped entirely when the new
                // value equals the stored one.
                bool shouldUpdate = ((_posOff - value).magnitude != 0);
                if (shouldUpdate) {
                    // The value is stored first, and x and y are rounded only when they differ
                    // from PosOffsetLast. For example (3.4, 2, 0) against a last value of (0, 0,
                    // 0) is stored as (3, 2, 0). A change in z alone is stored without rounding or
                    // recalculation.
                    _posOff = value;
                    // detect change
                    if (PosOffsetLast.x != _posOff.x || PosOffsetLast.y != _posOff.y)
                    {
                        // set last new
                        _posOff = new Vector3(Mathf.Round(_posOff.x), Mathf.Round(_posOff.y), _posOff.z);

                        // Only the five known types are recalculated; other types just keep the
                        // stored value. PosOffsetLast is not updated here, so the next positioning
                        // pass or PosOffset_CheckForChange still sees the difference and raises
                        // OnPosOffsetChanged.
                        if (ObjectType == kissObjectType.Image)
                        {
                            kissImage.ReCalculate_Position(this as kissImage);
                            kissImage.ReCalculate_Children_Clipping(this as kissImage);
                        }
                        else if (ObjectType == kissObjectType.Group)
                        {
                            kissGroup.ReCalculate_Position(this as kissGroup);
                            kissGroup.ReCalculate_Children_Clipping(this as kissGroup);
                        }
                        else if (ObjectType == kissObjectType.Layout)
                        {
                            kissLayout.ReCalculate_Position(this as kissLayout);
                            kissLayout.ReCalculate_Children_Clipping(this as kissLayout);
                        }
                        else if (ObjectType == kissObjectType.Camera)
                        {
                            // Camera and text elements have no child-clipping recalculation on
                            // this path, only the position.
                            kissCamera.ReCalculate_Position(this as kissCamera);
                        }
                        else if (ObjectType == kissObjectType.Text)
                        {
                            kissText.ReCalculate_Position(this as kissText);
                        }
                    }
                }
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosOffset"); }
            }
        }
        public bool PosOffset_IsStyled {
            get { return _posOffset_IsStyled; }
            set { bool Changed = (_posOffset_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _posOffset_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosOffset_IsStyled"); }
            }
        }
        /// <summary>
        /// The change test uses the unrounded input, so setting 3.2 over a stored 3 raises a change
        /// event although 3 is stored again. No layout recalculation runs from these three setters.
        /// </summary>
        public float PosOffsetX {
            get { return _posOff.x; }
            set { bool Changed = (_posOff.x != value);
                  this.Changed = this.Changed || (Changed);
                _posOff.x = Mathf.Round(value);
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosOffsetX"); }
            }
        }
        public float PosOffsetY {
            get { return _posOff.y; }
            set { bool Changed = (_posOff.y != value);
                  this.Changed = this.Changed || (Changed);
                _posOff.y = Mathf.Round(value);
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosOffsetY"); }
            }
        }
        public float PosOffsetZ {
            get { return _posOff.z; }
            set { bool Changed = (_posOff.z != value);
                  this.Changed = this.Changed || (Changed);
                // Z keeps one decimal place: 2.34 becomes 23.4, which rounds to 23 and gives 2.3.
                // Unity's Mathf.Round sends a .5 value to the even integer, so 0.25 becomes 2.5,
                // then 2, then 0.2.
                _posOff.z = Mathf.Round(value*10.0f) / 10.0f;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosOffsetZ"); }
            }
        }
        /// <summary>
        /// The offset seen the last time a change was handled. Only its x and y are compared when
        /// detecting changes, and z is merely copied along.
        /// </summary>
        internal Vector3 PosOffsetLast {
            get { return _posOffLast; }
            set { bool Changed = (_posOffLast != value);
                  this.Changed = this.Changed || (Changed);
                _posOffLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "PosOffsetLast"); }
            }
        }
        public Vector3 Rot {
            get { return _rot; }
            set { bool Changed = (_rot != value);
                  this.Changed = this.Changed || (Changed);
                _rot = value;
                // Writes the world rotation from Euler degrees on every assignment, even when the
                // value did not change. Only the event depends on the comparison.
                Tran.rotation = Quaternion.Euler(_rot.x, _rot.y, _rot.z);
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Rot"); }
            }
        }
        public bool Rot_IsStyled {
            get { return _rot_IsStyled; }
            set { bool Changed = (_rot_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _rot_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Rot_IsStyled"); }
            }
        }
        /// <summary>
        /// Pivot in pixels measured from the element's corner, not normalized. For a 200 by 100
        /// element with Center and Middle alignment the positioning methods set it to (100, 50).
        /// </summary>
        public Vector3 Pivot {
            get { return _pivot; }
            set { bool Changed = (_pivot != value);
                  this.Changed = this.Changed || (Changed);
                _pivot = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Pivot"); }
            }
        }
        public AlignVerti PivotAlignVerti {
            get { return _pivotVerti; }
            set { bool Changed = (_pivotVerti != value);
                  this.Changed = this.Changed || (Changed);
                _pivotVerti = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PivotAlignVerti"); }
            }
        }
        public AlignHori PivotAlignHori {
            get { return _pivotHori; }
            set { bool Changed = (_pivotHori != value);
                  this.Changed = this.Changed || (Changed);
                _pivotHori = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PivotAlignHori"); }
            }
        }
        public bool PivotHoriVerti_IsStyled {
            get { return _pivotHoriVerti_IsStyled; }
            set { bool Changed = (_pivotHoriVerti_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _pivotHoriVerti_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PivotHoriVerti_IsStyled"); }
            }
        }
        /// <summary>
        /// Subtracted from Pivot wherever the local position is built, so it moves the transform
        /// origin back toward the corner by this many pixels.
        /// </summary>
        public Vector3 PivotOffset {
            get { return _pivotOffset; }
            set { bool Changed = (_pivotOffset != value);
                  this.Changed = this.Changed || (Changed);
                _pivotOffset = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PivotOffset"); }
            }
        }
        public bool PivotOffset_IsStyled {
            get { return _pivotOffset_IsStyled; }
            set { bool Changed = (_pivotOffset_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _pivotOffset_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PivotOffset_IsStyled"); }
            }
        }
        public kissSides Margin {
            get { return _margin; }
            set { bool Changed = (_margin != value);
                  this.Changed = this.Changed || (Changed);
                _margin = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Margin"); }
            }
        }
        internal kissSides MarginLast {
            get { return _marginLast; }
            set { bool Changed = (_marginLast != value);
                  this.Changed = this.Changed || (Changed);
                _marginLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "MarginLast"); }
            }
        }
        public bool Margin_IsStyled {
            get { return _margin_IsStyled; }
            set { bool Changed = (_margin_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _margin_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Margin_IsStyled"); }
            }
        }
        public kissSides Padding {
            get { return _padding; }
            set { bool Changed = (_padding != value);
                  this.Changed = this.Changed || (Changed);
                _padding = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Padding"); }
            }
        }
        internal kissSides PaddingLast {
            get { return _paddingLast; }
            set { bool Changed = (_paddingLast != value);
                  this.Changed = this.Changed || (Changed);
                _paddingLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "PaddingLast"); }
            }
        }
        public bool Padding_IsStyled {
            get { return _padding_IsStyled; }
            set { bool Changed = (_padding_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _padding_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Padding_IsStyled"); }
            }
        }
        public AlignVerti PosAlignVerti {
            get { return _posAlignVerti; }
            set { bool Changed = (_posAlignVerti != value);
                  this.Changed = this.Changed || (Changed);
                _posAlignVerti = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosAlignVerti"); }
            }
        }
        public AlignHori PosAlignHori {
            get { return _posAlignHori; }
            set { bool Changed = (_posAlignHori != value);
                  this.Changed = this.Changed || (Changed);
                _posAlignHori = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosAlignHori"); }
            }
        }
        public bool PosAlignHoriVerti_IsStyled {
            get { return _posAlignHoriVerti_IsStyled; }
            set { bool Changed = (_posAlignHoriVerti_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _posAlignHoriVerti_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "PosAlignHoriVerti_IsStyled"); }
            }
        }
        /// <summary>
        /// Set only while a new kissNode is being built, so a Node read made during that
        /// construction returns the still-null field instead of building another node.
        /// </summary>
        bool _node_inDiscovery = false;
        kissNode _node;
        public kissNode Node {
            // Creates the node on first read. A queued child rediscovery has its flag cleared
            // before ReDiscoverChildren runs, so a Node read made from inside that call does not
            // start the rediscovery again.
            get { if (_node == null && !_node_inDiscovery) { _node_inDiscovery = true; _node = new kissNode(this); _node_inDiscovery = false; }
                  if (_node != null && !_node_inDiscovery) {
                      if (_node.Queue_ReDiscoverChildren) {
                          _node.Queue_ReDiscoverChildren = false;
                        _node.ReDiscoverChildren();
                    }
                }
                return _node;
            }
            set{
                if (_node != null && !_node_inDiscovery) {
                    // Before the node is replaced, any rediscovery still queued on the old node is
                    // carried out. Here the flag is cleared after the call, the reverse of the
                    // getter's order.
                    if (_node.Queue_ReDiscoverChildren) { _node.ReDiscoverChildren(); _node.Queue_ReDiscoverChildren = false; }
                }
                bool Changed = (_node != value);
                this.Changed = this.Changed || (Changed);
                _node = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Node"); }
            }
        }
        public ResizeTo ResizeWidthTo {
            get { return _resizeWidthTo; }
            set{ bool Changed = (_resizeWidthTo != value);
                  this.Changed = this.Changed || (Changed);
                _resizeWidthTo = value;
                if (Changed) {
                    // need special resize checking for groups within layouts
                    if (_resizeWidthTo == ResizeTo.ContentSize) {
                        kissUtility.RemoveResizedByContent(this);
                        kissUtility.AddResizedByContent(this);
                    }
                    if (OnPropertyChanged != null) { OnPropertyChanged(this, "ResizeWidthTo"); } }
            }
        }
        public ResizeTo ResizeHeightTo {
            get { return _resizeHeightTo; }
            set{ bool Changed = (_resizeHeightTo != value);
                  this.Changed = this.Changed || (Changed);
                _resizeHeightTo = value;
                if (Changed) {
                    // need special resize checking for groups within layouts
                    if (_resizeHeightTo == ResizeTo.ContentSize)
                    {
                        // Same re-registration as for the width axis. Setting either axis to
                        // ContentSize goes through these two calls.
                        kissUtility.RemoveResizedByContent(this);
                        kissUtility.AddResizedByContent(this);
                    }
                    if (OnPropertyChanged != null) { OnPropertyChanged(this, "ResizeHeightTo"); } }
            }
        }
        internal int LevelsDeep {
            get { return _levelsDeep; }
            set { bool Changed = (_levelsDeep != value);
                  this.Changed = this.Changed || (Changed);
                _levelsDeep = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "LevelsDeep"); }
            }
        }
        public int SiblingIndex {
            get { return _siblingIndex; }
            set { bool Changed = (_siblingIndex != value);
                  this.Changed = this.Changed || (Changed);
                _siblingIndex = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "SiblingIndex"); }
            }
        }
        internal int SiblingIndexLast {
            get { return _siblingIndexLast; }
            set { bool Changed = (_siblingIndexLast != value);
                  this.Changed = this.Changed || (Changed);
                _siblingIndexLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "SiblingIndexLast"); }
            }
        }
        public bool HideChildren {
            get { return _hideChildren; }
            set{ bool Changed = (_hideChildren!=value);
                  this.Changed = this.Changed || (Changed);
                _hideChildren = value;
                if (Changed) {
                    // Hides or shows the whole subtree below this transform before the event is
                    // raised, so listeners already see the new hidden state applied.
                    kissUtility.Children_SetHiddenBy(Tran, Tran, _hideChildren);
                    if (OnPropertyChanged != null) { OnPropertyChanged(this, "HideChildren"); }
                }
            }
        }
        internal bool HideChildrenLast {
            get { return _hideChildrenLast; }
            set { bool Changed = (_hideChildrenLast != value);
                  this.Changed = this.Changed || (Changed);
                _hideChildrenLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "HideChildrenLast"); }
            }
        }
        public bool HideChildren_IsStyled {
            get { return _hideChildren_IsStyled; }
            set { bool Changed = (_hideChildren_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _hideChildren_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "HideChildren_IsStyled"); }
            }
        }
        /// <summary>
        /// The clipping flags only store the value and notify; clipping is not recalculated from
        /// these setters.
        /// </summary>
        public bool ClipChildren {
            get { return _clipChildren; }
            set{ bool Changed = (_clipChildren!=value);
                  this.Changed = this.Changed || (Changed);
                _clipChildren = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ClipChildren"); } }
        }
        internal bool ClipChildrenLast {
            get { return _clipChildrenLast; }
            set { bool Changed = (_clipChildrenLast != value);
                  this.Changed = this.Changed || (Changed);
                _clipChildrenLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "ClipChildrenLast"); }
            }
        }
        public bool ClipChildren_IsStyled {
            get { return _clipChildren_IsStyled; }
            set { bool Changed = (_clipChildren_IsStyled != value);
                  this.Changed = this.Changed || (Changed);
                _clipChildren_IsStyled = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ClipChildren_IsStyled"); }
            }
        }
        public bool ClipWithPadding {
            get { return _clipWithPadding; }
            set{ bool Changed = (_clipWithPadding!=value);
                  this.Changed = this.Changed || (Changed);
                _clipWithPadding = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ClipWithPadding"); } }
        }
        public bool ClipBackgroundsWithPadding {
            get { return _clipBackgroundsWithPadding; }
            set{ bool Changed = (_clipBackgroundsWithPadding!=value);
                  this.Changed = this.Changed || (Changed);
                _clipBackgroundsWithPadding = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ClipBackgroundsWithPadding"); } }
        }
        internal bool HideTransform {
            get { return _hideTransform; }
            set { bool Changed = (_hideTransform != value);
                  this.Changed = this.Changed || (Changed);
                _hideTransform = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "HideTransform"); }
            }
        }
        internal bool ShowParentOutline {
            get { return _showParentOutline; }
            set { bool Changed = (_showParentOutline != value);
                  this.Changed = this.Changed || (Changed);
                _showParentOutline = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "ShowParentOutline"); }
            }
        }
        internal bool ShowSiblingsOutline {
            get { return _showSiblingsOutline; }
            set { bool Changed = (_showSiblingsOutline != value);
                  this.Changed = this.Changed || (Changed);
                _showSiblingsOutline = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "ShowSiblingsOutline"); }
            }
        }
        internal bool ShowChildrenOutline {
            get { return _showChildrenOutline; }
            set { bool Changed = (_showChildrenOutline != value);
                  this.Changed = this.Changed || (Changed);
                _showChildrenOutline = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "ShowChildrenOutline"); }
            }
        }
        internal int HierarchyExpandCount {
            get { return _hierarchyExpandCount; }
            set { bool Changed = (_hierarchyExpandCount != value);
                  this.Changed = this.Changed || (Changed);
                _hierarchyExpandCount = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "HierarchyExpandCount"); }
            }
        }
        internal int PrefabType {
            get { return _prefabType; }
            set { bool Changed = (_prefabType != value);
                  this.Changed = this.Changed || (Changed);
                _prefabType = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "PrefabType"); }
            }
        }
        internal int ChildCountLast {
            get { return _childCountLast; }
            set { bool Changed = (_childCountLast != value);
                  this.Changed = this.Changed || (Changed);
                _childCountLast = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "ChildCountLast"); }
            }
        }
        public int InstanceID {
            get { return _instanceID; }
            set { bool Changed = (_instanceID != value);
                  this.Changed = this.Changed || (Changed);
                _instanceID = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "InstanceID"); }
            }
        }
        public kissStyle Style {
            get { 
                // For the five known types the value comes from the subclass's own Style, not from
                // _style. An empty AssetPath or Path on that style is filled once from
                // GetAssetPath or GetResourcePath, so later reads skip the lookups. Any other type
                // falls back to _style.
                if (ObjectType == kissObjectType.Image ) {
                    kissImage img = this as kissImage;
                    if (img.Style != null) {
                        if (img.Style.AssetPath == "") { img.Style.AssetPath = img.Style.GetAssetPath(); }
                        if (img.Style.Path == "") { img.Style.Path = img.Style.GetResourcePath(); }
                    }
                    return img.Style;
                } else if (ObjectType == kissObjectType.Group ) {
                    kissGroup gro = this as kissGroup;
                    if (gro.Style != null) {
                        if (gro.Style.AssetPath == "") { gro.Style.AssetPath = gro.Style.GetAssetPath(); }
                        if (gro.Style.Path == "") { gro.Style.Path = gro.Style.GetResourcePath(); }
                    }
                    return gro.Style; 
                } else if (ObjectType == kissObjectType.Layout ) {
                    kissLayout lay = this as kissLayout;
                    if (lay.Style != null) {
                        if (lay.Style.AssetPath == "") { lay.Style.AssetPath = lay.Style.GetAssetPath(); }
                        if (lay.Style.Path == "") { lay.Style.Path = lay.Style.GetResourcePath(); }
                    }
                    return lay.Style; 
                } else if (ObjectType == kissObjectType.Camera ) {
                    kissCamera cam = this as kissCamera;
                    if (cam.Style != null) {
                        if (cam.Style.AssetPath == "") { cam.Style.AssetPath = cam.Style.GetAssetPath(); }
                        if (cam.Style.Path == "") { cam.Style.Path = cam.Style.GetResourcePath(); }
                    }
                    return cam.Style; 
                } else if (ObjectType == kissObjectType.Text ) {
                    kissText tex = this as kissText;
                    if (tex.Style != null) {
                        if (tex.Style.AssetPath == "") { tex.Style.AssetPath = tex.Style.GetAssetPath(); }
                        if (tex.Style.Path == "") { tex.Style.Path = tex.Style.GetResourcePath(); }
                    }
                    return tex.Style; 
                }
                return _style;
            }
            // _styleLast takes the previous value even when nothing changed, but the two events
            // fire only on a real change, first OnPropertyChanged and then OnStyleChanged with the
            // old and new style.
            set { bool Changed = (_style != value);
                  this.Changed = this.Changed || (Changed);
                _styleLast = _style;
                _style = value;
                if (Changed) {
                    if (OnPropertyChanged != null) { OnPropertyChanged(this, "Style"); }
                    if (OnStyleChanged != null) { OnStyleChanged(_styleLast, _style); }
                }
            }
        }
        bool _objectType_inDiscovery = false;
        internal kissObjectType _objectType;
        public kissObjectType ObjectType {
            get {
                // The type is resolved lazily from the transform while it is still NotChecked or
                // Unknown. The flag prevents recursion if that lookup reads ObjectType again.
                if (_objectType == kissObjectType.NotChecked || _objectType == kissObjectType.Unknown) {
                    if (!_objectType_inDiscovery) {
                        _objectType_inDiscovery = true;
                        Component c = null;
                        kissUtility.GetObjectType(Tran, ref _objectType, ref c);
                        _objectType_inDiscovery = false;
                    }
                }
                return _objectType; }
            // Assigning sets the type directly and stops the lazy lookup in the getter, unless the
            // assigned value is NotChecked or Unknown.
            set { bool Changed = (_objectType!=value);
                  this.Changed = this.Changed || (Changed);
                _objectType = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ObjectType"); }
            }
        }
        #endregion
        // gotta be serialized, otherwise datasources dont work
        [SerializeField] Transform _tran;
        /// <summary>
        /// Caches this.transform on first use. If reading it throws, a message is logged and the
        /// cache stays null, so the next read tries again.
        /// </summary>
        public Transform Tran {
            get { if (_tran == null) { try { _tran = this.transform; } catch { Debug.Log("/////"); } } return _tran; }
        }
        [SerializeField] Transform _parentTran;
        public Transform ParentTran {
            // Caches the transform parent found at first read. A later reparent done directly on
            // Tran is not seen here; ParentTo and this setter both refresh the cache.
            get { if (_parentTran == null) { _parentTran = Tran.parent; }
                return _parentTran;
            }
            // Reparents the transform and notifies listeners, but does not raise the Changed dirty
            // flag, unlike the other setters.
            set { bool Changed = (_parentTran!=value);
                if (Changed) { _parentTran = value; Tran.parent = _parentTran;
                    if (OnPropertyChanged != null) { OnPropertyChanged(this, "ParentTran"); } }
            }
        }
        [SerializeField] Transform _ParentRuntime;
        public bool ParentAtRuntime {
            get { return _ParentAtRuntime; }
            set { bool Changed = (_ParentAtRuntime != value);
                  this.Changed = this.Changed || (Changed);
                _ParentAtRuntime = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ParentAtRuntime"); }
            }
        }
        public Transform ParentRuntime {
            get { return _ParentRuntime; }
            set { bool Changed = (_ParentRuntime!=value);
                  this.Changed = this.Changed || (Changed);
                _ParentRuntime = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "ParentRuntime"); }
            }
        }
        [SerializeField] GameObject _template;
        public GameObject Template {
            get { return _template; }
            set { bool Changed = (_template!=value);
                  this.Changed = this.Changed || (Changed);
                _template = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "Template"); } }
        }
        [SerializeField] int    _templateIteration;
        public int TemplateIteration {
            get { return _templateIteration; }
            set { bool Changed = (_templateIteration != value);
                  this.Changed = this.Changed || (Changed);
                _templateIteration = value;
                if (Changed && OnPropertyChanged != null) { OnPropertyChanged(this, "TemplateIteration"); }
            }
        }
        [SerializeField] bool   _changed = false;
        /// <summary>
        /// Dirty flag. Setters only ever OR into it, so it stays true until something assigns false
        /// through this property.
        /// </summary>
        internal bool Changed {
            get { return _changed; }
            set {
                _changed = value;
            }
        }
        [SerializeField]	bool _isProjectAsset = false;
		/// <summary>
		/// Does not touch Changed. Update_Size reads this flag to leave a parentless project asset
		/// unsized.
		/// </summary>
		internal bool IsProjectAsset {
            get { return _isProjectAsset; }
            set { bool Changed = (_isProjectAsset != value);
                _isProjectAsset = value;
                if (Changed && OnInternalPropertyChanged != null) { OnInternalPropertyChanged(this, "IsProjectAsset"); }
            }
        }
        /// <summary>
        /// Only images and groups can be backgrounds. Any other type reads false, and an assignment
        /// to it is ignored.
        /// </summary>
        public bool IsBackground {
            get {
                bool b = false;
                if (ObjectType == kissObjectType.Image) {
                    b = (this as kissImage).IsBackground;
                }
                else if (ObjectType == kissObjectType.Group) {
                    b = (this as kissGroup).IsBackground;
                }
                return b;
            }
            set{
                bool isBack = value;
                if (ObjectType == kissObjectType.Image) {
                    (this as kissImage).IsBackground = isBack;
                }
                else if (ObjectType == kissObjectType.Group) {
                    (this as kissGroup).IsBackground = isBack;
                }
            }
        }


        #region // Custom Code
        void OnDestroy(){
        }
        /// <summary>
        /// Unity calls this when the script loads or an inspector value changes in the editor. It
        /// reconciles PosOffset with PosOffsetLast before OnValidated listeners run, so they see
        /// the settled offset.
        /// </summary>
        void OnValidate() {
            PosOffset_CheckForChange(false);

            if (OnValidated != null) {
                OnValidated(this);
            }
        }

        /// <summary>
        /// Instance wrapper; the static overload below does the work.
        /// </summary>
        public void Update_Size()
        {
            Update_Size(this);
        }

        /// <summary>
        /// Sizing depends on the parent. With no usable parent (null, NotChecked or Unknown), the element
        /// is sized against the game view, except for project assets, which are left as they are.
        /// Layout parents have their own rules, and everything else uses the regular parent rules.
        /// </summary>
        public static void Update_Size(kissObject ko)
        {
            // A null element is ignored, so callers may pass the result of a failed cast.
            if (ko == null)
                return;

            if (ko.Node.Parent == null || ko.Node.Parent.type == kissObjectType.Unknown || ko.Node.Parent.type == kissObjectType.NotChecked)
            {
                // the parent is only optional for the project assets
                // i.e. when we dont have a parent, AND we're not a project asset
                if (!ko.IsProjectAsset) {
                    Update_Size_InNothing(ko);
                }
                return;
            }
            else if (ko.Node.Parent.type == kissObjectType.Layout)
            {
                Update_Size_InLayout(ko);
                return;
            }

            // Reached for any resolved parent that is not a layout, including camera, image, group
            // and text parents.
            Update_Size_InRegular(ko);
        }
        /// <summary>
        /// Sizes an element that has no usable parent by its own type. An element of any other type
        /// is left as it is.
        /// </summary>
        internal static void Update_Size_InNothing(kissObject ko)
        {
            if (ko.ObjectType == kissObjectType.Camera) {
                kissCamera.Camera_InNothing_SetSize((ko as kissCamera));
                return;
            }
            if (ko.ObjectType == kissObjectType.Group) {
                kissGroup.Group_InNothing_SetSize((ko as kissGroup));
                return;
            }
            if (ko.ObjectType == kissObjectType.Layout) {
                kissLayout.Layout_InNothing_SetSize((ko as kissLayout));
                return;
            }
            if (ko.ObjectType == kissObjectType.Image) {
                kissImage.Image_InNothing_SetSize((ko as kissImage));
                return;
            }
            if (ko.ObjectType == kissObjectType.Text) {
                kissText.Text_InNothing_SetSize((ko as kissText));
                return;
            }
        }
        /// <summary>
        /// Camera children are not sized on this path. The parent is cast to kissLayout, which
        /// holds because Update_Size sends only layout-parented elements here.
        /// </summary>
        internal static void Update_Size_InLayout(kissObject ko)
        {
            kissObject parent_ko = ko.Node.Parent.obj;
            if (ko.ObjectType == kissObjectType.Group) {
                kissGroup.Group_InLayout_SetSize((parent_ko as kissLayout), (ko as kissGroup));
                return;
            }
            if (ko.ObjectType == kissObjectType.Layout) {
                kissLayout.Layout_InLayout_SetSize((parent_ko as kissLayout), (ko as kissLayout));
                return;
            }
            if (ko.ObjectType == kissObjectType.Image) {
                kissImage.Image_InLayout_SetSize((parent_ko as kissLayout), (ko as kissImage));
                return;
            }
            if (ko.ObjectType == kissObjectType.Text) {
                (ko as kissText).SetSize((parent_ko as kissLayout));
                return;
            }
        }
        /// <summary>
        /// Computes the height, then the width, from each axis's ResizeTo mode, clamps each value,
        /// and passes both to the type's CheckIfSizeChanged. Both values start from the stored
        /// size, so a mode with no branch here keeps the current size. ExpandToFill and Percentage
        /// read the parent, so these modes require a parent node.
        /// </summary>
        internal static void Update_Size_InRegular(kissObject child_ko)
        {
            int width = child_ko.Width;
            int height = child_ko.Height;

            // GetMaxSize fills W and H. The width pass reuses them when the height pass already
            // measured content, which avoids a second measurement.
            int W = 0;
            int H = 0;

            kissObject parent_ko = child_ko.Node.Parent == null ? null : child_ko.Node.Parent.obj;

            //-------------
            //-- HEIGHT: --
            //-------------
            if (child_ko.ResizeHeightTo == ResizeTo.ExpandToFill) {
                // The inner height of the parent minus the child's margins. With parent height
                // 400, padding 10 and 10, and child margins 5 and 5, the result is 370.
                height = parent_ko.Height - parent_ko.Padding.bottom - parent_ko.Padding.top - child_ko.Margin.bottom - child_ko.Margin.top;
            }
            else if (child_ko.ResizeHeightTo == ResizeTo.CustomSize) {
                height = child_ko.Height;
            }
            else if (child_ko.ResizeHeightTo == ResizeTo.ContentSize) {
                // H is the content height reported for this element's type, and the element's own
                // padding is added on top.
                GetMaxSize(child_ko, ref W, ref H);
                height = H + child_ko.Padding.bottom + child_ko.Padding.top;
                if (child_ko.ObjectType == kissObjectType.Layout)
                {
                    kissLayout lay = child_ko as kissLayout;
                    if (lay.LayoutChildren == LayoutType.Rows) {
                        // A layout stacking rows also needs the spacing between its children added
                        // to its content height.
                        height += kissLayout.GetExtraSpacingForChildren(lay);
                    }
                }
            }
            else if (child_ko.ResizeHeightTo == ResizeTo.Percentage) {
                // The same inner space as ExpandToFill, scaled by the percentage and truncated by
                // the int cast. For example 370 at 33 percent is 122.1, which becomes 122.
                int regSize = parent_ko.Height - parent_ko.Padding.bottom - parent_ko.Padding.top - child_ko.Margin.bottom - child_ko.Margin.top;
                height = (int)((regSize) * (child_ko.HeightPercent/100.0f) );
            }
            else if (child_ko.ObjectType == kissObjectType.Image && child_ko.ResizeHeightTo == ResizeTo.Text) {
                kissImage img = child_ko as kissImage;
                if (img.Atlas == null) {
                    // An image in Text mode with no atlas falls back to 120 pixels.
                    height = 120;
                } else {
                    height = img.Atlas.height;
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                // Reached only for text elements whose height mode is none of the four general
                // modes. When both axes are in Text mode, one measurement call supplies the height
                // and the width together.
                int W1 = 0;
                int H1 = 0;
                {
                    if (child_ko.ResizeHeightTo == ResizeTo.Text) {
                        kissText txt = child_ko as kissText;
                        txt.Text_GetSize(ref W1, ref H1);
                        height = H1;
                    }
                    if (child_ko.ResizeWidthTo == ResizeTo.Text) {
                        kissText txt = child_ko as kissText;
                        if (W1 == -1 && H1 == -1) { txt.Text_GetSize(ref W1, ref H1); }
                        width = W1;
                    }
                }
            }
            // The height is clamped before the width is computed. Clamping can also write Height
            // back through its property, which raises that property's event.
            HeightClamp(child_ko, ref height);

            //------------
            //-- WIDTH: --
            //------------
            if (child_ko.ResizeWidthTo == ResizeTo.ExpandToFill) {
                width = parent_ko.Width - parent_ko.Padding.left - parent_ko.Padding.right - child_ko.Margin.left - child_ko.Margin.right;
            }
            else if (child_ko.ResizeWidthTo == ResizeTo.CustomSize) {
                width = child_ko.Width;
            }
            else if (child_ko.ResizeWidthTo == ResizeTo.ContentSize) {
                // Measures content only if the height pass did not already do so, or if it
                // returned zero in both directions.
                if (W==0 && H==0) {
                    GetMaxSize(child_ko, ref W, ref H);
                }
                width = W + child_ko.Padding.left + child_ko.Padding.right;
                if (child_ko.ObjectType == kissObjectType.Layout)
                {
                    kissLayout lay = child_ko as kissLayout;
                    if (lay.LayoutChildren == LayoutType.Columns) {
                        // A layout placing columns adds its inter-child spacing to its content
                        // width, mirroring the rows case for height.
                        width += kissLayout.GetExtraSpacingForChildren(lay);
                    }
                }
            }
            else if (child_ko.ResizeWidthTo == ResizeTo.Percentage) {
                int regSize = parent_ko.Width - parent_ko.Padding.left - parent_ko.Padding.right - child_ko.Margin.left - child_ko.Margin.right;
                width = (int)((regSize) * (child_ko.WidthPercent/100.0f) );
            }
            else if (child_ko.ObjectType == kissObjectType.Image && child_ko.ResizeWidthTo == ResizeTo.Text) {
                kissImage img = child_ko as kissImage;
                if (img.Atlas == null) {
                    width = 120;
                } else {
                    width = img.Atlas.width;
                }
            }

            // The clamped width and height go to the type's CheckIfSizeChanged, which receives the
            // final values.
            WidthClamp(child_ko, ref width);       

            //--- if changed ---
            CheckIfSizeChanged(child_ko, width, height);
        }
        /// <summary>
        /// Dispatches content measurement by type. There is no text branch, so for text elements
        /// maxW and maxH come back unchanged.
        /// </summary>
        public static void GetMaxSize(kissObject ko, ref int maxW, ref int maxH)
        {
            if (ko.ObjectType == kissObjectType.Camera) {
                kissCamera.Camera_Children_GetMaxSize((ko as kissCamera), ref maxW, ref maxH);
                return;
            }
            if (ko.ObjectType == kissObjectType.Group) {
                kissGroup.Group_Children_GetMaxSize((ko as kissGroup), ref maxW, ref maxH);
                return;
            }
            if (ko.ObjectType == kissObjectType.Layout) {
                kissLayout.Layout_Children_GetMaxSize((ko as kissLayout), ref maxW, ref maxH);
                return;
            }
            if (ko.ObjectType == kissObjectType.Image) {
                kissImage.Image_Children_GetMaxSize((ko as kissImage), ref maxW, ref maxH);
                return;
            }
        }
        /// <summary>
        /// Forwards the final size to the element's type. An element of any other type ignores it.
        /// </summary>
        public static void CheckIfSizeChanged(kissObject ko, int W, int H) {
            if (ko.ObjectType == kissObjectType.Camera) {
                kissCamera.CheckIfSizeChanged((ko as kissCamera), W, H);
                return;
            }
            if (ko.ObjectType == kissObjectType.Group) {
                kissGroup.CheckIfSizeChanged((ko as kissGroup), W, H);
                return;
            }
            if (ko.ObjectType == kissObjectType.Layout) {
                kissLayout.CheckIfSizeChanged((ko as kissLayout), W, H);
                return;
            }
            if (ko.ObjectType == kissObjectType.Image) {
                kissImage.CheckIfSizeChanged((ko as kissImage), W, H);
                return;
            }
            if (ko.ObjectType == kissObjectType.Text) {
                (ko as kissText).CheckIfSizeChanged((W), (H));
                return;
            }
        }
        /// <summary>
        /// Keeps W within the element's limits and writes the limit back to Width when it clamps. A
        /// negative WidthMin counts as 0. With WidthMin 50 and W 30, both become 50. With the
        /// default WidthMax 1920, a W of 2500 becomes 1920. A WidthMax of 0 or less means 100000.
        /// </summary>
        public static void WidthClamp(kissObject ko, ref int W) {
            int min = (ko.WidthMin < 0) ? 0 : ko.WidthMin;
            if (W < min) { ko.Width = min; W = min; }
            int max = (ko.WidthMax <= 0) ? 100000 : ko.WidthMax;
            if (W > max) { ko.Width = max; W = max; }
        }
        /// <summary>
        /// Same rule for the height: a negative minimum counts as 0, a maximum of 0 or less means
        /// 100000, and a clamped value is written back to Height.
        /// </summary>
        public static void HeightClamp(kissObject ko, ref int H) {
            int min = (ko.HeightMin < 0) ? 0 : ko.HeightMin;
            if (H < min) { ko.Height = min; H = min; }
            int max = (ko.HeightMax <= 0) ? 100000 : ko.HeightMax;
            if (H > max) { ko.Height = max; H = max; }
        }
        public void Update_Position()
        {
            Update_Position(this);
        }
        /// <summary>
        /// Positions an element by its parent's kind, mirroring Update_Size, except that a
        /// NotChecked parent counts as a regular parent here.
        /// </summary>
        public static void Update_Position(kissObject ko) {
            if (ko == null) {
                return;
            }
            // Only a null or Unknown parent is treated as no parent here. A NotChecked parent
            // falls through to the regular positioning.
            if (ko.Node.Parent == null || ko.Node.Parent.type == kissObjectType.Unknown) {
                Update_Position_InNothing(ko);
                return;
            }
            else if (ko.Node.Parent.type == kissObjectType.Layout)
            {
                Update_Position_InLayout(ko);
                return;
            }

            Update_Position_InRegular(ko);
        }
        /// <summary>
        /// Places a parentless element against the game view. Pos becomes the corner position from
        /// alignment and margins, Pivot comes from the pivot alignment, and the local position is
        /// Pos plus PosOffset plus Pivot minus PivotOffset.
        /// </summary>
        internal static void Update_Position_InNothing(kissObject child_ko)
        {
            Vector3 posBefore = new Vector3();
            //-------------
            //-- OFFSET: --
            //-------------
            if (child_ko.PosAlignVerti == AlignVerti.Bottom) { posBefore.y = child_ko.Margin.bottom; }
            else if (child_ko.PosAlignVerti == AlignVerti.Middle) { posBefore.y = -Mathf.Round(((child_ko.Height - child_ko.Margin.top + child_ko.Margin.bottom) / 2f) - (kissRaycast.GameViewHeight / 2f)); }
            else if (child_ko.PosAlignVerti == AlignVerti.Top) { posBefore.y = -(child_ko.Height + child_ko.Margin.top - kissRaycast.GameViewHeight); }

            if (child_ko.PosAlignHori == AlignHori.Left) { posBefore.x = child_ko.Margin.left; }
            else if (child_ko.PosAlignHori == AlignHori.Center) { posBefore.x = -Mathf.Round(((child_ko.Width - child_ko.Margin.right + child_ko.Margin.left) / 2f) - (kissRaycast.GameViewWidth / 2f)); }
            else if (child_ko.PosAlignHori == AlignHori.Right) { posBefore.x = -(child_ko.Width + child_ko.Margin.right - kissRaycast.GameViewWidth); }

            posBefore.z = child_ko.Pos.z;
            // Z is carried over from the old Pos, so alignment only ever changes x and y.
            child_ko.Pos = posBefore;

            //--------------
            //-- PIVOT: ---
            //--------------
            Vector3 pivotTemp = new Vector3();
            // The pivot for Middle and Center is not rounded here, so an odd size such as Height
            // 101 gives a pivot of 50.5.
            if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = child_ko.Height / 2f; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_ko.Height; }
            if (child_ko.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_ko.PivotAlignHori == AlignHori.Center) { pivotTemp.x = child_ko.Width / 2f; }
            else if (child_ko.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_ko.Width; }

            child_ko.Pivot = pivotTemp;

            Vector3 posAfter = new Vector3();
            // The transform origin ends up at the pivot point: a Left/Bottom aligned element with
            // a Center/Middle pivot has its origin in its middle.
            posAfter = (child_ko.Pos + child_ko.PosOffset) + (child_ko.Pivot - child_ko.PivotOffset);
            child_ko.Tran.localPosition = posAfter;

            // Raises OnPosOffsetChanged once per new offset and then records it, so the next pass
            // with the same offset stays quiet.
            if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
            }

            // Images built from several quads and text meshes update their geometry after the
            // transform has moved.
            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }
        }
        /// <summary>
        /// Does nothing when the parent is not a kissLayout or its LayoutChildren is none of the
        /// four handled types.
        /// </summary>
        internal static void Update_Position_InLayout(kissObject child_ko)
        {
            kissLayout parent_lo = child_ko.Node.Parent.obj as kissLayout;
            if (parent_lo == null) {
                return;
            }

            if (parent_lo.LayoutChildren == LayoutType.Rows) {
                Update_Position_InLayout_Rows(parent_lo, child_ko);
            }
            else if (parent_lo.LayoutChildren == LayoutType.Columns) {
                Update_Position_InLayout_Cols(parent_lo, child_ko);
            }
            else if (parent_lo.LayoutChildren == LayoutType.FlowingRows) {
                Update_Position_InLayout_FlowingRows(parent_lo, child_ko);
            }
            else if (parent_lo.LayoutChildren == LayoutType.FlowingColumns) {
                Update_Position_InLayout_FlowingCols(parent_lo, child_ko);
            }

        }
        /// <summary>
        /// Places an element inside a regular parent from alignment, the parent's padding and the
        /// child's margins. The result is then moved into the parent's space by subtracting the
        /// parent's pivot.
        /// </summary>
        internal static void Update_Position_InRegular(kissObject child_ko)
        {
            if (child_ko.Node.Parent == null) {
                return;
            }
            kissObject parent_ko = child_ko.Node.Parent.obj;

            //-------------
            //-- OFFSET: --
            //-------------
            Vector3 posBefore = new Vector3();
            if (child_ko.PosAlignVerti == AlignVerti.Bottom) {
                posBefore.y = parent_ko.Padding.bottom + child_ko.Margin.bottom;
            }
            else if (child_ko.PosAlignVerti == AlignVerti.Middle) { posBefore.y = -Mathf.Round(((child_ko.Height - child_ko.Margin.top + child_ko.Margin.bottom) / 2f) - ((parent_ko.Height - parent_ko.Padding.top + parent_ko.Padding.bottom) / 2f)); }
            else if (child_ko.PosAlignVerti == AlignVerti.Top) {
                // Top example: parent height 300 with top padding 10, child height 50 with top
                // margin 5, gives -(50 + 5 - 300 + 10) = 235, which puts the child's top edge at
                // 290.
                posBefore.y = -(child_ko.Height + child_ko.Margin.top - parent_ko.Height + parent_ko.Padding.top);
            }
            if (child_ko.PosAlignHori == AlignHori.Left) {
                posBefore.x = parent_ko.Padding.left + child_ko.Margin.left;
            }
            else if (child_ko.PosAlignHori == AlignHori.Center) { posBefore.x = -Mathf.Round(((child_ko.Width - child_ko.Margin.right + child_ko.Margin.left) / 2f) - ((parent_ko.Width - parent_ko.Padding.right + parent_ko.Padding.left) / 2f)); }
            else if (child_ko.PosAlignHori == AlignHori.Right) {
                // Right example: parent width 300 with right padding 10, child width 100 with no
                // margin, gives 190, so the right edge sits at 290.
                posBefore.x = -(child_ko.Width + child_ko.Margin.right - parent_ko.Width + parent_ko.Padding.right);
            }

            posBefore.z = child_ko.Pos.z;
            child_ko.Pos = posBefore;

            //--------------
            //-- PIVOT: ---
            //--------------
            Vector3 pivotTemp = new Vector3();
            if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = child_ko.Height / 2f; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_ko.Height; }
            if (child_ko.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_ko.PivotAlignHori == AlignHori.Center) { pivotTemp.x = child_ko.Width / 2f; }
            else if (child_ko.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_ko.Width; }

            child_ko.Pivot = pivotTemp;

            // On this path the zone and mesh updates run before the local position is written,
            // unlike the parentless path.
            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }

            // the regular object's position, accounting for its offset against its parents, pivot, and offsets
            parent_ko.tempPos = child_ko.Pos + child_ko.PosOffset;
            parent_ko.tempPos += child_ko.Pivot - child_ko.PivotOffset;

            // The parent's transform origin sits at its pivot, so subtracting it converts
            // corner-based coordinates. For example, a parent 200 by 100 with a (100, 50) pivot
            // and a Left/Bottom child with a zero pivot gives the child the local position (-100,
            // -50).
            parent_ko.tempPos -= parent_ko.Pivot - parent_ko.PivotOffset;

            child_ko.Tran.localPosition = parent_ko.tempPos;
            // Same once-per-change offset notification as the other paths.
            if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
            }
        }

        /// <summary>
        /// Moves the child based on its parent's kind. A missing parent, an unresolved parent type
        /// or a NotChecked/Unknown parent leaves it where it is.
        /// </summary>
        public void PosRecalc(kissObject child_obj)
        {
            if (child_obj.Node.Parent == null) {
                return;
            }

            kissObject parent_obj = child_obj.Node.Parent.obj;
            if (parent_obj == null) {
                return;
            }

            if (parent_obj.ObjectType == kissObjectType.NotChecked || parent_obj.ObjectType == kissObjectType.Unknown) {
                return;
            }
            else if (parent_obj.ObjectType == kissObjectType.Layout)
            {
                PosRecalc_InLayout(child_obj, parent_obj);
            }
            else
            {
                PosRecalc_NotLayout(child_obj, parent_obj);
            }
        }
        /// <summary>
        /// Places a child of a non-layout parent. Unlike Update_Position_InRegular, it rounds the
        /// Middle and Center pivot, rounds Pos, and does not subtract the parent's pivot. PosOffset
        /// is added only to the transform, not to Pos.
        /// </summary>
        internal void PosRecalc_NotLayout(kissObject child_obj, kissObject parent_obj)
        {
            if (parent_obj == null) {
                return;
            }

            //-------------
            //-- OFFSET: --
            //-------------
            if (child_obj.PosAlignVerti == AlignVerti.Bottom) {
                // The parent's tempPos is reused as scratch storage, so this overwrites whatever
                // cursor the parent held.
                parent_obj.tempPos.y = parent_obj.Padding.bottom + child_obj.Margin.bottom;
            }
            else if (child_obj.PosAlignVerti == AlignVerti.Middle) { parent_obj.tempPos.y = -Mathf.Round(((child_obj.Height - child_obj.Margin.top + child_obj.Margin.bottom) / 2f) - ((parent_obj.Height - parent_obj.Padding.top + parent_obj.Padding.bottom) / 2f)); }
            else if (child_obj.PosAlignVerti == AlignVerti.Top) { 
                parent_obj.tempPos.y = -(child_obj.Height + child_obj.Margin.top - parent_obj.Height + parent_obj.Padding.top);
            }
            if (child_obj.PosAlignHori == AlignHori.Left) {
                parent_obj.tempPos.x = parent_obj.Padding.left + child_obj.Margin.left;
            }
            else if (child_obj.PosAlignHori == AlignHori.Center) { parent_obj.tempPos.x = -Mathf.Round(((child_obj.Width - child_obj.Margin.right + child_obj.Margin.left) / 2f) - ((parent_obj.Width - parent_obj.Padding.right + parent_obj.Padding.left) / 2f)); }
            else if (child_obj.PosAlignHori == AlignHori.Right) {
                parent_obj.tempPos.x = -(child_obj.Width + child_obj.Margin.right - parent_obj.Width + parent_obj.Padding.right);
            }

            //--------------
            //-- PIVOT: ---
            //--------------
            Vector3 pivotTemp = new Vector3();
            if (child_obj.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_obj.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = Mathf.Round(child_obj.Height / 2f); }
            else if (child_obj.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_obj.Height; }
            if (child_obj.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_obj.PivotAlignHori == AlignHori.Center) { pivotTemp.x = Mathf.Round(child_obj.Width / 2f); }
            else if (child_obj.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_obj.Width; }

            child_obj.Pivot = pivotTemp;

            if (child_obj.ObjectType == kissObjectType.Image && (child_obj as kissImage).PlaneType == kissImage.QuadStructure.MultiQuad) {
                kissImage.SetZonePositions(child_obj as kissImage);
            }

            // Pos is kept on whole pixels: a Center computation of 12.5 becomes 12, because
            // Mathf.Round sends halves to even.
            parent_obj.tempPos.x = Mathf.Round(parent_obj.tempPos.x);
            parent_obj.tempPos.y = Mathf.Round(parent_obj.tempPos.y);

            parent_obj.tempPos.z = child_obj.Pos.z;
            child_obj.Pos = parent_obj.tempPos;

            // After Pos is stored, the pivot is added to the scratch value only, so Pos keeps the
            // corner and the transform gets the pivot point.
            parent_obj.tempPos += child_obj.Pivot - child_obj.PivotOffset;

            child_obj.Tran.localPosition = parent_obj.tempPos + child_obj.PosOffset;
            if (child_obj.PosOffset.x != child_obj.PosOffsetLast.x || child_obj.PosOffset.y != child_obj.PosOffsetLast.y) {
                if (child_obj.OnPosOffsetChanged != null) { child_obj.OnPosOffsetChanged(); }
                child_obj.PosOffsetLast = new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            }
        }
        /// <summary>
        /// Any layout mode other than Rows, including the flowing modes, is handled as columns
        /// here. Background children take their own branch and do not move the cursor.
        /// </summary>
        internal void PosRecalc_InLayout(kissObject child_obj, kissObject parent_obj)
        {
            if (parent_obj == null) {
                return;
            }
            kissLayout lo = parent_obj as kissLayout;
            bool isbackground = false;
            if (child_obj.ObjectType == kissObjectType.Image) {
                isbackground = (child_obj as kissImage).IsBackground;
            }
            else if (child_obj.ObjectType == kissObjectType.Group) {
                isbackground = (child_obj as kissGroup).IsBackground;
            }

            if (lo.LayoutChildren == LayoutType.Rows) {
                if (isbackground) {
                    PosRecalc_InLayout_Rows_Back(child_obj, parent_obj);
                } else {
                    PosRecalc_InLayout_Rows(child_obj, parent_obj);
                }
            } else {
                if (isbackground) {
                    PosRecalc_InLayout_Cols_Back(child_obj, parent_obj);
                } else {
                    PosRecalc_InLayout_Cols(child_obj, parent_obj);
                }
            }

        }
        /// <summary>
        /// Places one child in a row stack, using the parent's tempPos.y as a running cursor that
        /// must hold the start height before the first child. No spacing between children is added
        /// on this path.
        /// </summary>
        internal void PosRecalc_InLayout_Rows(kissObject child_obj, kissObject parent_obj)
        {
            // OFFSET:
            parent_obj.tempPos.y += child_obj.Margin.bottom;
            if (child_obj.PosAlignHori == AlignHori.Left) {
                parent_obj.tempPos.x = parent_obj.Padding.left + child_obj.Margin.left;
            }
            else if (child_obj.PosAlignHori == AlignHori.Center) { 
                parent_obj.tempPos.x = -Mathf.Round(  ((child_obj.Width - child_obj.Margin.right   + child_obj.Margin.left) / 2f)
                                            - ((parent_obj.Width - parent_obj.Padding.right + parent_obj.Padding.left) / 2f)  );
            }
            else if (child_obj.PosAlignHori == AlignHori.Right) {
                parent_obj.tempPos.x = -(child_obj.Width + child_obj.Margin.right - parent_obj.Width + parent_obj.Padding.right);
            }

            //--------------
            //-- PIVOT: ---
            //--------------
            Vector3 pivotTemp = new Vector3();
            if (child_obj.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_obj.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = Mathf.Round(child_obj.Height / 2f); }
            else if (child_obj.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_obj.Height; }
            if (child_obj.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_obj.PivotAlignHori == AlignHori.Center) { pivotTemp.x = Mathf.Round(child_obj.Width / 2f); }
            else if (child_obj.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_obj.Width; }

            child_obj.Pivot = pivotTemp;

            if (child_obj.ObjectType == kissObjectType.Image && (child_obj as kissImage).PlaneType == kissImage.QuadStructure.MultiQuad) {
                kissImage.SetZonePositions(child_obj as kissImage);
            }

            parent_obj.tempPos.x = Mathf.Round(parent_obj.tempPos.x);
            parent_obj.tempPos.y = Mathf.Round(parent_obj.tempPos.y);

            parent_obj.tempPos.z = child_obj.Pos.z;
            child_obj.Pos = parent_obj.tempPos;

            // From here tempPos carries the child's pivot, and the final advance removes it again.
            parent_obj.tempPos += child_obj.Pivot - child_obj.PivotOffset;

            child_obj.Tran.localPosition = parent_obj.tempPos + new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            if (child_obj.PosOffset.x != child_obj.PosOffsetLast.x || child_obj.PosOffset.y != child_obj.PosOffsetLast.y) {
                if (child_obj.OnPosOffsetChanged != null) { child_obj.OnPosOffsetChanged(); }
                child_obj.PosOffsetLast = new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            }
            // Moves the cursor to the top of this child's margin. Example with cursor 0, bottom
            // and top margins 5, height 40 and a Middle pivot of 20: Pos.y is 5, tempPos.y becomes
            // 25 after the pivot, and the advance of 45 - 20 leaves the cursor at 50.
            parent_obj.tempPos.y += (child_obj.Height + child_obj.Margin.top) - (child_obj.Pivot.y - child_obj.PivotOffset.y);
        }
        /// <summary>
        /// A background child in a row layout is aligned from its own margins only. The cursor is
        /// neither read nor moved, Pivot is not recalculated, and no pivot is added to the local
        /// position.
        /// </summary>
        internal void PosRecalc_InLayout_Rows_Back(kissObject child_obj, kissObject parent_obj)
        {
            Vector3 val = new Vector3();
            val.y += child_obj.Margin.bottom;
            if (child_obj.PosAlignHori == AlignHori.Left) {
                val.x = child_obj.Margin.left;
            }
            else if (child_obj.PosAlignHori == AlignHori.Center) { 
                val.x = -Mathf.Round(  ((child_obj.Width - child_obj.Margin.right   + child_obj.Margin.left) / 2f)
                                            - ((parent_obj.Width - parent_obj.Padding.right + parent_obj.Padding.left) / 2f)  );
            }
            else if (child_obj.PosAlignHori == AlignHori.Right) {
                val.x = -(child_obj.Width + child_obj.Margin.right - parent_obj.Width + parent_obj.Padding.right);
            }
            if (child_obj.ObjectType == kissObjectType.Image && (child_obj as kissImage).PlaneType == kissImage.QuadStructure.MultiQuad) {
                kissImage.SetZonePositions(child_obj as kissImage);
            }
            val.z = child_obj.Pos.z;
            // The int casts truncate toward zero, so -2.7 becomes -2. The transform below still
            // uses the untruncated value.
            child_obj.Pos = new Vector3((int)val.x, (int)val.y, val.z);


            child_obj.Tran.localPosition = val + new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            if (child_obj.PosOffset.x != child_obj.PosOffsetLast.x || child_obj.PosOffset.y != child_obj.PosOffsetLast.y) {
                if (child_obj.OnPosOffsetChanged != null) { child_obj.OnPosOffsetChanged(); }
                child_obj.PosOffsetLast = new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            }
        }
        /// <summary>
        /// Column counterpart of the rows method: tempPos.x is the running cursor, the vertical
        /// place comes from the alignment, and there is no spacing between columns.
        /// </summary>
        internal void PosRecalc_InLayout_Cols(kissObject child_obj, kissObject parent_obj)
        {
            // OFFSET:
            parent_obj.tempPos.x += child_obj.Margin.left;
            if (child_obj.PosAlignVerti == AlignVerti.Bottom) {
                parent_obj.tempPos.y = parent_obj.Padding.bottom + child_obj.Margin.bottom;
            }
            else if (child_obj.PosAlignVerti == AlignVerti.Middle) { 
                parent_obj.tempPos.y = -Mathf.Round(   ((child_obj.Height - child_obj.Margin.top + child_obj.Margin.bottom) / 2f)
                                                    -  ((parent_obj.Height - parent_obj.Padding.top + parent_obj.Padding.bottom) / 2f)   );
            }
            else if (child_obj.PosAlignVerti == AlignVerti.Top) {
                parent_obj.tempPos.y = -(child_obj.Height + child_obj.Margin.top - parent_obj.Height + parent_obj.Padding.top);
            }

            //--------------
            //-- PIVOT: ---
            //--------------
            Vector3 pivotTemp = new Vector3();
            if (child_obj.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_obj.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = Mathf.Round(child_obj.Height / 2f); }
            else if (child_obj.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_obj.Height; }
            if (child_obj.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_obj.PivotAlignHori == AlignHori.Center) { pivotTemp.x = Mathf.Round(child_obj.Width / 2f); }
            else if (child_obj.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_obj.Width; }

            child_obj.Pivot = pivotTemp;

            if (child_obj.ObjectType == kissObjectType.Image && (child_obj as kissImage).PlaneType == kissImage.QuadStructure.MultiQuad) {
                kissImage.SetZonePositions(child_obj as kissImage);
            }

            parent_obj.tempPos.x = Mathf.Round(parent_obj.tempPos.x);
            parent_obj.tempPos.y = Mathf.Round(parent_obj.tempPos.y);

            parent_obj.tempPos.z = child_obj.Pos.z;
            child_obj.Pos = parent_obj.tempPos;

            parent_obj.tempPos += child_obj.Pivot - child_obj.PivotOffset;

            child_obj.Tran.localPosition = parent_obj.tempPos + new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            if (child_obj.PosOffset.x != child_obj.PosOffsetLast.x || child_obj.PosOffset.y != child_obj.PosOffsetLast.y) {
                if (child_obj.OnPosOffsetChanged != null) { child_obj.OnPosOffsetChanged(); }
                child_obj.PosOffsetLast = new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            }
            // Moves the cursor past this child's width and right margin, minus the pivot that was
            // added above. The sum is the same whatever the pivot alignment.
            parent_obj.tempPos.x += (child_obj.Width + child_obj.Margin.right) - (child_obj.Pivot.x - child_obj.PivotOffset.x);
        }
        /// <summary>
        /// A background child in a column layout keeps the cursor untouched. Its Bottom alignment
        /// uses only its own margin, while Middle and Top still read the parent's padding.
        /// </summary>
        internal void PosRecalc_InLayout_Cols_Back(kissObject child_obj, kissObject parent_obj)
        {
            Vector3 val = new Vector3();
            val.x += child_obj.Margin.left;
            if (child_obj.PosAlignVerti == AlignVerti.Bottom) {
                val.y = child_obj.Margin.bottom;
            }
            else if (child_obj.PosAlignVerti == AlignVerti.Middle) { 
                val.y = -Mathf.Round(   ((child_obj.Height - child_obj.Margin.top + child_obj.Margin.bottom) / 2f)
                                                    -  ((parent_obj.Height - parent_obj.Padding.top + parent_obj.Padding.bottom) / 2f)   );
            }
            else if (child_obj.PosAlignVerti == AlignVerti.Top) {
                val.y = -(child_obj.Height + child_obj.Margin.top - parent_obj.Height + parent_obj.Padding.top);
            }
            if (child_obj.ObjectType == kissObjectType.Image && (child_obj as kissImage).PlaneType == kissImage.QuadStructure.MultiQuad) {
                kissImage.SetZonePositions(child_obj as kissImage);
            }
            val.z = child_obj.Pos.z;
            child_obj.Pos = new Vector3((int)val.x, (int)val.y, val.z);

            child_obj.Tran.localPosition = val + new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            if (child_obj.PosOffset.x != child_obj.PosOffsetLast.x || child_obj.PosOffset.y != child_obj.PosOffsetLast.y) {
                if (child_obj.OnPosOffsetChanged != null) { child_obj.OnPosOffsetChanged(); }
                child_obj.PosOffsetLast = new Vector3(child_obj.PosOffset.x, child_obj.PosOffset.y, child_obj.PosOffset.z);
            }
        }


        /// <summary>
        /// Recomputes only the pivot of the given element, rounding Middle and Center to whole
        /// pixels. Height 101 gives round(50.5) = 50.
        /// </summary>
        public void PivotRecalc(kissObject child_obj)
        {
            //-------------
            //-- PIVOT: --
            //-------------
            Vector3 pivotTemp = new Vector3();
            if (child_obj.PivotAlignVerti == AlignVerti.Bottom) { pivotTemp.y = 0; }
            else if (child_obj.PivotAlignVerti == AlignVerti.Middle) { pivotTemp.y = Mathf.Round(child_obj.Height / 2f); }
            else if (child_obj.PivotAlignVerti == AlignVerti.Top) { pivotTemp.y = child_obj.Height; }
            if (child_obj.PivotAlignHori == AlignHori.Left) { pivotTemp.x = 0; }
            else if (child_obj.PivotAlignHori == AlignHori.Center) { pivotTemp.x = Mathf.Round(child_obj.Width / 2f); }
            else if (child_obj.PivotAlignHori == AlignHori.Right) { pivotTemp.x = child_obj.Width; }

            child_obj.Pivot = pivotTemp;
        }

        /// <summary>
        /// Handles an offset whose x or y differs from PosOffsetLast, or any offset when
        /// forcedUpdate is true: it rounds the offset, recalculates images, notifies, and records
        /// the offset.
        /// </summary>
        internal void PosOffset_CheckForChange(bool forcedUpdate)
        {
            // detect change
            if (PosOffsetLast.x != PosOffset.x || PosOffsetLast.y != PosOffset.y || forcedUpdate)
            {
                // Assigning through PosOffset re-enters its setter. That setter does nothing when
                // rounding left the value unchanged, and otherwise runs its own type-based
                // recalculation first.
                PosOffset = new Vector3(Mathf.Round(PosOffset.x), Mathf.Round(PosOffset.y), PosOffset.z);

                // Only images get recalculation here, including their own clipping; other types
                // are just notified.
                if (ObjectType == kissObjectType.Image)
                {
                    kissImage.ReCalculate_Position(this as kissImage);
                    kissImage.ReCalculate_Clipping(this as kissImage);
                    kissImage.ReCalculate_Children_Clipping(this as kissImage);
                }
                if (OnPosOffsetChanged != null) { OnPosOffsetChanged(); }
                PosOffsetLast = new Vector3(PosOffset.x, PosOffset.y, PosOffset.z);
            }
        }
        /// <summary>
        /// Lays out again the smallest part of the tree that this element can affect.
        /// </summary>
        public void Refresh()
        {
            kissObject parent = null;
            kissObjectType parentType = kissObjectType.Unknown;
            // With no node parent, the type is resolved from the transform parent instead of from
            // the node tree.
            if (Node == null || Node.Parent == null) {
                kissUtility.GetObjectType(this.Tran.parent, ref parentType, ref parent);
            } else {
                parentType = Node.Parent.type;
            }
            // A parent of Unknown type counts as no layout parent, so only this element's own size
            // and position are recalculated.
            if (parentType == kissObjectType.Unknown) {
                // we are orphaned! hence there are no children, since there is no Node
                kissUtility.ReCalculate_SizePosition(Node);
                return;
            }

            // When other elements size themselves to this one's content, the shallowest of them
            // decides the scope. Its parent's children are recalculated so that the resized
            // element and its siblings move together.
            kissObject resizedByContent = ResizedByContent_GetRefreshObject();
            if (resizedByContent != null && resizedByContent.Node.Parent != null) {
                kissUtility.ReCalculate_SizePosition(Node);
                kissUtility.ReCalculate_Children(resizedByContent.Node.Parent);
            }
            else
            {
                kissUtility.ReCalculate_Children(Node.Parent);
            }
        }
        /// <summary>
        /// Returns the listed element with the smallest LevelsDeep, keeping the earlier one on a
        /// tie, or null for an empty list. Because the search starts at 10000, an element 10000 or
        /// more levels deep is never chosen.
        /// </summary>
        private kissObject ResizedByContent_GetRefreshObject()
        {
            kissObject resizedObject = null;
            int levels = 10000;
            for (int i = 0; i < this.ResizedByContent.Count; i++) {
                    if (levels > this.ResizedByContent[i].obj.LevelsDeep) {
                        levels = ResizedByContent[i].obj.LevelsDeep;
                        resizedObject = ResizedByContent[i].obj;
                    }
            }
            return resizedObject;
        }
        /// <summary>
        /// Recalculates the children of every listed element's parent, in list order.
        /// </summary>
        internal void ResizedByContent_RefreshStart()
        {
            kissObject resizedObject = null;
            for (int i = 0; i < ResizedByContent.Count; i++)
            {
                resizedObject = ResizedByContent[i].obj;
                kissNode parentNode = resizedObject.Node.Parent;
                kissObject parent = null;
                if (parentNode != null) {
                    parent = parentNode.obj;
                }
                kissUtility.ReCalculate_Children(resizedObject.Node.Parent);
            }
        }
        /// <summary>
        /// Clears dontReSize on every listed element.
        /// </summary>
        internal void ResizedByContent_RefreshEnd()
        {
            kissObject resizedObject = null;
            for (int i = 0; i < ResizedByContent.Count; i++)
            {
                resizedObject = ResizedByContent[i].obj;
                resizedObject.dontReSize = false;
            }
        }

        /// <summary>
        /// Moves the transform, then rebuilds the parent's child list so the node order matches,
        /// then refreshes depth and layout. The event fires only if the index changed, so calling
        /// this on the first child raises nothing.
        /// </summary>
        public void SetSiblingToFirst()
        {
            int oldIndex = Tran.GetSiblingIndex();
            Tran.SetAsFirstSibling();
            if (Node.Parent != null) {
                Node.Parent.ReDiscoverChildren();
            }
            Refresh_Depth();
            if (OnSiblingIndexChanged != null && oldIndex != Tran.GetSiblingIndex()) { OnSiblingIndexChanged(this, oldIndex, Tran.GetSiblingIndex()); }
        }
        public void SetSiblingToLast()
        {
            int oldIndex = Tran.GetSiblingIndex();
            Tran.SetAsLastSibling();
            if (Node.Parent != null) {
                Node.Parent.ReDiscoverChildren();
            }
            Refresh_Depth();
            if (OnSiblingIndexChanged != null && oldIndex != Tran.GetSiblingIndex()) { OnSiblingIndexChanged(this, oldIndex, Tran.GetSiblingIndex()); }
        }
        /// <summary>
        /// Same sequence as the first and last variants, for any index. The new index is read back
        /// from the transform, so the event reports where Unity actually put the transform.
        /// </summary>
        public void SetSiblingToIndex(int New_Sibling_Index)
        {
            int oldIndex = Tran.GetSiblingIndex();
            Tran.SetSiblingIndex(New_Sibling_Index);
            if (Node.Parent != null) {
                Node.Parent.ReDiscoverChildren();
            }
            Refresh_Depth();
            if (OnSiblingIndexChanged != null && oldIndex != Tran.GetSiblingIndex()) { OnSiblingIndexChanged(this, oldIndex, Tran.GetSiblingIndex()); }
        }
        /// <summary>
        /// Recomputes depth values for the whole tree and then lays out again from the root. A
        /// single sibling move therefore recalculates every element under that root.
        /// </summary>
        internal void Refresh_Depth()
        {
            kissNode root = kissUtility.Find_galneZo_Root(Node);
            kissUtility.ReCalculate_DepthForAll(this);
            kissUtility.ReCalculate_Children(root);
        }

        /// <summary>
        /// Scans the parent's children for this transform, remembering the one before it. With
        /// children A, B, C, calling this on C returns B. The first child, an only child, or a
        /// child not found in the list returns null.
        /// </summary>
        public kissObject GetPreviousSibling()
        {
            kissObject prev = null;
            if (Node.Parent == null) {
                return prev;
            }

            bool found = false;
            int childCount = Node.Parent.Children.Count;
            for (int i = 1; i < childCount; ++i) {
                prev = Node.Parent.Children[i-1].obj;

                if (Node.Parent.Children[i].obj.Tran == this.Tran) {
                    found = true;
                    break;
                }
            }

            if (found) {
                return prev;
            }

            return null;
        }
        /// <summary>
        /// Returns false without changes when the new parent is null or when this element has no
        /// node parent. Otherwise it reparents, updates the cached parent, rebuilds both parents'
        /// child lists, refreshes depth and raises OnParentChanged. Passing the current parent
        /// still runs all of these steps.
        /// </summary>
        public bool ParentTo(kissObject NewParent)
        {
            if (NewParent == null) {
                return false;
            }
            kissNode previousParent = Node.Parent;
            if (previousParent == null) {
                return false;
            }
            // Assigning Transform.parent keeps the world position in Unity, and the next layout
            // pass then overwrites the local position.
            Tran.parent = NewParent.Tran;
            _parentTran = NewParent.Tran;
            NewParent.Node.ReDiscoverChildren();
            previousParent.ReDiscoverChildren();
            Refresh_Depth();
            if (OnParentChanged != null) { OnParentChanged(this, previousParent.obj, NewParent); }
            return true;
        }
        /// <summary>
        /// These accessors read and write the offset field directly, with the same rounding as the
        /// properties. They bypass the Changed flag, the events and every recalculation.
        /// </summary>
        public float GetPosOffsetX()
        {
            return _posOff.x;
        }
        public void SetPosOffsetX(float X)
        {
            _posOff.x = Mathf.Round(X);
        }
        public float GetPosOffsetY()
        {
            return _posOff.y;
        }
        public void SetPosOffsetY(float Y)
        {
            _posOff.y = Mathf.Round(Y);
        }
        public float GetPosOffsetZ()
        {
            return _posOff.z;
        }
        public void SetPosOffsetZ(float Z)
        {
            _posOff.z = Mathf.Round(Z * 10.0f) / 10.0f;
        }

        /// <summary>
        /// Builds a sibling name from this object's name. "(Clone)" is removed and trailing digits
        /// are stripped, so "Item12(Clone)" gives the base "Item". Then "Item 1", "Item 2" and so
        /// on are tried until no other child of the same parent has that name. An object without a
        /// parent gets "Item 1" at once.
        /// </summary>
        public static string GetNextUnusedName(kissObject ko)
        {
            string OBJ_name = ko.name.Replace("(Clone)", ""); // obj = gameobject
            char[] charArray = OBJ_name.ToCharArray();
            int lastCharIndex = 0;
            for (lastCharIndex = charArray.Length - 1; lastCharIndex >= 0; --lastCharIndex)
            {
                if (!char.IsDigit(charArray[lastCharIndex]))
                    break;
            }
            string OBJ_nameWithoutNumber = new string(charArray).Substring(0, lastCharIndex + 1);


            bool found = false;
            OBJ_name = OBJ_nameWithoutNumber + " " + 1.ToString();
            // The search stops after 1000 rounds and returns the last candidate it built, even if
            // that name is taken.
            for (int i = 1; i <= 1000; ++i)
            {
                found = false;
                if (ko.Tran.parent != null)
                for (int j = 0; j < ko.Tran.parent.childCount; ++j)
                {
                    Transform TRA = ko.Tran.parent.GetChild(j); // tra = transform
                    // The object's own current name never blocks a candidate, so renaming in place
                    // keeps a free name.
                    if (TRA == ko.Tran)
                        continue; // skip your own check
                    if (TRA.name == OBJ_name)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                    break; // the name hasn't been found = means we've got a "#" we can use

                // found = means we keep going, in order to find an not-existing-yet "#"
                OBJ_name = OBJ_nameWithoutNumber + " " + i.ToString();
            }

            return OBJ_name;
        }
        /// <summary>
        /// Any action other than Add is treated as a removal.
        /// </summary>
        public void ResizingByContent(CollectionAction Action, kissObject objSrc)
        {
            if (Action == CollectionAction.Add)
            {
                kissUtility.ResizedByContent_Add(this, objSrc);
            }
            else
            {
                kissUtility.ResizedByContent_Remove(this, objSrc);
            }
        }
        /// <summary>
        /// Registers a component once, comparing by reference; adding the same component again
        /// leaves the list as it was.
        /// </summary>
        public void AddOther(Component new_comp)
        {
            bool found = false;
            kissComponentInfo info;
            for (int i = 0; i < otherComponents.Count; ++i)
            {
                info = otherComponents[i];
                if (info.comp == new_comp)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                info = new kissComponentInfo();
                info.comp = new_comp;
                otherComponents.Add(info);
            }
        }
        /// <summary>
        /// Removes only the first entry that refers to the component. The list is unchanged when no
        /// entry matches.
        /// </summary>
        public void RemoveOther(Component existing_comp)
        {
            int index = -1;
            kissComponentInfo info;
            for (int i = 0; i < otherComponents.Count; ++i)
            {
                info = otherComponents[i];
                if (info.comp == existing_comp)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                otherComponents.RemoveAt(index);
            }
        }
        /// <summary>
        /// Returns the first index whose stored type equals the requested type exactly, so a
        /// derived type does not match. Returns -1 when none matches.
        /// </summary>
        public int IndexOfOther(Type find)
        {
            int index = -1;
            kissComponentInfo info;
            for (int i = 0; i < otherComponents.Count; ++i)
            {
                info = otherComponents[i];
                if (info.type == find)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Collects every component whose stored type equals the requested one exactly, in list
        /// order. An empty list means no match.
        /// </summary>
        public List<Component> FindOther(Type type)
        {
            List<Component> a = new List<Component>();
            kissComponentInfo info;
            for (int i = 0; i < otherComponents.Count; ++i)
            {
                info = otherComponents[i];
                if (info.type == type)
                {
                    a.Add(info.comp);
                }
            }
            return a;
        }
        /// <summary>
        /// The search includes this object itself. With recursive false only this object's own list
        /// is searched, not its direct children.
        /// </summary>
        public List<Component> FindOtherInChildren(Type type, bool recursive)
        {
            List<Component> comps = new List<Component>();
            FindOtherInChildren_Recursive(this, type, recursive, ref comps);
            return comps;
        }
        /// <summary>
        /// Walks depth first through the node children, appending matches in visiting order.
        /// </summary>
        private void FindOtherInChildren_Recursive(kissObject ko, Type type, bool recursive, ref List<Component> list)
        {
            kissComponentInfo comp = null;

            int destroyIndex = -1;

            for (int i = 0; i < ko.otherComponents.Count; ++i)
            {
                comp = ko.otherComponents[i];

                // if its destroyed
                if (comp.type == null)
                {
                    destroyIndex = i;
                    continue;
                }
                if (comp.type == type)
                {
                    list.Add(comp.comp);

                }
            }

            // destroy it?
            if (destroyIndex >= 0)
            {
                ko.otherComponents.RemoveAt(destroyIndex);
            }
            if (recursive)
            {
                for (int i = 0; i < ko.Node.Children.Count; ++i)
                {
                    FindOtherInChildren_Recursive(ko.Node.Children[i].obj, type, recursive, ref list);
                }
            }
        }
        /// <summary>
        /// Searches the ancestors, starting with the parent and excluding this object. With
        /// recursive false only the direct parent is searched.
        /// </summary>
        public List<Component> FindOtherInParents(Type type, bool recursive)
        {
            List<Component> comps = new List<Component>();
            FindOtherInParents_Recursive(this, type, recursive, ref comps);
            return comps;
        }
        private void FindOtherInParents_Recursive(kissObject ko, Type type, bool recursive, 
                                            ref List<Component> list) {
            kissNode parentNode = ko.Node.Parent;
            kissComponentInfo comp = null;
            while (parentNode != null) {
                int destroyIndex = -1;

                    for (int i = 0; i < parentNode.obj.otherComponents.Count; ++i)
                    {
                        comp = parentNode.obj.otherComponents[i];
                        
                        // if its destroyed
                        if (comp.type == null) {
                            destroyIndex = i;
                            continue;
                        }

                        if (comp.type == type) {
                            list.Add(comp.comp);
                        }
                }

                // destroy it?
                if (destroyIndex >= 0) {
                    parentNode.obj.otherComponents.RemoveAt(destroyIndex);
                }

                // Returning after the first pass limits a non-recursive search to the direct
                // parent.
                if (!recursive) {
                    return;
                }

                parentNode = parentNode.Parent;
            }
        }
        /// <summary>
        /// Returns the nearest ancestor whose registry holds this exact component, or null. This
        /// overload does not prune destroyed entries.
        /// </summary>
        public kissObject FindOtherInParents(Component comp, bool recursive)
        {
            kissObject obj = null;
            kissNode parentNode = Node.Parent;
            while (parentNode != null && obj == null) {
                for (int i = 0; i < parentNode.obj.otherComponents.Count; ++i)
                {
                    if (parentNode.obj.otherComponents[i].comp == comp)
                    {
                        obj = parentNode.obj;
                        break;
                    }
                }
                if (!recursive)
                    break;
                parentNode = parentNode.Parent;
            }
            return obj;
        }

        #endregion

        #region // Layout Functions


        /// <summary>
        /// Scratch values shared by every element and every call. They hold whatever the previous
        /// call left, and each branch overwrites only the components it sets. _PosAfter is set back
        /// to zero after use so the next child starts clean.
        /// </summary>
        static Vector3 _pivotTemp = new Vector3();
        static Vector3 _PosBefore = new Vector3();
        static Vector3 _PosAfter = new Vector3();
        static float x_diff = 0;
        static float y_diff = 0;

        /// <summary>
        /// A background child in a layout is pinned to the layout's corner by its own margins.
        /// Padding and the cursor are ignored, and the cursor is not advanced.
        /// </summary>
        private static void Update_Position_InLayout_Background(kissLayout parent_lo, kissObject child_ko)
        {
            //-------------
            //-- PIVOT: --
            //-------------
            
            if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { _pivotTemp.y = 0; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { _pivotTemp.y = child_ko.Height / 2f; }
            else if (child_ko.PivotAlignVerti == AlignVerti.Top) { _pivotTemp.y = child_ko.Height; }

            if (child_ko.PivotAlignHori == AlignHori.Left) { _pivotTemp.x = 0; }
            else if (child_ko.PivotAlignHori == AlignHori.Center) { _pivotTemp.x = child_ko.Width / 2f; }
            else if (child_ko.PivotAlignHori == AlignHori.Right) { _pivotTemp.x = child_ko.Width; }

            child_ko.Pivot = _pivotTemp;

            _PosBefore.x = child_ko.Margin.left;
            _PosBefore.y = child_ko.Margin.bottom;

            _PosBefore.z = child_ko.Pos.z;
            child_ko.Pos = _PosBefore;

            child_ko.Tran.localPosition = (child_ko.Pos + child_ko.PosOffset) + (child_ko.Pivot - child_ko.PivotOffset);
            if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
            }
        }
        /// <summary>
        /// Stacks one child vertically, using tempPos.y as the cursor. The cursor's x is left as
        /// the caller set it, and horizontal placement is added on top of it.
        /// </summary>
        internal static void Update_Position_InLayout_Rows(kissLayout parent_lo, kissObject child_ko)
        {
            bool isbackground = false;
            if (child_ko.ObjectType == kissObjectType.Image) {
                isbackground = (child_ko as kissImage).IsBackground;
            }
            else if (child_ko.ObjectType == kissObjectType.Group) {
                isbackground = (child_ko as kissGroup).IsBackground;
            }
            if (isbackground) {
                Update_Position_InLayout_Background(parent_lo, child_ko);
            } else {

                //-------------
                //-- PIVOT: --
                //-------------
                if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { _pivotTemp.y = 0; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { _pivotTemp.y = child_ko.Height / 2f; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Top) { _pivotTemp.y = child_ko.Height; }

                if (child_ko.PivotAlignHori == AlignHori.Left) { _pivotTemp.x = 0; }
                else if (child_ko.PivotAlignHori == AlignHori.Center) { _pivotTemp.x = child_ko.Width / 2f; }
                else if (child_ko.PivotAlignHori == AlignHori.Right) { _pivotTemp.x = child_ko.Width; }

                child_ko.Pivot = _pivotTemp;

                _PosBefore.x = parent_lo.tempPos.x;
                _PosBefore.y = parent_lo.tempPos.y;
                _PosBefore.z = child_ko.Pos.z;

                // OFFSET:
                if (child_ko.PosAlignHori == AlignHori.Left) {
                    x_diff = parent_lo.Padding.left + child_ko.Margin.left;
                    _PosBefore.x += x_diff;
                }
                else if (child_ko.PosAlignHori == AlignHori.Center) {
                    // Center example: parent width 300 without padding and child width 100 without
                    // margins give round(50 - 150) = -100. Subtracting it moves the child 100
                    // pixels right, spanning 100 to 200.
                    x_diff = Mathf.Round(
                                   ((child_ko.Width - child_ko.Margin.right + child_ko.Margin.left) / 2f)
                                        - ((parent_lo.Width - parent_lo.Padding.right + parent_lo.Padding.left) / 2f)
                                                );
                    _PosBefore.x += -x_diff;
                }
                else if (child_ko.PosAlignHori == AlignHori.Right) {
                    x_diff = child_ko.Width + child_ko.Margin.right
                                    - parent_lo.Width + parent_lo.Padding.right;
                    _PosBefore.x += -x_diff;
                }

                // Bottom origin example: cursor 10, margins 5 and 5, height 40, spacing 8. Pos.y
                // becomes 15 and the cursor ends at 15 + 45 + 8 = 68. For the last child no
                // spacing is added, so it ends at 60.
                if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                    _PosBefore.y += child_ko.Margin.bottom;

                    _PosAfter.y = (child_ko.Height + child_ko.Margin.top);
                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.y += parent_lo.VertiSpacing;
                    }
                }
                else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                    // Top origin example: cursor 200, height 40, margins 5 and 5, spacing 8. Pos.y
                    // becomes 155 and the cursor drops by 13 to 142, ready for the next child
                    // below.
                    _PosBefore.y -= (child_ko.Height + child_ko.Margin.top);

                    _PosAfter.y = -child_ko.Margin.bottom;
                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.y -= parent_lo.VertiSpacing;
                    }

                }
                child_ko.Pos = _PosBefore;
                // The cursor takes the child's bottom first; the advance is added after the
                // transform is placed.
                parent_lo.tempPos.y = _PosBefore.y;

                child_ko.Tran.localPosition = (child_ko.Pos + child_ko.PosOffset) + (child_ko.Pivot - child_ko.PivotOffset);
                parent_lo.tempPos.y += _PosAfter.y;
                _PosAfter.y = 0;
                if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                    if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                    child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
                }
            }

            // Quad zones and text meshes are updated for background children too.
            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }

        }
        /// <summary>
        /// Column counterpart of the rows method: tempPos.x is the cursor and HoriOrigin sets the
        /// direction. The vertical alignment is applied on top of the cursor's y.
        /// </summary>
        internal static void Update_Position_InLayout_Cols(kissLayout parent_lo, kissObject child_ko)
        {
            bool isbackground = false;
            if (child_ko.ObjectType == kissObjectType.Image) {
                isbackground = (child_ko as kissImage).IsBackground;
            }
            else if (child_ko.ObjectType == kissObjectType.Group) {
                isbackground = (child_ko as kissGroup).IsBackground;
            }

            if (isbackground) {
                Update_Position_InLayout_Background(parent_lo, child_ko);
            } else {

                //-------------
                //-- PIVOT: --
                //-------------
                if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { _pivotTemp.y = 0; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { _pivotTemp.y = child_ko.Height / 2f; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Top) { _pivotTemp.y = child_ko.Height; }

                if (child_ko.PivotAlignHori == AlignHori.Left) { _pivotTemp.x = 0; }
                else if (child_ko.PivotAlignHori == AlignHori.Center) { _pivotTemp.x = child_ko.Width / 2f; }
                else if (child_ko.PivotAlignHori == AlignHori.Right) { _pivotTemp.x = child_ko.Width; }

                child_ko.Pivot = _pivotTemp;

                _PosBefore.x = parent_lo.tempPos.x;
                _PosBefore.y = parent_lo.tempPos.y;
                _PosBefore.z = child_ko.Pos.z;
                
                if (parent_lo.HoriOrigin == OriginHori.Left) {
                    // Left origin example: cursor 0, margins 4 and 4, width 60, spacing 10. Pos.x
                    // becomes 4 and the cursor ends at 4 + 74 = 78.
                    _PosBefore.x += child_ko.Margin.left;
                    _PosAfter.x = (child_ko.Margin.right + child_ko.Width);
                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.x += parent_lo.HoriSpacing;
                    }
                }
                else if (parent_lo.HoriOrigin == OriginHori.Right) {
                    // With a Right origin the child is placed to the left of the cursor, and the
                    // cursor then moves left past its left margin and the spacing.
                    _PosBefore.x -= (child_ko.Margin.right + child_ko.Width);
                    _PosAfter.x = -child_ko.Margin.left;
                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.x -= parent_lo.HoriSpacing;
                    }
                }


                // OFFSET:
                if (child_ko.PosAlignVerti == AlignVerti.Bottom) {
                    y_diff = parent_lo.Padding.bottom + child_ko.Margin.bottom;
                    _PosBefore.y += y_diff;
                }
                else if (child_ko.PosAlignVerti == AlignVerti.Middle) {
                    y_diff = Mathf.Round(   ((child_ko.Height - child_ko.Margin.top + child_ko.Margin.bottom) / 2f)
                                                -  ((parent_lo.Height - parent_lo.Padding.top + parent_lo.Padding.bottom) / 2f)     );
                    _PosBefore.y += -y_diff;
                }
                else if (child_ko.PosAlignVerti == AlignVerti.Top) {
                    y_diff = child_ko.Height + child_ko.Margin.top - parent_lo.Height + parent_lo.Padding.top;
                    _PosBefore.y += -y_diff;
                }

                child_ko.Pos = _PosBefore;
                parent_lo.tempPos.x = _PosBefore.x;

                child_ko.Tran.localPosition = (child_ko.Pos + child_ko.PosOffset) + (child_ko.Pivot - child_ko.PivotOffset);
                parent_lo.tempPos.x += _PosAfter.x;
                _PosAfter.x = 0;
                if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                    if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                    child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
                }
            }
            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }
        }
        /// <summary>
        /// Stacks children vertically and starts a new column when the next child would pass the
        /// layout's height. format.MaxWidth tracks the widest child of the current column, spacing
        /// included, so that the next column can be offset by it.
        /// </summary>
        internal static void Update_Position_InLayout_FlowingRows(kissLayout parent_lo, kissObject child_ko)
        {
            bool isbackground = false;
            if (child_ko.ObjectType == kissObjectType.Image) {
                isbackground = (child_ko as kissImage).IsBackground;
            }
            else if (child_ko.ObjectType == kissObjectType.Group) {
                isbackground = (child_ko as kissGroup).IsBackground;
            }
            if (isbackground) {
                Update_Position_InLayout_Background(parent_lo, child_ko);
            } else {

                //-------------
                //-- PIVOT: --
                //-------------
                if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { _pivotTemp.y = 0; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { _pivotTemp.y = child_ko.Height / 2f; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Top) { _pivotTemp.y = child_ko.Height; }

                if (child_ko.PivotAlignHori == AlignHori.Left) { _pivotTemp.x = 0; }
                else if (child_ko.PivotAlignHori == AlignHori.Center) { _pivotTemp.x = child_ko.Width / 2f; }
                else if (child_ko.PivotAlignHori == AlignHori.Right) { _pivotTemp.x = child_ko.Width; }

                child_ko.Pivot = _pivotTemp;

                _PosBefore.x = parent_lo.tempPos.x;
                _PosBefore.y = parent_lo.tempPos.y;

                _PosBefore.z = child_ko.Pos.z;
                if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                    // Converts the cursor from pivot space back to the bottom edge and checks the
                    // child's top against the height. Example: height 200, zero pivot, top padding
                    // 10, cursor 150, child height 40 without margins: 150 + 10 + 40 = 200 fits,
                    // but a cursor of 160 gives 210 and wraps.
                    float diff = (_PosBefore.y + (parent_lo.Pivot.y - parent_lo.PivotOffset.y) + parent_lo.Padding.top + child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top);                    
                    if (diff <= parent_lo.Height) {
                        _PosBefore.y += child_ko.Margin.bottom;
                        _PosAfter.y = child_ko.Margin.top + child_ko.Height;

                        if (parent_lo.format.MaxWidth < child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing) {
                            parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                        }
                    }
                    else {
                        // A wrap restarts at the layout's bottom edge, expressed in pivot space,
                        // plus the bottom padding and the child's bottom margin.
                        _PosBefore.y = -(parent_lo.Pivot.y - parent_lo.PivotOffset.y) + parent_lo.Padding.bottom + child_ko.Margin.bottom;
                        _PosAfter.y = child_ko.Height + child_ko.Margin.top;

                        // Seeds the column width when nothing has been tracked yet, so a first
                        // child that wraps still shifts by a real width.
                        if (parent_lo.format.MaxWidth <= 0 && parent_lo.format.MaxWidth < child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing) {
                            parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                        }

                        if (parent_lo.HoriOrigin == OriginHori.Left) {
                            // Shifts to the next column by the previous column's widest extent,
                            // then starts the new column's tracker with this child.
                            _PosBefore.x += parent_lo.format.MaxWidth;
                        } else if (parent_lo.HoriOrigin == OriginHori.Right) {
                            _PosBefore.x -= parent_lo.format.MaxWidth;
                        }
                        // The new column starts with this child as its widest member.
                        parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                    }

                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.y += parent_lo.VertiSpacing;
                    }
                    // The horizontal margin is applied for this child only: the matching _PosAfter
                    // undoes it, so the cursor's x returns to the column edge.
                    if (parent_lo.HoriOrigin == OriginHori.Left) {
                        _PosBefore.x += child_ko.Margin.left;
                        _PosAfter.x = -child_ko.Margin.left;
                    } else if (parent_lo.HoriOrigin == OriginHori.Right) {
                        _PosBefore.x -= child_ko.Width + child_ko.Margin.right;
                        _PosAfter.x = child_ko.Width + child_ko.Margin.right;
                    }
                }
                else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                    // With a Top origin the test checks that the child's bottom stays at or above
                    // the bottom padding. A negative result wraps to a new column.
                    float diff = (_PosBefore.y + (parent_lo.Pivot.y - parent_lo.PivotOffset.y) - parent_lo.Padding.bottom 
                        - child_ko.Margin.bottom - child_ko.Height - child_ko.Margin.top);
                    if (diff >= 0) {
                        _PosBefore.y -= child_ko.Margin.top + child_ko.Height;
                        _PosAfter.y = -child_ko.Margin.bottom;

                        if (parent_lo.format.MaxWidth < child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing) {
                            parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                        }

                    } else {
                        // A wrap restarts just under the layout's top edge in pivot space: height
                        // minus top padding, top margin and child height.
                        _PosBefore.y = -(parent_lo.Pivot.y - parent_lo.PivotOffset.y) + parent_lo.Height - parent_lo.Padding.top - child_ko.Margin.top - child_ko.Height ;
                        _PosAfter.y = -child_ko.Margin.bottom;

                        if (parent_lo.format.MaxWidth <= 0 && parent_lo.format.MaxWidth < child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing) {
                            parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                        }

                        if (parent_lo.HoriOrigin == OriginHori.Left) {
                            _PosBefore.x += parent_lo.format.MaxWidth;
                        } else if (parent_lo.HoriOrigin == OriginHori.Right) {
                            _PosBefore.x -= parent_lo.format.MaxWidth;
                        }
                        parent_lo.format.MaxWidth = child_ko.Margin.left + child_ko.Width + child_ko.Margin.right + parent_lo.HoriSpacing;
                    }

                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.y -= parent_lo.VertiSpacing;
                    }
                    if (parent_lo.HoriOrigin == OriginHori.Left) {
                        _PosBefore.x += child_ko.Margin.left;
                        _PosAfter.x = -child_ko.Margin.left;
                    } else if (parent_lo.HoriOrigin == OriginHori.Right) {
                        _PosBefore.x -= child_ko.Width + child_ko.Margin.right;
                        _PosAfter.x = child_ko.Width + child_ko.Margin.right;
                    }
                }

                child_ko.Pos = _PosBefore;
                // The whole cursor, z included, takes the child's position before the advances are
                // applied.
                parent_lo.tempPos = _PosBefore;

                // Unlike the plain rows and columns methods, the local position here adds the
                // pivot and offset directly to the cursor.
                child_ko.Tran.localPosition = parent_lo.tempPos + child_ko.PosOffset + child_ko.Pivot - child_ko.PivotOffset;
                parent_lo.tempPos.y += _PosAfter.y;
                _PosAfter.y = 0;
                parent_lo.tempPos.x += _PosAfter.x;
                _PosAfter.x = 0;
                if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                    if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                    child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
                }
            }

            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }
        }
        /// <summary>
        /// Mirror of the flowing rows method: children run horizontally and wrap into a new row
        /// when they would pass the layout's width. format.MaxHeight tracks the tallest child of
        /// the current row, spacing included.
        /// </summary>
        internal static void Update_Position_InLayout_FlowingCols(kissLayout parent_lo, kissObject child_ko)
        {
            bool isbackground = false;
            if (child_ko.ObjectType == kissObjectType.Image) {
                isbackground = (child_ko as kissImage).IsBackground;
            }
            else if (child_ko.ObjectType == kissObjectType.Group) {
                isbackground = (child_ko as kissGroup).IsBackground;
            }
            if (isbackground) {
                Update_Position_InLayout_Background(parent_lo, child_ko);
            } else {

                //-------------
                //-- PIVOT: --
                //-------------
                if (child_ko.PivotAlignVerti == AlignVerti.Bottom) { _pivotTemp.y = 0; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Middle) { _pivotTemp.y = child_ko.Height / 2f; }
                else if (child_ko.PivotAlignVerti == AlignVerti.Top) { _pivotTemp.y = child_ko.Height; }

                if (child_ko.PivotAlignHori == AlignHori.Left) { _pivotTemp.x = 0; }
                else if (child_ko.PivotAlignHori == AlignHori.Center) { _pivotTemp.x = child_ko.Width / 2f; }
                else if (child_ko.PivotAlignHori == AlignHori.Right) { _pivotTemp.x = child_ko.Width; }

                child_ko.Pivot = _pivotTemp;

                _PosBefore.x = parent_lo.tempPos.x;
                _PosBefore.y = parent_lo.tempPos.y;
                _PosBefore.z = child_ko.Pos.z;

                if (parent_lo.HoriOrigin == OriginHori.Left) {
                    // The casts drop the fraction, so a cursor of 12.7 counts as 12. Example:
                    // width 300, zero pivot, right padding 10, cursor 200, child width 80: 290
                    // fits, while a cursor of 220 gives 310 and wraps.
                    int diff = (int)_PosBefore.x + (int)(parent_lo.Pivot.x - parent_lo.PivotOffset.x) + parent_lo.Padding.right + child_ko.Margin.left + child_ko.Width + child_ko.Margin.right;
                    if (diff <= parent_lo.Width) { 
                        _PosBefore.x += child_ko.Margin.left;
                        _PosAfter.x = (child_ko.Margin.right + child_ko.Width);

                        if (parent_lo.format.MaxHeight < child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing) {
                            parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                        }
                    } else {
                        // A wrap restarts at the left edge in pivot space plus the left padding
                        // and the child's margin. The row then moves up or down by the tallest
                        // height of the previous row.
                        _PosBefore.x = -(parent_lo.Pivot.x - parent_lo.PivotOffset.x) + parent_lo.Padding.left + child_ko.Margin.left;
                        _PosAfter.x = child_ko.Width + child_ko.Margin.right;

                        if (parent_lo.format.MaxHeight <= 0 && parent_lo.format.MaxHeight < child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing) {
                            parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                        }

                        if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                            _PosBefore.y += parent_lo.format.MaxHeight;
                        } else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                            _PosBefore.y -= parent_lo.format.MaxHeight;
                        }
                        parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                    }

                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.x += parent_lo.HoriSpacing;
                    }
                    // The vertical margin is undone by _PosAfter, so the cursor's y stays on the
                    // row baseline between children.
                    if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                        _PosBefore.y += child_ko.Margin.bottom;
                        _PosAfter.y = -child_ko.Margin.bottom;
                    } else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                        _PosBefore.y -= child_ko.Height + child_ko.Margin.top;
                        _PosAfter.y = child_ko.Height + child_ko.Margin.top;
                    }

                }
                else if (parent_lo.HoriOrigin == OriginHori.Right) {
                    // With a Right origin the test checks that the child's left edge stays at or
                    // beyond the left padding. A negative result wraps.
                    int diff = (int)_PosBefore.x + (int)(parent_lo.Pivot.x - parent_lo.PivotOffset.x) - parent_lo.Padding.left 
                        - child_ko.Margin.left - child_ko.Width - child_ko.Margin.right;
                    if (diff >= 0) {
                        _PosBefore.x -= child_ko.Margin.right + child_ko.Width;
                        _PosAfter.x = -child_ko.Margin.left;

                        if (parent_lo.format.MaxHeight < child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing) {
                            parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                        }

                    } else {
                        // A wrap restarts at the right edge in pivot space, inside the right
                        // padding and the child's right margin.
                        _PosBefore.x = -(parent_lo.Pivot.x - parent_lo.PivotOffset.x) + parent_lo.Width - parent_lo.Padding.right
                                    - child_ko.Margin.right - child_ko.Width;
                        _PosAfter.x = -child_ko.Margin.left;

                        if (parent_lo.format.MaxHeight <= 0 && parent_lo.format.MaxHeight < child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing) {
                            parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                        }
                        
                        if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                            _PosBefore.y += parent_lo.format.MaxHeight;
                        } else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                            _PosBefore.y -= parent_lo.format.MaxHeight;
                        }
                        parent_lo.format.MaxHeight = child_ko.Margin.bottom + child_ko.Height + child_ko.Margin.top + parent_lo.VertiSpacing;
                    }

                    if (parent_lo.Child_Index < parent_lo.Node.Children.Count-1) {
                        _PosAfter.x -= parent_lo.HoriSpacing;
                    }
                    if (parent_lo.VertiOrigin == OriginVerti.Bottom) {
                        _PosBefore.y += child_ko.Margin.bottom;
                        _PosAfter.y = -child_ko.Margin.bottom;
                    } else if (parent_lo.VertiOrigin == OriginVerti.Top) {
                        _PosBefore.y -= child_ko.Height + child_ko.Margin.top;
                        _PosAfter.y = child_ko.Height + child_ko.Margin.top;
                    }
                }

                // Here the cursor's components are copied one by one. The result is the same full
                // copy as in the flowing rows method.
                child_ko.Pos = _PosBefore;
                parent_lo.tempPos.x = _PosBefore.x;
                parent_lo.tempPos.y = _PosBefore.y;
                parent_lo.tempPos.z = _PosBefore.z;
                child_ko.Tran.localPosition = parent_lo.tempPos + child_ko.PosOffset + child_ko.Pivot - child_ko.PivotOffset;

                parent_lo.tempPos.x += _PosAfter.x;_PosAfter.x = 0;
                parent_lo.tempPos.y += _PosAfter.y;_PosAfter.y = 0;
                if (child_ko.PosOffset.x != child_ko.PosOffsetLast.x || child_ko.PosOffset.y != child_ko.PosOffsetLast.y) {
                    if (child_ko.OnPosOffsetChanged != null) { child_ko.OnPosOffsetChanged(); }
                    child_ko.PosOffsetLast = new Vector3(child_ko.PosOffset.x, child_ko.PosOffset.y, child_ko.PosOffset.z);
                }
            }

            // Quad zones and text meshes are updated for background children too.
            if (child_ko.ObjectType == kissObjectType.Image) {
                kissImage child_img = child_ko as kissImage;
                if (child_img.PlaneType == kissImage.QuadStructure.MultiQuad) {
                    kissImage.SetZonePositions(child_img);
                }
            }
            else if (child_ko.ObjectType == kissObjectType.Text)
            {
                kissText child_text = child_ko as kissText;
                kissText.SetMeshPositions(child_text);
            }
        }

        #endregion
    }
