/*
 * Holds serializable editor data for input handlers and fills it by reflection. A kissInputHandler
 * owns a list of kissInputHandlerEntry objects. Given a GameObject in Target, each entry lists
 * that object's MonoBehaviours plus the GameObject and its Transform in three parallel COMP lists.
 * It then lists the public instance methods or fields of the component chosen by COMP_Index as
 * EHMethod or EHVariable records. RePopulateUserScripts must run before RePopulate_Methods or
 * RePopulate_Variables, since both read COMP and COMP_Index; both also rebuild the shared
 * sdMembers map, so it only describes the list filled last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace galneZo {
    [Serializable]
    public class kissSides {

        public int top;
        public int bottom;
        public int left;
        public int right;

    }//end class




    [Serializable]
    public class kissInputHandler {

        public int ID = -1;

        public InputHandlerType Type;

        public kissMouseButton ButtonMask = kissMouseButton.Right;

        public kissMouseIsOver MouseUp_isOverMask = kissMouseIsOver.NotOver;

        public kissKeyboardModifier ModifierMask;

        public KeyCode keyCode = KeyCode.Escape;

        public List<kissInputHandlerEntry> list = new List<kissInputHandlerEntry>();

        /// <summary>
        /// These request and warning fields start at -1, which lies outside any index of list.
        /// </summary>
        public int ToDo_DeleteEntry = -1;
        public int ToDo_MoveEntryUp = -1;
        public int ToDo_MoveEntryDown = -1;

        public int showDeleteEntryWarningFor = -1;
        public int showMoveEntryWarningFor = -1;
        public int showDisableEntryWarningFor = -1;
        public int showLostSaveResultWarningFor = -1;



        public ScrollWheelCheck ScrollWheelToCheck;


        public SectionPanel ipAnim;
        
        public Rect rcBtn2 = new Rect();


        /// <summary>
        /// A new handler always holds one entry; the title is built from list.Count before the Add,
        /// so it reads "Entry 1".
        /// </summary>
        public kissInputHandler() {

            ipAnim = new SectionPanel();

            list = new List<kissInputHandlerEntry>();

            kissInputHandlerEntry entry = new kissInputHandlerEntry();

            entry.Title = "Entry " + (list.Count + 1).ToString();

            list.Add(entry);

        }

    }//end class




    /// <summary>
    /// One action slot: a target object, a chosen component, and a chosen method or variable with
    /// the operands that go with it. Its ehMethods and ehVariables lists always begin with two
    /// placeholder rows, so real members sit from index 2 on.
    /// </summary>
    [Serializable]
    public class kissInputHandlerEntry {

        public int ID = -1;

        public delegate void MouseHandler();
        public MouseHandler Handler;

        /// <summary>
        /// Serialized so the counter survives saving and reloading of the entry.
        /// </summary>
        [SerializeField]
        private int _nextUniqueId = int.MinValue;
        /// <summary>
        /// Returns the current value and then increments it, starting at int.MinValue. Before
        /// returning it checks whether the next value would reach int.MaxValue; if so it restarts
        /// at int.MinValue, so the counter never overflows. Example: when the field holds
        /// int.MaxValue - 2 that value is returned; the next read finds int.MaxValue - 1, restarts
        /// and returns int.MinValue.
        /// </summary>
        internal int NextUniqueID
        {
            get
            {
                if (_nextUniqueId + 1 >= int.MaxValue)
                {
                    _nextUniqueId = int.MinValue;
                }
                return _nextUniqueId++;
            }
        }


        public UnityEngine.Object Target;
        /// <summary>
        /// COMP, COMP_Types and COMP_Names are parallel: the same index names one component, its
        /// runtime type and its display name. COMP_Index picks the component that
        /// RePopulate_Methods and RePopulate_Variables inspect.
        /// </summary>
        public List<UnityEngine.Object> COMP = new List<UnityEngine.Object>();
        public List<System.Type> COMP_Types = new List<System.Type>();
        public List<string> COMP_Names = new List<string>();
        public int COMP_Index;


        public string Method_Name = "";
        public int Method_Index;
        public MethodInfo Method_Info;
        public List<EHMethod> ehMethods = new List<EHMethod>();
        public EHMethod Method = new EHMethod();
        public string callFuncName;


        public List<EHVariable> ehVariables = new List<EHVariable>();
        public int Variable_Index;
        EHVariable Variable = new EHVariable();
        public string Variable_Name = "";

        public kiAction action;
        
        public Operation operation;

        public Modification mod;

        /// <summary>
        /// Maps a key of member name, parameter list and declaring class to that member's index in
        /// ehMethods or ehVariables. Each repopulate method clears it, so it holds keys from
        /// whichever ran last.
        /// </summary>
        public SortedDictionary<string, int> sdMembers = new SortedDictionary<string, int>();

        
        public string ModifyType1_Shortname = "";
        public string ModifyType2_Shortname = "";
        public string ModifyType_ShortName = "";

        public int entryToUse;
        public int entryToUseID;

        public int entryToUse2;
        public int entryToUse2ID;



        public bool isActive = true;

        public bool SaveReturnVal = true;

        public int entryToUse_ListIndex;
        public int entryToUse2_ListIndex;

        public object boxedValue;

        public int intValue;
        public float floatValue;
        public string strValue = "1";
        public string strValue2 = "1";


        public bool isEditingTitle;
        public string Title = "";



        public SectionPanel ipAnim = new SectionPanel();

        public Rect rcBtn1 = new Rect();


        /// <summary>
        /// Seeds the same two placeholder rows that RePopulate_Methods and RePopulate_Variables
        /// add, so indices agree before either has run.
        /// </summary>
        public kissInputHandlerEntry()
        {
            intValue = 0;
            floatValue = 0;

            EHMethod ehM = new EHMethod();
            ehM.sName = "- Funcs -";
            ehM.Params = new List<EHMethodParam>();
            ehMethods.Add(ehM);

            ehM = new EHMethod();
            ehM.sName = "";
            ehM.Params = new List<EHMethodParam>();
            ehMethods.Add(ehM);

            EHVariable ehV = new EHVariable();
            ehV.sName = "- Vars -";
            ehVariables.Add(ehV);

            ehV = new EHVariable();
            ehV.sName = "";
            ehVariables.Add(ehV);

            ID = kissUtility.NextUniqueId;

        }//end constructor




        /// <summary>
        /// Clears and refills the three COMP lists from Target and resets COMP_Index to 0. A null
        /// Target leaves them empty, which makes both later repopulate methods stop after their
        /// placeholders.
        /// </summary>
        public void RePopulateUserScripts()
        {
            this.COMP.Clear();
            this.COMP_Types.Clear();
            this.COMP_Names.Clear();
            this.COMP_Index = 0;

            if (this.Target == null)
            {
                return;
            }

            UnityEngine.Object compCur;
            System.Type typeCur;
            string nameCur;


            // Target must be a GameObject; the cast throws for any other Object.
            UnityEngine.MonoBehaviour[] scriptArray = ((GameObject)this.Target).GetComponents<UnityEngine.MonoBehaviour>();

            for (int i = 0; i < scriptArray.Length; i++)
            {
                // Null slots in the array are skipped, so COMP holds only live script instances.
                if (scriptArray[i] != null)
                {
                    typeCur = scriptArray[i].GetType();
                    // Scripts are named by their full type name, not through GetTypesShortName,
                    // which would turn most of them into "na".
                    nameCur = typeCur.ToString();

                    this.COMP.Add(scriptArray[i]);
                    this.COMP_Types.Add(typeCur);
                    this.COMP_Names.Add(nameCur);
                }
            }//end for

            // The GameObject and its Transform are appended after all scripts, so they always
            // occupy the last two positions.
            compCur = ((GameObject)this.Target);
            typeCur = compCur.GetType();
            nameCur = GetTypesShortName(typeCur);

            this.COMP.Add(compCur);
            this.COMP_Types.Add(typeCur);
            this.COMP_Names.Add(nameCur);


            // The runtime type is used, so a RectTransform gets the short name "na" because it is
            // not in GetTypesShortName's table.
            compCur = ((GameObject)this.Target).transform;
            typeCur = compCur.GetType();
            nameCur = GetTypesShortName(typeCur);

            this.COMP.Add(compCur);
            this.COMP_Types.Add(typeCur);
            this.COMP_Names.Add(nameCur);

        }//end void RePopulateUserScripts








        /// <summary>
        /// Maps a type's full name to a short label; only the nine names listed are known, and
        /// every other type, including enums and arrays, yields "na".
        /// </summary>
        public string GetTypesShortName(System.Type t)
        {
            string typeString = t.ToString();
            string shortname = "";

            switch (typeString)
            {
                case "System.Boolean":
                    shortname = "bool";
                    break;
                case "System.Int32":
                    shortname = "int";
                    break;
                case "System.String":
                    shortname = "string";
                    break;
                case "System.Decimal":
                    shortname = "decimal";
                    break;
                case "System.Double":
                    shortname = "double";
                    break;
                case "System.Single":
                    shortname = "float";
                    break;
                case "System.Void":
                    shortname = "void";
                    break;
                case "UnityEngine.GameObject":
                    shortname = "GameObject";
                    break;
                case "UnityEngine.Transform":
                    shortname = "Transform";
                    break;
                default:
                    shortname = "na";
                    break;
            }


            return shortname;
        }


        /// <summary>
        /// Inverse of GetTypesShortName for the same nine labels; "na" or any other string returns
        /// null, so the result must be checked before use.
        /// </summary>
        public System.Type GetTypeFromShortName(string shortname)
        {
            System.Type typeFromName;

            switch (shortname)
            {
                case "bool":
                    typeFromName = System.Type.GetType("System.Boolean");
                    break;
                case "int":
                    typeFromName = System.Type.GetType("System.Int32");
                    break;
                case "string":
                    typeFromName = System.Type.GetType("System.String");
                    break;
                 case "decimal":
                    typeFromName = System.Type.GetType("System.Decimal");
                    break;
                case "double":
                    typeFromName = System.Type.GetType("System.Double");
                    break;
                 case "float":
                    typeFromName = System.Type.GetType("System.Single");
                    break;
                case "void":
                    typeFromName = System.Type.GetType("System.Void");
                    break;
                case "GameObject":
                    typeFromName = typeof(UnityEngine.GameObject);
                    break;
                 case "Transform":
                    typeFromName = typeof(UnityEngine.Transform);
                    break;
                default:
                    typeFromName = null;
                    break;
            }


            return typeFromName;
        }


        /// <summary>
        /// Rebuilds ehMethods for the component at COMP_Index: two placeholder rows, then one
        /// EHMethod per public instance method declared by that component's own type or by
        /// kissObject, with an EHMethodParam per parameter. It also records each method in
        /// sdMembers and sets Method_Info when a name equals Method_Name.
        /// </summary>
        public void RePopulate_Methods()
        {
            this.ehMethods.Clear();
            sdMembers.Clear();


            EHMethod ehM2 = new EHMethod();
            ehM2.sName = "- Funcs -";
            ehM2.Params = new List<EHMethodParam>();
            ehMethods.Add(ehM2);

            ehM2 = new EHMethod();
            ehM2.sName = "";
            ehM2.Params = new List<EHMethodParam>();
            ehMethods.Add(ehM2);


            // count tracks the ehMethods index the next method will take; after the two
            // placeholders it is 2, so the first real method is stored under 2 in sdMembers.
            int count = 0;
            count++;
            count++;

            // With no components the list keeps only its placeholders and Method_Info is left as
            // it was.
            if (this.COMP.Count == 0)
            {
                return;
            }

            // COMP_Index must be inside COMP; after RePopulateUserScripts it is 0.
            System.Type type1 = this.COMP[this.COMP_Index].GetType();
            System.Type type2 = typeof(kissObject);

            string ParamTypeShortCur = "";
            string ParamTypeCur = "";
            string ParamNamesCur = "";

            string MethodReturnTypeShortnameCur = "";
            string ObjectClassName = "";


            foreach (MethodInfo m in type1.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | BindingFlags.FlattenHierarchy))
            {
                // Keeps methods whose declaring type is exactly the component's type or
                // kissObject; members inherited from any other base, such as MonoBehaviour, are
                // skipped. Property accessors count as methods here and pass the same test.
                if (m.DeclaringType != type1 && m.DeclaringType != type2)
                    continue;


                EHMethod ehM = new EHMethod();

                ehM.Params = new List<EHMethodParam>();



                System.Reflection.ParameterInfo[] methodParams = m.GetParameters();

                ParamTypeCur = "";
                ParamNamesCur = "";

                foreach (System.Reflection.ParameterInfo pi in methodParams)
                {
                    // Enum parameters keep their own type name as the short label instead of "na".
                    if (pi.ParameterType.IsEnum)
                    {
                        ParamTypeShortCur = pi.ParameterType.Name;
                    }
                    else
                    {
                        ParamTypeShortCur = GetTypesShortName(pi.ParameterType);
                    }


                    // Both strings get a leading separator that is cut after the loop. Example:
                    // parameters (int x, float y) give ", int, float" and ",x:int,y:float",
                    // trimmed to "int, float" and "x:int,y:float".
                    ParamTypeCur += ", " + ParamTypeShortCur;
                    ParamNamesCur += "," + pi.Name + ":" + ParamTypeShortCur;

                    EHMethodParam ehmp = new EHMethodParam();

                    ehmp.isEnum = pi.ParameterType.IsEnum;
                    if (ehmp.isEnum)
                    {
                        // enumValues is filled in the order GetValues returns, which matches
                        // GetNames, so enumNames[i] and enumValues[i] describe the same member.
                        ehmp.enumNames = System.Enum.GetNames(pi.ParameterType);

                        var values = System.Enum.GetValues(pi.ParameterType);
                        ehmp.enumValues = new int[values.Length];
                        int iTemp = 0;
                        foreach (Int32 x in values)
                        {
                            ehmp.enumValues[iTemp] = x;
                            iTemp++;
                        }

                        // An enum parameter starts with the value string "0".
                        ehmp.sValue = "0";
                    }


                    ehmp.sName = pi.Name;
                    ehmp.sType = pi.ParameterType.ToString();
                    ehmp.sTypeShort = ParamTypeShortCur;
                    ehmp.operation = Operation.SetToCustomValue;

                    ehM.Params.Add(ehmp);
                }//end foreach

                // The length guards leave both strings empty for a method with no parameters.
                if (ParamTypeCur.Length > 2)
                {
                    ParamTypeCur = ParamTypeCur.Substring(2);
                }

                if (ParamNamesCur.Length > 1)
                {
                    ParamNamesCur = ParamNamesCur.Substring(1);
                }


                //add the MethodName+params to list if it doesn't already exist

                MethodReturnTypeShortnameCur = GetTypesShortName(m.ReturnType);
                ObjectClassName = m.DeclaringType.ToString();

                try
                {
                    // The key joins method name, parameter names with types, and declaring class,
                    // e.g. "Move;x:int,y:float;Player". Only the first method with a given key is
                    // stored; a later one with the same key is still added to ehMethods but gets
                    // no map entry.
                    if (!sdMembers.ContainsKey(m.Name + ";" + ParamNamesCur + ";" + ObjectClassName))
                    {
                        sdMembers.Add(m.Name + ";" + ParamNamesCur + ";" + ObjectClassName, count);
                    }
                }
                catch
                {
                    Debug.Log("AE already has: " + m.Name + ";" + ParamNamesCur + ";" + ObjectClassName);
                }



                ehM.sName = m.Name;
                ehM.sReturnTypeShort = MethodReturnTypeShortnameCur;
                ehM.sReturnType = m.ReturnType.ToString();

                ehMethods.Add(ehM);


                // Matches by name only, so among overloads the last one enumerated wins.
                if (this.Method_Name == m.Name)
                {
                    this.Method_Info = m;
                }


                count++;
            }//end foreach


        }//end void RePopulate_Methods






        /// <summary>
        /// Rebuilds ehVariables the same way as RePopulate_Methods, but from public instance fields
        /// declared by the component's type or by kissObject; count again starts at 2 after the
        /// placeholders, so sdMembers values equal ehVariables indices.
        /// </summary>
        public void RePopulate_Variables()
        {
            this.ehVariables.Clear();
            sdMembers.Clear();


            int count = 0;
            EHVariable ehV2 = new EHVariable();
            ehV2.sName = "- Vars -";
            ehVariables.Add(ehV2);

            count++;

            ehV2 = new EHVariable();
            ehV2.sName = "";
            ehVariables.Add(ehV2);

            count++;


            if (this.COMP.Count == 0)
            {
                return;
            }

            System.Type type1 = this.COMP[this.COMP_Index].GetType();
            System.Type type2 = typeof(kissObject);

            string VarTypeShortCur;

            string ObjectClassName = "";


            foreach (MemberInfo mem in type1.GetMembers(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | BindingFlags.FlattenHierarchy))
            {
                if (mem.DeclaringType != type1 && mem.DeclaringType != type2)
                {
                    continue;
                }

                // Properties, methods and events are dropped; only fields become variables.
                if (mem.MemberType != MemberTypes.Field)
                {
                    continue;
                }

                EHVariable ehV = new EHVariable();


                // Looks the field up again by name on the component type to read its type.
                FieldInfo fi = type1.GetField(mem.Name);
                System.Type memType = fi.FieldType.UnderlyingSystemType;

                ehV.isEnum = memType.IsEnum;
                if (ehV.isEnum == true)
                {
                    VarTypeShortCur = memType.Name;


                    ehV.enumNames = System.Enum.GetNames(memType);

                    var values = System.Enum.GetValues(memType);
                    ehV.enumValues = new int[values.Length];
                    int iTemp = 0;
                    foreach (Int32 x in values)
                    {
                        ehV.enumValues[iTemp] = x;
                        iTemp++;
                    }
                }
                else
                {
                    VarTypeShortCur = GetTypesShortName(memType);
                }



                ObjectClassName = mem.DeclaringType.ToString();

                try
                {
                    // Uses the method key format with an empty parameter part, e.g.
                    // "speed;;Player".
                    if (!sdMembers.ContainsKey(mem.Name + ";;" + ObjectClassName))
                    {
                        sdMembers.Add(mem.Name + ";;" + ObjectClassName, count);
                    }
                }
                catch
                {
                    Debug.Log("AE already has: " + mem.Name + ";;" + ObjectClassName);
                }



                ehV.sName = mem.Name;
                ehV.sType = memType.ToString();
                ehV.sTypeShort = VarTypeShortCur;

                ehVariables.Add(ehV);


                count++;
            }//end foreach

        }//end RePopulate_Variables






    }//end class




    /// <summary>
    /// Describes one parameter of a chosen method and how its value is supplied; RePopulate_Methods
    /// sets operation to SetToCustomValue, and enumNames and enumValues are only filled for enum
    /// parameters.
    /// </summary>
    [Serializable]
    public class EHMethodParam {
        public string sName = "";
        public string sType = "";
        public string sTypeShort = "";
        public string sValue = "";

        public Operation operation;
        public int entryToUse;
        public int entryToUseID;
        public int entryToUse_ListIndex;

        public bool isEnum;
        public string[] enumNames = new string[1];
        public int[] enumValues = new int[1];


        public EHMethodParam() {}


        /// <summary>
        /// Copies every field from another parameter; a null source leaves the defaults. The two
        /// enum arrays are assigned by reference, so copy and source share them.
        /// </summary>
        public EHMethodParam(EHMethodParam oldMethodParam) {

            if (oldMethodParam == null)
            {
                return;
            }

            this.sName = oldMethodParam.sName;
            this.sType = oldMethodParam.sType;
            this.sTypeShort = oldMethodParam.sTypeShort;
            this.sValue = oldMethodParam.sValue;
            this.operation = oldMethodParam.operation;
            this.entryToUse = oldMethodParam.entryToUse;
            this.entryToUse_ListIndex = oldMethodParam.entryToUse_ListIndex;
            this.entryToUseID = oldMethodParam.entryToUseID;
            this.isEnum = oldMethodParam.isEnum;
            this.enumNames = oldMethodParam.enumNames;
            this.enumValues = oldMethodParam.enumValues;

        }//end constructor

    }//end class




    [Serializable]
    public class EHMethod {
        public string sName = "";
        public List<EHMethodParam> Params = new List<EHMethodParam>();

        public string sReturnType = "";
        public string sReturnTypeShort = "";


        public EHMethod() {}


        /// <summary>
        /// Copies the method's names and builds a new Params list with a new EHMethodParam for each
        /// entry, so the lists are separate while the enum arrays inside them stay shared. A null
        /// source leaves the defaults.
        /// </summary>
        public EHMethod(EHMethod oldMethod) {

            if (oldMethod == null)
            {
                return;
            }


            this.sName = oldMethod.sName;
            this.sReturnType = oldMethod.sReturnType;
            this.sReturnTypeShort = oldMethod.sReturnTypeShort;

            this.Params = new List<EHMethodParam>(oldMethod.Params.Count);

            for (int i = 0; i < oldMethod.Params.Count; i++)
            {
                this.Params.Add(new EHMethodParam(oldMethod.Params[i]));
            }

        }//end constructor

    }//end class



    /// <summary>
    /// Field counterpart of EHMethodParam without a value, filled by RePopulate_Variables.
    /// </summary>
    [Serializable]
    public class EHVariable {
        public string sName = "";
        public string sType = "";
        public string sTypeShort = "";
        public bool isEnum;
        public string[] enumNames = new string[1];
        public int[] enumValues = new int[1];


        public EHVariable() {}

    }//end class

}//end namespace
