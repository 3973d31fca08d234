/*
 * Groups cursor, line and character counters, position, size limits and wrapping switches into one
 * mutable struct of public fields, with no methods or validation of its own.
 */
using UnityEngine;

public struct FormatData1
{
    public int idx;
    public char currentChr;
    public char previousChr;
    public int lineNumber;
    public int charNumber;
    public int lineCharEnd;
    public int posX;
    public int posY;
    public Vector2 Size;
    public int MaxWidth;
    public int MaxCharHeight;
    public int lineCharBegin;
    public bool doWidthSizeCheck;
    public bool Word_Wrapping;
    public bool Char_Wrapping;
    public bool wasLastCharASpace;
}
