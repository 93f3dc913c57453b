/*
 * Checks sheet and impose geometry on the shared test template: how AdjustByRealPage resizes a
 * sheet to a real page size, and how pages, gutters, crosses and bleeds are found by index.
 * SecondImpose edits the XML so the sheet holds two identical imposes, which both blocks the
 * adjustment and doubles the page count.
 */
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;
using Xunit;

namespace ImpoTPL.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// The copy goes right after the first Impose, so its pages follow and take sheet-wide
        /// indexes 4 to 7.
        /// </summary>
        static void SecondImpose(XDocument doc)
        {
            XElement impose = doc.Descendants("Impose").First();
            impose.AddAfterSelf(new XElement(impose));
        }

        /// <summary>
        /// The index-th recorded rectangle belonging to a T, in visit order, formatted as "x,y
        /// w,h".
        /// </summary>
        static string RectOf<T>(Walker walker, int index = 0)
        {
            return Call.Fmt(walker.Rects.Where(r => r.Key is T).ElementAt(index).Value);
        }

        [Fact]
        public void AdjustingToTheRealPageSizeMovesGuttersAndFoldMarksAndGrowsPlateAndSheet()
        {
            TTemplate tpl = Tpl.Load();
            TSheet sheet = (TSheet)tpl.SheetAt(0);
            // Pages of 100 x 100 become 110 x 120, in 2 rows and 2 columns.
            Assert.True(sheet.AdjustByRealPage(new SizeF(110, 120), true));
            // Each of the 2 columns grows by 10 and each of the 2 rows by 20, so the 440 x 340
            // sheet becomes 460 x 380.
            Assert.Equal(new RectangleF(0, 0, 460, 380), sheet.BBox);
            Assert.Equal(new RectangleF(0, 0, 420, 340), sheet.LocalBox());
            Assert.Equal(new SizeF(110, 120), sheet.GetPage(3).PageSize);

            Walker walker = Tpl.Walk(tpl);
            Assert.Equal("70,200 250,10", Call.Fmt(walker.Of<IGutter>().ElementAt(1).Rect));
            Assert.Equal("190,70 10,270", Call.Fmt(walker.Of<IGutter>().ElementAt(4).Rect));
            // Objects shift by the growth of the rows and columns before them: the fold cross
            // moves from 170,170 to 180,190, the single fold mark by 10,20 and the three-fold mark
            // by 10 in x only.
            Assert.Equal("200,210 110,120", RectOf<TImpoPage>(walker, 3));
            // Fold marks keep their row and column: from the bottom left, the top left and the bottom right.
            Assert.Equal("180,190 10,10", RectOf<TFoldCross>(walker));
            Assert.Equal("80,320 1.76,20", RectOf<TFoldSingleMark>(walker));
            Assert.Equal("270,70 28.5,17", RectOf<TFoldThreeMark>(walker));
        }

        [Fact]
        public void ASheetWithTwoImposesIsNotAdjusted()
        {
            TSheet sheet = (TSheet)Tpl.Load(SecondImpose).SheetAt(0);
            // A sheet with more than one impose refuses the adjustment and keeps its box and page
            // sizes.
            Assert.False(sheet.AdjustByRealPage(new SizeF(110, 120), true));
            Assert.Equal(new RectangleF(0, 0, 440, 340), sheet.BBox);
            Assert.Equal(new SizeF(100, 100), sheet.GetPage(3).PageSize);
        }

        [Fact]
        public void PagesGuttersAndCrossesAreFoundByIndex()
        {
            TSheet sheet = (TSheet)Tpl.Load(SecondImpose).SheetAt(0);
            Assert.Equal(8, sheet.PageCount);
            // Sheet-wide indexes run through the imposes in order: page 5 is page 1 of the second
            // impose, and 8, one past the end, gives null.
            Assert.Same(sheet.ImposeAt(1).GetPage(1), sheet.GetPage(5));
            Assert.Null(sheet.GetPage(8));

            var impose = (TImpose)sheet.ImposeAt(0);
            float x, y;
            impose.MapPage(3, out x, out y);
            Assert.Equal(new PointF(120, 120), new PointF(x, y));
            Assert.Equal(220f, impose.MapGutter(false, 2));
            // PageBleed fills an array of four values that the caller supplies.
            var bleed = new float[4];
            impose.PageBleed(3, bleed);
            Assert.Equal(new float[] { -5, -5, 15, 5 }, bleed);
            TGutter row, column;
            // Cross 5 lies where row gutter 1 meets column gutter 2.
            impose.MapCross(5, out row, out column);
            Assert.Equal(new[] { 1, 2 }, new[] { row.GutterIndex, column.GutterIndex });
            Assert.Equal(new RectangleF(70, 70, 230, 230), impose.BBox);
            Assert.Equal("77,76 108,110", Call.Fmt(((TPlaceObj)sheet.GetPage(0)).Rect()));
        }
    }
}
