using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

#region --- Hit Info ---
/// <summary>
/// Fields are public and serializable so a kissObject can keep one HitInfo's state across passes.
/// EventType_Keys is left out of serialization.
/// </summary>
[Serializable]  // Storing the hit info instances in a kissObject to keep track of their state.
public class HitInfo
{
    public Ray ray = new Ray();             // The source environment
    public RaycastHit hit = new RaycastHit();

    public EventType EventType = EventType.Ignore;      // What is the hit doing.
    [NonSerialized]
    public EventType EventType_Keys = EventType.Ignore;  // Some states may be better left to be checked for in the next pass.

    // Mouse --- Hover and click
    public int MouseButton = -1;

    // Mouse --- Scroll Wheel       Using one variable to handle multiple ScrollWheel over-lappings.
    public Vector2 ScrollWheel_Delta = Vector2.zero;
    public Vector2 lastScrollWheel_Delta = Vector2.zero;
    public int ScrollWheel_DeltaY_Used = 0;

    // Processing this hit's order of operations in the Raycast-pipeline.
    public RaycastProcess processType;

    // Level under mouse, in respect to the entire scene and in the focus zone
    public int RC_MouseDown_Level = -1;

    // Zone
    public Transform tran_HitZone;          // Zone  
                                            // Depth Hit            The topmost object at cursor's position
    public Transform tran_Hit;              // Depth Hit
    public kissImage img_Hit;               // Depth Hit
    public kissImageZone imgZone_Hit;       // Depth Hit
    public Transform tran_PrevHit;          // Depth Hit            Finding out when cursor is over a different object.
    public kissImage img_PrevHit;           // Depth Hit
    public Transform tran_Focused;          // Focused              Focused image according to FocusGroup
    public kissImage img_Focused;           // Focused


    // Using this instance for states shared amongst both the control group, and along the DepthTree.
    public Transform tran_MouseDown;        // Depth Hit
    public kissImage img_MouseDown;         // Depth Hit
    public Vector2 MouseDown_Pos = Vector2.zero;
    public Transform tran_MouseDrag;        // Group Focused
    public kissImage img_MouseDragSource;   // Group Focused
    public int MouseDown_Count = 0;
    public bool MouseDown_wasOverNothing = false;
    public float MouseDown_HeldTime = 0f;
    public bool MouseDown_IsPressable = false;

    // double-click state handling                          complex time-based states
    public float RC_MouseDown_DblClick1_Time = 0f;          // - copy of Time.time when color PressDown.
    public float RC_MouseDown_DblClick2_Time = 0f;          // - copy of Time.time when color PressDown.
    public int RC_MouseDown_DblClick_Count = 0;             // - local multiple-click count.
    
    // Clipped hit point
    public bool isHitPointBeingClipped = false;

    // Zone traversal in search of visible zone
    public Vector2 MousePos = Vector2.zero;
    public Vector2 MousePosLast = Vector2.zero;

    // Next and Prev
    public HitInfo hiOver = null;
    public HitInfo hiUnder = null;

    public int level;

    // New because of the Zone Scroller
    internal bool isHitPassThrough = false;
    internal bool wasHitPassThroughLast = false;
    internal bool ignoreMouseButtons = false;


    public HitInfo() { }

    /// <summary>
    /// The body is empty, so calling Copy leaves this instance unchanged.
    /// </summary>
    public void Copy( HitInfo hi )
    {
    }
}
#endregion


#region ---  VanillaPreferences --- For legacy pref labels
public static class kissPrefs
{
    // original auto-depth depth amount value.
    internal static string key_galneZoDepthAmount = "galneZoDepthAmount";
    public static float galneZoDepthAmount { get { return DepthStepAmount.ToFloat(); } set { DepthStepAmount.Value = value; } }

    // auto-depth sorting is On = true / Off = false
    // galneZo_Auto_Depth_Sorting = true
    internal static string key_AutoDepthSorting = "galneZo_Auto_Depth_Sorting";
    internal static bool AutoDepthSorting { get { return AutoDepthSortingPref.ToBool(); } set { AutoDepthSortingPref.Value = value; } }


