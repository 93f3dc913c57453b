/*
 * Flips the whole sheet top to bottom about the box's horizontal centre line, y' = 2·Y + Height −
 * y, and keeps CBackRule's left-right asymmetric mapping.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public class CVerticalRule : CBackRule
    {
        public override void MapSheet(Matrix mt, RectangleF r)
        {
            mt.Translate(0f, 2f * r.Y + r.Height);
            mt.Scale(1f, -1f);
        }
    }
}
