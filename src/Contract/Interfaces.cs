/*
 * Contracts between the imposition library and its host. The library exposes templates, sheets,
 * imposes, pages, marks and gutters; the host supplies an IVisitTpl to walk them and an
 * IGenerateAgent to draw them. A host creates a template through IImpoLib, loads it, sets a
 * sheet's index and side, then calls its visitor's VisitSheet, and each object draws itself by
 * being handed the agent. Run-wide values such as side, sheet, signature and the barcode layout
 * folder live in IRunState.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Founder.Brabetra.Impo.Contract
{
    public interface IPropBag
    {
        string this[string name] { get; set; }
        string this[PropName name] { get; set; }
        bool IsContain(PropName name);
    }

    public interface IPropAccess
    {
        IPropBag Bag { get; set; }
    }

    /// <summary>
    /// The state of a run through the template: side, sheet and signature, and the page and mark
    /// geometry that a host may supply.
    /// </summary>
    public interface IRunState
    {
        bool isBack { get; }
        string JobLayOutPath { get; set; }
        int SignatureInx { get; }
        int SheetInx { get; }
        int PageNo(int TemplateNo, string partName);
        RectangleF PageBBox(IPage page);
        EdgeOption Bleed(IPage page, out RectangleF val);
        PointF PageOffset(IPage page);
        RectangleF MarkBBox(IPropBag prop);
    }

    public interface IImpoLib
    {
        /// <summary>
        /// Returns a PlaceObjType value for each index from 0, then -1 past the last kind, so
        /// callers enumerate mark kinds by counting up until -1.
        /// </summary>
        int EnumMark(int Inx);
        ITemplate CreateTpl();
    }

    public interface ITemplate
    {
        /// <summary>
        /// Returns false rather than throwing for a missing file, malformed XML or a template with
        /// no sheets.
        /// </summary>
        bool Load(string FileName);
        int SheetCount { get; }
        ISheet SheetAt(int Inx);
        IRunState State { get; }
    }

    public interface ISheet
    {
        RectangleF BBox { get; }
        /// <summary>
        /// True when one plate prints both faces; hosts then draw no separate back side.
        /// </summary>
        bool FrontAndBack { get; }
        void SetSheetID(int v);
        /// <summary>
        /// The side stays set on the sheet and governs every later Draw, VisitChild and mark
        /// transform until it is changed.
        /// </summary>
        void SetSide(bool back);
        void Draw(IGenerateAgent g);
        void VisitChild(IVisitTpl Visitor);
    }

    public interface IImpose
    {
        int PageCount { get; }
        IPage GetPage(int Inx);
        void Visit(IVisitTpl v);
    }

    public interface IPlaceObj
    {
        PlaceObjType TypeID { get; }
        RectangleF Rect();
        void Draw(IGenerateAgent g);
    }

    public interface IPage : IPlaceObj
    {
        SizeF PageSize { get; }
        /// <summary>
        /// Hands the page's crop marks to the visitor, after the page itself has been visited.
        /// </summary>
        void VisitCrop(IVisitTpl Visitor);
    }

    public interface IGutter
    {
        RectangleF Rect { get; }
        void Draw3(IGenerateAgent g);
    }

    public interface ISignatureMark
    {
        /// <summary>
        /// The host sets these before the mark draws, since the mark has no way of knowing the
        /// sheet count itself.
        /// </summary>
        bool IsFirstSheet { get; set; }
        bool IsLastSheet { get; set; }
    }

    public interface ICustomMark
    {
    }

    public interface ICutLine
    {
    }

    /// <summary>
    /// Implemented by the host: the template hands it each object as it walks the tree.
    /// </summary>
    public interface IVisitTpl
    {
        void VisitSheet(ISheet sheet);
        void VisitImpose(IImpose impose);
        void VisitMark(IPlaceObj mark);
        void VisitPage(IPage page);
        void VisitGutterH(IGutter gutter);
        void VisitGutterV(IGutter gutter);
    }

    /// <summary>
    /// Implemented by the host: everything the template draws goes through it. Colours are a gray
    /// ink value (1 black, 0 paper), CMYK or a named spot ink.
    /// </summary>
    public interface IGenerateAgent
    {
        /// <summary>
        /// SaveTransForm and RestoreTransForm must be paired, since both agents here keep saved
        /// transforms on a stack; SetTransForm combines the given matrix with the current transform
        /// rather than replacing it.
        /// </summary>
        void BeginObj();
        void EndObj();
        void SaveTransForm();
        void RestoreTransForm();
        void SetTransForm(Matrix mt);
        void SetGState(bool value);
        void SetPenWidth(float width);
        void SetPenColor(float gray);
        void SetPenCMYK(float c, float m, float y, float k);
        void SetPenSpot(string name, float tint);
        void SetBrushColor(float gray);
        void SetBrushCMYK(float c, float m, float y, float k);
        void SetBrushSpot(string name, float tint);
        void SetFont(string name, FontStyle style);
        IEnumerable<string> SpotNames();
        bool IsSpotEmpty();
        bool DrawLine(PointF p1, PointF p2);
        void DrawRc(PointF org, float width, float height);
        bool FillRc(PointF org, float width, float height);
        bool DrawCircle(RectangleF rc);
        bool FillCircle(PointF center, float radius);
        void FillTrapezoidal(PointF org, float width, float height, float topWidth);
        void DrawTxt(RectangleF rc, float size, string txt, bool center, bool clip);
        void DrawVertTxt(RectangleF rc, float size, string txt, bool clip);
        void DrawBackTxt(RectangleF rc, float size, string txt);
        void DrawImage(string fileName, RectangleF rc);
    }
}
