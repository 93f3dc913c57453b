/*
 * Draws crop marks as short line segments at the corners of a page-sized box enlarged by a mark
 * offset. The mark is owned either by an impose or directly by a page; in the page case, inPage
 * makes Parent return that page. Four booleans each switch one segment on or off.
 */
namespace Founder.Brabetra.Impo
{
	using System.Drawing ;
	using Founder.Brabetra.Impo.Contract ;

	public class TCropMark: TSymmetryMark
	{
		protected bool inPage = false;
		
		public TCropMark( TImpose Impose, PlaceObjType TypeID ):base( Impose, TypeID )
		{
		}

		/// <summary>
		/// Stores the page and type and calls SetDefaults, so a mark placed on a page starts hidden
		/// with all four segments enabled.
		/// </summary>
		public TCropMark( ILocalSite page, PlaceObjType TypeID ):base( page )
		{
			_parent = page;
			FTypeID = TypeID ;
			inPage = true;
			SetDefaults();
		}
	
		override
		public void SetDefaults()
		{
			const float D = 8.503937F ;
			
			Bag.SetBool ( PropName.Visible, false);
			Bag.SetFloat( PropName.LineWidth, 1f ) ;
			Bag.SetFloat( PropName.MarkOffset, D ) ;
			Bag.SetBool( PropName.IsCMYK, false ) ;
			Bag.SetAnchorPoint( PropName.ReferencePoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetAnchorPoint( PropName.AnchorPoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetBool(PropName.LeftTopLine,true);
			Bag.SetBool(PropName.RightTopLine,true);
			Bag.SetBool(PropName.LeftBottomLine,true);
			Bag.SetBool(PropName.RightBottomLine,true);
			Bag.SetBool(PropName.InculdeBleed,false);
		}

		override
		public ILocalSpace Parent()
		{
			if ( inPage )
				return _parent ;
			else
				return base.Parent();
		}

		/// <summary>
		/// Adds MarkOffset to both page dimensions: a 100 by 200 page with offset 8.5 gives a 108.5
		/// by 208.5 box at the origin.
		/// </summary>
		override
		public RectangleF LocalBox()
		{
			float Width = 0;
			float Height = 0;

			float D = Bag.GetFloat( PropName.MarkOffset ) ;
			Width = Height = D ;
			Width += Bag.GetFloat( PropName.PageWidth ) ;
			Height += Bag.GetFloat( PropName.PageHeight ) ;

			return new RectangleF( 0, 0, Width, Height);
		}
		
		override
		public bool Visible
		{
			get
			{
				return Bag.GetBool( PropName.Visible ) && base.Visible;
			}
		}

		override
		public void OnDraw( IGenerateAgent g)
		{
			float[] val = new float[4];
			float[] xx = new float[3];
			float[] hh = new float[3]; 
			float d = 0;
			
 			{
				{
					g.SetPenWidth(Bag.GetFloat(PropName.LineWidth)) ;
					if ( Bag.GetBool( PropName.IsCMYK))
					{
						g.SetPenCMYK(0,0,0,1) ;
					} else {
						g.SetPenColor(1) ;
					}
				}
				ConvertLocal.LocalRect(LocalRect,val) ;
				d = Bag.GetFloat( PropName.MarkOffset );

				xx[0] = val[0] ;
				hh[0] = val[1] ;
				xx[1] = xx[0]+d;
				hh[1] = hh[0]-d;
				xx[2] = xx[0]+LocalRect.Width;
				hh[2] = hh[0]-LocalRect.Height;
				// These values are the ones the segments use: xx holds val[0], val[0] plus the
				// offset and val[0] plus the box width; hh holds the same three steps upward from
				// val[1].
				xx[0] = val[0] ;
				hh[0] = val[1] ;
				xx[1] = xx[0]+d;
				hh[1] = hh[0]+d;
				xx[2] = xx[0]+LocalRect.Width;
				hh[2] = hh[0]+LocalRect.Height;

				// Each flag draws one segment of length d: the horizontal ones run from xx[0] to
				// xx[1] at hh[2] and hh[1], the vertical ones from hh[0] to hh[1] at xx[2] and
				// xx[1].
				if ( Bag.GetBool( PropName.LeftTopLine))
				{
					g.DrawLine( new PointF( xx[0],hh[2]), new PointF( xx[1], hh[2]));
				}
				if ( Bag.GetBool ( PropName.RightTopLine))
				{
					g.DrawLine( new PointF( xx[2], hh[0]), new PointF( xx[2], hh[1]));
				}
				if ( Bag.GetBool ( PropName.LeftBottomLine))
				{
					g.DrawLine( new PointF( xx[0], hh[1]), new PointF( xx[1], hh[1]));
				}
				if ( Bag.GetBool ( PropName.RightBottomLine))
				{
					g.DrawLine( new PointF( xx[1], hh[0]), new PointF( xx[1], hh[1]));
				}
			}
		}
	}
}
