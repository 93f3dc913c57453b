/*
 * Draws a triangular fold mark, either as one vertical centre line when STANDON is set or as a
 * horizontal base with three uprights. The uprights are placed from WIDTH2, STANDWIDTH and
 * STANDPOS, and the box width is built from those same lengths.
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
	/// <summary>
	/// 三角折标
	/// </summary>
	public class TFoldThreeMark : TSymmetryMark
	{
		public TFoldThreeMark(TImpose Impose, PlaceObjType TypeID)
			: base(Impose, TypeID)
		{
			
		}
		public TFoldThreeMark(ILocalSite Sheet, PlaceObjType TypeID)
			: base(Sheet, TypeID)
		{
			
		}
		
		public override void SetDefaults()
		{
			base.SetDefaults();
			Bag.SetFloat(PropName.GUIDEWIDTH, 1.7638888f);
			Bag.SetFloat(PropName.WIDTH2, 17f);
			Bag.SetBool(PropName.GUIDEON, true);
			Bag.SetInt(PropName.FOLDCYAN, 0);
			Bag.SetInt(PropName.FOLD_MAGEN, 0);
		}
		
		public override System.Drawing.RectangleF LocalBox()
		{
			float Cross_Width;
			float Stand_Width;
			float Stand_Pos;

            Cross_Width = Bag.GetFloat(PropName.WIDTH2);

            Stand_Width = Bag.GetFloat(PropName.STANDWIDTH);
			Stand_Pos = Bag.GetFloat(PropName.STANDPOS);
			// Example: STANDWIDTH 10, STANDPOS 5 and WIDTH2 17 give a box 23.5 wide and 17 tall.
			float tmpSym_Width = Stand_Width + Stand_Pos + Cross_Width / 2;
			return new RectangleF(0, 0, tmpSym_Width, Cross_Width);
		}
		
		public override void OnDraw(IGenerateAgent g)
		{
			g.SetPenWidth(Bag.GetFloat(PropName.GUIDEWIDTH));
			if(Bag.GetBool(PropName.BWKIND))
			{
				g.SetPenCMYK(0, 0, 0, 1);
			}
			else
			{
				g.SetPenColor(1);
			}
			if (Bag.GetBool(PropName.STANDON))
			{
				// With STANDON only the vertical centre line of the box is drawn.
				g.DrawLine(new PointF(LocalRect.Width / 2, 0), new PointF(LocalRect.Width / 2, LocalRect.Height));
			}
			else
			{
				float Cross_Width;
				float[] m_Box = new float[4];

                Cross_Width = Bag.GetFloat(PropName.WIDTH2);
				// m_Box is filled from LocalBox(), so the base line spans that box's horizontal
				// limits.
				ConvertLocal.LocalBox(LocalBox(), m_Box);
								    
                float Stand_Width = Bag.GetFloat(PropName.STANDWIDTH);
				float Stand_Pos = Bag.GetFloat(PropName.STANDPOS);

                // The base line lies at y = WIDTH2, the bottom edge of the box.
                g.DrawLine(new PointF(m_Box[0], Cross_Width),
                    new PointF(m_Box[2], Cross_Width));
                // The tall upright stands at STANDWIDTH + WIDTH2 / 4 and runs the full height;
                // with the numbers above it is at x = 14.25.
                g.DrawLine(new PointF((Stand_Width + Cross_Width / 4), 0),
					new PointF((Stand_Width + Cross_Width / 4), Cross_Width));
			    // The short uprights start a quarter of WIDTH2 down (4.25 here) and end on the
			    // base: one at x = 4.25, the other STANDPOS to the right of the tall one (x =
			    // 19.25).
			    g.DrawLine(new PointF(Cross_Width / 4, Cross_Width / 4),
			        new PointF(Cross_Width/ 4, Cross_Width));
				g.DrawLine(new PointF((Stand_Width + Cross_Width / 4 + Stand_Pos), Cross_Width / 4),
					new PointF((Stand_Width + Cross_Width / 4 + Stand_Pos), Cross_Width));
			}
		}
	}
}
