/*
 * Loads one sheet of a template from XML and serves it to layout and drawing. Its property bag
 * gives sizes, offsets, rotation and work style. Its children are imposes, marks and groups laid
 * on the paper, plus plate marks read from the Plate element. Marks and imposes are kept in two
 * lists, and FImpPosition records how many marks precede each impose so the visitor walk can
 * replay document order. The work style chooses the space rule, the back-side mirroring and
 * whether VisitChild walks once or twice. The second walk sets changerule, which GetRule and TPage
 * read as a virtual back side.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Drawing;
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 概念:版,是模板的经典型样张,包含拼版内容,代表着一位置,仅仅是一样张的路线信息;
    /// 特性:
    ///   1)空间规则:前嘴;或反嘴;对版来讲由版确定;
    ///   2)在拼版中代表着前或反;
    /// 职责:
    ///     1)管理拼版及组标记;
    ///     2)输出显示;    
    ///     3)管理内容页;
    /// 约束:无;
    /// </summary>
    public class TSheet : ILocalSite, IPropAccess, ISheet, ISheetInner
    {
        protected ILocalSpace _parent;//父对象
        protected TTemplate FTpl;
        /// <summary>
        /// Set only when the second pass of VisitChild begins for WorkAndTurn and WorkAndTumble,
        /// and cleared only when the next VisitChild starts. isVirtualBack, isDrawBackTxt and
        /// GetRule read it.
        /// </summary>
        private bool changerule = false;
        private PropBag bag = new PropBag();
        /// <summary>
        /// These two rule objects are shared across calls, while GetRule creates the tumble, turn
        /// and vertical rules anew each time it picks them.
        /// </summary>
        protected CFrontRule _frontRule = new CFrontRule();
        protected CBackRule _backRule = new CBackRule();

        protected List<TImpose> FImp = new List<TImpose>();
        protected List<TPlaceObj> FMarks = new List<TPlaceObj>(); //所有拼版线以后的标记(左边留空版,组合标记)
        /// <summary>
        /// For each impose in FImp, holds the number of FMarks entries that came before it among
        /// the paper's children, so both lists can be walked together in document order.
        /// </summary>
        private List<int> FImpPosition = new List<int>(); // impose and marks sequence
        /// <summary>
        /// These are loaded with the sheet's parent as their site, and both visit passes reach them
        /// only after the paper's marks and imposes.
        /// </summary>
        protected List<TPlaceObj> FPlateMarks = new List<TPlaceObj>(); //拼版前的标记(如颜色条等)

        public TSheet(TTemplate Tpl, ILocalSpace parent)
        {
            FTpl = Tpl;
            _parent = parent;
        }

        #region IPropAccess 成员

        public IPropBag Bag
        {
            get
            {
                return bag;
            }
            set
            {
                bag = (PropBag)value;
            }
        }

        #endregion

        #region IPersistObj 成员

        /// <summary>
        /// Reads the sheet properties before the children and returns true once LoadChildren
        /// finishes; a single mark that fails to load is dropped rather than failing the sheet.
        /// </summary>
        public bool Load(System.Xml.Linq.XNode node)
        {
            PropXML.LoadSheetXML(node, bag.FProp);
            LoadChildren(node);
            return true;
        }

        /// <summary>
        /// Requires a RootElement. If it holds a Plate element, that Plate must have ChildElements:
        /// its Paper child is kept and every other child is loaded as a plate mark. Without Plate,
        /// Paper is read straight from RootElement, and a Paper element must be found either way.
        /// Names are matched case-insensitively.
        /// </summary>
        private void LoadChildren(XNode root)
        {
            XElement ElementContainer = ((XElement)root).Element("RootElement").Element("Plate");
            XElement ChildElements;
            XElement PaperElement = null;
            if (ElementContainer != null)
            {
                ChildElements = ElementContainer.Element("ChildElements");
                foreach (XElement eChild in ChildElements.Elements())
                {
                    if (eChild.Name.ToString().ToLower().CompareTo("Paper".ToLower()) == 0)//paperElement
                    {
                        PaperElement = eChild;
                    }
                    else//plate mark
                    {
                        LoadPlateMark(eChild, FPlateMarks);
                    }
                }
            }
            else
            {
                PaperElement = (((XElement)root).Element("RootElement")).Element("Paper");
            }

            XElement eContain = PaperElement.Element("ChildElements");
            if (eContain != null)
            {
                // inx follows FMarks.Count as children are read. For Mark A, Impose 1, Group G,
                // Impose 2, Mark B, FMarks becomes [A, G, B] and FImpPosition becomes [1, 2], so
                // the walk visits A, Impose 1, G, Impose 2, B.
                int inx = 0;
                foreach (XElement eChild in eContain.Elements())
                {
                    if (eChild.Name.ToString().ToLower().CompareTo("Impose".ToLower()) == 0) //impose element
                    {
                        TImpose o = new TImpose(this);
                        o.Load(eChild);
                        FImp.Add(o);
                        FImpPosition.Add(inx);
                    }
                    else if (eChild.Name.ToString().ToLower().CompareTo("ElementGroup".ToLower()) == 0) //group element
                    {
                        // Groups are stored among the marks, so they count toward the positions
                        // recorded for later imposes.
                        TGroup o = new TGroup(this);
                        o.Load(eChild);
                        FMarks.Add(o);
                        inx = inx + 1;
                    }
                    else //mark
                    {
                        // Only an element that became a mark takes a place.
                        LoadMark(eChild, FMarks);
                        inx = FMarks.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Plate marks get Parent() as their site rather than this sheet. If Parent() is not an
        /// ILocalSite, the cast throws inside the try and the element is dropped.
        /// </summary>
        private void LoadPlateMark(XNode node, List<TPlaceObj> v)
        {
            string s = ((XElement)node).Name.ToString();
            // An element name that is not a PlaceObjType makes Enum.Parse throw; the catch drops
            // that element. The object is added after Load, so one whose Load throws is dropped too.
            try
            {
                PlaceObjType t = (PlaceObjType)Enum.Parse(typeof(PlaceObjType), s);
                TPlaceObj o = TObjCreator(t, (ILocalSite)Parent());
                if (o != null)
                {
                    o.Load(node);
                    v.Add(o);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like LoadPlateMark, but the site is this sheet, and unparsable names or failing loads
        /// are dropped the same way.
        /// </summary>
        private void LoadMark(XNode node, List<TPlaceObj> v)
        {
            string s = ((XElement)node).Name.ToString();
            try
            {
                PlaceObjType t = (PlaceObjType)Enum.Parse(typeof(PlaceObjType), s);
                TPlaceObj o = TObjCreator(t, this);
                if (o != null)
                {
                    o.Load(node);
                    FMarks.Add(o);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A free page is checked first and is built on the sheet itself. Other types go through
        /// the category predicates and then the single types, and the first match wins. Anything
        /// else returns null, which both callers skip.
        /// </summary>
        private TPlaceObj TObjCreator(PlaceObjType Type, ILocalSite parent)
        {
            switch (Type)
            {
                case PlaceObjType.TKPlaceFreePage: return new TFreePage(this);
                default:
                    if (PlaceObjTypeExtension.IsRegisterMark(Type))
                    {
                        return new TRegMark(parent, Type);
                    }
                    else
                        if (PlaceObjTypeExtension.IsBarcodeMark(Type))
                        {
                            return new TBarMark(parent, Type);
                        }
                        else
                            if (PlaceObjTypeExtension.IsCommentMark(Type))
                            {
                                return new TCommentMark(parent, Type);
                            }
                            else
                                if (PlaceObjTypeExtension.IsBarCodeMark(Type))
                                {
                                    return new TBarCodeMark(parent, Type);
                                }
                                else
                                    if (PlaceObjTypeExtension.IsSignMark(Type))
                                    {
                                        return new TSigMark(parent, Type);
                                    }
                                    else
                                        if (Type == PlaceObjType.TKPlaceCenterMark)
                                        {
                                            return new TCenterMark(parent, Type);
                                        }
                                        else
                                            if (Type == PlaceObjType.TKPlaceGuideLine)
                                            {
                                                return new TGuideLine(parent, Type);
                                            }
                                            else
                                                if (Type == PlaceObjType.TkPlaceCustomMark)
                                                {
                                                    return new TCustomMark(parent, Type);
                                                }
                                                else
                                                    if (Type == PlaceObjType.TKPlaceCentralMark)
                                                    {
                                                        return new TCentralMark(parent, Type);
                                                    }
                                                    else
                                                        if (Type == PlaceObjType.TkPlaceFoldThree)
                                                        {
                                                            return new TFoldThreeMark(parent, Type);
                                                        }
                                                        else
                                                            if (Type == PlaceObjType.TkPlaceFoldSingle)
                                                            {
                                                                return new TFoldSingleMark(parent, Type);
                                                            }
                                                            else
                                                                return null;
            }
        }

        #endregion

        #region ILocalSpace 成员

        public override ILocalSpace Parent()
        {
            return _parent;
        }

        #endregion

        #region ILocalSite 成员

        /// <summary>
        /// 把幅旋转信息解析到规则里,
        /// 因为站点已脱离规则,不再关心规则,如CoreMatrix方法
        /// </summary>
        /// <returns></returns>
        public override float Rotation()
        {
            return Bag.GetRotation(PropName.SheetRotation);//早已方向确定,无需考虑规则
        }

        /// <summary>
        /// 版参考点
        /// </summary>
        public override ReferencePoint ElementAnchorPoint
        {
            get { return Bag.GetAnchorPoint(PropName.PlateElementAnchorPoint); }
        }

        /// <summary>
        /// 与父对象坐标原点的偏移量,即版大小
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override void Offset(out float x, out float y)
        {
            // Starts from the stored SheetOffsetX and SheetOffsetY, then ConvertLocal.Offset
            // shifts them by the sheet reference point against the element anchor, using the
            // parent's box and this sheet's box; Parent() is cast to TPlate, so any other parent
            // type throws. On the back side of RollWorkTumble, y is then mirrored within the plate
            // height: plate 1000, sheet 700 and y 100 give 200.
            x = Bag.GetFloat(PropName.SheetOffsetX);
            y = Bag.GetFloat(PropName.SheetOffsetY);
            //to adjust sheet referencepoint
            ConvertLocal.Offset(Bag.GetAnchorPoint(PropName.SheetReferencePoint),
        Bag.GetAnchorPoint(PropName.PlateElementAnchorPoint), ((TPlate)Parent()).LocalBox(),this.LocalBox(), ref x, ref y);
            if (WorkStyle == WorkStyle.RollWorkTumble && this.isBack())
            {
                y = PlateSize().Height - LocalBox().Height - y;
            }
        }

        #endregion

        #region ILocalRect 成员

        /// <summary>
        /// 版幅面大小
        /// </summary>
        public void SheetSize(out float width, out float height)
        {
            width = Bag.GetFloat(PropName.SheetWidth);
            height = Bag.GetFloat(PropName.SheetHeight);
        }

        /// <summary>
        /// 拼版大小
        /// </summary>
        /// <returns></returns>
        public SizeF PlateSize()
        {
            return new SizeF(Bag.GetFloat(PropName.PlateWidth), Bag.GetFloat(PropName.PlateHeight));
        }
        /// <summary>
        /// Acts only when there is exactly one impose; with none or several it changes nothing and
        /// returns false. When resizing is on, plate and sheet both grow by columns times the
        /// MinusSize width and rows times its height, and the new plate size is pushed to the
        /// parent TPlate before the impose adjusts itself. For example, 2 rows, 4 columns and a
        /// MinusSize of 3 by 5 add 12 to the widths and 10 to the heights.
        /// </summary>
        public bool AdjustByRealPage(SizeF realPageSize,bool isAdjustSheetSize)
        {
            if (FImp.Count == 1)//只有单拼版或双排拼版,不根据实际大小调整前一级(版大小或拼版大小)
            {
                FImp[0].RealPageSize = realPageSize;//拼版第一个页的实际大小
                FImp[0].IsAdjustByRealPage = true;//标记拼版已根据实际大小调整
                if (isAdjustSheetSize)//调整版的大小(仅对前面描述的拼版类型)
                {
                    int row = FImp[0].Rows;//行数
                    int col = FImp[0].Columns;//列数
                    SizeF minusSize = FImp[0].MinusSize;//最小页宽与页高之差,即减数
                    float widthSum = col * minusSize.Width;
                    float heightSum = row * minusSize.Height;
                    Bag.SetFloat(PropName.PlateWidth, Bag.GetFloat(PropName.PlateWidth) + widthSum);
                    Bag.SetFloat(PropName.PlateHeight, Bag.GetFloat(PropName.PlateHeight) + heightSum);

                    Bag.SetFloat(PropName.SheetWidth, Bag.GetFloat(PropName.SheetWidth) + widthSum);
                    Bag.SetFloat(PropName.SheetHeight, Bag.GetFloat(PropName.SheetHeight) + heightSum);
                    ((TPlate)Parent()).PlateSize=PlateSize();//根据版的大小,调整拼版大小
                }
                FImp[0].AdjustByRealPage(); //调整拼版页的大小这里面包括一个调整拼版的大小       
                return true;
            }
            return false;
        }
        /// <summary>
        /// 与父对象坐标原点的偏移量,即版大小
        /// </summary>
        public PointF XYOffset()
        {
            // Unlike Offset, returns the stored offsets without the reference point shift or the
            // tumble mirroring.
            return new PointF(Bag.GetFloat(PropName.SheetOffsetX), Bag.GetFloat(PropName.SheetOffsetY));
        }       
       
       
        /// <summary>
        /// 本质盒
        /// </summary>
        public override RectangleF LocalBox()
        {
            float w, h;
            SheetSize(out w, out h);
            return new RectangleF(0, 0, w, h);
        }

        /// <summary>
        /// Spans the plate size, whereas LocalBox spans the sheet size; both start at the origin.
        /// </summary>
        public RectangleF BBox
        {
            get
            {
                return new RectangleF(0, 0, PlateSize().Width, PlateSize().Height);
            }
        }
        #endregion

        #region ISheetInner 成员

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            // The rule receives the sheet's own box, so mapping uses the sheet size rather than
            // the plate size.
            rule.MapSheet(mt, LocalBox());
        }

        /// <summary>
        /// Only WorkAndTurn and WorkAndTumble, the styles that VisitChild walks twice, make the
        /// sheet the ornament root.
        /// </summary>
        public override bool IsOrnamentRoot
        {
            get
            {
                switch (GetWorkStyle())
                {
                    case WorkStyle.WorkAndTurn: return true;
                    case WorkStyle.WorkAndTumble: return true;
                    default: return false;
                }
            }
        }

        public override void CoreMatrix(Matrix mt)
        {
            CoreAsymmetry(mt);
        }

        public override ISheetInner Sheet()
        {
            return this;
        }

        #endregion

        /// <summary>
        /// SetSheetID and SetSide write into the template's DefState, while State() reads
        /// Tpl().State.
        /// </summary>
        public void SetSheetID(int v)
        {
            Tpl().DefState.SheetInx = v;
        }

        public void SetSide(bool back)
        {
            Tpl().DefState.isBack = back;
        }

        public TTemplate Tpl()
        {
            return FTpl;
        }

        /// <summary>
        /// Mirrors a box's left and right edges across the plate width and swaps them, so left
        /// stays below right; top and bottom are untouched.
        /// </summary>
        private void TurnBack(float[] Box)
        {
            float x = Box[0];
            Box[0] = TurnBack(Box[2]);
            Box[2] = TurnBack(x);
        }

        /// <summary>
        /// Only x is mirrored; y passes through unchanged.
        /// </summary>
        private void TurnBack(ref float x, ref float y)
        {
            x = TurnBack(x);
        }

        private float TurnBack(float x)
        {
            float w = Bag.GetFloat(PropName.PlateWidth);
            return w - x;
        }

        public PointF TurnBack(PointF pt)
        {
            float x, y;
            x = pt.X; y = pt.Y; TurnBack(ref x, ref y);
            return new PointF(x, y);
        }

        /// <summary>
        /// With plate width 1000 and a rect at X 100 with width 200, the right edge 300 becomes
        /// left 700 and the left edge 100 becomes right 900, so the width stays 200.
        /// </summary>
        public RectangleF TurnBack(RectangleF rect)
        {
            float[] Box = new float[] { rect.X, rect.Y, rect.Right, rect.Bottom };
            TurnBack(Box);
            return new RectangleF(Box[0], Box[1], Box[2] - Box[0], Box[3] - Box[1]);
        }

        /// <summary>
        /// for IVisitTpl interface
        /// </summary>
        /// <param name="Visitor"></param>
        public void VisitChild(IVisitTpl Visitor)
        {
            // The roll styles get one pass with changerule cleared. WorkAndTurn and WorkAndTumble
            // get a normal pass and then a second pass with changerule set, during which GetRule
            // returns the turn or tumble rule and TPage reads back template numbers. Any other
            // style visits no children.
            switch (GetWorkStyle())
            {
                case WorkStyle.RollWorkStack:
                case WorkStyle.RollWork:
                case WorkStyle.RollWorkTumble:
                    changerule = false;
                    VisitSheetChild(Visitor);
                    break;
                case WorkStyle.WorkAndTurn:
                case WorkStyle.WorkAndTumble:
                    changerule = false;
                    VisitSheetChild(Visitor);
                    changerule = true;
                    VisitSheetChildSecond(Visitor);
                    break;
            }
        }

        /// <summary>
        /// 虚拟版
        /// </summary>
        public bool isVirtualBack
        {
            get
            {
                return this.changerule;
            }
        }

        /// <summary>
        /// Before each impose, visits the marks from the previous impose's position up to this
        /// one's, then the impose itself. The trailing marks come next, then every plate mark.
        /// </summary>
        private void VisitSheetChild(IVisitTpl Visitor)
        {
            int s = 0; int j, m = 0;
            for (j = 0; j < FImp.Count; j++)
            {
                for (m = s; m < FImpPosition[j]; m++)
                {
                    FMarks[m].Visit(Visitor);
                }
                Visitor.VisitImpose(FImp[j]);
                s = FImpPosition[j];
            }
            for (m = s; m < FMarks.Count; m++)
            {
                FMarks[m].Visit(Visitor);
            }
            for (j = 0; j < FPlateMarks.Count; j++)
            {
                FPlateMarks[j].Visit(Visitor);
            }
        }

        /// <summary>
        /// Keeps the order of VisitSheetChild but skips guide lines among the marks, and center or
        /// central marks among the plate marks; every impose is still visited.
        /// </summary>
        private void VisitSheetChildSecond(IVisitTpl Visitor)
        {
            int s = 0;
            for (int j = 0; j < FImp.Count; j++)
            {
                for (int m = s; m < FImpPosition[j]; m++)
                {
                    if (!(FMarks[m] is TGuideLine))
                    {
                        FMarks[m].Visit(Visitor);                   
                    }                    
                }
                Visitor.VisitImpose(FImp[j]);
                s = FImpPosition[j];
            }
            for (int m = s; m < FMarks.Count; m++)
            {
                if (!(FMarks[m] is TGuideLine))
                {
                    FMarks[m].Visit(Visitor);
                }                
            }
            foreach (TPlaceObj p in FPlateMarks)
            {
                if (!(p is TCenterMark) && !(p is TCentralMark))
                {
                    p.Visit(Visitor);
                }
            }           
        }

        public IImpose ImposeAt(int Inx)
        {
            return FImp[Inx];
        }

        private int GetPageCount()
        {
            return PageCount;
        }

        public int PageCount
        {
            get
            {
                // The sum of the imposes' page counts, which is zero when there are no imposes.
                int count = 0;
                for (int k = 0; k < FImp.Count; k++)
                {
                    count = count + FImp[k].PageCount;
                }
                return count;
            }
        }

        /// <summary>
        /// Maps a sheet-wide index to an impose and a local index through running totals. With
        /// imposes of 4 and 6 pages and Inx 5, s is 4 after the first and 10 after the second, and
        /// 5 - 10 + 6 gives local page 1 of the second impose. An index at or past the total
        /// returns null.
        /// </summary>
        public IPage GetPage(int Inx)
        {
            int s = 0;
            for (int k = 0; k < FImp.Count; k++)
            {
                IImpose impose = FImp[k];
                s = s + impose.PageCount;
                if (Inx < s)
                {
                    return impose.GetPage(Inx - s + impose.PageCount);
                }
            }
            return null;
        }

        public string SheetName
        {
            get
            {
                return Bag.GetStr( PropName.SheetName);
            }
        }

        public ISheet OwnerSheet()
        {
            return this;
        }

        #region ISheet 成员

        public TSheet Object()
        {
            return this;
        }
        #endregion

        #region ILocalSite 成员
        public ILocalSite Site()
        {
            return this;
        }
        #endregion

        #region ILocalSitePrint 成员

        public IRunState State()
        {
            return Tpl().State;
        }

        /// <summary>
        /// Returns the shared back rule for every work style; SpaceRule is where the style is
        /// applied.
        /// </summary>
        public ILocalSpaceRule BackRule()
        {
            return _backRule;
        }

        /// <summary>
        /// 空间规则,由幅是否反面决定,
        /// </summary>
        /// <returns></returns>
        public ILocalSpaceRule SpaceRule()
        {
            return GetRule();
        }

        #endregion

        public bool isBack()
        {
            return State().isBack;
        }

        public bool isDrawBackTxt()
        {
            // True on the real back side and during the virtual back pass.
            return (isBack() || changerule);
        }

        public void Visit(IVisitTpl Visitor)
        {
            Visitor.VisitSheet(this);
        }

        /// <summary>
        /// RollWork and RollWorkStack use the shared back rule on the back. RollWorkTumble uses a
        /// new vertical rule on the back. WorkAndTumble and WorkAndTurn use a new tumble or turn
        /// rule during the virtual back pass. Every other case gets the shared front rule.
        /// </summary>
        private ILocalSpaceRule GetRule()
        {
            switch (GetWorkStyle())
            {
                case WorkStyle.RollWork:
                case WorkStyle.RollWorkStack:
                    if (isBack())
                    {
                        return _backRule;
                    }
                    break;
                case WorkStyle.RollWorkTumble:
                    if (isBack())
                    {
                        return new CVerticalRule();
                    }
                    break;
                case WorkStyle.WorkAndTumble:
                    if (changerule)
                    {
                        return new CWorkTumbleRule();
                    }
                    break;
                case WorkStyle.WorkAndTurn:
                    if (changerule)
                    {
                        return new CWorkTurnRule();
                    }
                    break;
            }
            return _frontRule;
        }

        public bool FrontAndBack
        {
            get
            {
                // True for RollWorkStack, WorkAndTurn and WorkAndTumble; RollWork, RollWorkTumble
                // and any other style give false.
                switch (GetWorkStyle())
                {
                    case WorkStyle.RollWork:
                    case WorkStyle.RollWorkTumble:
                        return false;
                    case WorkStyle.RollWorkStack:
                    case WorkStyle.WorkAndTurn:
                    case WorkStyle.WorkAndTumble:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public WorkStyle WorkStyle
        {
            get
            {
                return GetWorkStyle();
            }
        }

        public WorkStyle GetWorkStyle()
        {
            return Bag.GetWorkStyle(PropName.SheetStyle);
        }

        #region ILocalSitePrint 成员


        /// <summary>
        /// Wraps the drawing in BeginObj and EndObj. The agent's transform is saved before the
        /// sheet matrix is applied and restored after the outline, so later drawing is unaffected.
        /// The matrix comes from SpaceRule, so it differs on the back and virtual back passes.
        /// </summary>
        public void Draw(IGenerateAgent g)
        {
            float[] Box = new float[4];
            Matrix mt = new Matrix();
            g.BeginObj();
            CalcMatrix(mt, SpaceRule());
            g.SaveTransForm();
            g.SetTransForm(mt);
            ConvertLocal.LocalBox(LocalBox(), Box);
            g.DrawRc(new PointF(0, 0), Box[2], Box[3]);
            g.RestoreTransForm();
            mt.Dispose();
            g.EndObj();
        }
        #endregion
        #region ISheet 成员

        /// <summary>
        /// Each of the six obsolete creation and removal members here throws NotSupportedException.
        /// </summary>
        [Obsolete]
        public ICutLine NewCut(bool Horz)
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public IImpose NewImpose()
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public void Remove()
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public IPlaceObj NewPage()
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public IPlaceObj NewCustomMark()
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public IPlaceObj NewMark(PlaceObjType type)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
