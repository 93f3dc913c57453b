/*
 * Models an imposition layout: a grid of pages bounded by row gutters and column gutters, plus
 * marks on the same sheet. Load fills the property bag from XML, then reads row gutters, column
 * gutters and pages from GroupElements and builds marks from ChildElements by element name.
 * MapGutter, MapPage, MapCross and PageBleed turn a number into a position or margins by counting
 * pages and gutter sizes row by row. When IsAdjustByRealPage is set, AdjustByRealPage shifts fold
 * marks and gutters by the gap between the real page size and the part size.
 */
namespace Founder.Brabetra.Impo
{
	using System.Drawing ;
	using System.Xml.Linq ;
	using System.Collections.Generic ;
	using Founder.Brabetra.Impo.Contract ;
	using System.Drawing.Drawing2D;
	public class TImpose : ILocalSite , IImpose ,  IPropAccess
	{
		/// <summary>
		/// The setter casts to PropBag, so any other IPropBag implementation throws
		/// InvalidCastException; Load relies on that concrete type for FProp.
		/// </summary>
		public IPropBag Bag
		{
			get
			{
				return bag;
			}
			set
			{
				bag = ( PropBag ) value;
			}
		}
		
		public TImpose( ILocalSite parent)
		{
			_parent = parent ;
		}

		public bool Load( XNode Node )
		{
			PropXML.LoadImposeXML( Node, ( ( PropBag ) Bag ).FProp ) ;
			LoadChildren( Node ) ;
			return true ;
		}
		
		/// <summary>
		/// A missing GroupElements or ChildElements element just leaves the matching lists empty.
		/// </summary>
		private void LoadChildren( XNode root )
 		{
			XElement GroupNode = (( XElement ) root).Element( "GroupElements" ) ;
			if ( GroupNode != null )
			{
				LoadGutters( GroupNode , FGutterH , true ) ;
				LoadGutters( GroupNode , FGutterV , false ) ;
				LoadPages( GroupNode, FPage );
			}

			XElement ChildNode = ( ( XElement ) root ).Element( "ChildElements" ) ;
			if ( ChildNode != null )
			{
				foreach( XElement node in ChildNode.Elements() )
				{
					LoadMarks( node , FMarks );
				}
			}
		}
		
		/// <summary>
		/// Horz picks RowGutter elements for FGutterH or ColumnGutter elements for FGutterV. Each
		/// gutter's index is its position in document order, counting from 0, and
		/// AdjustGutterForRealPage later multiplies by that index.
		/// </summary>
		void LoadGutters( XNode node , List<TGutter> v , bool Horz )
		{
			string name = Horz? "RowGutter": "ColumnGutter";
			int index = 0;
			foreach( XElement GutterNode in ( ( XElement ) node ).Elements( ( XName ) name ) )
			{
				var item = new TGutter( this, index++ , Horz) ;
				item.Load( GutterNode ) ;
				v.Add( item) ;
			}
		}
		
		/// <summary>
		/// Pages are numbered in document order, and MapPage and PageBleed read that number row by
		/// row, with Columns pages to a row.
		/// </summary>
		void LoadPages(XNode node, List<TPlaceObj> v)
		{
			var i = 0;
 			foreach( XElement pageNode in (( XElement ) node ).Elements( "Page" ) )
 			{
 				var item = new TImpoPage( this, i++);
 				item.Load( pageNode ) ;
 				v.Add( item ) ;
 			}
		}
		
		void LoadMarks( XNode node, List<TPlaceObj> v)
		{
			// The element name must match a PlaceObjType member name exactly; a type that
			// TObjCreator does not list yields null and is skipped.
			var name = ( ( XElement ) node).Name.ToString();
			// The empty catch drops any element that fails to parse or load; a mark is added to
			// FMarks only after its Load has run.
			try
			{
				PlaceObjType ElementType = ( PlaceObjType ) System.Enum.Parse(typeof(PlaceObjType), name) ; 
				TPlaceObj t = TObjCreator( ElementType ) ;
				if( t != null )
				{
					t.Load( node ) ;
					FMarks.Add( t ) ;
				}
			}
			catch
			{

			}
		}

