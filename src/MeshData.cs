/*
 * Declares a serializable class made only of public fields, with no methods, so all of its state
 * is read and written directly by whatever code holds an instance. The Serializable attribute lets
 * Unity's serializer store these public fields along with the object that owns the instance.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

//=============================================================================
// MeshData:
//=============================================================================
[Serializable]
public class MeshData
{
public Mesh mesh;
public int row;
public int rowLast;
public int rowLast2;
public int col;
public int xPos;
public int yPos;
public float zPos;
public int SkipVertIdxBy;
/// <summary>
/// A new instance starts with this false, the bool default.
/// </summary>
public bool wasLastIdxSkipped;
public float zStart_BL;
public float zStart_B;
public float zStart_BR;
public float zStart_L;
public float zStart_M;
public float zStart_R;
public float zStart_TL;
public float zStart_T;
public float zStart_TR;
/// <summary>
/// Explicitly starts at zero, which matches the default for an int field.
/// </summary>
public int tri_idx=0;
public float onePixW;
public float onePixH;
public int ActualCenterWidth;
public int SourceCenterWidth;
public int ActualMiddleHeight;
public int SourceMiddleHeight;
public int LastTileWidth;
public int LastTileHeight;
public int quadsBottom;
public int quadsBottomHidden;
public int quadsMiddleCols;
public int quadsMiddleColsHidden;
public int quadsTop;
public int quadsTopHidden;
public int quadsLeft;
public int quadsLeftHidden;
public int quadsCenterRows;
public int quadsCenterRowsHidden;
public int quadsRight;
public int quadsRightHidden;
public int BLVerts;
public int BVerts;
public int BRVerts;
public int LVerts;
public int MVerts;
public int RVerts;
public int TLVerts;
public int TVerts;
public int TRVerts;
public MeshZone zone;
public MeshZone zoneLast;
public int zoneIndex;
public int zoneVTiles;
public int zoneHTiles;
/// <summary>
/// Three float fields are declared in one statement, each starting at zero.
/// </summary>
public float uvX1=0, uvX2=0, uvX=0;
public float uvY1=0, uvY2=0, uvY=0;
public int colsPerRow;
public int rowsPerCol;
public int lastRow;
public int uv2Col;
};
