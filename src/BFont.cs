/*
 * Stores a bitmap font asset: glyph textures in Pages, per-character atlas metrics in Chars, and
 * pair adjustments in Kernings, plus face, padding and line metrics. Lookups walk the lists
 * linearly, comparing each stored string with the single-character string of the queried char, and
 * report the index found or -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class BFontChar
{
    public string Char;
    public int ID;
    public int x;
    public int y;
    public int width;
    public int height;
    public float xOffset;
    public float yOffset;
    public float xAdvance;
    public int page;
    public int chnl;
}

[Serializable]
public class BFontKern
{
    public string FirstChar;
    public int FirstID;
    public string SecondChar;
    public int SecondID;
    public float Amount;
}

[Serializable]
public class BFontCharKern
{
    public string Char;
    public int ID;
    public float Amount;
}

public class BFont : ScriptableObject
{
    public List<Texture2D>      Pages       = new List<Texture2D>();
    public List<BFontChar>      Chars       = new List<BFontChar>();
    public List<BFontKern>      Kernings    = new List<BFontKern>();

    public string               Face;
    public int                  Size;
    public bool                 isBold;
    public bool                 isItalic;
    public int                  PaddingLeft;
    public int                  PaddingRight;
    public int                  PaddingTop;
    public int                  PaddingBottom;
    public float                lineHeight;
    public int                  Base;
    public int                  scaleW;
    public int                  scaleH;
    public int                  packed;

    public static BFont CreateInstance()
    {
        // Going through this factory rather than calling Unity's CreateInstance directly routes
        // the new instance through Initialize.
        BFont bFont = (BFont)ScriptableObject.CreateInstance(typeof(BFont));
        Initialize(bFont);
        return bFont;
    }

    public static void Initialize(BFont bFont)
    {
    }

    /// <summary>
    /// Returns the index of the first entry whose Char equals cFind as a string, and assigns that
    /// entry to bfChar. On a miss it returns -1 and leaves bfChar as passed in. Entries whose Char
    /// holds more than one character never match.
    /// </summary>
    public int GetCharacterInfo(char cFind, ref BFontChar bfChar)
    {
        int iFindCharacter = -1;

        for(int i = 0; i < Chars.Count; ++i)
        {
            if(Chars[i].Char == cFind.ToString())
            {
                bfChar = Chars[i];
                iFindCharacter = i;
                break;
            }
        }

        return iFindCharacter;
    }

    /// <summary>
    /// Same scan for an ordered pair: 'A','V' matches only an entry with FirstChar "A" and
    /// SecondChar "V", not the reverse, and the first match wins.
    /// </summary>
    public int GetKerningInfo(char cFindFirst, char cFindSecond, ref BFontKern bfKern)
    {
        int iFindKerning = -1;

        for(int i = 0; i < Kernings.Count; ++i)
        {
            if((Kernings[i].FirstChar == cFindFirst.ToString()) && Kernings[i].SecondChar == cFindSecond.ToString())
            {
                bfKern = Kernings[i];
                iFindKerning = i;
                break;
            }
        }

        return iFindKerning;
    }
}
