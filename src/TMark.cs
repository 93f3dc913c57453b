/*
 * Base for marks placed either inside a site or directly on an imposition object, with all
 * settings kept in the property bag. The constructor chosen fixes FIsInSheet, which decides
 * whether Parent() returns the site or the imposition object, and so which chain CalcMatrix and
 * Offset walk. Placement uses the asymmetric core and ornament helpers and a square local box of
 * side LENGTH. Visibility combines the KEEP and invisible flags with the face test of the base
 * class.
 */
using System;
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Xml.Linq;

namespace Founder.Brabetra.Impo
{
    public abstract class TMark : TPlaceObj
    {
        protected PlaceObjType FTypeID;
        protected TSheet FSheet;
        /// <summary>
        /// Returned by Parent() while FIsInSheet is true.
        /// </summary>
        protected ILocalSite _parent;
        protected TImpose FImpose;
        protected bool FIsInSheet;
        /// <summary>
        /// Only sets the parent, in whose site the mark lies. Init and SetDefaults are not run, so
        /// FSheet, FTypeID and the default properties stay unset.
        /// </summary>
        public TMark(ILocalSite parent)
        {
            FIsInSheet = true;
            _parent = parent;
        }
        public TMark(ILocalSite Sheet, PlaceObjType TypeID)
        {
            // Init runs SetDefaults before _parent is assigned, so overrides of SetDefaults must
            // not reach Parent().
            Init(Sheet, TypeID);
            _parent = Sheet;
        }

        public TMark(TImpose Impose, PlaceObjType TypeID)
        {
            // _parent stays null here, and Parent() returns FImpose instead because Init clears
            // FIsInSheet.
            Init(Impose, TypeID);
        }
        public override bool Load(XNode Node)
        {
            // Uses the mark loader instead of the generic one used by TPlaceObj.Load.
            PropXML.LoadMarkXML(Node, ((PropBag)Bag).FProp);
            return true;
        }
        private void Init(TImpose Impose, PlaceObjType TypeID)
        {
            FIsInSheet = false;
            FImpose = Impose;
            // FIsInSheet and FImpose must be set before this call, because Sheet() goes through
            // Parent(), and Owner() casts that result to ILocalSite.
            FSheet = Sheet().Object();
            FTypeID = TypeID;
            SetDefaults();
        }

        private void Init(ILocalSite Sheet, PlaceObjType TypeID)
        {
            // 组织标记
            FIsInSheet = true;
            FSheet = Sheet.Sheet().Object();
            // FTypeID is set before SetDefaults because the TRegMark override reads it.
            FTypeID = TypeID;
            FImpose = null;
            SetDefaults();
        }
        /// <summary>
        /// 输出面指标记对象输出在版片的哪一面HP:
        /// FRONT(1):正面 BACK(2):反面 BOTH(3):双面
        /// 对于页码等组织对象，可指定标记随指定的
        /// 版面而输出在特定面上，并不受版片面的影响
        /// </summary>
        public override FaceOption OnFace
        {
            get
            {
                return (FaceOption)Bag.GetVisableSide(PropName.VisableSide);
            }
        }
        public override PlaceObjType TypeID
        {
            get { return FTypeID; }
        }
        /// <summary>
        /// 这里的对象获得的是经过自身元素锚点定位后的原点
        /// 对象在局部空间内的变换矩阵
        /// </summary>
        /// <param name="mt">返回矩阵的矩阵对象</param>
        public override void CoreMatrix(Matrix mt)
        {
            CoreAsymmetry(mt);
        }
        /// <summary>
        /// 获得对象相对于局部空间的属性变化矩阵。
        /// </summary>
        /// <param name="mt">返回矩阵的矩阵对象</param>
        /// <param name="rule">局部空间的规则</param>
        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            OrnamentAsymmetry(mt, rule);
        }
        /// <summary>
        /// 获取对象的旋转角度,（单位为度（0,90,180,270））
        /// </summary>
        /// <returns>指标记的旋转角度</returns>
        public override float Rotation()
        {
            return Bag.GetRotation(PropName.MARK_ROTATION);
        }
        /// <summary>
        /// 获取标记对象的元素锚点.
        /// </summary>
        public override ReferencePoint ElementAnchorPoint
        {
            get
            {
                return Bag.GetAnchorPoint(PropName.MARK_ELEMENT_ANCHOR_POINT);
            }
        }
        /// <summary>
        /// 根据标记属性获取元素是否可见
        /// </summary>
        public override bool Visible
        {
            get
            {
                bool ret;
                // The mark is visible only when KEEP is set, the invisible flag is clear and the
                // base face test passes.
                ret = Bag.GetBool(PropName.KEEP);
                ret = ret && !Bag.GetBool(PropName.INVISABLE_FLAG);
                return ret && base.Visible;
            }
        }
        /// <summary>
        /// 获取对象的父亲
        /// </summary>
        /// <returns>用作坐标空间基准对象</returns>
        public override ILocalSpace Parent()
        {
            if (FIsInSheet)
            {
                return _parent;
            }
            else
            {
                return FImpose;
            }
        }
        public override void Visit(IVisitTpl Visitor)
        {
            Visitor.VisitMark(this);
        }

