/*
 * Defines colour-bar marks placed on a sheet: grayscale, colour, CMYK, CMYK-with-circles and
 * combined bars. SetDefaults writes the bar settings into the property bag. LocalBox reads them
 * back to size the mark as a row of square cells whose side is the bar width. OnDraw picks a
 * drawing routine by type, and each routine tiles cells from the rectangle's origin. CalcMatrix
 * positions the mark. SpotNum starts at 1 in SetDefaults and is recomputed on every combined-bar
 * draw.
 */
namespace Founder.Brabetra.Impo
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using Founder.Brabetra.Impo.Contract;

    /// <summary>
    /// Base color bar template : default ColorBar color bar(gray color bar, cmyk color bar, colorful color bar)
    /// </summary>
    public class TBarMark : TMark
    {
        /// <summary>
        /// Number of spot-colour cells in one repeating unit of the combined bar; DrawCMYKBarCom
        /// resets and recomputes it before laying out cells.
        /// </summary>
        public int SpotNum = 0; // 根据配置情况添加专色

        public bool m_bPreview;
        public bool m_bHiFi;
        public TBarMark(ILocalSite Sheet, PlaceObjType TypeID) : base(Sheet, TypeID)
        { }
        public TBarMark(TImpose Impose, PlaceObjType TypeID) : base(Impose, TypeID)
        { }

        /// <summary>
        /// Calls the base defaults first, then overwrites the bar-specific entries, so these values
        /// win over anything the base put in the bag.
        /// </summary>
        public override void SetDefaults()
        {
            base.SetDefaults();
            float fBarWidth = 14.173228f;
            switch (FTypeID)
            {
                // 灰度色条
                case PlaceObjType.PL_GRAYSCALE_BAR:
                    // Used as the full-strength tone by DrawGrayBar, which scales it per step;
                    // only the grayscale type sets it here.
                    Bag.SetColor(PropName.PROP_COLOR, new float[] { 1f, 1f, 1f, 1f });
                    break;
                // 彩色色条
                case PlaceObjType.PL_COLOR_BAR:
                    break;
                // CMYK色条
                case PlaceObjType.PL_CMYK_BAR:
                    break;
                default:
                    break;
            }

            Bag.SetFloat(PropName.PROP_BARWIDTH, fBarWidth);      // 色条宽度
            Bag.SetBool(PropName.PROP_AUTO, false);         // 按有效长度绘制
            Bag.SetBool(PropName.PROP_TOKEN, true);         // 是否预留专色块
            Bag.SetBool(PropName.PROP_LONG, true);          // 是否双排
            float fw, fh;
            // The first out value becomes the default effective length, so an auto-length bar
            // spans the sheet's first dimension.
            FSheet.SheetSize(out fw, out fh);
            Bag.SetFloat(PropName.PROP_BARLENGTH, fw);      // 有效长度
            // Default of one reserved spot cell; the combined-bar drawing replaces it with the
            // real count.
            SpotNum = 1;
            Bag.SetBool(PropName.PROP_COLOR_CYAN, true);
            Bag.SetBool(PropName.PROP_COLOR_MAGENTA, true);
            Bag.SetBool(PropName.PROP_COLOR_YELLOW, true);
            Bag.SetBool(PropName.PROP_COLOR_BLACK, true);
            Bag.SetBool(PropName.PROP_SHOWNAME, true);
        }
        /// <summary>
        /// 自翻版背面时由自身及各级父空间的矩阵加修饰矩阵计算,否则随印张走
        /// </summary>
        public override void CalcMatrix(Matrix mt, ILocalSpaceRule rule)
        {
            // On the back of a WORK_ZONEPERFECT sheet the matrix is rebuilt from this mark's own
            // ancestry; every other case defers to the base class.
            var vWorkStyle = FSheet.GetWorkStyle();
            bool isBackSignature = FSheet.isBack() || FSheet.isVirtualBack;
            if (vWorkStyle == WorkStyle.WORK_ZONEPERFECT && isBackSignature)
            {
                ILocalSpace space = this;
                Matrix matrix = new Matrix();
                Matrix mtOrnament = new Matrix();
                // Walks from this mark up through each parent until Parent returns null, so the
                // mark's own core matrix is always included.
                do
                {
                    Matrix mtCore = new Matrix();
                    space.CoreMatrix(mtCore);
                    // Append puts each parent's core after the child's, so a point is transformed
                    // by the mark's core first and then by each ancestor's outward.
                    matrix.Multiply(mtCore, MatrixOrder.Append);
                    mtCore.Dispose();
                    space = space.Parent();
                }
                while (space != null);

                this.Ornament(mtOrnament, rule);
                // Multiply without an order prepends, so the ornament transform is applied before
                // the core chain.
                matrix.Multiply(mtOrnament);
                // Prepends the assembled chain to the caller's matrix; the temporaries are then
                // disposed because GDI+ matrices hold native resources.
                mt.Multiply(matrix);
                matrix.Dispose();
                mtOrnament.Dispose();
            }
            else
            {
                base.CalcMatrix(mt, rule);
            }
        }

        public override RectangleF LocalBox()
        {
            // Origin is 0,0 and the height is the bar width, so every cell is a square of that
            // side; only the width varies below.
            float[] fRect = new float[4] { 0, 0, 0, PropAccessExtension.GetFloat(Bag, PropName.PROP_BARWIDTH) };       // 初始色条矩形

            float fLength = PropAccessExtension.GetFloat(Bag, PropName.PROP_BARLENGTH);

            // In auto mode the width is the effective length whatever the type, and the drawing
            // routines round it to whole cells.
            if (PropAccessExtension.GetBool(Bag, PropName.PROP_AUTO))
            {
                fRect[2] = fLength;
                return new RectangleF(fRect[0], fRect[1], fRect[2], fRect[3]);
            }

            // Cell counts per type: grayscale 11, colour 11, CMYK 4, CMYK0 5; a type not listed,
            // such as the auto CMYK bar, keeps width 0.
            switch (FTypeID)
            {
                case PlaceObjType.PL_GRAYSCALE_BAR:
                    fRect[2] = 11 * fRect[3];
                    break;
                case PlaceObjType.PL_COMBINED_BAR:  // 组合色条

                    bool[] cBars = new bool[]{
                        PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_BLACK),
                        PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_CYAN),
                        PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_MAGENTA),
                        PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_YELLOW)
                    };
                    // 4颜色色块个数
                    var cBarNum = cBars.Sum(bo => bo ? 1 : 0);
                    // 每种颜色双排时占3块,否则占2块
                    var cBarRate = PropAccessExtension.GetBool(Bag, PropName.PROP_LONG) ? 3 : 2;
                    // 预留一个专色块
                    if (PropAccessExtension.GetBool(Bag, PropName.PROP_TOKEN))
                    {
                        // Example: all four inks, double row, spot reserved gives (4*3+1)=13
                        // cells, or about 184.25 wide at the default bar width; single row without
                        // the spot gives 4*2=8.
                        fRect[2] = (cBarNum * cBarRate + 1) * fRect[3];
                    }
                    else
                    {
                        fRect[2] = cBarNum * cBarRate * fRect[3];
                    }
                    break;
                case PlaceObjType.PL_COLOR_BAR:
                    fRect[2] = 11 * fRect[3];
                    break;
                case PlaceObjType.PL_CMYK_BAR:
                    fRect[2] = 4 * fRect[3];
                    break;
                case PlaceObjType.PL_CMYK0_BAR:
                    fRect[2] = 5 * fRect[3];
                    break;
            }

            return new RectangleF(fRect[0], fRect[1], fRect[2], fRect[3]);
        }
        #region 组绘图

        public override void OnDraw(IGenerateAgent g)
        {
            // Nothing is drawn unless PROP_SHOWBAR is true; SetDefaults does not set it.
            if (!PropAccessExtension.GetBool(Bag, PropName.PROP_SHOWBAR))
                return;

            g.SetPenWidth(0.28f);

            switch (this.FTypeID)
            {
                case PlaceObjType.PL_COLOR_BAR:
                    DrawColorBar(g);
                    break;
                case PlaceObjType.PL_GRAYSCALE_BAR:
                    DrawGrayBar(g);
                    break;
                case PlaceObjType.PL_CMYK_BAR:
                    DrawCMYKBar(g);
                    break;
                case PlaceObjType.PL_COMBINED_BAR:
                    DrawCMYKBarCom(g);
                    break;
                case PlaceObjType.PL_CMYK0_BAR:
                    DrawCMYKBar0(g);
                    break;
                // The auto CMYK type is recognised but draws nothing here.
                case PlaceObjType.PL_AUTO_CMYK_BAR:
                    break;
                default:
                    break;
            }
        }
        public bool DrawColorBar(IGenerateAgent g)
        {
            float[] Point = new float[4];
            float bw, bh;
            PointF ptOrg;           // 色条起点
            float[,] BarPoint = {
            {0, 0, 0, 0.5f},	    // 黑色锥子
            {0.5f, 0, 0, 0},	    // 青色锥子
            {0, 0.5f, 0, 0},	    // 品红锥子
            {0, 0, 0.5f, 0},	    // 黄色锥子
            {1, 1, 1, 1},		    // 套准色
            {0, 1, 1, 0},		    // 红色
            {1, 0, 1, 0},		    // 绿色
            {1, 1, 0, 0},		    // 蓝色
            {1, 0, 0, 0},		    // 青色
            {0, 1, 0, 0},		    // 品红
            {0, 0, 1, 0},		    // 黄色
            };

            // Fills Point from LocalRect. The routines treat Point[3]-Point[1] as the cell side
            // and Point[2] as the right edge.
            ConvertLocal.LocalRect(LocalRect, Point);

            bw = Point[3] - Point[1];
            bh = Point[3] - Point[1];           // 色条的宽和高           

            ptOrg = new PointF(Point[0], Point[1]);

            // Adding 0.5 before the cast rounds to the nearest cell count; e.g. 155.9 / 14.17 ≈
            // 11.0 gives 11 cells.
            uint iCount = (uint)((Point[2] / Point[3]) + 0.5);
            for (int i = 0; i < iCount; i++)
            {
                // The 11 swatches repeat, so an auto-length bar longer than 11 cells starts again
                // at the 50% black cell.
                uint y = (uint)(i % 11);
                g.SetBrushCMYK(BarPoint[y, 0], BarPoint[y, 1], BarPoint[y, 2], BarPoint[y, 3]);	// 色块设置

                float cx;
                // The last cell is narrowed so it ends exactly at the right edge instead of
                // overrunning it.
                if ((ptOrg.X + bw) > Point[2])
                {
                    cx = Point[2] - ptOrg.X;
                }
                else
                {
                    cx = bw;
                }
                g.FillRc(ptOrg, cx, bh);

                // 描边
                g.SetPenCMYK(BarPoint[4, 0], BarPoint[4, 1], BarPoint[4, 2], BarPoint[4, 3]);
                // Every cell is outlined with the registration swatch, row 4 of the table.
                g.DrawRc(ptOrg, cx, bh);

                ptOrg.X += bw;
            }
            return true;
        }

        public bool DrawGrayBar(IGenerateAgent g)
        {
            float[] Point = new float[4];
            float bw, bh;
            float[] color = new float[4];
            PointF ptOrg;

            ConvertLocal.LocalRect(LocalRect, Point);

            bw = Point[3] - Point[1];
            bh = Point[3] - Point[1];   //灰棒的宽和高            
            ptOrg = new PointF(Point[0], Point[1]);

            PropAccessExtension.GetColor(Bag, PropName.PROP_COLOR, color);
            // Cell count is rounded to nearest as in the colour bar; cells here are always full
            // width, with no trimming at the edge.
            uint iCount = (uint)((Point[2] / Point[3]) + 0.5);  // 灰棒的个数
            for (var i = 0; i < iCount; i++)
            {
                uint y = (uint)(i % 11);
                // Each channel steps through tenths of the configured colour by position,
                // repeating every 11 cells; e.g. cell 5 with colour {1,1,1,1} fills at 0.5 on all
                // four inks and cell 10 at full strength.
                var c = color[0] * y / 10.0f;
                var m = color[1] * y / 10.0f;
                var yl = color[2] * y / 10.0f;
                var k = color[3] * y / 10.0f;

                g.SetBrushCMYK(c, m, yl, k);	// 色块设置         
                g.FillRc(ptOrg, bw, bh);        // 填充

                // Outlines use the full-strength colour regardless of the cell's step.
                g.SetPenCMYK(color[0], color[1], color[2], color[3]);
                g.DrawRc(ptOrg, bw, bh);        //描边

                ptOrg.X += bw;
            }

            return true;
        }

        public bool DrawCMYKBarCom(IGenerateAgent g)
        {
            // 是否预留专色块
            bool bReserveSpot = PropAccessExtension.GetBool(Bag, PropName.PROP_TOKEN);

            // 通过该开关控制色条是否显示两排
            bool doubleRow = PropAccessExtension.GetBool(Bag, PropName.PROP_LONG);

            // 按有效长度绘制时,专色块超出长度即截断
            bool bMainMarked = PropAccessExtension.GetBool(Bag, PropName.PROP_AUTO);

            // 前置部分数据
            var cbMap = new bool[] { 
                PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_BLACK),
                PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_CYAN),
                PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_MAGENTA),
                PropAccessExtension.GetBool(Bag, PropName.PROP_COLOR_YELLOW)
            };
            // Letters align with cbMap's order, so cbDict ends up holding the enabled inks keyed
            // by letter in K, C, M, Y order. Later code addresses them by position through
            // ElementAt.
            char[] letters = "KCMY".ToCharArray();
            var cbDict = new Dictionary<String, int>();
            for (var i = 0; i < cbMap.Length; i++)
            {
                if (cbMap[i])
                {
                    cbDict.Add(letters[i].ToString(), i);
                }
            }

            bool isBack = this.FSheet.isBack() || this.FSheet.isVirtualBack;

            // 色值定义
            var cbValMap = new Dictionary<string, float[]>{
                {"K",  new float[]{0,0,0,1}},
                {"C",  new float[]{1,0,0,0}},
                {"M",  new float[]{0,1,0,0}},
                {"Y",  new float[]{0,0,1,0}},
                {"HK",  new float[]{0,0,0,0.5f}},
                {"HC",  new float[]{0.5f,0,0,0}},
                {"HM",  new float[]{0,0.5f,0,0}},
                {"HY",  new float[]{0,0,0.5f,0}},
            };

            // 版面定义
            var rte = this.LocalRect;
            var barWidth = rte.Height;
            var barHeight = rte.Height;
            var loc = rte.Location;
            // 色块个数
            uint barCount = (uint)((rte.Width / rte.Height) + 0.5);

            int kcmyCount = cbDict.Count;

            // 专色预留
            this.SpotNum = 0;

            if (bReserveSpot)
            {
                // One reserved cell per spot name, or two in double-row mode (solid plus 50%).
                this.SpotNum = g.SpotNames().Count();
                this.SpotNum = this.SpotNum * (!doubleRow ? 1 : 2);
                if (isBack && !bMainMarked)
                {
                    // On a back sheet without auto length, the start moves left by SpotNum-1
                    // cells; e.g. SpotNum 4 at width 14.17 shifts it 42.5.
                    loc.X = loc.X - SpotNum * barWidth + barWidth;
                }
                // With no spot names the unit still keeps one spot slot. The spot branch then
                // draws nothing and leaves loc unchanged for that slot.
                this.SpotNum = SpotNum != 0 ? SpotNum : 1;
            }

            var realNum = cbDict.Count;
            // Unit layout: the enabled inks once, then either the inks again (single row) or
            // solid/50% pairs (double row), then the spot cells. For example, KCMY in double row
            // with 2 spots gives 4*3+4 = 16 cells: K C M Y, K HK C HC M HM Y HY, S1 S1½ S2 S2½.
            var unitCnt = realNum * (!doubleRow ? 2 : 3) + this.SpotNum;
            for (int i = 0; i < barCount; i++)
            {
                // Position within the repeating unit decides which cell type is drawn.
                var v = i % unitCnt;
                // 颜色色块
                if (v< unitCnt - SpotNum)
                {
                    string kbarKey = "K";
                    // 色条 依序添加KCMY
                    if (v < kcmyCount)
                    {
                        var opn = cbDict.ElementAt(v % kcmyCount);
                        kbarKey = opn.Key;
                    }
                    // 双排时实地与50%网点交替
                    else if (doubleRow)
                    {
                        // t counts cells past the first run; even t is the solid ink and odd t its
                        // 50% tint, and t/2 picks the ink.
                        var t = v - kcmyCount;
                        if (t % 2 == 0)
                        {
                            var opn = cbDict.ElementAt((t / 2) % kcmyCount);
                            kbarKey = opn.Key;
                        }
                        else
                        {
                            kbarKey = "H" + cbDict.ElementAt((t / 2) % kcmyCount).Key;
                        }
                    }
                    // 现在是单排色条
                    else {
                        var opn = cbDict.ElementAt((v) % kcmyCount);
                        kbarKey = opn.Key;
                    }

                    var colorVal = cbValMap[kbarKey];
                    g.SetBrushCMYK(colorVal[0], colorVal[1], colorVal[2], colorVal[3]);
                    g.FillRc(loc, barWidth, barHeight);

                    var rtLocal = new RectangleF(loc.X, loc.Y, barWidth, barHeight);

                    // Only the first run of each unit gets letter labels, written over the cell
                    // after the brush is set to colour value 0.
                    if (v < kcmyCount)
                    {
                        g.SetBrushColor(0);
                        if (PropAccessExtension.GetBool(Bag, PropName.PROP_SHOWNAME))
                        {
                            var opn = cbDict.ElementAt(v);
                            g.DrawTxt(rtLocal, barHeight, opn.Key, true, true);
                        }
                    }

                    loc.X = loc.X + barWidth;
                }
                // 专色色块
                else
                {
                    // Draws every spot in one pass. Each drawn cell advances i itself, so these
                    // cells count against barCount.
                    var spots = g.SpotNames();
                    foreach (var sp in spots)
                    {
                        g.SetBrushSpot(sp, 1);
                        g.FillRc(loc, barWidth, barHeight);
                        loc.X += barWidth;
                        ++i;
                        // In auto mode, drawing stops once the cell count is used up, so the
                        // trailing spot cells are cut short.
                        if (bMainMarked && i>=barCount)
                        {
                            break;
                        }
                        if (doubleRow) {
                            g.SetBrushSpot(sp, 0.5f);
                            g.FillRc(loc, barWidth, barHeight);
                            loc.X = loc.X + barWidth;
                            ++i;
                            if (bMainMarked && i >= barCount)
                            {
                                break;
                            }
                        }
                    }
                    // 抵消循环自增
                    if (spots.Count() != 0) {
                        // i already points past the last spot cell, so stepping back cancels the
                        // for loop's own increment.
                        --i;
                    }
                    else if (bMainMarked && cbDict.Count != 0)
                    {
                        // In auto mode with no spots, the empty spot slot consumed an index
                        // without drawing. Raising barCount keeps the number of cells drawn
                        // unchanged.
                        ++barCount; 
                    }
                }

            }

            return true;
        }
        public bool DrawCMYKBar(IGenerateAgent g)
        {
            float[] Point = new float[4];
            ConvertLocal.LocalRect(LocalRect, Point);

            bool isMainMarked = PropAccessExtension.GetBool(Bag, PropName.PROP_AUTO);
            float barWidth, barHeight;
            barWidth = Point[3] - Point[1];
            barHeight = Point[3] - Point[1];
            float[,] Val = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };
            var chText = new string[]{"C","M","Y","K"};
            PointF ptOrg = new PointF(Point[0], Point[1]);

            // 有专色或按有效长度绘制时铺满长度,否则只画4块
            uint iCount;
            // The bar fills the whole length only when spots exist or auto mode is on; otherwise
            // exactly the four cells that LocalBox sizes for are drawn.
            if (g.SpotNames().Count() > 0 || isMainMarked)
            {
                iCount = (uint)((Point[2] / Point[3]) + 0.5);
            }
            else
            {
                iCount = 4;
            }

            for (int i = 0; i < iCount; i++)
            {
                var y = i % 4;

                var rtLocal = new RectangleF(ptOrg.X, ptOrg.Y, barWidth, barHeight);
                if (y < 4)
                {
                    // The cells are not filled. Each one gets its ink letter from DrawTxt after
                    // the brush is set to that ink, in C, M, Y, K order.
                    g.SetBrushCMYK(Val[y, 0], Val[y, 1], Val[y, 2], Val[y, 3]);
                    g.DrawTxt(rtLocal, barHeight, chText[y], true, true);
                }

                ptOrg.X += barWidth;
            }

            return true;
        }
        public bool DrawCMYKBar0(IGenerateAgent g)
        {
            float[] Point = new float[4];
            ConvertLocal.LocalRect(LocalRect, Point);

            bool isMainMarked = PropAccessExtension.GetBool(Bag, PropName.PROP_AUTO);
            float barWidth;
            barWidth = Point[3] - Point[1];
            float[,] Val = { 
                {1, 0, 0, 0},
                {0, 1, 0, 0},
                {0, 0, 1, 0},
                {0, 0, 0, 0.5f},
                {0.4f, 0.38f, 0.38f, 0}
            };

            PointF ptOrg = new PointF(Point[0], Point[1]);

            uint iCount=0;
            // Same count rule as the CMYK bar, with the five cells LocalBox reserves for this type
            // as the fixed case.
            if (g.SpotNames().Count() > 0 || isMainMarked)
            {
                iCount = (uint)((Point[2] / Point[3]) + 0.5);
            }
            else
            {
               iCount = 5;
            }

            // Circles of diameter barWidth are centred in each square cell; centre and origin
            // advance together by one cell per step.
            PointF cPoint = new PointF(ptOrg.X + barWidth / 2, ptOrg.Y + barWidth / 2); // 圆心坐标
            for (int i = 0; i < iCount; i++)
            {
                // The five swatches repeat when the bar is filled to its length.
                int y = i % 5;
                g.SetBrushCMYK(Val[y, 0], Val[y, 1], Val[y, 2], Val[y, 3]);
                g.FillCircle(cPoint, barWidth / 2);
                ptOrg.X += barWidth;
                cPoint.X += barWidth;
            }

            return true;
        }
        #endregion

    }
}
