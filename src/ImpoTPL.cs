/*
 * Holds the loaded imposition template. TTemplate reads an XML file into its property bag, then
 * builds one TSheet and one paired TPlate per child of the first Sheets element, keeping both
 * lists at matching indexes. TGroup loads a nested tree of marks, groups and impose jobs and hands
 * them to an IVisitTpl, marks and groups before impose jobs. CDefRunState supplies default per-run
 * values (sheet, signature, back side) and default page and mark boxes, and TTemplate reads the
 * signature from whichever run state is current. TImpoLib lists mark types by index and creates
 * templates.
 */
using System;
using System.Collections.Generic;
using Founder.Brabetra.Impo.Contract;
using System.Xml.Linq;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Xml.XPath;
using System.IO;

namespace Founder.Brabetra.Impo
{
    public class TPropAcc : IPropAccess
    {
        /// <summary>
        /// Setting Bag casts to PropBag, so any other IPropBag implementation throws
        /// InvalidCastException; code elsewhere casts Bag back to PropBag to reach FProp.
        /// </summary>
        public  IPropBag Bag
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
        PropBag bag = new PropBag();
    }

    public class TImpoLib : IImpoLib
    {//6个标志： Cross，horn, sig, AFrame UVBox, Comment 
        /// <summary>
        /// Mark types reported by EnumMark, in index order.
        /// </summary>
        static int[] _flag = new int[] { (int)PlaceObjType.CROSSMARK, 
            (int)PlaceObjType.CROSSHORNMARK,
            (int)PlaceObjType.NUMBERCUT,
            (int)PlaceObjType.V_CUT, 
            (int)PlaceObjType.H_CUT,
            (int)PlaceObjType.PERFORATE_CUT, 
            (int)PlaceObjType.COLOR_BAR_MARK, 
            (int)PlaceObjType.COLOR_MARK, 
            (int)PlaceObjType.BARLINE_MARK, 
            (int)PlaceObjType.BARFRAME_MARK, 
            (int)PlaceObjType.BARBOX_MARK,
            (int)PlaceObjType.COMMENT_MARK,
            (int)PlaceObjType.SIGNATURE_MARK,
            (int)PlaceObjType.UVBOX_MARK,
            (int)PlaceObjType.UVBOX_MARK };
        public int EnumMark(int Inx)
        {
            // Indexes at or past the end return -1, which callers can use to stop enumerating; a
            // negative index is not caught here and throws.
            if (Inx >= _flag.Length)
                return -1;
            return _flag[Inx];
        }

        public ITemplate CreateTpl()
        { return TTemplate.Create(); }
    }



    public class TTemplate : TPropAcc, ITemplate
    {
        /// <summary>
        /// FSheet and FPlate grow together in LoadSheets, so the plate for FSheet[i] is FPlate[i].
        /// </summary>
        protected List<TSheet> FSheet = new List<TSheet>();
        protected List<TPlate> FPlate = new List<TPlate>();  //共用层数据 

        /// <summary>
        /// Current run state; it starts as _defState and returns to it when SetState gets null.
        /// </summary>
        IRunState _state;//状态=》开始状态    
        CDefRunState _defState = new CDefRunState();

        public TTemplate()
        {
            _state = _defState;
        }

        public CDefRunState DefState { get { return _defState; } }
        public IRunState State { get { return _state; } }

        /////加载Sheet  um
        private bool LoadSheets(XNode root)
        {
            //在Sheets结下，加载每列
            XElement sheets = ((XElement)root).Descendants("Sheets").First();
            foreach (var el in sheets.Elements())
            {//加载Sheet 每一列，对于正反面，Sheet里有两张板
                // The plate is made first because the sheet constructor takes it, then linked back
                // so each can reach the other.
                TPlate plate = new TPlate();//sheet 映射出一张板
                TSheet sheet = new TSheet(this, plate);
                plate.SheetInPlate = sheet;

                // A failing sheet stops loading, but sheets already added stay in FSheet and
                // FPlate.
                if (!sheet.Load(el))
                    return false;
                FSheet.Add(sheet);//共用层数据  

                // Size and offset are read after Load so they come from the loaded sheet.
                plate.PlateSize = sheet.PlateSize();
                plate.XYOffset = sheet.XYOffset();
                FPlate.Add(plate);
            }
            return true;
        }

        public bool? IsContainBack()
        {
            // Null means nothing is loaded; otherwise only the first sheet's FrontAndBack is
            // consulted, and the result is its negation.
            if (FSheet.Count == 0) return null;
            else return !FSheet[0].FrontAndBack;
        }

