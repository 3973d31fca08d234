/*
 * Carries the state of one mouse or keyboard input event, together with the objects it concerns.
 * Most property setters compare the new value with the stored one and OR the result into IsDirty.
 * As a result, once any tracked value changes, IsDirty stays true until a caller sets it back to
 * false. Used, the source, target and drag-source fields, and Hit are not tracked this way. Copy
 * pulls a subset of values from another instance through those same setters.
 */
using UnityEngine;

public class kissEventInfo
{
    public System.Type SourceType;
    public object Source;
    public galneZo.kissObjectType TargetType;
    public kissImage TargetImage;
    public kissText TargetText;
    public galneZo.kissObjectType DragSourceType;
    public kissImage DragSourceImage;
    public kissText DragSourceText;

    private bool _IsDirty = false;
    public bool IsDirty
    {
        get { return _IsDirty; }
        set { _IsDirty = value; }
    }

    private bool _Used = false;
    public bool Used
    {
        get
        {
            return _Used;
        }
        // Writes only when the value differs, and unlike the other setters it never touches
        // IsDirty.
        set
        {
            if (_Used != value)
            {
                _Used = value;
            }
        }
    }

    private EventType _MouseType = EventType.Ignore;
    public EventType MouseType
    {
        get { return _MouseType; }
        set {
            IsDirty |= !(_MouseType == value);
            _MouseType = value;
        }
    }
    private EventType _KeyboardType = EventType.Ignore;
    public EventType KeyboardType
    {
        get { return _KeyboardType; }
        set {
            IsDirty |= !(_KeyboardType == value);
            _KeyboardType = value; }
    }
    private Vector2 _MousePos = new Vector2();
    public Vector2 MousePos
    {
        get { return _MousePos; }
        set {
            IsDirty |= !(_MousePos == value);
            _MousePos = value; }
    }
    public int MouseX
    {
        get { return (int)_MousePos.x; }
        // Reads truncate the float x toward zero, and writes compare against that truncated value;
        // so setting 3 while x is 3.7 leaves IsDirty unchanged yet stores 3.0.
        set
        {
            IsDirty |= !((int)_MousePos.x == value);
            _MousePos.x = value; }
    }
    /// <summary>
    /// Uses the same truncating read and compare as MouseX, on the y component.
    /// </summary>
    public int MouseY
    {
        get { return (int)_MousePos.y; }
        set
        {
            IsDirty |= !((int)_MousePos.y == value);
            _MousePos.y = value; }
    }
    /// <summary>
    /// -1 matches no named kissMouseButton member, so until it is set this differs from Left, which
    /// is 0.
    /// </summary>
    private galneZo.kissMouseButton _MouseButton = (galneZo.kissMouseButton)(-1);
    public galneZo.kissMouseButton MouseButton
    {
        get { return _MouseButton; }
        set {
            IsDirty |= !(_MouseButton == value);
            _MouseButton = value; }
    }

    private kissObject _MouseDragSource = null;
    public kissObject MouseDragSource
    {
        get { return _MouseDragSource; }
        set {
            IsDirty |= !(_MouseDragSource == value);
            _MouseDragSource = value; }
    }
    private bool _IsMouseOver = false;
    public bool IsMouseOver
    {
        get { return _IsMouseOver; }
        set {
            IsDirty |= !(_IsMouseOver == value);
            _IsMouseOver = value; }
    }
    private Vector2 _MouseWheelDelta = new Vector2();
    public Vector2 MouseWheelDelta
    {
        get { return _MouseWheelDelta; }
        set {
            IsDirty |= !(_MouseWheelDelta == value);
            _MouseWheelDelta = value; }
    }
    /// <summary>
    /// new on an enum or a char yields its zero value, so KeyCode starts as 0 and KeyChar as '\0'.
    /// </summary>
    private KeyCode _KeyCode = new KeyCode();
    public KeyCode KeyCode
    {
        get { return _KeyCode; }
        set {
            IsDirty |= !(_KeyCode == value);
            _KeyCode = value; }
    }
    private char _KeyChar = new char();
    public char KeyChar
    {
        get { return _KeyChar; }
        set {
            IsDirty |= !(_KeyChar == value);
            _KeyChar = value; }
    }
    private bool _Alt = false;
    public bool Alt
    {
        get { return _Alt; }
        set {
            IsDirty |= !(_Alt == value);
            _Alt = value; }
    }
    private bool _Ctrl = false;
    public bool Ctrl
    {
        get { return _Ctrl; }
        set {
            IsDirty |= !(_Ctrl == value);
            _Ctrl = value; }
    }
    private bool _Shift = false;
    public bool Shift
    {
        get { return _Shift; }
        set {
            IsDirty |= !(_Shift == value);
            _Shift = value; }
    }
    /// <summary>
    /// Assigns through the setters, so this instance becomes dirty if any copied value differs.
    /// Positions pass through MouseX and MouseY, which drops any fractional part. KeyCode, KeyChar,
    /// IsMouseOver, MouseDragSource, Hit and the source and target fields are not copied.
    /// </summary>
    public void Copy(kissEventInfo copyFrom)
    {
        this.MouseType = copyFrom.MouseType;
        this.KeyboardType = copyFrom.KeyboardType;
        this.MouseX = copyFrom.MouseX;
        this.MouseY = copyFrom.MouseY;
        this.MouseButton = copyFrom.MouseButton;
        this.Alt = copyFrom.Alt;
        this.Ctrl = copyFrom.Ctrl;
        this.Shift = copyFrom.Shift;
        this.MouseWheelDelta = copyFrom.MouseWheelDelta;
    }
    public HitInfo Hit { get; set; }
}
