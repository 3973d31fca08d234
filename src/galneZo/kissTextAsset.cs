/*
 * Holds the layout and style settings for a piece of text as a Unity asset. The settings cover
 * sizing rules with min and max bounds, offsets, margin, alignment, blending, font choice,
 * spacing, wrapping, and fill, outline and drop-shadow colours for each state. The constructor
 * fills a ten-entry states array, and OnEnable then supplies a default bitmap font when none is
 * set. GetKissTextAsset loads one of these assets by name from the default style folder under
 * Resources.
 */
using UnityEngine;
using System;

namespace galneZo
{
    public class kissTextAsset : ScriptableObject
    {
        /// <summary>
        /// Sizing defaults to TextSize on both axes, with width bounded 0 to 1920 and height 0 to
        /// 1080.
        /// </summary>
        public kissText.TextResizeTo ResizeWidthTo = kissText.TextResizeTo.TextSize;
        public int Width = 10;
        public int WidthMin = 0;
        public int WidthMax = 1920;
        public kissText.TextResizeTo ResizeHeightTo = kissText.TextResizeTo.TextSize;
        public int Height = 10;
        public int HeightMin = 0;
        public int HeightMax = 1080;
        public int OffsetX = 0;
        public int OffsetY = 0;
        public int OffsetZ = 0;
        public kissSides Margin = new kissSides();
        public AlignVerti AlignVertTo = AlignVerti.Middle;
        public AlignHori AlignHoriTo = AlignHori.Center;
        public kissText.AlphaBlendType BlendType = kissText.AlphaBlendType.AlphaBlend;
        public string Text = "My Text";
        public kissText.kissFontType fontType = kissText.kissFontType.BitmapFont;
        public Font UnityFont = null;
        public BFont BitmapFont = null;
        public int LineSpacing = 0;
        public int CharSpacing = 0;
        public bool isVertical = false;
        public bool HasRGBFx = false;
        public bool RotateBy180 = false;
        public kissText.WrapType TextWrapping = kissText.WrapType.None;

		/// <summary>
		/// These per-state switches start off, while the normal state starts on.
		/// </summary>
		public bool useFocusedState = false;
		public bool usePressedState = false;
		public bool useHoverState = false;
		public bool useDisabledState = false;
		
		public bool useNormalState = true;
        /// <summary>
        /// Each state has flat fields for its fill gradient, outline gradient and shadow here,
        /// alongside the states array below; all start black with a 180 degree angle.
        /// </summary>
        public Color NormalFillFrom = Color.black;
        public Color NormalFillTo = Color.black;
        public float NormalFillAngle = 180.0f;
        public Color NormalOutlineFrom = Color.black;
        public Color NormalOutlineTo = Color.black;
        public float NormalOutlineAngle = 180.0f;
        public Color NormalDropShadow = Color.black;

        public Color FocusedFillFrom = Color.black;
        public Color FocusedFillTo = Color.black;
        public float FocusedFillAngle = 180.0f;
        public Color FocusedOutlineFrom = Color.black;
        public Color FocusedOutlineTo = Color.black;
        public float FocusedOutlineAngle = 180.0f;
        public Color FocusedDropShadow = Color.black;

        public Color PressedFillFrom = Color.black;
        public Color PressedFillTo = Color.black;
        public float PressedFillAngle = 180.0f;
        public Color PressedOutlineFrom = Color.black;
        public Color PressedOutlineTo = Color.black;
        public float PressedOutlineAngle = 180.0f;
        public Color PressedDropShadow = Color.black;

        public Color HoverFillFrom = Color.black;
        public Color HoverFillTo = Color.black;
        public float HoverFillAngle = 180.0f;
        public Color HoverOutlineFrom = Color.black;
        public Color HoverOutlineTo = Color.black;
        public float HoverOutlineAngle = 180.0f;
        public Color HoverDropShadow = Color.black;

        public Color DisabledFillFrom = Color.black;
        public Color DisabledFillTo = Color.black;
        public float DisabledFillAngle = 180.0f;
        public Color DisabledOutlineFrom = Color.black;
        public Color DisabledOutlineTo = Color.black;
        public float DisabledOutlineAngle = 180.0f;
        public Color DisabledDropShadow = Color.black;

        /// <summary>
        /// This initializer is overwritten by the constructor, which builds a fresh ten-element
        /// array.
        /// </summary>
        public kissTextAsset_StateData[] states = new kissTextAsset_StateData[10];

        /// <summary>
        /// Runs on ScriptableObject creation, before serialized values are applied, so a saved
        /// asset's own states replace what is set here.
        /// </summary>
        kissTextAsset()
        {
            // initialize states
            states = new kissTextAsset_StateData[10];
            // The bound of 9 inclusive matches the array length of 10, and each index is cast to
            // kissState, so entry i carries state value i.
            for (int i = 0; i <= 9; i++)
            {
                states[i] = new kissTextAsset_StateData();
                states[i].state = (kissState)i;
            }
        }

        private void OnEnable()
        {
            // A font that is already assigned or serialized is kept. If the load finds nothing,
            // the field stays null and the load is tried again on the next enable.
            if (BitmapFont == null)
            {
                BitmapFont = Resources.Load("Fonts/bf.Tahoma.14", typeof(BFont)) as BFont;
            }
        }

        public static kissTextAsset GetKissTextAsset(string assetName)
        {
            // The path is relative to a Resources folder and has no file extension, so an
            // assetName of "Button" loads "UIStyles/Default/Button". The call returns null when no
            // kissTextAsset exists there.
            string path = "UIStyles/Default/" + assetName;
            return Resources.Load(path, typeof(kissTextAsset)) as kissTextAsset;
        }
    }

    /// <summary>
    /// Marked Serializable so that the states array is saved inside the asset. Its fill and outline
    /// default to white, unlike the flat per-state fields above, which default to black.
    /// </summary>
    [Serializable]
    public class kissTextAsset_StateData
    {
        public kissState state;
        public Color FillFrom = Color.white;
        public Color FillTo = Color.white;
        public float FillAngle = 180.0f;
        public Color OutlineFrom = Color.white;
        public Color OutlineTo = Color.white;
        public float OutlineAngle = 180.0f;
        public Color DropShadow = Color.black;
    }
}
