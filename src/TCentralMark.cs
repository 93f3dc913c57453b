/*
 * Draws a single vertical line, LineWidth thick and RadiusX long, when Enable is set.
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 居中标记
    /// </summary>
    public class TCentralMark : TMark
    {
        public TCentralMark(ILocalSite Sheet, PlaceObjType TypeID)
            : base(Sheet, TypeID)
        {

        }

        public override void SetDefaults()
        {
            base.SetDefaults();
            Bag.SetFloat(PropName.LineWidth, PS_Size.mm2pt(5.0f));
            Bag.SetFloat(PropName.RadiusX, 15f);
        }

        /// <summary>
        /// The width is the pen width and the height is the line length, by default 5 mm by 15
        /// points.
        /// </summary>
        public override RectangleF LocalBox()
        {
            return new RectangleF(0.0f, 0.0f, Bag.GetFloat(PropName.LineWidth), Bag.GetFloat(PropName.RadiusX));
        }

        public override void Offset(out float x, out float y)
        {
            base.Offset(out x, out y);
        }  

        public override void OnDraw(IGenerateAgent g)
        {
            if (!Bag.GetBool(PropName.Enable))
            {
                return;
            }
            g.SetPenWidth(Bag.GetFloat(PropName.LineWidth));
            float[] lbox = new float[4];
            ConvertLocal.LocalRect(this.LocalRect, lbox);
            float h = lbox[3] - lbox[1];

            // Both ends sit at x 0, one at the converted box's top and the other at top plus its
            // height.
            PointF lb = new PointF(0, lbox[1]);
            PointF lt = new PointF(0, lbox[1] + h);

            g.SetPenColor(1.0f);  //黑色

            g.DrawLine(lb, lt);
        }
    }
}
