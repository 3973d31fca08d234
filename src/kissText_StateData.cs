/*
 * Holds one state's fill and outline gradient colours with their angles, defaulting to white at
 * 180, plus a black drop shadow.
 */
using UnityEngine;

[System.Serializable]
public class kissText_StateData
{
    public galneZo.kissState state;

    public bool isEnabled;
    public Color FillFrom = Color.white;
    public Color FillTo = Color.white;
    public float FillAngle = 180;
    public Color OutlineFrom= Color.white;
    public Color OutlineTo = Color.white;
    public float OutlineAngle= 180;

    public Color DropShadow = Color.black;
}