    // section name for miscellaneous preferences
    private static string sSectOther = "Other";

    /// <summary>
    /// The default is the float literal 0.1f, so this pref reads and writes through GetFloat and
    /// SetFloat.
    /// </summary>
    public static kissPref DepthStepAmount = new kissPref(keySect: sSectOther, keyName: "Depth Step Amount", defaultVal: 0.1f);
    public static kissPref AutoDepthSortingPref = new kissPref(keySect: sSectOther, keyName: key_AutoDepthSorting, defaultVal: true);
}
#endregion



#region --- kissPref class for a splendiferous auto-UI ---
[DefaultProperty("Value")]
public class kissPref
{
    #region Variables
    private string _keySection;
    public string KeySection { get { return _keySection; } set { _keySection = value; } }
    private string _keyName;
    public string KeyName { get { return _keyName; } set { _keyName = value; } }
    private string _keyFull;
    /// <summary>
    /// Built again on every read, so changes to KeySection or KeyName are reflected. Example:
    /// section "Other" and name "Depth Step Amount" give "Other | Depth Step Amount".
    /// </summary>
    public string KeyFull { get { _keyFull = KeySection + " | " + KeyName; return _keyFull; } }
    private string _label;
    public string Label { get { return _label; } set { _label = value; } }
    private object _defaultValue;
    public object DefaultValue { get { return _defaultValue; } set { _defaultValue = value; } }
    private object _value;
    public object Value
    {
        get {

            // With no stored value yet, the type of DefaultValue picks the PlayerPrefs reader, so
            // the default's type fixes the value's type; a null DefaultValue with a null _value
            // throws here.
            Type type_value = (_value == null) ? DefaultValue.GetType() : _value.GetType();

            if( type_value == typeof(bool) ) {
                // Bools are stored as ints, 1 for true and 0 for false. Any nonzero int read back
                // counts as true.
                _value = PlayerPrefs.GetInt(this.KeySection+" | "+this.KeyName, ((bool)DefaultValue) ? 1 : 0 ) != 0;
            }
            else if( type_value == typeof(int) ) {
                _value = PlayerPrefs.GetInt( this.KeySection+" | "+this.KeyName, (int)DefaultValue );
            }
            else if( type_value == typeof(string) ) {
                _value = PlayerPrefs.GetString( this.KeySection+" | "+this.KeyName, (string)DefaultValue );
            }
            else if( type_value == typeof(float) ) {
                _value = PlayerPrefs.GetFloat( this.KeySection+" | "+this.KeyName, (float)DefaultValue );
            }
            else if( type_value == typeof(Color) ) {        // Load
                // A Color is stored as four float keys, the full key plus "_r", "_g", "_b" and
                // "_a". Each channel falls back to the default's channel on its own, so a partly
                // saved color mixes saved and default channels.
                Color c = (_value != null) ? (Color)_value : new Color();
                c.r = PlayerPrefs.GetFloat( KeySection+" | "+KeyName+"_r", ((Color)DefaultValue).r );
                c.g = PlayerPrefs.GetFloat( KeySection+" | "+KeyName+"_g", ((Color)DefaultValue).g );
                c.b = PlayerPrefs.GetFloat( KeySection+" | "+KeyName+"_b", ((Color)DefaultValue).b );
                c.a = PlayerPrefs.GetFloat( KeySection+" | "+KeyName+"_a", ((Color)DefaultValue).a );
                _value = c;
            }
            // Every read goes back to PlayerPrefs and overwrites _value, so a value set on another
            // kissPref with the same key shows up here. A type outside the five handled ones
            // returns the cached object and is never loaded.
            return _value;
        }
        set
        {
            _value = value;
            // Assigning null throws here. A type outside bool, int, string, float and Color is
            // cached in memory but never saved.
            Type type_value = _value.GetType();               

            if( type_value == typeof(bool) ) {          // Save
                PlayerPrefs.SetInt(KeySection+" | "+KeyName, (bool)_value ? 1 : 0 );
            }
            else if( type_value == typeof(int) ) {
                PlayerPrefs.SetInt( KeySection+" | "+KeyName, (int)_value );
            }
            else if( type_value == typeof(string) ) {
                PlayerPrefs.SetString( KeySection+" | "+KeyName, (string)_value );
            }
            else if( type_value == typeof(float) ) {
                PlayerPrefs.SetFloat( KeySection+" | "+KeyName, (float)_value );
            }
            else if( type_value == typeof(Color) ) {
                PlayerPrefs.SetFloat( KeySection+" | "+KeyName+"_r", ((Color)_value).r );
                PlayerPrefs.SetFloat( KeySection+" | "+KeyName+"_g", ((Color)_value).g );
                PlayerPrefs.SetFloat( KeySection+" | "+KeyName+"_b", ((Color)_value).b );
                PlayerPrefs.SetFloat( KeySection+" | "+KeyName+"_a", ((Color)_value).a );
            }
        }
    }
    #endregion

