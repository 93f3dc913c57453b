using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Founder.Brabetra.Impo.Contract;

namespace Founder.Brabetra.Impo
{
 	/// <summary>
	/// 所有页面的父类(包括普通页面和拼大版)
	/// </summary>
	public class TImpoPage : TPage
	{
		protected TImpose FImp;
		public TImpoPage(TImpose Imp, int PageNo)
		{
			Init(Imp, PageNo);
		}
		protected void Init(TImpose Imp, int PageNo)
		{
			base.Init();
			FImp = Imp;
			FPageNo = PageNo;
		}

		public override ILocalSpace Parent()
		{
			return FImp;
		}

		public override PlaceObjType TypeID
		{
			get
			{
				return PlaceObjType.Page;
			}
		}

		public override float Rotation()
		{
			return Bag.GetRotation(PropName.RotateS);
		}

		public override RectangleF LocalBox()
		{
			return new RectangleF(new PointF(0, 0), PageSize);
		}
        /// <summary>
        /// 不带出血的页面大小
        /// </summary>
		public override SizeF PageSize
		{
			get
			{
				SizeF seat = new SizeF();
				float w = Bag.GetFloat(PropName.PageW);     //页面宽度
				float h = Bag.GetFloat(PropName.PageH);	    //页面高度

				// When the imposition adjusts by the real page, the stored PageW/PageH are ignored
				// and every page takes the imposition's real page size.
				if(!FImp.IsAdjustByRealPage)
				{
					seat.Width = w;
					seat.Height = h;
				}
				else
				{
					SizeF page = FImp.RealPageSize;
					seat.Width = (float)page.Width;
					seat.Height = (float)FImp.RealPageSize.Height;
				}

				return seat;
			}
		}

		private SizeF BleedSize
		{
			get
			{ 
				return new SizeF(Bag.GetFloat(PropName.BleedExtL) + Bag.GetFloat(PropName.BleedExtR),
					Bag.GetFloat(PropName.BleedExtT) + Bag.GetFloat(PropName.BleedExtB));
			}
		}

		public override void Offset(out float x, out float y)
		{        
			// In real-page mode the position comes from the imposition's page map, so stored
			// offsets and anchors have no effect.
			if (FImp.IsAdjustByRealPage)
			{
				FImp.MapPage(FPageNo, out x, out y);
			}
			else
			{
				x = Bag.GetFloat(PropName.OffsetX);
				y = Bag.GetFloat(PropName.OffsetY);
				//约束锚点
				ConvertLocal.Offset(Bag.GetAnchorPoint(PropName.OffAnchor), Bag.GetAnchorPoint(PropName.PageRefPoint), FImp.LocalBox(), LocalBox(), ref x, ref y);
			}			
		}

		public override RectangleF LocalRect
		{
			get
			{
				float[] box = new float[4]; //裁切区域
				float[] page = new float[4];    //页面区域
				float[] ploc = new float[4];    //出血区域
				Matrix ctm = new Matrix();
				RectangleF r = new RectangleF();
				// Bleed reports which sides lie on a sheet edge; each side below is replaced by
				// the stored bleed extension when it is on an edge or when the computed bleed
				// exceeds the stored one.
				EdgeOption em = State().Bleed(this, out r);

				page[0] = r.X;
				page[1] = r.Y;
				page[2] = r.Width;
				page[3] = r.Height;

				// The order is left, bottom, right, top, matching page[] so that index 2 is right
				// and index 3 is top.
				ploc[0] = Bag.GetFloat(PropName.BleedExtL);
				ploc[1] = Bag.GetFloat(PropName.BleedExtB);
				ploc[2] = Bag.GetFloat(PropName.BleedExtR);
				ploc[3] = Bag.GetFloat(PropName.BleedExtT);
				ConvertLocal.LocalBox(LocalBox(), box);

				if ((em & EdgeOption.LineL) > 0 || page[0] > ploc[0])
				{
					page[0] = ploc[0];
				}
				if ((em & EdgeOption.LineB) > 0 || page[1] > ploc[1])
				{
					page[1] = ploc[1];
				}
				if ((em & EdgeOption.LineR) > 0 || page[2] > ploc[2])
				{
					page[2] = ploc[2];
				}
				if ((em & EdgeOption.LineT) > 0 || page[3] > ploc[3])
				{
					page[3] = ploc[3];
				}


				//如果是当前背面页或是当前背面页所在的张是虚拟背
				if (State().isBack || Sheet().Object().isVirtualBack)
				{
					// On a back or virtual-back side the page is mirrored, so the right bleed is
					// subtracted from X instead of the left; the width still adds both sides.
					return new RectangleF(box[0] - page[2], box[1] - page[1], box[2] + page[0] + page[2], box[3] + page[1] + page[3]);
				}
				else
				{
					// Example: box (0,0,100,200) with bleeds L=8, B=5, R=3, T=2 gives
					// (-8,-5,111,207).
					return new RectangleF(box[0] - page[0], box[1] - page[1], box[2] + page[0] + page[2], box[3] + page[1] + page[3]);
				}
			}
		}

		/// <summary>
		/// Pages are numbered row by row: with 4 columns, page 6 is column 2, row 1. Columns must
		/// be non-zero.
		/// </summary>
		public override int Column
		{
			get
			{
				int col = FImp.Columns;
				return (FPageNo % col);
			}
		}

