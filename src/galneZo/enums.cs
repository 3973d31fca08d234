/*
 * Declares the shared enums, a generic delegate and two interfaces of the galneZo namespace. Three
 * enums are flag sets whose powers of two can be combined. The rest are plain integer codes,
 * several with explicit block starts and End markers so that related members fall into numbered
 * ranges. The interfaces only declare members and hold no state.
 */
using System;
using System.ComponentModel;

namespace galneZo
{
    /// <summary>
    /// Values are powers of two, so buttons combine by bitwise OR; for example Left | Middle gives
    /// 5, and None (0) means no bit is set.
    /// </summary>
    [Flags]
    public enum kissButton
    {
        None = 0,
        Left = 1,
        Right = 2,
        Middle = 4
    }

    [Flags]
    public enum kissModifier
    {
        None = 0,
        Alt = 1,
        Shift = 2,
        Control = 4
    }

    /// <summary>
    /// Over | NotOver gives 3, a value with both bits set at once.
    /// </summary>
    [Flags]
    public enum kissIsOver
    {
        None = 0,
        Over = 1,
        NotOver = 2
    }

    public enum AlignHori : int
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
    /// <summary>
    /// Bottom is 0 and Top is 2 here, while OriginVerti numbers Top as 0 and Bottom as 1, so
    /// casting the integer of one to the other does not keep its meaning.
    /// </summary>
    public enum AlignVerti : int
    {
        Bottom = 0,
        Middle = 1,
        Top = 2,
    }
    public enum CollectionAction : int
    {
        Add = 0,
        Remove = 1
    }

    /// <summary>
    /// Members after each explicit value count up by one: MouseLeave is 1 through EndOfMouse at 10,
    /// KeyUp 101 to EndOfKeyboard 103, CharDown 150 to EndOfCharacter 153, TouchBegan 200 to
    /// EndOfTouch 205, and FocusReceived 300 to EndOfFocus 302. Each End member sits one past the
    /// last real member of its block, so a block can be tested as a half-open range.
    /// </summary>
    public enum InputHandlerType : int
    {
        MouseEnter = 0,
        MouseLeave,
        MouseDown,
        MouseUp,
        MouseHeld,
        MouseDrag,
        MouseDrop,
        MouseWheel,
        MouseDoubleClick,
        MouseMoved,
        EndOfMouse,

        KeyDown = 100,
        KeyUp,
        KeyHeld,
        EndOfKeyboard,

        CharDown = 150,
        CharUp,
        CharHeld,
        EndOfCharacter,

        TouchBegan = 200,
        TouchEnded,
        TouchStationary,
        TouchCanceled,
        TouchMoved,
        EndOfTouch,

        FocusReceived = 300,
        FocusLost,
        EndOfFocus
    }
    public enum InputMouseButtonValue : int
    {
        Left = 0,
        Right = 1,
        Middle = 2
    }
    /// <summary>
    /// Plain integer codes 0 to 2 with the same numbering as kissKeyboardModifier, not flags, so
    /// unlike kissModifier they cannot be combined into one value.
    /// </summary>
    public enum InputOptionsForModifierKey : int
    {
        AndAlt = 0,
        AndShift,
        AndControl
    }
    public enum InputOptionsForPress : int
    {
        MouseLeft,
        MouseRight,
        MouseMiddle,
        KeyboardKey_ToDo,
        TouchScreen_ToDo
    }
    /// <summary>
    /// The Description attributes attach a display string to each member alongside its numeric
    /// value.
    /// </summary>
    public enum kissIOType : int
    {
        [Description("Root")]
        Root = 0,
        [Description("File")]
        File = 1,
        [Description("Folder")]
        Folder = 2
    }
    public enum kissKeyboardModifier : int
    {
        AndAlt = 0,
        AndShift,
        AndControl
    }
    /// <summary>
    /// Math members run from 0 to 3 with EndOfMathOps at 4, Append is 50 with EndOfStringOps at 51,
    /// and comparisons run from Eqal at 100 to GreaterEqual at 105 with EndOfComparisons at 106.
    /// </summary>
    public enum Modification : int
    {
        Add = 0,
        Subtract,
        Multiply,
        Divide,
        EndOfMathOps,

