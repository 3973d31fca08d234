/*
 * Sets up the materials of the slice zones of a nine-slice image and the per-vertex clipping UVs
 * of its mesh. Each material update asks GetMaterialZoneVals for the zone's pixel rectangle in the
 * Normal state, selected by the zone's sliceZone. It then either maps that atlas rectangle
 * straight onto the quad (ScaleOffset) or spans the zone with the atlas and passes the rectangle
 * as _tileX1.._tileY2 bounds (TileOffset). The Material_Create_* methods call
 * Material_Create_First and then choose between the two from the zone's stored fill method.
 * Mesh_Verts_ApplyClipping fills newUV2/newUV3 through a chain of setters that share the clipInfo
 * field and a running vertex index, then copies both arrays onto the mesh.
 */
using UnityEngine;
using galneZo;

public partial class kissImageZone : MonoBehaviour
{
	/// <summary>
	/// Maps the zone's atlas rectangle onto the whole quad through the _MainTex scale and offset,
	/// and opens the tile bounds to the full 0..1 range. Any exception inside the try is caught and
	/// discarded, so the method returns without reporting it.
	/// </summary>
	public static void Material_Update_B_ScaleOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				// Caches the renderer on the zone, so later calls skip the GetComponent lookup.
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			// In the editor the shared material is edited, because Unity's .material would create
			// a per-renderer copy. At runtime .material is used, so each zone gets its own
			// instance and zones do not overwrite each other's scale and offset.
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					// With no atlas there is no texture size to divide by, so the material is left
					// as it was and only a warning naming the image is logged.
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					// Size of one atlas pixel in UV units; for a 256-pixel-wide atlas this is
					// 1/256.
					float pix_uv_X = 1f / (float)img.Atlas.width;
					float pix_uv_Y = 1f / (float)img.Atlas.height;
					kissState img_st = kissState.Normal;
					int wid = 0;
					int hei = 0;
					int x = 0;
					int y = 0;
					// Always reads the Normal state; the current state of the image plays no part
					// here.
					kissImageZone.GetMaterialZoneVals(img, imgBlock, img_st, ref x, ref y, ref wid, ref hei);
					// Scale is the rectangle's share of the atlas. Example: a 30x40 rectangle in a
					// 256x128 atlas gives (0.117, 0.3125).
					mat.SetTextureScale("_MainTex", new Vector2((float)wid / (float)img.Atlas.width, (float)hei / (float)img.Atlas.height));
					// The rectangle's y is measured from the atlas top and UV v runs from the
					// bottom, so v is flipped. Example: y=20, h=40, atlas height 128 gives v =
					// (128-20-40)/128 = 0.531; x=10 gives u = 10/256 = 0.039.
					mat.SetTextureOffset("_MainTex", new Vector2((float)x * pix_uv_X, (float)(img.Atlas.height - y - hei) * pix_uv_Y));
					// In scale mode the whole 0..1 range is passed as tile bounds.
					mat.SetFloat("_tileX1", 0f);
					mat.SetFloat("_tileX2", 1f);
					mat.SetFloat("_tileY1", 0f);
					mat.SetFloat("_tileY2", 1f);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Tile mode: the texture scale stretches the atlas to the zone's pixel size, the offset is
	/// zero, and the zone's atlas rectangle is sent as the four _tile* floats. All exceptions are
	/// swallowed, as in the scale variant.
	/// </summary>
	public static void Material_Update_B_TileOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					kissState st = kissState.Normal;
					int col_wid = 0;
					int col_hei = 0;
					int col_x = 0;
					int col_y = 0;
					// Rectangle of this zone in the Normal state, with padding removed and any
					// edge inset applied.
					kissImageZone.GetMaterialZoneVals(img, imgBlock, st, ref col_x, ref col_y, ref col_wid, ref col_hei);
					// Zone size in pixels divided by atlas size. Example: Width 100 on a 256 atlas
					// gives 0.39.
					float scaleX = (float)imgBlock.Width / (float)img.Atlas.width;
					float scaleY = (float)imgBlock.Height / (float)img.Atlas.height;
					// The atlas width cancels out, so the step equals 1/Width, one zone pixel. A
					// Width or Height of zero makes the step infinite.
					float tileStepX = 1f / ((float)img.Atlas.width * scaleX);
					float tileStepY = 1f / ((float)img.Atlas.height * scaleY);
					mat.SetTextureScale("_MainTex", new Vector2(scaleX, scaleY));
					mat.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					// Left and right bounds are the rectangle's x and x+width counted in zone
					// pixels. Example: Width 100, col_x 10, col_wid 30 gives 0.1 and 0.4.
					mat.SetFloat("_tileX1", tileStepX * (float)col_x);
					mat.SetFloat("_tileX2", tileStepX * (float)(col_x + col_wid));
					// Vertical bounds use the flipped y, as the scale variant does. Example: atlas
					// height 128, col_y 20, col_hei 40, Height 50 gives Y1 = 68/50 = 1.36 and Y2 =
					// 108/50 = 2.16.
					mat.SetFloat("_tileY1", tileStepY * (float)(img.Atlas.height - col_y - col_hei));
					mat.SetFloat("_tileY2", tileStepY * (float)(img.Atlas.height - col_y));
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Scale/offset mapping for a zone created through Material_Create_L. The zone's own sliceZone
	/// selects the rectangle, so the body matches the B variant.
	/// </summary>
	public static void Material_Update_L_ScaleOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					float pix_uv_X = 1f / (float)img.Atlas.width;
					float pix_uv_Y = 1f / (float)img.Atlas.height;
					kissState img_st = kissState.Normal;
					int wid = 0;
					int hei = 0;
					int x = 0;
					int y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, img_st, ref x, ref y, ref wid, ref hei);
					mat.SetTextureScale("_MainTex", new Vector2((float)wid / (float)img.Atlas.width, (float)hei / (float)img.Atlas.height));
					mat.SetTextureOffset("_MainTex", new Vector2((float)x * pix_uv_X, (float)(img.Atlas.height - y - hei) * pix_uv_Y));
					mat.SetFloat("_tileX1", 0f);
					mat.SetFloat("_tileX2", 1f);
					mat.SetFloat("_tileY1", 0f);
					mat.SetFloat("_tileY2", 1f);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Tile-mode mapping for a zone created through Material_Create_L; the _tile* bounds come from
	/// that zone's rectangle.
	/// </summary>
	public static void Material_Update_L_TileOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					kissState st = kissState.Normal;
					int col_wid = 0;
					int col_hei = 0;
					int col_x = 0;
					int col_y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, st, ref col_x, ref col_y, ref col_wid, ref col_hei);
					float scaleX = (float)imgBlock.Width / (float)img.Atlas.width;
					float scaleY = (float)imgBlock.Height / (float)img.Atlas.height;
					float tileStepX = 1f / ((float)img.Atlas.width * scaleX);
					float tileStepY = 1f / ((float)img.Atlas.height * scaleY);
					mat.SetTextureScale("_MainTex", new Vector2(scaleX, scaleY));
					mat.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					mat.SetFloat("_tileX1", tileStepX * (float)col_x);
					mat.SetFloat("_tileX2", tileStepX * (float)(col_x + col_wid));
					mat.SetFloat("_tileY1", tileStepY * (float)(img.Atlas.height - col_y - col_hei));
					mat.SetFloat("_tileY2", tileStepY * (float)(img.Atlas.height - col_y));
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Scale/offset mapping used by Material_Create_R for the zone it is given.
	/// </summary>
	public static void Material_Update_R_ScaleOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					float pix_uv_X = 1f / (float)img.Atlas.width;
					float pix_uv_Y = 1f / (float)img.Atlas.height;
					kissState img_st = kissState.Normal;
					int wid = 0;
					int hei = 0;
					int x = 0;
					int y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, img_st, ref x, ref y, ref wid, ref hei);
					mat.SetTextureScale("_MainTex", new Vector2((float)wid / (float)img.Atlas.width, (float)hei / (float)img.Atlas.height));
					mat.SetTextureOffset("_MainTex", new Vector2((float)x * pix_uv_X, (float)(img.Atlas.height - y - hei) * pix_uv_Y));
					mat.SetFloat("_tileX1", 0f);
					mat.SetFloat("_tileX2", 1f);
					mat.SetFloat("_tileY1", 0f);
					mat.SetFloat("_tileY2", 1f);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Tile-mode mapping used by Material_Create_R; the same arithmetic as the other tile variants,
	/// applied to that zone's rectangle.
	/// </summary>
	public static void Material_Update_R_TileOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					kissState st = kissState.Normal;
					int col_wid = 0;
					int col_hei = 0;
					int col_x = 0;
					int col_y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, st, ref col_x, ref col_y, ref col_wid, ref col_hei);
					float scaleX = (float)imgBlock.Width / (float)img.Atlas.width;
					float scaleY = (float)imgBlock.Height / (float)img.Atlas.height;
					float tileStepX = 1f / ((float)img.Atlas.width * scaleX);
					float tileStepY = 1f / ((float)img.Atlas.height * scaleY);
					mat.SetTextureScale("_MainTex", new Vector2(scaleX, scaleY));
					mat.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					mat.SetFloat("_tileX1", tileStepX * (float)col_x);
					mat.SetFloat("_tileX2", tileStepX * (float)(col_x + col_wid));
					mat.SetFloat("_tileY1", tileStepY * (float)(img.Atlas.height - col_y - col_hei));
					mat.SetFloat("_tileY2", tileStepY * (float)(img.Atlas.height - col_y));
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns through the ref arguments the pixel rectangle of the zone's slice in state st. The
	/// static padLeft/padTop are subtracted from the position. Floats are truncated to int. The
	/// four corners come back unchanged. Left and Right are inset by one pixel at the top and
	/// bottom, Top and Bottom by one pixel at each side, and Middle on all four sides. Example:
	/// rc_Top at x=16, width=32 gives x = 16-padLeft+1, w = 30.
	/// </summary>
	public static void GetMaterialZoneVals(kissImage img, kissImageZone imgZone, kissState st, ref int x, ref int y, ref int w, ref int h)
	{
		switch (imgZone.sliceZone)
		{
			case kissImage.SliceZone.BottomLeft:
				w = (int)img.StateData[(int)st].rc_BottomLeft.width;
				h = (int)img.StateData[(int)st].rc_BottomLeft.height;
				x = (int)img.StateData[(int)st].rc_BottomLeft.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_BottomLeft.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.Left:
				w = (int)img.StateData[(int)st].rc_Left.width;
				// Height shrinks by 2 and y moves down by 1, which drops one pixel row at each end
				// of the stretched edge.
				h = (int)img.StateData[(int)st].rc_Left.height - 2;
				x = (int)img.StateData[(int)st].rc_Left.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_Left.y - kissImageZone.padTop + 1;
				return;
			case kissImage.SliceZone.TopLeft:
				w = (int)img.StateData[(int)st].rc_TopLeft.width;
				h = (int)img.StateData[(int)st].rc_TopLeft.height;
				x = (int)img.StateData[(int)st].rc_TopLeft.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_TopLeft.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.Top:
				w = (int)img.StateData[(int)st].rc_Top.width - 2;
				h = (int)img.StateData[(int)st].rc_Top.height;
				x = (int)img.StateData[(int)st].rc_Top.x - kissImageZone.padLeft + 1;
				y = (int)img.StateData[(int)st].rc_Top.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.TopRight:
				w = (int)img.StateData[(int)st].rc_TopRight.width;
				h = (int)img.StateData[(int)st].rc_TopRight.height;
				x = (int)img.StateData[(int)st].rc_TopRight.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_TopRight.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.Right:
				w = (int)img.StateData[(int)st].rc_Right.width;
				h = (int)img.StateData[(int)st].rc_Right.height - 2;
				x = (int)img.StateData[(int)st].rc_Right.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_Right.y - kissImageZone.padTop + 1;
				return;
			case kissImage.SliceZone.BottomRight:
				w = (int)img.StateData[(int)st].rc_BottomRight.width;
				h = (int)img.StateData[(int)st].rc_BottomRight.height;
				x = (int)img.StateData[(int)st].rc_BottomRight.x - kissImageZone.padLeft;
				y = (int)img.StateData[(int)st].rc_BottomRight.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.Bottom:
				w = (int)img.StateData[(int)st].rc_Bottom.width - 2;
				h = (int)img.StateData[(int)st].rc_Bottom.height;
				x = (int)img.StateData[(int)st].rc_Bottom.x - kissImageZone.padLeft + 1;
				y = (int)img.StateData[(int)st].rc_Bottom.y - kissImageZone.padTop;
				return;
			case kissImage.SliceZone.Middle:
				w = (int)img.StateData[(int)st].rc_Middle.width - 2;
				h = (int)img.StateData[(int)st].rc_Middle.height - 2;
				x = (int)img.StateData[(int)st].rc_Middle.x - kissImageZone.padLeft + 1;
				y = (int)img.StateData[(int)st].rc_Middle.y - kissImageZone.padTop + 1;
				return;
		}
		// Reached only when sliceZone matches none of the nine cases. The ref values then keep
		// what the caller passed in, which is zero for every caller here.
		Debug.Log("execution should never see this. Investigate!");
	}

	/// <summary>
	/// Sets up the top zone's material. It first calls Material_Create_First, then stores the
	/// Normal state's top fill method on the zone. Tile chooses the tile mapping; any other value
	/// falls back to scale/offset.
	/// </summary>
	public static void Material_Create_T(kissImage img, kissImageZone imgZone)
	{
		kissImageZone.Material_Create_First(img, imgZone, true);
		// Storing fillMethod on the zone records which mapping was last applied.
		imgZone.fillMethod = img.StateData[(int)kissState.Normal].ts_Top;
		if (imgZone.fillMethod == kissImageData.FillMethod.Tile)
		{
			kissImageZone.Material_Update_T_TileOffset(img, imgZone);
			return;
		}
		kissImageZone.Material_Update_T_ScaleOffset(img, imgZone);
	}

	/// <summary>
	/// Scale/offset mapping used by Material_Create_T for a non-tiling top zone.
	/// </summary>
	public static void Material_Update_T_ScaleOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					float pix_uv_X = 1f / (float)img.Atlas.width;
					float pix_uv_Y = 1f / (float)img.Atlas.height;
					kissState img_st = kissState.Normal;
					int wid = 0;
					int hei = 0;
					int x = 0;
					int y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, img_st, ref x, ref y, ref wid, ref hei);
					mat.SetTextureScale("_MainTex", new Vector2((float)wid / (float)img.Atlas.width, (float)hei / (float)img.Atlas.height));
					mat.SetTextureOffset("_MainTex", new Vector2((float)x * pix_uv_X, (float)(img.Atlas.height - y - hei) * pix_uv_Y));
					mat.SetFloat("_tileX1", 0f);
					mat.SetFloat("_tileX2", 1f);
					mat.SetFloat("_tileY1", 0f);
					mat.SetFloat("_tileY2", 1f);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Tile mapping used by Material_Create_T when the top fill method is Tile.
	/// </summary>
	public static void Material_Update_T_TileOffset(kissImage img, kissImageZone imgBlock)
	{
		try
		{
			MeshRenderer meshRend = imgBlock.mesh_rend;
			if (meshRend == null)
			{
				meshRend = (imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>());
			}
			Material mat = null;
			if (Application.isEditor)
			{
				mat = meshRend.sharedMaterial;
			}
			else
			{
				mat = meshRend.material;
			}
			if (meshRend != null && mat != null)
			{
				if (img.Atlas == null)
				{
					Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img);
				}
				else
				{
					kissState st = kissState.Normal;
					int col_wid = 0;
					int col_hei = 0;
					int col_x = 0;
					int col_y = 0;
					kissImageZone.GetMaterialZoneVals(img, imgBlock, st, ref col_x, ref col_y, ref col_wid, ref col_hei);
					float scaleX = (float)imgBlock.Width / (float)img.Atlas.width;
					float scaleY = (float)imgBlock.Height / (float)img.Atlas.height;
					float tileStepX = 1f / ((float)img.Atlas.width * scaleX);
					float tileStepY = 1f / ((float)img.Atlas.height * scaleY);
					mat.SetTextureScale("_MainTex", new Vector2(scaleX, scaleY));
					mat.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					mat.SetFloat("_tileX1", tileStepX * (float)col_x);
					mat.SetFloat("_tileX2", tileStepX * (float)(col_x + col_wid));
					mat.SetFloat("_tileY1", tileStepY * (float)(img.Atlas.height - col_y - col_hei));
					mat.SetFloat("_tileY2", tileStepY * (float)(img.Atlas.height - col_y));
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Same flow as Material_Create_T, driven by the Normal state's ts_Left fill method.
	/// </summary>
	public static void Material_Create_L(kissImage img, kissImageZone imgZone)
	{
		kissImageZone.Material_Create_First(img, imgZone, true);
		imgZone.fillMethod = img.StateData[(int)kissState.Normal].ts_Left;
		if (imgZone.fillMethod == kissImageData.FillMethod.Tile)
		{
			kissImageZone.Material_Update_L_TileOffset(img, imgZone);
			return;
		}
		kissImageZone.Material_Update_L_ScaleOffset(img, imgZone);
	}

	/// <summary>
	/// Same flow as Material_Create_T, driven by ts_Right.
	/// </summary>
	public static void Material_Create_R(kissImage img, kissImageZone imgZone)
	{
		kissImageZone.Material_Create_First(img, imgZone, true);
		imgZone.fillMethod = img.StateData[(int)kissState.Normal].ts_Right;
		if (imgZone.fillMethod == kissImageData.FillMethod.Tile)
		{
			kissImageZone.Material_Update_R_TileOffset(img, imgZone);
			return;
		}
		kissImageZone.Material_Update_R_ScaleOffset(img, imgZone);
	}

	/// <summary>
	/// Same flow as Material_Create_T for the middle zone, driven by ts_Middle.
	/// </summary>
	public static void Material_Create_M(kissImage img, kissImageZone imgZone)
	{
		kissImageZone.Material_Create_First(img, imgZone, true);
		imgZone.fillMethod = img.StateData[(int)kissState.Normal].ts_Middle;
		if (imgZone.fillMethod == kissImageData.FillMethod.Tile)
		{
			kissImageZone.Material_Update_M_TileOffset(img, imgZone);
			return;
		}
		kissImageZone.Material_Update_M_ScaleOffset(img, imgZone);
	}

	/// <summary>
	/// Recomputes the clipping UV channels for every vertex and writes them to the mesh. The
	/// running index i is passed by reference through nine setters, in order from the bottom row
	/// (BL, B, BR) to the top row (TL, T, TR). The order matters because each setter continues from
	/// where the previous one left i.
	/// </summary>
	public void Mesh_Verts_ApplyClipping(kissImage img)
	{
		int i = 0;
		// The UV buffers must line up one to one with the vertex array. If they are empty or
		// mismatched, the image's mesh is rebuilt and "err" is logged before any writing.
		if (this.newUV2.Length == 0 || this.newUV2.Length != this.newVertices.Length)
		{
			img.UpdateMesh();
			Debug.Log("err", img);
		}
		// The Unique setters run for the Unique vertex type; every other vertex type goes through
		// the Shared setters.
		if (img.VertType == kissImage.MeshVertType.Unique)
		{
			this.UniqueClipping_Set_BL(img, this.meshData, ref i);
			this.UniqueClipping_Set_B(img, this.meshData, ref i);
			this.UniqueClipping_Set_BR(img, this.meshData, ref i);
			this.UniqueClipping_Set_L(img, this.meshData, ref i);
			this.UniqueClipping_Set_M(img, this.meshData, ref i);
			this.UniqueClipping_Set_R(img, this.meshData, ref i);
			this.UniqueClipping_Set_TL(img, this.meshData, ref i);
			this.UniqueClipping_Set_T(img, this.meshData, ref i);
			this.UniqueClipping_Set_TR(img, this.meshData, ref i);
		}
		else
		{
			this.SharedClipping_Set_BL(img, this.meshData, ref i);
			this.SharedClipping_Set_B(img, this.meshData, ref i);
			this.SharedClipping_Set_BR(img, this.meshData, ref i);
			this.SharedClipping_Set_L(img, this.meshData, ref i);
			this.SharedClipping_Set_M(img, this.meshData, ref i);
			this.SharedClipping_Set_R(img, this.meshData, ref i);
			this.SharedClipping_Set_TL(img, this.meshData, ref i);
			this.SharedClipping_Set_T(img, this.meshData, ref i);
			this.SharedClipping_Set_TR(img, this.meshData, ref i);
		}
		// Falls back to the MeshFilter's shared mesh when no mesh is cached in meshData.
		if (this.meshData.mesh == null)
		{
			this.meshData.mesh = base.GetComponent<MeshFilter>().sharedMesh;
		}
		// Checks the buffer lengths again after the setters, before the arrays are assigned to the
		// mesh.
		if (this.newUV2.Length == 0 || this.newUV2.Length != this.newVertices.Length)
		{
			img.UpdateMesh();
			Debug.Log("err", img);
		}
		// Assigning uv2 and uv3 hands both arrays to the mesh; without a mesh, the computed UVs
		// stay only in newUV2/newUV3.
		if (this.meshData.mesh != null)
		{
			this.meshData.mesh.uv2 = this.newUV2;
			this.meshData.mesh.uv3 = this.newUV3;
		}
	}

	/// <summary>
	/// Starts the chain for the bottom-left block. It fills clipInfo with this image's clip edges
	/// and pivot, expressed in units of one bottom-left zone pixel, resets i to 0, and writes the
	/// UVs for vertices 0..BLVerts-1.
	/// </summary>
	private void UniqueClipping_Set_BL(kissImage img, MeshData meshData, ref int i)
	{
		this.clipInfo.img = img;
		this.clipInfo.colsPerRow = 2;
		// The current state's data is used unless its stateReUse is ReuseNormalInfo; in that case the Normal
		// state is used instead.
		kissImageData imgData = img.StateData[(int)img.CurrentState];
		if (imgData.stateReUse == kissUtility.StateInfoReUsage.ReuseNormalInfo)
		{
			imgData = img.StateData[(int)kissState.Normal];
		}
		// Sizes of the opposite corners, used below to move the right and top clip edges into this
		// corner's coordinate space.
		int width = (int)imgData.rc_BottomRight.width;
		int height = (int)imgData.rc_TopLeft.height;
		// One pixel of the bottom-left rectangle in its own 0..1 range; for a width of 10 this is
		// 0.1. A zero width or height gives infinity here.
		this.clipInfo.onePixW = 1f / imgData.rc_BottomLeft.width;
		this.clipInfo.onePixH = 1f / imgData.rc_BottomLeft.height;
		float clipL = img.ClipTest.left;
		float clipB = img.ClipTest.bottom;
		// Right and top clip distances are measured from across the whole image: past the far
		// corner and the centre span. Example: right clip 0, BR width 10, centre width 80 gives
		// clipR = -90.
		float clipR = -img.ClipTest.right - (float)width - meshData.ActualCenterWidth;
		float clipT = -img.ClipTest.top - (float)height - meshData.ActualMiddleHeight;
		// Converts clip pixels into the corner's units. Example: left clip 5 with onePixW 0.1
		// gives 0.5; clipR -90 gives -9.
		this.clipInfo.clipPixL = clipL * this.clipInfo.onePixW;
		this.clipInfo.clipPixR = clipR * this.clipInfo.onePixW;
		this.clipInfo.clipPixB = clipB * this.clipInfo.onePixH;
		this.clipInfo.clipPixT = clipT * this.clipInfo.onePixH;
		// index_max ends this block's vertex range. prev_max is its start, so row and column are
		// counted from 0 inside the block.
		this.clipInfo.index_max = meshData.BLVerts;
		this.clipInfo.prev_max = 0;
		i = 0;
		// Pivot position in the same per-pixel units, so rotation in FillUV turns about the pivot.
		this.clipInfo.pivotPixX = (this.clipInfo.img.Pivot.x - this.clipInfo.img.PivotOffset.x) * this.clipInfo.onePixW;
		this.clipInfo.pivotPixY = (this.clipInfo.img.Pivot.y - this.clipInfo.img.PivotOffset.y) * this.clipInfo.onePixH;
		// Leaves i at BLVerts for the next setter in the chain.
		this.UniqueClipping_FillUV(ref i);
	}

	/// <summary>
	/// For each vertex from i up to clipInfo.index_max, builds a uv2 pair from the left/bottom clip
	/// values and a uv3 pair from the right/top values. newUV2 and newUV3 must hold at least
	/// index_max entries.
	/// </summary>
	private void UniqueClipping_FillUV(ref int i)
	{
		while (i < this.clipInfo.index_max)
		{
			// Vertices run in rows of colsPerRow. With colsPerRow 2, offsets 0,1,2,3 map to
			// (col,row) (0,0), (1,0), (0,1), (1,1).
			this.clipInfo.row = (i - this.clipInfo.prev_max) / this.clipInfo.colsPerRow;
			this.clipInfo.col = (i - this.clipInfo.prev_max) % this.clipInfo.colsPerRow;
			// Even columns sit on the 0 edge and odd columns on the 1 edge. The pivot is
			// subtracted so that the rotation below turns about it.
			if (this.clipInfo.col % 2 == 0)
			{
				this.clipInfo.uv2.x = 0f - this.clipInfo.pivotPixX;
				this.clipInfo.uv3.x = 0f - this.clipInfo.pivotPixX;
			}
			else
			{
				this.clipInfo.uv2.x = 1f - this.clipInfo.pivotPixX;
				this.clipInfo.uv3.x = 1f - this.clipInfo.pivotPixX;
			}
			if (this.clipInfo.row % 2 == 0)
			{
				this.clipInfo.uv2.y = 0f - this.clipInfo.pivotPixY;
				this.clipInfo.uv3.y = 0f - this.clipInfo.pivotPixY;
			}
			else
			{
				this.clipInfo.uv2.y = 1f - this.clipInfo.pivotPixY;
				this.clipInfo.uv3.y = 1f - this.clipInfo.pivotPixY;
			}
			// Rotation is skipped when the image's z rotation is exactly 0.
			if (this.clipInfo.img.Rot.z != 0f)
			{
				this.clipInfo.uv2 = this.RotateV2(this.clipInfo.uv2, this.clipInfo.img.Rot.z);
				this.clipInfo.uv3 = this.RotateV2(this.clipInfo.uv3, this.clipInfo.img.Rot.z);
			}
			// The pivot is added back to undo the shift, and the clip offset is applied:
			// left/bottom go into uv2, right/top into uv3.
			if (this.clipInfo.col % 2 == 0)
			{
				this.clipInfo.uv2.x = this.clipInfo.uv2.x + this.clipInfo.pivotPixX + this.clipInfo.clipPixL;
				this.clipInfo.uv3.x = this.clipInfo.uv3.x + this.clipInfo.pivotPixX + this.clipInfo.clipPixR;
			}
			else
			{
				this.clipInfo.uv2.x = this.clipInfo.uv2.x + this.clipInfo.pivotPixX + this.clipInfo.clipPixL;
				this.clipInfo.uv3.x = this.clipInfo.uv3.x + this.clipInfo.pivotPixX + this.clipInfo.clipPixR;
			}
			if (this.clipInfo.row % 2 == 0)
			{
				this.clipInfo.uv2.y = this.clipInfo.uv2.y + this.clipInfo.pivotPixY + this.clipInfo.clipPixB;
				this.clipInfo.uv3.y = this.clipInfo.uv3.y + this.clipInfo.pivotPixY + this.clipInfo.clipPixT;
			}
			else
			{
				this.clipInfo.uv2.y = this.clipInfo.uv2.y + this.clipInfo.pivotPixY + this.clipInfo.clipPixB;
				this.clipInfo.uv3.y = this.clipInfo.uv3.y + this.clipInfo.pivotPixY + this.clipInfo.clipPixT;
			}
			// Only x and y of each entry are overwritten.
			this.newUV2[i].x = this.clipInfo.uv2.x;
			this.newUV2[i].y = this.clipInfo.uv2.y;
			this.newUV3[i].x = this.clipInfo.uv3.x;
			this.newUV3[i].y = this.clipInfo.uv3.y;
			i++;
		}
	}

	/// <summary>
	/// Rotates a 2D vector counter-clockwise by angle degrees about the origin. Example: (1,0) at
	/// 90 gives about (0,1).
	/// </summary>
	private Vector2 RotateV2(Vector2 input, float angle)
	{
		// Degrees-to-radians factor, the value of Mathf.Deg2Rad.
		float cos = Mathf.Cos(angle * 0.0174532924f);
		float sin = Mathf.Sin(angle * 0.0174532924f);
		return new Vector2(input.x * cos - input.y * sin, input.x * sin + input.y * cos);
	}

	/// <summary>
	/// Moves the point so the pivot is at the origin, rotates it by the Euler angles in degrees,
	/// then moves it back.
	/// </summary>
	private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angle)
	{
		Vector3 vector = point - pivot;
		// Quaternion.Euler applies the z, x and y rotations in Unity's fixed order, so the result
		// can differ from rotating about each axis separately in another order.
		vector = Quaternion.Euler(angle) * vector;
		point = vector + pivot;
		return point;
	}

	/// <summary>
	/// Works out the four world-space corners of a 2D box collider: the collider's size halved and
	/// scaled by the transform's local scale, rotated by the transform's Euler angles, then placed
	/// at the transform's world origin.
	/// </summary>
	private void GetBoxCorners(BoxCollider2D boxC)
	{
		Transform transform = boxC.transform;
		Vector3 position = transform.TransformPoint(0f, 0f, 0f);
		// Half extents along the transform's own axes. Example: size (2,1) with local scale (3,3)
		// gives (3, 1.5).
		Vector2 halfExtents = new Vector2(boxC.size.x * transform.localScale.x * 0.5f, boxC.size.y * transform.localScale.y * 0.5f);
		Vector3 bottomLeft = new Vector2(-halfExtents.x, -halfExtents.y);
		Vector3 topLeft = new Vector2(-halfExtents.x, halfExtents.y);
		Vector3 bottomRight = new Vector2(halfExtents.x, -halfExtents.y);
		Vector3 topRight = new Vector2(halfExtents.x, halfExtents.y);
		// Each corner is rotated about the zero vector, since the corners are still relative to
		// the box centre at this point.
		bottomLeft = this.RotatePointAroundPivot(bottomLeft, Vector3.zero, transform.eulerAngles);
		topLeft = this.RotatePointAroundPivot(topLeft, Vector3.zero, transform.eulerAngles);
		bottomRight = this.RotatePointAroundPivot(bottomRight, Vector3.zero, transform.eulerAngles);
		topRight = this.RotatePointAroundPivot(topRight, Vector3.zero, transform.eulerAngles);
		// Adding the transform's world position gives the final corner positions.
		bottomLeft = position + bottomLeft;
		topLeft = position + topLeft;
		bottomRight = position + bottomRight;
		topRight = position + topRight;
	}
}
