/*
 * Turns rectangles into four-float bounds and shifts offsets between anchor points. RecToFloat is
 * the single conversion; LocalBox, LocalRect, BBox, PageBBox and Rect2BBox all route through it,
 * writing into the caller's array or a new one. The Offset overloads reduce rectangles to sizes
 * and end in the SizeF version. That version first adds the parent's anchor distance and then
 * subtracts the element's, with y growing upward from the bottom edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Founder.Brabetra.Impo.Contract;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 转换置换坐标系坐标数据 
    /// 例如 706x827 宽x高
    ///  0---------706
    ///  |          |
    ///  |     +    | 827 激光机为左下角为原点，大部分编辑器为左上角为原点，
    ///  0-----------
    /// 引擎支持输出数据格式为
    /// -354,-413,352,413 left,bottom,right,top
    /// </summary>
    public static class ConvertLocal
    {
        /// <summary>
        /// Same as RecToFloat: the four wrappers LocalBox, LocalRect, BBox and PageBBox differ only
        /// in name, and b needs at least four elements.
        /// </summary>
        public static void LocalBox(RectangleF rf, float[] b)
        {
            RecToFloat(rf, b);
            return;
        }

        public static void LocalRect(RectangleF rf, float[] b)
        {
            RecToFloat(rf, b);
            return;
        }

        public static void BBox(RectangleF rf, float[] b)
        {
            RecToFloat(rf, b);
            return;
        }

        public static void PageBBox(RectangleF rf, float[] b)
        {
            RecToFloat(rf, b);
            return;
        }

        public static void RecToFloat(RectangleF rf, float[] b)
        {//RectangleF 宽x高 706*241= [-354,-413]x[352x413]:  
            // Order is X, Y, Right, Bottom: a rectangle at X=-354, Y=-413 sized 706x826 gives
            // [-354,-413,352,413], so b[1] holds the smaller y and b[3] the larger.
            b[0] = rf.X;
            b[2] = rf.Right;
            b[1] = rf.Y;
            b[3] = rf.Bottom;
            return;
        }

        /// <summary>
        /// The same four values as RecToFloat, as a new array.
        /// </summary>
        public static float[] Rect2BBox(this RectangleF rf)
        {
            float[] b = new float[4];
            RecToFloat(rf, b);
            return b;
        }
        /// <summary>
        /// 解决锚点为上左的组与子锚点错位
        /// </summary>
        public static void Offset(ReferencePoint parent, ReferencePoint element, RectangleF parentwh, RectangleF elementwh, ref float xoffset, ref float yoffset)
        {
            // Only Width and Height of each rectangle are kept; X and Y are dropped.
            Offset(parent, element, new SizeF(parentwh.Width, parentwh.Height), new SizeF(elementwh.Width, elementwh.Height), ref xoffset, ref yoffset);
        }
        public static void Offset(ReferencePoint parent, ReferencePoint element, SizeF parentwh, RectangleF elementwh, ref float xoffset, ref float yoffset)
        {
            Offset(parent, element, parentwh, new SizeF(elementwh.Width, elementwh.Height), ref xoffset, ref yoffset);
        }
        public static void Offset(ReferencePoint parent, ReferencePoint element, SizeF parentwh, SizeF elementwh, ref float xoffset, ref float yoffset)
        {

            // Parent anchor row: TOP adds the whole parent height, CENTER adds half, BOTTOM adds
            // nothing, moving the origin from the parent's bottom edge to its anchor.
            switch (parent)
            {
                case ReferencePoint.TOP_LEFT:
                case ReferencePoint.TOP_CENTER:
                case ReferencePoint.TOP_RIGHT:
                    yoffset = yoffset + parentwh.Height;
                    break;
                case ReferencePoint.CENTER_LEFT:
                case ReferencePoint.CENTER:
                case ReferencePoint.CENTER_RIGHT:
                    yoffset = yoffset + parentwh.Height / 2;
                    break;
            }


            //X  右
            switch (parent)
            {
                // Parent anchor column: RIGHT adds the full width, CENTER adds half, LEFT adds
                // nothing.
                case ReferencePoint.TOP_RIGHT:
                case ReferencePoint.CENTER_RIGHT:
                case ReferencePoint.BOTTOM_RIGHT:
                    xoffset = xoffset + parentwh.Width;
                    break;
                case ReferencePoint.TOP_CENTER:
                case ReferencePoint.CENTER:
                case ReferencePoint.BOTTOM_CENTER:
                    xoffset = xoffset + parentwh.Width / 2;
                    break;
            }

            // The element's anchor is taken away the same way, so the result locates the element's
            // bottom-left corner. Example: parent CENTER 200x100, element TOP_LEFT 40x20, offsets
            // 0,0 gives y = 50 - 20 = 30 and x = 100 - 0 = 100.
            switch (element)
            {
                case ReferencePoint.TOP_LEFT:
                case ReferencePoint.TOP_CENTER:
                case ReferencePoint.TOP_RIGHT:
                    yoffset += -elementwh.Height;
                    break;
                case ReferencePoint.CENTER_LEFT:
                case ReferencePoint.CENTER:
                case ReferencePoint.CENTER_RIGHT:
                    yoffset += -elementwh.Height / 2;
                    break;
            }
            switch (element)
            {
                case ReferencePoint.TOP_RIGHT:
                case ReferencePoint.CENTER_RIGHT:
                case ReferencePoint.BOTTOM_RIGHT:
                    xoffset += -elementwh.Width;
                    break;
                case ReferencePoint.TOP_CENTER:
                case ReferencePoint.CENTER:
                case ReferencePoint.BOTTOM_CENTER:
                    xoffset += -elementwh.Width / 2;
                    break;
            }
        }
    }
}