		public override int Row
		{
			get
			{
				int col = FImp.Columns;
				return (FPageNo / col);
			}
		}

		public override void ContentCTM(Matrix mt)
		{
			PageContent pc = new PageContent(this);
			float[] olddsp = new float[4];

			ConvertLocal.LocalBox(LocalBox(), olddsp);

			// Anchor, rotation and offsets all come from the back bag on a back or virtual-back side.
			bool chk = State().isBack || Sheet().Object().isVirtualBack;
			ReferencePoint pos;
			if (chk)
			{
				pos = BackPageBag.GetAnchorPoint(PropName.PageRefPoint);
			}
			else
			{
				pos = FrontPageBag.GetAnchorPoint(PropName.PageRefPoint);
			}
			pc.Pos = (int)pos;
			float xx, yy;

			if (chk)
			{
				pc.Rotate = BackPageBag.GetRotation(PropName.RotateS);
				xx = BackPageBag.GetFloat(PropName.OffsetX);
				yy = BackPageBag.GetFloat(PropName.OffsetY);
			}
			else
			{
				pc.Rotate = FrontPageBag.GetRotation(PropName.RotateS);
				xx = FrontPageBag.GetFloat(PropName.OffsetX);
				yy = FrontPageBag.GetFloat(PropName.OffsetY);
			}
			pc.IsZoomToFit = IsZoomToFit;
			pc.PageScaleXY = GetPageScaleXY(pc.Rotate, (int)pos, xx, yy);
			pc.OriginX = xx;
			pc.OriginY = yy;

			pc.Center = (pos == ReferencePoint.CENTER);
			ConvertLocal.PageBBox(State().PageBBox(this), pc.Box);

			if (IsZoomToFit)
			{
				// With zoom to fit, the width and height of the box are scaled from its origin, so
				// X and Y placement below uses the scaled size.
				pc.Box[2] = pc.Box[0] + (pc.Box[2] - pc.Box[0]) * pc.PageScaleXY;
				pc.Box[3] = pc.Box[1] + (pc.Box[3] - pc.Box[1]) * pc.PageScaleXY;
			}

			PointF offset = new PointF();
			offset = State().PageOffset(this);
			pc.OffsetX = offset.X;
			pc.OffsetY = offset.Y;

			switch (pos)
			{
				case ReferencePoint.BOTTOM_LEFT:
					{
						pc.X = xx;
						// The Y value is measured from the top: bottom anchoring places the box yy
						// above the bottom edge of the page box.
						pc.Y = olddsp[3] - yy - pc.Box[3];
					}
					break;
				case ReferencePoint.BOTTOM_CENTER:
					{
						// Horizontal centring ignores xx; for example a page width of 200 and a
						// box width of 150 gives X = 25.
						pc.X = olddsp[2] / 2 - pc.Box[2] / 2;
						pc.Y = olddsp[3] - yy - pc.Box[3];
					}
					break;
				case ReferencePoint.BOTTOM_RIGHT:
					{
						pc.X = olddsp[2] - xx - pc.Box[2];
						pc.Y = olddsp[3] - yy - pc.Box[3];
					}
					break;
				case ReferencePoint.CENTER_LEFT:
					{
						pc.X = xx;
						pc.Y = olddsp[3] / 2 - pc.Box[3] / 2;
					}
					break;
				case ReferencePoint.CENTER:
					{
						// For the centre anchor the offsets are passed through unchanged and
						// pc.Center marks the values as centre-relative.
						pc.X = xx;
						pc.Y = yy;
						pc.Center = true;
					}
					break;
				case ReferencePoint.CENTER_RIGHT:
					{
						pc.X = olddsp[2] - xx - pc.Box[2];
						pc.Y = olddsp[3] / 2 - pc.Box[3] / 2;
					}
					break;
				case ReferencePoint.TOP_LEFT:
					{
						pc.X = xx;
						pc.Y = yy;
					}
					break;
				case ReferencePoint.TOP_CENTER:
					{
						pc.X = olddsp[2] / 2 - pc.Box[2] / 2;
						pc.Y = yy;
					}
					break;
				case ReferencePoint.TOP_RIGHT:
					{
						pc.X = olddsp[2] - xx - pc.Box[2];
						pc.Y = yy;
					}
					break;
			}
			pc.CalcMatrix(mt, Rule());
		}

        /// <summary>
        /// 初始化前后页的纸张属性
        /// </summary>
		public override void SetDefaults()
		{
			FrontPageBag.SetInt(PropName.Side, 1);
			BackPageBag.SetInt(PropName.Side, 2);
			FrontPageBag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
			BackPageBag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
			Bag.SetAnchorPoint(PropName.PageRefPoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetBool(PropName.IsZoomToFit, true);
			FrontPageBag.SetFloat(PropName.OffsetX, 0);
			FrontPageBag.SetFloat(PropName.OffsetY, 0);
			// Only the left and top bleeds get a default, so the right and bottom stay at whatever
			// the bag holds.
			Bag.SetFloat(PropName.BleedExtL, 8.503937F);
			Bag.SetFloat(PropName.BleedExtT, 8.503937F);
			Bag.SetAnchorPoint(PropName.OffAnchor, ReferencePoint.BOTTOM_LEFT);
			Bag.SetAnchorPoint(PropName.PageRefPoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
		}
	}
}
