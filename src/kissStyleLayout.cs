/*
 * Style asset for laying out children: layout type, sort order, origins and spacing, created
 * stamped with the current version or loaded from Resources under UIStyles/.
 */
using UnityEngine;
using galneZo;

public class kissStyleLayout : kissStyle
{
    /// <summary>
    /// Private serialized backing fields for the four properties below; OrientChildren and
    /// DisplayOrder are separate public fields that these properties neither read nor write.
    /// </summary>
    [SerializeField]
    private LayoutType _layoutChildren;

    [SerializeField]
    private Order _sorting;

    [SerializeField]
    private OriginHori _horiOrigin;

    [SerializeField]
    private OriginVerti _vertiOrigin;


	public LayoutType OrientChildren;
	public Order DisplayOrder;
	
    public LayoutType LayoutChildren
    {
        set { _layoutChildren = value; }
        get { return _layoutChildren; }
    }
    public Order Sorting
    {
        set { _sorting = value; }
        get { return _sorting; }
    }
    public OriginHori HoriOrigin
    {
        set { _horiOrigin = value; }
        get { return _horiOrigin; }
    }
    public OriginVerti VertiOrigin
    {
        set { _vertiOrigin = value; }
        get { return _vertiOrigin; }
    }
	
	public int HoriSpacing;
	public int VertiSpacing;
	
	public static kissStyleLayout CreateInstance () {
		kissStyleLayout asset = ScriptableObject.CreateInstance<kissStyleLayout> ();
		Initialize (asset);
		return asset;
	}
	public static void Initialize (kissStyleLayout style) {
        style.version = kissUtility.GetVersion().ToString();
	}

    public static kissStyleLayout GetStyle (string newFile) {

        kissStyleLayout newFileStyle = null;

        string file = "UIStyles/" + newFile;

        // Returns null when no kissStyleLayout exists at that path.
        newFileStyle = Resources.Load(file, typeof(kissStyleLayout)) as kissStyleLayout;

	    return newFileStyle;

	}//end void GetStyle

}//end class
