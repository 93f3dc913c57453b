/*
 * Models one imposition gutter: a strip between rows or columns whose width is the sum of two
 * margins kept in a property bag, plus the marks placed in that strip. Init seeds those margins
 * from the gutter's index and direction, so an outer gutter has one side set to zero, and it sets
 * both anchors to bottom-left. Load fills the bag from XML and then builds one mark object per
 * child element, and Visit passes a visitor on to those marks. LocalBox, Size, Rect, Draw, Draw3
 * and Position all read the same margin properties, with placement coming from CalcMatrix and the
 * parent sheet's space rule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Linq;
using Founder.Brabetra.Impo.Contract;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 排版区
    /// </summary>
    public class TGutter : ILocalSite, IGutter, IPropAccess
    {
        //父有关的属性------------------
        protected TImpose FImp; //父
        protected int FNum;     //排版区的索引
        protected bool FHorz;   //排版区的方向为水平吗

        /// <summary>
        /// The setter casts to PropBag, so assigning any other IPropBag implementation throws
        /// InvalidCastException. Load also relies on the bag being a PropBag so it can reach FProp.
        /// </summary>
        public IPropBag Bag { get { return bag; } set { bag = (PropBag)value; } }
        /// <summary>
        /// Marks are kept in load order, and Visit walks them in that same order.
        /// </summary>
        protected List<TPlaceObj> FMarks = new List<TPlaceObj>();

        private PropBag bag = new PropBag();
        #region 构造函数
        /// <summary>
        /// Unlike the other constructor, this one sets no parent, index, direction or default
        /// margins.
        /// </summary>
        public TGutter()
        {
        }

        public TGutter(TImpose Imp, int Num, bool Horz)
        {
            Init(Imp, Num, Horz);
        }
        #endregion
        #region 可持久化对象成员的实现
        
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="Node"></param>
        /// <returns></returns>
        public bool Load(XNode Node)
        {
          // Property values are written into the bag's FProp, and the node returned here is the
          // one whose children are read as marks.
          XNode gutterNode=  PropXML.LoadGutterXML(Node, ((PropBag)Bag).FProp);
          LoadMarks(gutterNode);
          return true;
        }
        /// <summary>
        /// 加载标记
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected virtual bool LoadMarks(XNode node)
        {
            // The cast requires an XElement. Marks are the elements under a "ChildElements" child,
            // and when that child is absent no marks are loaded and the method still returns true.
            XElement element = ((XElement)node).Element("ChildElements");
            if (element != null)
            {
                foreach (XElement childNode in element.Elements())
                {
                    LoadMarks(childNode, FMarks);
                }
            }
            return true;
        }

        private void LoadMarks(XNode node, List<TPlaceObj> v)
        {           
            // The element's name is the mark kind, so an element named BarCode is created as a
            // TBarCodeMark.
            string name = ((XElement)node).Name.ToString();
            try
            {
                // Enum.Parse throws for a name that is not a PlaceObjType member. The empty catch
                // swallows that, so the unknown element is skipped and its later siblings still
                // load.
                PlaceObjType t = (PlaceObjType)Enum.Parse(typeof(PlaceObjType), name);

                TPlaceObj pm = TObjCreator(t);
                // A null here means the kind has no mark class in TObjCreator, and the element is
                // skipped.
                if (pm != null)
                {
                    // The mark is added after Load runs, so one whose Load throws is dropped.
                    pm.Load(node);
                    FMarks.Add(pm);
                }
            }
            catch
            {
            }
        }        
        private TPlaceObj TObjCreator(PlaceObjType Type)
        {
            // Several kinds share one mark class, and each instance is given its kind and this
            // gutter as owner. Any kind not listed returns null.
            switch (Type)
            {                     
                //单色靶标类型:
                case PlaceObjType.ImTarget:
                case PlaceObjType.Ring:
                case PlaceObjType.LevelRing:
                case PlaceObjType.RegPos:
                case PlaceObjType.PressPos:
                case PlaceObjType.CartPos:
                case PlaceObjType.CircleKnifePos:
                case PlaceObjType.JackPos:
                case PlaceObjType.LongRing:
                case PlaceObjType.VerticalRing:
                case PlaceObjType.Register1:
                    return new TRegMark(this, Type);
                //色条类型:
                case PlaceObjType.SolidSlug:
                case PlaceObjType.DotSlug:
                case PlaceObjType.CrossSlug:
                case PlaceObjType.RectSlug:
                case PlaceObjType.PlusSlug:
                    return new TBarMark(this, Type);
                //字标类型
                case PlaceObjType.FreeTxt:
                    return new TCommentMark(this, Type);
                //条码
                case PlaceObjType.BarCode:
                    return new TBarCodeMark(this, Type);
                //一字令
                case PlaceObjType.SigStroke:
                    return new TSigMark(this, Type);
                //自定义标记
                case PlaceObjType.CustomMark:
                    return new TCustomMark(this, Type);
                case PlaceObjType.CmykDensityScl:
                    return new TCentralMark(this, Type);
                //折标
                case PlaceObjType.FoldSingle:
                    return new TFoldSingleMark(this, Type);
                case PlaceObjType.Fold:
                    return new TFoldThreeMark(this, Type);
                case PlaceObjType.FoldCross:
                    return new TFoldCross(this, Type);
                default:
                    return null;
            }
        }
 

        public void Visit( IVisitTpl  v)
        {
            // Only the marks receive the visitor; the gutter itself is not passed to it.
            for (int i = 0; i < FMarks.Count; i++)
            {
                FMarks[i].Visit(v);
            }
        }
        #endregion

        public int GutterIndex
        {
            get { return FNum; }
        }

        public override float Rotation()
        {
            return 0;
        }

        public override ReferencePoint ElementAnchorPoint
        {
            get { return Bag.GetAnchorPoint(PropName.PageRefPoint); }
        }

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            OrnamentSymmetry(mt, rule);
        }

        public override void CoreMatrix(Matrix mt)
        {            
            CoreSymmetry(mt);
        }

        public override ILocalSpace Parent()
        {
            return FImp;
        }

        public override ISheetInner Sheet()
        {
            return FImp.Sheet();
        }

        public override void Offset(out float x, out float y)
        {
            // The stored offsets are the starting point, and ConvertLocal.Offset then adjusts them
            // by reference using the offset anchor, the page reference point, the parent's box and
            // this gutter's own box.
            x = Bag.GetFloat(PropName.OffsetX);
            y = Bag.GetFloat(PropName.OffsetY);
            //约束锚点
            ConvertLocal.Offset(Bag.GetAnchorPoint(PropName.OffAnchor), Bag.GetAnchorPoint(PropName.PageRefPoint), ((TImpose)Parent()).LocalBox(), LocalBox(), ref x, ref y);
        }

        public float TopMargin
        {
            get { return Bag.GetFloat(PropName.MarginT); }
        }

        public float BottomMargin
        {
            get { return Bag.GetFloat(PropName.MarginB); }
        }

        public float LeftMargin
        {
            get { return Bag.GetFloat(PropName.MarginL); }
        }

        public float RightMargin
        {
            get { return Bag.GetFloat(PropName.MarginR); }
        }

        public override RectangleF LocalBox()
        {
            // The parent imposition's box supplies the extent along the gutter. Only the cross
            // extent is replaced: height for a horizontal gutter, width for a vertical one.
            float[] box = new float[4];
            ConvertLocal.LocalBox(FImp.LocalBox(), box);
            if (FHorz)
            {
                // For example, MarginT 10 and MarginB 12 give box[3] = 22, so a horizontal gutter
                // is as wide as the imposition and 22 high. The returned rectangle always starts
                // at (0, 0).
                box[1] = Bag.GetFloat(PropName.MarginT);
                box[3] = Bag.GetFloat(PropName.MarginB) + box[1];
                box[1] = -box[1];
            }
            else
            {
                box[0] = Bag.GetFloat(PropName.MarginL);
                box[2] = Bag.GetFloat(PropName.MarginR) + box[0];
                box[0] = -box[0];
            }

            return new RectangleF(0, 0, box[2], box[3]);
        }

        private void Init(TImpose Imp, int Num, bool Horz)
        {
            // 排版边默认尺寸
            float topInn = 11.338583f;
            float bottomInn = 11.338583f;
            float topOut = 11.338583f;
            float bottomOut = 11.338583f;

            float leftInn = 11.338583f;
            float rightInn = 11.338583f;
            float leftOut = 11.338583f;
            float rightOut = 11.338583f;

            FImp = Imp;
            FNum = Num;
            FHorz = Horz;

            float v1, v2;
            // Index 0 is checked first. For example, with Rows = 3 the horizontal gutters run 0 to
            // 3: gutter 0 gets top 0 and bottom bottomOut, gutter 3 gets top topOut and bottom 0,
            // and gutters 1 and 2 get both inner sizes.
            if (Horz)
            {
                if (Num == 0)
                {
                    v1 = 0;
                    v2 = bottomOut;
                }
                else if (Num == Imp.Rows)
                {
                    v1 = topOut;
                    v2 = 0;
                }
                else
                {
                    v1 = topInn;
                    v2 = bottomInn;
                }
            }
            else
            {
                if (Num == 0)
                {
                    v1 = 0;
                    v2 = rightOut;
                }
                else if (Num == Imp.Columns)
                {
                    v1 = leftOut;
                    v2 = 0;
                }
                else
                {
                    v1 = leftInn;
                    v2 = rightInn;
                }
            }
            // Only the margin pair for this gutter's direction is written; the other pair is left
            // unset in the bag.
            if (FHorz)
            {
                Bag.SetFloat(PropName.MarginT, v1);
                Bag.SetFloat(PropName.MarginB, v2);
            }
            else
            {
                Bag.SetFloat(PropName.MarginL, v1);
                Bag.SetFloat(PropName.MarginR, v2);
            }
            // Offset reads both of these anchors, and ElementAnchorPoint reads PageRefPoint.
            Bag.SetAnchorPoint(PropName.OffAnchor, ReferencePoint.BOTTOM_LEFT);
            Bag.SetAnchorPoint(PropName.PageRefPoint, ReferencePoint.BOTTOM_LEFT);
        }

        public float Size
        {
            get
            {
                // The total cross size is the sum of both margins. For an edge gutter one of them
                // is 0 after Init, so Size equals the single outer margin.
                float v1, v2;
                if (FHorz)
                {
                    v1 = Bag.GetFloat(PropName.MarginT);
                    v2 = Bag.GetFloat(PropName.MarginB);
                }
                else
                {
                    v1 = Bag.GetFloat(PropName.MarginL);
                    v2 = Bag.GetFloat(PropName.MarginR);
                }
                return v1 + v2;
            }
        }

        public EdgeOption OnEdge
        {
            get
            {
                // Index 0 maps to the bottom edge when horizontal and the left edge when vertical.
                // The last index maps to the top or right edge, and any other index keeps the
                // initial LineL.
                EdgeOption ret = EdgeOption.LineL;
                if (FNum == 0)
                {
                    if (FHorz) ret = EdgeOption.LineB; else ret = EdgeOption.LineL;
                }
                else if ((FHorz) && (FNum == FImp.Rows))
                {
                    ret =EdgeOption.LineT;
                }
                else if (!(FHorz) && (FNum == FImp.Columns))
                {
                    ret = EdgeOption.LineR;
                }
                return ret;
            }
        }

        /// <summary>
        /// 获得排版区的变换矩阵     (2011-08-11)
        /// </summary>
        /// <returns></returns>
        public Matrix GetCTM()
        {
            // A new Matrix is returned undisposed, so the caller owns it.
            Matrix mt = new Matrix();
            CalcMatrix(mt, Rule());
            return mt;
        }

        private ILocalSpaceRule Rule()
        {
            return FImp.Sheet().SpaceRule();
        }

        public RectangleF Rect
        {
            get
            {
                // The local box is turned into corner coordinates and transformed by the gutter's
                // matrix. Width and height are then taken as the differences between the
                // transformed corners, and the matrix is disposed before returning.
                Matrix mt = new Matrix();
                float[] bBox = new float[4];
                
                CalcMatrix(mt, Rule());
                ConvertLocal.LocalBox(LocalBox(), bBox);
                ILocalSpace.TransRect(mt, bBox);
                mt.Dispose();
                return new RectangleF(bBox[0],bBox[1], bBox[2]- bBox[0],bBox[3]- bBox[1]);
            }
        }

        public bool WhiteSubstrate
        {
            // IsContain is checked first, so a bag without this property reports false instead of
            // reading an absent value.
            get { return Bag.IsContain(PropName.WhiteSubstrateAnd) && Bag.GetBool(PropName.WhiteSubstrateAnd); }
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="g"></param>
        public void Draw(IGenerateAgent g)
        {
            // The transform is saved before the gutter's matrix is set and restored before EndObj,
            // so later output goes back to the previous transform. The matrix is disposed only
            // after it is no longer in use.
            float[] rc = new float[4];
            Matrix mt = new Matrix();
            g.BeginObj();
            CalcMatrix(mt, FImp.Sheet().SpaceRule());
            g.SaveTransForm();
            g.SetTransForm(mt);
            ConvertLocal.LocalBox( LocalBox(), rc);
            g.SetBrushColor(0);
            // The fill covers the whole local box from the origin, using brush color 0.
            g.FillRc(new PointF(0, 0), rc[2] - rc[0], rc[3] - rc[1]);
            g.RestoreTransForm();
            mt.Dispose();
            g.EndObj();

        }
        public void Draw3(IGenerateAgent g)
        {
            float[] rc = new float[4];
            Matrix mt = new Matrix();
            g.BeginObj();
            CalcMatrix(mt, FImp.Sheet().SpaceRule());
            g.SaveTransForm();
            g.SetTransForm(mt);
            ConvertLocal.LocalBox( LocalBox(), rc);


            // This offset places the middle line: MarginB for a horizontal gutter, MarginL for a
            // vertical one.
            float gutterSize = 0;
            if (FHorz)
            {
                gutterSize = Bag.GetFloat(PropName.MarginB);
            }
            else
            {
                gutterSize = Bag.GetFloat(PropName.MarginL);
            }


            // Three lines span the full length of the gutter: one at its near edge, one at
            // gutterSize, and one at its far edge.
            if (FHorz)
            {
                g.DrawLine(new PointF(0, 0), new PointF(rc[2], 0));
                g.DrawLine(new PointF(0, gutterSize), new PointF(rc[2], gutterSize));
                g.DrawLine(new PointF(0, rc[3]), new PointF(rc[2], rc[3]));
            }
            else
            {
                g.DrawLine(new PointF(0, 0), new PointF(0, rc[3]));
                g.DrawLine(new PointF(gutterSize, 0), new PointF(gutterSize, rc[3]));
                g.DrawLine(new PointF(rc[2], 0), new PointF(rc[2], rc[3]));
            }
            g.RestoreTransForm();
            mt.Dispose();
            g.EndObj();
        }

        /// <summary>
        /// 当前正面转化坐标
        /// </summary>
        private void FrontPos(float[] Pos)
        {
            float v1, v2;
            // MapGutter gives the gutter's start position along its direction on the imposition.
            float f = FImp.MapGutter(FHorz, FNum);
            if (FHorz)
            {
                v1 = Bag.GetFloat(PropName.MarginT);
                v2 = Bag.GetFloat(PropName.MarginB);
            }
            else
            {
                v1 = Bag.GetFloat(PropName.MarginL);
                v2 = Bag.GetFloat(PropName.MarginR);
            }

            // Pos must hold at least three values. For example, f = 100 with margins 10 and 12
            // gives 100, 110 and 122: the start, the dividing line and the end.
            Pos[0] = f;
            Pos[1] = f + v1;
            Pos[2] = f + v1 + v2;
        }

        public void Position(float[] Pos)
        {
            // Callers get the front-side positions.
            FrontPos(Pos);
        }
    }
}
