/*
 * Walks the shared test template through a recording agent and checks what each kind of mark asks
 * it to draw: lines, circles, fills, text and images, with their colours, in sheet coordinates.
 * Tpl.Walk visits one side of sheet 0, and Walker.Calls gives the agent calls made while one
 * object drew. Tpl.Load with Tpl.Set edits a single XML attribute before loading. Expected points
 * are the mark boxes from the template moved by the sheet's offset of 20,20.
 */
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;
using Xunit;

namespace ImpoTPL.Tests
{
    public class MarkTests
    {
        /// <summary>
        /// Several kinds share a class, as CROSS and CIRCLE are both TRegMark, so the kind picks
        /// among them.
        /// </summary>
        static T Mark<T>(Walker walker, PlaceObjType type) where T : TMark
        {
            return walker.Of<T>().First(m => m.TypeID == type);
        }

        /// <summary>
        /// Each line as "x1,y1 x2,y2", in the order the mark drew them.
        /// </summary>
        static string[] Lines(Walker walker, object mark)
        {
            return walker.Calls(mark).Where(c => c.Name == "DrawLine").Select(c => c.Pts).ToArray();
        }

        [Fact]
        public void RegistrationMarksDrawTheirShapeInTheirBox()
        {
            Walker walker = Tpl.Walk(Tpl.Load());
            // CROSS and CIRCLE are 10 wide, at 10,10 and 30,10 on a sheet placed at 20,20.
            TRegMark cross = Mark<TRegMark>(walker, PlaceObjType.CROSS);
            // Moved by 20,20, the cross spans 30 to 40 on both axes, so its two lines meet at
            // 35,35.
            Assert.Equal(new[] { "30,35 40,35", "35,30 35,40" }, Lines(walker, cross));
            Assert.All(walker.Calls(cross), c => Assert.Equal("gray 1", c.Color));
            TRegMark circle = Mark<TRegMark>(walker, PlaceObjType.CIRCLE);
            // The circle is recorded by the two corners of its bounding box.
            Assert.Equal("50,30 60,40", walker.Calls(circle).Single(c => c.Name == "DrawCircle").Pts);
            Assert.Equal(new[] { "50,35 60,35", "55,30 55,40" }, Lines(walker, circle));
        }

        [Fact]
        public void ColourBarsDrawTheirPatches()
        {
            Walker walker = Tpl.Walk(Tpl.Load());
            var cmyk = walker.Calls(Mark<TBarMark>(walker, PlaceObjType.PL_CMYK_BAR));
            Assert.Equal(new[] { "C", "M", "Y", "K" }, cmyk.Select(c => c.Text).ToArray());
            Assert.Equal(new[] { "cmyk 1 0 0 0", "cmyk 0 1 0 0", "cmyk 0 0 1 0", "cmyk 0 0 0 1" }, cmyk.Select(c => c.Color).ToArray());
            Assert.Equal("324.17,120", Call.Fmt(cmyk[1].Points[0]));

            // Four inks on a double row: a solid run, then solid and 50% pairs, then one spot slot left empty.
            var combined = walker.Calls(Mark<TBarMark>(walker, PlaceObjType.PL_COMBINED_BAR));
            string K = "cmyk 0 0 0 1", C = "cmyk 1 0 0 0", M = "cmyk 0 1 0 0", Y = "cmyk 0 0 1 0";
            Assert.Equal(new[] { K, C, M, Y, K, "cmyk 0 0 0 0.5", C, "cmyk 0.5 0 0 0", M, "cmyk 0 0.5 0 0", Y, "cmyk 0 0 0.5 0" },
                combined.Where(c => c.Name == "FillRc").Select(c => c.Color).ToArray());
            // Labels are written once per ink, not once per patch.
            Assert.Equal(new[] { "K", "C", "M", "Y" }, combined.Where(c => c.Name == "DrawTxt").Select(c => c.Text).ToArray());
        }

        /// <summary>
        /// The walk sets the side on the sheet, and it stays set after this returns.
        /// </summary>
        static string Comment(TTemplate tpl, bool back)
        {
            Walker walker = Tpl.Walk(tpl, back);
            return walker.Calls(walker.Of<TCommentMark>().ElementAt(1)).Single(c => c.Name == "DrawTxt").Text;
        }

