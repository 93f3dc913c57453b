/*
 * Does the same as CVerticalRule. MapSheet maps y to 2·Y + Height − y, and the asymmetric mapping
 * still mirrors left to right through CBackRule.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public class CWorkTumbleRule : CBackRule
    {
        public override void MapSheet(Matrix mt, RectangleF r)
        {
            mt.Translate(0f, 2f * r.Y + r.Height);
            mt.Scale(1f, -1f);
        }
    }
}
