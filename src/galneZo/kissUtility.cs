using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace galneZo
{
    /// <summary>
    /// kissUtility.cs
    /// 
    /// Create shared materials, and give them to UI elements
    /// Utility functions that should NOT be part of any instances
    /// </summary>

	public static class kissUtility
    {
        public const string matDelim = ": ";

        [System.NonSerialized]
        internal static bool FoundAllkissUIRaycasts = false;

        // used so we don't re-cache every single time
        [System.NonSerialized]
        public static string currentScene = "";

        // Public to match with kissCamera version
        [System.NonSerialized]
        public static bool areMaterialsCached = false;

        public static bool AutoDepthSorting { get { return kissPrefs.AutoDepthSorting; } set { kissPrefs.AutoDepthSorting = value; } }

        [System.NonSerialized]
        public static Dictionary<string, int> dImageMatsCount = new Dictionary<string, int>();
        [System.NonSerialized]
        public static Dictionary<string, Material> dImageMats = new Dictionary<string, Material>();
        [System.NonSerialized]
        public static Dictionary<string, int> dTextMatsCount = new Dictionary<string, int>();
        [System.NonSerialized]
        public static Dictionary<string, Material> dTextMats = new Dictionary<string, Material>();

        // for editor sidebar
        internal static Transform activeTransform = null;
        internal static GameObject prefabRootGO = null;
        internal static bool isInstantiating = false;

        // add a extra param in state data, so user xan add specific data that return buttons/toggles/etc don't touch
        public enum StateInfoReUsage { ReuseNormalInfo, UseCustomInfo};

        private static int _nextUniqueId = 0;

        internal static int NextUniqueId
        {
            get {
                return _nextUniqueId++;
            }
        }

        internal static kissFolderStruc fs_Toolbox = new kissFolderStruc();
        internal static kissFolderStruc fs_UIStyles = new kissFolderStruc();

        internal static string[] list_UIStyles;

        internal static string sFolderStruc_Toolbox = "";
        internal static string sFolderStruc_UIStyles = "";

        internal static bool is_Reset_Children_Running = false;


        public static Version GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }



        public static void Runtime_Start()
        {
             if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }

        }

        public static void Runtime_Update()
        {
        }





        public static void GetObjectType(Transform t, ref kissObjectType ct, ref kissObject obj)
        {
            ct = kissObjectType.Unknown;

            if (t == null)
                return;

            obj = t.GetComponent<kissObject>();

            if (obj != null)
            {
                ct = obj.ObjectType;
                return;
            }
            else
            {
                Component comp = t.GetComponent<kissImageZone>();
                if (comp != null)
                {
                    ct = kissObjectType.ImageZone;
                    return;
                }
            }
        }

        // used when duplicating
        public static void GetObjectType(Transform t, ref kissObjectType ct, ref Component comp)
        {
            ct = kissObjectType.Unknown;

            if (t == null)
                return;

            comp = t.GetComponent<kissImage>();

            if (comp != null)
            {
                ct = kissObjectType.Image;
                return;
            }

            // ImageZone
            comp = t.GetComponent<kissImageZone>();
            if (comp != null)
            {
                ct = kissObjectType.ImageZone;
                return;
            }

            comp = t.GetComponent<kissText>();
            if (comp != null)
            {
                ct = kissObjectType.Text;
                return;
            }

            comp = t.GetComponent<kissLayout>();
            if (comp != null)
            {
                ct = kissObjectType.Layout;
                return;
            }

            comp = t.GetComponent<kissGroup>();
            if (comp != null)
            {
                ct = kissObjectType.Group;
                return;
            }

            comp = t.GetComponent<kissCamera>();
            if (comp != null)
            {
                ct = kissObjectType.Camera;
                return;
            }
        }


        public static void ObjectArrayToObjectList(UnityEngine.Object[] objArray, ref List<UnityEngine.Object> objList)
        {
            for (int i = 0; i < objArray.Length; i++)
            {
                objList.Add(objArray[i]);
            }
        }



        // uses: uses only kissNode, but is in here as it's shared
        //
        // climb up tree hierarchy until we find the Root galneZo
        static public kissNode Find_galneZo_Root(kissNode navi)
        {
            if (navi == null)
                return null;

            if (navi.Parent == null)
                return navi;

            if (navi.Parent != null)
                navi = Find_galneZo_Root(navi.Parent);

            return navi;
        }

        // uses: used by unity transform, also kissNode
        static public Transform Find_galneZo_Root(Transform tran)
        {
            if (tran == null)
                return null;

            if (tran.parent == null)
                return tran;


            // these classes are okay to keep, we're just doing a lookup through the heierarchy, and it's not a hot path
            kissCamera tcam = tran.parent.gameObject.GetComponent<kissCamera>();
            kissLayout tlo = tran.parent.gameObject.GetComponent<kissLayout>();
            kissGroup tg = tran.parent.gameObject.GetComponent<kissGroup>();
            kissImage timg = tran.parent.gameObject.GetComponent<kissImage>();

            if (tcam != null
                || tlo != null
                || tg != null
                || timg != null)
            {
               tran = Find_galneZo_Root(tran.parent);
            }

            return tran;            
        }


        // cc = current
        // uses: kissNode recursively
        // starts from children, unlike has a child, and the parent itself won't have it's ReCalculate() called
        static public void ReCalculate_Children(kissNode navi)
        {
            if (navi == null)
                return;


            if (navi.type == kissObjectType.Layout)
               kissLayout.ReCalculate_Children(navi.comp as kissLayout);

            else if (navi.type == kissObjectType.Group)
                kissGroup.ReCalculate_Children(navi.comp as kissGroup);

            else if (navi.type == kissObjectType.Image)
                kissImage.ReCalculate_Children(navi.comp as kissImage);

            else if (navi.type == kissObjectType.Camera)
                kissCamera.ReCalculate_Children(navi.comp as kissCamera);
        }

        // cc = current
        // uses: kissNode recursively
        // recalculate Size/Position & Children
        static public void ReCalculate_SizePosition(kissNode node)
        {
            if (node == null)
            {
                return;
            }
            kissObjectType c_type = kissObjectType.Unknown;
            kissObject ko = null;

            if (node.obj != null)
            {
                ko = node.obj;
                c_type = node.type;
            }
            else
            {
                GetObjectType(node.tran, ref c_type, ref ko);
            }



            // toolbox
            switch (c_type)
            {
                case kissObjectType.Camera:
                    {
                        kissCamera.ReCalculate_Size(ko as kissCamera);
                        kissCamera.ReCalculate_ExpandedSize(ko as kissCamera);
                        kissCamera.ReCalculate_Position(ko as kissCamera);
                        kissCamera.ReCalculate_Children(ko as kissCamera);
                    }
                    break;

                case kissObjectType.Group:
                    {
                        kissGroup.ReCalculate_Size(ko as kissGroup);
                        kissGroup.ReCalculate_ExpandedSize(ko as kissGroup);
                        kissGroup.ReCalculate_Position(ko as kissGroup);
                        kissGroup.ReCalculate_Children(ko as kissGroup);
                    }
                    break;

                case kissObjectType.Layout:
                    {
                        kissLayout.Sizing_ResetVals(ko as kissLayout);
                        kissLayout.ReCalculate_Size(ko as kissLayout);
                        kissLayout.ReCalculate_ExpandedSize(ko as kissLayout);
                        kissLayout.ReCalculate_Position(ko as kissLayout);
                        kissLayout.ReCalculate_Children(ko as kissLayout);

                    }
                    break;

                case kissObjectType.Image:
                    {
                        kissImage.ReCalculate_Size(ko as kissImage);
                        kissImage.ReCalculate_ExpandedSize(ko as kissImage);
                        kissImage.ReCalculate_Position(ko as kissImage);
                        kissImage.ReCalculate_Clipping(ko as kissImage);
                        kissImage.ReCalculate_Visibility(ko as kissImage);
                        kissImage.ReCalculate_Children(ko as kissImage);
                    }
                    break;

                case kissObjectType.Text:
                    {
                        kissText c_text = ko as kissText;

                        c_text.ReCalculate_Size();
                        c_text.ReCalculate_ExpandedSize();
                        kissText.ReCalculate_Position(ko as kissText);

                        kissText.ReCalculate_Clipping(ko as kissText);

                        kissText.ReCalculate_Visibility(ko as kissText);
                    }
                    break;
            }

        }

        // uses: when user returns size, it means we call the ReCalculate_Position() function for an object, so it shrinks/expands
        //
        // Inside groups, if we DO NOT want the children to be positioned according to clipping,
        // but ONLY go within the group itself, then HideChildren=false
        static public bool GetComponentProperty_UseThisAsClippingBounds(Transform tran)
        {
            bool val = false;

            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;

            GetObjectType(tran, ref ct, ref comp);

            // toolbox
            switch (ct)
            {
                case kissObjectType.Group:
                    {
                        val = (comp as kissGroup).ClipChildren;
                    }
                    break;

                case kissObjectType.Image:
                    {
                        val = (comp as kissImage).ClipChildren;
                    }
                    break;

                case kissObjectType.Camera:
                    {

                    }
                    break;

                case kissObjectType.Layout:
                    {

                    }
                    break;

                case kissObjectType.ImageZone:
                    {

                    }
                    break;

                case kissObjectType.Text:
                    {

                    }
                    break;
            }

            return val;
        }


        // uses: is a different way to re-calculate the nested scrollable lists / import for animations of movement
        //
        // go though all parents/children, and assign what level they are at
        // DepthInTree is different, as that goes from root[deepest_child] towards other childen
        static public void ReCalculate_LevelPos(Transform parent_t, int lvl, int debth, kissNode ccParent)
        {
            
            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;
            kissNode navip = null;

            if (ccParent != null && ccParent.tran == parent_t)
            {
                comp = ccParent.comp;
                ct = ccParent.type;
                navip = ccParent;
            }
            else
            {
                kissUtility.GetObjectType(parent_t, ref ct, ref comp); // this function is slow
            }

            // do it for current 
            if (ct != kissObjectType.Unknown)
            {
                // toolbox
                switch (ct)
                {
                    case kissObjectType.Camera:
                        {
                            (comp as kissCamera).LevelsDeep = lvl;
                        }
                        break;

                    case kissObjectType.Group:
                        {
                            (comp as kissGroup).LevelsDeep = lvl;
                        }
                        break;

                    case kissObjectType.Layout:
                        {
                            (comp as kissLayout).LevelsDeep = lvl;
                        }
                        break;

                    case kissObjectType.Image:
                        {
                            (comp as kissImage).LevelsDeep = lvl;
                        }
                        break;

                    case kissObjectType.Text:
                        {
                            (comp as kissText).LevelsDeep = lvl;
                        }
                        break;

                }
            }




            int _debth = 0;
            Transform child_t = null;
            kissObjectType ct_child = kissObjectType.Unknown;
            kissNode navic = null;
            kissNode navi2 = null;


            // do it for children
            int arrayIndex = 0;
            for (int i = 0; i < parent_t.childCount; i++)
            {
                child_t = parent_t.GetChild(i);

                navi2 = null;
                if (navip != null)
                {
                    if (arrayIndex < navip.Children.Count)
                    {
                        navi2 = navip.Children[arrayIndex];
                    }
                }


                if (navi2 != null && navi2.comp != null && navi2.tran == child_t)
                {
                    comp = navi2.comp;
                    ct_child = navi2.type;
                    navic = navi2;
                    arrayIndex++;
                }
                else
                {
                    GetObjectType(child_t, ref ct_child, ref comp);
                }


        
                if (ct == kissObjectType.Layout)
                {
                    _debth = 1;
                }
                else if (ct_child != kissObjectType.Unknown)
                {
                    // one or more in hierarchy, to calculate 
                    _debth = _debth + 1;
                }


                if (ct_child != kissObjectType.Unknown)
                {
                    // toolbox
                    switch (ct_child)
                    {
                        case kissObjectType.Group:
                            {
                                
                                (comp as kissGroup).LevelsDeep = lvl; 
                                (comp as kissGroup).SiblingIndex = i;



                                // When it runs these tasks, we don't know if one sibling is a background,
                                //  BUT the child in question does know, so on its own call we do this check
                                //
                                //  We don't need this check for Animations story boards, as that happens before it is activated
                                if ((comp as kissGroup).IsBackground)
                                {
                                    ReCalculate_LevelPos(child_t, lvl + 1, 0, navic);
                                }
                                else
                                {
                                    ReCalculate_LevelPos(child_t, lvl + 1, _debth, navic);
                                }
                            }
                            break;

                        case kissObjectType.Layout:
                            {
                                (comp as kissLayout).LevelsDeep = lvl;
                                (comp as kissLayout).SiblingIndex = i;
                                
                                ReCalculate_LevelPos(child_t, lvl + 1, _debth, navic);
                            }
                            break;

                        case kissObjectType.Image:
                            {
                                kissImage c_img = comp as kissImage;

                                if (c_img != null)
                                {
                                    c_img.LevelsDeep = lvl;
                                    c_img.SiblingIndex = i;

                                    // When it runs these tasks, we don't know if one sibling is a background,
                                    //  BUT the child in question does know, so on its own call we do this check
                                    //
                                    //  We don't need this check for Animations story boards, as that happens before it is activated
                                    if (c_img.IsBackground)
                                    {
                                        ReCalculate_LevelPos(child_t, lvl + 1, 0, navic);
                                    }
                                    else
                                    {
                                        ReCalculate_LevelPos(child_t, lvl + 1, _debth, navic);
                                    }
                                }
                            }
                            break;

                        case kissObjectType.Text:
                            {
                                kissText c_txt = comp as kissText;

                                if (c_txt != null)
                                {
                                    c_txt.LevelsDeep = lvl;
                                    c_txt.SiblingIndex = i;
                                }
                            }
                            break;

                    } 
                }



            }

        }





        // uses only kissNode recursively
        static public void ShowTransformComponent(kissNode cc, bool isHidden, bool isRecursive)
        {

            if (cc.comp == null)
            {
                Debug.Log("ShowTransformComponent() cc is NULL. Aborting!");
                return;
            }
            

            Transform nav_t = cc.comp.GetComponent<Transform>();


            // we need to disable material updates and changes this way
            if (isHidden == true)
                nav_t.hideFlags |= HideFlags.HideInInspector;
            else
                nav_t.hideFlags &= ~HideFlags.HideInInspector;


            nav_t.gameObject.SetActive(false);
            nav_t.gameObject.SetActive(true);


            // toolbox
            if (cc.type == kissObjectType.Camera)
            {
                kissCamera c_cam = cc.comp as kissCamera;
                if (c_cam != null)
                {
                    c_cam.HideTransform = isHidden;
                }
            }
            else if (cc.type == kissObjectType.Group)
            {
                kissGroup c_grp = cc.comp as kissGroup;
                if (c_grp != null)
                {
                    c_grp.HideTransform = isHidden;
                }
            }
            else if (cc.type == kissObjectType.Layout)
            {
                kissLayout c_lay = cc.comp as kissLayout;
                if (c_lay != null)
                {
                    c_lay.HideTransform = isHidden;
                }
            }
            else if (cc.type == kissObjectType.Image)
            {
                kissImage c_img = cc.comp as kissImage;
                if (c_img != null)
                {
                    c_img.HideTransform = isHidden;
                }
            }
            else if (cc.type == kissObjectType.Text)
            {
                kissText c_txt = cc.comp as kissText;
                if (c_txt != null)
                {
                    c_txt.HideTransform = isHidden;
                }
            }


            if (isRecursive)
            {
                for (int i = 0; i < cc.Children.Count; i++)
                {
                    ShowTransformComponent(cc.Children[i], isHidden, isRecursive);
                }
            }
        }

        static public void SetImagesMeshType(kissNode cc, kissImage.MeshVertType newMVT, bool isHidden, bool isRecursive)
        {
            if (cc.comp == null)
            {
                Debug.Log("SetImagesMeshType() cc is NULL. Aborting!");
                return;
            }


            // toolbox
            if (cc.type == kissObjectType.Image)
            {
                kissImage c_img = cc.comp as kissImage;
                if (c_img != null)
                {
                    c_img.VertType = newMVT;
                    c_img.hasAtlasChanged = true;

                    kissImage.Update_ShaderFX(c_img);
                }
            }


            if (isRecursive)
            {
                for (int i = 0; i < cc.Children.Count; i++)
                {
                    SetImagesMeshType(cc.Children[i], newMVT, isHidden, isRecursive);
                }
            }
        }


        // mainly used for renderering offscreen(TrueOD), but also ok for 99% of one off areas for layer changes
        static public void ObjectType_SetLayerTo(kissObject ko, kissObjectType FindType, int layerMaskNumber, bool isRecursive)
        {
            if (ko == null)
            {
                Debug.Log("ObjectType_SetLayerTo()  ko is NULL. Aborting!");
                return;
            }


            if (ko.ObjectType == FindType)
            {
                ko.gameObject.layer = layerMaskNumber;

                if (ko.ObjectType == kissObjectType.Text)
                {
                    if ((ko as kissText).CharsMesh != null)
                    {
                        (ko as kissText).CharsMesh.gameObject.layer = layerMaskNumber;
                    }
                }
                else if (ko.ObjectType == kissObjectType.Image)
                {
                    if ((ko as kissImage).sliceZones.Count > 0 && (ko as kissImage).sliceZones[0] != null)
                    {
                        (ko as kissImage).sliceZones[0].gameObject.layer = layerMaskNumber;
                    }
                }
            }



            if (isRecursive)
            {
                for (int i = 0; i < ko.Node.Children.Count; i++)
                {
                    ObjectType_SetLayerTo(ko.Node.Children[i].obj, FindType, layerMaskNumber, isRecursive);
                }
            }
        }





        // DEPTH MANAGEMENT PART 1.
        //
        // used by the animation story board for .OD for depth changes, and rendering 2d UI in a non combined 3D scene
        //
        // isCastShadows: non 2D background should be on this, to help user see 3D interaction
        //   --> top level transform, at depth 0, is not checked
        //   --> direct children of Camera are on
        //   --> when layout is direct parent of group, they also connect
        static public void ReCalculate_DepthForAll(kissObject ko)
        {
            if (ko == null)
                return;

            if (ko.Node == null)
                return;

            int level = 0;
            float relative_Z = 0f;

            kissNode root = Find_galneZo_Root(ko.Node);
            if (root != null)
            {
                ReCalculate_Depth(root.obj, level, relative_Z);
            }
        }

        //
        // Call under certian conditions, for the largest UI element, then for those below it.
        //
        internal static void ReCalculate_Depth(kissObject ko, int lvl, float relative_Z)
        {
            if (ko == null)
                return;
                

            //---------
            bool isLayoutParent = false;


            // ko is NOT the parent of the other 3 combos
            if (lvl == 0)
            {
                // set the top of the depth stack, default value: 0f;
                ko.tempPos.z = ko.Tran.position.z;
                ko.DepthInHierarchy = ko.tempPos.z;
                relative_Z = ko.DepthInHierarchy;

                ko.LevelsDeep = lvl;
            }
            else if (lvl > 0)
            {
                //---------
                float inverted = 0;  // EXT: bug source of depth issue when GetRounded()

                float parent_Z = ko.Node.Parent.obj.tempPos.z; // need the depth of the parent

                isLayoutParent = ko.Node.Parent.type == kissObjectType.Layout;



                bool isBack = false;
                if (ko.ObjectType == kissObjectType.Image)
                {
                    isBack = (ko as kissImage).IsBackground;
                }
                else if (ko.ObjectType == kissObjectType.Group)
                {
                    isBack = (ko as kissGroup).IsBackground;
                }
         



                if (isLayoutParent)
                {
                    inverted = parent_Z - relative_Z - (isBack ? kissPrefs.DepthStepAmount.ToFloat() : 0f);

                    ko.DepthInHierarchy = parent_Z - inverted;

                    // must remember this at the nested end, of the previous end 
                    relative_Z = ko.DepthInHierarchy;
                }
                else
                {
                    kissObject ko_sib = ko.GetPreviousSibling();



                    if (ko_sib == null)
                    {
                        // the top row has it's offset position are at parent_Z
                        inverted = parent_Z - relative_Z;

                        ko.DepthInHierarchy = parent_Z - inverted;

                        // must remember this at the nested end, of the previous end 
                        relative_Z = ko.DepthInHierarchy;
                    }
                    else
                    {
                        inverted = parent_Z - ko_sib.DepthOfTopChild + kissPrefs.DepthStepAmount.ToFloat();
                        ko.DepthInHierarchy = parent_Z - inverted;

                        // must remember this at the nested end, of the previous end 
                        relative_Z = ko.DepthInHierarchy;
                    }
                }




                // EXT: bug source of depth issue when GetRounded()
                // need to be careful about this 
                inverted = Mathf.Round(inverted * 10f) / 10f;


                ko.tempPos = new Vector3(ko.Tran.position.x, ko.Tran.position.y, relative_Z);
                ko.Pos = new Vector3(ko.Pos.x, ko.Pos.y, -inverted);

                ko.LevelsDeep = lvl;
            }


            // special provision for parents with children 
            isLayoutParent = ko.Node.type == kissObjectType.Layout;
            if (isLayoutParent && ko.Node.Children.Count > 0)
            {
                relative_Z = ko.DepthInHierarchy - kissPrefs.DepthStepAmount.ToFloat();
            }





            //-------------
            kissObject child_ko;
            kissNode child_node = null;

            ko.DepthOfTopChild = ko.DepthInHierarchy;

            for (int i = 0; i < ko.Node.Children.Count; i++)
            {
                child_node  = ko.Node.Children[i];

                if (child_node == null)
                {
                    Debug.LogWarning("ReCalculate_DepthPass1()   Error!");
                    continue;
                }

                child_ko = child_node.obj;




                // layout already has done this, so don't do it again
                if (isLayoutParent == false)
                {
                    // first child has it's offset position at: ko.DepthInHierarchy
                    if (child_node.type != kissObjectType.Unknown
                        && child_node.type != kissObjectType.ImageZone)
                    {
                        relative_Z = relative_Z - kissPrefs.DepthStepAmount.ToFloat();
                    }
                }

                // try to make stable
                relative_Z = Mathf.Round(relative_Z * 10f) / 10f;



                ReCalculate_Depth(child_ko, lvl + 1, relative_Z);


                if (ko.DepthOfTopChild > child_ko.DepthOfTopChild)
                {
                    ko.DepthOfTopChild = child_ko.DepthOfTopChild;
                }
            }



        }



        // DEPTH MANAGEMENT PART 3: Step 2
        //
        // Ongoing, setting the child's objects depth to be at the highest of the whole group
        static public void ReCalculate_DepthPass2(kissObject parent_ko, int lvl)
        {
            kissNode mynode = null;

            float parent_Z = parent_ko.Tran.position.z; // need the depth of the parent

            float newOffset_parent_Z = 0f;

            float newOffset_top = 0f;

            for (int i = 0; i < parent_ko.Node.Children.Count; i++)
            {
                mynode = parent_ko.Node.Children[i];

                if (mynode == null)
                {
                    Debug.LogWarning("ReCalculate_DepthPass1()   Error!");
                    continue;
                }


                // do deepest level first
                ReCalculate_DepthPass2(mynode.obj, lvl + 1);


                // make relative to the  row|col|etc above it
                float inverted = newOffset_parent_Z - newOffset_top;

                inverted = Mathf.Round(inverted * 10f) / 10f;

                mynode.obj.Pos = new Vector3(mynode.obj.Pos.x, mynode.obj.Pos.y, -inverted + mynode.obj.Pos.z);


                // Just for this point, add to all its childen's posOffset.z
                // Use DepthOfTopChild, to ingnore self posOffset addition..
                AddToChildDepth_Recursive(mynode.obj, -inverted);



                newOffset_parent_Z = mynode.tran.position.z;
                newOffset_top = mynode.obj.DepthOfTopChild;
            }
        }

        // Pass 2: Recursively add to the depth of all children below
        static public void AddToChildDepth_Recursive(kissObject parent_ko, float addToDeepest)
        {
            kissNode child_node;
            for (int i = 0; i < parent_ko.Node.Children.Count; i++)
            {
                child_node = parent_ko.Node.Children[i];
                if (child_node == null)
                    continue;

                AddToChildDepth_Recursive(child_node.obj, addToDeepest);
            }

            parent_ko.DepthOfTopChild += addToDeepest;
        }





        // kissText - clippedBy
        // kissImages - clippedBy
        //
        // This is recursive function which starts at a group/bg/image/etc navi and goes down the whole hierarchy
        static public void Children_SetClippedBy(kissObject navComp, kissObject ko_ClippedBy, bool Add)
        {

            kissObject c_navComp;
            for (int i = 0; i < navComp.Node.Children.Count; i++)
            {
                c_navComp = navComp.Node.Children[i].obj;


                // assumes all children are kissImage, kissGroup || kissText
                if (c_navComp.ObjectType == kissObjectType.Group)
                {
                    if (c_navComp.Node.Children.Count > 0)
                    {
                        Children_SetClippedBy(c_navComp, ko_ClippedBy, Add);
                    }
                }
                else if (c_navComp.ObjectType == kissObjectType.Layout)
                {
                    if (c_navComp.Node.Children.Count > 0)
                    {
                        Children_SetClippedBy(c_navComp, ko_ClippedBy, Add);
                    }
                }
                else if (c_navComp.ObjectType == kissObjectType.Image)
                {
                    if (Add)
                    {
                        kissImage.ClippingBy_Add(c_navComp as kissImage, ko_ClippedBy);
                    }
                    else
                    {
                        kissImage.ClippingBy_Remove(c_navComp as kissImage, ko_ClippedBy);
                    }

                    if (c_navComp.Node.Children.Count > 0)
                    {
                        Children_SetClippedBy(c_navComp, ko_ClippedBy, Add);
                    }
                }
                else if (c_navComp.ObjectType == kissObjectType.Text)
                {
                    if (Add)
                    {
                        kissText.ClippingBy_Add(c_navComp as kissText, ko_ClippedBy);
                    }
                    else
                    {
                        kissText.ClippingBy_Remove(c_navComp as kissText, ko_ClippedBy);
                    }

                    if (c_navComp.Node.Children.Count > 0)
                    {
                        Children_SetClippedBy(c_navComp, ko_ClippedBy, Add);
                    }
                }
            }
        }



        // HiddenBy: recursive from camera
        // desc: visibility isn't determined when clippedBy is added.. it's when ReCalculate_Visibility()/ReCalculate_Children() happens
        static public void SetHiddenBy(Transform tran, Transform tSrc, bool Add)
        {

            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;
            GetObjectType(tran, ref ct, ref comp);



            // toolbox
            switch (ct)
            {
                case kissObjectType.Group:
                    // groups don't require supplemental supported for clipping/hiding

                    break;

                case kissObjectType.Layout:
                    // layouts don't require supplemental supported for clipping/
                    break;

                case kissObjectType.Image:
                    {
                        if (Add)
                        {
                            kissImage.HiddenBy_Add(comp as kissImage, tSrc);
                        }
                        else
                        {
                            kissImage.HiddenBy_Remove(comp as kissImage, tSrc);
                        }
                    }
                    break;

                case kissObjectType.Text:
                    {
                        if (Add)
                        {
                            kissText.HiddenBy_Add(comp as kissText, tSrc);
                        }
                        else
                        {
                            kissText.HiddenBy_Remove(comp as kissText, tSrc);
                        }
                    }
                    break;
            }



            if (tran.childCount > 0)
            {
                Children_SetHiddenBy(comp.transform, tSrc, Add);
            }

        }

        // Used for when ScrollList or similar, needs to toggle items for visibility/clipping purpopses
        //
        // after toggling isHiddendBy.enabled, then kissImage.ReCalculate_Visibility(c_img); 
        static public void HiddenBy_SetEnabled(Transform tran, Transform tSrc, bool isEnabled, bool refreshVisibility)
        {
            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;
            GetObjectType(tran, ref ct, ref comp);



            // toolbox
            switch (ct)
            {
                case kissObjectType.Group:
                    // groups don't require supplemental supported for clipping/hiding
                    break;

                case kissObjectType.Layout:
                    // layouts don't require supplemental supported for clipping/visibility
                    break;

                case kissObjectType.Image:
                    {
                        kissImage c_img = comp as kissImage;

                        int index = kissImage.HiddenBy_FindIndex(c_img, tSrc);
                        if (index >= 0)
                        {
                            c_img.HiddenBy[index].enabled = isEnabled;

                            if (refreshVisibility)
                            {
                                kissImage.ReCalculate_Visibility(c_img);
                            }
                        }
                    }
                    break;

                case kissObjectType.Text:
                    {
                        kissText c_txt = comp as kissText;

                        int index = kissText.HiddenBy_FindIndex(c_txt, tSrc);
                        if (index >= 0)
                        {
                            c_txt.HiddenBy[index].enabled = isEnabled;

                            if (refreshVisibility)
                            {
                                kissText.ReCalculate_Visibility(c_txt);
                            }
                        }
                    }
                    break;
            }



            if (tran.childCount > 0)
            {
                Children_HiddenBy_SetEnabled(comp.transform, tSrc, isEnabled, refreshVisibility);
            }
        }




        // kissText - clippedBy
        // kissImages - clippedBy
        // desc: visibility isn't determined when clippedBy is added.. it's when ReCalculate_Visibility()/ReCalculate_Children() happens
        static public void Children_SetHiddenBy(Transform parent_tran, Transform tSrc, bool Add)
        {

            Transform c_tran = null;
            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;


            for (int i = 0; i < parent_tran.childCount; i++)
            {
                c_tran = parent_tran.GetChild(i);


                // get type, look confirmed that parent has children
                GetObjectType(c_tran, ref ct, ref comp);




                // toolbox
                switch (ct)
                {
                    case kissObjectType.Group:
                        // groups don't require supplemental supported for clipping/hiding
                        break;

                    case kissObjectType.Layout:
                        // layouts don't require supplemental supported for clipping/visibility
                        break;


                    case kissObjectType.Image:
                        {
                            if (Add)
                            {
                                kissImage.HiddenBy_Add(comp as kissImage, tSrc);
                            }
                            else
                            {
                                kissImage.HiddenBy_Remove(comp as kissImage, tSrc);
                            }
                        }
                        break;

                    case kissObjectType.Text:
                        {
                            if (Add)
                            {
                                kissText.HiddenBy_Add(comp as kissText, tSrc);
                            }
                            else
                            {
                                kissText.HiddenBy_Remove(comp as kissText, tSrc);
                            }
                        }
                        break;
                }




                // continue
                if (c_tran.childCount > 0 && comp != null)
                {
                    Children_SetHiddenBy(comp.transform, tSrc, Add);
                }
            }
        }

        static public void Children_HiddenBy_SetEnabled(Transform parent_tran, Transform tSrc, bool isEnabled, bool refreshVisibility)
        {
            Transform c_tran = null;
            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;


            for (int i = 0; i < parent_tran.childCount; i++)
            {
                c_tran = parent_tran.GetChild(i);


                // get type, look confirmed that parent has children
                GetObjectType(c_tran, ref ct, ref comp);




                // toolbox
                switch (ct)
                {
                    case kissObjectType.Group:
                        // groups don't require supplemental supported for clipping/hiding
                        break;

                    case kissObjectType.Layout:
                        // layouts don't require supplemental supported for clipping/visibility
                        break;

                    case kissObjectType.Image:
                        {
                            kissImage c_img = comp as kissImage;

                            int index = kissImage.HiddenBy_FindIndex(c_img, tSrc);
                            if (index >= 0)
                            {
                                c_img.HiddenBy[index].enabled = isEnabled;

                                if (refreshVisibility)
                                {
                                    kissImage.ReCalculate_Visibility(c_img);
                                }
                            }
                        }
                        break;

                    case kissObjectType.Text:
                        {
                            kissText c_txt = comp as kissText;

                            int index = kissText.HiddenBy_FindIndex(c_txt, tSrc);
                            if (index >= 0)
                            {
                                c_txt.HiddenBy[index].enabled = isEnabled;

                                if (refreshVisibility)
                                {
                                    kissText.ReCalculate_Visibility(c_txt);
                                }
                            }
                        }
                        break;
                }



                // continue
                if (c_tran.childCount > 0 && comp != null)
                {
                    Children_HiddenBy_SetEnabled(comp.transform, tSrc, isEnabled, refreshVisibility);
                }
            }
        }



        // START which upwards in the tree
        static public void AddClipping_FromParents(kissObject ko, kissObject ko_source)
        {
            if (ko == null)
                return;


            if (ko.ObjectType == kissObjectType.Camera)
            {
                if ((ko as kissCamera).ClipChildren)
                {
                    if (ko_source.ObjectType == kissObjectType.Image)
                    {
                        (ko_source as kissImage).Clipping(CollectionAction.Add, ko);
                    }
                    else if (ko_source.ObjectType == kissObjectType.Text)
                    {
                        (ko_source as kissText).Clipping(CollectionAction.Add, ko);
                    }
                }
            }
            // toolbox
            else if (ko.ObjectType == kissObjectType.Group)
            {
                if ((ko as kissGroup).ClipChildren)
                {
                    if (ko_source.ObjectType == kissObjectType.Image)
                    {
                        (ko_source as kissImage).Clipping(CollectionAction.Add, ko);
                    }
                    else if (ko_source.ObjectType == kissObjectType.Text)
                    {
                        (ko_source as kissText).Clipping(CollectionAction.Add, ko);
                    }
                }
            }
            else if (ko.ObjectType == kissObjectType.Layout)
            {
                if ((ko as kissLayout).ClipChildren)
                {
                    if (ko_source.ObjectType == kissObjectType.Image)
                    {
                        (ko_source as kissImage).Clipping(CollectionAction.Add, ko);
                    }
                    else if (ko_source.ObjectType == kissObjectType.Text)
                    {
                        (ko_source as kissText).Clipping(CollectionAction.Add, ko);
                    }
                }
            }
            else if (ko.ObjectType == kissObjectType.Image)
            {
                if ((ko as kissImage).ClipChildren)
                {
                    if (ko_source.ObjectType == kissObjectType.Image)
                    {
                        (ko_source as kissImage).Clipping(CollectionAction.Add, ko);
                    }
                    else if (ko_source.ObjectType == kissObjectType.Text)
                    {
                        (ko_source as kissText).Clipping(CollectionAction.Add, ko);
                    }
                }
            }

            if (ko.Node.Parent != null && ko.Node.Parent.type != kissObjectType.Camera)
            {
                AddClipping_FromParents(ko.Node.Parent.obj, ko_source);
            }
        }

        static public void AddHiddenBy_FromParents(Transform tran, Component SrcComp, kissObjectType SrcCT)
        {
            if (tran == null)
                return;

            Component comp = null;
            kissObjectType ct = kissObjectType.Unknown;
            GetObjectType(tran, ref ct, ref comp);



            // toolbox
            switch (ct)
            {
                case kissObjectType.Group:
                    {
                        if ((comp as kissGroup).HideChildren)
                        {
                            if (SrcCT == kissObjectType.Image)
                            {
                                (SrcComp as kissImage).Hiding(CollectionAction.Add, tran);
                            }
                            else if (SrcCT == kissObjectType.Text)
                            {
                                (SrcComp as kissText).Hiding(CollectionAction.Add, tran);
                            }
                        }

                        if (tran.parent != null)
                        {
                            AddHiddenBy_FromParents(tran.parent, SrcComp, SrcCT);
                        }
                    }
                    break;


                case kissObjectType.Layout:
                    {
                        if ((comp as kissLayout).HideChildren)
                        {
                            if (SrcCT == kissObjectType.Image)
                            {
                                (SrcComp as kissImage).Hiding(CollectionAction.Add, tran);
                            }
                            else if (SrcCT == kissObjectType.Text)
                            {
                                (SrcComp as kissText).Hiding(CollectionAction.Add, tran);
                            }
                        }

                        if (tran.parent != null)
                        {
                            AddHiddenBy_FromParents(tran.parent, SrcComp, SrcCT);
                        }
                    }
                    break;

                case kissObjectType.Image:
                    {
                        if ((comp as kissImage).HideChildren)
                        {
                            if (SrcCT == kissObjectType.Image)
                            {
                                (SrcComp as kissImage).Hiding(CollectionAction.Add, tran);
                            }
                            else if (SrcCT == kissObjectType.Text)
                            {
                                (SrcComp as kissText).Hiding(CollectionAction.Add, tran);
                            }
                        }

                        if (tran.parent != null)
                        {
                            AddHiddenBy_FromParents(tran.parent, SrcComp, SrcCT);
                        }
                    }
                    break;


                case kissObjectType.Camera:
                    {
                        if ((comp as kissCamera).HideChildren)
                        {
                            if (SrcCT == kissObjectType.Image)
                            {
                                (SrcComp as kissImage).Hiding(CollectionAction.Add, tran);
                            }
                            else if (SrcCT == kissObjectType.Text)
                            {
                                (SrcComp as kissText).Hiding(CollectionAction.Add, tran);
                            }
                        }

                        if (tran.parent != null)
                        {
                            AddHiddenBy_FromParents(tran.parent, SrcComp, SrcCT);
                        }
                    }
                    break;
            }
        }


        // ResizedByContent is for auto-resizing any kissGroup/Layout elements
        static internal int ResizedByContent_FindIndex(kissObject ko, kissObject objSrc)
        {
            for (int i = 0; i < ko.ResizedByContent.Count; ++i)
            {
                if (ko.ResizedByContent[i].obj == objSrc)
                {
                    return i;
                }
            }

            // don't clear it, as that's done externally


            return -1;
        }

        static internal void ResizedByContent_Add(kissObject ko, kissObject objSrc)
        {
            int idx = ResizedByContent_FindIndex(ko, objSrc);

            if (idx >= 0)
            {
                // item already exists, leave this function
                return;
            }

            if (objSrc.ObjectType == kissObjectType.Camera)
            {
                kissResizedByContent NewItem = new kissResizedByContent();

                NewItem.obj = objSrc; // always store as a kissObject, NOT the component

                NewItem.enabled = true; // default to being on. Add as all collection items have a button

                ko.ResizedByContent.Add(NewItem);

                return;
            }
            else if (objSrc.ObjectType == kissObjectType.Group)
            {
                kissResizedByContent NewItem = new kissResizedByContent();

                NewItem.obj = objSrc; // always store as a kissObject, NOT the component

                NewItem.enabled = true; // default to being on. Add as all collection items have a button

                ko.ResizedByContent.Add(NewItem);

                return;
            }
            else if (objSrc.ObjectType == kissObjectType.Layout)
            {
                kissResizedByContent NewItem = new kissResizedByContent();

                NewItem.obj = objSrc; // always store as a kissObject, NOT the component

                NewItem.enabled = true; // default to being on. Add as all collection items have a button

                ko.ResizedByContent.Add(NewItem);

                return;
            }
            else if (objSrc.ObjectType == kissObjectType.Image)
            {
                kissResizedByContent NewItem = new kissResizedByContent();

                NewItem.obj = objSrc; // always store as a kissObject, NOT the component

                NewItem.enabled = true; // default to being on. Add as all collection items have a button

                ko.ResizedByContent.Add(NewItem);

                return;
            }
        }


        static internal void ResizedByContent_Remove(kissObject ko, kissObject objSrc)
        {
            int idx = ResizedByContent_FindIndex(ko, objSrc);

            if (idx >= 0 && idx < ko.ResizedByContent.Count)
            {
                ko.ResizedByContent.RemoveAt(idx);
                return;
            }
        }

        // START which upwards in the tree
        static internal void AddResizedByContent_FromParents(kissObject ko, kissObject objSrc)
        {
            if (ko == null)
                return;


            Component comp = ko.Node.comp;
            kissObjectType ct = ko.ObjectType; // ko.Node.type;


            // toolbox
            switch (ct)
            {
                case kissObjectType.Group:
                    {
                        if (ko.ResizeWidthTo == kissObject.ResizeTo.ContentSize
                            || ko.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
                        {
                            objSrc.ResizingByContent(CollectionAction.Add, ko);
                        }

                        if (ko.Node.Parent != null)
                        {
                            AddResizedByContent_FromParents(ko.Node.Parent.obj, objSrc);
                        }
                    }
                    break;


                case kissObjectType.Layout:
                    {
                        if (ko.ResizeWidthTo == kissObject.ResizeTo.ContentSize
                            || ko.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
                        {
                            objSrc.ResizingByContent(CollectionAction.Add, ko);
                        }

                        if (ko.Node.Parent != null)
                        {
                            AddResizedByContent_FromParents(ko.Node.Parent.obj, objSrc);
                        }
                    }
                    break;

                case kissObjectType.Image:
                    {
                        if (ko.ResizeWidthTo == kissObject.ResizeTo.ContentSize
                            || ko.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
                        {
                            objSrc.ResizingByContent(CollectionAction.Add, ko);
                        }

                        if (ko.Node.Parent != null)
                        {
                            AddResizedByContent_FromParents(ko.Node.Parent.obj, objSrc);
                        }
                    }
                    break;

                case kissObjectType.Camera:
                    {

                        if (ko.ResizeWidthTo == kissObject.ResizeTo.ContentSize
                            || ko.ResizeHeightTo == kissObject.ResizeTo.ContentSize)
                        {
                            objSrc.ResizingByContent(CollectionAction.Add, ko);
                        }

                        if (ko.Node.Parent != null)
                        {
                            AddResizedByContent_FromParents(ko.Node.Parent.obj, objSrc);
                        }
                    }
                    break;
            }
        }



        // Clippling: recursive from camera
        static public void AddClipping(kissObject ko_ClippedBy)
        {
            if (ko_ClippedBy == null)
                return;

            // go uptree for this image, to make sure each GROUP contains the clippedBy setting - Part1 
            if (ko_ClippedBy.Node.Parent != null)
            {
                if (ko_ClippedBy.ObjectType == kissObjectType.Image)
                {
                    AddClipping_FromParents(ko_ClippedBy.Node.Parent.obj, ko_ClippedBy);
                }
                else if (ko_ClippedBy.ObjectType == kissObjectType.Text)
                {
                    AddClipping_FromParents(ko_ClippedBy.Node.Parent.obj, ko_ClippedBy);
                }
            }


            // start at the child elements, and work your way down
            for (int i = 0; i < ko_ClippedBy.Node.Children.Count; i++)
            {
                AddClipping(ko_ClippedBy.Node.Children[i].obj);
            }
        }


        // Hiding: recursive from camera
        static public void AddHiding(Transform tran)
        {
            if (tran == null)
                return;

            Component comp = null;
            kissObjectType ct = kissObjectType.Unknown;
            GetObjectType(tran, ref ct, ref comp);


            if (ct == kissObjectType.Image)
            {
                AddHiddenBy_FromParents(comp.transform.parent, comp, kissObjectType.Image);
            }
            else if (ct == kissObjectType.Text)
            {
                AddHiddenBy_FromParents(comp.transform.parent, comp, kissObjectType.Text);
            }


            for(int i=0; i < tran.childCount; i++)
            {
                AddHiding(tran.GetChild(i));
            }
        }


        // ResizedByContent: recursive from camera
        static internal void AddResizedByContent(kissObject objSrc)
        {
            if (objSrc == null)
                return;

            if (objSrc.Node.Parent == null)
                return;

            // go uptree for this image, to make sure each GROUP contains the ResizedByContent setting - Part1 
            AddResizedByContent_FromParents(objSrc.Node.Parent.obj, objSrc);


            // start at the child elements, and work your way down
            for (int i = 0; i < objSrc.Node.Children.Count; i++)
            {
                AddResizedByContent(objSrc.Node.Children[i].obj);
            }
        }


        // Clippling: recursive from camera
        static public void RemoveClipping(kissObject navClippedBy)
        {
            if (navClippedBy == null)
                return;

            // go uptree for this image, to make sure each GROUP contains the clippedBy setting - Part1 
            if (navClippedBy.ObjectType == kissObjectType.Image)
            {
                kissImage c_img = navClippedBy as kissImage;
                if (c_img != null)
                {
                    c_img.ClippedBy.Clear();
                }
            }
            else if (navClippedBy.ObjectType == kissObjectType.Text)
            {
                kissText c_txt = navClippedBy as kissText;
                if (c_txt != null)
                {
                    c_txt.ClippedBy.Clear();
                }
            }

            // start at the child elements, and work your way down
            for (int i = 0; i < navClippedBy.Node.Children.Count; i++)
            {
                RemoveClipping(navClippedBy.Node.Children[i].obj);
            }
        }


        // Hiding: recursive from camera
        static public void RemoveHiding(Transform tran)
        {
            if (tran == null)
                return;


            Component comp = null;
            kissObjectType ct = kissObjectType.Unknown;
            GetObjectType(tran, ref ct, ref comp);


            if (ct == kissObjectType.Image)
            {
                kissImage c_img = comp as kissImage;
                if (c_img != null)
                {
                    c_img.HiddenBy.Clear();
                }
            }
            else if (ct == kissObjectType.Text)
            {
                kissText c_txt = comp as kissText;
                if (c_txt != null)
                {
                    c_txt.HiddenBy.Clear();
                }
            }

            for (int i = 0; i < tran.childCount; i++)
            {
                RemoveHiding(tran.GetChild(i));
            }
        }


        // ResizedByContent: recursive from camera
        static internal void RemoveResizedByContent(kissObject ko)
        {
            if (ko == null)
                return;


            Component comp = ko.Node.comp;
            kissObjectType ct = ko.Node.type;

            if (comp == null)
            {
                kissUtility.GetObjectType(ko.Tran, ref ct, ref comp); // this function is slow
            }



            // go uptree for this image, to make sure each GROUP contains the ResizedByContent setting - Part1 
            ko.ResizedByContent.Clear();


            // start at the child elements, and work your way down
            for (int i = 0; i < ko.Node.Children.Count; i++)
            {
                RemoveResizedByContent(ko.Node.Children[i].obj);
            }
        }



        // uses: used in prefs, but it's a very shared function
        public static int GetChildIndex(Transform parent_t, Transform child_t)
        {
            Transform child = null;
            int index = -1;

            if (parent_t == null)
                return index;


            for (int i = 0; i < parent_t.childCount; i++)
            {
                child = parent_t.GetChild(i);

                if (child == child_t)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }




        // learned from: https://docs.unity3d.com/Documentation/ScriptReference/EditorGUILayout.MaskField.html
        public static bool MaskedOption_IsChecked(int masked, int option)
        {
            return ((masked & (1 << option)) == 0) ? false : true;
        }

        public static void MaskedOption_Add(ref int masked, int option)
        {
            masked = masked | (1 << option);
        }

        public static void MaskedOption_Remove(ref int masked, int option)
        {
            masked = masked & ~(1 << option);
        }

        // handy function when enum masked is assigned to a variable
        // eg: enum RenderingSelection { CheckMe, CheckUs, lastSelection = CheckUs };
        // eg: int surfaceMasked = kissUtility.Masked(0,1);
        public static int Masked(params int[] options)
        {
            int bitwise = 0;

            for (int i = 0; i < options.Length; i++)
            {
                bitwise |= (1 << options[i]);
            }

            return bitwise;
        }






        public static void ShowHideChildren_Recursive(Transform parent_tran, bool isVisible)
        {
            kissObjectType ct = kissObjectType.Unknown;
            Component comp = null;
            GetObjectType(parent_tran, ref ct, ref comp);

            switch (ct)
            {
                case kissObjectType.Image:
                    kissImage.SetVisibility(comp as kissImage, isVisible);
                    break;

                case kissObjectType.Text:
                    kissText.SetVisibility(comp as kissText, isVisible);
                    break;
            }


            for (int i = 0; i < parent_tran.childCount; i++)
            {
                Transform child = parent_tran.GetChild(i);

                GetObjectType(child, ref ct, ref comp);

                switch (ct)
                {
                    case kissObjectType.ImageZone:
                        continue;

                    case kissObjectType.Text:
                        break;

                    case kissObjectType.Unknown:
                        continue;
                }
                ShowHideChildren_Recursive(child, isVisible);
            }
        }




        // utility function for other UI elements
        public static bool IsNumeric(this string str)
        {
            double d = 0.0;
            if (double.TryParse(str, out d))
            {
                return true;
            }
            return false;
        }






        // Already used in kissPrefs
        static public void Reset_Children(Transform tran)
        {
            Transform child = null;
            kissObjectType ct = kissObjectType.Unknown;

            Component comp = null;



            for (int i = 0; i < tran.childCount; i++)
            {
                child = tran.GetChild(i);


                GetObjectType(child, ref ct, ref comp);


                if (comp != null)
                {
                    // toolbox
                    switch (ct)
                    {
                        case kissObjectType.Layout:
                            {
                                int instID = kissLayouts_FindInstanceID(comp as kissLayout);
                                if (instID != 0)
                                {
                                    (comp as kissLayout).isDuplicate = true;
                                    (comp as kissLayout).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Group:
                            {
                                int instID = kissGroups_FindInstanceID(comp as kissGroup);
                                if (instID != 0)
                                {
                                    (comp as kissGroup).isDuplicate = true;
                                    (comp as kissGroup).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Image:
                            {
                                int instID = kissImages_FindInstanceID(comp as kissImage);
                                if (instID != 0)
                                {
                                    (comp as kissImage).isDuplicate = true;
                                    (comp as kissImage).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Text:
                            {
                                int instID = kissTexts_FindInstanceID(comp as kissText);
                                if (instID != 0)
                                {
                                    (comp as kissText).isDuplicate = true;
                                    (comp as kissText).Reset_Self();
                                }
                            }
                            break;
                    }   
                }
            }
        }




        // bubble under child
        static public void Reset_Children_Recursive(Transform tran)
        {
            Transform child = null;
            kissObjectType ct = kissObjectType.Unknown;

            Component comp = null;



            for (int i = 0; i < tran.childCount; i++)
            {
                child = tran.GetChild(i);


                GetObjectType(child, ref ct, ref comp);


                if (comp != null)
                {
                    // toolbox
                    switch (ct)
                    {
                        case kissObjectType.Layout:
                            {
                                int instID = kissLayouts_FindInstanceID(comp as kissLayout);
                                if (instID != 0)
                                {
                                    (comp as kissLayout).isDuplicate = true;
                                    (comp as kissLayout).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Group:
                            {
                                int instID = kissGroups_FindInstanceID(comp as kissGroup);
                                if (instID != 0)
                                {
                                    (comp as kissGroup).isDuplicate = true;
                                    (comp as kissGroup).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Image:
                            {
                                int instID = kissImages_FindInstanceID(comp as kissImage);
                                if (instID != 0)
                                {
                                    (comp as kissImage).isDuplicate = true;
                                    (comp as kissImage).Reset_Self();
                                }
                            }
                            break;

                        case kissObjectType.Text:
                            {
                                int instID = kissTexts_FindInstanceID(comp as kissText);
                                if (instID != 0)
                                {
                                    MeshFilter cmf = (comp as kissText).GetComponent<MeshFilter>();
                                    if (cmf != null)
                                    {
                                        (comp as kissText).isDuplicate = false;
                                    }
                                    else
                                    {
                                        (comp as kissText).isDuplicate = true;
                                    }
                                    (comp as kissText).Reset_Self();

                                    if (cmf != null)
                                    {
                                        if (Application.isEditor)
                                            UnityEngine.Object.DestroyImmediate(cmf);
                                        else
                                            UnityEngine.Object.Destroy(cmf);
                                    }



                                    MeshRenderer cmr = (comp as kissText).GetComponent<MeshRenderer>();
                                    if (cmr != null)
                                    {
                                        if (Application.isEditor)
                                            UnityEngine.Object.DestroyImmediate(cmr);
                                        else
                                            UnityEngine.Object.Destroy(cmr);
                                    }
                                }
                            }
                            break;
                    }
                }





                // continue
                Reset_Children_Recursive(child);
            }
        }


        // uses: in duplication, when we want to copy the galneZo over, but it clears a list, and is in the prefab
        public static int kissImages_FindInstanceID(kissImage img)
        {
            kissImage[] imgs = Resources.FindObjectsOfTypeAll(typeof(kissImage)) as kissImage[];

            if (img.InstanceID == 0)
                return 0;



            for (int i = 0; i < imgs.Length; ++i)
            {
                if (Application.isEditor)
                {
                    // do for prefab
                    PrefabType2 ptype = (PrefabType2)imgs[i].prefab_type;
                    bool isPrefab = (ptype == PrefabType2.Prefab);

                    if (isPrefab && imgs[i].InstanceID != -1)
                    {
                        imgs[i].InstanceID = -1;
                    }
                }


                if (img.InstanceID == imgs[i].InstanceID && img != imgs[i])
                {
                    return imgs[i].InstanceID;
                }

            }

            return 0;
        }


        // uses: in duplication, when we want to copy the galneZo over, but it clears a list, and is in the prefab
        public static int kissTexts_FindInstanceID(kissText txt)
        {
            kissText[] txts = Resources.FindObjectsOfTypeAll(typeof(kissText)) as kissText[];

            if (txt.InstanceID == 0)
                return 0;

            for (int i = 0; i < txts.Length; ++i)
            {
                if (Application.isEditor)
                {
                    // do for prefab
                    PrefabType2 ptype = (PrefabType2)txts[i].prefab_type;
                    bool isPrefab = (ptype == PrefabType2.Prefab);

                    if (isPrefab && txts[i].InstanceID != -1)
                    {
                        txts[i].InstanceID = -1;
                    }
                }


                if (txt.InstanceID == txts[i].InstanceID && txt != txts[i])
                {
                    return txts[i].InstanceID;
                }

            }

            return 0;
        }


        // uses: when user wants to find other UI elements with similar styles
        public static void FindAllObjectsInSceneUsingAStyle(kissNode nav, kissObjectType ctFind, UnityEngine.Object styleFind, ref List<kissObject> retList)
        {
            // in the toolbox, only kissCamera has a kissStyle..
            if (nav.type == ctFind)
            {
                if (nav.type == kissObjectType.Camera)
                {
                    if ((nav.comp as kissCamera).Style == styleFind)
                    {
                        retList.Add(nav.comp as kissObject);
                    }
                }
                else if (nav.type == kissObjectType.Group)
                {
                    if ((nav.comp as kissGroup).Style == styleFind)
                    {
                        retList.Add(nav.comp as kissObject);
                    }
                }
                else if (nav.type == kissObjectType.Layout)
                {
                    if ((nav.comp as kissLayout).Style == styleFind)
                    {
                        retList.Add(nav.comp as kissObject);
                    }
                }
                else if (nav.type == kissObjectType.Image)
                {
                    if ((nav.comp as kissImage).Style == styleFind)
                    {
                        retList.Add(nav.comp as kissObject);
                    }
                }
                else if (nav.type == kissObjectType.Text)
                {
                    if ((nav.comp as kissText).Style == styleFind)
                    {
                        retList.Add(nav.comp as kissObject);
                    }
                }
            }

            for (int i = 0; i < nav.Children.Count; i++)
            {
                FindAllObjectsInSceneUsingAStyle(nav.Children[i], ctFind, styleFind, ref retList);
            }
        }


        // uses: in duplication, when we want to copy the galneZo over, but it clears a list, and is in the prefab
        public static int kissGroups_FindInstanceID(kissGroup grp)
        {
            kissGroup[] grps = Resources.FindObjectsOfTypeAll(typeof(kissGroup)) as kissGroup[];

            if (grp.InstanceID == 0)
                return 0;

            for (int i = 0; i < grps.Length; ++i)
            {
                if (Application.isEditor)
                {
                    // do for prefab
                    PrefabType2 ptype = (PrefabType2)grps[i].PrefabType;
                    bool isPrefab = (ptype == PrefabType2.Prefab);

                    if (isPrefab && grps[i].InstanceID != -1)
                    {
                        grps[i].InstanceID = -1;
                    }
                }


                if (grp.InstanceID == grps[i].InstanceID && grp != grps[i])
                {
                    return grps[i].InstanceID;
                }

            }

            return 0;
        }


        // uses: in duplication, when we want to copy the galneZo over, but it clears a list, and is in the prefab
        public static int kissCameras_FindInstanceID(kissCamera cam)
        {
            kissCamera[] cams = Resources.FindObjectsOfTypeAll(typeof(kissCamera)) as kissCamera[];
            
            if (cam.InstanceID == 0)
                return 0;

            for (int i = 0; i < cams.Length; ++i)
            {
                if (Application.isEditor)
                {
                    // do for prefab
                    PrefabType2 ptype = (PrefabType2)cams[i].prefab_type;
                    bool isPrefab = (ptype == PrefabType2.Prefab);

                    if (isPrefab && cams[i].InstanceID != -1)
                    {
                        cams[i].InstanceID = -1;
                    }
                }


                if (cam.InstanceID == cams[i].InstanceID && cam != cams[i])
                {
                    return cams[i].InstanceID;
                }

            }

            return 0;
        }


        // uses: in duplication, when we want to copy the galneZo over, but it clears a list, and is in the prefab
        public static int kissLayouts_FindInstanceID(kissLayout lo)
        {
            kissLayout[] los = Resources.FindObjectsOfTypeAll(typeof(kissLayout)) as kissLayout[];

            if (lo.InstanceID == 0)
                return 0;

            for (int i = 0; i < los.Length; ++i)
            {
                if (Application.isEditor)
                {
                    // do for prefab
                    PrefabType2 ptype = (PrefabType2)los[i].prefab_type;
                    bool isPrefab = (ptype == PrefabType2.Prefab);

                    if (isPrefab && los[i].InstanceID != -1)
                    {
                        los[i].InstanceID = -1;
                    }
                }


                if (lo.InstanceID == los[i].InstanceID && lo != los[i])
                {
                    return los[i].InstanceID;
                }

            }

            return 0;
        }




        /// uses: Used at launch when duplicating
        public static void CacheMaterials()
        {
            dImageMatsCount.Clear();
            dImageMats.Clear();

            dTextMatsCount.Clear();
            dTextMats.Clear();
            

            {
                GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];

                for (int i = 0; i < allObjects.Length; i++)
                {
                    kissImage img = allObjects[i].GetComponent<kissImage>();

                    if (img != null)
                    {
                        CacheImageMaterials_IncrementCount(img);
                    }
                    else
                    {
                        // add text materials to the shared materials dictionary
                        kissText txt = allObjects[i].GetComponent<kissText>();

                        if (txt != null)
                        {
                            CacheTextMaterials_IncrementCount(txt);
                        }
                    }
                }
            }
        }

        // get the materials up front, in a collection
        // and each one should have one that is being handled for image/text objects
        static internal void CacheImageMaterials_IncrementCount(kissImage img)
        {
            if (img == null)
                return;

            if ((img.VertType == kissImage.MeshVertType.Unique) || (img.VertType == kissImage.MeshVertType.Shared))
            {
                if (img.sliceZones.Count == 0)
                {
                    Debug.Log("Wait. Why is this image not setup yet!?  DEBUG! :<", img);
                    return;
                }


                if (img.sliceZones[0].mesh_rend == null)
                    img.sliceZones[0].mesh_rend = img.sliceZones[0].GetComponent<MeshRenderer>();
                    


                Material matExisting = img.sliceZones[0].mesh_rend.sharedMaterial;

                if (matExisting == null)
                    return;


                string matName = (img.BlendType == kissImage.AlphaBlendType.AlphaClip) ? "kissImageClip" : "kissImageBlend";


                string keyNew = matName + matDelim + ((matExisting.mainTexture == null) ? "" : matExisting.mainTexture.name);

                if (dImageMatsCount.ContainsKey(keyNew) == false)
                {
                    dImageMats.Add(keyNew, matExisting);
                    dImageMatsCount.Add(keyNew, 1);
                }
                else
                {
                    if (dImageMatsCount.ContainsKey(keyNew))
                        dImageMatsCount[keyNew]++;
                }
            }
        }


        // get the materials up front, in a collection
        // and each one should have one that is being handled for image/text objects
        static internal void CacheTextMaterials_IncrementCount(kissText txt)
        {
            if (txt == null)
                return;

            if (txt.CharsMesh == null)
            {
                txt.CharsMesh = txt.gameObject.GetComponentInChildren<kissTextMesh>();
            }

            if (txt.CharsMesh == null)
            {
                return;
            }

            Material matExisting = txt.CharsMesh.mesh_rend.sharedMaterial;

            if (matExisting == null)
                return;



            string matName;
            if (txt.FontType == kissText.kissFontType.BitmapFont)
                matName = "kissText.bf";
            else
                matName = "kissText.ef";

            matName += (txt.BlendType == kissText.AlphaBlendType.AlphaClip) ? ".Clip" : ".Blend";



            string keyNew = matName + matDelim + ((matExisting.mainTexture == null) ? "" : matExisting.mainTexture.name);

            if (dTextMatsCount.ContainsKey(keyNew) == false)
            {
                dTextMats.Add(keyNew, matExisting);
                dTextMatsCount.Add(keyNew, 1);
            }
            else
            {
                dTextMatsCount[keyNew]++;
            }
        }



        // keyExisting
        static public void RemoveExistingImageMaterial(string keyExisting)
        {
            if (dImageMatsCount.ContainsKey(keyExisting))
            {
                dImageMatsCount[keyExisting]--;

                if (dImageMatsCount[keyExisting] == 0)
                {
                    Material matExisting = dImageMats[keyExisting];

                    if (Application.isPlaying)
                        Material.Destroy(matExisting);
                    else
                        Material.DestroyImmediate(matExisting);

                    
                    dImageMatsCount.Remove(keyExisting);
                    dImageMats.Remove(keyExisting);
                }
            }
        }


        // keyExisting
        static public void RemoveExistingTextMaterial(string keyExisting)
        {
            if (dTextMatsCount.ContainsKey(keyExisting))
            {
                dTextMatsCount[keyExisting]--;

                if (dTextMatsCount[keyExisting] == 0)
                {
                    Material matExisting = dTextMats[keyExisting];

                    if (Application.isPlaying)
                        Material.Destroy(matExisting);
                    else
                        Material.DestroyImmediate(matExisting);

                    dTextMatsCount.Remove(keyExisting);
                    dTextMats.Remove(keyExisting);
                }
            }
        }



        static public Material ImageClip_GetMaterial(string textureName, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;


            string keyNew = "kissImageClip" + matDelim + textureName;

            if (dImageMatsCount.ContainsKey(keyNew))
            {
                matDriven = dImageMats[keyNew];
                dImageMatsCount[keyNew]++;

                if (keyReadable == keyNew)
                    RemoveExistingImageMaterial(keyReadable);
            }

            if (matDriven == null)
            {
                matDriven = (Material)Resources.Load("Materials/kissImageClip", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matDriven);


                if (dImageMatsCount.ContainsKey(keyNew))
                {
                    dImageMats[keyNew] = matDriven;
                    dImageMatsCount[keyNew]++;
                }
                else
                {
                    dImageMats.Add(keyNew, matDriven);
                    dImageMatsCount.Add(keyNew, 1);
                }
            }

            if (keyReadable != keyNew)
                RemoveExistingImageMaterial(keyReadable);


            return matDriven;
        }

        static public Material ImageBlend_GetMaterial(string textureName, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;


            string keyNew = "kissImageBlend" + matDelim + textureName;

            if (dImageMatsCount.ContainsKey(keyNew))
            {
                matDriven = dImageMats[keyNew];
                dImageMatsCount[keyNew]++;

                if (keyReadable == keyNew)
                    RemoveExistingImageMaterial(keyReadable);
            }

            if (matDriven == null)
            {
                matDriven = (Material)Resources.Load("Materials/kissImageBlend", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matDriven);


                if (dImageMatsCount.ContainsKey(keyNew))
                {
                    dImageMats[keyNew] = matDriven;
                    dImageMatsCount[keyNew]++;
                }
                else
                {
                    dImageMats.Add(keyNew, matDriven);
                    dImageMatsCount.Add(keyNew, 1);
                }
            }

            if (keyReadable != keyNew)
                RemoveExistingImageMaterial(keyReadable);



            return matDriven;
        }



        static public Material TextBlend_GetBitmapFontMaterial(Texture2D newTexture, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;
                

            string keyNew = "kissText.bf.Blend" + matDelim + newTexture.name;

            if (dTextMatsCount.ContainsKey(keyNew))
            {
                matDriven = dTextMats[keyNew];
                dTextMatsCount[keyNew]++;
                if (keyReadable == keyNew)
                    RemoveExistingTextMaterial(keyReadable);
            }

            // test to make sure it's not an obsolete material name (Used <= v0.1.5)
            if (matDriven != null && matDriven.name != "kissText.bf.Blend")
            {
                RemoveExistingTextMaterial(keyNew);
                matDriven = null;
            }



            if (matDriven == null)
            {
                Material matTemp = (Material)Resources.Load("Materials/kissText.bf.Blend", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matTemp);

                if (dTextMatsCount.ContainsKey(keyNew))
                {
                    dTextMats[keyNew] = matDriven;
                    dTextMatsCount[keyNew]++;
                }
                else
                {
                    dTextMats.Add(keyNew, matDriven);
                    dTextMatsCount.Add(keyNew, 1);
                }
            }


            if (keyReadable != keyNew)
                RemoveExistingTextMaterial(keyReadable);


            if (matDriven != null)
            {
                matDriven.mainTexture = newTexture;
            }

            return matDriven;
        }

        static public Material TextClip_GetBitmapFontMaterial(Texture2D newTexture, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;


            string keyNew = "kissText.bf.Clip" + matDelim + newTexture.name;

            if (dTextMatsCount.ContainsKey(keyNew))
            {
                matDriven = dTextMats[keyNew];
                dTextMatsCount[keyNew]++;
                if (keyReadable == keyNew)
                    RemoveExistingTextMaterial(keyReadable);
            }

            // test to make sure it's not an obsolete material name (Used <= v0.1.5)
            if (matDriven != null && matDriven.name != "kissText.bf.Clip")
            {
                RemoveExistingTextMaterial(keyNew);
                matDriven = null;
            }



            if (matDriven == null)
            {
                Material matTemp = (Material)Resources.Load("Materials/kissText.bf.Clip", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matTemp);

                if (dTextMatsCount.ContainsKey(keyNew))
                {
                    dTextMats[keyNew] = matDriven;
                    dTextMatsCount[keyNew]++;
                }
                else
                {
                    dTextMats.Add(keyNew, matDriven);
                    dTextMatsCount.Add(keyNew, 1);
                }
            }


            if (keyReadable != keyNew)
                RemoveExistingTextMaterial(keyReadable);


            if (matDriven != null)
            {
                matDriven.mainTexture = newTexture;
            }

            return matDriven;
        }




        static public Material TextBlend_GetUnityFontMaterial(Texture2D newTexture, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;


            string keyNew = "kissText.ef.Blend" + matDelim + newTexture.name;

            if (dTextMatsCount.ContainsKey(keyNew))
            {
                matDriven = dTextMats[keyNew];
                dTextMatsCount[keyNew]++;
                if (keyReadable == keyNew)
                    RemoveExistingTextMaterial(keyReadable);
            }

            // test to make sure it's not an obsolete material name (Used <= v0.1.5)
            if (matDriven != null && matDriven.name != "kissText.ef.Blend")
            {
                RemoveExistingTextMaterial(keyNew);
                matDriven = null;
            }



            if (matDriven == null)
            {
                Material matTemp = (Material)Resources.Load("Materials/kissText.ef.Blend", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matTemp);

                if (dTextMatsCount.ContainsKey(keyNew))
                {
                    dTextMats[keyNew] = matDriven;
                    dTextMatsCount[keyNew]++;
                }
                else
                {
                    dTextMats.Add(keyNew, matDriven);
                    dTextMatsCount.Add(keyNew, 1);
                }
            }


            if (keyReadable != keyNew)
                RemoveExistingTextMaterial(keyReadable);



            if (matDriven != null)
            {
                matDriven.mainTexture = newTexture;
            }

            return matDriven;
        }

        static public Material TextClip_GetUnityFontMaterial(Texture2D newTexture, Material matExisting)
        {
            if (areMaterialsCached == false)
            {
                areMaterialsCached = true;

                CacheMaterials();
            }


            Material matDriven = null;

            string keyExisting = (matExisting == null ? "" : (matExisting.mainTexture == null ? "" : matExisting.mainTexture.name));
            string keyReadable = (matExisting == null ? "" : matExisting.name) + matDelim + keyExisting;


            string keyNew = "kissText.ef.Clip" + matDelim + newTexture.name;

            if (dTextMatsCount.ContainsKey(keyNew))
            {
                matDriven = dTextMats[keyNew];
                dTextMatsCount[keyNew]++;
                if (keyReadable == keyNew)
                    RemoveExistingTextMaterial(keyReadable);
            }

            // test to make sure it's not an obsolete material name (Used <= v0.1.5)
            if (matDriven != null && matDriven.name != "kissText.ef.Clip")
            {
                RemoveExistingTextMaterial(keyNew);
                matDriven = null;
            }



            if (matDriven == null)
            {
                matDriven = (Material)Resources.Load("Materials/kissText.ef.Clip", typeof(Material));

                // mirror the current event data..
                matDriven = new Material(matDriven);

                if (dTextMatsCount.ContainsKey(keyNew))
                {
                    dTextMats[keyNew] = matDriven;
                    dTextMatsCount[keyNew]++;
                }
                else
                {
                    dTextMats.Add(keyNew, matDriven);
                    dTextMatsCount.Add(keyNew, 1);
                }
            }


            if (keyReadable != keyNew)
                RemoveExistingTextMaterial(keyReadable);


            if (matDriven != null)
            {
                matDriven.mainTexture = newTexture;
            }

            return matDriven;
        }



        // uses: this checks wether these Image data is reusing other regions
        static public kissImageData GetActiveImageData(this kissImage img)
        {
            kissImageData imageData = img.StateData[(int)img.CurrentState];



            // fallback the data..
            if (imageData.isStateEnabled == false)
            {
                imageData = img.StateData[0];
            }
            else if (imageData.stateReUse == StateInfoReUsage.ReuseNormalInfo)
            {
                imageData = img.StateData[(int)imageData.ReUseRegionsFromState];
            }



            return imageData;
        }

        // uses: this checks wether these Image data is reusing other regions
        static public kissTextData GetActiveTextData(kissText txt)
        {
            kissTextData txtData = txt.StateData[(int)txt.CurrentState];



            // fallback the data..
            if (txtData.isStateEnabled == false)
            {
                txtData = txt.StateData[0];
            }


            return txtData;
        }



        // used by children
        // this makes sure a first child, doesn't offest the whole row
        // It is more or less the same kind of debugging for floating point errors, but using in a static way
        static public void GetMinDepth_Recursive(kissNode cc, Transform tran_exclude, ref float minDepth)
        {
            if (cc == null)
                return;


            if (tran_exclude == null)
                return;





            bool isExcluded = false;


            // toolbox
            if (cc.type == kissObjectType.Camera)
            {
                kissCamera c_cam = cc.comp as kissCamera;
                isExcluded = (tran_exclude == c_cam.Tran);

                if (isExcluded == false)
                {
                    if (c_cam.Tran.position.z < minDepth || minDepth == 0f)
                        minDepth = c_cam.Tran.position.z;
                }

                
            }
            else if (cc.type == kissObjectType.Group)
            {
                kissGroup c_grp = cc.comp as kissGroup;
                isExcluded = (tran_exclude == c_grp.Tran);

                if (isExcluded == false)
                {
                    if (c_grp.Tran.position.z < minDepth || minDepth == 0f)
                        minDepth = c_grp.Tran.position.z;
                }
            }
            else if (cc.type == kissObjectType.Layout)
            {
                kissLayout c_lay = cc.comp as kissLayout;
                isExcluded = (tran_exclude == c_lay.Tran);

                if (isExcluded == false)
                {
                    if (c_lay.Tran.position.z < minDepth || minDepth == 0f)
                        minDepth = c_lay.Tran.position.z;
                }
            }
            else if (cc.type == kissObjectType.Image)
            {
                kissImage c_img = cc.comp as kissImage;
                isExcluded = (tran_exclude == c_img.Tran);

                if (isExcluded == false)
                {
                    if (c_img.Tran.position.z < minDepth || minDepth == 0f)
                        minDepth = c_img.Tran.position.z;
                }
            }
            else if (cc.type == kissObjectType.ImageZone)
            {

            }
            else if (cc.type == kissObjectType.Text)
            {
                kissText c_txt = cc.comp as kissText;
                isExcluded = (tran_exclude == c_txt.transform);

                if (isExcluded == false)
                {
                    if (c_txt.transform.position.z < minDepth || minDepth == 0f)
                        minDepth = c_txt.transform.position.z;
                }
            }

            // This time.. do onto all children again
            if (isExcluded == false)
            {
                for (int i = 0; i < cc.Children.Count; i++)
                {
                    GetMinDepth_Recursive(cc.Children[i], tran_exclude, ref minDepth);
                }
            }



        }

        // used by children
        // this makes sure a first child, doesn't offest the whole row
        // It is more or less the same kind of debugging for floating point errors, but using in a static way
        static public void GetMinDepth2_Recursive(kissObject parent_ko, ref float minDepth)
        {
            if ((parent_ko.Tran.position.z + parent_ko.PosOffset.z) < minDepth || minDepth == 0f)
                minDepth = (parent_ko.Tran.position.z + parent_ko.PosOffset.z);

            for (int i = 0; i < parent_ko.Node.Children.Count; i++)
            {
                GetMinDepth2_Recursive(parent_ko.Node.Children[i].obj, ref minDepth);
            }   
        }



        // BEGIN: Used by animator story board
        //
        // This makes sure a first child, doesn't offest the whole row
        // It is more or less the same kind of debugging for floating point errors
        // Public so animator story boards canuse it too
        //
        // This function disables the previous existing depth, so it sits at it's true depth, then it re-enables it on exit
        static public bool GetDepthOfTopSibling(Transform self_tran, float DepthStepAmount, ref float minDepth)
        {

            if (self_tran == null)
                return false;


            Transform parent_tran = self_tran.transform.parent;
            Component comp = null;
            kissObjectType ct = kissObjectType.Unknown;
            GetObjectType(parent_tran, ref ct, ref comp);



            // set minimum variable's value..
            Component myself = null;
            kissObjectType meType = kissObjectType.Unknown;
            GetObjectType(self_tran, ref meType, ref myself);


            // toolbox
            if (meType == kissObjectType.Camera)
            {
                kissCamera me = myself as kissCamera;

                kissNode root = (me.Node == null ? null : me.Node.Parent);
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);
                }
            }
            else if (meType == kissObjectType.Layout)
            {
                kissLayout me = myself as kissLayout;

                kissNode root = (me.Node == null ? null : me.Node.Parent);
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);
                }
            }
            else if (meType == kissObjectType.Group)
            {
                kissGroup me = myself as kissGroup;

                kissNode root = (me.Node == null ? null : me.Node.Parent);
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);
                }
            }
            else if (meType == kissObjectType.Image)
            {
                kissImage me = myself as kissImage;

                kissNode root = (me.Node == null ? null : me.Node.Parent);
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);
                }
            }
            else if (meType == kissObjectType.Text)
            {
                kissText me = myself as kissText;

                kissNode root = (me.Node == null ? null : me.Node.Parent);
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);
                }
            }
           

            return true;
        }

        // Begin
        //
        // During editor changes/deserialization, kissObject.Pos is set to be below the topmost sibling(object) which is at the same level.
        //
        // The below code, works for UserInterface.cs -> Center & CreateAll functions etc that animate the hierarchy during editor playback
        //
        // 25July2014, is now addind +4f, instead of just -0.1f, so when Size returns for things like ScrollLists(which it doesn't normally happen),
        // the child objects don't intersect, due to floating point inaccuracies when returning in little amounts.
        static public bool SetKissObjectToTopOfSiblings(Transform self_tran, Transform parent_tran, float DepthStepAmount, bool setOffsetDepth, ref float minDepth)
        {

            Component comp = null;
            kissObjectType ct = kissObjectType.Unknown;
            GetObjectType(parent_tran, ref ct, ref comp);



            // set minimum variable's value..
            Component myself = null;
            kissObjectType meType = kissObjectType.Unknown;
            GetObjectType(self_tran, ref meType, ref myself);





            // toolbox
            if (meType == kissObjectType.Camera)
            {
                kissCamera me = myself as kissCamera;

                // Fixes: issue#28, root level returns else posOffset.z = 0...
                me.ParentLast = parent_tran; // for when it returns to size



                kissNode root = me.Node.Parent;
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);

                    // It is critical that the caller sets this (oddly for the root level object) after this function sets the minDepth variable
                    if (setOffsetDepth)
                    {
                        float inverted = parent_tran.position.z - minDepth;

                        // FIX #1: this is meant fix UI glitches under certian circunstances in the scene
                        inverted = Mathf.Round(inverted * 10f) / 10f;


                        //  lower Z pos, offsets to the to the same level as other ui elements
                        // inverted - step amount, eg: -1f, -5f, -10f etc
                        inverted = (0f - inverted) - DepthStepAmount;

                        // write to the offset, so this goes off by DepthStepAmount, eg: -1f
                        me.PosOffset = new Vector3(me.PosOffset.x + 4f, me.PosOffset.y + 4f, inverted);
                    }
                }
            }
            else if (meType == kissObjectType.Layout)
            {
                kissLayout me = myself as kissLayout;

                // Fixes: issue#28, root level returns else posOffset.z = 0...
                me.ParentLast = parent_tran; // for when it returns to size



                kissNode root = me.Node.Parent;
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);

                    // It is critical that the caller sets this (oddly for the root level object) after this function sets the minDepth variable
                    if (setOffsetDepth)
                    {
                        float inverted = parent_tran.position.z - minDepth;

                        // FIX #1: this is meant fix UI glitches under certian circunstances in the scene
                        inverted = Mathf.Round(inverted * 10f) / 10f;


                        //  lower Z pos, offsets to the to the same level as other ui elements
                        // inverted - step amount, eg: -1f, -5f, -10f etc
                        inverted = (0f - inverted) - DepthStepAmount;

                        // write to the offset, so this goes off by DepthStepAmount, eg: -1f
                        me.PosOffset = new Vector3(me.PosOffset.x + 4f, me.PosOffset.y + 4f, inverted);
                    }
                }
            }
            else if (meType == kissObjectType.Group)
            {
                kissGroup me = myself as kissGroup;

                // Fixes: issue#28, root level returns else posOffset.z = 0...
                me.ParentLast = parent_tran; // for when it returns to size



                kissNode root = me.Node.Parent;
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);

                    // It is critical that the caller sets this (oddly for the root level object) after this function sets the minDepth variable
                    if (setOffsetDepth)
                    {
                        float inverted = parent_tran.position.z - minDepth;

                        // FIX #1: this is meant fix UI glitches under certian circunstances in the scene
                        inverted = Mathf.Round(inverted * 10f) / 10f;


                        //  lower Z pos, offsets to the to the same level as other ui elements
                        // inverted - step amount, eg: -1f, -5f, -10f etc
                        inverted = (0f - inverted) - DepthStepAmount;

                        // write to the offset, so this goes off by DepthStepAmount, eg: -1f
                        me.PosOffset = new Vector3(me.PosOffset.x + 4f, me.PosOffset.y + 4f, inverted);
                    }
                }
            }
            else if (meType == kissObjectType.Image)
            {
                kissImage me = myself as kissImage;

                // Fixes: issue#28, root level returns else posOffset.z = 0...
                me.ParentLast = parent_tran; // for when it returns to size



                kissNode root = me.Node.Parent;
                if (root != null && ct != kissObjectType.Layout)
                {
                    GetMinDepth_Recursive(root, self_tran, ref minDepth);

                    // It is critical that the caller sets this (oddly for the root level object) after this function sets the minDepth variable
                    if (setOffsetDepth)
                    {
                        float inverted = parent_tran.position.z - minDepth;

                        // FIX #1: this is meant fix UI glitches under certian circunstances in the scene
                        inverted = Mathf.Round(inverted * 10f) / 10f;


                        //  lower Z pos, offsets to the to the same level as other ui elements
                        // inverted - step amount, eg: -1f, -5f, -10f etc
                        inverted = (0f - inverted) - DepthStepAmount;

                        // write to the offset, so this goes off by DepthStepAmount, eg: -1f
                        me.PosOffset = new Vector3(me.PosOffset.x + 4f, me.PosOffset.y + 4f, inverted);
                    }
                }
            }

            return true;
        }



        static public kissObject FindParentWithReSizeType(kissObject.ResizeTo resizeTo, kissObject startKO)
        {
            kissObject retKO = null;

            if (startKO.Node.Parent != null)
            {
                if (startKO.Node.Parent.obj.ResizeWidthTo == resizeTo
                    || startKO.Node.Parent.obj.ResizeHeightTo == resizeTo)
                {
                    retKO = startKO.Node.Parent.obj;
                }
                else 
                {
                    retKO = FindParentWithReSizeType(resizeTo, startKO.Node.Parent.obj);
                }
            }

            return retKO;
        }



        static public kissObject DuplicateObjectTree(kissObject ko)
        {
            // Set the root of the tree for parent bubbling work
            activeTransform = ko.Tran.parent;



            // assign this so it creates a duplicate of the kissCamera UI objects
            isInstantiating = true;

            prefabRootGO = ko.gameObject;
            GameObject go_new = GameObject.Instantiate(ko.gameObject);

            isInstantiating = false;



            return go_new.GetComponent<kissObject>();
        }






        static public bool AreSidesDifferent(kissSides margin1, kissSides margin2)
        {
            bool diff = false;



            if (margin1.left != margin2.left
                || margin1.right != margin2.right
                || margin1.bottom != margin2.bottom
                || margin1.top != margin2.top)
            {
                diff = true;
            }

            return diff;
        }







        // uses: add 5f is usually large enough to make them do glitches due to depth issues
        static public void MoveAboveSiblings(kissObject ko, bool fullDepth)
        {
            // re-arrange the textures, so begin from the top..
            kissObjectType ctp = ((ko.Node.Parent == null) ? kissObjectType.Unknown : ko.Node.Parent.type);

            // toolbox
            if (ctp == kissObjectType.Unknown || ctp == kissObjectType.Layout)
            {
                ko.Pos = new Vector3(ko.Pos.x, ko.Pos.y, -(float)kissPrefs.DepthStepAmount.Value);
            }
            else
            {
                float minDepth = ko.Tran.parent.position.z;
                GetDepthOfTopSibling(ko.Tran, (float)kissPrefs.DepthStepAmount.Value, ref minDepth);

                Transform root = ko.Tran.parent;

                float inverted = root.position.z - minDepth;
                float rounded = Mathf.Round(inverted * 10f) / 10f;

                inverted = (0f - rounded) - (float)kissPrefs.DepthStepAmount.Value;
                
                ko.Pos = new Vector3(ko.Pos.x, ko.Pos.y, inverted);
            }
        }








        // used during postpro, it adds a hierarchy structure
        public static bool PopulateFolderStructure(string ResourcePathToFileWithFolderStructure, out kissFolderStruc fs)
        {
            fs = null;
            // Load the file once, without folder path nor extension
            // Use if a space/lines, to mark folders/files
            // Parse a hierarchy, so we can change the local prefab's folder names.
            TextAsset txt_FolderStruc = Resources.Load(ResourcePathToFileWithFolderStructure) as TextAsset;
            if (txt_FolderStruc == null)
            {
                return false;
            }





            // models/UI/folderstructure
            string[] fsLines = txt_FolderStruc.text.Split('\n');
            if (fsLines.Length == 0)
            {
                return false;
            }



            fs = new kissFolderStruc();

            int line = 0;


            String[] stringSeparators = new string[] { "/" };
            String[] rpathFrags = ResourcePathToFileWithFolderStructure.Split(stringSeparators, StringSplitOptions.None);
            if (rpathFrags.Length > 1)
            {
                fs.path = "Resources/" + rpathFrags[0];
            }
            else
            {
                fs.path = "Resources/";
            }

            PopulateFolderStructure_Recursive(fs, fsLines, ref line);




            return true;
        }


        // used by PopulateFolderStructure()
        private static void PopulateFolderStructure_Recursive(kissFolderStruc fs, string[] fsFull, ref int line)
        {
            if (line >= fsFull.Length)
                return;



            fs.Children = new List<kissFolderStruc>();

            String[] stringF = new string[1];
            String[] stringD = new string[1];



            // work out level...
            string s = fsFull[line];
            string[] stringSeps = new string[] { "\t" };
            String[] ss = s.Split(stringSeps, StringSplitOptions.None);


            // actual file/folder data is here...
            stringSeps = new string[] { "|" };
            String[] sss = new String[1];
            if (ss.Length > 0)
                sss = ss[ss.Length-1].Split(stringSeps, StringSplitOptions.None);



            stringSeps = new string[] { "^" };
            if (sss.Length > 0)
                stringD = sss[0].Split(stringSeps, StringSplitOptions.None);
            if (sss.Length > 1)
                stringF = sss[1].Split(stringSeps, StringSplitOptions.None);




            for (int i = 0; i < stringF.Length; i++)
            {
                if (string.IsNullOrEmpty(stringF[i]))
                    continue;

                kissFolderStruc folderf = new kissFolderStruc();
                folderf.type = kissIOType.File;
                folderf.path = fs.path + "/" + stringF[i];
                folderf.name = stringF[i];
                folderf.level = ss.Length - 1;
                folderf.Parent = fs;


                fs.Children.Add(folderf);
            }

            for (int i = 0; i < stringD.Length; i++)
            {
                if (string.IsNullOrEmpty(stringD[i]))
                    continue;

                kissFolderStruc folder = new kissFolderStruc();
                folder.type = kissIOType.Folder;
                folder.path = fs.path + "/" + stringD[i];
                folder.name = stringD[i];
                folder.level = ss.Length - 1;
                folder.Parent = fs;


                fs.Children.Add(folder);

                line++;
                PopulateFolderStructure_Recursive(fs.Children[fs.Children.Count - 1], fsFull, ref line);
            }
        }



        // uses: used by inspector, ui cleanup
        public static List<kissObject> FindObjectsInChildren(kissObject ko, kissObjectType find, bool recursive)
        {
            List<kissObject> kol = new List<kissObject>();

            FindObjectsInChildren_Recursive(ko, find, recursive, ref kol);

            return kol;
        }

        // uses: used by inspector, ui cleanup
        private static void FindObjectsInChildren_Recursive(kissObject ko, kissObjectType find, bool recursive, ref List<kissObject> list)
        {
            kissObject ko_child = null;

            for (int i = 0; i < ko.Node.Children.Count; i++)
            {
                ko_child = ko.Node.Children[i].obj;
                if (ko_child.ObjectType == find)
                {
                    list.Add(ko_child);
                }

                if (recursive)
                {
                    if (ko_child.Node.Children.Count > 0)
                    {
                        FindObjectsInChildren_Recursive(ko_child, find, recursive, ref list);
                    }
                }
            }
        }

        // uses: called by inspector, ui cleanup
        public static List<kissObject> FindObjectsInParent(kissObject ko, kissObjectType find, int levels)
        {
            List<kissObject> kol = new List<kissObject>();

            FindObjectsInParent_Recursive(ko.Node, find, levels, ref kol);

            return kol;
        }

        // uses: called by inspector, ui cleanup
        private static void FindObjectsInParent_Recursive(kissNode self, kissObjectType find, int levels, ref List<kissObject> list)
        {
            for (kissNode node = self.Parent; node != null; node = node.Parent)
            {
                if (node.type == find)
                    list.Add(node.obj);



                // did we reach the last level?
                if (levels <= 1)
                    return;

                levels--;
            }
        }






        // uses: in kissImage inspector, with isToggledOn toggle buttons  
        //
        // This looks for ToggledStates, but uses non toggled states first, and falls back to the toggled versions ON > 5
        public static void CurrentState_SetTo(kissImage img, kissState offState, bool ToggleWasInverted = false)
        {
            if (img.HasToggleOnStates)
            {
                if (img.StateData[(int)offState + 5].isStateEnabled)
                {
                    if (img.isToggledOn)
                    {
                        if ((int)img.CurrentState != ((int)offState) + 5)
                        {
                            DoStateMirrors(img, null, (kissState)((int)offState + 5), ToggleWasInverted);
                        }

                        img.CurrentState = (kissState)((int)offState + 5);
                    }
                    else
                    {
                        if (img.CurrentState != offState)
                        {
                            DoStateMirrors(img, null, offState, ToggleWasInverted);
                        }

                        img.CurrentState = offState;
                    }
                }
                else
                {
                    if (img.CurrentState != offState)
                    {
                        DoStateMirrors(img, null, offState, ToggleWasInverted);
                    }

                    img.CurrentState = offState;
                }
            }
            else
            {
                if (img.CurrentState != offState)
                {
                    DoStateMirrors(img, null, offState, ToggleWasInverted);
                }

                img.CurrentState = offState;
            }
        }


        // Recursive mirroring: Child image mirroring
        static private void DoStateMirrors(kissImage imgCurrent, kissImage imgSource, kissState state, bool InvertToggle)
        {
            kissImage img = null;
            kissText txt = null;

            for (int i = 0; i < imgCurrent.MirrorTos.Count; ++i)
            {
                // only Text/Images support state mirroring atm
                if (imgCurrent.MirrorTos[i] == MirrorTo.Text)
                {
                    if (imgCurrent.StateMirrors[i] != null)
                    {
                        txt = imgCurrent.StateMirrors[i] as kissText;


                        kissTextData txtData = txt.StateData[(int)state];


                        if (txt.HasToggleOnStates)
                        {
                            if (InvertToggle)
                            {
                                txt.isToggledOn = (!txt.isToggledOn);
                            }
                        }



                        if (txtData.isStateEnabled || InvertToggle)
                        {
                            txt.CurrentState = (txtData.isStateEnabled ? state : kissState.Normal);

                            txt.Update_State();
                        }
                    }
                }
                else if (imgCurrent.MirrorTos[i] == MirrorTo.Image)
                {
                    if (imgCurrent.StateMirrors[i] != null)
                    {
                        img = imgCurrent.StateMirrors[i] as kissImage;


                        kissImageData imgData = img.StateData[(int)state];


                        if (img.HasToggleOnStates)
                        {
                            if (InvertToggle)
                            {
                                img.isToggledOn = (!img.isToggledOn);
                            }
                        }


                        if (imgData.isStateEnabled || InvertToggle)
                        {
                            img.CurrentState = ((imgData.isStateEnabled) ? state : ((img.isToggledOn == false) ? kissState.Normal : kissState.NormalOn));

                            img.hasAtlasChanged = true;
                            img.Update_State();

                            // only if re-iterate, or else it will loop forever..
                            if (imgSource == null)
                                imgSource = img;

                            if (img != imgSource)
                                DoStateMirrors(img, imgSource, state, InvertToggle);
                        }
                    }
                }
            }
        }

        // See InvertToggle being passed. galneZo wrote code that XOR'S the toggle regardless.. 
        //   eg: if you have image1 enabled on mouse down, and image2 on mouse down.. 
        //         it means when you mouse down, the toggled state gets inverted; while if you release the button its back to the original state
        //
        // Why? it's because in the toolbox the mouse down event of a secondary image, was lowing the toggle state, so image1 never changed..
        // This the kind of things that renders invisible away to the user, yet has to be fixed code wise..





        // uses: used by item editor settings
        public static void Children_SetAlignments(kissObject ko_parent, AlignHori hori, AlignVerti verti, bool skipIfBackground, bool recursive)
        {
            if (ko_parent == null)
                return;

            kissObject ko_child = null;

            for (int i = 0; i < ko_parent.Node.Children.Count; i++)
            {
                ko_child = ko_parent.Node.Children[i].obj;
                if (skipIfBackground == false || ko_child.IsBackground == false)
                {
                    ko_child.PosAlignHori = hori;
                    ko_child.PosAlignVerti = verti;
                    if (recursive == true)
                    {
                        if (ko_child.Node.Children.Count > 0)
                        {
                            Children_SetAlignments(ko_child, hori, verti, skipIfBackground, recursive);
                        }
                    }
                }
            }
        }
        



    }
}
