using System;
using UnityEngine;

/// <summary>
/// Keeps this camera sized to the screen and positioned relative to its parent kissCamera.
/// 		It checks every 200ms whether it needs to update.
///
/// </summary>
[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
[RequireComponent(typeof(GUILayer))]
[ExecuteInEditMode]
public class kissUniCamera : MonoBehaviour
{
    /// <summary>
    /// Cached in OnEnable; MyUpdate assumes OnEnable has run and the parent has a kissCamera.
    /// </summary>
    private Camera _uniCam;
    public TransparencySortMode SortMode = TransparencySortMode.Orthographic;
    /// <summary>
    /// Half the screen height last applied, used to skip rewriting the camera size when the screen
    /// has not changed.
    /// </summary>
    private float last_CameraOrthographicSize = 0f;
    [NonSerialized]
    private kissObject parent_cam = null;
    [NonSerialized]
    private Transform parent_tran = null;
    [NonSerialized]
    private Transform tran = null;
    private Vector3 tmpPos = new Vector3();
    private float halfWidth = 0;
    private float halfHeight = 0;
    /// <summary>
    /// Seconds of real time between refreshes, so pausing via timeScale does not stop the camera
    /// tracking.
    /// </summary>
    public float update_interval = 0.2f; // every 200ms
    private float _LastUpdateTime = 0;

    [SerializeField]
    private float _OffsetX = 0.1f;
    public float OffsetX
    {
        get
        {
            return _OffsetX;
        }
        set
        {
            _OffsetX = value;
        }
    }
    [SerializeField]
    private bool _OffsetX_IsStyled = true;
    public bool OffsetX_IsStyled
    {
        get
        {
            return _OffsetX_IsStyled;
        }
        set
        {
            _OffsetX_IsStyled = value;
        }
    }
    [SerializeField]
    private float _OffsetY = -0.1f;
    public float OffsetY
    {
        get
        {
            return _OffsetY;
        }
        set
        {
            _OffsetY = value;
        }
    }
    [SerializeField]
    private bool _OffsetY_IsStyled = true;
    public bool OffsetY_IsStyled
    {
        get
        {
            return _OffsetY_IsStyled;
        }
        set
        {
            _OffsetY_IsStyled = value;
        }
    }

    /// <summary>
    /// Editor Reset defaults are smaller than the field initialisers (0.1 and -0.1).
    /// </summary>
    void Reset()
    {
        OffsetX = 0.01f;
        OffsetY = -0.01f;
    }

    void Start()
    {

    }

    void Update()
    {
        var diff = Time.realtimeSinceStartup - this._LastUpdateTime;
        // only update every 200ms - (0.2f seconds)
        bool shouldUpdate = diff > update_interval;
        if (!shouldUpdate)
        {
            return;
        }
        MyUpdate();
        // update 
        this._LastUpdateTime = Time.realtimeSinceStartup;
    }

    void MyUpdate()
    {
        // An orthographic size of half the screen height makes one world unit equal one pixel;
        // e.g. 1920x1080 gives halfHeight 540.
        halfWidth = (Screen.width / 2f);
        halfHeight = (Screen.height / 2f);

        // Only change it if it is different
        if (last_CameraOrthographicSize != halfHeight)
        {
            last_CameraOrthographicSize = halfHeight;
            // IF the camera size does change - then set it back here
            if (_uniCam.orthographicSize != last_CameraOrthographicSize)
            {
                _uniCam.orthographicSize = last_CameraOrthographicSize;
            }

        }

        // Puts this camera at the parent's position minus its Pos, PosOffset and pivot (as placed:
        // Pivot - PivotOffset), then shifts by half the screen so world (0,0) sits at the
        // bottom-left corner.
        tmpPos.x = parent_tran.position.x - parent_cam.Pos.x - parent_cam.PosOffset.x;
        tmpPos.y = parent_tran.position.y - parent_cam.Pos.y - parent_cam.PosOffset.y;
        tmpPos -= parent_cam.Pivot - parent_cam.PivotOffset;
        tmpPos.x += (halfWidth + OffsetX);
        tmpPos.y += (halfHeight + OffsetY);
        tmpPos.z = 0;

        // Writes only on change to avoid dirtying the transform each refresh.
        if (tran.position != tmpPos)
        {
            tran.position = tmpPos;
        }

        if (_uniCam.transparencySortMode != SortMode)
        {
            _uniCam.transparencySortMode = SortMode;
        }
                
    }

    void OnEnable()
    {
        tran = gameObject.transform;
        parent_tran = tran.parent;
        // Throws later in MyUpdate if there is no parent or the parent has no kissCamera.
        parent_cam = parent_tran.GetComponent<kissCamera>();
        _uniCam = tran.GetComponent<Camera>();
        this.last_CameraOrthographicSize = _uniCam.orthographicSize;
        _uniCam.transparencySortMode = SortMode;
        // Delays the first refresh by one interval after enabling.
        _LastUpdateTime = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {   	
    }
	
	
	private int origAA;
	
	void MyPreRender(Camera cam)
	{
		// Saves the current setting so MyPostRender can restore it; the pair must run in order for
		// each camera render.
		origAA = QualitySettings.antiAliasing;
		QualitySettings.antiAliasing = 2;		
		Debug.Log("QualitySettings.antiAliasing origAA:  " + origAA);
	}
	
	void MyPostRender(Camera cam)
	{
		QualitySettings.antiAliasing = origAA;
		Debug.Log("QualitySettings.antiAliasing After:  " + QualitySettings.antiAliasing);
	}
	
}
