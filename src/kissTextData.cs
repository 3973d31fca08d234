/*
 * Holds serializable per-text style data: a lost-focus flag, state and toggle switches, a fill
 * gradient and an outline gradient, each with a rotation that defaults to 180, and a drop-shadow
 * colour.
 */
using System;
using UnityEngine;

#region kissTextData class
[Serializable]
public class kissTextData
{
	public bool TextArea_lostFocus = false;
	[SerializeField]
	public bool isStateEnabled = false;
	[SerializeField]
	public bool IsToggle = false;
	
	[SerializeField]
	public Color FillFrom = Color.black;
	[SerializeField]
	public Color FillTo = Color.black;
    [SerializeField]
	public float FillRotate = 180.0f;
	
	/// <summary>
	/// The outline defaults to red, while the fill and drop shadow default to black.
	/// </summary>
	[SerializeField]
	public Color OutlineFrom = Color.red;
	[SerializeField]
	public Color OutlineTo = Color.red;
    [SerializeField]
	public float OutlineRotate = 180.0f;
	
	[SerializeField]
	public Color DropShadow = Color.black;
}
#endregion kissTextData
