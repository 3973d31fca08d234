using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Convention
//  *  info    is the argument
//  *  cast    is the Raycast object

[System.Serializable]
public class kissInput
{
    #region Configuration
    public kissRaycast cast;

    /// <summary> True while input is being played back </summary>
    [SerializeField] bool _InPlayback;
    public bool InPlayback { get { return _InPlayback; } set { _InPlayback = value; } }

    [SerializeField] bool _PlaybackYieldsOnInput;
    public bool PlaybackYieldsOnInput { get { return _PlaybackYieldsOnInput; } set { _PlaybackYieldsOnInput = value; } }

    [SerializeField] bool _ProcessEvents = true;
    public bool ProcessEvents 
    {
        get { return _ProcessEvents; }
        set {
            _ProcessEvents = value;
            // Setting the value always logs a warning; the flag is stored but nothing shown here
            // reads it.
            Debug.LogWarning("Sry. Not implemented yet! :<  *.ProcessEvents", cast);
        }
    }
    #endregion Configuration
    #region Declaration

    #region Delegates
    public delegate void del_OnUserInput(kissRaycast Raycast, kissInputInfo EventEntry);
    public del_OnUserInput OnUserInput = null;

    public delegate void _del_OnMouseDown(kissEventInfo info);
    public _del_OnMouseDown OnMouseDown;

    public delegate void _del_OnMouseUp(kissEventInfo info);
    public _del_OnMouseUp OnMouseUp;
    #endregion Delegates

    /// <summary> The current input of the mouse and keyboard </summary>
    public kissInputInfo current = new kissInputInfo();
    /// <summary> The cached input of the mouse and keyboard input </summary>
    internal kissInputInfo cache = new kissInputInfo();
    #endregion Declaration

    // A queue of the mouse and keyboard input that this instance needs to process for logging, playback
    internal Queue<kissInputInfo> que = new Queue<kissInputInfo>();

    public void Add(kissInputInfo entry)
    {
        // Entries are only enqueued here; whoever reads que removes them.
        que.Enqueue(entry);
    }
}

[System.Serializable]
public sealed class kissInputInfo
{
    /// <summary> Optimization for determining if we need to actually process this input.current during input processing </summary>
    [SerializeField] bool _IsDirty;
    public bool IsDirty { get { return _IsDirty; } set { _IsDirty = value; } }

    [SerializeField] EventType _MouseType = EventType.Ignore;
    [SerializeField] EventType _KeyboardType = EventType.Ignore;

    /// <summary>
    /// Type of interaction with the mouse
    /// </summary>
    public EventType MouseType
    {
        get { return _MouseType; }
        set {
            // IsDirty is only ever set by these setters, never cleared, so the owner must reset it
            // after handling the input.
            IsDirty |= _MouseType != value;
            _MouseType = value;
        }
    }

    /// <summary>
    /// Type of interaction with the keyboard
    /// </summary>
    public EventType KeyboardType
    {
        get { return _KeyboardType; }
        set {
            IsDirty |= _KeyboardType != value;
            _KeyboardType = value;
        }
    }



    /// <summary> It might be helpfull to decorate mouse and keyboard input w/ a timestamp </summary>
    [SerializeField] float _TimeStamp;
    /// <summary>
    /// True if the event has been handled (force all Raycasts to hit). Use this to prevent underlying Raycasts from "accidentally" hitting. Not used by the system.
    /// </summary>
    [SerializeField] bool _EventUsed;

    [SerializeField] Vector2 _MousePos;
    
    /// <summary> 
    /// Mouse X Position 
    /// </summary>
    public int MouseX
    {
        // The getter truncates toward zero, so 12.9 reads as 12; the setter marks dirty only when
        // the whole-number value changes.
        get { return (int)_MousePos.x; }
        set {
            IsDirty |= (int)_MousePos.x != value;
            _MousePos.x = value;
        }
    }

    /// <summary>
    /// Mouse Y position 
    /// </summary>
    public int MouseY
    {
        get { return (int)_MousePos.y; }
        set
        {
            IsDirty |= (int)_MousePos.y != value;
            _MousePos.y = value;
        }
    }

    /// <summary>
    /// Mouse Button #, -1 if no mouse button is pressed (optimal except for scrolling)
    /// </summary>
    [SerializeField] int _MouseButton = -1;
    public int MouseButton
    {
        get { return _MouseButton; }
        set {
            IsDirty |= _MouseButton != value;
            _MouseButton = value;
        }
    }