    #region Ease of Use
    public float ToFloat() {
        // The cast throws if DefaultValue is not a boxed float. For example, the literal 0 is an
        // int, so only 0f works here. ToInt and ToBool have the same rule for their own types.
        _value = PlayerPrefs.GetFloat( KeySection+" | "+KeyName, (float)DefaultValue );
        return (float)_value;
    }

    public int ToInt() {
        _value = PlayerPrefs.GetInt( KeySection+" | "+KeyName, (int)DefaultValue );
        return (int)_value;
    }

    public bool ToBool() {
        _value = PlayerPrefs.GetInt( KeySection+" | "+KeyName, ((bool)DefaultValue) ? 1 : 0 ) != 0;
        return (bool)_value;
    }

    /// <summary>
    /// These typed setters write without boxing through the Value setter. The key is the same one
    /// Value uses, so both kinds of access stay in step.
    /// </summary>
    public void set_Value( float value ) {
        _value = value;
        PlayerPrefs.SetFloat( KeySection+" | "+KeyName, (float)_value );
    }
    public void set_Value( int value ) {
        _value = value;
        PlayerPrefs.SetInt( KeySection+" | "+KeyName, (int)_value );
    }
    public void set_Value( bool value ) {
        _value = value;
        PlayerPrefs.SetInt( KeySection+" | "+KeyName, (bool)_value ? 1 : 0 );
    }
    public void set_Value( string value ) {
        _value = value;
        PlayerPrefs.SetString( KeySection+" | "+KeyName, (string)_value );
    }
    #endregion


    #region Constructors
    public kissPref( string keySect, string keyName, object defaultVal )
    {
        KeySection = keySect;
        KeyName = keyName;
        _keyFull = KeySection + " | " + KeyName;
        this.Label = keyName;
        DefaultValue = defaultVal;
    }
    public kissPref( string keySect, string keyName, string label, object defaultVal )
    {
        KeySection = keySect;
        KeyName = keyName;
        _keyFull = KeySection + " | " + KeyName;
        this.Label = label;
        DefaultValue = defaultVal;
    }
    #endregion
}
#endregion



#region FocusGroup - Class
/// <summary>
/// Runs in edit mode as well, so the focus ring is rebuilt and events are hooked while editing.
/// ScriptOrder -210 makes it run ahead of scripts with higher order values.
/// </summary>
[ExecuteInEditMode]
[ScriptOrder(-210)]     // should be FIRST!
public class kissFocusGroup : MonoBehaviour
{
    #region Variables & Accessors
    public delegate void del_OnFocusReceived( kissFocusGroup FocusGroup );
    public delegate void del_OnFocusLost( kissFocusGroup FocusGroup );
    public delegate void del_OnFocusGroupCreated( kissFocusGroup fg );
    public delegate void del_OnFocusGroupDestroyed( kissFocusGroup fg );
    public del_OnFocusReceived OnFocusReceived;
    public del_OnFocusLost OnFocusLost;
    public static del_OnFocusGroupCreated OnFocusGroupCreated;      // Fires during Start().
    public static del_OnFocusGroupDestroyed OnFocusGroupDestroyed;  // Fires during OnDestroy()