        Append = 50,
        EndOfStringOps,

        Eqal = 100,
        NotEqual,
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        EndOfComparisons
    }
    public enum kissMouseButton : int
    {
        Left = 0,
        Right = 1,
        Middle = 2
    }
    public enum kissMouseIsOver : int
    {
        Over = 0,
        NotOver = 1
    }
    /// <summary>
    /// NotChecked is 0, so it is also the default of any unset field of this type; Unknown has no
    /// explicit value and becomes 7.
    /// </summary>
    [DescriptiveEnumEnforcement(DescriptiveEnumEnforcementAttribute.EnforcementTypeEnum.ThrowException)]
    public enum kissObjectType : int
    {
        [Description("Haven't Checked Yet")]
        NotChecked = 0,
        [Description("kissCamera")]
        Camera = 1,
        [Description("kissGroup")]
        Group = 2,
        [Description("kissLayout")]
        Layout = 3,
        [Description("kissImage")]
        Image = 4,
        [Description("kissImageZone")]
        ImageZone = 5,
        [Description("kissText")]
        Text = 6,
        [Description("Unknown")]
        Unknown
    }
    /// <summary>
    /// Each On member equals its base member plus 5: Normal 0 pairs with NormalOn 5, and Hover 3
    /// pairs with HoverOn 8.
    /// </summary>
    public enum kissState : int
    {
        Normal = 0,
        Focused,
        Pressed,
        Hover,
        Disabled,
        NormalOn,
        FocusedOn,
        PressedOn,
        HoverOn,
        DisabledOn
    }
    /// <summary>
    /// LayoutType and Orient list the same four names with the same values 0 to 3.
    /// </summary>
    public enum LayoutType : int
    {
        Rows,
        Columns,
        FlowingRows,
        FlowingColumns
    }
    public enum MirrorTo
    {
        Image,
        Text
    }
    public enum Operation : int
    {
        SetToCustomValue = 0,
        SetToEntryReturnValue,
    }
    public enum Order : int
    {
        First2Last = 0,
        Last2First
    }
    public enum Orient : int
    {
        Rows = 0,
        Columns,
        FlowingRows,
        FlowingColumns
    }
    public enum OriginHori : int
    {
        Left = 0,
        Right,
    }
    public enum OriginVerti : int
    {
        Top = 0,
        Bottom,
    }
    public enum kiAction
    {
        CallFunction,
        GetVariable,
        SetVariable,
        ModifyReturnValue
    }
    public enum PrefabType2
    {
        None,
        Prefab,
        ModelPrefab,
        PrefabInstance,
        ModelPrefabInstance,
        MissingPrefabInstance,
        DisconnectedPrefabInstance,
        DisconnectedModelPrefabInstance
    }
    public enum ScrollWheelCheck : int
    {
        VertIncreased =0,
        VertDecreased,
        HoriIncreased,
        HoriDecreased
    }

    /// <summary>
    /// Declared inside galneZo, so within this namespace it hides System.Func&lt;T&gt; with the same
    /// name.
    /// </summary>
    public delegate T Func<T>();

    public interface kiPropEvents
    {
        void onReSized();
    }
    /// <summary>
    /// Implementers expose width, height, position, position offset, margin, padding and a name,
    /// all as read-write properties.
    /// </summary>
    public interface kiProps
    {
        int Width { get; set; }
        int Height { get; set; }
        UnityEngine.Vector3 Pos { get; set; }
        UnityEngine.Vector3 PosOffset { get; set; }
        kissSides kMargin { get; set; }
        kissSides kPadding { get; set; }
        string kName { get; set; }
    }
}