    /// <summary>
    /// Mouse-wheel scroll delta this event
    /// </summary>
    [SerializeField] Vector2 _MouseWheelDelta;
    public Vector2 MouseWheelDelta
    {
        get { return _MouseWheelDelta; }
        set {
            IsDirty |= _MouseWheelDelta != value;
            _MouseWheelDelta = value;
        }
    }

    /// <summary>
    /// KeyCode of the event
    /// </summary>
    [SerializeField] KeyCode _KeyCode;
    public KeyCode KeyCode
    {
        get { return _KeyCode; }
        set {
            IsDirty |= _KeyCode != value;
            _KeyCode = value;
        }
    }

    /// <summary>
    /// Character of the event
    /// </summary>
    [SerializeField] char _KeyChar;
    public char KeyChar
    {
        get { return _KeyChar; }
        set {
            IsDirty |= _KeyChar != value;
            _KeyChar = value;
        }
    }

    [SerializeField] bool _Alt;
    public bool Alt
    {
        get { return _Alt; }
        set {
            IsDirty |= _Alt != value;
            _Alt = value;
        }
    }

    [SerializeField] bool _Ctrl;
    public bool Ctrl
    {
        get { return _Ctrl; }
        set {
            IsDirty |= _Ctrl != value;
            _Ctrl = value;
        }
    }

    [SerializeField] bool _Shift;
    public bool Shift
    {
        get { return _Shift; }
        set {
            IsDirty |= _Shift != value;
            _Shift = value;
        }
    }

    Ray _Ray;
    [SerializeField] Vector3 _RayOrigin;
    /// <summary>
    /// The ray that gets passed from pickup/collider-based systems. This should have the origin set to its appropriate value, when available.
    /// </summary>
    public Vector3 RayOrigin
    {
        get { return _RayOrigin; }
        set {
            IsDirty |= _RayOrigin != value;
            _RayOrigin = value;
            _Ray.origin = _RayOrigin;
        } 
    }

    [SerializeField] Vector3 _RayDirection;
    /// <summary>
    /// The ray that gets passed from pickup/collider-based systems. This should have the direction set to its appropriate value, when available.
    /// </summary>
    public Vector3 RayDirection
    {
        get { return _RayDirection; }
        set {
            IsDirty |= _RayDirection != value;
            _RayDirection = value;
            _Ray.direction = _RayDirection;
        } 
    }

    /// <summary>
    /// The ray that gets passed from pickup/collider-based systems. This should have the direction and origin set to appropriate values, when available.
    /// </summary>
    public Ray Ray
    {
        // Re-syncs the cached ray from the serialized fields, which are the authoritative values
        // after deserialization.
        get {
            if (_Ray.direction != _RayDirection)
                _Ray.direction = _RayDirection;

            if (_Ray.origin != _RayOrigin)
                _Ray.origin = _RayOrigin;
            
            return _Ray;
        }
        set {
            // Setting the Ray goes through RayDirection and RayOrigin so IsDirty is updated and
            // both serialized fields stay in sync.
            _Ray = value;
            RayDirection = _Ray.direction;
            RayOrigin = _Ray.origin;
        }
    }

    public float TimeStamp
    {
        get { return _TimeStamp; }
        set {
            _TimeStamp = value;
        }
    }

    public bool EventUsed
    {
        get { return _EventUsed; }
        set
        {
            if (_EventUsed != value)
            {
                _EventUsed = value;
                
            }
        }
    }

    public kissInputInfo()
    { }
    public kissInputInfo(kissInputInfo copyFrom)
    {
        // A null source leaves every field at its default.
        if (copyFrom == null) return;
        Copy(copyFrom);
    }

    /// <summary>
    /// EventUsed is not copied. Values go through the setters, so copying
    /// marks this entry dirty where they differ; TimeStamp is written directly and never marks it
    /// dirty.
    /// </summary>
    public void Copy(kissInputInfo copyFrom){
        MouseType = copyFrom.MouseType;
        KeyboardType = copyFrom.KeyboardType;
        MouseX = copyFrom.MouseX;
        MouseY = copyFrom.MouseY;
        MouseButton = copyFrom.MouseButton;
        Alt = copyFrom.Alt;
        Ctrl = copyFrom.Ctrl;
        Shift = copyFrom.Shift;
        MouseWheelDelta = copyFrom.MouseWheelDelta;
        KeyCode = copyFrom.KeyCode;
        KeyChar = copyFrom.KeyChar;

        Ray = copyFrom.Ray;

        _TimeStamp = copyFrom.TimeStamp;
    }
}