        [Fact]
        public void CommentMarksExpandTheirPlaceholders()
        {
            // The sheet names itself with SheetName alone; comment and signature marks both show it.
            TTemplate tpl = Tpl.Load(Tpl.Set("SIGNATURE_MARK", "TXTTEMPLET", "($SHEET_NAME)"));
            tpl.SheetAt(0).SetSheetID(2);
            tpl.SetSignatureID(4);
            // Sheet index 2 and signature 4 print as 3 and 5, counted from 1; only the side marker
            // in the middle differs between front and back.
            Assert.Equal("3/5/面/Sheet A/J", Comment(tpl, false));
            Assert.Equal("3/5/背/Sheet A/J", Comment(tpl, true));
            Walker walker = Tpl.Walk(tpl);
            Assert.Equal("Sheet A", walker.Calls(walker.Of<TSigMark>().Single()).Single(c => c.Name == "DrawVertTxt").Text);
        }

        /// <summary>
        /// Walks the front with the given signature, checks the number and the negative style, and
        /// returns the filled block so the caller can check where it sits.
        /// </summary>
        static Call SignatureBlock(TTemplate tpl, int signature)
        {
            tpl.SetSignatureID(signature);
            Walker walker = Tpl.Walk(tpl);
            var calls = walker.Calls(walker.Of<TSigMark>().Single());
            Call number = calls.Single(c => c.Name == "DrawTxt");
            // INITIALNO 3 plus STEP 2 per signature: 3 for signature 0, 5 for signature 1.
            Assert.Equal((signature * 2 + 3).ToString(), number.Text);
            // The default negative style: a solid black block with the number in paper white, no outline.
            Assert.Equal("cmyk 0 0 0 0", number.Color);
            Assert.DoesNotContain(calls, c => c.Name == "DrawRc");
            Call block = calls.Single(c => c.Name == "FillRc");
            Assert.Equal("cmyk 0 0 0 1", block.Color);
            return block;
        }

        [Fact]
        public void SignatureMarksStepAlongTheSpineWithTheSignature()
        {
            // A 10 x 10 block in a 100 long spine at 30,120, numbered INITIALNO 3 on in STEPs of 2.
            TTemplate tpl = Tpl.Load();
            // Going from signature 0 to 1 moves the block 20 down the spine, from y 190 to 170.
            Assert.Equal("30,190 40,200", SignatureBlock(tpl, 0).Pts);
            Assert.Equal("30,170 40,180", SignatureBlock(tpl, 1).Pts);
            tpl = Tpl.Load(Tpl.Set("SIGNATURE_MARK", "DIRECTION", "UP"));
            Assert.Equal("30,160 40,170", SignatureBlock(tpl, 1).Pts);
            // With no VisableSide of its own, a signature mark prints on the front only.
            Walker back = Tpl.Walk(tpl, true);
            // The mark is still visited and gets an entry on the back, but makes no agent calls.
            Assert.Empty(back.Calls(back.Of<TSigMark>().Single()));
        }

        [Fact]
        public void BarcodeMarksDrawTheImageOfTheirCode()
        {
            TTemplate tpl = Tpl.Load();
            tpl.SetSignatureID(3);
            Walker walker = Tpl.Walk(tpl);
            Call image = walker.Agent.Named("DrawImage").Single();
            // BarCodeValue 0042 plus signature 3, at 360 dpi for a 72 x 36 point mark.
            Assert.Equal(Path.Combine(tpl.State.JobLayOutPath, "0045.bmp"), image.Text);
            // The recorder read the pixel size while the file existed: 72 x 36 points at 360 dpi
            // is about 360 x 180, and the ranges allow for rounding.
            Assert.Equal(2, image.Args.Length);
            Assert.InRange(image.Args[0], 340, 380);
            Assert.InRange(image.Args[1], 170, 190);
            Assert.Equal("310,60 382,96", image.Pts);
            // The file existed when DrawImage ran but is gone once the walk ends.
            Assert.False(File.Exists(image.Text));
        }

