/*
 * Represents one page cell of an imposition, with the owning TImpose as its parent: its size,
 * offset, bleed rectangle and the matrix that places page content inside it. Most values come from
 * the page's property bags. When the imposition adjusts by real page, size and offset come from
 * the imposition instead. LocalRect and ContentCTM switch to back-side values when the current
 * state is the back or the sheet is a virtual back, and SetDefaults seeds the front and back bags.
 */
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
			// Base initialization runs before the parent and page number are assigned.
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
				SizeF size = new SizeF();
				float w = Bag.GetFloat(PropName.PageW);     //页面宽度
				float h = Bag.GetFloat(PropName.PageH);	    //页面高度

				// In real-page mode the stored PageW and PageH are ignored, and every page takes
				// the imposition's real page size.
				if(!FImp.IsAdjustByRealPage)
				{
					size.Width = w;
					size.Height = h;
				}
				else
				{
					size = FImp.RealPageSize;
				}

				return size;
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
			// In real-page mode the imposition computes the page position from the page number,
			// and the stored offsets and anchors are ignored.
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
				float[] bleed = new float[4];    //页面出血
				float[] bleedExt = new float[4];    //出血区域
				RectangleF r;
				// State().Bleed supplies the current bleed per side and reports which sides lie on
				// an edge.
				EdgeOption edges = State().Bleed(this, out r);

				bleed[0] = r.X;
				bleed[1] = r.Y;
				bleed[2] = r.Width;
				bleed[3] = r.Height;

				// The order is left, bottom, right, top, matching bleed[] so that index 2 is right
				// and index 3 is top.
				bleedExt[0] = Bag.GetFloat(PropName.BleedExtL);
				bleedExt[1] = Bag.GetFloat(PropName.BleedExtB);
				bleedExt[2] = Bag.GetFloat(PropName.BleedExtR);
				bleedExt[3] = Bag.GetFloat(PropName.BleedExtT);
				ConvertLocal.LocalBox(LocalBox(), box);

				// Each side takes the extension when it lies on an edge, and otherwise the smaller
				// of the bleed and the extension. For example, a bleed of 12 against an extension
				// of 8.5 becomes 8.5.
				if ((edges & EdgeOption.LineL) > 0 || bleed[0] > bleedExt[0])
				{
					bleed[0] = bleedExt[0];
				}
				if ((edges & EdgeOption.LineB) > 0 || bleed[1] > bleedExt[1])
				{
					bleed[1] = bleedExt[1];
				}
				if ((edges & EdgeOption.LineR) > 0 || bleed[2] > bleedExt[2])
				{
					bleed[2] = bleedExt[2];
				}
				if ((edges & EdgeOption.LineT) > 0 || bleed[3] > bleedExt[3])
				{
					bleed[3] = bleedExt[3];
				}


				//如果是当前背面页或是当前背面页所在的张是虚拟背
				if (State().isBack || Sheet().Object().isVirtualBack)
				{
					// The total width is the same on both sides. The back subtracts the right
					// bleed from the left edge instead of the left bleed; for example, left 3 and
					// right 5 give x = -3 on the front and -5 on the back.
					return new RectangleF(box[0] - bleed[2], box[1] - bleed[1], box[2] + bleed[0] + bleed[2], box[3] + bleed[1] + bleed[3]);
				}
				else
				{
					return new RectangleF(box[0] - bleed[0], box[1] - bleed[1], box[2] + bleed[0] + bleed[2], box[3] + bleed[1] + bleed[3]);
				}
			}
		}

		public override int Column
		{
			get
			{
				// Pages are numbered row by row. For example, with 4 columns page 9 is in column 1
				// of row 2.
				return FPageNo % FImp.Columns;
			}
		}

		public override int Row
		{
			get
			{
				return FPageNo / FImp.Columns;
			}
		}

		public override void ContentCTM(Matrix mt)
		{
			PageContent pc = new PageContent(this);
			float[] pageBox = new float[4];

			ConvertLocal.LocalBox(LocalBox(), pageBox);

			// Anchor, rotation and offsets all come from the back bag on a back or virtual-back side.
			bool onBack = State().isBack || Sheet().Object().isVirtualBack;
			ReferencePoint pos;
			if (onBack)
			{
				pos = BackPageBag.GetAnchorPoint(PropName.PageRefPoint);
			}
			else
			{
				pos = FrontPageBag.GetAnchorPoint(PropName.PageRefPoint);
			}
			// The position is passed to PageContent as an integer code.
			pc.Pos = (int)pos;
			float contentOffsetX, contentOffsetY;

			if (onBack)
			{
				pc.Rotate = BackPageBag.GetRotation(PropName.RotateS);
				contentOffsetX = BackPageBag.GetFloat(PropName.OffsetX);
				contentOffsetY = BackPageBag.GetFloat(PropName.OffsetY);
			}
			else
			{
				pc.Rotate = FrontPageBag.GetRotation(PropName.RotateS);
				contentOffsetX = FrontPageBag.GetFloat(PropName.OffsetX);
				contentOffsetY = FrontPageBag.GetFloat(PropName.OffsetY);
			}
			pc.IsZoomToFit = IsZoomToFit;
			// The scale depends on rotation, anchor and content offsets. It is computed before the
			// box is scaled below, so zoom-to-fit can shrink the box before anchoring.
			pc.PageScaleXY = GetPageScaleXY(pc.Rotate, (int)pos, contentOffsetX, contentOffsetY);
			pc.OriginX = contentOffsetX;
			pc.OriginY = contentOffsetY;

			pc.Center = (pos == ReferencePoint.CENTER);
			ConvertLocal.PageBBox(State().PageBBox(this), pc.Box);

			// The far corner is scaled about the first corner. For example, a box of 0, 0, 100,
			// 200 at scale 0.5 becomes 0, 0, 50, 100.
			if (IsZoomToFit)
			{
				pc.Box[2] = pc.Box[0] + (pc.Box[2] - pc.Box[0]) * pc.PageScaleXY;
				pc.Box[3] = pc.Box[1] + (pc.Box[3] - pc.Box[1]) * pc.PageScaleXY;
			}

			PointF offset = State().PageOffset(this);
			pc.OffsetX = offset.X;
			pc.OffsetY = offset.Y;

			switch (pos)
			{
				case ReferencePoint.BOTTOM_LEFT:
					{
						pc.X = contentOffsetX;
						// The Y value is measured from the top: bottom anchoring places the box
						// contentOffsetY above the bottom edge of the page box.
						pc.Y = pageBox[3] - contentOffsetY - pc.Box[3];
					}
					break;
				case ReferencePoint.BOTTOM_CENTER:
					{
						// Horizontal centring ignores contentOffsetX; for example a page width of
						// 200 and a box width of 150 gives X = 25.
						pc.X = pageBox[2] / 2 - pc.Box[2] / 2;
						pc.Y = pageBox[3] - contentOffsetY - pc.Box[3];
					}
					break;
				case ReferencePoint.BOTTOM_RIGHT:
					{
						// Right anchoring measures contentOffsetX in from the right edge of the
						// page box.
						pc.X = pageBox[2] - contentOffsetX - pc.Box[2];
						pc.Y = pageBox[3] - contentOffsetY - pc.Box[3];
					}
					break;
				case ReferencePoint.CENTER_LEFT:
					{
						pc.X = contentOffsetX;
						// Vertical centring ignores contentOffsetY.
						pc.Y = pageBox[3] / 2 - pc.Box[3] / 2;
					}
					break;
				case ReferencePoint.CENTER:
					{
						// For centre anchoring both offsets pass through unchanged, and the Center
						// flag set earlier is set again here.
						pc.X = contentOffsetX;
						pc.Y = contentOffsetY;
						pc.Center = true;
					}
					break;
				case ReferencePoint.CENTER_RIGHT:
					{
						pc.X = pageBox[2] - contentOffsetX - pc.Box[2];
						pc.Y = pageBox[3] / 2 - pc.Box[3] / 2;
					}
					break;
				case ReferencePoint.TOP_LEFT:
					{
						pc.X = contentOffsetX;
						pc.Y = contentOffsetY;
					}
					break;
				case ReferencePoint.TOP_CENTER:
					{
						pc.X = pageBox[2] / 2 - pc.Box[2] / 2;
						pc.Y = contentOffsetY;
					}
					break;
				case ReferencePoint.TOP_RIGHT:
					{
						pc.X = pageBox[2] - contentOffsetX - pc.Box[2];
						pc.Y = contentOffsetY;
					}
					break;
			}
			// The result is written into the caller's matrix using the sheet's space rule.
			pc.CalcMatrix(mt, Rule());
		}

        /// <summary>
        /// 初始化前后页的纸张属性
        /// </summary>
		public override void SetDefaults()
		{
			// Side 1 marks the front bag and side 2 the back bag.
			FrontPageBag.SetInt(PropName.Side, 1);
			BackPageBag.SetInt(PropName.Side, 2);
			FrontPageBag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
			BackPageBag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
			Bag.SetAnchorPoint(PropName.PageRefPoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetBool(PropName.IsZoomToFit, true);
			FrontPageBag.SetFloat(PropName.OffsetX, 0);
			FrontPageBag.SetFloat(PropName.OffsetY, 0);
			// Only the left and top bleed extensions get a default; the right and bottom ones are
			// not set here.
			Bag.SetFloat(PropName.BleedExtL, 8.503937F);
			Bag.SetFloat(PropName.BleedExtT, 8.503937F);
			Bag.SetAnchorPoint(PropName.OffAnchor, ReferencePoint.BOTTOM_LEFT);
			Bag.SetAnchorPoint(PropName.PageRefPoint, ReferencePoint.BOTTOM_LEFT);
			Bag.SetRotation(PropName.RotateS, Contract.Rotation.R0);
		}
	}
}
