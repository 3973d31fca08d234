/*
 * Provides flag tests for kissButton and kissModifier values, the fold-out animation state used by
 * collapsible panels, and small serializable records. SectionPanel is driven by three calls:
 * StartAnimating when the panel is toggled, ProcessAnimation on each IMGUI Layout event to advance
 * AnimVal in real time, and ProcessVisibility to decide whether to draw the contents.
 * kissComponentInfo stores a component together with its type name so the type can be recovered
 * when the unserialized Type field is empty.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


using galneZo;

namespace galneZo {
    public static class kissButtonMethods {
        /// <summary>
        /// True when every bit of kissButton.Left is set in Btn, so a combined value can test true
        /// for several buttons at once.
        /// </summary>
        public static bool IsLeft(this kissButton Btn) {
            return (Btn & kissButton.Left) == kissButton.Left;
        }

        public static bool IsRight(this kissButton Btn) {
            return (Btn & kissButton.Right) == kissButton.Right;
        }

        public static bool IsMiddle(this kissButton Btn) {
            return (Btn & kissButton.Middle) == kissButton.Middle;
        }
    }







    public static class kissModifierMethods {
        /// <summary>
        /// Same bit test as the button helpers, applied to modifier keys.
        /// </summary>
        public static bool IsAlt(this kissModifier KeyMod) {
            return (KeyMod & kissModifier.Alt) == kissModifier.Alt;
        }

        public static bool IsShift(this kissModifier KeyMod) {
            return (KeyMod & kissModifier.Shift) == kissModifier.Shift;
        }

        public static bool IsControl(this kissModifier KeyMod) {
            return (KeyMod & kissModifier.Control) == kissModifier.Control;
        }





    }//end class



    [Serializable]
    public class SectionPanel
    {
        public bool isAnimating;
        public bool isVisible;

        public float StartTime;
        public float AnimVal;


        public string keyExpanded = "";
        public bool isExpanded = true;

        public float Speed = 5;

        public float Min = 0.000001f;
        public float Max = 1;


        public int RefreshCount;
        public int AfterAnimMinStep;

        public bool wasAltPressed = false;


        public SectionPanel() { }

        /// <summary>
        /// In the editor, reads the saved expanded flag from PlayerPrefs under key, treating a
        /// missing key as 1 (expanded).
        /// </summary>
        public SectionPanel(string key) {
            this.keyExpanded = key;

            if (Application.isEditor)
            {
                this.isExpanded = PlayerPrefs.GetInt(keyExpanded, 1) == 1 ? true : false;
            }
            
        }//end constructor


        void OnEnable () {
            Debug.Log("SectionPanel.OnEnable()");

            if (Application.isEditor)
            {
                this.isExpanded = PlayerPrefs.GetInt(keyExpanded, 1) == 1 ? true : false;
            }
            
        }//end void OnEnable


        /// <summary>
        /// Acts only on Layout events so AnimVal stays fixed between the Layout and Repaint passes
        /// that IMGUI runs for one frame.
        /// </summary>
        public void ProcessAnimation()
        {

            if (Event.current.type != UnityEngine.EventType.Layout)
            {
                return;
            }


            if (this.isAnimating == true)
            {
                float elapsed = Time.realtimeSinceStartup - this.StartTime;

                // Direction follows isExpanded. With Speed 5, expanding reaches Max 1 after 0.2
                // seconds and collapsing reaches Min after just under 0.2 seconds; either end
                // clamps the value and stops the animation.
                if (this.isExpanded == true)
                {
                    this.AnimVal = elapsed * this.Speed;
                }
                else
                {
                    this.AnimVal = 1.0f - (elapsed * this.Speed);
                }

                if (this.AnimVal <= this.Min)
                {
                    this.AnimVal = this.Min;
                    this.AfterAnimMinStep = 0;
                    this.isAnimating = false;
                    this.RefreshCount = 0;
                    this.wasAltPressed = false;
                }
                else if (this.AnimVal >= this.Max)
                {
                    this.AnimVal = this.Max;
                    this.isAnimating = false;
                    this.RefreshCount = 0;
                    this.wasAltPressed = false;
                }

            }//end if

        }//end void ProcessAnimation


        public bool ProcessVisibility()
        {
            // Visible while animating, while expanded, or while AnimVal is above Min; a collapsed,
            // idle panel whose AnimVal is at or below Min is hidden.
            this.isVisible = this.AnimVal > Min || this.isAnimating || (!this.isAnimating && this.isExpanded);
            return this.isVisible;

        }//end boolean ProcessVisibility


        /// <summary>
        /// Back-dates StartTime by 0.01 s so the first ProcessAnimation sees elapsed time above
        /// zero. With Speed 5 an expanding panel starts at 0.05 instead of 0, which would be at or
        /// below Min and end the animation at once. Holding Alt when this runs sets wasAltPressed
        /// until the animation ends.
        /// </summary>
        public void StartAnimating()
        {

            if (Event.current != null && Event.current.alt == true)
            {
                wasAltPressed = true;                
            }

            this.isAnimating = true;
            this.AfterAnimMinStep = 2;
            this.StartTime = Time.realtimeSinceStartup - 0.01f;

        }//end void

    }//end class







    [Serializable]
    public class kissHiddenBy {

        public Transform source;
        public kissObject obj;
        public bool enabled = true;

    }//end class




    [Serializable]
    public class kissClippedBy {

        public Transform source;
        public kissObjectType type;
        public Transform tran;
        public Component comp;
        public bool enabled = true;

        public Rect bounds;

    }//end class







    [Serializable]
    class kissResizedByContent {

        public kissObject obj;
        public bool enabled = true;

    }//end class




    [Serializable]
    public class kissComponentInfo{
        
        /// <summary>
        /// Only _comp and _sType are serialized; _type is rebuilt on demand.
        /// </summary>
        [SerializeField]
        private Component _comp;
        public Component comp
        {
            get
            {
                return _comp;
            }
            // value must not be null, since its type is read right away.
            set
            {
                this._comp = value;

                this._type = this._comp.GetType();
                this._sType = this._type.ToString();
            }
        
        }


        [SerializeField]
        private string _sType;


        private System.Type _type;
        public System.Type type
        {
            // Resolves the type lazily: first from the stored name through Type.GetType, then from
            // the component if that lookup finds nothing.
            get
            {
                if (this._type == null)
                {
                    if (this._sType != null && this._sType != "")
                    {
                        this._type = System.Type.GetType(this._sType);
                    }


                    if (this._type == null && this._comp != null)
                    {
                        this._type = this._comp.GetType();
                    }

                }//end if _type == null

                return this._type;
            }

            set
            {
                // value must not be null; its name is stored alongside it.
                this._type = value;
                this._sType = this._type.ToString();
            }

        }


    }//end class


}//end namespace
