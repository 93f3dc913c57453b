/*
 * Defines an abstract mark base whose decoration and core transforms go through the symmetric
 * helpers, and a guide-line mark built on it. The guide line sizes itself from the property bag.
 * It replaces the base matrix calculation only on back sides of Leporello work. It draws a
 * horizontal stroke, an optional thin vertical stroke and a filled trapezoid in the selected
 * process colours, then repeats the figure once per spot colour when SIDEODD is set.
 */
using Founder.Brabetra.Impo.Contract;
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo
{
	/// <summary>
	/// 对称标记
	/// </summary>
	public abstract class TSymmetryMark : TMark
	{
		/// <summary>
		/// 构造TSymmetryMa 
		/// </summary>
		/// <param name="Sheet"></param>
		/// <param name="TypeID"></param>
		public TSymmetryMark(ILocalSite Sheet, PlaceObjType TypeID)
			: base(Sheet, TypeID)
		{
			
		}
		/// <summary>
		/// 构造 TSymmetryMa
		/// </summary>
		/// <param name="Impose"></param>
		/// <param name="TypeID"></param>
		public TSymmetryMark(TImpose Impose, PlaceObjType TypeID)
			: base(Impose, TypeID)
		{
		}

		public TSymmetryMark(ILocalSite parent)
			: base(parent)
		{
		}
		/// <summary>
		/// 装饰规则
		/// </summary>
		/// <param name="mt">矩阵</param>
		/// <param name="rule">规则</param>
		public override void Ornament(System.Drawing.Drawing2D.Matrix mt, ILocalSpaceRule rule)
		{
			// Decoration is routed through OrnamentSymmetry, so subclasses that do not override
			// Ornament again get the symmetric behaviour.
			OrnamentSymmetry(mt, rule);
		}

		public override void CoreMatrix(System.Drawing.Drawing2D.Matrix mt)
		{
			// The core transform likewise comes from CoreSymmetry; TGuideLine.CalcMatrix calls
			// CoreMatrix on itself as the first step of its parent walk.
			CoreSymmetry(mt);
		}
	}

	/// <summary>
	/// 导标
	/// </summary>
	public class TGuideLine : TSymmetryMark
	{
		public TGuideLine(ILocalSite Sheet, PlaceObjType TypeID) : base(Sheet, TypeID)
		{
			
		}
		
		public override void SetDefaults()
		{
			// The base defaults run first so these two values override any the base sets for the
			// same keys.
			base.SetDefaults();
			Bag.SetFloat(PropName.GUIDEWIDTH, 14.173228f); //11
			Bag.SetBool(PropName.VERT2, false);		//36
		}

		/// <summary>
		/// On the back side of Leporello work, real or virtual, the base calculation is replaced by
		/// an explicit composition of core matrices; every other case uses the base calculation
		/// unchanged.
		/// </summary>
		public override void CalcMatrix(System.Drawing.Drawing2D.Matrix mt, 
			ILocalSpaceRule rule)
		{
			WorkStyle workStyle = FSheet.GetWorkStyle();

			bool isBack = FSheet.isBack() || FSheet.isVirtualBack;
            if (workStyle == WorkStyle.Leporello &&
				isBack == true)
			{
				ILocalSpace pthis = this;

				var matrixWorld = new Matrix();
				var matrixItem = new Matrix();

				// Walks from this mark up through each parent, appending every core matrix, so the
				// mark's own transform applies first and the outermost parent's last; the loop
				// ends when Parent() returns null.
				do
				{
					var mxTemp = new Matrix();
					pthis.CoreMatrix(mxTemp);
					matrixWorld.Multiply(mxTemp,MatrixOrder.Append);
					// Each temporary matrix is disposed at once because a GDI+ Matrix holds an
					// unmanaged handle.
					mxTemp.Dispose();
					pthis = pthis.Parent();
				} while (pthis != null);

				Ornament(matrixItem, rule);
				// Multiply without an order prepends, so the decoration matrix acts in the mark's
				// local space before the chain of core matrices.
				matrixWorld.Multiply(matrixItem);
				// The combined result is prepended to the caller's matrix, so it applies before
				// whatever mt already held.
				mt.Multiply(matrixWorld);
				matrixWorld.Dispose();
				matrixItem.Dispose();
			}
			else
			{
				base.CalcMatrix(mt, rule);
			}
		}
		
		/// <summary>
		/// The box is Sym_Height wide and WIDTH2 tall: WIDTH2 = 40 with no WIDTH entry gives a 10
		/// by 40 box, and a WIDTH entry replaces the quarter-length width.
		/// </summary>
		public override System.Drawing.RectangleF LocalBox()
		{
            float Sym_Width = Bag.GetFloat(PropName.WIDTH2);
            float Sym_Height = Sym_Width / 4.0f;
			if (Bag.IsContain(PropName.WIDTH))
			{
			    Sym_Height = Bag.GetFloat(PropName.WIDTH);
			}
			return new System.Drawing.RectangleF(0, 0, Sym_Height, Sym_Width);
		}
		
		public override void OnDraw(IGenerateAgent g)
		{
			// Nothing is drawn when the guide is switched off or its length WIDTH2 is zero.
			if (Bag.GetBool(PropName.GUIDEON) == false)	//2
			{
				return;
			}

            float SymWidth = Bag.GetFloat(PropName.WIDTH2);
            if (SymWidth == 0)
            {
                return;
            }

            // GUIDEWIDTH2 is optional; without it the second width passed to FillTrapezoidal and
            // the thin-stroke width both equal GUIDEWIDTH.
            float Sym_Height = Bag.GetFloat(PropName.GUIDEWIDTH);
		    float Sym_Height2 = Sym_Height;
            if (Bag.IsContain(PropName.GUIDEWIDTH2))
            {
                Sym_Height2 = Bag.GetFloat(PropName.GUIDEWIDTH2);
            }

			g.SetPenWidth(Sym_Height);
			// Each process-colour flag becomes a 0 or 1 ink amount, so the guide is drawn at full
			// strength in every selected plate and not at all in the others.
			int nCyan = (Bag.GetBool(PropName.GUIDECYAN) == false) ? 0 : 1;	//12
			int nMagent = (Bag.GetBool(PropName.GUIDEMAG) == false) ? 0 : 1;	//13
			int nYellow = (Bag.GetBool(PropName.GUIDEYELW) == false) ? 0 : 1;
			int nBlack = (Bag.GetBool(PropName.GUIDEBLAC) == false) ? 0 : 1;

			g.SetPenCMYK(nCyan, nMagent, nYellow, nBlack);
		    float width = LocalRect.Width;
		    float height = LocalRect.Height;

            // 绘制X方向（左右）水墨刀线
			PointF p1 = new PointF(0, height / 4);
			PointF p2 = new PointF(width, height / 4);
			PointF p3 = new PointF(width / 2, 0);
			PointF p4 = new PointF(width / 2, height);

			// The horizontal stroke runs the full width at a quarter of the height; p3 and p4 form
			// the vertical centre line.
			g.DrawLine(p1, p2);

			// 绘制印通不细实
            if (g.IsSpotEmpty())
            {
                // 自动压细导标
                g.SetPenWidth(Math.Min(Sym_Height, Sym_Height2));

                // The vertical line is drawn only when IsSpotEmpty reports true, and with the
                // thinner of the two widths.
                g.DrawLine(p3, p4);
            }

			// The trapezoid starts at (width - Sym_Height) / 2 so a Sym_Height-wide shape sits on
			// the vertical centre line; for example width 20 and Sym_Height 4 give x = 8.
			g.SetBrushCMYK(nCyan, nMagent, nYellow, nBlack);

            // 绘制X方向（左右）水墨实线
            g.FillTrapezoidal(new PointF((width - Sym_Height) / 2, 0), Sym_Height, height, Sym_Height2);

			// Restores the full pen width, which the thin centre line may have reduced.
			g.SetPenWidth(Sym_Height);
			// With SIDEODD set the same figure is repeated once for each spot name the agent
			// returns, using that spot at full tint for both pen and brush.
			if (Bag.GetBool(PropName.SIDEODD) == true)	//16
			{
				g.SetGState(true);
				foreach (string str in g.SpotNames())
				{
					g.SetPenSpot(str, 1.0f);
					g.DrawLine(p1, p2);

				    // 绘制印通不细实
                    if (g.IsSpotEmpty())
					{
						// 自动压细导标
                        g.SetPenWidth(Math.Min(Sym_Height, Sym_Height2));
					    g.DrawLine(p3, p4);

                        // Resets the width so the next spot's horizontal stroke is not drawn thin.
                        g.SetPenWidth(Sym_Height);
					}
                    
                    // 绘制X方向（左右）印通实线
					g.SetBrushSpot(str,1.0f);
					g.FillTrapezoidal(new PointF((width - Sym_Height) / 2, 0), Sym_Height, height, Sym_Height2);
				}
			}
		}
	}
}
