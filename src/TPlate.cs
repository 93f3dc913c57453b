/*
 * Represents the printing plate as the root of the local-space chain: it has no parent, zero
 * offset and rotation, a bottom-left anchor, and a box taken from PlateSize. Ornament maps the
 * sheet onto the plate box through the space rule. Sheet returns SheetInPlate, so that property
 * must be assigned before the plate is used.
 */
using System.Drawing;
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 印版
    /// </summary>
    public class TPlate : ILocalSite
    {
        public SizeF PlateSize { get; set; }
        public PointF XYOffset { get; set; }
        public ISheetInner SheetInPlate { get; set; }

        public override ISheetInner Sheet()
        {
            return SheetInPlate;
        }

        public override RectangleF LocalBox()
        {
            return new RectangleF(new PointF(0, 0), this.PlateSize);
        }

        //父对象总是null
        public override ILocalSpace Parent()
        {
            return null;
        }

        public override bool IsOrnamentRoot
        {
            get
            {
                // The plate reports itself as the ornament root.
                return true;
            }
        }

        public override void Ornament(Matrix mt, ILocalSpaceRule rule)
        {
            RectangleF r = LocalBox();
            // The plate's own box is passed to the rule's MapSheet along with the matrix.
            rule.MapSheet(mt, r);
        }

        public override void CoreMatrix(Matrix mt)
        {
            CoreAsymmetry(mt);
        }

        public override float Rotation()
        {
            return 0;
        }

        public override ReferencePoint ElementAnchorPoint
        {
            get
            {
                return ReferencePoint.BOTTOM_LEFT;
            }
        }

        public override void Offset(out float x, out float y)
        {
            // Placement starts at the plate origin, since there is no parent box to offset from.
            x = y = 0;
        }
    }
}