    [SerializeField]
    public int FocusedIndex = 0;

    [SerializeField]
    public System.Collections.Generic.List<kissFocusInfo> FocusList = new System.Collections.Generic.List< kissFocusInfo >();

    [SerializeField]
    private bool _autoFocusing = true;
    /// <summary>
    /// The event handlers are attached or detached only when the value actually changes. This keeps
    /// repeated sets of the same value from subscribing a handler twice.
    /// </summary>
    public bool AutoFocusing
    { 
        get { 
            return _autoFocusing; 
        } 
        set {
            bool _changed = (_autoFocusing != value);
            _autoFocusing = value;
            if( _changed ) {
                if( _autoFocusing ) {
                    if( isActiveAndEnabled ) EnableAutoFocusing();
                } else {
                    DisableAutoFocusing();
                }
                this.Changed = true;
            }
        }
    }

    private kissObject this_ko;
    private bool isInitialized = false;
    private kissRaycast _ray;

    [SerializeField]
    private bool _changed = false;       // Optimizing the editor
    internal bool Changed
    {
        get { return _changed; }
        set { _changed = value; }
    }
    #endregion


    #region Initialization
    private void Awake()
    {
        this_ko = base.GetComponent<kissObject>();  // Faster w/ a use of refrence
        if( this_ko != null ) this_ko.AddOther( this );
    }

    private void OnDestroy()
    {
        if( OnFocusGroupDestroyed != null )
            OnFocusGroupDestroyed( this );

        if( this_ko != null ) this_ko.RemoveOther( this );
    }
    #endregion


    #region Enable
    private void OnEnable()
    {
        // safety initialization
        if( this_ko == null ) this_ko = base.GetComponent<kissObject>();

        // Every OnEnable re-subscribes, and OnDisable unsubscribes. That pairing keeps the static
        // events from holding duplicate handlers.
        if( AutoFocusing ) EnableAutoFocusing();

        // initialization
        if( ! isInitialized ) {
            isInitialized = true;
            if( OnFocusGroupCreated != null )
                OnFocusGroupCreated( this );
        }

        // setup the hit info
        if( _ray == null ) {
            // The raycaster is looked up once, anywhere up the parent chain but not in children.
            // If none is found, _ray stays null and the focus changes never reach a HitInfo.
            kissObject ko = this_ko.Node.Find( galneZo.kissObjectType.Camera, true /*inParent*/, false/*inChildren*/ , true /*recursive*/ );
            if( ko != null ) {
                _ray = ko.GetComponent<kissRaycast>();
            }
        }
    }

    private void OnDisable()
    {
        if( AutoFocusing ) DisableAutoFocusing();   
    }
    #endregion

    private void Reset()
    {
        if( ! isInitialized ) {
            isInitialized = true;
            if( OnFocusGroupCreated != null )
                OnFocusGroupCreated( this );
        }
    }



    #region Auto-FocusGroup Handling --- Global Event Handling ---
    private void Global_OnObjectCreated( kissObject ko )
    {
        if( ko.ObjectType != galneZo.kissObjectType.Image )
            return;

        // An image counts only when the nearest focus group above it is this one. Images that
        // belong to nested groups are left to those groups.
        kissObject parent = ko.FindOtherInParents( this, true );

        if( parent == this_ko )
        {
            kissImage img = ko as kissImage;
            FocusList_AddEntry( img );
            FocusList_SuplementalCheck();
            return;
        }
    }

    private void Global_OnObjectDestroyed( kissObject ko )
    {
        if( ko.ObjectType != galneZo.kissObjectType.Image )
            return;

        kissObject parent = ko.FindOtherInParents( this, true );
        if( parent == this_ko )
        {
            kissImage img = ko as kissImage;
            FocusList_RemoveEntry( img );
            FocusList_SuplementalCheck();
            return;
        }
    }

