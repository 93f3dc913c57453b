/*
 * Draws a text annotation whose CommentTxt template is expanded with sheet, signature, surface,
 * time and part values. OnDraw sets the font and colour, gets a sheet number from ComputeSheetID
 * and builds the text with BuildTxt. It draws the text horizontally, vertically, or through the
 * back-text path when IsRevert is set and the sheet allows back text. A ($COLORNAME) token appends
 * the four process colour names and the agent's spot colour names after the text, each in its own
 * ink. On the back side in Tilling mode, CalcMatrix composes the placement itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Founder.Brabetra.Impo.Contract;
using System.Drawing;

namespace Founder.Brabetra.Impo
{
    /// <summary>
    /// 文字注释标记
    /// </summary>
    public class TCommentMark : TMark, ISignatureMark
    {
        protected string strSurfaceName;
        public TCommentMark(ILocalSite Sheet, PlaceObjType TypeID)
            : base(Sheet, TypeID)
        {

        }

        public TCommentMark(TImpose Impose, PlaceObjType TypeID)
            : base(Impose, TypeID)
        {

        }

        #region 批量拼版相关属性及方法
        public bool Sequential
        {
            get { return Bag.GetBool(PropName.Sequential); }
        }
        /// <summary>
        /// Sequence ID and step are fixed at 1. SequenceNo and SignatureNum are set from outside:
        /// SequenceNo is read by ComputeSheetID and SignatureNum by BuildTxt.
        /// </summary>
        public int SequenceID
        {
            get { return 1; }
        }
        public int InitialNo
        {
            get { return Bag.GetInt(PropName.InitialNo); }
        }

        public int Step
        {
            get { return 1; }
        }
        public int SequenceNo
        {
            get;
            set;
        }

        public bool IsFirstSheet { get; set; }

        public bool IsLastSheet { get; set; }
        #endregion


        #region signaturemark实现
        public string SignatureName
        {
            get
            {
                return "";
            }
        }

        public int SignatureNum { get; set; }

        public string BindSigMarkName
        {
            get
            {
                if (Bag.IsContain(PropName.BindSigMarkName))
                {
                    return Bag.GetStr(PropName.BindSigMarkName);
                }
                return "";
            }
        }
        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public bool NoDraw { get { return false; } set { } }
        #endregion

        /// <summary>
        /// Defaults to the sheet's name, a 200 × 5 mm box, the default comment template and surface
        /// name, font style 0, a colour of four 1.0 components, and a starting number of 1.
        /// </summary>
        public override void SetDefaults()
        {
            base.SetDefaults();
            string strDefSheetName = FSheet.SheetName;
            Bag.SetStr(PropName.Name, strDefSheetName);
            string strTxt = Resource.IDS_COMMENT_DEF;
            Bag.SetStr(PropName.CommentTxt, strTxt);
            Bag.SetStr(PropName.Part, "");
            Bag.SetFloat(PropName.Width, PS_Size.mm2pt(200.0f));
            Bag.SetFloat(PropName.Height, PS_Size.mm2pt(5.0f));
            Bag.SetBool(PropName.Whirl, false);
            Bag.SetBool(PropName.FrontBack, true);
            Bag.SetBool(PropName.OnlyInFirstSheet, true);
            Bag.SetInt(PropName.InitialNo, 1);
            strSurfaceName = Resource.IDS_DEFAULTNAME;
            Bag.SetInt(PropName.FontStyle, 0);
            Bag.SetColor(PropName.Color, 1.0f, 1.0f, 1.0f, 1.0f);            
            Bag.SetBool(PropName.ShowPartName, false);
        }

        public override RectangleF LocalBox()
        {
            return new RectangleF(0.0f, 0.0f, Bag.GetFloat(PropName.Width), Bag.GetFloat(PropName.Height));
        }

        /// <summary>
        /// 表面
        /// </summary>
        public string SurfaceName
        {
            get { return strSurfaceName; }
            set { strSurfaceName = value; }
        }

        /// <summary>
        /// Replaces each ($...) token in the template with its value, covering all occurrences and
        /// matching case exactly. ($PART) and ($SIG_MARK_ID) stay in the text unchanged when their
        /// switch is off.
        /// </summary>
        protected string BuildTxt(int nSheetID)
        {
            string strTxt = Bag.GetStr(PropName.CommentTxt);
            string str;
            bool bIsBack = false;
            // When IsFrontBack is present and true, it swaps the surface label chosen further
            // down.
            if (Bag.IsContain(PropName.IsFrontBack))
            {
                bIsBack = Bag.GetBool(PropName.IsFrontBack);
            }




            // This is the buffer for NumberToChinese; trailing NUL characters are trimmed after
            // each conversion.
            char[] txt = new char[748];
            // The signature index is zero-based, so the first signature prints as 1.
            long i = State().SignatureInx + 1;

            string idsback = Resource.IDS_BACK;

            // Vertical text, with the localized back label equal to the literal below, spells the
            // number through NumberToChinese. Horizontal text, or any other label, uses plain
            // decimal digits.
            if (!Bag.GetBool(PropName.BHorizontal))
            {
                if (idsback == "背面")
                {
                    NumberFormat.NumberToChinese((uint)i, txt);
                    str = new string(txt);
                    str = str.TrimEnd('\0');
                }
                else
                {
                    str = i.ToString();
                }
            }
            else
            {
                str = i.ToString();
            }
            strTxt = strTxt.Replace("($SIG_ID)", str);
           
            // The sheet number from ComputeSheetID follows the same rule.
            i = nSheetID;
            if (!Bag.GetBool(PropName.BHorizontal))
            {
                if (idsback == "背面")
                {
                    NumberFormat.NumberToChinese((uint)i, txt);
                    str = new string(txt);
                    str = str.TrimEnd('\0');
                }
                else
                {
                    str = i.ToString();
                }
            }
            else
            {
                str = i.ToString();
            }
            strTxt = strTxt.Replace("($SHEET_ID)", str);
            
            
            strTxt = strTxt.Replace("($SHEET_NAME)", FSheet.SheetName);

            #region 版面类型
            // The side counts as back if the state or the sheet is back or virtually back. For
            // example, a back sheet with IsFrontBack true prints the front label. EnableChinese
            // then chooses between the two resource sets.
            bool bFrontBack = State().isBack || Sheet().Object().isVirtualBack;
            
            if (bIsBack)
            {
                bFrontBack = !bFrontBack;
            }
       
            if (bFrontBack)
            {
                if (Bag.GetBool(PropName.EnableChinese))
                {
                    str = Resource.IDS_BACK;
                }
                else
                {
                    str = Resource.IDS_BACK1;
                }
            }
            else
            {
                if (Bag.GetBool(PropName.EnableChinese))
                {
                    str = Resource.IDS_FRONT;
                }
                else
                {
                    str = Resource.IDS_FRONT1;
                }
            }
            #endregion 版面类型
            strTxt = strTxt.Replace("($SURFACE)", str);

            /************** 时间【日期】 **************/
            DateTime cTime = DateTime.Now;
            // In .NET custom formats the / in the date pattern is the current culture's date
            // separator. The time uses a 24-hour clock.
            strTxt = strTxt.Replace("($TIME)", cTime.ToString("HH:mm:ss"));
            strTxt = strTxt.Replace("($DATE)", cTime.ToString("MM/dd/yy"));
            /************** 时间【日期】 **************/

            strTxt = strTxt.Replace("($JOB)",Bag.GetStr(PropName.Part));
            // 版面名称
            strTxt = strTxt.Replace("($SURFACENAME)", strSurfaceName);
            if (Bag.GetBool(PropName.ShowPartName))
            {
                strTxt = strTxt.Replace("($PART)", Bag.GetStr(PropName.PartName));
            }

            //单号显示
            bool bIsShow = false;
            // ($SIG_MARK_ID) is expanded only when BIsShow exists and is true, using the SigMarkID
            // resource as a format string with SignatureNum.
            if (Bag.IsContain(PropName.BIsShow))
            {
                bIsShow = Bag.GetBool(PropName.BIsShow);
                if (bIsShow)
                {
                    //用做条码显示
                    strTxt = strTxt.Replace("($SIG_MARK_ID)", string.Format( Resource.SigMarkID,SignatureNum));
                }
            }
            return strTxt;
        }

        /// <summary>
        /// Sequential marks use SequenceNo as set from outside; all others use the zero-based sheet
        /// index plus one.
        /// </summary>
        protected int ComputeSheetID(IGenerateAgent g)
        {
            int nSheetID = 0;
            bool bIsSequential = Bag.GetBool(PropName.Sequential);
            if (bIsSequential)
            {
                nSheetID = this.SequenceNo;
            }
            else
            {
                nSheetID = State().SheetInx + 1;
            }
            return nSheetID;
        }

        public override void OnDraw(IGenerateAgent g)
        {
            g.SetFont(Bag.GetStr(PropName.Font), (FontStyle)Bag.GetInt(PropName.FontStyle));
            int nSheetID = ComputeSheetID(g);
            string strTxt = BuildTxt(nSheetID);
            int nLen = strTxt.Length;
            // LocalRect fills bbox as left, top, right, bottom. Its height h sets the text size
            // for horizontal drawing and its width w for vertical drawing.
            float[] bbox = new float[4];
            List<string> mainStrs = new List<string>();
            List<string> spotStrs = new List<string>();
            List<string> spotNames = new List<string>();
            List<int> mainIndexs = new List<int>();
            
            ConvertLocal.LocalRect(this.LocalRect, bbox);
            float w = bbox[2] - bbox[0];
            float h = bbox[3] - bbox[1];
            PointF pLeftTop = new PointF(bbox[0], bbox[1]);

            RectangleF rect = new RectangleF(bbox[0], bbox[1], w, h);
            float[] CMYK = new float[4];
            int nColor;
            // GetColor returns the colour kind and fills CMYK. FontIsBlack overrides both with
            // pure black, and an absent colour falls back to SetBrushColor(1.0f).
            nColor = Bag.GetColor(PropName.Color, CMYK);
            if (Bag.GetBool(PropName.FontIsBlack))
            {
                nColor = (int)Color.CMYK;
                CMYK[0] = 0.0f;
                CMYK[1] = 0.0f;
                CMYK[2] = 0.0f;
                CMYK[3] = 1.0f;
            }
            if (nColor == (int)Color.Absence)
            {
                g.SetBrushColor(1.0f);
            }
            else
            {
                g.SetBrushCMYK(CMYK[0], CMYK[1], CMYK[2], CMYK[3]);
            }
            /// 4.1支持联合水印或单独水印
            bool bTxtCanBeBack = FSheet.isDrawBackTxt();
            // Together, IsRevert and the sheet's back-text setting decide whether horizontal text
            // is drawn now or deferred to DrawBackTxt.
            bool bIsRevert = Bag.GetBool(PropName.IsRevert);
            bool bHasColorName = false;
            // Any occurrence of the token switches to the colour-name layout. Only the token text
            // itself is removed, so the names always follow the whole text rather than the token's
            // position.
            int indexOfCN = strTxt.IndexOf("($COLORNAME)");//文字块中是否包含色块名内容。模糊逻辑
            if (indexOfCN >= 0) 
            {
                bHasColorName = true;
            }
            if (bHasColorName)
            {
                // Each row holds CMYK values, matched by index to the names below.
                float[,] cmyk = new float[,] {
                    { 0.0f, 0.0f, 0.0f, 1.0f }, //black
                    { 1.0f, 0.0f, 0.0f, 0.0f }, //青
                    { 0.0f, 1.0f, 0.0f, 0.0f }, //magenta
                    { 0.0f, 0.0f, 1.0f, 0.0f }, //yellow
                    { 0.0f, 0.5f, 1.0f, 0.0f }, //orange
                    { 1.0f, 0.0f, 1.0f, 0.0f }, //green
                    { 1.0f, 1.0f, 0.0f, 0.0f }  //blue
                };
                string[] strColor = new string[] {
						"Black",
						"Cyan",
						"Magenta",
						"Yellow",
						"Orange",
						"Green",
						"Blue"
					};
                strTxt = strTxt.Replace("($COLORNAME)", "");
                // An empty trim set makes TrimEnd remove trailing white space.
                strTxt = strTxt.TrimEnd(new char[]{});
                if (!Bag.GetBool(PropName.BHorizontal))
                {
                    g.DrawVertTxt(rect, w, strTxt, true);
                }
                else
                {
                    // In horizontal revert mode with back text allowed, nothing is drawn here; the
                    // main text is drawn at the end by DrawBackTxt.
                    if (bIsRevert)
                    {
                        if (!bTxtCanBeBack)//！联合
                        {
                            //需要做合版
                            g.DrawTxt(rect, h, strTxt, false, true);
                        }
                    }
                    else
                    {
                        g.DrawTxt(rect, h, strTxt, false, true);//画文字
                    }
                }
                int strL = strTxt.Length;

                // Moves the cursor past the main text using an estimated glyph size. Horizontally
                // it advances 0.6 × h per character: 10 characters at h = 14.17 (5 mm) advance 85
                // points. Vertically it moves up w per character, or 0.8 × w per character less 10
                // when the agent has spot colours.
                if (!Bag.GetBool(PropName.BHorizontal))//画竖的文字
                {
                    if (!g.IsSpotEmpty())
                    {
                        rect.Y = rect.Y - strL * w * 4.0f / 5.0f + 10;
                    }
                    else
                    {
                        rect.Y -= strL * w;
                    }
                }
                else//画横向的文字
                {
                    rect.X = rect.X + strL * h * 3.0f / 5.0f;
                }
                // Only the first four table rows, black, cyan, magenta and yellow, are drawn, each
                // name in its own process colour.
                int plateCount = 4;//目前固定显示四个色块名
                bool bWork = false;

                for (int nColorIter = 0; nColorIter < plateCount; nColorIter++)//画指定的四个色块的文字
                {
                    if (nColorIter < 4)
                    {
                        g.SetBrushCMYK(cmyk[nColorIter, 0], cmyk[nColorIter, 1], cmyk[nColorIter, 2], cmyk[nColorIter, 3]);
                        if (!Bag.GetBool(PropName.BHorizontal))
                        {
                            g.DrawVertTxt(rect, w, strColor[nColorIter], true);
                            rect.Y -= 10;
                            // Vertical names step up by a fixed 10 plus seven character heights,
                            // whatever the name's length.
                            rect.Y -= w * 7;
                        }
                        else
                        {
                            if (bIsRevert)
                            {
                                if (!bTxtCanBeBack)//即非联合所以需要合版
                                {
                                    //合版
                                    g.DrawTxt(rect, h, strColor[nColorIter], false, true);//画文本（基本色之外的色块)
                                }
                                else
                                {
                                    // Deferred names keep their table row so the back pass can
                                    // restore their colour. The cursor still advances as if they
                                    // had been drawn.
                                    mainStrs.Add(strColor[nColorIter]);
                                    mainIndexs.Add(nColorIter);
                                }
                            }
                            else
                            {
                                g.DrawTxt(rect, h, strColor[nColorIter], false, true);
                            }
                            rect.X += h * 3.0f / 5.0f * strColor[nColorIter].Length;
                        }
                    }
                }
                if (!bWork)
                {
                    // Spot names come from the agent and are painted at full tint; surrounding
                    // spaces are dropped before measuring.
                    foreach (string plateName in g.SpotNames())
                    {
                        g.SetBrushSpot(plateName, 1.0f);
                        string str = plateName;
                        str = str.Trim();//去掉头部的空字符
                        if (!Bag.GetBool(PropName.BHorizontal))
                        {
                            g.DrawVertTxt(rect, w, str, true);
                            // Spot names advance by their byte count under Encoding.Default rather
                            // than their character count. Characters encoded in several bytes
                            // therefore take several widths.
                            rect.Y -= w * Encoding.Default.GetByteCount(str);
                        }
                        else
                        {
                            if (bIsRevert)
                            {
                                if (!bTxtCanBeBack)//即非联合所以需要合版
                                {
                                    //合版
                                    g.DrawTxt(rect, h, str, false, true);//画文本（基本色之外的色块)
                                }
                                else
                                {
                                    //记录下来之后转背面画
                                    spotStrs.Add(str);
                                    spotNames.Add(plateName);
                                }
                            }
                            else
                            {
                                g.DrawTxt(rect, h, str, false, true);
                            }
                            rect.X += h * 3.0f / 5.0f * Encoding.Default.GetByteCount(str);
                        }
                    }
                }

                if (Bag.GetBool(PropName.BHorizontal))
                {
                    if (bIsRevert)
                    {
                        if (bTxtCanBeBack)//即联合
                        {
                            // The back pass restarts from LocalRect rather than the converted box.
                            // It draws spot names, then process names, last to first, shrinking
                            // the width by each string's estimated length. Finally it draws the
                            // main text in its own colour within the width that remains.
                            RectangleF rectRevert = LocalRect;//准备了合版所以重新计算区域
                            for (int nSpot = spotStrs.Count - 1; nSpot >= 0; nSpot--)
                            {
                                g.SetBrushSpot(spotNames[nSpot], 1.0f);
                                g.DrawBackTxt(rectRevert, h, spotStrs[nSpot]);//画转为背面文字
                                rectRevert.Width -= h * 3.0f / 5.0f * Encoding.Default.GetByteCount(spotStrs[nSpot]);
                            }
                            for (int nMain = mainStrs.Count - 1; nMain >= 0; nMain--)
                            {
                                g.SetBrushCMYK(cmyk[mainIndexs[nMain], 0], cmyk[mainIndexs[nMain], 1], cmyk[mainIndexs[nMain], 2], cmyk[mainIndexs[nMain], 3]);
                                g.DrawBackTxt(rectRevert, h, mainStrs[nMain]);//画转为背面文字
                                rectRevert.Width -= h * 3.0f / 5.0f * mainStrs[nMain].Length;
                            }
                            // The text's own colour, as set at the top (black with FontIsBlack).
                            if (nColor != (int)Color.Absence)
                            {
                                g.SetBrushCMYK(CMYK[0], CMYK[1], CMYK[2], CMYK[3]);
                            }
                            else
                            {
                                g.SetBrushColor(1.0f);
                            }
                            g.DrawBackTxt(rectRevert, h, strTxt);
                        }
                    }
                }
            }
            else
            {
                // Without ($COLORNAME), only the main text is drawn: vertically, horizontally, or
                // with DrawBackTxt in revert mode when back text is allowed.
                if (!Bag.GetBool(PropName.BHorizontal))
                {
                    g.DrawVertTxt(rect, w, strTxt, true);
                }
                else
                {
                    if (bIsRevert)
                    {
                        if (bTxtCanBeBack)//联合
                        {
                            //合版
                            g.DrawBackTxt(rect, h, strTxt);
                        }
                        else
                        {
                            g.DrawTxt(rect, h, strTxt, false, true);
                        }
                    }
                    else
                    {
                        g.DrawTxt(rect, h, strTxt, false, true);
                    }
                }
            }


        }
        /// <summary>
        /// On the back side in Tilling mode, the matrix is built from this mark up through every
        /// parent's core matrix in local-to-global order. This mark's ornament is prepended so it
        /// acts first, and the result is prepended to mt. Front sides and other modes use the base
        /// calculation.
        /// </summary>
        public override void CalcMatrix(System.Drawing.Drawing2D.Matrix mt, ILocalSpaceRule rule)
        {
            WorkStyle nSheetMode = FSheet.GetWorkStyle();
            bool bIsBack = FSheet.isBack() || FSheet.isVirtualBack;
            /// Tilling最特殊
            if (nSheetMode == WorkStyle.Tilling)
            {

                if (bIsBack)
                {
                    ILocalSpace pSpace = this;
                    System.Drawing.Drawing2D.Matrix mtAll = new System.Drawing.Drawing2D.Matrix();
                    System.Drawing.Drawing2D.Matrix mtTmp = new System.Drawing.Drawing2D.Matrix();
                    do
                    {
                        System.Drawing.Drawing2D.Matrix mtCore = new System.Drawing.Drawing2D.Matrix();
                        pSpace.CoreMatrix(mtCore);
                        mtAll.Multiply(mtCore, System.Drawing.Drawing2D.MatrixOrder.Append);
                        mtCore.Dispose();
                        pSpace = pSpace.Parent();
                    } while (pSpace != null);

                    Ornament(mtTmp, rule);
                    mtAll.Multiply(mtTmp);

                    mt.Multiply(mtAll);
                    mtAll.Dispose();
                    mtTmp.Dispose();



                    return;
                }
            }
            base.CalcMatrix(mt, rule);
        }
    }
}
