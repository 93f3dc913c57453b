/*
 * Registration marks of several shapes, chosen by FTypeID and drawn in local coordinates through
 * an IGenerateAgent. SetDefaults sizes the mark after the base defaults are written. LocalBox
 * derives the drawing box from LENGTH, WIDTH, HEIGHT or the line width depending on the type, and
 * each draw helper reads that box back through LocalRect. Placement uses the offset-based
 * symmetric ornament and core helpers rather than the asymmetric ones of TMark, and several shapes
 * reuse DrawCrossMark, whose lines run through the box centre.
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
    public class TRegMark : TMark
    {
        /// <summary>
        /// Lower bound that LocalBox applies to the short side of HLINE and VLINE boxes.
        /// </summary>
        const float DEFLINEMARKLENGTH = 8.503937f;

        public TRegMark(ILocalSite Sheet, PlaceObjType TypeID)
            : base(Sheet, TypeID)
        {
        }

        public TRegMark(TImpose Impose, PlaceObjType TypeID)
            : base(Impose, TypeID)
        {
        }

        public override void SetDefaults()
        {
            // Base defaults come first, so the sizes below overwrite the zeros it writes; FTypeID
            // is already set by Init at this point.
            base.SetDefaults();
            bool colorType = false;    // 缺省为CMYK黑色
            switch (FTypeID)
            {
                case PlaceObjType.SOLID:
                case PlaceObjType.HOLLOW_CIRCLE:
                    colorType = true;  // 缺省为实地白
                    break;
                default:
                    colorType = false;
                    break;
            }
            if (colorType == true)
            {
                Bag.SetBool(PropName.COLOR_TYPE, false);
            }
            float length = 14.173228f;    // 以毫米为单位为5等于丝线宽度
            float lineWidth = 0.28346458f;    // 0.1mm等于丝线宽度
            Bag.SetFloat(PropName.LINE_WIDTH_E, lineWidth);
            // WIDTH, HEIGHT and LENGTH all get the same value, so every type starts out square.
            Bag.SetFloat(PropName.WIDTH, length);
            Bag.SetFloat(PropName.HEIGHT, length);
            Bag.SetFloat(PropName.LENGTH, length);
        }

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            // Unlike TMark, the ornament here depends on the offset, not on the box.
            OrnamentSymmetry(mt, rule);
        }

        public override void CoreMatrix(Matrix mt)
        {
            CoreSymmetry(mt);
        }
        public override RectangleF LocalBox()
        {
            //坐标循序左上右下:x1,y1,x2,y2
            float xy = Bag.GetFloat(PropName.LENGTH),
                width = xy, height = xy;
            float[] bBox = new float[4];
            bBox[0] = 0; bBox[1] = 0;
            bBox[2] = width; bBox[3] = height;
            float fLineMarkLen;
            fLineMarkLen = Bag.GetFloat(PropName.LINE_WIDTH_E);
            // Types without a case here keep the square of side LENGTH.
            switch (FTypeID)
            {
                case PlaceObjType.HLINE:
                    // The short side becomes the larger of LINE_WIDTH_E and DEFLINEMARKLENGTH;
                    // with the defaults, the width stays LENGTH and the height becomes
                    // DEFLINEMARKLENGTH.
                    if (Bag.GetFloat(PropName.LINE_WIDTH_E) < DEFLINEMARKLENGTH)
                    {
                        bBox[3] = DEFLINEMARKLENGTH;
                    }
                    else
                    {
                        bBox[3] = fLineMarkLen;
                    }
                    break;
                case PlaceObjType.VLINE:
                    // Same rule with the sides swapped: the width gets the lower bound and the
                    // height stays LENGTH.
                    if (Bag.GetFloat(PropName.LINE_WIDTH_E) < DEFLINEMARKLENGTH)
                    {
                        bBox[2] = DEFLINEMARKLENGTH;
                    }
                    else
                    {
                        bBox[2] = fLineMarkLen;
                    }
                    break;
                case PlaceObjType.RECTANGLE:
                    // Only this type reads WIDTH and HEIGHT, so only it can be non-square.
                    bBox[2] = Bag.GetFloat(PropName.WIDTH);
                    bBox[3] = Bag.GetFloat(PropName.HEIGHT);
                    break;
                default:
                    break;
            }
            // bBox[0] and bBox[1] are zero, so the box always starts at the origin.
            return new RectangleF(bBox[0], bBox[1], bBox[2] - bBox[0], bBox[3] - bBox[1]);
        }

        public override void OnDraw(IGenerateAgent g)
        {
            // Colours are set before the dispatch and some helpers change them afterwards; types
            // without a case draw nothing after this.
            if (Bag.GetBool(PropName.COLOR_TYPE))
            {
                g.SetPenCMYK(0, 0, 0, 1);
                g.SetBrushCMYK(0, 0, 0, 1);
            }
            else
            {
                g.SetPenColor(1);
                g.SetBrushColor(1);
            }
            switch (FTypeID)
            {
                case PlaceObjType.ANTI_CROSS:
                    DrawAntiCross(g);
                    break;
                case PlaceObjType.CIRCLE:
                    DrawCircle(g);
                    break;
                case PlaceObjType.CORNER:
                    DrawCorner(g);
                    break;
                case PlaceObjType.CROSS:
                    DrawCrossMark(g);
                    break;
                case PlaceObjType.HOLLOW_CIRCLE:
                    DrawHollowCircle(g);
                    break;
                case PlaceObjType.SOLID:
                    DrawSolid(g);
                    break;
                case PlaceObjType.SQUARE:
                    DrawSquare(g);
                    break;
                case PlaceObjType.RECTANGLE:
                    DrawRectangle(g);
                    break;
                case PlaceObjType.TMARK:
                    DrawTmark(g);
                    break;
                case PlaceObjType.HLINE:
                    DrawLinemark(g);
                    break;
                case PlaceObjType.VLINE:
                    DrawLinemarkVertical(g);
                    break;
                default:
                    break;
            }
        }

        protected bool DrawCrossMark(IGenerateAgent g)
        {
            // Draws a full-width and a full-height line through the box centre; a 14 x 14 box
            // gives (0,7)-(14,7) and (7,0)-(7,14). If the first line fails, the second is skipped
            // and false is returned, which the callers pass on.
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            RectangleF rc = LocalRect;
            PointF beg_h = new PointF(0f, rc.Height / 2),
                end_h = new PointF(rc.Width, rc.Height / 2);
            PointF beg_v = new PointF(rc.Width / 2, 0f),
                end_v = new PointF(rc.Width / 2, rc.Height);
            if (!g.DrawLine(beg_h, end_h)) return false;
            if (!g.DrawLine(beg_v, end_v)) return false;
            return true;
        }

        protected bool DrawTmark(IGenerateAgent g)
        {
            // The horizontal line spans the width at half height, while the vertical one runs only
            // from the centre to the y = Height edge, making a T.
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            RectangleF rc = LocalRect;
            PointF beg_h = new PointF(0f, rc.Height / 2),
                end_h = new PointF(rc.Width, rc.Height / 2);
            PointF beg_v = new PointF(rc.Width / 2, rc.Height / 2),
                end_v = new PointF(rc.Width / 2, rc.Height);
            if (!g.DrawLine(beg_h, end_h)) return false;
            if (!g.DrawLine(beg_v, end_v)) return false;
            return true;
        }

        protected bool DrawLinemark(IGenerateAgent g)
        {
            // The DrawLine result is ignored here, so this method always returns true.
            float fWidth = Bag.GetFloat(PropName.LINE_WIDTH_E);
            g.SetPenWidth(fWidth);
            float[] rc = new float[4];
            // rc is read as x1, y1, x2, y2 below.
            ConvertLocal.LocalRect(LocalRect, rc);
            float length = rc[2] - rc[0];      //横向线长
            // LocalBox starts at y = 0, so this half-height places the line at mid-height of the
            // box.
            float height = (rc[3] - rc[1]) / 2;        //横线的高度值
            PointF pt0 = new PointF(rc[0], height);
            PointF pt1 = new PointF(rc[0] + length, height);
            float[] pfColors = new float[4];
            int colorKind = Bag.GetColor(PropName.MARK_COLOR, pfColors);
            float c = pfColors[0];
            float m = pfColors[1];
            float y = pfColors[2];
            float k = pfColors[3];
            // The pen colour chosen here replaces the one set in OnDraw. With COLOR_TYPE set, only
            // the K component of MARK_COLOR is used; otherwise an absent colour falls back to
            // SetPenColor(1), and any other kind uses all four components.
            if (Bag.GetBool(PropName.COLOR_TYPE))
            {
                g.SetPenCMYK(0, 0, 0, k);
            }
            else
            {
                if (colorKind == (int)Color.Absence)
                {
                    g.SetPenColor(1);
                }
                else
                {
                    g.SetPenCMYK(c, m, y, k);
                }
            }
            g.DrawLine(pt0, pt1);
            return true;
        }

        protected bool DrawLinemarkVertical(IGenerateAgent g)
        {
            // Mirrors DrawLinemark: a vertical line at half the box width, with the same colour
            // rules.
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            float length = rc[3] - rc[1];      //竖向线长
            float width = (rc[2] - rc[0]) / 2;        //竖线的宽度值
            PointF pt0 = new PointF(width, rc[1]);
            PointF pt1 = new PointF(width, rc[1] + length);
            float[] pfColors = new float[4];
            int colorKind = Bag.GetColor(PropName.MARK_COLOR, pfColors);
            float c = pfColors[0];
            float m = pfColors[1];
            float y = pfColors[2];
            float k = pfColors[3];
            if (Bag.GetBool(PropName.COLOR_TYPE))
            {
                g.SetPenCMYK(0, 0, 0, k);
            }
            else
            {
                if (colorKind == (int)Color.Absence)
                {
                    g.SetPenColor(1);
                }
                else
                {
                    g.SetPenCMYK(c, m, y, k);
                }
            }
            g.DrawLine(pt0, pt1);
            return true;
        }

        protected bool DrawAntiCross(IGenerateAgent g)
        {
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // Fills the middle half of the box, offset by a quarter of each side; for example, 14
            // x 14 gives a 7 x 7 fill starting at (3.5,3.5).
            PointF pt = new PointF(rc[2] / 4, rc[3] / 4);
            if (!g.FillRc(pt, rc[2] / 2, rc[3] / 2)) return false;
            //绘制红十字
            if (!DrawCrossMark(g)) return false;

            //绘制白十字
            RectangleF rcTemp = LocalRect;
            // The inner cross spans the middle half, 3.5 to 10.5 for a 14-wide box, and is drawn
            // after the full cross so it lies on top; the pen is left at colour 0 on return.
            PointF beg_h = new PointF(rcTemp.Width / 4, rcTemp.Height / 2),
                end_h = new PointF(rcTemp.Width * 3 / 4, rcTemp.Height / 2);
            PointF beg_v = new PointF(rcTemp.Width / 2, rcTemp.Height / 4),
                end_v = new PointF(rcTemp.Width / 2, rcTemp.Height * 3 / 4);
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            g.SetPenColor(0);
            g.DrawLine(beg_h, end_h);
            g.DrawLine(beg_v, end_v);
            return true;
        }

        protected bool DrawCircle(IGenerateAgent g)
        {
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // The circle fills the whole local box, and the cross is drawn over it.
            RectangleF rcTemp = new RectangleF(rc[0], rc[1], rc[2] - rc[0], rc[3] - rc[1]);
            if (!g.DrawCircle(rcTemp)) return false;
            if (!DrawCrossMark(g)) return false;
            return true;
        }

        protected bool DrawCorner(IGenerateAgent g)
        {
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // An ellipse half the box width and a quarter of its height, centred: a 16 x 16 box
            // gives (4,6,8,4), centred at (8,8).
            RectangleF rcTemp = new RectangleF(rc[2] / 4, rc[3] / 8 * 3, (rc[2] - rc[0]) / 2, (rc[3] - rc[1]) / 4);
            if (!g.DrawCircle(rcTemp)) return false;
            if (!DrawCrossMark(g)) return false;
            return true;
        }

        protected bool DrawHollowCircle(IGenerateAgent g)
        {
            g.SetPenWidth(Bag.GetFloat(PropName.LINE_WIDTH_E));
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // A circle half the box size, centred on the box middle.
            RectangleF rcTemp = new RectangleF(rc[2] / 4, rc[3] / 4, (rc[2] - rc[0]) / 2, (rc[3] - rc[1]) / 2);
            if (!g.DrawCircle(rcTemp)) return false;
            if (!DrawCrossMark(g)) return false;
            return true;
        }

        protected bool DrawSolid(IGenerateAgent g)
        {
            float fWidth = Bag.GetFloat(PropName.LINE_WIDTH_E);
            g.SetPenWidth(fWidth);
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            RectangleF rcTemp = new RectangleF(rc[2] / 4, rc[3] / 4, (rc[2] - rc[0]) / 2, (rc[3] - rc[1]) / 2);
            if (!g.DrawCircle(rcTemp)) return false;
            if (!DrawCrossMark(g)) return false;
            // Fills a disc at the centre, passing a fifth of the box width as its size argument.
            if (!g.FillCircle(new PointF(rc[2] / 2, rc[3] / 2), (rc[2] - rc[0]) / 5)) return false;
            // The short cross from 3/10 to 7/10 of each side is drawn in colour 0 over the disc; a
            // 14-wide box gives 4.2 to 9.8.
            g.SetPenColor(0);
            RectangleF rectF = LocalRect;
            PointF beg_h = new PointF(rectF.Width * 3 / 10, rectF.Height / 2),
                end_h = new PointF(rectF.Width * 7 / 10, rectF.Height / 2);
            PointF beg_v = new PointF(rectF.Width / 2, rectF.Height * 3 / 10),
                end_v = new PointF(rectF.Width / 2, rectF.Height * 7 / 10);
            if (!g.DrawLine(beg_h, end_h)) return false;
            if (!g.DrawLine(beg_v, end_v)) return false;
            return true;
        }

        protected bool DrawSquare(IGenerateAgent g)
        {
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // Fills the whole local box, which for this type is the LENGTH square.
            return g.FillRc(new PointF(rc[0], rc[1]), rc[2] - rc[0], rc[3] - rc[1]);
        }

        protected bool DrawRectangle(IGenerateAgent g)
        {
            float[] rc = new float[4];
            ConvertLocal.LocalRect(LocalRect, rc);
            // Same fill as DrawSquare; the box here comes from WIDTH and HEIGHT.
            return g.FillRc(new PointF(rc[0], rc[1]), rc[2] - rc[0], rc[3] - rc[1]);
        }
    }
}
