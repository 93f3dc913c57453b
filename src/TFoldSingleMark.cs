/*
 * Draws a single fold mark: one vertical line through the middle of a box that is GUIDEWIDTH wide
 * and WIDTH2 tall, stroked in black ink when BWKIND is set and otherwise through SetPenColor(1).
 */
using Founder.Brabetra.Impo.Contract;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
	/// <summary>
	/// 单折标
	/// </summary>
	public class TFoldSingleMark : TSymmetryMark
	{
		public TFoldSingleMark(TImpose Impose, PlaceObjType TypeID) : base(Impose, TypeID)
		{
			
		}

		public TFoldSingleMark(ILocalSite Sheet, PlaceObjType TypeID) : base(Sheet, TypeID)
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
			return new RectangleF(0, 0, Bag.GetFloat(PropName.GUIDEWIDTH), Bag.GetFloat(PropName.WIDTH2));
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

            float Sym_Height = Bag.GetFloat(PropName.GUIDEWIDTH);
            g.SetPenWidth(Sym_Height);

            float[] m_Box = new float[4];
            // ConvertLocal.LocalRect fills m_Box from LocalRect; the code reads [0] and [2] as the
            // horizontal limits and [1] and [3] as the vertical ones.
            ConvertLocal.LocalRect(LocalRect, m_Box);

            float Cross_Height = m_Box[3] - m_Box[1];
            // Center_X is half the box width, and the line runs from m_Box[1] down by the full box
            // height.
            float Center_X = (m_Box[2] - m_Box[0]) / 2;

            PointF p1 = new PointF(Center_X, m_Box[1]);
			PointF p2 = new PointF(Center_X, m_Box[1] + Cross_Height);

			g.DrawLine(p1, p2);
		}
	}
}
