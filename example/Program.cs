/*
 * Renders every sheet side of a template file into a PNG in an output folder, printing one line
 * for each object it meets. Main loads the template, points the run state's layout path at the
 * folder, then sets each sheet's index and side before calling DrawSide. DrawSide sizes a bitmap
 * from the sheet box, wraps it in a BitmapAgent and lets a Visitor walk the sheet, handing the
 * agent to every sheet, page, mark and gutter it meets. BitmapAgent turns the template's y-up
 * point coordinates and ink values into System.Drawing calls. Its pen, brush and font persist
 * between objects, so each object starts with whatever the one before left set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;

namespace Example
{
    /// <summary>
    /// The host's part: loads a template and draws every sheet side to a PNG.
    /// Usage: Example.exe TEMPLATE.xml OUTPUT_FOLDER
    /// </summary>
    static class Program
    {
        /// <summary>Pixels per point in the PNGs.</summary>
        const float Scale = 2f;

        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example.exe TEMPLATE.xml OUTPUT_FOLDER");
                return 2;
            }
            ITemplate tpl = new TImpoLib().CreateTpl();
            if (!tpl.Load(args[0]))
            {
                Console.Error.WriteLine("cannot load the template {0}", args[0]);
                return 1;
            }
            // The folder is made absolute before it is handed to the template, and CreateDirectory
            // does nothing when the folder already exists.
            string folder = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(folder);
            // Barcode marks write their images here before they are drawn.
            tpl.State.JobLayOutPath = folder;
            for (int i = 0; i < tpl.SheetCount; i++)
            {
                // The index is given to the sheet and to the visitor before drawing: the sheet's
                // marks print it (index 2 shows as 3 in the tests), and the visitor uses it for
                // the first and last sheet flags.
                ISheet sheet = tpl.SheetAt(i);
                sheet.SetSheetID(i);
                // Each sheet starts on the front; the side has to be set before drawing because
                // marks such as comments draw differently on each face.
                sheet.SetSide(false);
                DrawSide(sheet, i, tpl.SheetCount, Path.Combine(folder, "sheet" + (i + 1) + "-front.png"));
                // Work-and-turn and work-and-tumble sheets print both faces from one plate, and
                // VisitChild draws the mirrored pass itself; roll work has a back plate of its own.
                if (!sheet.FrontAndBack)
                {
                    sheet.SetSide(true);
                    DrawSide(sheet, i, tpl.SheetCount, Path.Combine(folder, "sheet" + (i + 1) + "-back.png"));
                    // Turning back to the front leaves the sheet as it was found for anything that
                    // reads it afterwards.
                    sheet.SetSide(false);
                }
            }
            return 0;
        }

        static void DrawSide(ISheet sheet, int index, int count, string file)
        {
            Console.WriteLine("== {0}", Path.GetFileName(file));
            RectangleF box = sheet.BBox;
            // The size is rounded up so the edge of the box is not cut off: a 460 x 380 point
            // sheet at Scale 2 becomes a 920 x 760 bitmap.
            using (var bmp = new Bitmap((int)Math.Ceiling(box.Width * Scale), (int)Math.Ceiling(box.Height * Scale)))
            {
                // The agent, and with it its Graphics, is disposed before Save, so all drawing is
                // finished when the PNG is written.
                using (var agent = new BitmapAgent(bmp, box, Scale))
                {
                    new Visitor(agent, index, count).VisitSheet(sheet);
                }
                bmp.Save(file, ImageFormat.Png);
            }
        }
    }

    /// <summary>
    /// Walks the template, printing each object it meets and drawing it through the agent.
    /// </summary>
    class Visitor : IVisitTpl
    {
        /// <summary>
        /// One agent serves the whole walk of a side, so pen, brush and font settings carry over
        /// from one object to the next.
        /// </summary>
        readonly IGenerateAgent g;
        readonly int sheetIndex;
        readonly int sheetCount;

        public Visitor(IGenerateAgent g, int sheetIndex, int sheetCount)
        {
            this.g = g;
            this.sheetIndex = sheetIndex;
            this.sheetCount = sheetCount;
        }

        /// <summary>
        /// The sheet draws before its children so that pages, marks and gutters paint over it;
        /// VisitChild then calls back into the other Visit methods.
        /// </summary>
        public void VisitSheet(ISheet sheet)
        {
            Console.WriteLine("sheet {0}", sheet.BBox);
            sheet.Draw(g);
            sheet.VisitChild(this);
        }

        public void VisitImpose(IImpose impose)
        {
            Console.WriteLine("impose of {0} pages", impose.PageCount);
            impose.Visit(this);
        }

        /// <summary>
        /// The page draws first and its crop marks come after, so they are painted over the page.
        /// </summary>
        public void VisitPage(IPage page)
        {
            Print(page);
            page.Draw(g);
            page.VisitCrop(this);
        }

        public void VisitMark(IPlaceObj mark)
        {
            // The flags have to be set before Draw because the mark reads them while drawing; with
            // a single sheet, index 0 is both first and last.
            var sig = mark as ISignatureMark;
            if (sig != null)
            {
                sig.IsFirstSheet = sheetIndex == 0;
                sig.IsLastSheet = sheetIndex == sheetCount - 1;
            }
            Print(mark);
            mark.Draw(g);
        }

        public void VisitGutterH(IGutter gutter)
        {
            Console.WriteLine("row gutter {0}", gutter.Rect);
            DrawGutter(gutter);
        }

        public void VisitGutterV(IGutter gutter)
        {
            Console.WriteLine("column gutter {0}", gutter.Rect);
            DrawGutter(gutter);
        }

        /// <summary>
        /// Gutters are outlined in a gray hairline, so that the marks drawn before them stay seen.
        /// </summary>
        void DrawGutter(IGutter gutter)
        {
            // These settings stay on the agent after the gutter is drawn, so a later object that
            // sets no pen of its own also draws in this gray hairline.
            g.SetPenWidth(0.25f);
            g.SetPenColor(0.4f);
            gutter.Draw3(g);
        }

        static void Print(IPlaceObj obj)
        {
            Console.WriteLine("{0} {1} {2}", obj.GetType().Name, obj.TypeID, obj.Rect());
        }
    }

    /// <summary>
    /// Draws onto a bitmap of the sheet's box with y growing upwards. Gray values are ink (1 black,
    /// 0 paper); there are no spot inks.
    /// </summary>
    class BitmapAgent : IGenerateAgent, IDisposable
    {
        readonly Graphics gr;
        readonly Stack<Matrix> saved = new Stack<Matrix>();
        readonly Pen pen = new Pen(System.Drawing.Color.Black, 1f);
        readonly SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
        string fontName = "DejaVu Sans";
        FontStyle fontStyle = FontStyle.Regular;

        /// <summary>
        /// The world transform maps a sheet point (x, y) to pixel ((x - box.X) * scale, (box.Bottom
        /// - y) * scale): with box 0,0,460,380 and scale 2, the origin lands at 0,760, the bitmap's
        /// bottom left, and 460,380 at 920,0.
        /// </summary>
        public BitmapAgent(Bitmap bmp, RectangleF box, float scale)
        {
            gr = Graphics.FromImage(bmp);
            gr.Clear(System.Drawing.Color.White);
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            gr.Transform = new Matrix(scale, 0, 0, -scale, -box.X * scale, box.Bottom * scale);
        }

        public void Dispose()
        {
            gr.Dispose();
        }

        /// <summary>
        /// Each of cyan, magenta and yellow is multiplied by the light that black leaves: cyan 1
        /// alone gives 0,255,255, and black 0.4 alone gives 153,153,153.
        /// </summary>
        static System.Drawing.Color Cmyk(float c, float m, float y, float k)
        {
            return System.Drawing.Color.FromArgb(Channel(c, k), Channel(m, k), Channel(y, k));
        }

        /// <summary>
        /// Both inks are clamped to 0..1 first, so an out-of-range value draws as no ink or full
        /// ink; ink 0.5 with k 0.2 gives round(255 * 0.5 * 0.8) = 102.
        /// </summary>
        static int Channel(float ink, float k)
        {
            return (int)Math.Round(255 * (1 - Math.Min(1, Math.Max(0, ink))) * (1 - Math.Min(1, Math.Max(0, k))));
        }

        /// <summary>
        /// Object brackets and graphic state have no effect on this agent.
        /// </summary>
        public void BeginObj() { }
        public void EndObj() { }
        public void SetGState(bool value) { }
        public void SaveTransForm() { saved.Push(gr.Transform); }
        public void RestoreTransForm() { gr.Transform = saved.Pop(); }
        /// <summary>
        /// Prepend makes mt act in the caller's current coordinates: it applies to points first,
        /// then everything set up before it, down to the y-up mapping.
        /// </summary>
        public void SetTransForm(Matrix mt) { gr.MultiplyTransform(mt, MatrixOrder.Prepend); }
        public void SetPenWidth(float width) { pen.Width = width; }
        public void SetPenColor(float gray) { pen.Color = Cmyk(0, 0, 0, gray); }
        public void SetPenCMYK(float c, float m, float y, float k) { pen.Color = Cmyk(c, m, y, k); }
        /// <summary>
        /// Spot calls change nothing, so the pen or brush keeps its previous colour after one.
        /// </summary>
        public void SetPenSpot(string name, float tint) { }
        public void SetBrushColor(float gray) { brush.Color = Cmyk(0, 0, 0, gray); }
        public void SetBrushCMYK(float c, float m, float y, float k) { brush.Color = Cmyk(c, m, y, k); }
        public void SetBrushSpot(string name, float tint) { }
        public IEnumerable<string> SpotNames() { return new string[0]; }
        public bool IsSpotEmpty() { return true; }

        public void SetFont(string name, FontStyle style)
        {
            fontName = name;
            fontStyle = style;
        }

        public bool DrawLine(PointF p1, PointF p2)
        {
            gr.DrawLine(pen, p1, p2);
            return true;
        }

        /// <summary>
        /// Drawn as a polygon through Corners, so a negative width or height still outlines the
        /// box, spanning backwards from org.
        /// </summary>
        public void DrawRc(PointF org, float width, float height)
        {
            gr.DrawPolygon(pen, Corners(org, width, height));
        }

        public bool FillRc(PointF org, float width, float height)
        {
            gr.FillPolygon(brush, Corners(org, width, height));
            return true;
        }

        static PointF[] Corners(PointF org, float width, float height)
        {
            return new[] { org, new PointF(org.X + width, org.Y), new PointF(org.X + width, org.Y + height), new PointF(org.X, org.Y + height) };
        }

        public bool DrawCircle(RectangleF rc)
        {
            gr.DrawEllipse(pen, rc);
            return true;
        }

        /// <summary>
        /// The bounding box is the centre minus the radius, twice the radius across: centre 10,10
        /// with radius 3 spans 7 to 13 on both axes.
        /// </summary>
        public bool FillCircle(PointF center, float radius)
        {
            gr.FillEllipse(brush, center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
            return true;
        }

        /// <summary>
        /// The base runs from org along width at org.Y, and the top edge, topWidth long, is centred
        /// over it at org.Y + height: a base from 30 to 34 with topWidth 2 gets a top from 31 to
        /// 33.
        /// </summary>
        public void FillTrapezoidal(PointF org, float width, float height, float topWidth)
        {
            float x = org.X + width / 2;
            gr.FillPolygon(brush, new[] { org, new PointF(org.X + width, org.Y),
                new PointF(x + topWidth / 2, org.Y + height), new PointF(x - topWidth / 2, org.Y + height) });
        }

        public void DrawTxt(RectangleF rc, float size, string txt, bool center, bool clip)
        {
            var format = new StringFormat { Alignment = center ? StringAlignment.Center : StringAlignment.Near };
            Text(rc, size, txt, format, false);
        }

        public void DrawVertTxt(RectangleF rc, float size, string txt, bool clip)
        {
            Text(rc, size, txt, new StringFormat(StringFormatFlags.DirectionVertical), false);
        }

        public void DrawBackTxt(RectangleF rc, float size, string txt)
        {
            Text(rc, size, txt, new StringFormat(), true);
        }

        /// <summary>
        /// Text runs downwards from the rectangle's top edge, as a bitmap's does; mirrored turns
        /// it left to right.
        /// </summary>
        void Text(RectangleF rc, float size, string txt, StringFormat format, bool mirrored)
        {
            // Empty text draws nothing, and a size of zero or less returns before Font, which
            // rejects a non-positive size.
            if (string.IsNullOrEmpty(txt) || size <= 0)
                return;
            // Save and Restore bracket the flips below, so the y-up transform is back in place for
            // the next call.
            GraphicsState state = gr.Save();
            // In y-up space the top edge is the larger y, so Max picks it even for a rectangle
            // with negative height; mirrored text starts at the right edge.
            gr.TranslateTransform(mirrored ? rc.Right : rc.X, Math.Max(rc.Top, rc.Bottom));
            // Flipping y once more makes the text upright in the bitmap; flipping x as well
            // mirrors it.
            gr.ScaleTransform(mirrored ? -1 : 1, -1);
            // Pixel units pass through the world transform, so size is measured in sheet points:
            // size 8 is drawn 16 pixels high at Scale 2.
            using (var font = new Font(fontName, size, fontStyle, GraphicsUnit.Pixel))
            {
                // The layout box starts at the new origin and takes the absolute size, so a
                // rectangle given with negative width or height still leaves room for text.
                gr.DrawString(txt, font, brush, new RectangleF(0, 0, Math.Abs(rc.Width), Math.Abs(rc.Height)), format);
            }
            gr.Restore(state);
        }

        public void DrawImage(string fileName, RectangleF rc)
        {
            // The image is flipped about its top edge, rc.Bottom in y-up terms, so it comes out
            // upright rather than upside down.
            GraphicsState state = gr.Save();
            gr.TranslateTransform(rc.X, rc.Bottom);
            gr.ScaleTransform(1, -1);
            using (var image = Image.FromFile(fileName))
            {
                gr.DrawImage(image, 0, 0, rc.Width, rc.Height);
            }
            gr.Restore(state);
        }
    }
}