		TPlaceObj TObjCreator( PlaceObjType Type ) 
		{
			switch ( Type ) {
			case  PlaceObjType.RegisterCross:
			case  PlaceObjType.RegisterCircle:
			case  PlaceObjType.RegisterSign:
			case  PlaceObjType.RegisterCross2:
			case  PlaceObjType.RegisterCircle2:
			case  PlaceObjType.RegisterSign2:
			case  PlaceObjType.RegisterCross3:
			case  PlaceObjType.RegisterCircle3:
			case  PlaceObjType.BlockLine:
			case  PlaceObjType.ScaleMarkCircle:
			case  PlaceObjType.ScaleMarkSign:
				return new TRegMark( this, Type );
			case PlaceObjType.ShreadFeedMarkVertical:
			case PlaceObjType.ShreadFeedMarkHorz:
			case PlaceObjType.ShreadFeedMarkOutHorz:
			case PlaceObjType.VersionControlDVD:
			case PlaceObjType.VersionControlCTP:
				return new TBarMark( this, Type ) ;
			case  PlaceObjType.TextReference :
				return new TCommentMark( this, Type ) ;
			case  PlaceObjType.BarCode:
				return new TBarCodeMark( this, Type ) ;
			case  PlaceObjType.Inscription:
				return new TSigMark( this, Type ) ;
			case  PlaceObjType.Custom:
				return new TCustomMark( this, Type ) ;
			case  PlaceObjType.CenterLines :
				return new TCentralMark( this, Type ) ;
			case  PlaceObjType.CropMark :
				return new TCropMark( this, Type ) ;
			case  PlaceObjType.ThreeFoldMarks :
				return new TFoldThreeMark( this, Type );
			case  PlaceObjType.SingleFoldMark :
				return new TFoldSingleMark( this, Type );
			case  PlaceObjType.FoldCross :
				return new TFoldCross( this, Type );
			default:
				return null;
			}
		}
		
		/// <summary>
		/// Gutter k has k pages before it, so it moves by k times the size difference: with
		/// MinusSize.Height 5, row gutter 3 gains 15 in OffsetY.
		/// </summary>
		void AdjustGutterForRealPage()
		{
			SizeF Size = MinusSize ;
			
			foreach( var item in FGutterH)
			{
				IPropBag v = item.Bag;
				float x = v.GetFloat(PropName.OffsetY);
				x+= item.GutterIndex * Size.Height;
				v.SetFloat(PropName.OffsetY,x);
			}
			foreach( var item in FGutterV )
			{
				IPropBag v = item.Bag ;
				float x = v.GetFloat(PropName.OffsetX);
				x += item.GutterIndex * Size.Width  ;
				v.SetFloat( PropName.OffsetX ,x);
			}
		}
		
		/// <summary>
		/// Moves only fold marks, reading V as the mark's row and H as its column. The shift
		/// depends on the reference point: with Rows 4, row 1 and a height difference of 2, y
		/// changes by minus 6 for top, minus 2 for center and plus 2 for bottom. x follows the same
		/// rule with Columns and the width difference. The results are written back to the bag, so
		/// each call adds the shift again.
		/// </summary>
		void AdjustMarksForRealPage()
		{
			foreach( var item in FMarks )
			{
				if ( item.TypeID == PlaceObjType.FoldCross||
				    item.TypeID == PlaceObjType.SingleFoldMark ||
				    item.TypeID == PlaceObjType.ThreeFoldMarks)
				{
					IPropBag bag = item.Bag ;
					var anchorPoint = bag.GetAnchorPoint( PropName.ReferencePoint );
					var rows = bag.GetInt( PropName.V );
					var cols = bag.GetInt( PropName.H );
					float x = bag.GetFloat( PropName.X );
					float y = bag.GetFloat( PropName.Y );
					var Size = MinusSize ;
					switch ( anchorPoint )
					{
						case ReferencePoint.TOP_LEFT:
						case ReferencePoint.TOP_CENTER:
						case ReferencePoint.TOP_RIGHT:
							y-=(Rows-rows)*Size.Height;
							break;
						case ReferencePoint.CENTER_LEFT:
						case ReferencePoint.CENTER:
						case ReferencePoint.CENTER_RIGHT:
							y+=rows*Size.Height-(Rows/2.0f)*Size.Height;
							break;
						case ReferencePoint.BOTTOM_LEFT:
						case ReferencePoint.BOTTOM_CENTER:
						case ReferencePoint.BOTTOM_RIGHT:
							y+=rows*Size.Height;
							break;
					}
					
					switch ( anchorPoint )
					{
						case ReferencePoint.TOP_RIGHT:
						case ReferencePoint.CENTER_RIGHT:
						case ReferencePoint.BOTTOM_RIGHT:
							x-=(Columns-cols)*Size.Width;
							break;
						case ReferencePoint.TOP_CENTER:
						case ReferencePoint.CENTER:
						case ReferencePoint.BOTTOM_CENTER:
							x+=cols*Size.Width-(Columns/2.0f)*Size.Width;
							break;
						case ReferencePoint.TOP_LEFT:
						case ReferencePoint.CENTER_LEFT:
						case ReferencePoint.BOTTOM_LEFT:
							x+=cols*Size.Width;
							break;
					}
					bag.SetFloat( PropName.X, x ) ;
					bag.SetFloat( PropName.Y, y ) ;
				}
			}
		}
		
