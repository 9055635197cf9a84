/*
 * Collects the pictures embedded in a spreadsheet sheet, each with its anchor's row and column
 * range and raw bytes, optionally filtered to a rectangle of cells. The public extension
 * dispatches on the concrete sheet type to an xls or xlsx walker; each walker visits drawing
 * shapes, passes anchor bounds to IsInternalOrIntersect, and copies the survivors into
 * PicturesInfo.
 */
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;

namespace CommonLibExtend
{
    /// <summary>
    /// Row and column range covered by one picture's anchor plus its image bytes, which are fixed
    /// after construction.
    /// </summary>
    public class PicturesInfo
    {
        public int MinRow { get; set; }
        public int MaxRow { get; set; }
        public int MinCol { get; set; }
        public int MaxCol { get; set; }
        public byte[] PictureData { get; private set; }

        public PicturesInfo(int minRow, int maxRow, int minCol, int maxCol, byte[] pictureData)
        {
            this.MinRow = minRow;
            this.MaxRow = maxRow;
            this.MinCol = minCol;
            this.MaxCol = maxCol;
            this.PictureData = pictureData;
        }
    }

    public static class NpoiExtend
    {
        public static List<PicturesInfo> GetAllPictureInfos(this ISheet sheet)
        {
            // With every bound null, each bound falls back to the picture's own, so every picture
            // passes the filter.
            return sheet.GetAllPictureInfos(null, null, null, null);
        }

        /// <summary>
        /// 获取指定范围的所有图片信息
        /// </summary>
        /// <param name="sheet">sheet</param>
        /// <param name="minRow">开始行，为Null则从最上开始</param>
        /// <param name="maxRow">结束行,为Null则一直到最底</param>
        /// <param name="minCol">开始列，为Null则从最左开始</param>
        /// <param name="maxCol">结束列，为Null则一直到最右</param>
        /// <param name="onlyInternal">true: 只返回范围内的图片, false: 返回相交的图片 </param>
        public static List<PicturesInfo> GetAllPictureInfos(this ISheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal = true)
        {
            if (sheet is HSSFSheet hssfSheet) // xls
            {
                return GetAllPictureInfos(hssfSheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }
            else if (sheet is XSSFSheet xssfSheet) // xlsx
            {
                return GetAllPictureInfos(xssfSheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }
            else
            {
                // Any ISheet that is neither HSSFSheet nor XSSFSheet throws rather than returning
                // an empty list.
                throw new Exception("未处理类型，没有为该类型添加：GetAllPicturesInfos()扩展方法！");
            }
        }

        private static List<PicturesInfo> GetAllPictureInfos(HSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            List<PicturesInfo> retList = new List<PicturesInfo>();

            // When DrawingPatriarch is not an HSSFShapeContainer, for example null, the list stays
            // empty; only the patriarch's direct children are examined.
            if (sheet.DrawingPatriarch is HSSFShapeContainer agc)
            {
                var list = agc.Children;
                foreach (var item in list)
                {
                    if (item is HSSFPicture picture)
                    {
                        // Row1/Col1 and Row2/Col2 are the cells holding the top-left and
                        // bottom-right corners, stored as the picture's bounds.
                        HSSFClientAnchor anchor = (HSSFClientAnchor)picture.Anchor;
                        if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                        {
                            retList.Add(new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, picture.PictureData.Data));
                        }
                    }
                }
            }
            return retList;
        }

        private static List<PicturesInfo> GetAllPictureInfos(XSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            List<PicturesInfo> retList = new List<PicturesInfo>();

            var relations = sheet.GetRelations();

            foreach (var relation in relations)
            {
                // Among the sheet's related parts, only XSSFDrawing instances are searched for
                // shapes; other relations are skipped.
                if (relation is XSSFDrawing drawing)
                {
                    var drawingShapesList = drawing.GetShapes();
                    foreach (var drawingShape in drawingShapesList)
                    {
                        if (drawingShape is XSSFPicture picture)
                        {
                            // Bounds here come from the anchor returned by GetPreferredSize,
                            // whereas the HSSF branch reads the picture's Anchor directly.
                            IClientAnchor anchor = picture.GetPreferredSize();
                            if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                            {
                                retList.Add(new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, picture.PictureData.Data));
                            }
                        }

                    }
                }
            }
            return retList;
        }

        private static bool IsInternalOrIntersect(int? rangeMinRow, int? rangeMaxRow, int? rangeMinCol, int? rangeMaxCol, int pictureMinRow, int pictureMaxRow, int pictureMinCol, int pictureMaxCol, bool onlyInternal)
        {
            // A null range side takes the picture's own value, so it never excludes a picture on
            // that side.
            int min_Row = rangeMinRow ?? pictureMinRow;
            int max_Row = rangeMaxRow ?? pictureMaxRow;
            int min_Col = rangeMinCol ?? pictureMinCol;
            int max_Col = rangeMaxCol ?? pictureMaxCol;

            if (onlyInternal)
            {
                // Containment is inclusive: range rows 2..5 hold a picture on rows 2..5 but not
                // one on rows 2..6.
                return (min_Row <= pictureMinRow && max_Row >= pictureMaxRow && min_Col <= pictureMinCol && max_Col >= pictureMaxCol);
            }
            else
            {
                // Two intervals overlap when the doubled distance between their midpoints,
                // computed as the difference of the sums, is at most the sum of their lengths.
                // Range rows 2..5 and picture rows 5..8 give 3+3=6 against |7-13|=6, so they
                // intersect by sharing row 5; picture rows 6..8 give 5 against 7 and are rejected.
                var sumDValue1 = Math.Abs(max_Row - min_Row) + Math.Abs(pictureMaxRow - pictureMinRow);
                var dValue1 = Math.Abs(max_Row + min_Row - pictureMaxRow - pictureMinRow);

                if (sumDValue1 < dValue1)
                {
                    return false;
                }
                // Columns use the same test, and both axes must overlap for the picture to be
                // kept.
                var sumDValue2 = Math.Abs(max_Col - min_Col) + Math.Abs(pictureMaxCol - pictureMinCol);
                var dValue2 = Math.Abs(max_Col + min_Col - pictureMaxCol - pictureMinCol);
                if (sumDValue2 < dValue2)
                {
                    return false;
                }
                return true;
            }
        }

    }
}