    private void Global_OnParentChanged( kissObject ko, kissObject oldParent, kissObject newParent )
    {
        if( ! AutoFocusing )
            return;

        if( ko.ObjectType != galneZo.kissObjectType.Image )
            return;

        if( newParent == null && oldParent == null ) return;

        // Reparenting or reordering rebuilds the whole list. Clear must come before
        // RediscoverImages, which returns early on a non-empty list.
        kissObject parent = (newParent != null) ? newParent.FindOtherInParents( this, true ) : null;
        kissObject oldGroup = (oldParent != null) ? oldParent.FindOtherInParents( this, true ) : null;
        if( newParent == this_ko || parent == this_ko || oldParent == this_ko || oldGroup == this_ko )
        {
            FocusList.Clear();
            RediscoverImages();
        }
    }

    private void Global_OnSiblingIndexChanged( kissObject ko, int oldIndex, int newIndex )
    {
        if( ! AutoFocusing )
            return;

        if( ko.ObjectType != galneZo.kissObjectType.Image )
            return;

        kissObject parent = ko.FindOtherInParents( this, true );
        if( parent == this_ko )
        {
            FocusList.Clear();
            RediscoverImages();
        }
    }

    private void EnableAutoFocusing()
    {
        if( this_ko == null )
            this_ko = base.gameObject.GetComponent<kissObject>();

        FocusList.Clear();
        RediscoverImages();

        kissObject.OnObjectCreated += new kissObject.del_OnObjectCreated( Global_OnObjectCreated );
        kissObject.OnObjectDestroyed += new kissObject.del_OnObjectDestroyed( Global_OnObjectDestroyed );
        kissObject.OnParentChanged += new kissObject.del_OnParentChanged( Global_OnParentChanged );
        kissObject.OnSiblingIndexChanged += new kissObject.del_OnSiblingIndexChanged( Global_OnSiblingIndexChanged );
    }

    private void DisableAutoFocusing()
    {
        kissObject.OnObjectCreated -= Global_OnObjectCreated;
        kissObject.OnObjectDestroyed -= Global_OnObjectDestroyed;
        kissObject.OnParentChanged -= Global_OnParentChanged;
        kissObject.OnSiblingIndexChanged -= Global_OnSiblingIndexChanged;
    }
    #endregion


    #region Auto-FocusGroup Handling
    public void  RediscoverImages()
    {
        // This returns without doing anything when the list already has entries, so callers clear
        // it first.
        if( this.FocusList.Count > 0 ) return;
        
        kissObject this_ko = base.gameObject.GetComponent<kissObject>();

        // FindObjectsInChildren sets the order of the images, and that order becomes the
        // left/right ring order.
        System.Collections.Generic.List< kissObject > buttons = galneZo.kissUtility.FindObjectsInChildren( this_ko, galneZo.kissObjectType.Image, true );
        for( int i = 0; i < buttons.Count; i++ )
        {
            this.FocusList_AddEntry( buttons[i] as kissImage );
        }
        this.FocusList_SuplementalCheck();
    }
    #endregion



    #region FocusList Building
    // This adds a FocusEntry for the respective FocusGroup element.
    // Previously the user manual sorted each FocusEntry.  But
    // it's getting complicated.
    // 2015-08-01  Also created
    //      FocusList_SuplementalCheck();
    private void 
    FocusList_AddEntry( kissImage img )
    {
        // Quick null check
        if( img == null ) return;

        // Can't be Focusable cuz of Interactivity
        if( ! img.IsInteractable )
            return;

        // An image gets an entry only if it is interactable and its Focused state is enabled. All
        // other images are skipped, so the list indices don't line up with child order.
        galneZo.kissImageData stateData = img.StateData[(int)galneZo.kissState.Focused];
        // Can't be Focusable cuz of Focused State
        if( ! stateData.isStateEnabled )
            return;

        // Create the new entry.
        kissFocusInfo fe = new kissFocusInfo();

        // Enter self
        fe.Self = img;

        // Enter backward link to FocusGroup
        if( img.FocusGroup == null )
            img.FocusGroup = this;

        // Enter preceding entry, if there are preceding entries.
        int count_FeL = FocusList.Count;
        // The new entry's left neighbour is the current tail. The next line relinks the previous
        // pair, and the new tail's right link is set afterwards by FocusList_SuplementalCheck.
        if( count_FeL > 0 && FocusList.Count > 0 )
            fe.FocusLeft = FocusList[FocusList.Count-1].Self;
        
        // Enter downward link to self
        if( count_FeL > 0 && count_FeL <= FocusList.Count && FocusList.Count > 1 )
            FocusList[FocusList.Count-2].FocusRight = FocusList[FocusList.Count-1].Self;

        // Finally, we're ready for entry
        FocusList.Add( fe );

    }
    