		/// <summary>
		/// N columns are bounded by N+1 column gutters, counting the outer ones, so three gutters
		/// give two columns; with no gutters this is -1.
		/// </summary>
		public int Columns
		{
			get
			{
				return FGutterV.Count-1 ;
			}
		}
		public int Rows
		{
			get
			{
				return FGutterH.Count-1 ;
			}
		}
		
		public RectangleF BBox
		{
			get
			{
				float[] val = new float[4];
				Matrix mt = new Matrix();
				ConvertLocal.LocalBox(LocalBox() , val );
				CalcMatrix( mt, Sheet().SpaceRule() );
				ILocalSpace.TransRect( mt , val);
				mt.Dispose();
				return new RectangleF( val[0], val[1], val[2] - val[0], val[3] -val[1]);
			}
		}
		
		/// <summary>
		/// Visits pages first, then row gutters, column gutters, crosses and marks; each gutter
		/// visits itself before the visitor's gutter callback runs.
		/// </summary>
		public void Visit(IVisitTpl v)
		{
			int i=0;
			
			for( i = 0 ; i < FPage.Count; i++ )
			{
				FPage[i].Visit(v);
			}
			
			for( i = 0; i < FGutterH.Count;i++)
			{
				FGutterH[i].Visit(v) ;
				v.VisitGutterH( FGutterH[i]);
			}
			
			for( i = 0 ; i < FGutterV.Count;i++)
			{
				FGutterV[i].Visit(v);
				v.VisitGutterV( FGutterV[i]);
			}
			for ( i= 0 ; i < FCross.Count;i++)
			{
				FCross[i].Visit(v) ;
			} 

			for ( i= 0 ; i < FMarks.Count;i++)
			{
				FMarks[i].Visit(v) ;
			} 

		}

		public IPage GetPage(int Inx)
		{
			return ( IPage ) FPage[Inx];
		}
		
		public int GetPageCount()
		{
			return PageCount;
		}
		public int PageCount
		{
			get
			{
				return FPage.Count;
			}
		}

		/// <summary>
		/// Spans from the first to the last gutter in each direction, taking pos[0] of the first
		/// and v1[2] of the last, so both gutter lists need at least one entry.
		/// </summary>
		override
		public RectangleF LocalBox()
		{
			float[] pos = new float[3];
			float[] v1 = new float[3];
			float[] local = new float[4];
			FGutterH[0].Position( pos);
			FGutterH[FGutterH.Count-1].Position( v1);
			local[1]= pos[0] ;
			local[3]= v1[2];
			FGutterV[0].Position(pos);
			FGutterV[FGutterV.Count-1].Position(v1);
			local[0]= pos[0] ;
			local[2]= v1[2];
			return new RectangleF( local[0], local[1],local[2]-local[0], local[3]-local[1]);
		}
		
		override
		public ILocalSpace Parent()
		{
			return _parent;
		}
		
		override
		public float Rotation()
		{
			return Bag.GetRotation( PropName.Rotation );
		}
		
		override
		public ReferencePoint ElementAnchorPoint
		{
			get
			{
				return Bag.GetAnchorPoint( PropName.AnchorPoint );
			}
		}
		
		override
		public void Offset(out float x , out float y)
		{
			x = Bag.GetFloat( PropName.X ) ;
			y = Bag.GetFloat( PropName.Y ) ;
			ConvertLocal.Offset( Bag.GetAnchorPoint( PropName.ReferencePoint),
			                    Bag.GetAnchorPoint( PropName.AnchorPoint),
			                    Parent().LocalBox(),
			                    LocalBox(),
			                    ref x , ref y  );
		}
	
		public SizeF PaperSize()
		{
			return new SizeF(( ( TSheet ) Sheet() ).Bag.GetFloat( PropName.Width ) , ( ( TSheet ) Sheet() ).Bag.GetFloat( PropName.Height ) );
		}

