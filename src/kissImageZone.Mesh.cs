using System;
using UnityEngine;
using galneZo;

/// <summary>
/// The zone's state and its combined nine-slice mesh. All nine zones go into one mesh, in the
/// order BL, B, BR, L, M, R, TL, T, TR (MeshZone), each zone after the previous one in the vertex
/// array; meshData.BLVerts .. TRVerts are the running end indices. Inside a zone the vertices are
/// stored row by row from the bottom: every quad has its own two vertex columns and two vertex
/// rows, so a zone with c quads across and r quads up has 2c vertices per row and 2r rows. Even
/// columns/rows are a quad's left/bottom edge, odd ones its right/top edge, which is the parity
/// the per-zone UV, colour and clip setters work with.
/// </summary>
public partial class kissImageZone : MonoBehaviour
{
	/// <summary>
	/// Working values of one clipping pass (Mesh_Verts_ApplyClipping). Distances are in units of
	/// the zone being written: onePixW/onePixH are one over its width/height.
	/// </summary>
	public class ClipInfo
	{
		public kissImage img;
		public int colsPerRow;
		public int row;
		public int col;
		public int index_max;
		public int prev_max;
		public float onePixW;
		public float onePixH;
		public float clipPixL;
		public float clipPixR;
		public float clipPixB;
		public float clipPixT;
		public float pivotPixX;
		public float pivotPixY;
		public Vector2 uv2;
		public Vector2 uv3;
	}

	/// <summary>
	/// Atlas rects are stored offset by this padding (the same 40 as kissImage.padLeft/padTop).
	/// </summary>
	internal static int padLeft = 40;
	internal static int padTop = 40;

	public MeshFilter mesh_filt;
	public MeshRenderer mesh_rend;
	public BoxCollider box_cldr;
	public MeshCollider mesh_cldr;

	public MaterialPropertyBlock props_block;

	public int Width;
	public int Height;
	public kissImage.SliceZone sliceZone;
	public Vector3 offset;
	public Texture2D Atlas;
	public kissImageData.FillMethod fillMethod;
	public bool setMainTexToAtlas;

	public MeshData meshData = new MeshData();
	public Vector3[] newVertices = new Vector3[0];
	public Vector2[] newUV = new Vector2[0];
	public Vector2[] newUV2 = new Vector2[0];
	public Vector2[] newUV3 = new Vector2[0];
	public Color32[] newColors32 = new Color32[0];
	internal Vector3[] tmpVerts = new Vector3[4];

	[NonSerialized]
	internal ClipInfo clipInfo = new ClipInfo();

	// ==== mesh ====

	/// <summary>
	/// Fresh build state: component caches, the image's atlas and size, empty mesh data.
	/// </summary>
	public void Mesh_Init(kissImage img)
	{
		if (mesh_filt == null)
		{
			mesh_filt = GetComponent<MeshFilter>();
		}
		if (mesh_rend == null)
		{
			mesh_rend = GetComponent<MeshRenderer>();
		}
		Atlas = img.Atlas;
		Width = img.Width;
		Height = img.Height;
		meshData = new MeshData();
	}

	/// <summary>
	/// Gives the zone a mesh of its own (a duplicated zone must not keep editing the original's
	/// mesh) and a box collider, then builds the mesh for the image's vertex type.
	/// </summary>
	public void Mesh_Create(kissImage img)
	{
		Mesh mesh = new Mesh();
		mesh.name = "kissImage Mesh Verts";
		mesh_filt.sharedMesh = mesh;
		meshData.mesh = mesh;

		if (box_cldr == null)
		{
			box_cldr = GetComponent<BoxCollider>();
		}
		if (box_cldr == null)
		{
			box_cldr = gameObject.AddComponent<BoxCollider>();
		}

		if (img.VertType == kissImage.MeshVertType.Shared)
		{
			Mesh_SharedSome_Update(img);
		}
		else
		{
			Mesh_UniqueVerts_Update(img);
		}
	}

	/// <summary>
	/// Each quad reaches AntiAlias_QuadOverlap pixels into its right and upper neighbour (its UVs
	/// reach as far into the atlas), and each zone sits AntiAlias_QuadDepth nearer than the one
	/// before it.
	/// </summary>
	public void Mesh_UniqueVerts_Update(kissImage img)
	{
		Mesh_Verts_Build(img, true);
	}

	/// <summary>
	/// Same vertex layout as the unique mesh, but neighbouring quads meet exactly: their edge
	/// vertices share one position and one depth, and the UVs are inset instead.
	/// </summary>
	public void Mesh_SharedSome_Update(kissImage img)
	{
		Mesh_Verts_Build(img, false);
	}