        /// <summary>
        /// Writes every base default; it is virtual, so subclasses call it first and then overwrite
        /// the sizes.
        /// </summary>
        public virtual void SetDefaults()
        {
            Bag.SetFloat(PropName.X, 0);
            Bag.SetFloat(PropName.Y, 0);
            Bag.SetFloat(PropName.WIDTH, 0);
            Bag.SetFloat(PropName.HEIGHT, 0);
            Bag.SetFloat(PropName.LENGTH, 0);
            Bag.SetRotation(PropName.MARK_ROTATION, Contract.Rotation.R0);
            Bag.SetVisableSide(PropName.VisableSide, Contract.VisableSide.FRONT_AND_BACK);
            Bag.SetBool(PropName.COLOR_TYPE, false);
            Bag.SetBool(PropName.IN_SHEET, true);
            Bag.SetBool(PropName.KEEP, true);
            Bag.SetAnchorPoint(PropName.MARK_GLOBAL_ANCHOR_POINT, ReferencePoint.BOTTOM_LEFT);
            Bag.SetAnchorPoint(PropName.MARK_ELEMENT_ANCHOR_POINT, ReferencePoint.BOTTOM_LEFT);
            // IN_SHEET is written as true above and reset here for marks placed on the imposition
            // object.
            if (!FIsInSheet)
            {
                Bag.SetBool(PropName.IN_SHEET, false);
            }
            Bag.SetBool(PropName.INVISABLE_FLAG, false);
        }
        /// <summary>
        /// 获取对象的位置偏移量，对象所在局部坐标空间的原点与对象自身
        /// 的元素锚点（关键点）的偏移量。
        /// </summary>
        /// <param name="x">返回偏移在x方向的偏移量</param>
        /// <param name="y">返回偏移在y方向的偏移量</param>
        public override void Offset(out float x, out float y)
        {
            // Starts from the stored X and Y values, which ConvertLocal.Offset then adjusts using
            // the global and element anchors against the parent's box and this box. Parent() must
            // not be null here.
            x = Bag.GetFloat(PropName.X);
            y = Bag.GetFloat(PropName.Y);
            ConvertLocal.Offset(Bag.GetAnchorPoint(PropName.MARK_GLOBAL_ANCHOR_POINT),
               Bag.GetAnchorPoint(PropName.MARK_ELEMENT_ANCHOR_POINT), Parent().LocalBox(), LocalBox(), ref x, ref y);
        }
        /// <summary>
        /// 获取对象的局部空间矩形。（不受自身原点影响）
        /// </summary>
        /// <returns>局部包围盒</returns>
        public override RectangleF LocalBox()
        {
            // Returns a square at the origin with side LENGTH; for example, 10 gives (0,0,10,10),
            // and the default LENGTH of 0 gives an empty box.
            float length = Bag.GetFloat(PropName.LENGTH);
            return new RectangleF(0, 0, length, length);
        }
    }
}
