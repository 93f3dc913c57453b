/*
 * Draws a numbered block at a position along a strip of length WIDTH2 that is derived from the
 * signature number, so successive numbers land in successive slots, and writes a text label
 * expanded from a placeholder template. The number comes either from the externally set SequenceNo
 * when SEQUENTIAL is set, or from the template's signature ID scaled by STEP and shifted by
 * INITIALNO. OnDraw works out the slot, fills the block, adds optional date bars on a first or
 * last sheet, writes the number inside the block and then writes the BuildTxt label beyond it.
 * Every setting is read from the property bag that SetDefaults seeds.
 */
using Founder.Brabetra.Impo.Contract;
using System;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
	public class TSigMark : TMark, ISignatureMark
	{
		public TSigMark(ILocalSite Sheet, PlaceObjType TypeID) : base(Sheet, TypeID)
		{
		}
		public TSigMark(TImpose Impose, PlaceObjType TypeID) : base(Impose, TypeID)
		{
		}
		#region prop

		public bool Sequential
		{
			get { return Bag.GetBool(PropName.SEQUENTIAL); }
		}

		/// <summary>
		/// Constant; not read from the bag.
		/// </summary>
		public int SequenceID
		{
			get { return 2; }
		}
		public int InitialNo
		{
			get { return Bag.GetInt(PropName.INITIALNO); }
		}

		public int Step
		{
			get { return Bag.GetInt(PropName.STEP); }
		}

		/// <summary>
		/// Set from outside; used instead of the template ID when SEQUENTIAL is true.
		/// </summary>
		public int SequenceNo { get; set; }

		public string SurfaceName { get; set; }

		/// <summary>
		/// IsFirstSheet and IsLastSheet decide which date bars OnDraw adds.
		/// </summary>
		public bool IsFirstSheet { get; set; }

		public bool IsLastSheet { get; set; }

		public string SignatureName
		{
			get { return Bag.GetStr(PropName.NAME);  }
		}
		public int SignatureNum
		{
			get
			{
				// Gives a 1-based number, SequenceNo when sequential and otherwise ID × STEP +
				// INITIALNO; ID 3, STEP 2 and INITIALNO 1 give 3·2 + 0 + 1 = 7. OnDraw repeats
				// this formula without the final +1.
				int nUID = 0;
				if (Bag.GetBool(PropName.SEQUENTIAL) == true)
				{
					nUID = SequenceNo - 1;
				}
				else
				{
					nUID = FSheet.Tpl().SignatureID();
					nUID *= Bag.GetInt(PropName.STEP);
					nUID += Bag.GetInt(PropName.INITIALNO) - 1;
				}
				return nUID + 1;
			}
			set { }
		}

		public string BindSigMarkName
		{
			get
			{
				return "";
			}
		}

		public bool NoDraw
		{
			get;
			set;
		}

		#endregion

		public override void SetDefaults()
		{
			base.SetDefaults();

			// WIDTH2 defaults to fifteen times the block size, which with HEIGHT equal to fDef
			// yields 15 slots in OnDraw.
			float fDef = 14.173228f;
			Bag.SetFloat(PropName.WIDTH, fDef);
			Bag.SetFloat(PropName.HEIGHT, fDef);

			Bag.SetVisableSide(PropName.VisableSide, VisableSide.FRONT);
			Bag.SetBool(PropName.BWKIND, true);
			Bag.SetBool(PropName.VERT, false);
			//
			Bag.SetFloat(PropName.WIDTH2, fDef * 15);
			Bag.SetDirection(PropName.DIRECTION, Direction.DOWN);
			Bag.SetInt(PropName.STEP, 1);
			Bag.SetBool(PropName.RESOLVE, false);
			Bag.SetInt(PropName.STEPHID2, 0);
			Bag.SetBool(PropName.NAMLABEL, true);
			Bag.SetInt(PropName.INITIALNO, 1);
			Bag.SetInt(PropName.HIDENCTRL, 0);
			Bag.SetStr(PropName.JOBNAME2, "");
			Bag.SetStr(PropName.TXTTEMPLET, "");
			//
			Bag.SetStr(PropName.NAME, "");
			//
			Bag.SetStr(PropName.JOBNAME, "");
			float[] Color = new float[4];
			// All four colour components start at 1.
			Color[0] = Color[1] = Color[2] = Color[3] = 1f;
			Bag.SetColor(PropName.COLOR_VALUE, Color);
			Bag.SetShape(PropName.SHAPE, Shape.Rectangle);
			Bag.SetStyle(PropName.STYLE, Style.Negative);
			//
			Bag.SetBool(PropName.SEQUENTIAL, false);
			Bag.SetBool(PropName.ALTERNATE, false);
			Bag.SetStr(PropName.FONTNAME, "simsun");
			Bag.SetInt(PropName.FONTSTYLE, 0);
		}

		/// <summary>
		/// A horizontal mark is WIDTH wide by WIDTH2 tall; a VERT mark is WIDTH2 wide by WIDTH
		/// tall, so the strip always runs along the long side.
		/// </summary>
		public override RectangleF LocalBox()
		{
			float[] BBox = new float[4];
			float Sign_Len = Bag.GetFloat(PropName.WIDTH2);
			BBox[0] = BBox[1] = 0;
			var Sig_Width = Bag.GetFloat(PropName.WIDTH);
			var Sig_Height = Bag.GetFloat(PropName.HEIGHT);
			if (Bag.GetBool(PropName.VERT) == true)
			{
				BBox[3] = Sig_Width;
				BBox[2] = Sig_Height;
				BBox[2] = Sign_Len;
			}
			else
			{
				BBox[2] = Sig_Width;
				BBox[3] = Sig_Height;
				BBox[3] = Sign_Len;
			}
			return new RectangleF(BBox[0], BBox[1], BBox[2], BBox[3]);
		}

		public override float Rotation()
		{
			return Bag.GetRotation(PropName.ROTATION);
		}

		/// <summary>
		/// Expands the TXTTEMPLET placeholders in a fixed order; each Replace changes every
		/// occurrence, and placeholders missing from the template are left as they are.
		/// </summary>
		private string BuildTxt()
		{
			string strTmp = Bag.GetStr(PropName.TXTTEMPLET);

			string strVar;
			bool isReverse = false;
			// REVERSE is optional; when it is present and true it swaps which surface name is
			// used.
			if (Bag.IsContain(PropName.REVERSE))
			{
				isReverse = Bag.GetBool(PropName.REVERSE);
			}
			// Buffer for NumberToChinese; unused slots stay '\0' and are trimmed after conversion.
			char[] szVar = new char[748];

			// Zero-based index from the template ID, STEP and INITIALNO regardless of SEQUENTIAL;
			// ($SIG_ID) receives this value plus one.
			int nID = FSheet.Tpl().SignatureID();
			nID *= Bag.GetInt(PropName.STEP);
			nID += Bag.GetInt(PropName.INITIALNO) - 1;

			//($SIG_ID)
			var szBack = Resource.IDS_BACK;
			if (!Bag.GetBool(PropName.VERT))
			{
				// Chinese numerals are used only for horizontal marks and only when the back-side
				// resource string is the Chinese one; otherwise decimal digits are used.
				if (szBack == "背面")
				{
					NumberFormat.NumberToChinese((uint)(nID + 1), szVar);
					strVar = new string(szVar);

					strVar = strVar.TrimEnd('\0');
				}
				else
				{
					strVar = (nID + 1).ToString();
				}
			}
			else
			{
				strVar = (nID + 1).ToString();
			}
			strTmp = strTmp.Replace("($SIG_ID)", strVar);


			//($SHEET_ID)
			long dwVar = State().SheetInx + 1;
			// ($SHEET_ID) is the sheet index plus one, formatted by the same rule.
			if (!Bag.GetBool(PropName.VERT))
			{
				if (szBack == "背面")
				{
					NumberFormat.NumberToChinese((uint)dwVar, szVar);
					strVar = new string(szVar);

					strVar = strVar.TrimEnd('\0');
				}
				else
				{
					strVar = dwVar.ToString();
				}
			}
			else
			{
				strVar = dwVar.ToString();
			}
			strTmp = strTmp.Replace("($SHEET_ID)", strVar);

			//($SURFACE)
			bool isBack = State().isBack || Sheet().Object().isVirtualBack;
			// The side counts as back when the state or the sheet's virtual-back flag says so,
			// inverted by REVERSE; FRONTSIDE then picks between the two resource variants for that
			// side.
			if (isReverse)
			{
				isBack = !isBack;
			}

			if (isBack)
			{
				if (Bag.GetBool(PropName.FRONTSIDE) == true)
				{
					strVar = Resource.IDS_BACK;
				}
				else
				{
					strVar = Resource.IDS_BACK1;
				}
			}
			else
			{
				if (Bag.GetBool(PropName.FRONTSIDE) == true)
				{
					strVar = Resource.IDS_FRONT;
				}
				else
				{
					strVar = Resource.IDS_FRONT1;
				}
			}
			strTmp = strTmp.Replace("($SURFACE)", strVar);

			// One timestamp serves both ($TIME) and ($DATE); the '/' in the date pattern becomes
			// the current culture's date separator.
			DateTime now = DateTime.Now;

			//($TIME)
			strTmp = strTmp.Replace("($TIME)", now.ToString("HH:mm:ss"));
			//($DATE)
			strTmp = strTmp.Replace("($DATE)", now.ToString("MM/dd/yy"));

			//($JOB)
			strTmp = strTmp.Replace("($JOB)", Bag.GetStr(PropName.JOBNAME));
			//($SURFACENAME)
			strTmp = strTmp.Replace("($SURFACENAME)", SurfaceName);
			//($SHEET_NAME)
			strVar = FSheet.SheetName;
			// A null SurfaceName makes the Replace above remove its placeholder; ($SHEET_NAME)
			// takes the sheet's name.
			strTmp = strTmp.Replace("($SHEET_NAME)", strVar);


			return strTmp;
		}

		/// <summary>
		/// Works out the slot offset for this signature, draws the block there, adds date bars,
		/// writes the number inside the block and writes the label past it.
		/// </summary>
		public override void OnDraw(IGenerateAgent g)
		{
			g.SetFont(Bag.GetStr(PropName.FONTNAME), (FontStyle)Bag.GetInt(PropName.FONTSTYLE));
			string strTmp = BuildTxt();

			// 页签编号
			int nID = 0;
			// nID is zero-based here: SequenceNo − 1, or ID × STEP + INITIALNO − 1.
			if (Bag.GetBool(PropName.SEQUENTIAL) == true)
			{
				nID = SequenceNo - 1;
			}
			else
			{
				nID = FSheet.Tpl().SignatureID();
				nID *= Bag.GetInt(PropName.STEP);
				nID += Bag.GetInt(PropName.INITIALNO) - 1;
			}

			float Draw_Len = Bag.GetFloat(PropName.WIDTH2);	//WIDTH2
			float Sig_Width;
			float Sig_Height;

			float _offset;
			// A non-zero HIDENCTRL skips one extra slot after every cnt signatures, since mod is
			// fixed at 1.
			int cnt = Bag.GetInt(PropName.HIDENCTRL);	//HIDECTRL
			int mod = 1;

			Sig_Width = Bag.GetFloat(PropName.WIDTH);
			Sig_Height = Bag.GetFloat(PropName.HEIGHT);

			bool bBW;
			// bBW (Negative style) decides whether the block is filled with the colour and the
			// number drawn at the opposite level, or the other way round with an added outline.
			if (Bag.GetStyle(PropName.STYLE) == Style.Negative)
			{
			    bBW = true;
			}
			else
			{
			    bBW = false;
			}

			float Big_Side;
			if (Bag.GetBool(PropName.VERT))
			{
				// VERT swaps width and height without a temporary: width 10 and height 4 become
				// 14, then 10, then 4. Big_Side ends up as the HEIGHT value in both branches.
				Sig_Width += Sig_Height;
				Sig_Height = Sig_Width - Sig_Height;
				Sig_Width -= Sig_Height;
				Big_Side = Sig_Width;
			}
			else
			{
				Big_Side = Sig_Height;
			}

			// Draw_Len is raised to at least the block's larger side so the strip can hold one
			// block.
			if (Draw_Len < Sig_Height)
			{
				Draw_Len = Sig_Height;
			}

			if (Draw_Len < Sig_Width)
			{
				Draw_Len = Sig_Width;
			}

			// Slot count, rounded down after adding 0.05 to absorb float error; 212.6 / 14.17 ≈
			// 15.0 gives 15. At least 2 slots are kept, so nStep − 1 below is never zero.
			int nStep = (int)(Draw_Len / Big_Side + 0.05);
			int nTot = nID;
			if (nStep < 2)
			{
				nStep = 2;
			}

			// Example: cnt 4 and nID 9 give nTot = 9 + 2 = 11.
			if (cnt != 0)
			{
				nTot = nTot + (nID / cnt) * mod;
			}

			float _scale = 1.0f;
			// ALTERNATE halves the colour strength for every other group of cnt signatures and has
			// no effect when cnt is 0.
			if (Bag.GetBool(PropName.ALTERNATE) == true)
			{
				if (cnt != 0)
				{
					if ((nID / cnt) % 2 != 0)
					{
						_scale = 0.5f;
					}
				}
			}

			// RESOLVE bounces back and forth over nStep − 1 slots: nStep 15 and nTot 16 give N 1
			// and M 2, and the odd pass turns M into 12. Without it the slot simply wraps, so nTot
			// 16 gives slot 1.
			if (Bag.GetBool(PropName.RESOLVE) == true)
			{
				int N = nTot / (nStep - 1);
				int M = nTot % (nStep - 1);
				if (N % 2 != 0)
				{
					M = nStep - M - 1;
				}
				_offset = M * Big_Side;
			}
			else
			{
				_offset = (nTot % nStep) * Big_Side;
			}

			int nStepHide = Bag.GetInt(PropName.STEPHID2);	//STEPHIDE2
			// STEPHID2 splits the slots into groups of nStepHide and mirrors the odd groups: with
			// nStepHide 3 and Big_Side 10, slot 3 (offset 30) gives 60 + 30 − 30 − 10 = 50, which
			// is slot 5. H and M are truncated to whole units.
			if (nStepHide != 0)
			{
				int _step = nTot % nStep;
				int _N = _step / nStepHide;

				long H = (long)(_N * Big_Side * nStepHide);
				int M = (int)(nStepHide * Big_Side);

				if (_N % 2 != 0)
				{
					_offset = 2 * H + M - _offset - Big_Side;
				}

				// An offset past the strip end is wrapped back under RESOLVE and otherwise
				// reflected about the end.
				if (Bag.GetBool(PropName.RESOLVE) == true && _offset > Draw_Len)
				{
					_offset -= Draw_Len;
				}
				else if (!Bag.GetBool(PropName.RESOLVE) && _offset > Draw_Len)
				{
					_offset = 2 * Draw_Len - _offset;
				}
			}

			// DOWN, the default direction, counts slots from the far end of the strip.
			if (Bag.GetDirection(PropName.DIRECTION) == Direction.DOWN)
			{
				_offset = Draw_Len - _offset - Big_Side;
			}
			PointF Offset = new PointF(0f, _offset);
            // VERT moves the block along X instead of Y.
            if (Bag.GetBool(PropName.VERT))
			{
				Offset.Y = 0;
				Offset.X = _offset;
			}

			float[] ColorBuf = new float[4];
			int color;
			// GetColor returns a colour kind and fills ColorBuf; BWKIND replaces both with solid
			// black.
			color = Bag.GetColor(PropName.COLOR_VALUE, ColorBuf);

			if (Bag.GetBool(PropName.BWKIND))
			{
				color = 7;
				ColorBuf[0] = 0.0f;
				ColorBuf[1] = 0.0f;
				ColorBuf[2] = 0.0f;
				ColorBuf[3] = 1.0f;
			}

			// The ALTERNATE scale is applied to every component, so 0.5 gives half-strength ink.
			for (int i = 0; i < 4; i++)
			{
				ColorBuf[i] *= _scale;
			}

			// Block fill uses the colour for Negative style and zero CMYK otherwise; the Absence
			// kind uses a grey level instead of CMYK.
			if (bBW == true)
			{
				if (color == (int)Color.Absence)
				{
					g.SetBrushColor(1.0f * _scale);
				}
				else
				{
					g.SetBrushCMYK(ColorBuf[0], ColorBuf[1], ColorBuf[2], ColorBuf[3]);
				}
			}
			else
			{
				if (color == (int)Color.Absence)
				{
					g.SetBrushColor(0.0f);
				}
				else
				{
					g.SetBrushCMYK(0.0f, 0.0f, 0.0f, 0.0f);
				}
			}

			var clientPoint = new PointF();
			Shape nShape = Bag.GetShape(PropName.SHAPE); //SHAPE
			// A circle uses Sig_Width as its diameter at the slot offset; non-Negative style also
			// outlines the shape in the colour.
			if (nShape == Shape.Circle)
			{
				clientPoint.X = Offset.X + Sig_Width / 2;
				clientPoint.Y = Offset.Y + Sig_Width / 2;
                g.FillCircle(clientPoint, Sig_Width / 2);
				if (!bBW)
				{
					if (color == (int)Color.Absence)
					{
						g.SetPenColor(1.0f * _scale);
					}
					else
					{
						g.SetPenCMYK(ColorBuf[0], ColorBuf[1], ColorBuf[2], ColorBuf[3]);
					}
					RectangleF r = new RectangleF(Offset.X, Offset.Y, Sig_Width, Sig_Width);
					g.DrawCircle(r);
				}
	        }
            else
            {
				g.FillRc(Offset, Sig_Width, Sig_Height);
				if (!bBW)
				{
					if (color == (int)Color.Absence)
					{
						g.SetPenColor(1.0f * _scale);
					}
					else
					{
						g.SetPenCMYK(ColorBuf[0], ColorBuf[1], ColorBuf[2], ColorBuf[3]);
					}
					g.DrawRc(Offset, Sig_Width, Sig_Height);
				}
	        }

            // 多套印版日期编码
            PointF Offset1 = Offset;
			// Offset1 is the point just past the block along the strip, where the date bars and
			// the label begin.
			if (!Bag.GetBool(PropName.VERT))
			{
				Offset1.Y = Offset1.Y + Sig_Height;
			}
			else
			{
				Offset1.X = Offset1.X + Sig_Width;
			}

		    // 同一个Mark的左右(VERT为true的情况，上下)位置都添加多套印的日期编码
		    bool timeLeftOn = Bag.IsContain(PropName.TIME_LEFTON) && Bag.GetBool(PropName.TIME_LEFTON);
		    bool timeRightOn = Bag.IsContain(PropName.TIME_RIGHTON) && Bag.GetBool(PropName.TIME_RIGHTON);

		    // DATEON turns on both date bars; each flag counts only when it is present in the bag.
		    bool dateOn = Bag.IsContain(PropName.DATEON) && Bag.GetBool(PropName.DATEON);
		    if (dateOn)
		    {
				timeLeftOn = true;
				timeRightOn = true;
		    }

		    if (timeLeftOn || timeRightOn)
		    {
				float nSquareLen = 2.8346457f;
				float nMargin = 2.8346457f;
				// On a first sheet with the left flag, one bar is drawn a margin past the block,
				// and Offset1 moves beyond it so the label follows the bar.
				if (IsFirstSheet && timeLeftOn != false)
				{
					if (Bag.GetBool(PropName.VERT) == true)
					{
						Offset1.X += nMargin;
						g.FillRc(Offset1, nSquareLen, Sig_Width);
						if (!bBW)
						{
							g.DrawRc(Offset1, nSquareLen, Sig_Width);
						}
						Offset1.X += nSquareLen;
					}
					else
					{
						Offset1.Y += nMargin;
						g.FillRc(Offset1, Sig_Width, nSquareLen);
						if (!bBW)
						{
							g.DrawRc(Offset1, Sig_Width, nSquareLen);
						}
						Offset1.Y += nSquareLen;
					}
				}
				else if (IsLastSheet)
				{
					// Otherwise, on a last sheet with the right flag, two bars are stepped back
					// before the block, each a margin plus a bar length further.
					if (timeRightOn == true)
					{
						PointF pt = new PointF(Offset1.X, Offset1.Y);
						if (Bag.GetBool(PropName.VERT) == true)
						{
							pt.X -= Sig_Width;
							pt.X -= nMargin + nSquareLen;
							g.FillRc(pt, nSquareLen, Sig_Width);
							if (!bBW)
							{
								g.DrawRc(pt, nSquareLen, Sig_Width);
							}

							pt.X -= nMargin + nSquareLen;
							g.FillRc(pt, nSquareLen, Sig_Width);
							if (!bBW)
							{
								g.DrawRc(pt, nSquareLen, Sig_Width);
							}
						}
						else
						{
							pt.Y -= Sig_Height;
							pt.Y -= nMargin + nSquareLen;
							g.FillRc(pt, Sig_Width, nSquareLen);
							if (!bBW)
							{
								g.DrawRc(pt, Sig_Width, nSquareLen);
							}

							pt.Y -= nMargin + nSquareLen;
							g.FillRc(pt, Sig_Width, nSquareLen);
							if (!bBW)
							{
								g.DrawRc(pt, Sig_Width, nSquareLen);
							}
						}
					}
				}
		    }


			float nSize;
			float dy;
			// The number is drawn in a square of the block's shorter side, centred along the
			// longer side; a 20 × 10 block gives a 10 square shifted 5 along X.
			if (Sig_Width > Sig_Height)
			{
				dy = (Sig_Width - Sig_Height) / 2f;
				nSize = Sig_Height;
				Offset.X += dy;
			}
			else
			{
				dy = (Sig_Height - Sig_Width) / 2f;
				nSize = Sig_Width;
				Offset.Y += dy;
			}

			float nCellW = nSize;
			string szIndex = (nID + 1).ToString();
			// Without NAMLABEL a single space is drawn, so no number shows.
			if (!Bag.GetBool(PropName.NAMLABEL))
			{
				szIndex = " ";
			}
			int digs = szIndex.Length;
			// Multi-digit numbers narrow each character cell: a 10 square with "12" gives 10 / 2 ×
			// 1.5 = 7.5, and the text size passed is 1.2 times that.
			if (digs > 1)
			{
				nCellW /= digs;
				nCellW *= 1.5f;
			}

			// The text colour is the reverse of the block fill, so the number stands out against
			// it.
			if (bBW)
			{
				if (color == (int)Color.Absence)
				{
					g.SetBrushColor(0.0f);
				}
				else
				{
					g.SetBrushCMYK(0.0f, 0.0f, 0.0f, 0.0f);
				}
			}
			else
			{
				if (color == (int)Color.Absence)
				{
					g.SetBrushColor(1.0f * _scale);
				}
				else
				{
					g.SetBrushCMYK(ColorBuf[0], ColorBuf[1], ColorBuf[2], ColorBuf[3]);
				}
			}
			g.DrawTxt(new RectangleF(Offset.X, Offset.Y, nSize, nSize), nCellW * 1.2f, szIndex, true, true);

			// JOBNAME2 is appended to the expanded template to form the label.
			string strJobName = Bag.GetStr(PropName.JOBNAME2);
			strTmp += strJobName;

			// 套印名字
			if (Bag.GetBool(PropName.BWKIND) == true)
			{
				// The label uses black when BWKIND is set, and otherwise the scaled colour, or
				// full grey level for the Absence kind.
				g.SetBrushCMYK(0.0f, 0.0f, 0.0f, 1.0f);
			}
			else
			{
				if (color == (int)Color.Absence)
				{
					g.SetBrushColor(1f);
				}
				else
				{
					g.SetBrushCMYK(ColorBuf[0], ColorBuf[1], ColorBuf[2], ColorBuf[3]);
				}
			}

			int nChars = strTmp.Length;
			// Horizontal marks get vertical text in a column Sig_Width wide and 24/25 of Sig_Width
			// long per character; VERT marks get one line in the rest of the strip, Draw_Len −
			// Sig_Width wide.
			if (!Bag.GetBool(PropName.VERT))
			{
				g.DrawVertTxt(
					new RectangleF(Offset1.X, Offset1.Y, Sig_Width,
						Sig_Width * nChars * 24f / 25.0f), Sig_Width,
					strTmp, true);
			}
			else
			{
				g.DrawTxt(new RectangleF(Offset1.X, Offset1.Y, Draw_Len - Sig_Width, Sig_Height), Sig_Height, strTmp, false, true);
			}
		}
	}
}