    // This supplemental Checking code back-fills information to re-link
    // the chain together, because as soon as a a new entry is added
    // to the end  of the chain, then the head of the chain is no longer
    // connected to tail-end.
    private void
    FocusList_SuplementalCheck()
    {
        // This closes the ring: the tail points right to the head, and the head points left to the
        // tail. With 3 entries A, B, C, C goes right to A and A goes left to C.
        if( FocusList.Count > 1 )
        {
            // - Enter downward link to self
            this.FocusList[FocusList.Count-2].FocusRight = FocusList[FocusList.Count-1].Self;

            // - Enter upward to head-entry
            this.FocusList[FocusList.Count-1].FocusRight = FocusList[0].Self;

            // - Enter beginning head-entry backwards to tail.
            this.FocusList[0].FocusLeft = FocusList[FocusList.Count-1].Self;
        }
    }

    private void
    FocusList_RemoveEntry( kissImage img )
    {
        if( img == null ) return;

        int FEindex = GetFocusEntryIndex( img );

        // Removal relinks the neighbours around the removed image and keeps FocusedIndex on the
        // same entry. Callers also run FocusList_SuplementalCheck for the head and tail links.
        if( FEindex >= 0 && FEindex < FocusList.Count )
        {
            kissFocusInfo feRemoving = FocusList[ FEindex ];
            FocusList.Remove( feRemoving );

            if( FocusList.Count > 1 )
            {
                int iL = (FEindex - 1 + FocusList.Count) % FocusList.Count;
                int iR = FEindex % FocusList.Count;
                FocusList[iL].FocusRight = FocusList[iR].Self;
                FocusList[iR].FocusLeft = FocusList[iL].Self;
            }
            else if( FocusList.Count == 1 )
            {
                FocusList[0].FocusLeft = null;
                FocusList[0].FocusRight = null;
            }

            if( FocusedIndex > FEindex ) FocusedIndex--;
            else if( FocusedIndex == FEindex ) FocusedIndex = -1;
        }
    }

    // This searches this component's FocusList and returns the appropriate
    // index where the vital components match for this Focusable.
    // 
    public int GetFocusEntryIndex( kissImage Focusable )
    {
        int fe_index = -1;
        // The search runs over this group's own FocusList. A result of -1 means not found.
        if( Focusable == null || FocusList.Count == 0 )
            return fe_index;

        for( int i = 0; i < FocusList.Count; i++ )
        {
            if( FocusList[i].Self == Focusable )
            {
                fe_index = i; 
                break;
            }
        }
        return fe_index;
    }


