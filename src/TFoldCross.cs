/*
 * Draws a fold cross, which is visible by default: a square box CrossSize wide (17 by default)
 * with one horizontal and one vertical line across it.
 */
namespace Founder.Brabetra.Impo
{
	using System.Drawing ;
	using Founder.Brabetra.Impo.Contract ;

	public class TFoldCross: TSymmetryMark
	{
		public TFoldCross( TImpose Impose, PlaceObjType TypeID ):base( Impose, TypeID )
		{
		}
		
		public TFoldCross( ILocalSite Sheet, PlaceObjType TypeID ):base( Sheet, TypeID )
		{
		}
	
		override
		public void SetDefaults()
		{
			// Base defaults run first, so the values set below win for any names the base also
			// sets.
			base.SetDefaults() ;
			Bag.SetFloat( PropName.LineWidth, 1.7638888888888888888888888888889f ) ;
			Bag.SetFloat( PropName.CrossSize, 17f ) ;
			Bag.SetBool( PropName.Visible, true ) ;
			Bag.SetInt( PropName.V, 0 ) ;
			Bag.SetInt( PropName.H, 0 ) ;
		}

		override
		public RectangleF LocalBox()
		{
			float size = Bag.GetFloat( PropName.CrossSize ) ;
			return new RectangleF( 0, 0, size, size);
		}
		
		override
		public void OnDraw(IGenerateAgent g)
		{
			{
				float[] topbottom = new float[4] ;
				ConvertLocal.LocalRect(LocalRect,topbottom) ;
				g.SetPenWidth(Bag.GetFloat(PropName.LineWidth)) ;
				if ( Bag.GetBool( PropName.IsCMYK))
				{
					g.SetPenCMYK(0,0,0,1) ;
				} else {
					g.SetPenColor(1) ;
				}
				// The lines sit at half of topbottom[3] and half of topbottom[2] and span the box
				// from edge to edge.
				g.DrawLine( new PointF ( topbottom[0], topbottom[3] / 2 ) , new PointF( topbottom[2], topbottom[3]/2));
				g.DrawLine( new PointF ( topbottom[2] / 2 , topbottom[1] ) , new PointF( topbottom[2] / 2 , topbottom[3]));
			}
		}
	}
}
