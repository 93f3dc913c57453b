/*
 * Mirrors left to right about the vertical centre line of the given box, both for asymmetric
 * mapping and for the whole sheet. MapSheet repeats MapAsymmetry's translate-then-scale inline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public class CWorkTurnRule : CBackRule
    {
        public override void MapAsymmetry(Matrix mt)
        {
            mt.Scale(-1f, 1f);
        }
        public override void MapAsymmetry(Matrix mt, RectangleF r)
        {
            mt.Translate(2f * r.X + r.Width, 0f);
            MapAsymmetry(mt);
        }
        public override void MapSheet(Matrix mt, RectangleF r)
        {
            // For example, a box with X 10 and width 100 gives x' = 120 − x, so the box's two
            // sides swap places.
            mt.Translate(2f * r.X + r.Width, 0f);
            mt.Scale(-1f, 1f);
        }
    }
}