        /////加载模板文件 um
        public bool Load(string FileName)
        {
            try
            {
                // Any exception, including a missing Sheets element from First(), makes Load
                // return false, possibly after part of the data was already stored.
                XDocument doc = XDocument.Load(FileName);
                XElement root = doc.Root;
                // Root attributes except id go into the bag before the sheets load.
                PropXML.LoadXML(root, ((PropBag)Bag).FProp);

                return LoadSheets(root);
            }
            catch
            {
                return false;
            }
        }

        public int SheetCount { get { return FSheet.Count; } }

        public ISheet SheetAt(int Inx)
        {
            // There is no range check beyond List's own, which throws for a bad index.
            return FSheet[Inx];
        }

        public void SetSignatureID(int v)
        {
            // This always writes the default state while SignatureID reads the current one, so
            // after SetState with another state the value set here is not what SignatureID
            // returns.
            _defState.SignatureInx = v;
        }

        public string GetSheetName()
        {
            return FSheet.Count > 0 ? FSheet[0].SheetName : null;
        }

        //多次开始走完流程，重置到开始状态
        public void SetState(IRunState state)
        {
            // Null resets to the default state, for starting a new pass.
            if (state == null)
                state = _defState;
            _state = state;
        }

        public void Visit(IVisitTpl Visitor)
        {
            // Sheets are visited in load order.
            foreach (TSheet sheet in FSheet)
                sheet.Visit(Visitor);
        }




        static public TTemplate Create()
        {
            return new TTemplate();
        }



        #region IRunState 接口
        //当前处理信号 SigID
        public int SignatureID()
        {
            return _state.SignatureInx;
        }

        [Obsolete]
        public bool Save(string fileName)
        {
            throw new System.NotImplementedException();
        }

        //可再利用排版, 用于创建新Sheet
        [Obsolete]
        public ISheet NewSheet()
        {
            throw new System.NotImplementedException();
        }

        //未使用
        [Obsolete]
        public void SetSigMarkNum(int v)
        {
            throw new System.NotImplementedException();
        }
        #endregion
    }

    public class TGroup : TPlaceObj
    {
        protected ILocalSite _parent;
        /// <summary>
        /// Marks and nested groups share this list in document order; impose jobs are kept apart in
        /// impose.
        /// </summary>
        protected List<TPlaceObj> group = new List<TPlaceObj>();
        protected List<TImpose> impose = new List<TImpose>();

        public TGroup(ILocalSite parent)
        {
            _parent = parent;
        }

        public override ILocalSpace Parent() { return _parent; }

        #region IPlaceObj接口

        public override bool Load(XNode node)
        {
            PropXML.LoadGroupXML(node, ((PropBag)Bag).FProp);
            // Properties load before children; Load always reports true, with failures surfacing
            // as exceptions or skipped marks.
            LoadChildren(node);
            return true;

        }

        void LoadChildren(XNode root)
        {
            // A missing GroupElements child makes the loop throw NullReferenceException.
            XElement edgesNode = ((XElement)root).Element("GroupElements");
            foreach (var el in edgesNode.Elements())
            {
                // Impose and ElementGroup names are compared case-insensitively; every other name
                // is treated as a mark.
                if (el.Name.ToString().ToLower().CompareTo("Impose".ToLower()) == 0)
                {
                    var im = new TImpose(this);
                    im.Load(el);
                    impose.Add(im);
                }
                else if (el.Name.ToString().ToLower().CompareTo("ElementGroup".ToLower()) == 0)
                {
                    var im = new TGroup(this);
                    im.Load(el);
                    group.Add(im);
                }
                else
                {
                    LoadMark(el, group);
                }
            }
        }

        void LoadMark(XNode node, List<TPlaceObj> v)
        {
            string s = ((XElement)node).Name.ToString();
            try
            {
                // Enum.Parse is case-sensitive, so a name that does not exactly match a
                // PlaceObjType throws and lands in the catch, skipping the element.
                PlaceObjType type = (PlaceObjType)Enum.Parse(typeof(PlaceObjType), s);
                // Types not listed in TObjCreator give null and are skipped too.
                TPlaceObj obj = TObjCreator(type);
                if (obj != null)
                {
                    // The object is added after Load, so one whose Load throws is skipped like an
                    // unknown element.
                    obj.Load(node);
                    v.Add(obj);
                }
            }
            catch
            {
                return;
            }
        }