	/// <summary>
	/// Corners keep their rect size, edges and middle are stretched over the rest of Width/Height,
	/// or, where ts_* is Tile, repeated at the source size (the rect less its 1-pixel border) with
	/// the last tile cut to what is left. Then the UVs, colours and clip data are written.
	/// </summary>
	void Mesh_Verts_Build(kissImage img, bool unique)
	{
		kissImageData d = img.GetActiveImageData();
		Width = img.Width;
		Height = img.Height;

		meshData.onePixW = 1f / img.Atlas.width;
		meshData.onePixH = 1f / img.Atlas.height;
		meshData.ActualCenterWidth = Width - (int)d.rc_BottomLeft.width - (int)d.rc_BottomRight.width;
		meshData.ActualMiddleHeight = Height - (int)d.rc_BottomLeft.height - (int)d.rc_TopLeft.height;
		meshData.SourceCenterWidth = (int)d.rc_Middle.width - 2;
		meshData.SourceMiddleHeight = (int)d.rc_Middle.height - 2;
		meshData.LastTileWidth = Tile_LastSize(meshData.SourceCenterWidth, meshData.ActualCenterWidth);
		meshData.LastTileHeight = Tile_LastSize(meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);

		meshData.quadsBottom = Tile_Count(d.ts_Bottom, meshData.SourceCenterWidth, meshData.ActualCenterWidth);
		meshData.quadsMiddleCols = Tile_Count(d.ts_Middle, meshData.SourceCenterWidth, meshData.ActualCenterWidth);
		meshData.quadsTop = Tile_Count(d.ts_Top, meshData.SourceCenterWidth, meshData.ActualCenterWidth);
		meshData.quadsLeft = Tile_Count(d.ts_Left, meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);
		meshData.quadsCenterRows = Tile_Count(d.ts_Middle, meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);
		meshData.quadsRight = Tile_Count(d.ts_Right, meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);

		meshData.BLVerts = 4;
		meshData.BVerts = meshData.BLVerts + 4 * meshData.quadsBottom;
		meshData.BRVerts = meshData.BVerts + 4;
		meshData.LVerts = meshData.BRVerts + 4 * meshData.quadsLeft;
		meshData.MVerts = meshData.LVerts + 4 * meshData.quadsMiddleCols * meshData.quadsCenterRows;
		meshData.RVerts = meshData.MVerts + 4 * meshData.quadsRight;
		meshData.TLVerts = meshData.RVerts + 4;
		meshData.TVerts = meshData.TLVerts + 4 * meshData.quadsTop;
		meshData.TRVerts = meshData.TVerts + 4;

		int count = meshData.TRVerts;
		if (newVertices.Length != count)
		{
			newVertices = new Vector3[count];
			newUV = new Vector2[count];
			newUV2 = new Vector2[count];
			newUV3 = new Vector2[count];
			newColors32 = new Color32[count];
		}
		int[] triangles = new int[count / 4 * 6];

		float ov = unique ? img.AntiAlias_QuadOverlap : 0f;
		float depth = unique ? -img.AntiAlias_QuadDepth : 0f;
		meshData.zStart_BL = depth * (int)MeshZone.BL;
		meshData.zStart_B = depth * (int)MeshZone.B;
		meshData.zStart_BR = depth * (int)MeshZone.BR;
		meshData.zStart_L = depth * (int)MeshZone.L;
		meshData.zStart_M = depth * (int)MeshZone.M;
		meshData.zStart_R = depth * (int)MeshZone.R;
		meshData.zStart_TL = depth * (int)MeshZone.TL;
		meshData.zStart_T = depth * (int)MeshZone.T;
		meshData.zStart_TR = depth * (int)MeshZone.TR;

		// A tiled edge's last quad reaches into the next zone only if that zone has a size; a
		// stretched one always does, as its UVs (uvX2/uvY2) do.
		float ovB = (d.ts_Bottom == kissImageData.FillMethod.Tile && d.rc_BottomRight.width <= 0) ? 0f : ov;
		float ovMx = (d.ts_Middle == kissImageData.FillMethod.Tile && d.rc_Right.width <= 0) ? 0f : ov;
		float ovMy = (d.ts_Middle == kissImageData.FillMethod.Tile && d.rc_Top.height <= 0) ? 0f : ov;
		float ovT = (d.ts_Top == kissImageData.FillMethod.Tile && d.rc_TopRight.width <= 0) ? 0f : ov;
		float ovL = (d.ts_Left == kissImageData.FillMethod.Tile && d.rc_TopLeft.height <= 0) ? 0f : ov;
		float ovR = (d.ts_Right == kissImageData.FillMethod.Tile && d.rc_TopRight.height <= 0) ? 0f : ov;

		int sw = meshData.SourceCenterWidth;
		int sh = meshData.SourceMiddleHeight;
		int i = 0;
		int t = 0;
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.BL), 1, 1, 0, 0, ov, ov, ov, ov, meshData.zStart_BL, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.B), meshData.quadsBottom, 1, sw, 0, ov, ovB, ov, ov, meshData.zStart_B, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.BR), 1, 1, 0, 0, 0f, 0f, ov, ov, meshData.zStart_BR, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.L), 1, meshData.quadsLeft, 0, sh, ov, ov, ov, ovL, meshData.zStart_L, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.M), meshData.quadsMiddleCols, meshData.quadsCenterRows, sw, sh, ov, ovMx, ov, ovMy, meshData.zStart_M, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.R), 1, meshData.quadsRight, 0, sh, 0f, 0f, ov, ovR, meshData.zStart_R, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.TL), 1, 1, 0, 0, ov, ov, 0f, 0f, meshData.zStart_TL, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.T), meshData.quadsTop, 1, sw, 0, ov, ovT, 0f, 0f, meshData.zStart_T, ref i, triangles, ref t);
		Mesh_Zone_Build(Zone_GetArea(d, MeshZone.TR), 1, 1, 0, 0, 0f, 0f, 0f, 0f, meshData.zStart_TR, ref i, triangles, ref t);

		Mesh_UV1_Colors32_ReAssign(img);

		if (meshData.mesh == null)
		{
			meshData.mesh = mesh_filt.sharedMesh;
		}
		Mesh mesh = meshData.mesh;
		// A mesh whose triangles point past the new vertex count would reject the new vertices.
		if (mesh.vertices.Length != count)
		{
			mesh.Clear();
		}
		mesh.vertices = newVertices;
		mesh.triangles = triangles;
		mesh.uv = newUV;
		mesh.colors32 = newColors32;
		mesh.RecalculateBounds();

		Mesh_Verts_ApplyClipping(img);

		if (box_cldr == null)
		{
			box_cldr = GetComponent<BoxCollider>();
		}
		if (box_cldr != null)
		{
			box_cldr.size = new Vector3(Width, Height, 0);
			box_cldr.center = new Vector3(Width / 2.0f, Height / 2.0f, 0);
		}
	}

	/// <summary>
	/// Writes one zone's vertices from index i on and its triangles from t on. cols x rows quads
	/// cover area; with more than one they are tileW/tileH apart and the last one ends at the
	/// area's edge. ovRight/ovUp extend the right/top edge of every quad, ovRightLast/ovUpLast
	/// those of the last column/row.
	/// </summary>
	void Mesh_Zone_Build(Rect area, int cols, int rows, int tileW, int tileH, float ovRight, float ovRightLast, float ovUp, float ovUpLast, float z, ref int i, int[] triangles, ref int t)
	{
		int colsPerRow = cols * 2;
		for (int row = 0; row < rows * 2; row++)
		{
			int q = row / 2;
			float y;
			if (row % 2 == 0)
				y = area.y + q * tileH;
			else if (q == rows - 1)
				y = area.y + area.height + ovUpLast;
			else
				y = area.y + (q + 1) * tileH + ovUp;

			for (int col = 0; col < colsPerRow; col++)
			{
				int k = col / 2;
				float x;
				if (col % 2 == 0)
					x = area.x + k * tileW;
				else if (k == cols - 1)
					x = area.x + area.width + ovRightLast;
				else
					x = area.x + (k + 1) * tileW + ovRight;

				newVertices[i].x = x;
				newVertices[i].y = y;
				newVertices[i].z = z;

				// Bottom-left, top-left, top-right and top-right, bottom-right, bottom-left: the
				// winding of kissImage.CreateMesh.
				if (row % 2 == 1 && col % 2 == 1)
				{
					int tr = i;
					int tl = i - 1;
					int br = i - colsPerRow;
					int bl = br - 1;
					triangles[t++] = bl;
					triangles[t++] = tl;
					triangles[t++] = tr;
					triangles[t++] = tr;
					triangles[t++] = br;
					triangles[t++] = bl;
				}
				i++;
			}
		}
	}

	/// <summary>
	/// The zone's place in the image (origin at the bottom-left), as SetZonePositions and
	/// Mesh_Create_B/L/M lay the nine zones out: corners at their rect size, the rest between them.
	/// </summary>
	Rect Zone_GetArea(kissImageData d, MeshZone zone)
	{
		switch (zone)
		{
			case MeshZone.BL:
				return new Rect(0, 0, d.rc_BottomLeft.width, d.rc_BottomLeft.height);
			case MeshZone.B:
				return new Rect(d.rc_BottomLeft.width, 0, Width - d.rc_BottomLeft.width - d.rc_BottomRight.width, d.rc_Bottom.height);
			case MeshZone.BR:
				return new Rect(Width - d.rc_BottomRight.width, 0, d.rc_BottomRight.width, d.rc_BottomRight.height);
			case MeshZone.L:
				return new Rect(0, d.rc_BottomLeft.height, d.rc_Left.width, Height - d.rc_BottomLeft.height - d.rc_TopLeft.height);
			case MeshZone.M:
				return new Rect(d.rc_Left.width, d.rc_Bottom.height, Width - d.rc_Left.width - d.rc_Right.width, Height - d.rc_Bottom.height - d.rc_Top.height);
			case MeshZone.R:
				return new Rect(Width - d.rc_Right.width, d.rc_BottomRight.height, d.rc_Right.width, Height - d.rc_BottomRight.height - d.rc_TopRight.height);
			case MeshZone.TL:
				return new Rect(0, Height - d.rc_TopLeft.height, d.rc_TopLeft.width, d.rc_TopLeft.height);
			case MeshZone.T:
				return new Rect(d.rc_TopLeft.width, Height - d.rc_Top.height, Width - d.rc_TopLeft.width - d.rc_TopRight.width, d.rc_Top.height);
			default:
				return new Rect(Width - d.rc_TopRight.width, Height - d.rc_TopRight.height, d.rc_TopRight.width, d.rc_TopRight.height);
		}
	}

	/// <summary>
	/// Stretched zones have one quad; tiled ones as many source-sized tiles as it takes to cover
	/// the actual size (the last one partly).
	/// </summary>
	static int Tile_Count(kissImageData.FillMethod fill, int source, int actual)
	{
		if (fill != kissImageData.FillMethod.Tile || source <= 0 || actual <= 0)
			return 1;
		return (actual + source - 1) / source;
	}

	static int Tile_LastSize(int source, int actual)
	{
		if (source <= 0)
			return actual;
		int rest = actual % source;
		return (rest == 0) ? source : rest;
	}

	/// <summary>
	/// The pixels the last tile is short of a whole one, 0 when the tiles fit exactly. For
	/// example, source 10 and actual 25 give 5.
	/// </summary>
	static int Tile_Cut(int source, int actual)
	{
		if (source <= 0)
			return 0;
		int cut = source - actual % source;
		return (cut == source) ? 0 : cut;
	}

	/// <summary>
	/// Flips a top-down atlas row to a bottom-up texture row, e.g. y 40 on a 256-pixel atlas gives
	/// 216.
	/// </summary>
	float getY(kissImage img, float y)
	{
		return img.Atlas.height - y;
	}

	void Mesh_UV1_Colors32_ReAssign(kissImage img)
	{
		int j = 0;
		if (img.VertType == kissImage.MeshVertType.Shared)
		{
			SharedUV1_ReAssign_BL(img, meshData, ref j);
			SharedUV1_ReAssign_B(img, meshData, ref j);
			SharedUV1_ReAssign_BR(img, meshData, ref j);
			SharedUV1_ReAssign_L(img, meshData, ref j);
			SharedUV1_ReAssign_M(img, meshData, ref j);
			SharedUV1_ReAssign_R(img, meshData, ref j);
			SharedUV1_ReAssign_TL(img, meshData, ref j);
			SharedUV1_ReAssign_T(img, meshData, ref j);
			SharedUV1_ReAssign_TR(img, meshData, ref j);
			j = 0;
			SharedColors32_ReAssign_BL(img, meshData, ref j);
			SharedColors32_ReAssign_B(img, meshData, ref j);
			SharedColors32_ReAssign_BR(img, meshData, ref j);
			SharedColors32_ReAssign_L(img, meshData, ref j);
			SharedColors32_ReAssign_M(img, meshData, ref j);
			SharedColors32_ReAssign_R(img, meshData, ref j);
			SharedColors32_ReAssign_TL(img, meshData, ref j);
			SharedColors32_ReAssign_T(img, meshData, ref j);
			SharedColors32_ReAssign_TR(img, meshData, ref j);
		}
		else
		{
			UniqueUV1_ReAssign_BL(img, meshData, ref j);
			UniqueUV1_ReAssign_B(img, meshData, ref j);
			UniqueUV1_ReAssign_BR(img, meshData, ref j);
			UniqueUV1_ReAssign_L(img, meshData, ref j);
			UniqueUV1_ReAssign_M(img, meshData, ref j);
			UniqueUV1_ReAssign_R(img, meshData, ref j);
			UniqueUV1_ReAssign_TL(img, meshData, ref j);
			UniqueUV1_ReAssign_T(img, meshData, ref j);
			UniqueUV1_ReAssign_TR(img, meshData, ref j);
			j = 0;
			UniqueColors32_ReAssign_BL(img, meshData, ref j);
			UniqueColors32_ReAssign_B(img, meshData, ref j);
			UniqueColors32_ReAssign_BR(img, meshData, ref j);
			UniqueColors32_ReAssign_L(img, meshData, ref j);
			UniqueColors32_ReAssign_M(img, meshData, ref j);
			UniqueColors32_ReAssign_R(img, meshData, ref j);
			UniqueColors32_ReAssign_TL(img, meshData, ref j);
			UniqueColors32_ReAssign_T(img, meshData, ref j);
			UniqueColors32_ReAssign_TR(img, meshData, ref j);
		}
	}

	// ==== unique uvs ====
	// The unique quads reach AntiAlias_QuadOverlap pixels into their right and upper neighbour,
	// so the far UV edges do too; edges and middle are inset by the 1-pixel border.

	public void UniqueUV1_ReAssign_BL(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcBL = imgData.rc_BottomLeft;
		meshData.uvX1 = (meshData.onePixW * (rcBL.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcBL.x + rcBL.width - padLeft + img.AntiAlias_QuadOverlap));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcBL.y + rcBL.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcBL.y - padTop - img.AntiAlias_QuadOverlap));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BLVerts; i++)
		{
			var row = i / meshData.colsPerRow;
			var col = i % meshData.colsPerRow;
			UniqueUV1_Set_BL(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void UniqueUV1_ReAssign_B(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = meshData.quadsBottom * 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcB = imgData.rc_Bottom;
		meshData.uvX1 = (meshData.onePixW * (rcB.x + 1 - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcB.x + rcB.width - 1 - padLeft + img.AntiAlias_QuadOverlap));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcB.y + rcB.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcB.y - padTop - img.AntiAlias_QuadOverlap));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BVerts; i++)
		{
			var row = (i - meshData.BLVerts) / meshData.colsPerRow;
			var col = (i - meshData.BLVerts) % meshData.colsPerRow;
			UniqueUV1_Set_B(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void UniqueUV1_ReAssign_BR(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcBR = imgData.rc_BottomRight;
		meshData.uvX1 = (meshData.onePixW * (rcBR.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcBR.x + rcBR.width - padLeft));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcBR.y + rcBR.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcBR.y - padTop - img.AntiAlias_QuadOverlap));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BRVerts; i++)
		{
			var row = (i - meshData.BVerts) / meshData.colsPerRow;
			var col = (i - meshData.BVerts) % meshData.colsPerRow;
			UniqueUV1_Set_BR(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void UniqueUV1_ReAssign_L(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;
		meshData.rowsPerCol = meshData.quadsLeft * 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcL = imgData.rc_Left;
		meshData.uvX1 = (meshData.onePixW * (rcL.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcL.x + rcL.width - padLeft + img.AntiAlias_QuadOverlap));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcL.y + rcL.height - 1 - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcL.y + 1 - padTop - img.AntiAlias_QuadOverlap));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.LVerts; i++)
		{
			var row = (i - meshData.BRVerts) / meshData.colsPerRow;
			var col = (i - meshData.BRVerts) % meshData.colsPerRow;
			UniqueUV1_Set_L(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void UniqueUV1_ReAssign_M(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = meshData.quadsMiddleCols * 2;
		meshData.rowsPerCol = meshData.quadsCenterRows * 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcM = imgData.rc_Middle;
		meshData.uvX1 = (meshData.onePixW * (rcM.x + 1 - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcM.x + rcM.width - 1 - padLeft + img.AntiAlias_QuadOverlap));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcM.y + rcM.height - 1 - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcM.y + 1 - padTop - img.AntiAlias_QuadOverlap));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.MVerts; i++)
		{
			var row = (i - meshData.LVerts) / meshData.colsPerRow;
			var col = (i - meshData.LVerts) % meshData.colsPerRow;
			UniqueUV1_Set_M(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	// ==== shared uvs ====
	// The shared quads meet exactly; edges and middle are inset by 1 + AntiAlias_UVOffset.

	public void SharedUV1_ReAssign_BL(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcBL = imgData.rc_BottomLeft;
		meshData.uvX1 = (meshData.onePixW * (rcBL.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcBL.x + rcBL.width - padLeft));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcBL.y + rcBL.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcBL.y - padTop));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BLVerts; i++)
		{
			var row = i / meshData.colsPerRow;
			var col = i % meshData.colsPerRow;
			SharedUV1_Set_BL(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void SharedUV1_ReAssign_B(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = meshData.quadsBottom * 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcB = imgData.rc_Bottom;
		meshData.uvX1 = (meshData.onePixW * (rcB.x + (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcB.x + rcB.width - (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcB.y + rcB.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcB.y - padTop));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BVerts; i++)
		{
			var row = (i - meshData.BLVerts) / meshData.colsPerRow;
			var col = (i - meshData.BLVerts) % meshData.colsPerRow;
			SharedUV1_Set_B(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void SharedUV1_ReAssign_BR(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcBR = imgData.rc_BottomRight;
		meshData.uvX1 = (meshData.onePixW * (rcBR.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcBR.x + rcBR.width - padLeft));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcBR.y + rcBR.height - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcBR.y - padTop));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.BRVerts; i++)
		{
			var row = (i - meshData.BVerts) / meshData.colsPerRow;
			var col = (i - meshData.BVerts) % meshData.colsPerRow;
			SharedUV1_Set_BR(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	public void SharedUV1_ReAssign_L(kissImage img, MeshData meshData, ref int i)
	{
		meshData.colsPerRow = 2;
		meshData.rowsPerCol = meshData.quadsLeft * 2;

		meshData.lastRow = 0;
		var imgData = img.GetActiveImageData();
		var rcL = imgData.rc_Left;
		meshData.uvX1 = (meshData.onePixW * (rcL.x - padLeft));
		meshData.uvX2 = (meshData.onePixW * (rcL.x + rcL.width - padLeft));
		meshData.uvX = meshData.uvX1;
		meshData.uvY1 = (meshData.onePixH * getY(img, rcL.y + rcL.height - (1 + img.AntiAlias_UVOffset_Vert) - padTop));
		meshData.uvY2 = (meshData.onePixH * getY(img, rcL.y + (1 + img.AntiAlias_UVOffset_Vert) - padTop));
		meshData.uvY = meshData.uvY1;

		for (; i < meshData.LVerts; i++)
		{
			var row = (i - meshData.BRVerts) / meshData.colsPerRow;
			var col = (i - meshData.BRVerts) % meshData.colsPerRow;
			SharedUV1_Set_L(img, imgData, i, row, col);
			if (row != meshData.lastRow)
				meshData.lastRow = row;
		}
	}

	// ==== one pixel uvs fn (R, TL, T, TR) ====

	void UniqueUV1_Set_R(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 1) meshData.uvX = meshData.uvX2;
		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		if (row % 2 == 1)
		{
			if (imgData.ts_Right == kissImageData.FillMethod.Tile && row == meshData.rowsPerCol - 1)
			{
				// Without a top-right corner above, nothing covers the overlap.
				var add = (imgData.rc_TopRight.height > 0) ? 0 : img.AntiAlias_QuadOverlap;
				meshData.uvY = meshData.uvY2 - meshData.onePixH * (Tile_Cut(meshData.SourceMiddleHeight, meshData.ActualMiddleHeight) + add);
			}
			else
				meshData.uvY = meshData.uvY2;
		}
		else
			meshData.uvY = meshData.uvY1;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedUV1_Set_R(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 0)
			meshData.uvX = meshData.uvX1;
		else
			meshData.uvX = meshData.uvX2;

		if (row % 2 == 1)
		{
			if (imgData.ts_Right == kissImageData.FillMethod.Tile && row == meshData.rowsPerCol - 1)
				meshData.uvY = meshData.uvY2 - meshData.onePixH * Tile_Cut(meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);
			else
				meshData.uvY = meshData.uvY2;
		}
		else
			meshData.uvY = meshData.uvY1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedMost_UV1_Set_R(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 0)
			meshData.uvX = meshData.uvX1;
		else
			meshData.uvX = meshData.uvX2;

		// Reversed row parity, as in SharedMost_UV1_Set_L.
		if (row % 2 == 0)
		{
			if (imgData.ts_Right == kissImageData.FillMethod.Tile && row == meshData.rowsPerCol - 1)
				meshData.uvY = meshData.uvY2 - meshData.onePixH * Tile_Cut(meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);
			else
				meshData.uvY = meshData.uvY2;
		}
		else
			meshData.uvY = meshData.uvY1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void UniqueUV1_Set_TL(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 1)
			meshData.uvX = meshData.uvX2;
		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		if (row % 2 == 1)
			meshData.uvY = meshData.uvY2;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedUV1_Set_TL(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 1) meshData.uvY = meshData.uvY2;
		if (col % 2 == 1) meshData.uvX = meshData.uvX2;
		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedMost_UV1_Set_TL(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 1) meshData.uvY = meshData.uvY2;
		if (col % 2 == 1) meshData.uvX = meshData.uvX2;
		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void UniqueUV1_Set_T(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 1)
		{
			if (imgData.ts_Top == kissImageData.FillMethod.Tile && col == meshData.colsPerRow - 1)
			{
				// Without a top-right corner beside it, nothing covers the overlap.
				var add = (imgData.rc_TopRight.width > 0) ? 0 : img.AntiAlias_QuadOverlap;
				meshData.uvX = (meshData.uvX2 - meshData.onePixW * (Tile_Cut(meshData.SourceCenterWidth, meshData.ActualCenterWidth) + add));
			}
			else
				meshData.uvX = meshData.uvX2;
		}
		else
			meshData.uvX = meshData.uvX1;

		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		if (row % 2 == 1) meshData.uvY = meshData.uvY2;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedUV1_Set_T(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 0)
			meshData.uvY = meshData.uvY1;
		else
			meshData.uvY = meshData.uvY2;

		if (col % 2 == 1)
		{
			if (imgData.ts_Top == kissImageData.FillMethod.Tile && col == meshData.colsPerRow - 1)
				meshData.uvX = (meshData.uvX2 - meshData.onePixW * Tile_Cut(meshData.SourceCenterWidth, meshData.ActualCenterWidth));
			else
				meshData.uvX = meshData.uvX2;
		}
		else
			meshData.uvX = meshData.uvX1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedMost_UV1_Set_T(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 0)
			meshData.uvY = meshData.uvY1;
		else
			meshData.uvY = meshData.uvY2;

		// Reversed column parity, as in SharedMost_UV1_Set_B; only the first pixel of the top-right
		// rect is shown by the last vertex.
		if (col % 2 == 0)
		{
			if (imgData.ts_Top == kissImageData.FillMethod.Tile && col == meshData.colsPerRow - 1 && meshData.colsPerRow > 1)
				meshData.uvX = meshData.onePixW * (imgData.rc_TopRight.x - padLeft);
			else
				meshData.uvX = meshData.uvX2;
		}
		else
			meshData.uvX = meshData.uvX1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void UniqueUV1_Set_TR(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (col % 2 == 1) meshData.uvX = meshData.uvX2;
		if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
		if (row % 2 == 1) meshData.uvY = meshData.uvY2;
		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedUV1_Set_TR(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 0)
			meshData.uvY = meshData.uvY1;
		else
			meshData.uvY = meshData.uvY2;

		if (col % 2 == 0)
			meshData.uvX = meshData.uvX1;
		else
			meshData.uvX = meshData.uvX2;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedMost_UV1_Set_TR(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		if (row % 2 == 0)
			meshData.uvY = meshData.uvY1;
		else
			meshData.uvY = meshData.uvY2;

		if (col % 2 == 0)
			meshData.uvX = meshData.uvX2;
		else
			meshData.uvX = meshData.uvX1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	void SharedMost_UV1_Set_M(kissImage img, kissImageData imgData, int i, int row, int col)
	{
		// Reversed parity on both axes, columns as in SharedMost_UV1_Set_B, rows as in
		// SharedMost_UV1_Set_L.
		if (col % 2 == 0)
		{
			if (imgData.ts_Middle == kissImageData.FillMethod.Tile && col == meshData.colsPerRow - 1 && meshData.colsPerRow > 1)
				meshData.uvX = meshData.onePixW * (imgData.rc_Right.x - padLeft);
			else
				meshData.uvX = meshData.uvX2;
		}
		else
			meshData.uvX = meshData.uvX1;

		if (row % 2 == 0)
		{
			if (imgData.ts_Middle == kissImageData.FillMethod.Tile && row == meshData.rowsPerCol - 1)
				meshData.uvY = meshData.uvY2 - meshData.onePixH * Tile_Cut(meshData.SourceMiddleHeight, meshData.ActualMiddleHeight);
			else
				meshData.uvY = meshData.uvY2;
		}
		else
			meshData.uvY = meshData.uvY1;

		newUV[i].x = meshData.uvX;
		newUV[i].y = meshData.uvY;
	}

	// ==== vertex colours ====
	// Both layouts colour a vertex by where it sits in the image, so the unique and shared
	// versions only differ in the mesh they are called for.

	public void UniqueColors32_ReAssign_BL(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BLVerts);
	}

	public void UniqueColors32_ReAssign_B(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BVerts);
	}

	public void UniqueColors32_ReAssign_BR(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BRVerts);
	}

	public void UniqueColors32_ReAssign_L(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.LVerts);
	}

	public void UniqueColors32_ReAssign_M(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.MVerts);
	}

	public void UniqueColors32_ReAssign_R(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.RVerts);
	}

	public void UniqueColors32_ReAssign_TL(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TLVerts);
	}

	public void UniqueColors32_ReAssign_T(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TVerts);
	}

	public void UniqueColors32_ReAssign_TR(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TRVerts);
	}

	public void SharedColors32_ReAssign_BL(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BLVerts);
	}

	public void SharedColors32_ReAssign_B(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BVerts);
	}

	public void SharedColors32_ReAssign_BR(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.BRVerts);
	}

	public void SharedColors32_ReAssign_L(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.LVerts);
	}

	public void SharedColors32_ReAssign_M(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.MVerts);
	}

	public void SharedColors32_ReAssign_R(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.RVerts);
	}

	public void SharedColors32_ReAssign_TL(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TLVerts);
	}

	public void SharedColors32_ReAssign_T(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TVerts);
	}

	public void SharedColors32_ReAssign_TR(kissImage img, MeshData meshData, ref int i)
	{
		Colors32_Set(img, ref i, meshData.TRVerts);
	}

	/// <summary>
	/// Colours vertices i up to index_max with the current state's gradient (sh_FullArea1, as
	/// Update_ShaderFX reads it): From at the start of the gradient, To at its end.
	/// </summary>
	void Colors32_Set(kissImage img, ref int i, int index_max)
	{
		kissImageShaderData shdr_data = img.StateData[(int)img.CurrentState].sh_FullArea1;
		Color from = shdr_data.From;
		Color to = shdr_data.To;
		for (; i < index_max; i++)
		{
			float t = Gradient_GetPos(shdr_data, newVertices[i]);
			newColors32[i] = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	/// <summary>
	/// Where a vertex lies along the gradient, 0 at its start and 1 at its end. With SetAngleValue
	/// the gradient runs along GradientAngle degrees, turning clockwise from left-to-right (0) to
	/// top-to-bottom (90); the image's far corners along that line are 0 and 1.
	/// </summary>
	float Gradient_GetPos(kissImageShaderData shdr_data, Vector3 v)
	{
		float w = Mathf.Max(Width, 1);
		float h = Mathf.Max(Height, 1);
		float t;
		switch (shdr_data.GradientDir)
		{
			case kissImageData.GradientDirection.TopToBottom:
				t = 1f - v.y / h;
				break;
			case kissImageData.GradientDirection.BottomToTop:
				t = v.y / h;
				break;
			case kissImageData.GradientDirection.LeftToRight:
				t = v.x / w;
				break;
			case kissImageData.GradientDirection.RightToLeft:
				t = 1f - v.x / w;
				break;
			default:
				float dirX = Mathf.Cos(shdr_data.GradientAngle * 0.0174532924f);
				float dirY = -Mathf.Sin(shdr_data.GradientAngle * 0.0174532924f);
				t = ((v.x - w / 2f) * dirX + (v.y - h / 2f) * dirY) / (Mathf.Abs(w * dirX) + Mathf.Abs(h * dirY)) + 0.5f;
				break;
		}
		return Mathf.Clamp(t, 0f, 1f);
	}

	// ==== clipping ====
	// As UniqueClipping_Set_BL, each zone writes the clip edges in units of its own size; the
	// zone's position comes from its vertices, so a tiled zone's quads are placed right too.

	private void UniqueClipping_Set_B(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.B, meshData.BVerts, ref i);
	}

	private void UniqueClipping_Set_BR(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.BR, meshData.BRVerts, ref i);
	}

	private void UniqueClipping_Set_L(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.L, meshData.LVerts, ref i);
	}

	private void UniqueClipping_Set_M(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.M, meshData.MVerts, ref i);
	}

	private void UniqueClipping_Set_R(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.R, meshData.RVerts, ref i);
	}

	private void UniqueClipping_Set_TL(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.TL, meshData.TLVerts, ref i);
	}

	private void UniqueClipping_Set_T(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.T, meshData.TVerts, ref i);
	}

	private void UniqueClipping_Set_TR(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.TR, meshData.TRVerts, ref i);
	}

	private void SharedClipping_Set_BL(kissImage img, MeshData meshData, ref int i)
	{
		i = 0;
		Clipping_Set_Zone(img, MeshZone.BL, meshData.BLVerts, ref i);
	}

	private void SharedClipping_Set_B(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.B, meshData.BVerts, ref i);
	}

	private void SharedClipping_Set_BR(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.BR, meshData.BRVerts, ref i);
	}

	private void SharedClipping_Set_L(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.L, meshData.LVerts, ref i);
	}

	private void SharedClipping_Set_M(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.M, meshData.MVerts, ref i);
	}

	private void SharedClipping_Set_R(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.R, meshData.RVerts, ref i);
	}

	private void SharedClipping_Set_TL(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.TL, meshData.TLVerts, ref i);
	}

	private void SharedClipping_Set_T(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.T, meshData.TVerts, ref i);
	}

	private void SharedClipping_Set_TR(kissImage img, MeshData meshData, ref int i)
	{
		Clipping_Set_Zone(img, MeshZone.TR, meshData.TRVerts, ref i);
	}

	/// <summary>
	/// uv2 = the vertex's place in the zone (0..1 across it) plus the distance from the clipper's
	/// left/bottom edge to the zone; uv3 = the same place less the distance from the zone's far
	/// side to the clipper's right/top edge, so it passes 1 where the clipper ends. Both are turned
	/// by Rot.z about the pivot first, as in UniqueClipping_FillUV.
	/// </summary>
	private void Clipping_Set_Zone(kissImage img, MeshZone zone, int index_max, ref int i)
	{
		Rect area = Zone_GetArea(img.GetActiveImageData(), zone);
		clipInfo.img = img;
		clipInfo.onePixW = (area.width > 0) ? 1f / area.width : 0f;
		clipInfo.onePixH = (area.height > 0) ? 1f / area.height : 0f;
		clipInfo.clipPixL = (img.ClipTest.left + area.x) * clipInfo.onePixW;
		clipInfo.clipPixR = (-img.ClipTest.right - (Width - area.x - area.width)) * clipInfo.onePixW;
		clipInfo.clipPixB = (img.ClipTest.bottom + area.y) * clipInfo.onePixH;
		clipInfo.clipPixT = (-img.ClipTest.top - (Height - area.y - area.height)) * clipInfo.onePixH;
		clipInfo.pivotPixX = (img.Pivot.x - img.PivotOffset.x - area.x) * clipInfo.onePixW;
		clipInfo.pivotPixY = (img.Pivot.y - img.PivotOffset.y - area.y) * clipInfo.onePixH;
		clipInfo.index_max = index_max;
		clipInfo.prev_max = i;

		for (; i < clipInfo.index_max; i++)
		{
			clipInfo.uv2.x = (newVertices[i].x - area.x) * clipInfo.onePixW - clipInfo.pivotPixX;
			clipInfo.uv2.y = (newVertices[i].y - area.y) * clipInfo.onePixH - clipInfo.pivotPixY;
			clipInfo.uv3 = clipInfo.uv2;
			if (img.Rot.z != 0f)
			{
				clipInfo.uv2 = RotateV2(clipInfo.uv2, img.Rot.z);
				clipInfo.uv3 = clipInfo.uv2;
			}
			newUV2[i].x = clipInfo.uv2.x + clipInfo.pivotPixX + clipInfo.clipPixL;
			newUV2[i].y = clipInfo.uv2.y + clipInfo.pivotPixY + clipInfo.clipPixB;
			newUV3[i].x = clipInfo.uv3.x + clipInfo.pivotPixX + clipInfo.clipPixR;
			newUV3[i].y = clipInfo.uv3.y + clipInfo.pivotPixY + clipInfo.clipPixT;
		}
	}
}
