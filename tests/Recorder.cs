/*
 * Test doubles for the host side of the library. Recorder is a drawing agent that logs every call
 * as a Call, its points already mapped through the current transform, along with its text, extra
 * numbers and the pen or brush colour in force. Walker is a visitor that draws each object through
 * one Recorder, remembering which calls each object made and which rectangle it reported. Tpl
 * loads the shared template from Data/sheet.xml after optional XML edits and walks one side of
 * sheet 0, as the example host does. Tests then compare the calls as formatted strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;

namespace ImpoTPL.Tests
{
    /// <summary>
    /// One call the library made on the agent: its points mapped through the transform current at
    /// the time, with its text and numeric arguments.
    /// </summary>
    public class Call
    {
        public string Name;
        /// <summary>
        /// Calls for rectangles, circles and text store only two points, the origin and the
        /// opposite corner.
        /// </summary>
        public PointF[] Points = new PointF[0];
        /// <summary>
        /// Font size for text, radius for FillCircle, top width for trapezoids, and the pixel size
        /// of an image file that exists.
        /// </summary>
        public float[] Args = new float[0];
        public string Text;
        /// <summary>
        /// The brush string for fills and text and the pen string for everything else, e.g. "gray
        /// 1" or "cmyk 0 0 0 1".
        /// </summary>
        public string Color;

        /// <summary>The points as "x,y x,y", to two decimals.</summary>
        public string Pts { get { return string.Join(" ", Points.Select(Fmt)); } }

        public static string Fmt(PointF p)
        {
            // Adding 0 turns a rounded negative zero into positive zero, so -0.001 prints as "0"
            // rather than "-0"; "0.##" keeps up to two decimals, as in 1.76.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##}", Math.Round(p.X, 2) + 0, Math.Round(p.Y, 2) + 0);
        }

        /// <summary>
        /// Unlike Pts, a rectangle is written as location then size, "x,y w,h", not as two corners.
        /// </summary>
        public static string Fmt(RectangleF r)
        {
            return Fmt(r.Location) + " " + Fmt(new PointF(r.Width, r.Height));
        }
    }

    /// <summary>
    /// A drawing agent that records what it is asked to draw, in sheet coordinates.
    /// </summary>
    public class Recorder : IGenerateAgent
    {
        public readonly List<Call> Calls = new List<Call>();
        /// <summary>
        /// Product of every SetTransForm since the last restore; Multiply changes it in place.
        /// </summary>
        Matrix current = new Matrix();
        readonly Stack<Matrix> saved = new Stack<Matrix>();
        /// <summary>
        /// Both start as "gray 1" until the library sets a colour.
        /// </summary>
        string pen = "gray 1", brush = "gray 1";

        public IEnumerable<Call> Named(string name) { return Calls.Where(c => c.Name == name); }

        /// <summary>
        /// The points are cloned because TransformPoints rewrites its array in place; names
        /// starting with Fill or containing Txt take the brush colour, while lines, outlines,
        /// circles and images take the pen's.
        /// </summary>
        Call Add(string name, string text, float[] args, params PointF[] points)
        {
            PointF[] mapped = (PointF[])points.Clone();
            current.TransformPoints(mapped);
            var call = new Call { Name = name, Text = text, Args = args ?? new float[0], Points = mapped,
                Color = name.StartsWith("Fill") || name.Contains("Txt") ? brush : pen };
            Calls.Add(call);
            return call;
        }

        /// <summary>
        /// Origin and far corner only: x,y 10,10 with w,h 5,5 records 10,10 and 15,15.
        /// </summary>
        static PointF[] Corners(float x, float y, float w, float h)
        {
            return new[] { new PointF(x, y), new PointF(x + w, y + h) };
        }

        public void BeginObj() { }
        public void EndObj() { }
        public void SetGState(bool value) { }
        /// <summary>
        /// A clone is pushed because SetTransForm goes on changing current in place.
        /// </summary>
        public void SaveTransForm() { saved.Push(current.Clone()); }
        /// <summary>
        /// Pop throws InvalidOperationException when restores outnumber saves.
        /// </summary>
        public void RestoreTransForm() { current = saved.Pop(); }
        /// <summary>
        /// Multiply prepends by default, as BitmapAgent does, so mt acts in the current local
        /// coordinates.
        /// </summary>
        public void SetTransForm(Matrix mt) { current.Multiply(mt); }
        public void SetPenWidth(float width) { }
        public void SetPenColor(float gray) { pen = "gray " + gray; }
        public void SetPenCMYK(float c, float m, float y, float k) { pen = string.Join(" ", "cmyk", c, m, y, k); }
        public void SetPenSpot(string name, float tint) { pen = name + " " + tint; }
        public void SetBrushColor(float gray) { brush = "gray " + gray; }
        public void SetBrushCMYK(float c, float m, float y, float k) { brush = string.Join(" ", "cmyk", c, m, y, k); }
        public void SetBrushSpot(string name, float tint) { brush = name + " " + tint; }
        public void SetFont(string name, FontStyle style) { }
        public IEnumerable<string> SpotNames() { return new string[0]; }
        public bool IsSpotEmpty() { return true; }

        public bool DrawLine(PointF p1, PointF p2) { Add("DrawLine", null, null, p1, p2); return true; }
        public void DrawRc(PointF org, float width, float height) { Add("DrawRc", null, null, Corners(org.X, org.Y, width, height)); }
        public bool FillRc(PointF org, float width, float height) { Add("FillRc", null, null, Corners(org.X, org.Y, width, height)); return true; }
        public bool DrawCircle(RectangleF rc) { Add("DrawCircle", null, null, Corners(rc.X, rc.Y, rc.Width, rc.Height)); return true; }
        /// <summary>
        /// A circle fill records only its centre as a point, with the radius in Args.
        /// </summary>
        public bool FillCircle(PointF center, float radius) { Add("FillCircle", null, new[] { radius }, center); return true; }

        public void FillTrapezoidal(PointF org, float width, float height, float topWidth)
        {
            Add("FillTrapezoidal", null, new[] { topWidth }, Corners(org.X, org.Y, width, height));
        }

        public void DrawTxt(RectangleF rc, float size, string txt, bool center, bool clip)
        {
            Add("DrawTxt", txt, new[] { size }, Corners(rc.X, rc.Y, rc.Width, rc.Height));
        }

        public void DrawVertTxt(RectangleF rc, float size, string txt, bool clip)
        {
            Add("DrawVertTxt", txt, new[] { size }, Corners(rc.X, rc.Y, rc.Width, rc.Height));
        }

        public void DrawBackTxt(RectangleF rc, float size, string txt)
        {
            Add("DrawBackTxt", txt, new[] { size }, Corners(rc.X, rc.Y, rc.Width, rc.Height));
        }

        public void DrawImage(string fileName, RectangleF rc)
        {
            var call = Add("DrawImage", fileName, null, Corners(rc.X, rc.Y, rc.Width, rc.Height));
            // Args stay empty unless the file exists at the moment it is drawn.
            if (File.Exists(fileName))
            {
                using (var image = Image.FromFile(fileName))
                {
                    call.Args = new float[] { image.Width, image.Height };
                }
            }
        }
    }

    /// <summary>
    /// The host's visitor: records what it meets and draws it, as the example does.
    /// </summary>
    public class Walker : IVisitTpl
    {
        /// <summary>
        /// Every visited object in visit order, sheets, imposes and gutters included.
        /// </summary>
        public readonly List<object> Visited = new List<object>();
        public readonly Recorder Agent = new Recorder();
        /// <summary>Each page and mark with its Rect() at the time it was visited.</summary>
        public readonly List<KeyValuePair<IPlaceObj, RectangleF>> Rects = new List<KeyValuePair<IPlaceObj, RectangleF>>();
        /// <summary>
        /// Maps each object to the calls of its last Draw; an impose is never drawn, so Calls
        /// throws KeyNotFoundException for it.
        /// </summary>
        readonly Dictionary<object, List<Call>> drawn = new Dictionary<object, List<Call>>();

        /// <summary>The calls made while the object was drawn, the last time it was.</summary>
        public List<Call> Calls(object obj) { return drawn[obj]; }

        public IEnumerable<T> Of<T>() { return Visited.OfType<T>(); }

        /// <summary>
        /// The calls added since start belong to this object alone; an object that draws nothing
        /// still gets an empty list.
        /// </summary>
        void Draw(object obj, Action<IGenerateAgent> draw)
        {
            Visited.Add(obj);
            int start = Agent.Calls.Count;
            draw(Agent);
            drawn[obj] = Agent.Calls.Skip(start).ToList();
        }

        public void VisitSheet(ISheet sheet)
        {
            Draw(sheet, sheet.Draw);
            sheet.VisitChild(this);
        }

        public void VisitImpose(IImpose impose)
        {
            // Imposes are listed but not drawn, so only their children produce calls.
            Visited.Add(impose);
            impose.Visit(this);
        }

        public void VisitPage(IPage page)
        {
            // The rectangle is taken at visit time, before drawing, so later changes to the sheet
            // do not alter what the tests compare.
            Rects.Add(new KeyValuePair<IPlaceObj, RectangleF>(page, page.Rect()));
            Draw(page, page.Draw);
            page.VisitCrop(this);
        }

        public void VisitMark(IPlaceObj mark)
        {
            Rects.Add(new KeyValuePair<IPlaceObj, RectangleF>(mark, mark.Rect()));
            Draw(mark, mark.Draw);
        }

        public void VisitGutterH(IGutter gutter)
        {
            Draw(gutter, gutter.Draw3);
        }

        public void VisitGutterV(IGutter gutter)
        {
            Draw(gutter, gutter.Draw3);
        }
    }

    public static class Tpl
    {
        /// <summary>
        /// Loads Data/sheet.xml through the library, after an optional edit of its XML.
        /// </summary>
        public static TTemplate Load(Action<XDocument> edit = null)
        {
            // Data/sheet.xml next to the test assembly is the template every test starts from.
            XDocument doc = XDocument.Load(Path.Combine(Dir, "Data", "sheet.xml"));
            if (edit != null)
                edit(doc);
            // Load takes a path, so the edited XML goes through a uniquely named temp file,
            // deleted whether or not it loaded.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            doc.Save(file);
            ITemplate tpl = new TImpoLib().CreateTpl();
            bool loaded = tpl.Load(file);
            File.Delete(file);
            // A failed load throws InvalidDataException, stopping the test before any walk.
            if (!loaded)
                throw new InvalidDataException("sheet.xml");
            // Barcode images are written here, as the example host sets it: a folder for each load,
            // since the test classes run in parallel.
            tpl.State.JobLayOutPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            return (TTemplate)tpl;
        }

        /// <summary>Sets an attribute of the first element with that name.</summary>
        public static Action<XDocument> Set(string element, string attribute, object value)
        {
            // Only the first matching element changes; First throws if there is none, and
            // SetAttributeValue adds the attribute if it is missing.
            return doc => doc.Descendants(element).First().SetAttributeValue(attribute, value);
        }

        public static string Dir { get { return Path.GetDirectoryName(typeof(Tpl).Assembly.Location); } }

        /// <summary>Walks one side of sheet 0, as the example host does.</summary>
        public static Walker Walk(TTemplate tpl, bool back = false)
        {
            // The side set here stays on the sheet after the walk, so a later walk or GetCTM call
            // sees it.
            ISheet sheet = tpl.SheetAt(0);
            sheet.SetSide(back);
            var walker = new Walker();
            walker.VisitSheet(sheet);
            return walker;
        }
    }
}