    /// <summary>
    /// Set to a focusable object; change the highlight state accordingly;
    /// update the Raycast focused state.
    /// </summary>
    public void SetFocusTo( kissImage new_image )
    {
        int i_lowest = 0;
        int i_highest = FocusList.Count - 1;
		int fe_newIndex = GetFocusEntryIndex( new_image );

        // The old entry is set back to Normal before the new index is checked, so an unknown image
        // still clears the highlight.
        if( FocusedIndex >= 0 && FocusedIndex < FocusList.Count )
        {
            kissFocusInfo fe_oldEntry = FocusList[FocusedIndex];
            kissImage img = fe_oldEntry.Self as kissImage;

            galneZo.kissUtility.CurrentState_SetTo( img, galneZo.kissState.Normal, false );
            img.hasAtlasChanged = true;
            kissImage.Update_ShaderFX( img );
        }

		// We've been adjusting here in code, and figured we'd just set a -1 instead of
		// $_GRP_InvalidIndex cuz if the ray flips to a different window & processes
		// a situation where there isn't anything to focus on,
		// then the raycast doesn't process it and the focusIndex stays -1 just fine.		
		if( fe_newIndex == -1 )  // use an index method
		{
			// -1 marks no focus. Only the ray's tran_Focused is cleared; img_Focused is left as it
			// was.
			FocusedIndex = -1;
			if( _ray != null && _ray.hitInfo.tran_Focused != null )
			{
				_ray.hitInfo.tran_Focused = null;		// Only sends out messages from the raycast, ignores API use.
			}
			return;
		}


        // Set the new entry
        if( fe_newIndex >= i_lowest && fe_newIndex <= i_highest )
        {
            // Provide pertinent changes
            FocusedIndex = fe_newIndex;
            kissFocusInfo fe_newEnt = FocusList[fe_newIndex];
            // img_Focused is looked up again only when it doesn't match the new transform, which
            // saves a GetComponent call.
            if( _ray != null && _ray.hitInfo.tran_Focused != fe_newEnt.Self.Tran )
            {
                _ray.hitInfo.tran_Focused = fe_newEnt.Self.Tran;

                if( _ray.hitInfo.img_Focused == null || _ray.hitInfo.tran_Focused != _ray.hitInfo.img_Focused.Tran )
                {
                    _ray.hitInfo.img_Focused = _ray.hitInfo.tran_Focused.GetComponent<kissImage>();
                }
            }

            // The highlight is applied even when _ray is null, so the visual state can differ from
            // the raycast's focus.
            galneZo.kissUtility.CurrentState_SetTo( new_image, galneZo.kissState.Focused, false );
            new_image.hasAtlasChanged = true;
            kissImage.Update_ShaderFX( new_image );
        }

        return;
    }
    #endregion
}


[Serializable]
public class kissFocusInfo
{
    // must-have components
    public kissObject Self;

    // must-have directions
    public kissFocusDirections Directions;


    // optional post or link fast approach
    public kissObject FocusRight;
    public kissObject FocusLeft;

    public kissObject FocusDown;
    public kissObject FocusUp;

    public kissObject FocusRightUp;
    public kissObject FocusRightDown;

    public kissObject FocusLeftUp;
    public kissObject FocusLeftDown;
 
    public kissFocusInfo() { }
}
#endregion

#region --- Text Language Localization - no longer supported ---
namespace galneZo
{
    public class kissLocalizedText : ScriptableObject
    {
        public string Text = "My Text";
        public string langCode = "en-US";   // http://en.wikipedia.org/wiki/ISO_639 ; http://reliefweb.int/help/ISO_639_3_language_Codes
        private kissLocalizedText() { } // disable constructor

        /// <summary>
        /// Loads "grpStyle/&lt;assetName&gt;" from Resources. It returns null if there is no asset
        /// there, or if the asset there is of another type.
        /// </summary>
        public static kissLocalizedText GetkissLocalizedText( string assetName )
        {
            string path = "grpStyle/" + assetName;

            return Resources.Load( path, typeof(kissLocalizedText) ) as kissLocalizedText;
        }
    }
}
#endregion


#region kissGlyph      
[Serializable]
public class kissGlyph
{
    public enum VertiAdvancement
    {
        Bottom2Top,
        Top2Bottom,
        None
    }
    public enum HoriAdvancement
    {
        Left2Right,
        Right2left,
        None
    }

    // Another option: horizontal char dimensions and vertical char dimensions & top, bottom, or middle.    minimal insight
    public enum CharVertiAlign
    {
        Bottom,     // typical
        BelowBottom, // Descenders
        Middle,     // n
        Top,        // most likely, Capitol A-Z, t, l, 
        AboveTop    // super-script
    }


    #region Variables

    public string Char;

    public int CharID = -1;       // Unity Engine.Font        Character set composed of our language characters.
    public int CharIndex = -1;    // indexer for kern & CustomData character arrays.
    public int HiddenCharID = -1; // This character if any, hidden in the string so we can move 
    public int KernIndex = -1;    // galneZo Extended Kerning indexer, for CustomData characters.  If -1, then there is no CustomData for this character.

