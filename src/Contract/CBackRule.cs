/*
 * Mirrors content left to right. With a box, the mirror runs about the box's vertical centre line,
 * and MapSheet applies that same box mirror to the whole sheet.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public class CBackRule : CFrontRule
    {
        public override void MapAsymmetry(Matrix mt)
        {
            mt.Scale(-1f, 1f);
        }
        public override void MapAsymmetry(Matrix mt, RectangleF r)
        {
            // Prepended matrix operations act on points in reverse order, so x becomes 2·X + Width
            // − x. For example, X 10 and width 100 map x 10 to 110 and x 110 to 10.
            mt.Translate(2f * r.X + r.Width, 0f);
            MapAsymmetry(mt);
        }
        public override void MapSheet(Matrix mt, RectangleF BBox)
        {
            MapAsymmetry(mt, BBox);
        }
    }
}
