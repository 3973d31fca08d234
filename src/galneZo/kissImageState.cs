/*
 * Serializable bundle of the same region rectangles, slice offsets, fill modes, shader settings
 * and input masks that kissImageData carries. It lacks that class's image reference, state key,
 * full-area and border properties and change callbacks. Nothing here raises notifications; every
 * field is written directly.
 */
using UnityEngine;

namespace galneZo
{
	[System.Serializable]
	public class kissImageState
    {
        #region enums_methods_states
		/// <summary>
		/// These enums repeat kissImageData's members but are distinct types. Converting a value
		/// between the two classes needs an explicit cast, which maps by underlying number, so
		/// reordering members in one enum but not the other would change what a cast produces.
		/// </summary>
		public enum FillMethod          { Stretch, Tile }
        public enum ExpandOrCollapse    { Expand, Collapse }
		public enum GradientDirection   { TopToBottom, BottomToTop, LeftToRight, RightToLeft, SetAngleValue }
        #endregion

		#region variables
		[SerializeField]
		public Rect		rc_FullArea;
		[SerializeField]
		public Rect		rc_TopLeft;
		[SerializeField]
		public Rect		rc_Top;
		[SerializeField]
		public Rect		rc_TopRight;
		[SerializeField]
		public Rect		rc_Left;
		[SerializeField]
		public Rect		rc_Middle;
		[SerializeField]
		public Rect 	rc_Right;
		[SerializeField]
		public Rect 	rc_BottomLeft;
		[SerializeField]
		public Rect 	rc_Bottom;
		[SerializeField]
		public Rect 	rc_BottomRight;

		[SerializeField]
		public float	SliceLeft_OffsetX			= 0;
		[SerializeField]
		public float	SliceLeft_OffsetY			= 0;
		[SerializeField]
		public float	SliceRight_OffsetX			= 0;
		[SerializeField]
		public float	SliceRight_OffsetY			= 0;
		[SerializeField]
		public float	SliceTop_OffsetX			= 0;
		[SerializeField]
		public float	SliceTop_OffsetY			= 0;
		[SerializeField]
		public float	SliceBottom_OffsetX			= 0;
		[SerializeField]
		public float	SliceBottom_OffsetY			= 0;
		/// <summary>
		/// Only the edges and the middle have a fill mode, each defaulting to Stretch; corners have
		/// none.
		/// </summary>
		[SerializeField]
		public FillMethod 		ts_Top					= FillMethod.Stretch;
		[SerializeField]
		public FillMethod		ts_Left					= FillMethod.Stretch;
		[SerializeField]
		public FillMethod 		ts_Middle				= FillMethod.Stretch;
		[SerializeField]
		public FillMethod 		ts_Right				= FillMethod.Stretch;
		[SerializeField]
		public FillMethod 		ts_Bottom				= FillMethod.Stretch;

		[SerializeField]
		public bool	IsToggle							= false;
		[SerializeField]
		public Vector2	ScrollPos						= new Vector2();
		/// <summary>
		/// Defaults to 0 since it has no initializer; isStateEnabled likewise starts false.
		/// </summary>
		[SerializeField]
		public float	Scale;

		[SerializeField]
		public bool	isStateEnabled;

		[SerializeField]
		public kissUtility.StateInfoReUsage stateReUse;
		[SerializeField]
		public kissState ReUseRegionsFromState;
		
		[SerializeField]
		public kissImageShaderData sh_FullArea1;
		[SerializeField]
		public kissImageShaderData sh_FullArea2;
		[SerializeField]
		public kissImageShaderData sh_TopLeft;
		[SerializeField]
		public kissImageShaderData sh_Top;
		[SerializeField]
		public kissImageShaderData sh_TopRight;
		[SerializeField]
		public kissImageShaderData sh_Left;
		[SerializeField]
		public kissImageShaderData sh_Middle;
		[SerializeField]
		public kissImageShaderData sh_Right;
		[SerializeField]
		public kissImageShaderData sh_BottomLeft;
		[SerializeField]
		public kissImageShaderData sh_Bottom;
		[SerializeField]
		public kissImageShaderData sh_BottomRight;

        /// <summary>
        /// Defaults to a right mouse press; the modifier mask keeps its enum's zero value.
        /// </summary>
        [SerializeField]
        public InputOptionsForPress       inputMaskForPress        = InputOptionsForPress.MouseRight;
        [SerializeField]
        public InputOptionsForModifierKey inputMaskForModifierKey;
        #endregion
    }
}
