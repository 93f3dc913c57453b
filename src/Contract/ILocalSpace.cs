/*
 * Defines a node in a tree of local coordinate spaces and builds the matrix that maps a node's
 * local coordinates up to the root. Subclasses supply the parent link, the local box, the offset,
 * the rotation and two matrix pieces: a core matrix that places the node in its parent, and an
 * ornament matrix produced by an ILocalSpaceRule. CalcMatrix walks the parent chain, appending
 * every node's core matrix and the ornament of the nearest ornament root. The protected helpers
 * give subclasses ready-made core and ornament builders, and TransRect and RotateRect work on
 * boxes stored as float[4] x1, y1, x2, y2.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public abstract class ILocalSpace
    {
        /// <summary>
        /// 获得对象的父亲
        /// </summary>
        /// <returns>用作坐标空间基准对象</returns>
        public abstract ILocalSpace Parent();
        /// <summary>
        /// Fills mt with the rule-dependent ornament matrix; CalcMatrix calls it on the nearest
        /// ornament root and on the object itself.
        /// </summary>
        public abstract void Ornament(Matrix mt, ILocalSpaceRule rule);
        /// <summary>
        /// Fills mt with the node's own placement relative to its parent; CalcMatrix appends one of
        /// these for each node on the way to the root.
        /// </summary>
        public abstract void CoreMatrix(Matrix mt);
        public abstract RectangleF LocalBox();

        /// <summary>
        /// 获取用作锚点的参照点.
        /// </summary>
        public abstract ReferencePoint ElementAnchorPoint { get; }

        /// <summary>
        /// 获取对象的旋转角度,（单位为度（0,90,180,270））
        /// </summary>
        /// <returns>指标记的旋转角度</returns>
        public abstract float Rotation();

        /// <summary>
        /// 获取对象的偏移矢量（关于父的）
        /// </summary>
        public abstract void Offset(out float x, out float y);
        /// <summary>
        /// 计算获得的是从局部空间对象到根空间的变换矩阵(非其反变换矩阵)
        /// </summary>
        public virtual void CalcMatrix(Matrix mt, ILocalSpaceRule rule)
        {
            // Stays null until the nearest ornament root is found; any higher roots on the chain
            // are then ignored.
            ILocalSpace mostTopOrnament = null;
            ILocalSpace curr = this;
            Matrix localSpaceMatrix = new Matrix();     //(Local --> R)
            Matrix mtTemp = new Matrix();
            Matrix mtOrnament = new Matrix();
            do
            {
                Matrix mtCore = new Matrix();
                if (mostTopOrnament == null && curr.IsOrnamentRoot)
                {
                    mostTopOrnament = curr;
                    mostTopOrnament.Ornament(mtOrnament, rule);     //调用指定空间的属性
                    // Appended before this node's core matrix, so the root's ornament acts in its
                    // own local frame before the root is placed in its parent.
                    localSpaceMatrix.Multiply(mtOrnament, MatrixOrder.Append);
                }
                curr.CoreMatrix(mtCore);
                // Append makes each higher level act after the levels below it, so points move
                // from the child's frame outward through each parent.
                localSpaceMatrix.Multiply(mtCore, MatrixOrder.Append);
                mtCore.Dispose();
                curr = curr.Parent();
            } while (curr != null);
            Ornament(mtTemp, rule);     //调用最终坐标空间的属性,取得当前对象
            // Multiply defaults to MatrixOrder.Prepend, so the object's own ornament is applied to
            // points first, ahead of every core matrix.
            localSpaceMatrix.Multiply(mtTemp);
            // Also prepended: the local-to-root chain runs first, and any transform already held
            // in mt runs after it.
            mt.Multiply(localSpaceMatrix);
            localSpaceMatrix.Dispose();
            mtTemp.Dispose();
            mtOrnament.Dispose();
        }

        /// <summary>
        /// 属性根对象，保证当前坐标空间内的属性，
        /// 不至于在从mc到v0之中多次重复
        /// </summary>
        public virtual bool IsOrnamentRoot
        {
            get { return false; }
        }

        /// <summary>
        /// Only the offset is passed to the rule; the local box plays no part here.
        /// </summary>
        protected void OrnamentSymmetry(Matrix mt, ILocalSpaceRule rule)
        {
            float dx;
            float dy;
            Offset(out dx, out dy);
            rule.MapSymmetry(mt, dx, dy);
        }

        /// <summary>
        /// Only the local box is passed to the rule; the offset plays no part here.
        /// </summary>
        protected void OrnamentAsymmetry(Matrix mt, ILocalSpaceRule rule)
        {
            RectangleF rc = LocalBox();
            rule.MapAsymmetry(mt, rc);
        }

        /// <summary>
        /// Because Translate and RotateAt prepend by default, points are first shifted and rotated
        /// by RotateRect and only then moved by the offset.
        /// </summary>
        protected void CoreSymmetry(Matrix mt)
        {
            float dx;
            float dy;
            Offset(out dx, out dy);
            mt.Translate(dx, dy);
            float[] box = LocalBox().Rect2BBox();
            RotateRect(mt, box, Rotation());
        }

        /// <summary>
        /// Takes the same steps as CoreSymmetry; subclasses choose between the two by which one
        /// they call.
        /// </summary>
        protected void CoreAsymmetry(Matrix mt)
        {
            float dx;
            float dy;
            Offset(out dx, out dy);
            mt.Translate(dx, dy);
            float[] box = LocalBox().Rect2BBox();
            RotateRect(mt, box, Rotation());
        }
        /// <summary>
        /// 计算变换后的矩形边界值
        /// </summary>
        /// <param name="mt"></param>
        /// <param name="r"></param>
        public static void TransRect(Matrix mt, float[] r)
        {
            // Only the two stored corners are transformed and then reordered to min/max, so the
            // result is the box of those two points. For example, a 90-degree rotation maps
            // [0,0,10,5] to [-5,0,0,10].
            PointF p1 = new PointF(r[0], r[1]);
            PointF p2 = new PointF(r[2], r[3]);
            PointF[] pts = { p1, p2 };
            mt.TransformPoints(pts);
            p1 = pts[0];
            p2 = pts[1];
            r[0] = p1.X < p2.X ? p1.X : p2.X;
            r[1] = p1.Y < p2.Y ? p1.Y : p2.Y;
            r[2] = p1.X > p2.X ? p1.X : p2.X;
            r[3] = p1.Y > p2.Y ? p1.Y : p2.Y;
        }
        //计算旋转后的左下角的原始值
        public virtual void RotateRect(Matrix at, float[] r, float degree)
        {
            // Rotates about the local origin. The translations below are prepended, so they shift
            // the box before the rotation and keep the anchor corner or centre of the box in
            // place. For example, at 90 degrees with a bottom-left anchor and a 10 x 5 box, (x,y)
            // becomes (5-y, x), so the box covers [0,5] x [0,10].
            at.RotateAt(degree, new PointF(0, 0));
            ReferencePoint ap = ElementAnchorPoint;
            float width = r[2] - r[0];
            float height = r[3] - r[1];
            // Convert.ToInt32 rounds to the nearest integer; angles other than 0, 90, 180 and 270
            // get the rotation with no shift.
            switch (Convert.ToInt32(degree))
            {
                case 90:
                    // The first switch picks the shift by the anchor's row (bottom, center, top),
                    // and the second picks it by the anchor's column.
                    switch (ap)
                    {
                        case ReferencePoint.BOTTOM_LEFT:
                        case ReferencePoint.BOTTOM_CENTER:
                        case ReferencePoint.BOTTOM_RIGHT:
                            break;
                        case ReferencePoint.CENTER_LEFT:
                        case ReferencePoint.CENTER:
                        case ReferencePoint.CENTER_RIGHT:
                            at.Translate((height - width) / 2, 0);
                            break;
                        case ReferencePoint.TOP_LEFT:
                        case ReferencePoint.TOP_CENTER:
                        case ReferencePoint.TOP_RIGHT:
                            at.Translate((height - width), 0);
                            break;
                    }
                    switch (ap)
                    {
                        case ReferencePoint.TOP_LEFT:
                        case ReferencePoint.CENTER_LEFT:
                        case ReferencePoint.BOTTOM_LEFT:
                            at.Translate(0, -height);
                            break;
                        case ReferencePoint.TOP_RIGHT:
                        case ReferencePoint.CENTER_RIGHT:
                        case ReferencePoint.BOTTOM_RIGHT:
                            at.Translate(0, -width);
                            break;
                        default:
                            // Centre-column anchors fall here; with a centre anchor the rotated
                            // box keeps the centre (w/2, h/2) of the original box.
                            at.Translate(0, -(height + width) / 2);
                            break;
                    }
                    break;
                case 180: 
                    // Both sides shift, so the box maps onto itself: for a 10 x 5 box (0,0) goes
                    // to (10,5) and (10,5) goes to (0,0).
                    at.Translate(-width, -height);
                    break;
                case 270:
                    // Mirrors the 90-degree case: the rows pick the x shift and the centre and
                    // right columns pick the y shift, while left-column anchors need none.
                    switch (ap)
                    {
                        case ReferencePoint.BOTTOM_LEFT:
                        case ReferencePoint.BOTTOM_CENTER:
                        case ReferencePoint.BOTTOM_RIGHT:
                            at.Translate(-width, 0);
                            break;
                        case ReferencePoint.CENTER_LEFT:
                        case ReferencePoint.CENTER:
                        case ReferencePoint.CENTER_RIGHT:
                            at.Translate(-(height + width) / 2, 0);
                            break;
                        default:
                            at.Translate(-height, 0);
                            break;
                    }
                    switch (ap)
                    {
                        case ReferencePoint.TOP_CENTER:
                        case ReferencePoint.CENTER:
                        case ReferencePoint.BOTTOM_CENTER:
                            at.Translate(0, (width - height) / 2);
                            break;
                        case ReferencePoint.TOP_RIGHT:
                        case ReferencePoint.CENTER_RIGHT:
                        case ReferencePoint.BOTTOM_RIGHT:
                            at.Translate(0, (width - height));
                            break;
                    }
                    break;
                case 0:
                    break;
            }
        }
    }
}