        TPlaceObj TObjCreator(PlaceObjType Type)
        {
            switch (Type)
            {
                // Every created object gets this group as its parent.
                case PlaceObjType.FREE_PAGE: return new TFreePage(this);
                case PlaceObjType.CROSSMARK:
                case PlaceObjType.CROSSHORNMARK:
                case PlaceObjType.NUMBERCUT:
                case PlaceObjType.V_CUT:
                case PlaceObjType.H_CUT:
                case PlaceObjType.PERFORATE_CUT:
                case PlaceObjType.COLOR_BAR_MARK:
                case PlaceObjType.LINE_AREA_MARK:
                case PlaceObjType.COLOR_MARK:
                case PlaceObjType.UVBOX_MARK:
                    return new TRegMark(this, Type);
                case PlaceObjType.BARLINE_MARK:
                case PlaceObjType.BARFRAME_MARK:
                case PlaceObjType.BARBOX_MARK:
                    return new TBarMark(this, Type);
                case PlaceObjType.COMMENT_MARK: return new TCommentMark(this, Type);
                case PlaceObjType.BAR_CODE: return new TBarCodeMark(this, Type);
                case PlaceObjType.SIGNATURE_MARK: return new TSigMark(this, Type);
                case PlaceObjType.CENTER_MARK: return new TCenterMark(this, Type);
                case PlaceObjType.GUIDE_LINE: return new TGuideLine(this, Type);
                case PlaceObjType.CUSTOM_MARK: return new TCustomMark(this, Type);
                default: return null;
            }
        }

        #endregion
        //--------end plate IPlaceObj 
        #region override IImpose

        public override float Rotation()
        {
            return Bag.GetRotation(PropName.ANGLE);
        }

        public override ReferencePoint ElementAnchorPoint { get { return Bag.GetAnchorPoint(PropName.ANCHOR_POINT); } }

        public override void Offset(out float x, out float y)
        {
            // The raw offsets from the bag are then converted from anchor-to-anchor into corner
            // form by ConvertLocal.Offset, using the parent's local box and this group's own size.
            x = Bag.GetFloat(PropName.X_OFFSET);
            y = Bag.GetFloat(PropName.Y_OFFSET);
            ConvertLocal.Offset(Bag.GetAnchorPoint(PropName.PARENT_ANCHOR_POINT),
                 Bag.GetAnchorPoint(PropName.ANCHOR_POINT),
                 Parent().LocalBox(),
                 LocalBox(), ref x, ref y);
        }

        public override System.Drawing.RectangleF LocalBox()
        {
            // The box always starts at 0,0; only width and height come from the bag.
            return new RectangleF(0, 0, Bag.GetFloat(PropName.ELEMENT_WIDTH), Bag.GetFloat(PropName.ELEMENT_HEIGH));
        }
        #endregion
        //--------end plate IPlaceObj 
        #region IElementGroup接口  

        public override void Visit(IVisitTpl Visitor)
        {//在树上巡视                                                                               
            // All marks and subgroups are visited first, recursing into subgroups, then each
            // impose job through VisitImpose, so jobs follow marks whatever their document order.
            for (int i = 0; i < group.Count; i++)
                group[i].Visit(Visitor);   //:MARK
            for (int i = 0; i < impose.Count; i++)
                Visitor.VisitImpose(impose[i]);   //:JOB
        }

        #endregion

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            OrnamentAsymmetry(mt, rule);
        }
        public override void CoreMatrix(Matrix mt)
        {
            CoreAsymmetry(mt);
        }

        public override void OnDraw(IGenerateAgent g) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Virtual members give fixed defaults that subclasses can override; TTemplate uses one as its
    /// initial and fallback state.
    /// </summary>
    public class CDefRunState : IRunState
    {
        bool _back;
        int _sheetID, _sigID;

        public CDefRunState()
        {
            // Defaults are front side, sheet 0 and signature 0.
            _back = false;
            _sheetID = _sigID = 0;
        }

        #region IRunState 接口
        //当前页 c_tpl.Back()  
        public bool isBack { get { return _back; } set { _back = value; } }
        public string JobLayOutPath { get; set; }
        public int SignatureInx { get { return _sigID; } set { _sigID = value; } }
        public int SheetInx { get { return _sheetID; } set { _sheetID = value; } }

        public virtual int PageNo(int TemplateNo, string partName)
        {
            // The template number is returned unchanged; partName is ignored here and left to
            // overrides.
            return TemplateNo;
        }

        public virtual RectangleF PageBBox(IPage page)
        {
            // The whole page from the origin, sized by PageSize.
            return new RectangleF(new PointF(0, 0), page.PageSize);
        }
        //b=0使用，未出血 
        public virtual EdgeOption Bleed(IPage page, out RectangleF val)
        {
            // Zero bleed on every side, reported with EdgeOption.ALL.
            val = new RectangleF(0, 0, 0, 0);
            return EdgeOption.ALL;
        }

        public virtual PointF PageOffset(IPage page)
        {
            return new PointF(0, 0);
        }

        public virtual RectangleF MarkBBox(IPropBag prop)
        {
            // A fixed 72 by 72 box at the origin, whatever prop holds.
            return new RectangleF(0, 0, 72, 72);
        }
        #endregion
    }
}
