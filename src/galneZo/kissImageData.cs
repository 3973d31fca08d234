/*
 * Serializable per-state settings for a kissImage. A full-area rectangle and a border are exposed
 * through properties that notify listeners on change; nine-slice region rectangles, slice offsets,
 * fill modes, shader settings and input masks are stored as plain fields. Only the FullArea and
 * Border setters raise callbacks, so writing any other field, including rc_FullArea, notifies
 * nobody. Handlers receive the owning image, the state key and this object.
 */
using UnityEngine;

namespace galneZo
{
	[System.Serializable]
    public class kissImageData
    {
        #region enums_methods_states
		public enum FillMethod { Stretch, Tile }
        public enum ExpandOrCollapse { Expand, Collapse }
		public enum GradientDirection { TopToBottom, BottomToTop, LeftToRight, RightToLeft, SetAngleValue }
        #endregion

        // class
        #region classVariables
        [SerializeField]
        internal kissImage _img;
        /// <summary>
        /// Passed unchanged to both callbacks as the state key.
        /// </summary>
        [SerializeField]
        public kissState state;
        [SerializeField]
        private Rect _fullArea = new Rect();
        [SerializeField]
        private kissSides _border = new kissSides();
        #endregion

        #region eventDelegates
        public delegate void del_OnFullAreaChanged(kissImage img, kissState state, kissImageData data);
        public delegate void del_OnBorderChanged(kissImage img, kissState state, kissImageData data);
        /// <summary>
        /// These are plain delegate fields rather than events, so assigning one replaces any
        /// earlier handler. Unity's serializer does not store delegates, so handlers must be
        /// attached again after loading.
        /// </summary>
        public del_OnFullAreaChanged OnFullAreaChanged = null;
        public del_OnBorderChanged OnBorderChanged = null;
        #endregion

        #region setter/getter
        public Rect FullArea
        { 
            get { return _fullArea; }
            // Rect inequality compares position and size by value, so assigning an equal rectangle
            // stores it without notifying anyone. The field is updated before the handler runs, so
            // the handler reads the new value through FullArea.
            set { bool updateRegions = _fullArea != value;
                _fullArea = value;
                if (updateRegions && OnFullAreaChanged != null)
                {
                    OnFullAreaChanged(_img, state, this);
                }
            }
        }
        
		public kissSides Border
		{
			get
			{
				return _border;
			}
			set
			{
				// Change is judged by reference only. Assigning the same kissSides instance, even
				// after editing its sides, raises nothing, while a new instance with identical
				// values does raise OnBorderChanged.
				bool changed = !ReferenceEquals(_border, value);
				_border = value;
				if(changed && OnBorderChanged != null)
				{
					OnBorderChanged(_img, state, this);
				}
			}
		}
        #endregion

        #region variables
		/// <summary>
		/// The rc_ rectangles hold a full area and a 3×3 grid of corner, edge and middle regions.
		/// </summary>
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
		/// Fill modes exist only for the four edges and the middle; corner regions have none.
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
		/// No initializer, so a freshly constructed object starts with Scale 0.
		/// </summary>
		[SerializeField]
		public float	Scale;

		[SerializeField]
		public bool	isStateEnabled;

		[SerializeField]
		public kissUtility.StateInfoReUsage stateReUse;
		[SerializeField]
		public kissState ReUseRegionsFromState;
		
		/// <summary>
		/// One shader settings object per region, with two for the full area.
		/// </summary>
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

        [SerializeField]
        public InputOptionsForPress       inputMaskForPress        = InputOptionsForPress.MouseRight;
        [SerializeField]
        public InputOptionsForModifierKey inputMaskForModifierKey;
        #endregion
    }
}
