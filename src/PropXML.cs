/*
 * Copies XML attributes and nested value references into string dictionaries for the template
 * loaders. LoadXML copies attributes wholesale, while other loaders pick listed attributes, rename
 * them with a prefix, or read values held in child elements. A child value comes from its first
 * ImposeValues element, taking CalcValue when present, or else resolving idref by a depth-first
 * search for a matching id. The per-type loaders combine these steps, and since later writes
 * overwrite earlier ones with the same key, their call order decides which value wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Founder.Brabetra.Impo.Contract;
using System.Xml.Linq;

namespace Founder.Brabetra.Impo
{
    static public class PropXML
    {
        /// <summary>
        /// Names of value elements, tried in this order; the first one present under a child is
        /// used.
        /// </summary>
        static public string[] ImposeValues = new string[] { 
            "FixedValue", 
            "ColumnGutterMargin", 
            "CompoundValue", 
            "ImposeColumnPosition", 
            "ImposeRowPosition", 
            "ImposePageHeight", 
            "ImposePageWidth", 
            "PageBleedValue", 
            "RowGutterMargin", 
            "ScaledValue", 
            "SheetElementHeightValue", 
            "SheetElementWidthValue", 
            "SheetElementXOffsetValue", 
            "SheetElementYOffsetValue",
            "ElementHeightValue",
            "ElementWidthValue"
            };
        static public void LoadXML(XNode node, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            foreach (XAttribute attri in root.Attributes())
            {
                // id is skipped; every other attribute overwrites any existing key of the same
                // name.
                if (attri.Name.ToString() != "id")
                    prop[attri.Name.ToString()] = attri.Value;
            }
            return;
        }

        static public void LoadAttributeXML(XNode node, String[] attri, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            foreach (XAttribute attris in root.Attributes())
            {
                if (attri.Contains(attris.Name.ToString()))
                    prop[attris.Name.ToString()] = attris.Value;
            }
            return;
        }

        /// <summary>
        /// Depth-first search for an element whose id equals idref, returning its Value attribute,
        /// else CalcValue, else null if none is found.
        /// </summary>
        static public string SearchAttribute(XNode node, string idref)
        {
            XElement root = (XElement)node;

            XAttribute Attri = root.Attribute("id");
            string str = null;
            // A matching element with neither attribute does not end the search; its children are
            // searched next.
            if (Attri != null && Attri.Value == idref)
            {//匹配
                if (root.Attribute("Value") != null)
                    return root.Attribute("Value").Value;
                if (root.Attribute("CalcValue") != null)
                    return root.Attribute("CalcValue").Value;
            }
            foreach (XElement child in root.Elements())
            {
                // Children with their own elements are searched recursively, and their id is
                // checked at the top of that call; a hit there stops the scan of the remaining
                // siblings.
                if (child.Elements().Count() > 0)
                {
                    str = SearchAttribute(child, idref);
                    if (str == null)
                        continue;
                    break;
                }
                Attri = child.Attribute("id");
                if (Attri != null && Attri.Value == idref)
                {
                    if (child.Attribute("Value") != null)
                        return child.Attribute("Value").Value;
                    if (child.Attribute("CalcValue") != null)
                        return child.Attribute("CalcValue").Value;
                }
            }
            return str;
        }


        static public void LoadChildrenAttribute(XNode node, String[] elementnames, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            XElement element = null;

            foreach (string type in elementnames)
            {
                foreach (string str in ImposeValues)
                {
                    // Each named child must exist under root, or this throws
                    // NullReferenceException. After this loop, element is the first match or null.
                    element = root.Element(type).Element(str);
                    if (element != null)
                        break;
                }
                if (element != null)
                {
                    // The value is stored under the element name, e.g. prop["XOffset"]; an idref
                    // is resolved by searching from this node's parent, and a failed search stores
                    // null.
                    if (element.Attribute("CalcValue") != null)
                        prop[type] = element.Attribute("CalcValue").Value;
                    else
                        prop[type] = SearchAttribute(node.Parent, element.Attribute("idref").Value);
                }
            }
        }

        static public void LoadChildrenAttributes(XNode node, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            XElement element = null;

            foreach (XElement child in root.Elements())
            {
                // JobResource attributes are copied as they are; because the Part test below is
                // separate, a JobResource child also goes through the value lookup in the else
                // branch.
                if (child.Name.ToString() == "JobResource")
                {
                    foreach (XAttribute att in child.Attributes())
                    {
                        prop[att.Name.ToString()] = att.Value;
                    }
                }
                if (child.Name.ToString() == "Part")
                {
                    XAttribute att = child.Attribute("Name");
                    // Without a Name, the Part's idref is looked up from the grandparent of node
                    // and that element's Name is used; a Part with neither attribute throws, and
                    // an unresolved one falls back to "A1".
                    if (att == null)
                    {
                        XNode tmp = SearchGutter(node.Parent.Parent, child.Attribute("idref").Value);
                        XElement tmpE = (XElement)tmp;
                        if (tmpE != null)
                            att = tmpE.Attribute("Name");
                    }
                    if (att == null)
                        prop[PropName.PART.ToString()] = "A1";
                    else
                        prop[PropName.PART.ToString()] = att.Value;
                }
                else if (child.Name.ToString() != "Parent")
                {

                    // Children other than Part and Parent store their value under their own
                    // element name, resolved as in LoadChildrenAttribute.
                    foreach (string str in ImposeValues)
                    {
                        element = child.Element(str);
                        if (element != null)
                            break;
                    }
                    if (element != null)
                    {
                        if (element.Attribute("CalcValue") != null)
                            prop[child.Name.ToString()] = element.Attribute("CalcValue").Value;
                        else
                            prop[child.Name.ToString()] = SearchAttribute(node.Parent, element.Attribute("idref").Value);
                    }
                }
            }
        }

        static public void LoadTemplateXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);
        }

        static public void LoadRenameAttributeXML(XNode node, String[] attri, String prefixattri, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            foreach (XAttribute attris in root.Attributes())
            {
                if (attri.Contains(attris.Name.ToString()))
                    prop[prefixattri + attris.Name.ToString()] = attris.Value;
            }
            return;
        }

        static public void LoadSheetXML(XNode node, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            // RootElement is required. With a Plate, Enabled and the media Width/Height come from
            // it and Paper sits under its ChildElements; without one, Enabled is "false" and
            // Width/Height come from the Paper's Stock.
            XElement tmp = root.Element("RootElement").Element("Plate");
            XElement paper;
            if (tmp != null)
            {
                LoadAttributeXML(tmp, new String[] { "Enabled" }, prop);
                LoadAttributeXML(tmp.Element("Media"), new String[] { "Width", "Height" }, prop);

                paper = tmp.Element("ChildElements").Element("Paper");
            }
            else
            {
                prop["Enabled"] = "false";

                paper = root.Element("RootElement").Element("Paper");
                LoadAttributeXML(paper.Element("Stock"), new String[] { "Width", "Height" }, prop);
            }

            // Paper attributes load before the sheet's own, so same-named sheet attributes win,
            // and both can overwrite the Width/Height read above.
            LoadXML(paper, prop);
            LoadXML(node, prop);

            // The Stock size is kept again as PaperWidth and PaperHeight, separate from Width and
            // Height.
            LoadRenameAttributeXML(paper.Element("Stock"), new String[] { "Width", "Height" }, "Paper", prop);

            // Offsets come from the XOffset and YOffset child elements of Paper, both of which
            // must exist.
            LoadChildrenAttribute(paper, new String[] { "XOffset", "YOffset" }, prop);
        }

        static public void LoadGroupXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            //Load nested 
            LoadChildrenAttribute(node, new String[] { "XOffset", "YOffset" }, prop);
        }

        static public void LoadImposeXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            XElement root = (XElement)node;
            // ImposeCreationParams is required; its attributes overwrite the impose element's own.
            XElement element = root.Element("ImposeCreationParams");
            LoadXML(element, prop);

            //Load nested 
            LoadChildrenAttribute(node, new String[] { "XOffset", "YOffset" }, prop);
        }

        static public void LoadPageXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            // Each listed child, including all four bleeds, must be present under the page.
            LoadChildrenAttribute(node, new String[] { "Width", "Height", "XOffset", "YOffset", "BottomBleed", "TopBleed", "LeftBleed", "RightBleed" }, prop);
        }

        static public void LoadFreePageXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            LoadChildrenAttribute(node, new String[] { "Width", "Height", "XOffset", "YOffset", "BottomBleed", "TopBleed", "LeftBleed", "RightBleed" }, prop);
        }

        public static void LoadPageContent(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            LoadChildrenAttributes(node, prop);
        }

        public static void LoadCrossMarkXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            LoadChildrenAttributes(node, prop);
        }
        public static void LoadMarkXML(XNode node, Dictionary<string, string> prop)
        {
            LoadXML(node, prop);

            LoadChildrenAttributes(node, prop);
        }

        /// <summary>
        /// Same traversal as SearchAttribute, but it returns the matching element itself, or null.
        /// </summary>
        static public XNode SearchGutter(XNode node, string idref)
        {
            XElement root = (XElement)node;

            XAttribute Attri = root.Attribute("id");
            XNode xml = null;
            if (Attri != null && Attri.Value == idref)
            {   //匹配 
                return node;
            }
            foreach (XElement child in root.Elements())
            {
                if (child.Elements().Count() > 0)
                {
                    xml = SearchGutter(child, idref);
                    if (xml == null)
                        continue;
                    break;
                }
                Attri = child.Attribute("id");
                if (Attri != null && Attri.Value == idref)
                {
                    return child;
                }
            }
            return xml;
        }

        static public XNode LoadGutterXML(XNode node, Dictionary<string, string> prop)
        {
            XElement root = (XElement)node;

            XNode gutter;
            // With an idref, the referenced element, found from the grandparent of node, is loaded
            // instead and returned; if none matches, LoadXML gets null and throws.
            if (root.Attribute("idref") != null)
            {
                gutter = SearchGutter(node.Parent.Parent, root.Attribute("idref").Value);
                LoadXML(gutter, prop);
                LoadChildrenAttributes(gutter, prop);
                return gutter;
            }

            LoadXML(node, prop);
            LoadChildrenAttributes(node, prop);
            return node;
        }
    }
}
