/*
 * Checks loading of the shared test template and of broken files, and the list of mark kinds from
 * TImpoLib. The counts pin the test template's contents: one sheet, one impose of four 100 x 100
 * pages, six gutters and seventeen marks.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;
using Xunit;

namespace ImpoTPL.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsSheetsImposesPagesAndMarksFromTheFile()
        {
            TTemplate tpl = Tpl.Load();
            Assert.Equal(1, tpl.SheetCount);
            Assert.Equal("Sheet A", tpl.GetSheetName());
            Assert.True(tpl.IsContainBack());
            TSheet sheet = (TSheet)tpl.SheetAt(0);
            Assert.Equal(4, sheet.PageCount);
            Assert.Equal(new SizeF(100, 100), sheet.GetPage(3).PageSize);

            Walker walker = Tpl.Walk(tpl);
            Assert.Single(walker.Of<IImpose>());
            Assert.Equal(4, walker.Of<TImpoPage>().Count());
            Assert.Equal(6, walker.Of<TGutter>().Count());
            Assert.Equal(17, walker.Of<TMark>().Count());
        }

        [Fact]
        public void WorkAndTurnFirstSheetHasNoSeparateBack()
        {
            TTemplate tpl = Tpl.Load(Tpl.Set("Sheet", "SheetStyle", "WorkAndTurn"));
            // IsContainBack is false once the first sheet is work-and-turn, and null on a template
            // that has loaded nothing.
            Assert.False(tpl.IsContainBack());
            Assert.Null(new TTemplate().IsContainBack());
        }

        [Fact]
        public void MissingFileMalformedXmlOrNoSheetsGiveFalse()
        {
            // One temp file is rewritten for each bad case, XML cut off mid-element and then a
            // template with no sheets, after a path that does not exist; the file is deleted at
            // the end.
            string file = Path.Combine(Path.GetTempPath(), "impo-bad.xml");
            Assert.False(new TImpoLib().CreateTpl().Load(file + ".missing"));
            File.WriteAllText(file, "<Template><Sheets>");
            Assert.False(new TImpoLib().CreateTpl().Load(file));
            File.WriteAllText(file, "<Template/>");
            Assert.False(new TImpoLib().CreateTpl().Load(file));
            File.Delete(file);
        }

        [Fact]
        public void EnumMarkListsTheMarkKindsThenMinusOne()
        {
            var lib = new TImpoLib();
            Assert.Equal((int)PlaceObjType.CROSSMARK, lib.EnumMark(0));
            Assert.Equal((int)PlaceObjType.COMMENT_MARK, lib.EnumMark(11));
            Assert.Equal((int)PlaceObjType.UVBOX_MARK, lib.EnumMark(14));
            // Indexes 0 to 14 name the fifteen mark kinds, and 15 is one past the end.
            Assert.Equal(-1, lib.EnumMark(15));
        }
    }
}
