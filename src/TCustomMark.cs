/*
 * Represents a mark whose box is supplied from outside through MarkBox and which draws nothing
 * itself; it only contributes a placement. CoreMatrix offsets and rotates the box, then applies at
 * most one mirror chosen by the back-side or front-side flags. CalcMatrix composes the full parent
 * chain itself on the back side in Tilling mode and otherwise defers to the base class.
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 表示用户自定义标记
    /// 比如360用户不指定其他标记的位置、尺寸等信息
    /// 用户可以选择指定 附加页面图片 的标记，自定义拼插对象，
    /// 还可以指定标记中位置和页面图片的旋转、翻转等信息
    /// </summary>
    public class TCustomMark : TMark, ICustomMark
    {
        ///设置一个保护区域
        protected RectangleF FBox = new RectangleF();
        public TCustomMark(ILocalSite Sheet, PlaceObjType TypeID)
            : base(Sheet, TypeID)
        {

        }

        public TCustomMark(TImpose Impose, PlaceObjType TypeID)
            : base(Impose, TypeID)
        {

        }

        /// <summary>
        /// 设置某些属性的默认值
        /// </summary>
        public override void SetDefaults()
        {
            // All flags start off. SheetW takes the sheet width as it is when defaults are set and
            // is read only in SingleSheet mode.
            base.SetDefaults();
            Bag.SetBool(PropName.SingleSheet, false);
            float w, h;
            FSheet.SheetSize(out w, out h);
            Bag.SetFloat(PropName.SheetW, w);
            Bag.SetBool(PropName.LmVerFlip, false);
            Bag.SetBool(PropName.LmHorFlip, false);
            Bag.SetBool(PropName.HorMirroring, false);
            Bag.SetBool(PropName.VertFlip, false);
        }

        public override RectangleF LocalBox()
        {
            //360用户没有指定自定义标记的尺寸
            RectangleF b = FBox;

            //用户指定了对于一顶但尺寸的墨带标记
            if (Bag.GetBool(PropName.SingleSheet))
            {
                // SingleSheet keeps the box's origin and height but widens or narrows it to
                // SheetW.
                b.Width = Bag.GetFloat(PropName.SheetW);
            }
            return b;
        }

        /// <summary>
        /// 360中对自定义标记不做任何操作
        /// </summary>
        /// <param name="g"></param>
        public override void OnDraw(IGenerateAgent g)
        {

        }

        public RectangleF MarkBox
        {
            get { return FBox; }
            set { FBox = value; }
        }

        public SizeF PlateSize
        {
            get { return FSheet.PlateSize(); }
        }

        /// <summary>
        /// The name comes from MarkName, and the setter discards its value.
        /// </summary>
        public string Name
        {
            get 
            {
                return Bag.GetStr(PropName.MarkName);
            }
            set
            {
            }
        }

        /// <summary>
        /// Translate and Scale prepend by default, so each later step acts on points before the
        /// ones already added.
        /// </summary>
        public override void CoreMatrix(System.Drawing.Drawing2D.Matrix mt)
        {
            bool bIsBack = FSheet.isBack() || FSheet.isVirtualBack;
            float dx, dy;
            RectangleF rect = this.LocalBox();
            //平移该区域
            Offset(out dx, out dy);
            mt.Translate(dx, dy);
            float[] bbox = LocalBox().Rect2BBox();
            RotateRect(mt, bbox, Rotation());
            if (bIsBack)
            {
                //原打印机反打X时
                if (Bag.GetBool(PropName.LmVerFlip))
                {
                    // Mirrors across the box's vertical centre line: a point at X maps to 2·x +
                    // width − X. With x 0 and width 100, 30 goes to 70 and the box maps onto
                    // itself. Returning here skips the front-side flags.
                    mt.Translate(2.0f * rect.X + rect.Width, 0.0f);
                    mt.Scale(-1.0f, 1.0f);
                    return;
                }
                else if (Bag.GetBool(PropName.LmHorFlip))
                {
                    //传动翻转
                    mt.Translate(0.0f, 2.0f * rect.Y + rect.Height);
                    // This is the same mirror, taken about the box's horizontal centre line.
                    mt.Scale(1.0f, -1.0f);
                    return;

                }
            }
             else
            {
                // On the front, HorMirroring wins over VertFlip when both are set. On the back,
                // LmVerFlip likewise wins over LmHorFlip.
                if (Bag.GetBool(PropName.HorMirroring))
                {
                    mt.Translate(2.0f * rect.X + rect.Width, 0.0f);
                    mt.Scale(-1.0f, 1.0f);
                }
                else if (Bag.GetBool(PropName.VertFlip))
                {
                    mt.Translate(0.0f, 2.0f * rect.Y + rect.Height);
                    mt.Scale(1.0f, -1.0f);
                }

             }
        }

        /// <summary>
        /// 自定义模式的翻转方法
        /// </summary>
        /// <param name="mt"></param>
        /// <param name="rule"></param>
        public override void CalcMatrix(System.Drawing.Drawing2D.Matrix mt, ILocalSpaceRule rule)
        {
            // On the back side in Tilling mode, each space's core matrix from this mark up to the
            // root is appended in local-to-global order. This mark's ornament is prepended so it
            // acts first, and the result is prepended to mt.
            WorkStyle nSheetMode = FSheet.GetWorkStyle();
            bool bIsBack = FSheet.isBack() || FSheet.isVirtualBack;
            /// Tilling最特殊
            if (nSheetMode == WorkStyle.Tilling)
            {

                if (bIsBack)
                {
                    ILocalSpace pSpace = this;
                    System.Drawing.Drawing2D.Matrix mtAll = new System.Drawing.Drawing2D.Matrix();
                    System.Drawing.Drawing2D.Matrix mtTmp = new System.Drawing.Drawing2D.Matrix();

                    do
                    {
                        System.Drawing.Drawing2D.Matrix mtCore = new System.Drawing.Drawing2D.Matrix();
                        pSpace.CoreMatrix(mtCore);
                        mtAll.Multiply(mtCore, System.Drawing.Drawing2D.MatrixOrder.Append);
                        mtCore.Dispose();
                        pSpace = pSpace.Parent();
                    } while (pSpace != null);
                    Ornament(mtTmp, rule);
                    mtAll.Multiply(mtTmp);
                    mt.Multiply(mtAll);
                    mtAll.Dispose();
                    mtTmp.Dispose();
                    return;
                }
            }
            base.CalcMatrix(mt, rule);
        }

    }
}