        [Fact]
        public void OnlyEnabledCropMarksAreDrawnAroundThePage()
        {
            Walker walker = Tpl.Walk(Tpl.Load());
            var crops = walker.Of<TCropMark>().ToArray();
            Assert.Equal(2, crops.Length);
            // The page runs from 80,80 to 180,180; the inner mark leaves out its top-left line.
            Assert.Equal(new[] { "75,180 80,180", "180,75 180,80", "75,80 80,80", "80,75 80,80" }, Lines(walker, crops[0]));
            Assert.Equal(new[] { "180,78 180,80", "78,80 80,80", "80,78 80,80" }, Lines(walker, crops[1]));
        }

        [Fact]
        public void FoldCentreAndGuideMarksDrawTheirLinesInTheirBox()
        {
            Walker walker = Tpl.Walk(Tpl.Load());
            var expected = new[] {
                new { Type = typeof(TFoldCross), Rect = "170,170 10,10", Lines = 2 },
                new { Type = typeof(TFoldSingleMark), Rect = "70,300 1.76,20", Lines = 1 },
                new { Type = typeof(TFoldThreeMark), Rect = "260,70 28.5,17", Lines = 4 },
                new { Type = typeof(TCenterMark), Rect = "212.5,325 15,15", Lines = 2 },
                new { Type = typeof(TCentralMark), Rect = "219,0 2,10", Lines = 1 },
                new { Type = typeof(TGuideLine), Rect = "30,60 4,20", Lines = 2 },
            };
            foreach (var e in expected)
            {
                var pair = walker.Rects.Single(r => r.Key.GetType() == e.Type);
                Assert.Equal(e.Rect, Call.Fmt(pair.Value));
                var lines = walker.Calls(pair.Key).Where(c => c.Name == "DrawLine").ToArray();
                Assert.Equal(e.Lines, lines.Length);
                var box = pair.Value;
                // The box is widened by 0.01 for rounding, and points on the right or bottom edge
                // are accepted as well, since RectangleF.Contains leaves those edges out.
                box.Inflate(0.01f, 0.01f);
                Assert.All(lines.SelectMany(c => c.Points), p => Assert.True(box.Contains(p) || p.X == box.Right || p.Y == box.Bottom, e.Type.Name));
            }
            // A 10-wide circle centred at 220,332.5, the middle of the 15 x 15 centre mark box.
            Assert.Equal("215,327.5 225,337.5", walker.Calls(walker.Of<TCenterMark>().Single()).Single(c => c.Name == "DrawCircle").Pts);
            // The trapezoid is recorded by base origin and far corner: 2 wide and 20 high inside
            // the 4-wide guide box.
            Assert.Equal("31,60 33,80", walker.Agent.Named("FillTrapezoidal").Single().Pts);

            // In a gutter, FoldSingle makes a single fold mark and Fold a three-fold one.
            Walker gutter = Tpl.Walk(Tpl.Load(doc => doc.Descendants("RowGutter").First().Add(XElement.Parse(
                "<ChildElements><FoldSingle BWKIND='false'/><Fold STANDWIDTH='10' STANDPOS='10' STANDON='false' BWKIND='true'/></ChildElements>"))));
            // The kind of mark made is chosen by the element name in the gutter's ChildElements.
            Assert.IsType<TFoldSingleMark>(gutter.Of<TMark>().Single(m => m.TypeID == PlaceObjType.FoldSingle));
            Assert.IsType<TFoldThreeMark>(gutter.Of<TMark>().Single(m => m.TypeID == PlaceObjType.Fold));
        }

        [Fact]
        public void CustomMarksFlipAsTheirFlagsAskOnEachSide()
        {
            TTemplate tpl = Tpl.Load();
            // The mark comes from a front walk, and GetCTM is read again after the side changes,
            // so it follows the side current at each call.
            TCustomMark mark = Tpl.Walk(tpl).Of<TCustomMark>().Single();
            // Front: HorMirroring mirrors the sheet-wide box, 400 wide, at 20,20.
            Assert.Equal(new[] { -1f, 0, 0, 1, 420, 20 }, mark.GetCTM().Elements);
            // Back: LmHorFlip flips it top to bottom, and the back's mirror leaves x as it is.
            tpl.SheetAt(0).SetSide(true);
            // On the front, x becomes 420 - x, turning local 0..400 into 420..20, while y only
            // gains the 20 offset; on the back, x gains 20 and y becomes 20 - y.
            Assert.Equal(new[] { 1f, 0, 0, -1, 20, 20 }, mark.GetCTM().Elements);
        }
    }
}