    // Font types  --- 2015-09-17  -- Moved from CustomChar due to making Kerning Extended.
    public Font UnityFont;
    public CharacterInfo CharInfo;
    public BFont BitmapFont;
    public BFontChar BitmapFontChar;
    public BFontKern BitmapFontKern;

    // Definitions - every glyph needs an owner - it's its parent kissTextMesh responsibility to create us.  
    // Since kissText instances for several instances there's only one instance we can have a back-ref to.
    public kissText Parent;              
    public kissTextMesh TextMesh;                   // every time need GO name, we had to access kissText .go.name; now we isolate the storage object here for each character.
        
    // Glyph sets
    public List<kissGlyphLayer> layers = new List<kissGlyphLayer>();             
                        // Use this list to list more references if there are more integration needs, like, the space (" ") character, which needs
                        // two shader blends, the first parent mesh alpha blended volume are the dots of the space (visual), and the second
                        // mesh-volume are for an invisible A+Wall-Collider per character.   One iteration was for a colored underscore highlight
                        // attached to the space character.  Each new iteration => create a new mesh. 

    // The kissGlyph knows more than the font or depth-adjustments.
    // The texture rect lies initially within the dimensions of the font.  It's up to
    // various other methods to re-organize the texture dimensions for many different
    // integration groups.

    public int TriList_idx;
    public CharVertiAlign VertiAlign;    // Distance, depth.  Vertical Align Dims font.
                    // We have words for CharInfoVertiAlign::
                    // Bottom, Middle, and Top.  

    public HoriAdvancement HoriAdvance;  // for differentiating in-line middle-eastern vs. eastern vs. western? text.

    public kissGlyphType type;

    public int LineNumber;            // used when resizing lines & typing.
    public int CharNumber;            // The character number in each line.

    public Vector3 Pos;           // Local position to owner.  Might be a char or of a word, or of a line by word wrap.
    public Vector3 PosOffset;     // The user's position offset of a char, or of a word, or of a line.

    public Vector3 Pivot;         // Don't know if we need these values yet, but this is how we'd describe the built-in coordinates.
    public Vector3 PivotOffset;

    // Advancement info.  Not sure yet.
    public int AdvanceXBy = -1;

    // Misc
    [NonSerialized]
    internal Vector3[] tmpVerts = new Vector3[4];
    [HideInInspector]
    public MeshCollider mesh_collider;

    // Data - Color & KerningPair Characters: e.g. space (" "), dash ("-"), underscore ("_") Double Click Ray selection highlight.
    public Texture2D FillWith;

    public float onePixW;
    public float onePixH;

    public bool isBMFont;
    #endregion




    #region Property Manipulation Methods
    public void ReCalc_Values()
    {
        // These characters aren't in the Unity Font pool
        if( CharIndex == -1 ) return;

        this.isBMFont = TextMesh.Parent.FontType == kissText.kissFontType.BitmapFont;

        if( this.isBMFont ) {                   // Ye BMFont:

            if( this.BitmapFont != null ) {

                // For character selection texture mapping offset
                this.onePixW = 1.0f / (float)BitmapFont.Pages[BitmapFontChar.page].width;
                this.onePixH = 1.0f / (float)BitmapFont.Pages[BitmapFontChar.page].height;

            }
        // Unity Font:
        } else {

            if( this.UnityFont != null ) {

                // For character selection texture mapping offset
                this.onePixW = 1.0f / (float)(UnityFont.material.mainTexture.width);
                this.onePixH = 1.0f / (float)(UnityFont.material.mainTexture.height);

            }
        }
    }

    public void ReMesh()
    {
        // The values are recalculated before the layers remesh, because the layers may read
        // onePixW and onePixH.
        this.ReCalc_Values();                       // [ kChar : ReCalc_Values ] -------------
        for( int i = 0; i < layers.Count; i++ ) {
            layers[i].ReMesh();
        }
    }

    public void Colors_Update()
    {
        for( int i = 0; i < layers.Count; i++ )
        {
            layers[i].BlendColors_Set();
        }
    }
    #endregion

}   
#endregion
