/*
 * Unit tests for four helpers: the Chinese page-number formatter, the typed getters and setters of
 * a property bag, lookup of template values by idref, and the offset that turns a pair of anchor
 * points into a bottom-left position. Each test builds its own inputs, so they share no state and
 * may run in any order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using Founder.Brabetra.Impo;
using Founder.Brabetra.Impo.Contract;
using Xunit;

namespace ImpoTPL.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The buffer holds 16 chars and starts as all NULs, and TrimEnd drops whatever the
        /// formatter left unwritten. So a result longer than 16 chars could not be compared here.
        /// </summary>
        static string Chinese(uint n)
        {
            var buffer = new char[16];
            NumberFormat.NumberToChinese(n, buffer);
            return new string(buffer).TrimEnd('\0');
        }

        /// <summary>
        /// Up to 99 the expected form uses the tens character (10, 15, 40, 23). From 100 each digit
        /// is written out, with ０ for a zero digit. 1234 is expected to give only its last three
        /// digits.
        /// </summary>
        [Fact]
        public void NumbersToChineseUseTensUpToNinetyNineAndDigitsWithHundreds()
        {
            Assert.Equal("七", Chinese(7));
            Assert.Equal("十", Chinese(10));
            Assert.Equal("十五", Chinese(15));
            Assert.Equal("四十", Chinese(40));
            Assert.Equal("二十三", Chinese(23));
            Assert.Equal("三０五", Chinese(305));
            Assert.Equal("一二０", Chinese(120));
            Assert.Equal("二三四", Chinese(1234));
        }

        [Fact]
        public void PropertyGettersParseWhatTheSettersStore()
        {
            IPropBag bag = new PropBag();
            var colors = new float[4];
            // A single number stored as text fills all four colour components, and GetColor
            // returns 0. After SetColor stores four values, it returns 1 and reads them back in
            // order.
            bag[PropName.Color] = "0.5";
            Assert.Equal(0, bag.GetColor(PropName.Color, colors));
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.5f }, colors);
            bag.SetColor(PropName.Color, 0.1f, 0.2f, 0.3f, 0.4f);
            Assert.Equal(1, bag.GetColor(PropName.Color, colors));
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, colors);

            // The rotation text carries an R prefix, and the getter returns the angle as a float.
            bag[PropName.MARK_ROTATION] = "R270";
            Assert.Equal(270f, bag.GetRotation(PropName.MARK_ROTATION));
            // The BACK side reads back as the number 2.
            bag.SetVisableSide(PropName.VisableSide, VisableSide.BACK);
            Assert.Equal(2f, bag.GetVisableSide(PropName.VisableSide));
            bag[PropName.KEEP] = "NOT_LOCKED";
            Assert.False(bag.GetLockState(PropName.KEEP));
            bag[PropName.KEEP] = "FROZEN";
            Assert.True(bag.GetLockState(PropName.KEEP));
            bag.SetFloat(PropName.X, 2.5f);
            Assert.Equal(2.5f, bag.GetFloat(PropName.X));
            bag.SetWorkStyle(PropName.SheetStyle, WorkStyle.WorkAndTumble);
            Assert.Equal(WorkStyle.WorkAndTumble, bag.GetWorkStyle(PropName.SheetStyle));

            // Y was never set, so the getter throws instead of returning a default.
            Assert.Throws<KeyNotFoundException>(() => bag.GetFloat(PropName.Y));
            bag[PropName.SheetStyle] = "Sideways";
            // A style name that WorkStyle does not define is rejected when read back, not when
            // stored.
            Assert.Throws<ArgumentException>(() => bag.GetWorkStyle(PropName.SheetStyle));
        }

        [Fact]
        public void ValuesAreLookedUpByIdref()
        {
            // Value elements may sit at any depth, here under Deep/X. Their text comes from either
            // a Value or a CalcValue attribute.
            XElement root = XElement.Parse(
                "<Root><Values><V id='w' Value='12'/><V id='c' CalcValue='5'/></Values><Deep><X><V id='d' Value='3'/></X></Deep>" +
                "<Mark><Width><FixedValue idref='w'/></Width><Height><ScaledValue CalcValue='7'/></Height></Mark></Root>");
            Assert.Equal("12", PropXML.SearchAttribute(root, "w"));
            Assert.Equal("3", PropXML.SearchAttribute(root, "d"));
            Assert.Equal("5", PropXML.SearchAttribute(root, "c"));
            Assert.Null(PropXML.SearchAttribute(root, "none"));

            var prop = new Dictionary<string, string>();
            // Width refers to id w and so resolves to 12. Height's ScaledValue has its own
            // CalcValue of 7, which is used as it stands. The dictionary keys are the child
            // element names.
            PropXML.LoadChildrenAttribute(root.Element("Mark"), new[] { "Width", "Height" }, prop);
            Assert.Equal("12", prop["Width"]);
            Assert.Equal("7", prop["Height"]);
        }

        /// <summary>
        /// The parent is 706 x 827 and the element 100 x 50. The offsets start at zero, so the
        /// result is the offset alone.
        /// </summary>
        static PointF Offset(ReferencePoint parent, ReferencePoint element)
        {
            float x = 0, y = 0;
            ConvertLocal.Offset(parent, element, new SizeF(706, 827), new SizeF(100, 50), ref x, ref y);
            return new PointF(x, y);
        }

        [Fact]
        public void OffsetsTurnAnchorsIntoTheBottomLeftCorner()
        {
            // CENTER on CENTER gives (706-100)/2 = 303 and (827-50)/2 = 388.5. TOP_RIGHT gives
            // 706-100 = 606 and 827-50 = 777. An element anchored BOTTOM_LEFT at the parent's
            // TOP_CENTER sits at 706/2 = 353, 827. A centred element at the parent's bottom-left
            // corner moves back by half its size, to -50, -25.
            Assert.Equal(new PointF(303, 388.5f), Offset(ReferencePoint.CENTER, ReferencePoint.CENTER));
            Assert.Equal(new PointF(606, 777), Offset(ReferencePoint.TOP_RIGHT, ReferencePoint.TOP_RIGHT));
            Assert.Equal(new PointF(353, 827), Offset(ReferencePoint.TOP_CENTER, ReferencePoint.BOTTOM_LEFT));
            Assert.Equal(new PointF(-50, -25), Offset(ReferencePoint.BOTTOM_LEFT, ReferencePoint.CENTER));
        }
    }
}
