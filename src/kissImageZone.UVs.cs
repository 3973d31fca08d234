/*
 * Fills the newUV array with texture coordinates for a mesh built from separate regions (middle,
 * right, top-left, top, top-right, plus the bottom, left and corner pieces handled by the
 * per-vertex helpers), taking each region's source rectangle from the image's active data. Each
 * ReAssign method turns one rectangle into a UV box (uvX1..uvX2 by uvY1..uvY2) stored on MeshData.
 * It then advances a ref counter i up to that region's end count, deriving each vertex's row and
 * column from its offset past the previous region's end. The offsets chain the regions: the middle
 * begins at LVerts, then right, top-left, top and top-right each begin where the one before ends,
 * so i must be carried through in that order. The per-vertex Set helpers choose a box edge from
 * row and column parity and, for tiled fills, pull the last tile's edge in. MeshData's uvX, uvY
 * and lastRow carry state from one vertex to the next, so vertices must be visited in ascending
 * order.
 */
using UnityEngine;

using galneZo;
	public partial class kissImageZone : MonoBehaviour {

		// ==== shared uvs ====

		public void SharedUV1_ReAssign_M(kissImage img, MeshData meshData, ref int i) {
			// Each quad gets its own pair of vertices in both directions, so a middle block three
			// quads wide holds six vertices per row.
			meshData.colsPerRow = meshData.quadsMiddleCols * 2;
			meshData.rowsPerCol = meshData.quadsCenterRows * 2;

			// With lastRow starting at 0, the first vertex of row 0 does not trigger the helper's
			// start-of-row reset. uvX is set to uvX1 below anyway, so that vertex still gets the
			// left edge.
			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcM = imgData.rc_Middle;
			// Both x edges are inset by 1 + AntiAlias_UVOffset_Hori pixels, so sampling stays
			// inside the slice. Example: rcM.x 10, width 20, offset 0, padLeft 0 and onePixW 1/64
			// give uvX1 = 11/64 and uvX2 = 29/64.
			meshData.uvX1 = (meshData.onePixW * (rcM.x + (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcM.x + rcM.width - (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX = meshData.uvX1;
			// uvY1 comes from the rectangle's far y edge and uvY2 from its near edge. Each is
			// inset by 1 + AntiAlias_UVOffset_Vert and passed through getY before scaling by
			// onePixH.
			meshData.uvY1 = (meshData.onePixH * getY(img, rcM.y + rcM.height - (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcM.y + (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY = meshData.uvY1;
			// Because i is passed by ref, it equals MVerts on return and the next region's pass
			// continues from there. If i is already at or past MVerts, nothing is written.
			for (; i < meshData.MVerts; i++) {
				// Offsets are counted from LVerts, where the preceding block ends. Example:
				// colsPerRow 6 and i = LVerts + 7 give row 1, column 1.
				var row = (i - meshData.LVerts) / meshData.colsPerRow;
				var col = (i - meshData.LVerts) % meshData.colsPerRow;
				// The helper reads the class's meshData member, not this parameter, so the box set
				// above reaches it only when the caller passes that same object.
				SharedUV1_Set_M(img, imgData, i, row, col);
				// lastRow is updated after the helper runs, so the helper sees row != lastRow
				// exactly on the first vertex of each new row.
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV12_ReAssign_M(kissImage img, MeshData meshData, ref int i) {
			// Neighbouring quads share edge vertices here, so a row holds one vertex per visible
			// or hidden quad instead of two per quad.
			meshData.colsPerRow = meshData.quadsMiddleCols + meshData.quadsMiddleColsHidden;
			meshData.rowsPerCol = meshData.quadsCenterRows + meshData.quadsCenterRowsHidden;

			var imgData = img.GetActiveImageData();
			var rcM = imgData.rc_Middle;
			// -1 matches no real row, so the helper's start-of-row handling also fires on the very
			// first vertex.
			meshData.lastRow = - 1;
			meshData.uvX1 = (meshData.onePixW * (rcM.x + (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcM.x + rcM.width - (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcM.y + rcM.height - (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcM.y + (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.MVerts; i++) {
				var row = (i - meshData.LVerts) / meshData.colsPerRow;
				var col = (i - meshData.LVerts) % meshData.colsPerRow;
				SharedMost_UV1_Set_M(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void UniqueUV1_ReAssign_R(kissImage img, MeshData meshData, ref int i) {
			// The right column is one quad wide with unshared vertices: two per row and two rows
			// per quad.
			meshData.colsPerRow = 2;
			meshData.rowsPerCol = meshData.quadsRight * 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcR = imgData.rc_Right;

			var rbHeight = (int) imgData.rc_BottomRight.height;
			var rtHeight = (int) imgData.rc_TopRight.height;
			// The column sits flush with the zone's right edge, just above the bottom-right
			// corner. Example: Width 100 and rcR.width 12 give xPos 88, and yPos equals the
			// bottom-right piece's height.
			meshData.xPos = Width - (int) rcR.width;
			meshData.yPos = rbHeight;

			// x spans the full rectangle width with no inset.
			meshData.uvX1 = (meshData.onePixW * (rcR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcR.x + rcR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			// The far y edge is inset by one pixel. The near edge is inset by one pixel and then
			// pushed out by AntiAlias_QuadOverlap pixels.
			meshData.uvY1 = (meshData.onePixH * getY(img, rcR.y + rcR.height - 1 - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcR.y + 1 - padTop - img.AntiAlias_QuadOverlap));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.RVerts; i++) {
				// Counting starts at MVerts, so this pass must follow the middle block's.
				var row = (i - meshData.MVerts) / meshData.colsPerRow;
				var col = (i - meshData.MVerts) % meshData.colsPerRow;
				UniqueUV1_Set_R(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV1_ReAssign_R(kissImage img, MeshData meshData, ref int i) {
			meshData.colsPerRow = 2;
			meshData.rowsPerCol = meshData.quadsRight * 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcR = imgData.rc_Right;

			var rbHeight = (int) imgData.rc_BottomRight.height;
			var rtHeight = (int) imgData.rc_TopRight.height;
			meshData.xPos = Width - (int) rcR.width;
			meshData.yPos = rbHeight;

			meshData.uvX1 = (meshData.onePixW * (rcR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcR.x + rcR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			// Both y edges are inset by 1 + AntiAlias_UVOffset_Vert, while x keeps the full width.
			meshData.uvY1 = (meshData.onePixH * getY(img, rcR.y + rcR.height - (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcR.y + (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.RVerts; i++) {
				var row = (i - meshData.MVerts) / meshData.colsPerRow;
				var col = (i - meshData.MVerts) % meshData.colsPerRow;
				SharedUV1_Set_R(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV12_ReAssign_R(kissImage img, MeshData meshData, ref int i) {
			// One vertex per row: consecutive right-column rows share vertices, giving quadsRight
			// + quadsRightHidden rows in all.
			meshData.colsPerRow = 1;
			meshData.rowsPerCol = meshData.quadsRight + meshData.quadsRightHidden;

			var imgData = img.GetActiveImageData();
			var rcR = imgData.rc_Right;

			var rbHeight = (int) imgData.rc_BottomRight.height;
			var rtHeight = (int) imgData.rc_TopRight.height;
			meshData.xPos = Width - (int) rcR.width;
			meshData.yPos = rbHeight;

			meshData.lastRow = - 1;
			meshData.uvX1 = (meshData.onePixW * (rcR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcR.x + rcR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcR.y + rcR.height - (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcR.y + (1 + img.AntiAlias_UVOffset_Vert) - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.RVerts; i++) {
				var row = (i - meshData.MVerts) / meshData.colsPerRow;
				var col = (i - meshData.MVerts) % meshData.colsPerRow;
				SharedMost_UV1_Set_R(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void UniqueUV1_ReAssign_TL(kissImage img, MeshData meshData, ref int i) {
			// Corners always use two vertices per row in these passes. rowsPerCol is not touched
			// here.
			meshData.colsPerRow = 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTL = imgData.rc_TopLeft;
			meshData.uvX1 = (meshData.onePixW * (rcTL.x - padLeft));
			// The right edge is stretched past the corner rectangle by AntiAlias_QuadOverlap
			// pixels. The unique top-left box gets no inset on any edge.
			meshData.uvX2 = (meshData.onePixW * (rcTL.x + rcTL.width - padLeft + img.AntiAlias_QuadOverlap));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTL.y + rcTL.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTL.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TLVerts; i++) {
				// Offsets start at RVerts, so this pass follows the right column's.
				var row = (i - meshData.RVerts) / meshData.colsPerRow;
				var col = (i - meshData.RVerts) % meshData.colsPerRow;
				UniqueUV1_Set_TL(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV1_ReAssign_TL(kissImage img, MeshData meshData, ref int i) {
			meshData.colsPerRow = 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTL = imgData.rc_TopLeft;
			meshData.uvX1 = (meshData.onePixW * (rcTL.x - padLeft));
			// The shared variant covers exactly the corner rectangle, with no overlap term.
			meshData.uvX2 = (meshData.onePixW * (rcTL.x + rcTL.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTL.y + rcTL.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTL.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TLVerts; i++) {
				var row = (i - meshData.RVerts) / meshData.colsPerRow;
				var col = (i - meshData.RVerts) % meshData.colsPerRow;
				SharedUV1_Set_TL(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV12_ReAssign_TL(kissImage img, MeshData meshData, ref int i) {
			// Unlike the R and TR shared-12 passes, which drop to one vertex per row, this keeps
			// two.
			meshData.colsPerRow = 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTL = imgData.rc_TopLeft;
			meshData.uvX1 = (meshData.onePixW * (rcTL.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcTL.x + rcTL.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTL.y + rcTL.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTL.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TLVerts; i++) {
				var row = (i - meshData.RVerts) / meshData.colsPerRow;
				var col = (i - meshData.RVerts) % meshData.colsPerRow;
				SharedMost_UV1_Set_TL(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void UniqueUV1_ReAssign_T(kissImage img, MeshData meshData, ref int i) {
			// The unique and shared-1 top passes both use two vertices per quad across one row
			// band.
			meshData.colsPerRow = meshData.quadsTop * 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcT = imgData.rc_Top;
			_ = imgData.rc_TopLeft.width;
			_ = imgData.rc_TopRight.width;
			// A fixed one-pixel inset is used at each end, and then the right end gains
			// AntiAlias_QuadOverlap. Example: rcT.x 4, width 16 and overlap 1 give a pixel span of
			// 5 to 20 before padLeft is removed.
			meshData.uvX1 = (meshData.onePixW * (rcT.x + 1 - padLeft));

			meshData.uvX2 = (meshData.onePixW * (rcT.x + rcT.width - 1 - padLeft + img.AntiAlias_QuadOverlap));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcT.y + rcT.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcT.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TVerts; i++) {
				// Offsets start at TLVerts, so the top pass follows the top-left corner's.
				var row = (i - meshData.TLVerts) / meshData.colsPerRow;
				var col = (i - meshData.TLVerts) % meshData.colsPerRow;
				UniqueUV1_Set_T(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV1_ReAssign_T(kissImage img, MeshData meshData, ref int i) {
			meshData.colsPerRow = meshData.quadsTop * 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcT = imgData.rc_Top;
			_ = imgData.rc_TopLeft.width;
			_ = imgData.rc_TopRight.width;
			// Here the horizontal inset is 1 + AntiAlias_UVOffset_Hori at both ends, and there is
			// no overlap term.
			meshData.uvX1 = (meshData.onePixW * (rcT.x + (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcT.x + rcT.width - (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcT.y + rcT.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcT.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TVerts; i++) {
				var row = (i - meshData.TLVerts) / meshData.colsPerRow;
				var col = (i - meshData.TLVerts) % meshData.colsPerRow;
				SharedUV1_Set_T(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV12_ReAssign_T(kissImage img, MeshData meshData, ref int i) {
			// Shared vertices across the top give one entry per visible or hidden top quad.
			meshData.colsPerRow = meshData.quadsTop + meshData.quadsTopHidden;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcT = imgData.rc_Top;
			_ = imgData.rc_TopLeft.width;
			_ = imgData.rc_TopRight.width;
			meshData.uvX1 = (meshData.onePixW * (rcT.x + (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcT.x + rcT.width - (1 + img.AntiAlias_UVOffset_Hori) - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcT.y + rcT.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcT.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TVerts; i++) {
				var row = (i - meshData.TLVerts) / meshData.colsPerRow;
				var col = (i - meshData.TLVerts) % meshData.colsPerRow;
				SharedMost_UV1_Set_T(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void UniqueUV1_ReAssign_TR(kissImage img, MeshData meshData, ref int i) {
			meshData.colsPerRow = 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTR = imgData.rc_TopRight;
			meshData.uvX1 = (meshData.onePixW * (rcTR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcTR.x + rcTR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTR.y + rcTR.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTR.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TRVerts; i++) {
				// Offsets start at TVerts, making top-right the last region in the chain.
				var row = (i - meshData.TVerts) / meshData.colsPerRow;
				var col = (i - meshData.TVerts) % meshData.colsPerRow;
				UniqueUV1_Set_TR(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV1_ReAssign_TR(kissImage img, MeshData meshData, ref int i) {
			meshData.colsPerRow = 2;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTR = imgData.rc_TopRight;
			meshData.uvX1 = (meshData.onePixW * (rcTR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcTR.x + rcTR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTR.y + rcTR.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTR.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TRVerts; i++) {
				var row = (i - meshData.TVerts) / meshData.colsPerRow;
				var col = (i - meshData.TVerts) % meshData.colsPerRow;
				SharedUV1_Set_TR(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		public void SharedUV12_ReAssign_TR(kissImage img, MeshData meshData, ref int i) {
			// The shared-12 top-right uses one vertex per row, as the shared-12 right column does.
			meshData.colsPerRow = 1;

			meshData.lastRow = 0;
			var imgData = img.GetActiveImageData();
			var rcTR = imgData.rc_TopRight;
			meshData.uvX1 = (meshData.onePixW * (rcTR.x - padLeft));
			meshData.uvX2 = (meshData.onePixW * (rcTR.x + rcTR.width - padLeft));
			meshData.uvX = meshData.uvX1;
			meshData.uvY1 = (meshData.onePixH * getY(img, rcTR.y + rcTR.height - padTop));
			meshData.uvY2 = (meshData.onePixH * getY(img, rcTR.y - padTop));
			meshData.uvY = meshData.uvY1;

			for (; i < meshData.TRVerts; i++) {
				var row = (i - meshData.TVerts) / meshData.colsPerRow;
				var col = (i - meshData.TVerts) % meshData.colsPerRow;
				SharedMost_UV1_Set_TR(img, imgData, i, row, col);
				if (row != meshData.lastRow)
					meshData.lastRow = row;
			}
		}

		// ==== one pixel uvs fn ====

		void UniqueUV1_Set_BL(kissImage img, kissImageData imgData, int i, int row, int col) {
			// An even column leaves uvX unchanged. Only the new-row check brings it back to uvX1,
			// which suits rows of two vertices.
			if (col % 2 == 1)
				meshData.uvX = meshData.uvX2;
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			// uvY carries over from the previous vertex and switches to uvY2 on odd rows. Nothing
			// here sets it back to uvY1.
			if (row % 2 == 1)
				meshData.uvY = meshData.uvY2;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedUV1_Set_BL(kissImage img, kissImageData imgData, int i, int row, int col) {
			// The y check comes first here. The start-of-row reset must still follow the column
			// check so that it has the last word on uvX.
			if (row % 2 == 1) meshData.uvY = meshData.uvY2;
			if (col % 2 == 1) meshData.uvX = meshData.uvX2;
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedMost_UV1_Set_BL(kissImage img, kissImageData imgData, int i, int row, int col) {
			if (row % 2 == 1) meshData.uvY = meshData.uvY2;
			if (col % 2 == 1) meshData.uvX = meshData.uvX2;
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		// ===

		void UniqueUV1_Set_B(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Odd columns take the right edge and even columns the left. Only the last column in a
			// tiled row is pulled in.
			if (col % 2 == 1) {
				if (col == meshData.colsPerRow - 1) {
					if (imgData.ts_Bottom == kissImageData.FillMethod.Tile) {
						// fwLast is the unused part of the final tile. Example: SourceCenterWidth
						// 10 and ActualCenterWidth 35 give 10 - 5 = 5 pixels. A width of 30 gives
						// 10, which equals the source and so becomes 0.
						var fwLast = 0;
						if (meshData.SourceCenterWidth > 0)
							fwLast =    meshData.SourceCenterWidth - meshData.ActualCenterWidth % meshData.SourceCenterWidth;
						if (meshData.SourceCenterWidth == fwLast)
							fwLast = 0;
						// With no bottom-right piece to meet, AntiAlias_QuadOverlap more pixels
						// are pulled in at the end.
						var add = (imgData.rc_BottomRight.width > 0) ? 0 : img.AntiAlias_QuadOverlap;
						meshData.uvX = (meshData.uvX2 - meshData.onePixW * (fwLast + add));
					} else
						meshData.uvX = meshData.uvX2;
				} else
					meshData.uvX = meshData.uvX2;
			} else
				meshData.uvX = meshData.uvX1;

			// This runs after the column choice, so the first vertex of every row gets uvX1
			// whatever was picked above.
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			if (row % 2 == 1) meshData.uvY = meshData.uvY2;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedUV1_Set_B(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Both axes are chosen purely by parity on every vertex, so nothing carries over and
			// no start-of-row reset is needed.
			if (row % 2 == 0)
				meshData.uvY = meshData.uvY1;
			else
				meshData.uvY = meshData.uvY2;

			if (col % 2 == 1) {
				if (imgData.ts_Bottom == kissImageData.FillMethod.Tile) {
					if (col == meshData.colsPerRow - 1) {
						var fwLast = 0;
						if (meshData.SourceCenterWidth > 0)
							fwLast =    meshData.SourceCenterWidth - meshData.ActualCenterWidth % meshData.SourceCenterWidth;
						if (meshData.SourceCenterWidth == fwLast)
							fwLast = 0;
						// The tiled trim here has no overlap term, unlike the unique bottom
						// helper.
						meshData.uvX = (meshData.uvX2 - meshData.onePixW * fwLast);
					} else
						meshData.uvX = meshData.uvX2;
				} else
					meshData.uvX = meshData.uvX2;
			} else
				meshData.uvX = meshData.uvX1;

			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedMost_UV1_Set_B(kissImage img, kissImageData imgData, int i, int row, int col) {
			if (row % 2 == 0)
				meshData.uvY = meshData.uvY1;
			else
				meshData.uvY = meshData.uvY2;

			// With shared vertices the parity is reversed: even columns take uvX2 and odd columns
			// uvX1, so adjacent vertices alternate edges.
			if (col % 2 == 0) {
				if (imgData.ts_Bottom == kissImageData.FillMethod.Tile) {
					// only the first pixel of rc_bottomright will ever be rendered
					if (col == meshData.colsPerRow - 1 && meshData.colsPerRow > 1)
						meshData.uvX = meshData.onePixW * (imgData.rc_BottomRight.x - padLeft);
					else
						meshData.uvX = meshData.uvX2;
				} else
					meshData.uvX = meshData.uvX2;
			} else {
				if (col == meshData.colsPerRow && meshData.colsPerRow > 1)
					meshData.uvX = meshData.onePixW * (imgData.rc_BottomRight.x - padLeft);
				else
					meshData.uvX = meshData.uvX1;
			}

			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		// ===

		void UniqueUV1_Set_BR(kissImage img, kissImageData imgData, int i, int row, int col) {
			// This follows the same carry-over pattern as the unique bottom-left helper: even
			// columns keep the previous x, and the new-row reset restores uvX1.
			if (col % 2 == 1) meshData.uvX = meshData.uvX2;
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			if (row % 2 == 1) meshData.uvY = meshData.uvY2;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedUV1_Set_BR(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Plain parity mapping: even row or column takes the first edge and odd takes the
			// second.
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

		void SharedMost_UV1_Set_BR(kissImage img, kissImageData imgData, int i, int row, int col) {
			if (row % 2 == 0)
				meshData.uvY = meshData.uvY1;
			else
				meshData.uvY = meshData.uvY2;

			// Columns are reversed for shared vertices, with even columns taking uvX2.
			if (col % 2 == 0)
				meshData.uvX = meshData.uvX2;
			else
				meshData.uvX = meshData.uvX1;

			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		// ===
		void UniqueUV1_Set_L(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Here x uses carry-over with a new-row reset, while y is chosen explicitly on every
			// vertex. Only the last odd row is trimmed when tiling.
			if (col % 2 == 1) meshData.uvX = meshData.uvX2;
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			if (row % 2 == 1) {
				if (imgData.ts_Left == kissImageData.FillMethod.Tile) {
					if (row == meshData.rowsPerCol - 1) {
						// The guard keeps the modulo from dividing by zero; a zero source height leaves
						// fhLast at 0, so the full span is used. For example, a source of 8 and an
						// actual height of 20 gives 8 - 20 % 8 = 4 pixels trimmed.
						var fhLast = 0;
						if (meshData.SourceMiddleHeight > 0)
							fhLast = (meshData.SourceMiddleHeight - meshData.ActualMiddleHeight % meshData.SourceMiddleHeight);
						if (meshData.SourceMiddleHeight == fhLast)
							fhLast = 0;
						// Without a top-left piece above, the last row is pulled in by
						// AntiAlias_QuadOverlap more pixels.
						var add = (imgData.rc_TopLeft.height > 0) ? 0 : img.AntiAlias_QuadOverlap;
						meshData.uvY = meshData.uvY2 - meshData.onePixH * (fhLast + add);
					} else
						meshData.uvY = meshData.uvY2;
				} else
					meshData.uvY = meshData.uvY2;
			} else
				meshData.uvY = meshData.uvY1;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedUV1_Set_L(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Columns are mapped directly by parity. Only the y edge of the last tiled row is
			// adjusted.
			if (col % 2 == 0)
				meshData.uvX = meshData.uvX1;
			else
				meshData.uvX = meshData.uvX2;

			if (row % 2 == 1) {
				if (imgData.ts_Left == kissImageData.FillMethod.Tile) {
					if (row == meshData.rowsPerCol - 1) {
						var fhLast = 0;
						if (meshData.SourceMiddleHeight > 0)
							fhLast = (meshData.SourceMiddleHeight - meshData.ActualMiddleHeight % meshData.SourceMiddleHeight);
						if (meshData.SourceMiddleHeight == fhLast)
							fhLast = 0;
						// There is no overlap term in this trim.
						meshData.uvY = meshData.uvY2 - meshData.onePixH * fhLast;
					}
					else
						meshData.uvY = meshData.uvY2;
				} else
					meshData.uvY = meshData.uvY2;
			} else
				meshData.uvY = meshData.uvY1;

			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedMost_UV1_Set_L(kissImage img, kissImageData imgData, int i, int row, int col) {
			// The shared-vertex layout swaps row parity: even rows go through the uvY2 path and
			// odd rows take uvY1.
			if (col % 2 == 0) {
				meshData.uvX = meshData.uvX1;
			} else
				meshData.uvX = meshData.uvX2;

			if (row % 2 == 0) {
				if (imgData.ts_Left == kissImageData.FillMethod.Tile) {
					if (row == meshData.rowsPerCol - 1) {
						// The last row's y edge moves in by the unused part of the final source
						// tile. A remainder that leaves fhLast equal to the source height means no
						// trim.
						var fhLast = (meshData.SourceMiddleHeight - meshData.ActualMiddleHeight % meshData.SourceMiddleHeight);
						if (meshData.SourceMiddleHeight == fhLast)
							fhLast = 0;
						meshData.uvY = meshData.uvY2 - meshData.onePixH * fhLast;
					}
					else
						meshData.uvY = meshData.uvY2;
				} else
					meshData.uvY = meshData.uvY2;
			} else
				meshData.uvY = meshData.uvY1;

			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		// ===
		void UniqueUV1_Set_M(kissImage img, kissImageData imgData, int i, int row, int col) {
			// Both axes are trimmed on the last tiled column and row, so a partly filled final
			// tile shows only its used pixels.
			if (col % 2 == 1) {
				if (col == meshData.colsPerRow - 1) {
					if (imgData.ts_Middle == kissImageData.FillMethod.Tile) {
						var fwLast = 0;
						if (meshData.SourceCenterWidth > 0)
							fwLast =    meshData.SourceCenterWidth - meshData.ActualCenterWidth % meshData.SourceCenterWidth;
						if (meshData.SourceCenterWidth == fwLast)
							fwLast = 0;
						// The right piece's width decides whether the horizontal overlap pixels
						// are also pulled in.
						var add = (imgData.rc_Right.width > 0) ? 0 : img.AntiAlias_QuadOverlap;
						meshData.uvX = (meshData.uvX2 - meshData.onePixW * (fwLast + add));
					} else
						meshData.uvX = meshData.uvX2;
				} else
					meshData.uvX = meshData.uvX2;
			} else
				meshData.uvX = meshData.uvX1;

			// The new-row reset wins over the column choice for each row's first vertex.
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			if (row % 2 == 1) {
				if (imgData.ts_Middle == kissImageData.FillMethod.Tile) {
					if (row == meshData.rowsPerCol - 1) {
						var fhLast = 0;
						if (meshData.SourceMiddleHeight > 0)
							fhLast = (meshData.SourceMiddleHeight - meshData.ActualMiddleHeight % meshData.SourceMiddleHeight);
						if (meshData.SourceMiddleHeight == fhLast)
							fhLast = 0;
						// The top piece's height decides the extra vertical pull-in. Example:
						// source 6, actual 16, no top piece and overlap 1 give 6 - 4 + 1 = 3
						// pixels.
						var add = (imgData.rc_Top.height > 0) ? 0 : img.AntiAlias_QuadOverlap;
						meshData.uvY = meshData.uvY2 - meshData.onePixH * (fhLast + add);
					} else
						meshData.uvY = meshData.uvY2;
				} else
					meshData.uvY = meshData.uvY2;
			} else
				meshData.uvY = meshData.uvY1;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

		void SharedUV1_Set_M(kissImage img, kissImageData imgData, int i, int row, int col) {
			// This is the middle helper used by SharedUV1_ReAssign_M. Its trimming matches the
			// unique version but leaves out both overlap terms.
			if (col % 2 == 1) {
				if (imgData.ts_Middle == kissImageData.FillMethod.Tile) {
					if (col == meshData.colsPerRow - 1) {
						var fwLast = 0;
						if (meshData.SourceCenterWidth > 0)
							fwLast =    meshData.SourceCenterWidth - meshData.ActualCenterWidth % meshData.SourceCenterWidth;
						if (meshData.SourceCenterWidth == fwLast)
							fwLast = 0;
						meshData.uvX = (meshData.uvX2 - meshData.onePixW * fwLast);
					} else
						meshData.uvX = meshData.uvX2;
				} else
					meshData.uvX = meshData.uvX2;
			} else
				meshData.uvX = meshData.uvX1;

			// As in the other carry-over helpers, this check must come after the column choice.
			if (row != meshData.lastRow) meshData.uvX = meshData.uvX1;
			if (row % 2 == 1) {
				if (imgData.ts_Middle == kissImageData.FillMethod.Tile) {
					if (row == meshData.rowsPerCol - 1) {
						var fhLast = 0;
						if (meshData.SourceMiddleHeight > 0)
							fhLast = (meshData.SourceMiddleHeight - meshData.ActualMiddleHeight % meshData.SourceMiddleHeight);
						if (meshData.SourceMiddleHeight == fhLast)
							fhLast = 0;
						// Example: source 12 and actual 30 leave 30 % 12 = 6, so the last row's
						// edge moves 6 pixels toward uvY1.
						meshData.uvY = meshData.uvY2 - meshData.onePixH * fhLast;
					} else
						meshData.uvY = meshData.uvY2;
				} else
					meshData.uvY = meshData.uvY2;
			} else
				meshData.uvY = meshData.uvY1;
			newUV[i].x = meshData.uvX;
			newUV[i].y = meshData.uvY;
		}

	}
