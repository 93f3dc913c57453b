/*
 * Draws a target made of a circle inside a square box, crossed by a horizontal and a vertical line
 * through its centre, with the box sized from RadiusY. On the back side of a sheet in Tilling
 * mode, CalcMatrix builds the placement itself and rotates each ornament root's matrix by 180
 * degrees around its box. The front side, and all other modes, use the base calculation.
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
    public class TCenterMark : TMark
    {
        public TCenterMark(ILocalSite Sheet, PlaceObjType TypeID)
            : base(Sheet, TypeID)
        {

        }

        /// <summary>
        /// Sets the pen width to 5 mm in points and RadiusY to 15, which makes the box 22.5 points
        /// square.
        /// </summary>
        public override void SetDefaults()
        {
            base.SetDefaults();
            Bag.SetFloat(PropName.LineWidth, PS_Size.mm2pt(5.0f));
            Bag.SetFloat(PropName.RadiusY, 15f);
        }

        /// <summary>
        /// 背面时标记的翻转方法
        /// </summary>
        /// <param name="mt"></param>
        /// <param name="rule"></param>
        public override void CalcMatrix(System.Drawing.Drawing2D.Matrix mt, ILocalSpaceRule rule)
        {
            WorkStyle nSheetMode = FSheet.GetWorkStyle();
            bool bIsBack = FSheet.isBack() || FSheet.isVirtualBack;
            RectangleF outBox;
            if (nSheetMode == WorkStyle.Tilling)
            {
                if (bIsBack)
                {
                    // Walks from this mark up through Parent(), appending each space's core
                    // matrix, so points pass from local to global coordinates in that order.
                    ILocalSpace pOrnamentRoot = null;
                    ILocalSpace pSpace = this;
                    System.Drawing.Drawing2D.Matrix mtMirror = new System.Drawing.Drawing2D.Matrix();
                    System.Drawing.Drawing2D.Matrix mtAll = new System.Drawing.Drawing2D.Matrix();
                    System.Drawing.Drawing2D.Matrix mtTmp = new System.Drawing.Drawing2D.Matrix();
                    do
                    {
                        System.Drawing.Drawing2D.Matrix mtCore = new System.Drawing.Drawing2D.Matrix();
                        // The first ornament root met has its ornament matrix appended once,
                        // before its own core matrix. Later ornament roots skip this step.
                        if (pOrnamentRoot == null && pSpace.IsOrnamentRoot)
                        {
                            pOrnamentRoot = pSpace;
                            pOrnamentRoot.Ornament(mtTmp, rule);
                            mtAll.Multiply(mtTmp, MatrixOrder.Append);
                        }

                        if (pSpace.IsOrnamentRoot)
                        {
                            pSpace.CoreMatrix(mtCore);
                            outBox = pSpace.LocalBox();
                            // Every ornament root's core matrix is rotated 180 degrees about its
                            // own local box before it is appended.
                            RotateRect(mtCore, outBox.Rect2BBox(), 180);
                        }
                        else
                        {
                            pSpace.CoreMatrix(mtCore);
                        }
                        mtAll.Multiply(mtCore, System.Drawing.Drawing2D.MatrixOrder.Append);
                        mtCore.Dispose();
                        pSpace = pSpace.Parent();
                    } while (pSpace != null);
                    Ornament(mtMirror, rule);
                    
                    // Multiply's default order is Prepend. This mark's own ornament therefore acts
                    // on points before the parent chain, and mtAll acts before whatever mt already
                    // holds.
                    mtAll.Multiply(mtMirror);

                    mt.Multiply(mtAll);
                    mtAll.Dispose();
                    mtMirror.Dispose();
                    mtTmp.Dispose();

                    return;
                }
            }
            base.CalcMatrix(mt, rule);
        }

        public override RectangleF LocalBox()
        {
            float w, h;

            // The mark is a square of 1.5 × RadiusY. Example: the default of 15 gives 22.5.
            w = h = Bag.GetFloat(PropName.RadiusY) * 1.5f;

            return new RectangleF(0f, 0f, w, h);
        }
        /// <summary>
        /// 眼线标记显示
        /// </summary>
        /// <param name="g"></param>
        public override void OnDraw(IGenerateAgent g)
        {
            if (!Bag.GetBool(PropName.Enable))
            {
                return;
            }
            g.SetPenColor(1.0f);  //黑色

            float lineLength = Bag.GetFloat(PropName.LineLength);

            // A zero LineLength hides the mark even when Enable is set.
            if (lineLength == 0.0f)
            {
                return;
            }
            g.SetPenWidth(Bag.GetFloat(PropName.LineWidth));

            float w, h;
            RectangleF rectCircle;
            PointF lb, rt, lt, rb;
            RectangleF restRect = this.LocalRect;
            w = restRect.Width;
            h = restRect.Height;
            // With the default 22.5 box, the circle sits 3.75 in from each edge with a diameter of
            // 15, centred. The two lines run edge to edge through the centre.
            rectCircle = new RectangleF((w / 6), (h * 1 / 6), (w * 2 / 3), (h * 2 / 3));
            g.DrawCircle(rectCircle);

            lb = new PointF(0, (h / 2));
            rt = new PointF(w, (h / 2));

            lt = new PointF((w / 2), 0);
            rb = new PointF((w / 2), h);

            g.DrawLine(lb, rt);
            g.DrawLine(lt, rb);
        }
    }
}
