using UnityEngine;



public class kissStyleText : kissStyle
{
    #region Variables
    public kissText.kissFontType FontType = kissText.kissFontType.BitmapFont;
        /// <summary> The unity font for this Text's style </summary>
        [SerializeField]
        public Font UnityFont;

        /// <summary> The bitmap font for this Text's style </summary>
        [SerializeField]
        public BFont BitmapFont;
    #region Interactable
    public bool IsInteractable = true;
    #endregion Interactable

    public int FocusIndex = 0;

    #region Spacing
    public int LineSpacing = 0;
    public int CharSpacing = 0;
    #endregion Spacing

        public bool isVertical = false;
        public bool HasRGBFx = false;
        public bool RotateBy180 = false;

    #region Bool
    //  Visibility
    public bool isVisible = true;
    #endregion Bool

    public kissText.WrapType TextWrapping;
    public kissText.AlphaBlendType BlendType;
    /// <summary>
    /// This Text is basically only visual now. No events.
    /// </summary>
    public bool IsDisabled;

    #region Toggle
    public bool isToggledOn = false;

    #region Focus
    /// <summary>
    /// Another 'hidden' implementation-related boolean for manually setting galneZo.FocusInput stuff from galneZo.kissInput for logic flow control (axis style).
    /// </summary>
    public bool ManuallySetToFocusedFromCode = false;
    #endregion Focus

    public bool HasToggleOnStates = false;
    #endregion Toggle
    
    #endregion Variables

    public string Text = "My Text";

    //  This bool will just hide the mesh object for this (by default)
    public bool HideMeshObject = true;

    
    /// <summary>
    /// "new" hides the base class states array, so code typed as kissStyle sees the base field, not
    /// this one.
    /// </summary>
    public new kissText_StateData[] states = new kissText_StateData[10];

    public bool CanStealFocus = true;
    public bool WhenMouseDrag_ShowPressedCursor = false;
    public bool RaycastThroughTranspAreas = false;
    public bool RaycastThroughAfterHandlingEvents = false;
    public float RaycastThroughTranspCutoff = 1f;

    private kissStyleText()
    {
        states = new kissText_StateData[10];

        // One entry for each of the ten kissState values, with each entry's state equal to its
        // index.
        for (int i = 0; i <= 9; i++)
        {
            states[i] = new kissText_StateData();
            states[i].state = (galneZo.kissState)i;
        }
    }

    public static kissStyleText CreateInstance()
    {
        kissStyleText kst = ScriptableObject.CreateInstance<kissStyleText>();

        Initialize(kst);
        return kst;
    }

    public static void Initialize(kissStyleText style)
    {
        // Stamps the style with the toolkit version when it is created.
        style.version = galneZo.kissUtility.GetVersion().ToString();
    }

    #region Get Style
    /// <summary>
    /// Loads from a Resources folder under "UIStyles/"; returns null if no asset of this type is
    /// found.
    /// </summary>
    public static kissStyleText GetStyle(string UIStyleLocation)
    {
        kissStyleText kst = null;

        // "mainmenu/newgame_text" ->  "UIStyles/mainmenu/newgame_text"
        string uipath = "UIStyles/" + UIStyleLocation;

        kst = Resources.Load(uipath, typeof(kissStyleText)) as kissStyleText;

        return kst;
    }
    #endregion Load A Style    
}
