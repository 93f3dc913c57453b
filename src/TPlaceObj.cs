/*
 * Base for placeable objects whose properties live in a PropBag and whose position comes from the
 * local-space chain. DrawCTM and GetCTM build the local-to-root matrix through CalcMatrix with the
 * space rule of the owning sheet. Rect maps the local rectangle through that matrix, and Draw sets
 * it on the generate agent around the subclass's OnDraw. The owning sheet, its run state and its
 * space rule are all found by asking the parent chain through Owner().
 */
using System;
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Xml.Linq;

namespace Founder.Brabetra.Impo
{
    public abstract class TPlaceObj : ILocalSite, IPlaceObj, IPropAccess
    {
        private PropBag bag = new PropBag();
        /// <summary>
        /// The setter casts to PropBag, so any other IPropBag implementation throws
        /// InvalidCastException.
        /// </summary>
        public IPropBag Bag { get { return bag; } set { bag = (PropBag)value; } }
        public virtual bool Load(XNode Node)
        {
            PropXML.LoadXML(Node, ((PropBag)Bag).FProp);
            return true;
        }
        public abstract void OnDraw(IGenerateAgent g);
        public abstract void Visit(IVisitTpl Visitor);

        public virtual  PlaceObjType TypeID
        {
            get { return PlaceObjType.HLINE; }
        }

        /// <summary>
        /// 获取对象的局部矩形
        /// </summary>
        public virtual RectangleF LocalRect
        {
            get { return LocalBox(); }
        }
        /// <summary>
        /// 获取对象的变换矩阵
        /// <para>该方法获得的仅为对象自身的变换结果，
        /// 并不包括从根至子的多层变换矩阵的乘积</para>
        /// </summary>
        /// <returns>对象的变换矩阵</returns>
        public Matrix GetCTM()
        {
            // Filled by CalcMatrix through DrawCTM; the caller owns the returned matrix and must
            // dispose it.
            Matrix matrix = new Matrix();
            DrawCTM(matrix);
            return matrix;
        }
        /// <summary>
        /// 获取对象的在版面空间的包围盒
        /// </summary>
        /// <returns>对象的造型矩形</returns>
        public RectangleF Rect()
        {
            Matrix matrix = new Matrix();           
            // Only the local rectangle and the matrix of the whole parent chain decide the result.
            RectangleF re = LocalRect;
            CalcMatrix(matrix, Rule());
            RectangleF rect = TransRect(matrix, re);
            matrix.Dispose();
            return rect;
        }
        /// <summary>
        /// 获得对象所在的页面局部空间的规则
        /// </summary>
        /// <returns>局部造型规则接口对象</returns>
        protected ILocalSpaceRule Rule()
        {
            return Sheet().SpaceRule();
        }
        /// <summary>
        /// 获取包含该对象的页面造型接口对象
        /// </summary>
        /// <returns>页面造型接口对象</returns>
        public override ISheetInner Sheet()
        {
            // Asks the parent, so the call climbs the chain until a site whose Sheet() does not
            // delegate answers.
            return Owner().Sheet();
        }
        /// <summary>
        /// 获取包含该对象的页面造型对象的局部空间对象
        /// </summary>
        /// <returns>局部空间对象</returns>
        public ILocalSite Owner()
        {
            // Throws InvalidCastException if the parent is not an ILocalSite.
            return (ILocalSite)Parent();
        }
        public virtual bool Visible
        {
            get
            {
                // A bitwise test: for example, the back face against an OnFace of front only gives
                // NONE, so the object is hidden.
                return (CurrentFace() & OnFace) != FaceOption.NONE;
            }
        }
        private FaceOption CurrentFace()
        {
            // 当前面是否为反面：实际反面或是虚拟反面
            if (State().isBack || Sheet().Object().isVirtualBack)
            {
                return FaceOption.BACK;
            }
            else
            {
                return FaceOption.FRONT;
            }
        }
        /// <summary>
        /// 获取该对象所在页面的当前状态
        /// </summary>
        /// <returns>页的状态对象</returns>
        public IRunState State()
        {
            return Sheet().State();
        }
        public virtual FaceOption OnFace
        {
            get
            {
                return FaceOption.FronAndBack;
            }
        }
        public virtual void DrawCTM(Matrix mt)
        {
            CalcMatrix(mt, Rule());
        }

        /// <summary>
        /// 该对象相对于页面对象的父亲
        /// </summary>
        public virtual ISheet OwnerSheet
        {
            get
            {
                return Sheet().OwnerSheet();
            }
        }

        /// <summary>
        /// Uses the same two-corner method as ILocalSpace.TransRect; for example, (0,0,10,5) under
        /// a translation by (3,4) gives (3,4,10,5).
        /// </summary>
        private RectangleF TransRect(Matrix mt, RectangleF r)
        {
            PointF p1 = r.Location;
            PointF p2 = p1 + r.Size;

            PointF[] pts = { p1, p2 };
            mt.TransformPoints(pts);
            p1 = pts[0];
            p2 = pts[1];
            float x1 = p1.X < p2.X ? p1.X : p2.X;
            float y1 = p1.Y < p2.Y ? p1.Y : p2.Y;
            float x2 = p1.X > p2.X ? p1.X : p2.X;
            float y2 = p1.Y > p2.Y ? p1.Y : p2.Y;
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }
        /// <summary>
        /// 提供一个绘制接口
        /// </summary>
        /// <param name="g">各类型的绘制目的</param>
        public void Draw(IGenerateAgent g)
        {

            // Hidden objects produce no BeginObj/EndObj pair at all.
            if (Visible == false)
            {
                return;
            }
            Matrix mt = new Matrix();
            
            // The order matters: the agent's transform is saved before it is replaced and restored
            // before EndObj, so OnDraw works in local coordinates and later objects see the
            // earlier transform.
            g.BeginObj();
            DrawCTM(mt);
            //记录当前变换矩阵
            g.SaveTransForm();
            g.SetTransForm(mt);
            OnDraw(g);
            g.RestoreTransForm();
            mt.Dispose();
            g.EndObj();
           

        }

       
    }
}
