/*
 * Tests that load the sample template through Tpl, walk it with a recording Walker and check what
 * was visited, drawn and placed. A Tpl.Load callback edits the XML document before it is parsed,
 * and Tpl.Set builds such an edit for one attribute. Passing true to Tpl.Walk walks the back side.
 * Walker exposes the visited objects in order, the draw calls each object made and the rectangles
 * each page was placed at.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;
using Xunit;

namespace ImpoTPL.Tests
{
    public class WalkTests
    {
        /// <summary>
        /// One pass over the default template, by type name. Mark types repeat because the template
        /// holds them more than once, and the two plate centre marks close the pass.
        /// </summary>
        static readonly string[] Pass = {
            "TRegMark", "TCommentMark", "TImpose", "TFoldCross", "TFoldSingleMark", "TFoldThreeMark", "TGuideLine",
            "TCommentMark", "TSigMark", "TBarCodeMark", "TBarMark", "TBarMark", "TRegMark", "TCustomMark",
            "TCenterMark", "TCentralMark" };

        /// <summary>What the visitor met, leaving out the sheet and the impose's pages, crops and gutters.</summary>
        static string[] Met(Walker walker)
        {
            // The `is` checks also drop any type that derives from these.
            return walker.Visited.Where(o => !(o is TSheet || o is TPage || o is TCropMark || o is TGutter))
                .Select(o => o.GetType().Name).ToArray();
        }

        [Fact]
        public void VisitsMarksAndImposesInDocumentOrderPlateMarksLast()
        {
            Assert.Equal(Pass, Met(Tpl.Walk(Tpl.Load())));
            // An element that names no mark takes no place in that order.
            Assert.Equal(Pass, Met(Tpl.Walk(Tpl.Load(doc => doc.Descendants("Impose").First().AddBeforeSelf(new XElement("NoSuchMark"))))));
        }

        [Fact]
        public void WorkAndTurnIsWalkedTwiceWithoutGuideLinesAndPlateCentreMarksTheSecondTime()
        {
            Walker walker = Tpl.Walk(Tpl.Load(Tpl.Set("Sheet", "SheetStyle", "WorkAndTurn")));
            // The second pass of work and turn repeats the first, minus the guide line and both
            // centre marks.
            var second = Pass.Where(n => n != "TGuideLine" && n != "TCenterMark" && n != "TCentralMark");
            Assert.Equal(Pass.Concat(second).ToArray(), Met(walker));
        }

        static string[] PageNumbers(Walker walker)
        {
            // Each page is expected to draw exactly one text, its number, and Single throws if it
            // draws none or several. The text is paired with its first point as number@x,y.
            return walker.Of<TImpoPage>().Select(p => walker.Calls(p).Single(c => c.Name == "DrawTxt"))
                .Select(c => c.Text + "@" + Call.Fmt(c.Points[0])).ToArray();
        }

        [Fact]
        public void DrawsSheetOutlineGuttersAndPagesWithTheirNumbersFrontAndBack()
        {
            TTemplate tpl = Tpl.Load();
            Walker front = Tpl.Walk(tpl);
            // The 400 x 300 sheet sits at 20,20 on the plate and is drawn with one DrawRc.
            Assert.Equal("20,20 420,320", front.Calls(tpl.SheetAt(0)).Single(c => c.Name == "DrawRc").Pts);
            // Gutters are indexed in template order. The second one is the middle row, drawn as
            // three horizontal lines at y 180, 185 and 190 from x 70 to 300. The fifth one is the
            // matching column.
            IGutter middleRow = front.Of<IGutter>().ElementAt(1);
            Assert.Equal(new[] { "70,180 300,180", "70,185 300,185", "70,190 300,190" },
                front.Calls(middleRow).Select(c => c.Pts).ToArray());
            IGutter middleColumn = front.Of<IGutter>().ElementAt(4);
            Assert.Equal(new[] { "180,70 180,300", "185,70 185,300", "190,70 190,300" },
                front.Calls(middleColumn).Select(c => c.Pts).ToArray());
            // A page's first draw call is its outline, which starts with the left edge from 80,80
            // to 80,180.
            Call outline = front.Calls(front.Of<TImpoPage>().First()).First();
            Assert.Equal("80,80 80,180", outline.Pts);
            // The front carries the odd page numbers.
            Assert.Equal(new[] { "1@80,120", "3@190,120", "5@80,230", "7@190,230" }, PageNumbers(front));

            // The back of roll work is mirrored across the plate's width, 440.
            Walker back = Tpl.Walk(tpl, true);
            // A 100-wide page at x 80 mirrors to 440 - 80 - 100 = 260, and one at 190 mirrors to
            // 150.
            Assert.Equal(new[] { "2@260,120", "4@150,120", "6@260,230", "8@150,230" }, PageNumbers(back));

            // The turned pass of work and turn places page content by the back's anchor, as it does by the back's offsets.
            Walker turn = Tpl.Walk(Tpl.Load(doc =>
            {
                // These edits make the turned pass anchor the back content at TOP_RIGHT, shifted 5
                // along x.
                doc.Descendants("Sheet").First().SetAttributeValue("SheetStyle", "WorkAndTurn");
                XElement content = doc.Descendants("BackPageContent").First();
                content.SetAttributeValue("PageRefPoint", "TOP_RIGHT");
                content.SetAttributeValue("OffsetX", 5);
            }));
            // The mirrored 260 plus OffsetX 5 gives 265.
            Assert.Equal("2@265,120", PageNumbers(turn)[0]);
        }

        /// <summary>
        /// Records every question a page asks, and gives back the template number itself as the
        /// page number.
        /// </summary>
        class PartState : CDefRunState
        {
            public readonly List<string> Asked = new List<string>();

            public override int PageNo(int TemplateNo, string partName)
            {
                Asked.Add(TemplateNo + " " + partName);
                return TemplateNo;
            }
        }

        [Fact]
        public void PagesAskTheHostsRunStateForTheirNumberInTheirPart()
        {
            TTemplate tpl = Tpl.Load(doc => doc.Descendants("FrontPageContent").First().Add(new XElement("Part", new XAttribute("Name", "B2"))));
            // The replacement state copies the layout path from the state it replaces.
            var state = new PartState { JobLayOutPath = tpl.State.JobLayOutPath };
            tpl.SetState(state);
            Tpl.Walk(tpl);
            // Distinct removes repeated questions. Only the first page's front content names part
            // B2, and the other pages report part A1 with template numbers 2, 4 and 6.
            Assert.Equal(new[] { "0 B2", "2 A1", "4 A1", "6 A1" }, state.Asked.Distinct().ToArray());
        }

        /// <summary>
        /// A 40 x 30 free page at 220,8 with top and bottom art margins of 2 and 1. It sets no left
        /// or right margin.
        /// </summary>
        const string FreePage =
            "<TKPlaceFreePage XPosition='220' YPosition='8' TrimBox_width='40' TrimBox_height='30' TPLRotation='R0' ART_TOP='2' ART_BOT='1'" +
            " PlateElementAnchorPoint='BOTTOM_LEFT'><Width/><Height/><XOffset/><YOffset/><BottomBleed/><TopBleed/><LeftBleed/><RightBleed/>" +
            "<FrontPageContent PageTemplateNo='9' TPLAnchorPoint='BOTTOM_LEFT'/>" +
            "<BackPageContent PageTemplateNo='10' TPLAnchorPoint='BOTTOM_LEFT' XPosition='0' YPosition='0'/></TKPlaceFreePage>";

        /// <summary>
        /// The visit index picks which recorded placement of the first page to return: 0 for the
        /// first pass, 1 for the second.
        /// </summary>
        static string FirstPageRect(Walker walker, int visit)
        {
            IPlaceObj page = walker.Of<TImpoPage>().First();
            return Call.Fmt(walker.Rects.Where(r => r.Key == page).ElementAt(visit).Value);
        }

        [Fact]
        public void BackSidesAreMirroredOrFlippedByTheirWorkStyle()
        {
            // Page 0 with bleeds left 3, bottom 4, right 5, top 6, at 80,80 on a 440 x 340 plate.
            Assert.Equal("77,76 108,110", FirstPageRect(Tpl.Walk(Tpl.Load()), 0));
            // Left to right: the right bleed now lies on the left.
            Assert.Equal("255,76 108,110", FirstPageRect(Tpl.Walk(Tpl.Load(), true), 0));
            // Roll work tumble flips y instead of x, giving 340 - 80 - 100 - 6 = 154.
            Assert.Equal("77,154 108,110",
                FirstPageRect(Tpl.Walk(Tpl.Load(Tpl.Set("Sheet", "SheetStyle", "RollWorkTumble")), true), 0));
            // Work and turn and work and tumble mirror the second pass within the 400 x 300 sheet.
            Walker turn = Tpl.Walk(Tpl.Load(Tpl.Set("Sheet", "SheetStyle", "WorkAndTurn")));
            // The sheet spans 20 to 420, so mirroring within it gives 20 + 420 - 77 - 108 = 255.
            // That matches the plate mirror because the sheet is centred on the plate.
            Assert.Equal("77,76 108,110", FirstPageRect(turn, 0));
            Assert.Equal("255,76 108,110", FirstPageRect(turn, 1));
            Walker tumble = Tpl.Walk(Tpl.Load(Tpl.Set("Sheet", "SheetStyle", "WorkAndTumble")));
            Assert.Equal("77,154 108,110", FirstPageRect(tumble, 1));

            // A free page 40 x 30 at 220,8 keeps its art margins: left and right 8.5 by default, bottom 1, top 2.
            Walker free = Tpl.Walk(Tpl.Load(doc => doc.Descendants("Paper").First().Element("ChildElements").Add(XElement.Parse(FreePage))));
            // The height is 30 plus the art margins 2 and 1.
            Assert.Equal("231.5,27 57.01,33", Call.Fmt(free.Rects.Single(r => r.Key is TFreePage).Value));

            TSheet sheet = (TSheet)Tpl.Load().SheetAt(0);
            // TurnBack mirrors x within the sheet's 20 to 420 span and keeps y. The rectangle
            // gives 20 + 420 - 100 - 50 = 290, and the point gives 20 + 420 - 100 = 340.
            Assert.Equal(new RectangleF(290, 10, 50, 20), sheet.TurnBack(new RectangleF(100, 10, 50, 20)));
            Assert.Equal(new PointF(340, 7), sheet.TurnBack(new PointF(100, 7)));
        }
    }
}
