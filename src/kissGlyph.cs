/*
 * Builds the mesh data for one layer of one text character. A layer writes a four-vertex quad, its
 * texture coordinates, its vertex colours and two triangles into the shared arrays of its
 * kissTextMesh. ReMesh drives this in a fixed order, and each step writes at the mesh's current
 * cursor (vert_idx, uv1_idx, clr_idx) and advances it by four, so layers are packed one after
 * another in call order. Triangle indices are derived from the vertex cursor, so they must be
 * added after the vertices. UV2 and UV3 slots carry per-vertex clip edges and are filled by
 * separate calls that advance uv2_idx and uv3_idx together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class kissTris
{
    /// <summary>
    /// Counts indices appended through Triangles_Set since ReMesh last reset it; ReMesh zeroes this
    /// counter but leaves the tris list as it is.
    /// </summary>
    public int idx;
    public List<int> tris = new List<int>();
}
[System.Serializable]
public class kissLine
{
    public int MaxCharHeight;
    public int OffsetY;
    public int CharBegin;
    public int CharEnd;
}
[System.Serializable]
public class kissWord
{
    public int CharBegin;
    public int CharEnd;
    public int X;
    public int Y;
    public int Width;
    public int Height;
}

[System.Serializable]
public class kissGlyphLayer
{
    /// <summary> when Text's Layers > 0 this class will have a layer_idx indicating which layer it is... </summary>
    public    int layer_idx = 0;
    /// <summary>
    /// Glyph and TextMesh are not serialized, so they are null after deserialization until assigned
    /// again; ReMesh returns at once while TextMesh is null, but the other set methods dereference
    /// both without checks.
    /// </summary>
    [System.NonSerialized]
	public    kissGlyph Glyph;
    [System.NonSerialized]
    public    kissTextMesh TextMesh;

    public    string Name     = "";
    public    Vector3 PosOffset = new Vector3();
    /// <summary> Whether to expand the fill (etc) to the whole glyph size instead of the current char size. </summary>    
    public    CharResizeTo                ResizeWidthTo = CharResizeTo.CharSize;
    public    CharResizeTo                ResizeHeightTo = CharResizeTo.CharSize;
    public    kissGlyphLayerType          type = kissGlyphLayerType.Fill; 
	/// <summary>
	/// Width and Height size the quad in Vertices_Set and are the divisors of the clip ratios, e.g.
	/// Width 10 gives 0.1 per unit.
	/// </summary>
	public    int Width     = 10;
    public    int Height    = 10;

    public bool ManualUpdate = false;

    /////////////////////////////////////////////////////////////////////////
    //  UVs - for the bitmap font
    /// <summary> UV1_ = Regular UVs, top-left,top-right,etc </summary>    
    public float        uvX1, uvX2, uvX;
    public float        uvY1, uvY2, uvY;    
    public int          colsPerRow      = 0;
    public int          rowsPerCol      = 0;
    public int          lastRow         = 0;

    /////////////////////////////////////////////////////////////////////////
    public int vert_begin = 0;
    public int vert_end = 0;

    /////////////////////////////////////////////////////////////////////////

    public void ReMesh()
    {
        if (TextMesh == null) return;

        //  Reset All Tris indexes so we can draw new ones into them without any confusion or leftover items
        for (int i = 0; i < TextMesh.trianglesList.Count; i++)
            TextMesh.trianglesList[i].idx = 0;

        //  Return if we are overstepping the BitmapFont's Character-Count.
        if (Glyph.isBMFont && Glyph.BitmapFontChar == null)
        {
            return;
        }

        //  Return if we are overstepping the Font's Character-Count.
        if (!Glyph.isBMFont && Glyph.CharInfo.index <= 0)
        {
            return;
        }

        /////////////////////////////////////////////////////////////////////////
        Vertices_Set();
        UV1_Set();

        BlendColors_Set();

        // Triangles go into the list picked by the glyph's TriList_idx, so glyphs with the same
        // index share one list.
        Triangles_Set(TextMesh.trianglesList[Glyph.TriList_idx]);
    }
    /////////////////////////////////////////////////////////////////////////
    public void Vertices_Set()
    {
        vert_begin = TextMesh.vert_idx;

        #region
        // mesh.vertices

        for (int i = 0; i < 4; i++)
        {
            if (i == 0)         // 0
            {
                TextMesh.vertices[TextMesh.vert_idx].x = Glyph.Pos.x;
                TextMesh.vertices[TextMesh.vert_idx].y = Glyph.Pos.y;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.vertices[TextMesh.vert_idx].z = -2;
                else TextMesh.vertices[TextMesh.vert_idx].z = layer_idx * -0.01f;

            }
            else if (i == 1)    // 1
            {
                TextMesh.vertices[TextMesh.vert_idx].x = Glyph.Pos.x + Width;
                TextMesh.vertices[TextMesh.vert_idx].y = Glyph.Pos.y;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.vertices[TextMesh.vert_idx].z = -2;
                else TextMesh.vertices[TextMesh.vert_idx].z = layer_idx * -0.01f;

            }
            else if (i == 2)    // 2
            {
                TextMesh.vertices[TextMesh.vert_idx].x = Glyph.Pos.x;
                TextMesh.vertices[TextMesh.vert_idx].y = Glyph.Pos.y + Height;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.vertices[TextMesh.vert_idx].z = -2;
                else TextMesh.vertices[TextMesh.vert_idx].z = layer_idx * -0.01f;

            }
            else if (i == 3)    // 3
            {
                TextMesh.vertices[TextMesh.vert_idx].x = Glyph.Pos.x + Width;
                TextMesh.vertices[TextMesh.vert_idx].y = Glyph.Pos.y + Height;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.vertices[TextMesh.vert_idx].z = -2;
                else TextMesh.vertices[TextMesh.vert_idx].z = layer_idx * -0.01f;

            }

            TextMesh.vert_idx++;
        }

        // vert_idx has already moved past the fourth vertex, so one less is the last index
        // written.
        vert_end = TextMesh.vert_idx-1;
		#endregion //   mesh.vertices


    }
    /////////////////////////////////////////////////////////////////////////
    public void UV1_Set()
    {
        if (Glyph.isBMFont)
        {
            uvX1 = Glyph.onePixW * Glyph.BitmapFontChar.x;
            uvX2 = Glyph.onePixW * (Glyph.BitmapFontChar.x + Glyph.BitmapFontChar.width);
            uvX = uvX1;

            //  BL = 0.0      1.0
            //  TR = 1.0      0.0
            uvY1 = Glyph.onePixH * (getY(TextMesh.Parent, Glyph, Glyph.BitmapFontChar.y + Glyph.BitmapFontChar.height));
            uvY2 = Glyph.onePixH * (getY(TextMesh.Parent, Glyph, Glyph.BitmapFontChar.y));
            uvY = uvY1;
        }
        else
        {            
            uvX1 = Glyph.CharInfo.uvBottomLeft.x;
            uvX2 = Glyph.CharInfo.uvBottomRight.x;
            uvX = uvX1;
                    
            uvY1 = Glyph.CharInfo.uvBottomLeft.y;
            uvY2 = Glyph.CharInfo.uvTopLeft.y;
            uvY = uvY1;
        }

        for (int i = 0; i < 4; i++)
        {
            if (i == 0)         // 0
            {
                //  uv1
                if (Glyph.isBMFont)
                {
                    TextMesh.uv1[TextMesh.uv1_idx].x = uvX1;
                    TextMesh.uv1[TextMesh.uv1_idx].y = uvY1;
                }
                else
                {
                    TextMesh.uv1[TextMesh.uv1_idx].x = Glyph.CharInfo.uvBottomLeft.x;
                    TextMesh.uv1[TextMesh.uv1_idx].y = Glyph.CharInfo.uvBottomLeft.y;
                }
            }
            else if (i == 1)    // 1
            {
                //  uv1
                if (Glyph.isBMFont)
                {                
                    TextMesh.uv1[TextMesh.uv1_idx].x = uvX2;
                    TextMesh.uv1[TextMesh.uv1_idx].y = uvY1;
                }
                else
                {            
                    TextMesh.uv1[TextMesh.uv1_idx].x = Glyph.CharInfo.uvBottomRight.x;
                    TextMesh.uv1[TextMesh.uv1_idx].y = Glyph.CharInfo.uvBottomRight.y;
                }
            }
            else if (i == 2)    // 2
            {
                //  uv1
                if (Glyph.isBMFont)
                {                
                    TextMesh.uv1[TextMesh.uv1_idx].x = uvX1;
                    TextMesh.uv1[TextMesh.uv1_idx].y = uvY2;
                }
                else
                {                   
                    TextMesh.uv1[TextMesh.uv1_idx].x = Glyph.CharInfo.uvTopLeft.x;
                    TextMesh.uv1[TextMesh.uv1_idx].y = Glyph.CharInfo.uvTopLeft.y;
                }
            }
            else if (i == 3)    // 3
            {
                //  uv1
                if (Glyph.isBMFont)
                {
                    TextMesh.uv1[TextMesh.uv1_idx].x = uvX2;
                    TextMesh.uv1[TextMesh.uv1_idx].y = uvY2;
                }
                else
                {
                    TextMesh.uv1[TextMesh.uv1_idx].x = Glyph.CharInfo.uvTopRight.x;
                    TextMesh.uv1[TextMesh.uv1_idx].y = Glyph.CharInfo.uvTopRight.y;
                }
            }

            TextMesh.uv1_idx++;
                
        }

    }
    /////////////////////////////////////////////////////////////////////////
    public void UV2_Set()
    {
        kissText Par = TextMesh.Parent;
        int mod = 2; // %

        kissTextData cData = Par.StateData[(int)Par.CurrentState];

        Rect r = new Rect(0, 0, Width, Height);


        float uv2_bl_x = 0;
        float uv2_bl_y = 0;
        float uv2_tr_x = 0;
        float uv2_tr_y = 0;

        float w_ratio = 1f / r.width;
        float h_ratio = 1f / r.height;
        float charW = 10;

        if (Glyph.isBMFont)
            charW = Glyph.BitmapFontChar.width;
        else
            charW = Glyph.CharInfo.glyphWidth;

        //  LEFT
        float clipLeft = (w_ratio) * (Par.ClipSide.left - -(Width - r.width));

        //  BOTTOM
        float clipBottom = h_ratio * (Par.ClipSide.bottom - -(Height - r.height));

        //  Y
        float clipTop = h_ratio * (-Par.ClipSide.top - 0);
        

        float rightSpace = Par.Width - (Glyph.Pos.x + charW);


        float realRight = Par.Width - -Par.ClipSide.right;
        float realClipRight = -Par.ClipSide.right - rightSpace;

        float RightExtra = Par.Width - (Glyph.Pos.x + charW);


        float right = realClipRight * w_ratio;

        int max = TextMesh.uv2_idx + 4;

        // Same four-slot pattern as the loop in UniqueClipping_Set.
        for (int i = TextMesh.uv2_idx; i < max; i++)
        {
            int tri_num = i / mod;
            int pos = i % mod;


            // Left or Right
            if (pos % 2 == 0)
            {
                uv2_bl_x = clipLeft;
                uv2_tr_x = right;
                if (Par.name == "TextAAA" && TextMesh.uv2_idx/4 == 0)
                {
                    Debug.Log("0 - txt.ClipSide.right: " + -Par.ClipSide.right);
                    Debug.Log("clipRight: " + realClipRight);
                    Debug.Log("actual_ClipRight:  " + realRight);
                    Debug.Log("RightExtra:  " + RightExtra);
                }
            }
            else
            {
                uv2_bl_x = clipLeft + 1;
                uv2_tr_x = right + 1;
            }

            // Bottom or Top
            if (tri_num % 2 == 0)
            {
                uv2_bl_y = clipBottom;
                uv2_tr_y = clipTop;
            }
            else
            {
                uv2_bl_y = clipBottom + 1;
                uv2_tr_y = clipTop + 1;
            }

            // Slots past the end of uv2 are skipped without advancing uv2_idx or uv3_idx; uv3 is
            // written at the same index, so it needs at least uv2's length.
            if (i >= TextMesh.uv2.Length)
            {
                Debug.Log("....." );
                continue;
            }

            TextMesh.uv2[i].x = uv2_bl_x;
            TextMesh.uv2[i].y = uv2_bl_y;

            TextMesh.uv3[i].x = uv2_tr_x;
            TextMesh.uv3[i].y = uv2_tr_y;

            TextMesh.uv2_idx++;
            TextMesh.uv3_idx++;
        }
    }
    /////////////////////////////////////////////////////////////////////////
    public void UV3_Set()
    {

    }
    /// <summary>
    /// Like UV2_Set, but all four edges are relative to this glyph: left and bottom add Pos, while
    /// right and top subtract the free space between the glyph's far edge and the text's Width or
    /// Height.
    /// </summary>
    public void UniqueClipping_Set(int idx)
    {
        if (TextMesh == null)
        {
            Debug.Log(".........");
            return;
        }

        kissText Par = TextMesh.Parent;
        int mod = 2; // %

        kissTextData cData = Par.StateData[(int)Par.CurrentState];

        Rect r = new Rect(0, 0, Width, Height);


        float uv2_bl_x = 0;
        float uv2_bl_y = 0;
        float uv2_tr_x = 0;
        float uv2_tr_y = 0;

        float w_ratio = 1f / r.width;
        float h_ratio = 1f / r.height;
        float charW = 0;

        float charH = 0;
        
        if (Glyph.isBMFont)
        {
            // New-line glyphs write no clip slots and leave uv2_idx unchanged; a bitmap glyph with
            // no char keeps charW and charH at 0.
            if (Glyph.type == kissGlyphType.NewLine)
                return;
            else if (Glyph.BitmapFontChar != null)
            {
                charW = Glyph.BitmapFontChar.width;
                charH = Glyph.BitmapFontChar.height;
            }
        }
        else
        {
            if (Glyph.type == kissGlyphType.NewLine)
                return;
            charW = Glyph.CharInfo.glyphWidth;
            charH = Glyph.CharInfo.glyphHeight;
        }


        float realX = Glyph.Pos.x;

        //  LEFT
        float clipLeft = (Par.ClipSide.left + realX) * w_ratio;

        float clipBottom = h_ratio * (Par.ClipSide.bottom + Glyph.Pos.y);


        // Example: text Width 100, Pos.x 20 and charW 10 leave rightSpace 70; with ClipSide.right
        // 0, realClipRight is -70 and right is -7 for a layer Width of 10.
        float rightSpace = Par.Width - (Glyph.Pos.x + charW);

        float realClipRight = -Par.ClipSide.right - rightSpace;


        float right = realClipRight * w_ratio;

        float topSpace = Par.Height - (Glyph.Pos.y + charH);
        float clipTop = (-Par.ClipSide.top - topSpace) * h_ratio;

        // max is fixed before the loop, because uv2_idx advances inside it and would otherwise
        // move the bound.
        int max = TextMesh.uv2_idx + 4;
        int uv23_new_begin = TextMesh.uv2_idx;

        // i is the absolute slot index: pos = i % 2 picks the x side and tri_num = i / 2 picks the
        // y side. For a start that is a multiple of 4, the offsets are (+0,+0), (+1,+0), (+0,+1),
        // (+1,+1), matching vertices 0 to 3.
        for (int i = uv23_new_begin; i < max; i++)
        {
            int tri_num = i / mod;
            int pos =   i % mod;


            // Left or Right
            if (pos % 2 == 0)
                uv2_bl_x = clipLeft;
            else uv2_bl_x = clipLeft + 1;

            // Bottom or Top
            if (tri_num % 2 == 0)
                uv2_bl_y = clipBottom;
            else uv2_bl_y = clipBottom + 1;


            //  Right or Left
            if (pos % 2 == 0)
                uv2_tr_x = right;
            else uv2_tr_x = right + 1;


            //  Top or Bottom
            if (tri_num % 2 == 0)                
                uv2_tr_y = clipTop;
            else uv2_tr_y = clipTop + 1;


            if (i >= TextMesh.uv2.Length)
            {
                Debug.Log(".....");
                continue;
            }


            TextMesh.uv2[i].x = uv2_bl_x;
            TextMesh.uv2[i].y = uv2_bl_y;

            TextMesh.uv3[i].x = uv2_tr_x;
            TextMesh.uv3[i].y = uv2_tr_y;        

            TextMesh.uv2_idx++;
            TextMesh.uv3_idx++;
        }
    }
    /////////////////////////////////////////////////////////////////////////
    public void BlendColors_Set()
    {
        kissText Parent = TextMesh.Parent;
        // The state data is indexed by CurrentState cast to int, so StateData needs an entry for
        // every state value used.
        kissTextData cData = Parent.StateData[(int)Parent.CurrentState];
    

        for (int i = 0; i < 4; i++)
        {
            if(i == 0)         // 0
            {
                TextMesh.colors[TextMesh.clr_idx].r = cData.FillFrom.r;
                TextMesh.colors[TextMesh.clr_idx].g = cData.FillFrom.g;
                TextMesh.colors[TextMesh.clr_idx].b = cData.FillFrom.b;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.colors[TextMesh.clr_idx].a = 0;
                else TextMesh.colors[TextMesh.clr_idx].a = cData.FillFrom.a;

            }
            else if (i == 1)    // 1
            {
                TextMesh.colors[TextMesh.clr_idx].r = cData.FillFrom.r;
                TextMesh.colors[TextMesh.clr_idx].g = cData.FillFrom.g;
                TextMesh.colors[TextMesh.clr_idx].b = cData.FillFrom.b;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.colors[TextMesh.clr_idx].a = 0;
                else TextMesh.colors[TextMesh.clr_idx].a = cData.FillFrom.a;

            }
            else if (i == 2)    // 2
            {
                TextMesh.colors[TextMesh.clr_idx].r = cData.FillTo.r;
                TextMesh.colors[TextMesh.clr_idx].g = cData.FillTo.g;
                TextMesh.colors[TextMesh.clr_idx].b = cData.FillTo.b;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.colors[TextMesh.clr_idx].a = 0;
                else TextMesh.colors[TextMesh.clr_idx].a = cData.FillTo.a;

            }
            else if (i == 3)    // 3
            {
                TextMesh.colors[TextMesh.clr_idx].r = cData.FillTo.r;
                TextMesh.colors[TextMesh.clr_idx].g = cData.FillTo.g;
                TextMesh.colors[TextMesh.clr_idx].b = cData.FillTo.b;
                if (Glyph.type == kissGlyphType.FullSize) TextMesh.colors[TextMesh.clr_idx].a = 0;
                else TextMesh.colors[TextMesh.clr_idx].a = cData.FillTo.a;

            }

            TextMesh.clr_idx++;
        }
    }
    /////////////////////////////////////////////////////////////////////////
    public void Triangles_Set(kissTris kTris)
    { 
        int tri_idx = TextMesh.vert_idx - 4;

        #region
        // ############# TRIANGLES #############
        // Update these clockwise
        for (int i = 0; i < 6; i++)
        {
            int v_idx = 0;
            if (i == 0) v_idx = tri_idx;
            else if (i == 1) v_idx = tri_idx + 2;
            else if (i == 2) v_idx = tri_idx + 1;
            else if (i == 3) v_idx = tri_idx + 3;
            else if (i == 4) v_idx = tri_idx + 1;
            else if (i == 5) v_idx = tri_idx + 2;

            kTris.tris.Add(v_idx);
            kTris.idx++;
        }


        #endregion
    }

    /// <summary>
    /// Converts a top-down pixel row to bottom-up by subtracting it from the texture height. That
    /// height is the bitmap char's page height, or the Unity font material's main texture height. A
    /// null glyph gives 0. Example: height 512 and y 100 give 412.
    /// </summary>
    float getY(kissText txt, kissGlyph g, float y)
    {
        if (g == null)
            return 0;

        float y2;

        int texHeight;
        
        if (g.isBMFont)
        {
            texHeight = g.BitmapFont.Pages[g.BitmapFontChar.page].height;

            y2 = (texHeight - y);
        }
        else
        {
            texHeight = g.UnityFont.material.mainTexture.height;
            y2 = (texHeight - y);
        }

        return y2;
    }

    /// <summary>
    /// Sizing modes for ResizeWidthTo and ResizeHeightTo; both default to CharSize.
    /// </summary>
    public enum CharResizeTo
    {
        CharSize = 0,
        ExpandToFill = 1,
        CustomSize = 2,
    }
}

/// <summary>
/// An attribute carrying one integer order given at construction.
/// </summary>
public class ScriptOrder : Attribute
{
    public int order;
    public ScriptOrder(int order)
    {
        this.order = order;
    }
} 