		override
		public void Ornament(Matrix mt, ILocalSpaceRule rule)
 		{
 			OrnamentAsymmetry( mt , rule );
		}
    
		override
		public void CoreMatrix(Matrix mt)
		{
			CoreAsymmetry(mt);
		}
    
		override
		public ISheetInner Sheet()
		{
			return _parent.Sheet();
		}
		
		public bool IsAdjustByRealPage{ get; set; }
		public SizeF RealPageSize{ get; set; }
		/// <summary>
		/// Real page size minus part size: a real page of 210 by 297 with parts of 200 by 290 gives
		/// 10 by 7.
		/// </summary>
		public SizeF MinusSize
		{
			get
			{
				SizeF partSize = new SizeF(Bag.GetFloat(PropName.PartWidth), Bag.GetFloat(PropName.PartHeight));
				return RealPageSize - partSize;
			}
		}
		
		public void AdjustByRealPage()
		{
			if( IsAdjustByRealPage)
			{
				AdjustMarksForRealPage();
				AdjustGutterForRealPage();
			}
		}
		
		/// <summary>
		/// A gutter's offset is Num pages plus the sizes of the Num gutters before it, using the
		/// part size or, when adjusting, the real page size. With Num 2, page width 100 and column
		/// gutters sized 10 and 5, the result is 200 + 15 = 215.
		/// </summary>
		public float MapGutter( bool Horz , int Num)
		{
			float pageWidth;
			float pageHeight;
			float ret;
			List<TGutter> FGutter;
			if( ! IsAdjustByRealPage ) {
				pageWidth = Bag.GetFloat( PropName.PartWidth ) ;
				pageHeight = Bag.GetFloat( PropName.PartHeight ) ;
			} else {
				pageWidth = RealPageSize.Width;
				pageHeight = RealPageSize.Height;
			}
			
			if ( Horz )
			{
				ret = Num * pageHeight;
				FGutter = FGutterH;
			} else {
				ret = Num * pageWidth;
				FGutter = FGutterV;
			}
		
			for ( int i = 0 ; i < Num ; i++)
			{
				ret += FGutter[i].Size;
			}

			return ret ;
		}
		
		
		/// <summary>
		/// Crossings are numbered row by row over gutters: with four column gutters, CrossNo 6
		/// picks row gutter 1 and column gutter 2.
		/// </summary>
		public void MapCross( int CrossNo , out TGutter GutterH, out TGutter GutterV )
		{
			int H = CrossNo / FGutterV.Count ;
			int V = CrossNo % FGutterV.Count ;
			GutterH = FGutterH[H] ;
			GutterV = FGutterV[V] ;
		}
		
		/// <summary>
		/// v[0] and v[1] are the negated right margin of column gutter V and the negated top margin
		/// of row gutter H; v[2] and v[3] add the left margin of gutter V+1 and the bottom margin
		/// of gutter H+1. With 3 columns, page 4 is row 1, column 1; Columns of 0 throws on the
		/// division.
		/// </summary>
		public void PageBleed( int PageNo , float[] v )
		{
			int H = PageNo / Columns ;
			int V = PageNo % Columns ;
			v[0] = -FGutterV[V].RightMargin ;
			v[1] = -FGutterH[H].TopMargin ;
			v[2] = FGutterV[V].RightMargin + FGutterV[V+1].LeftMargin ;
			v[3] = FGutterH[H].TopMargin + FGutterH[H+1].BottomMargin ;
		}
		
		/// <summary>
		/// The page starts after its own gutters: x is MapGutter for column V plus that gutter's
		/// size, and y is the same for row H.
		/// </summary>
		public void MapPage( int PageNo , out float x , out float y )
		{
			int H = PageNo / Columns ;
			int V = PageNo % Columns ;
			x = MapGutter( false,V) ;
			y = MapGutter( true ,H );
			x = x + FGutterV[V].Size ;
			y = y + FGutterH[H].Size ;
		}
		
		protected ILocalSite _parent;
		protected List<TPlaceObj> FCross = new List<TPlaceObj>() ;
		protected List<TPlaceObj> FPage= new List<TPlaceObj>() ;
		protected List<TGutter> FGutterH= new List<TGutter>() ;
		protected List<TGutter> FGutterV= new List<TGutter>() ;
		protected List<TPlaceObj> FMarks= new List<TPlaceObj>() ;
		List<TPlaceObj> FSigMarks = new List<TPlaceObj>();
		private PropBag bag = new PropBag();
	}

}
