/*
 * Base class for a page placed on a sheet. It loads the page's properties, its front and back
 * content bags, its marks and its crop marks from one XML element, and can visit or draw them.
 * Subclasses supply the content transform, page size, row, column and defaults. The template
 * number, and the page number built from it, depend on the sheet's work style and on whether the
 * current pass is a back or virtual back side, so the same page can answer differently from one
 * pass of the sheet to the next. Crop marks are kept apart from the other marks and are reached
 * only through Crop and VisitCrop.
 */
using System;
using System.Xml.Linq;
using Founder.Brabetra.Impo.Contract;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
    public abstract class TPage : TPlaceObj, IPage
    {
        protected int FPageNo;
        /// <summary>
        /// The front and back content have separate property bags, and TemplateNo reads
        /// PageTemplateNo from one or the other depending on the side being produced.
        /// </summary>
        private PropBag frontpagebag = new PropBag();
        private PropBag backpagebag = new PropBag();

        public abstract void ContentCTM(Matrix mt);

        public abstract SizeF PageSize
        {
            get;
        }

        public abstract int Column
        {
            get;
        }

        public abstract int Row
        {
            get;
        }

        public abstract void SetDefaults();

        /// <summary>
        /// The setter casts to PropBag, so assigning any other IPropBag implementation throws
        /// InvalidCastException; the same holds for BackPageBag.
        /// </summary>
        protected IPropBag FrontPageBag
        {
            get
            {
                return frontpagebag;
            }
            set
            {
                frontpagebag = (PropBag)value;
            }
        }
        protected IPropBag BackPageBag
        {
            get
            {
                return backpagebag;
            }
            set
            {
                backpagebag = (PropBag)value;
            }
        }
        /// <summary>
        /// Crop marks are held apart from FMarks. Visit never reaches them, and callers get them
        /// through Crop and VisitCrop.
        /// </summary>
        protected System.Collections.Generic.List<TCropMark> FCrop = new System.Collections.Generic.List<TCropMark>();
        protected System.Collections.Generic.List<TPlaceObj> FMarks = new System.Collections.Generic.List<TPlaceObj>();

        public TPage()
        {
            IsZoomToFit = false;
        }

        /// <summary>
        /// Init only forwards to SetDefaults; the constructor shown does not call it.
        /// </summary>
        protected virtual void Init()
        {
            SetDefaults();
        }

        /// <summary>
        /// Loads in a fixed order: page properties into the main bag, FrontPageContent and
        /// BackPageContent into their own bags, ordinary marks, then crop marks. Only the crop
        /// step's result is returned, and the result of LoadMarksExceptCrop is ignored. The node
        /// must be an XElement, or the casts throw.
        /// </summary>
        public override bool Load(XNode Node)
        {
            PropXML.LoadPageXML(Node, ((PropBag)Bag).FProp);
            PropXML.LoadPageContent(((XElement)Node).Element("FrontPageContent"), frontpagebag.FProp);
            PropXML.LoadPageContent(((XElement)Node).Element("BackPageContent"), backpagebag.FProp);
            LoadMarksExceptCrop(Node);
            return LoadCrop(Node);
        }

        /// <summary>
        /// CropMark children are read before InnerCropMark children, so FCrop holds every enabled
        /// outer mark ahead of any inner one. Only an Enabled value exactly equal to "true"
        /// (case-sensitive) creates a mark; any other value skips the element. With no
        /// ChildElements element, FCrop stays empty and the method still returns true.
        /// </summary>
        protected virtual bool LoadCrop(XNode node)
        {
            XElement eContain = ((XElement)node).Element("ChildElements");
            if (eContain != null)
            {
                string strVal;
                TCropMark o;
                foreach (XElement eChild in eContain.Elements("CropMark"))
                {
                    strVal = eChild.Attribute("Enabled").Value;
                    if (strVal == "true")
                    {
                        o = new TCropMark(this, PlaceObjType.TKPlaceCropMark);
                        o.Load(eChild);
                        FCrop.Add(o);
                    }                   
                }
                foreach (XElement eChild in eContain.Elements("InnerCropMark"))
                {
                    strVal = eChild.Attribute("Enabled").Value;
                    if (strVal == "true")
                    {
                        o = new TCropMark(this, PlaceObjType.TKPlaceCropMark);
                        o.Load(eChild);
                        FCrop.Add(o);
                    }                   
                }
            }
            return true;
        }

        /// <summary>
        /// Every child of ChildElements goes to LoadMarks, whatever its name. LoadMarks keeps only
        /// those whose name parses as a PlaceObjType and for which TObjCreator returns an object.
        /// </summary>
        protected virtual bool LoadMarksExceptCrop(XNode node)
        {
            XElement eContain = ((XElement)node).Element("ChildElements");
            if (eContain != null)
            {
                foreach (XElement eChild in eContain.Elements())
                {
                    LoadMarks(eChild, FMarks);
                }
            }
            return true;
        }

        /// <summary>
        /// Unknown element names throw in Enum.Parse and are dropped by the catch. A mark is added
        /// only once its Load has run, so one whose Load throws is dropped too.
        /// </summary>
        private void LoadMarks(XNode node, System.Collections.Generic.List<TPlaceObj> v)
        {
            string s = ((XElement)node).Name.ToString();
            try
            {
                PlaceObjType t = (PlaceObjType)Enum.Parse(typeof(PlaceObjType), s);
                TPlaceObj o = TObjCreator(t);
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
        /// The category predicates are tested before the single types, and the first test that
        /// matches picks the class, so a type in several categories gets the earlier class. A type
        /// that matches nothing yields null, which LoadMarks treats as not a mark.
        /// </summary>
        private TPlaceObj TObjCreator(PlaceObjType Type)
        {
            switch (Type)
            {
                default:
                    if (PlaceObjTypeExtension.IsRegisterMark(Type))
                    {
                        return new TRegMark(this, Type);
                    }
                    else
                        if (PlaceObjTypeExtension.IsBarcodeMark(Type))
                        {
                            return new TBarMark(this, Type);
                        }
                        else
                            if (PlaceObjTypeExtension.IsCommentMark(Type))
                            {
                                return new TCommentMark(this, Type);
                            }
                            else
                                if (PlaceObjTypeExtension.IsBarCodeMark(Type))
                                {
                                    return new TBarCodeMark(this, Type);
                                }
                                else
                                    if (PlaceObjTypeExtension.IsSignMark(Type))
                                    {
                                        return new TSigMark(this, Type);
                                    }
                                    else
                                        if (Type == PlaceObjType.TkPlaceCustomMark)
                                        {
                                            return new TCustomMark(this, Type);
                                        }
                                        else
                                            if (Type == PlaceObjType.TKPlaceCentralMark)
                                            {
                                                return new TCentralMark(this, Type);
                                            }
                                            else
                                                if (Type == PlaceObjType.TkPlaceFoldThree)
                                                {
                                                    return new TFoldThreeMark(this, Type);
                                                }
                                                else
                                                    if (Type == PlaceObjType.TkPlaceFoldSingle)
                                                    {
                                                        return new TFoldSingleMark(this, Type);
                                                    }
                                                    else
                                                        if (Type == PlaceObjType.TKPlaceCross)
                                                        {
                                                            return new TFoldCross(this, Type);
                                                        }
                                                        else
                                                            return null;
            }
        }

        /// <summary>
        /// The page itself is visited before its marks, and the marks follow in load order; crop
        /// marks are not included.
        /// </summary>
        public override void Visit(IVisitTpl Visitor)
        {
            Visitor.VisitPage(this);
            for (int s = 0; s < FMarks.Count; s++)
            {
                FMarks[s].Visit(Visitor);
            }
        }
        /// <summary>
        /// Draws a placeholder: the outline of the page box with the corner at (w, h) cut
        /// diagonally and folded, a filled bar, and the page number counted from one. For a 200 by
        /// 300 box, the cut runs from (180, 300) to (200, 270), the fold point is (180, 270), the
        /// bar starts at (40, 240) and measures 120 by 15, and the text box is 100 by 37.5 at size
        /// 30.
        /// </summary>
        public override void OnDraw(IGenerateAgent g)
        {
            int iPageNo = PageNo() + 1;
            RectangleF pageBox = State().PageBBox(this);
            float w = pageBox.Width, h = pageBox.Height;
            g.SetPenWidth(0.28f);
            g.SetPenColor(1);
            g.SetBrushColor(0.6F);

            PointF[] Pts = new PointF[6];
            Pts[0].X = 0; Pts[0].Y = 0;
            Pts[1].X = 0; Pts[1].Y = h;
            Pts[2].X = w * 9 / 10f; Pts[2].Y = h;
            Pts[3].X = w; Pts[3].Y = h * 9 / 10f;
            Pts[4].X = w; Pts[4].Y = 0;
            Pts[5].X = w * 9 / 10f; Pts[5].Y = h * 9 / 10f;
            g.DrawLine(Pts[0], Pts[1]);
            g.DrawLine(Pts[1], Pts[2]);
            g.DrawLine(Pts[2], Pts[3]);
            g.DrawLine(Pts[3], Pts[4]);
            g.DrawLine(Pts[4], Pts[0]);
            g.DrawLine(Pts[2], Pts[5]);
            g.DrawLine(Pts[3], Pts[5]);

            PointF Pt = new PointF();
            Pt.X = w * 2 / 10f; Pt.Y = h * 8 / 10f;
            g.FillRc(Pt, w * 3 / 5, h / 20);
            g.SetBrushColor(1);

            PointF Pt1 = new PointF();
            Pt1.X = w / 2; Pt1.Y = h * 2 / 5f;
            String Str1 = iPageNo.ToString();

            // The text is placed by a translation-only matrix, so DrawTxt draws at (0, 0) of that
            // box; the matrix is disposed after DrawTxt.
            Matrix mt = new Matrix(1, 0, 0, 1, Pt1.X - 50, Pt1.Y);
            g.SetTransForm(mt);
            g.DrawTxt(new RectangleF(0, 0, w / 2, h / 8), h / 10, Str1, true, true);
            mt.Dispose();
        }

        /// <summary>
        /// Returns the back bag's PageTemplateNo minus one when the sheet is in the virtual back
        /// pass of WorkAndTurn or WorkAndTumble, or when the run state is on the back; otherwise it
        /// returns the front's value minus one, so a stored 3 gives 2. TSheet sets its virtual back
        /// flag only when the second pass of VisitChild begins, so the answer depends on when this
        /// is called.
        /// </summary>
        public int TemplateNo()
        {
            int ifront = FrontPageBag.GetInt(PropName.PageTemplateNo);
            int iback = BackPageBag.GetInt(PropName.PageTemplateNo);
            WorkStyle sheetStyle = Sheet().Object().GetWorkStyle();
            switch (sheetStyle)
            {
                case WorkStyle.WorkAndTumble:
                case WorkStyle.WorkAndTurn:
                    if (Sheet().Object().isVirtualBack)
                    {
                        return iback - 1;
                    }
                    break;
            }
            if (State().isBack)
            {
                return iback - 1;
            }
            return ifront - 1;
        }

        /// <summary>
        /// RollWorkStack uses only the front number, and every other style takes the larger of the
        /// two. With front 2 and back 5 the result is 4, or 1 under RollWorkStack.
        /// </summary>
        public int MaxTemplateNo()
        {
            int ifront = FrontPageBag.GetInt(PropName.PageTemplateNo);
            int iback = BackPageBag.GetInt(PropName.PageTemplateNo);
            int maxTemplateNo = 0;
            WorkStyle sheetStyle = Sheet().Object().GetWorkStyle();
            switch (sheetStyle)
            {
                case WorkStyle.RollWorkStack:
                    maxTemplateNo = ifront - 1;
                    break;
                default:
                    maxTemplateNo = Math.Max(ifront - 1, iback - 1);
                    break;
            }
            return maxTemplateNo;
        }

        /// <summary>
        /// The run state resolves the number from the current template index and the part name, so
        /// it follows the same side rules as TemplateNo.
        /// </summary>
        public int PageNo()
        {
            return State().PageNo(TemplateNo(), PartName);
        }

        /// <summary>
        /// The index is into FCrop in load order; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IPlaceObj Crop(int Inx)
        {
            return FCrop[Inx];
        }

        public void VisitCrop(IVisitTpl Visitor)
        {
            for (int s = 0; s < FCrop.Count; s++)
            {
                FCrop[s].Visit(Visitor);
            }
        }

        /// <summary>
        /// 参考点
        /// </summary>
        public override ReferencePoint ElementAnchorPoint
        {
            get { return Bag.GetAnchorPoint(PropName.PlateElementAnchorPoint); }
        }

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            OrnamentAsymmetry(mt, rule);
        }


        /// <summary>
        /// 放大镜凸显
        /// </summary>
        /// <param name="mt"></param>
        public override void CoreMatrix(Matrix mt)
        {
            CoreAsymmetry(mt);
        }

        public override void DrawCTM(Matrix mt)
        {
            ContentCTM(mt);
        }

        public string PartName
        {
            get
            {
                // A front bag with no PART entry gives "A1".
                if (!FrontPageBag.IsContain(PropName.PART))
                {//数据库新建的内容压铁的处理
                    return "A1";
                }
                return FrontPageBag.GetStr(PropName.PART);
            }
        }
        public bool IsZoomToFit { get; set; }
        /// <summary>
        /// Returns the factor that fits the page box inside this object's Rect, after the absolute
        /// content offsets are subtracted from the Rect's width and height; the smaller of the two
        /// axis ratios wins. At 90 or 270 degrees the page's width and height are swapped. Content
        /// of 200 by 300 with a page of 100 by 200 gives min(2, 1.5) = 1.5 unrotated and min(1, 3)
        /// = 1 at 90. A zero page width or height gives 1.
        /// </summary>
        protected float GetPageScaleXY(float contentRotation, int pos = 0, float contentOffsetX = 0, float contentOffsetY = 0)
        {
            RectangleF contentRect = this.Rect();
            int bleedsPosition = 1;
            int powerStripPosition = 1;
            float contentWidth = contentRect.Width - (Math.Abs(contentOffsetX) * bleedsPosition);
            float contentHeight = contentRect.Height - (Math.Abs(contentOffsetY) * powerStripPosition);
            float[] Box = new float[4];
            ConvertLocal.PageBBox(this.State().PageBBox(this), Box);
            float pageWidth = Box[2] - Box[0]; float pageHeight = Box[3] - Box[1];
            float scale = 1;
            if (pageWidth != 0 && pageHeight != 0)
            {
                if (contentRotation == 90 || contentRotation == 270)
                    scale = Math.Min(contentWidth / pageHeight, contentHeight / pageWidth);
                else
                    scale = Math.Min(contentWidth / pageWidth, contentHeight / pageHeight);
            }
            return scale;
        }
    }
}
