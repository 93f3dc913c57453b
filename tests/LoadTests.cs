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
            Assert.Equal(new[] { 100f, 100f }, new[] { sheet.GetPage(3).PageSize.Width, sheet.GetPage(3).PageSize.Height });

            Walker walker = Tpl.Walk(tpl);
            Assert.Single(walker.Of<IImpose>());
            Assert.Equal(4, walker.Of<TImpoPage>().Count());
            Assert.Equal(6, walker.Of<TGutter>().Count());
            Assert.Equal(new[] { PlaceObjType.CROSS, PlaceObjType.COMMENT_MARK }, walker.Of<TMark>().Take(2).Select(m => m.TypeID).ToArray());
        }
    }
}
