using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DebugStuff;

namespace EqE_App
{
    public static partial class ML
    {
        //============================  markup to nodes

        /// <summary>
        /// Builds the node for one element and, below it, its children. Given a parent of the same
        /// element, the parent itself is filled and returned. Token elements become MyNodes,
        /// compound ones (mfrac, msup, ...) their element classes, the my_* ones the page, row,
        /// cell and comment classes; any other element becomes a stack of that name. Returns null
        /// for text, for row buttons and for a compound element missing a part.
        /// </summary>
        public static MyBase ML_FromXml_recurse(string indent, XmlNode xN, MyBase parent, bool read_only, MyTouches act,
            ref bool fixedXml, MyAttrs parentAttr, bool debug_this, ref MyBase cursor, bool set_cursor)
        {
            if (!(xN is XmlElement)) return null;
            string ele = xN.LocalName;
            MyAttrs attr = MyAttrs.GetAttribs(indent, xN);
            if (debug_this) MyDebug.DPrint(indent + "FromXml: <" + ele + attr.ToString() + ">");

            if (isNodeElement(ele))
            {
                MyBase[] nodes = tokenNodes(indent, xN, read_only, act, ref fixedXml, ref cursor);
                // a text read on its own is a stack even when it is one glyph (help rows take it apart)
                if (nodes.Length == 1 && (ele != "mtext" || parentAttr != null)) return nodes[0];
                MyStack row = new MyStack(indent, "", null, read_only);
                row._myXmlElement = "mrow_wrapper";
                foreach (MyBase n in nodes) row.myAddChild(indent, n);
                return row;
            }

            MyBase mb = null;
            bool build_children = true;
            bool delete_me = false;
            bool paren;
            if (parent != null && parent._myXmlElement == ele)
            {
                mb = parent;
            }
            else
            {
                string[] p = childParts(xN);
                switch (ele)
                {
                    case "mfrac": case "mstacked": case "msup": case "msup_nc": case "msub": case "munder": case "mover":
                    case "msubsup": case "munderover": case "mroot": case "msqrt": case "mfunc":
                        if (ele == "msqrt") { p = new[] { mrow(xN.InnerXml), kMRoot_Sqrt_xml, null }; ele = "mroot"; }
                        verifyWrapped(ref delete_me, ref p[0], ref p[1], ref p[2]);
                        switch (ele)
                        {
                            case "mfrac": mb = new MyFrac(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "mstacked": mb = new MyStacked(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "msup": mb = new MySup(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, false, debug_this); break;
                            case "msup_nc": mb = new MySup(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, true, debug_this); break;
                            case "msub": mb = new MySub(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "munder": mb = new MyUnder(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "mover": mb = new MyOver(indent, ele, p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "msubsup": mb = new MySubSup(indent, ele, p[0], p[1], p[2], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "munderover": mb = new MyUnderOver(indent, ele, p[0], p[1], p[2], read_only, act, ref delete_me, out paren, debug_this); break;
                            case "mfunc": mb = new MyFunction(indent, ele, p[0], p[1], read_only, act, attr, debug_this); break;
                            default: mb = new MyMroot(indent, "mroot", p[0], p[1], read_only, act, ref delete_me, out paren, debug_this); break;
                        }
                        if (delete_me) { fixedXml = true; return null; }
                        build_children = false;
                        break;
                    case "mtable":
                        mb = MyTable.MakeTable(indent, (XmlElement)xN, null, read_only, act, ref fixedXml, ref cursor, debug_this);
                        build_children = false;
                        break;
                    case "my_project": mb = new MyProject(indent, "xml_proj"); break;
                    case "my_page": mb = new MyPage(indent, null); break;
                    case "my_section": case "my_section_cmp": mb = new MySection(indent, ""); break;
                    case "my_eqrow": mb = new MyEqRow(indent, ""); break;
                    case "my_eqrow_cmt": mb = new MyEqRowCmt(indent, ""); break;
                    case "my_eqrow_drw": mb = new MyEqRowDrw(indent, ""); break;
                    case "my_eq_cmt": mb = new MyComment(indent, ""); break;
                    case "my_cell": mb = new MyCell(indent, null, attr.justify == eHorzAlign.invalid ? eHorzAlign.Left : attr.justify); break;
                    case "matrix_cell": mb = new MatrixCell(indent, null); break;
                    case "my_textfield": mb = new MyTextField(indent, ""); break;
                    case "my_textbox": mb = new MyTextBox(indent, null); break;
                    case "my_flt_cmt": mb = new MyFloatCmt(indent, null); break;
                    case "my_drawing": mb = new MyDrawing(indent, "", null, read_only); break;
                    case "my_wordwrap":
                        mb = new MyMultiLineStk(indent, null, new MySize(0, 0), new MySize(0, 0), null, MyColors.Clear, eHorzAlign.Left);
                        break;
                    case "my_message":
                        mb = MyMessage.makeInstance(indent, null, new MySize(6, 1), new MySize(0, 1), new FontDef(SysConst.kDef_Node_FontSize), MyColors.Clear, eHorzAlign.Left);
                        break;
                    case "my_eqlabel":
                        mb = new MyEqLabel(indent, plainText(xN), null);
                        build_children = false;
                        break;
                    case "my_row_note":
                        mb = new MyRowNote(indent, xN.InnerXml, attr.enabled);
                        build_children = false;
                        break;
                    case "my_shape":
                        MyDrawnShape shape = new MyDrawnShape(indent, null, new MyPoint_Rel(0, 0), new MyPoint_Rel(100, 100), 1, MyColors.Black);
                        shape.myShape = shapeFromName(attr.getAttr("my_shape_name"));
                        mb = shape;
                        break;
                    case "my_row_button":
                        return null;
                    default:
                        mb = new MyStack(indent, "", null, read_only, attr.stk_vert ? eStkDir.Vert_TopDown : eStkDir.Horz_LeftRight);
                        break;
                }
                if (mb == null) return null;
                mb._myXmlElement = ele;
            }

            mb.applyAttrs(indent, attr, false);
            mb._myAttr.owner = mb;
            if (attr.cursor_lt || attr.cursor_rt || attr.cursor_box)
            {
                cursor = mb;
                cursor.setCursor(indent, attr.cursor_box ? eCursorLoc.Box : attr.cursor_rt ? eCursorLoc.Right : eCursorLoc.Left);
            }

            if (build_children && mb is MyMultiLineStk mls)
            {
                // a word-wrapped stack lays its content out in rows itself
                MyArrayList<MyBase> content = new MyArrayList<MyBase>();
                foreach (XmlNode xChild in xN.ChildNodes)
                {
                    if (isNodeElement(xChild.LocalName)) { content.AddRange(tokenNodes(indent, xChild, read_only, act, ref fixedXml, ref cursor)); continue; }
                    MyBase child = ML_FromXml_recurse(indent + "    ", xChild, null, read_only, act, ref fixedXml, attr, debug_this, ref cursor, false);
                    if (child != null) content.Add(child);
                }
                mls.loadContent(indent, content);
            }
            else if (build_children)
            {
                // a cell holds its nodes itself (as it saves them): a new file's <mrow> around the box is dropped
                XmlNodeList kids = (mb is MyCell && xN.ChildNodes.Count == 1 && xN.FirstChild.LocalName == "mrow") ? xN.FirstChild.ChildNodes : xN.ChildNodes;
                foreach (XmlNode xChild in kids)
                {
                    if (xChild is XmlText && mb is MyStack stk)
                    {
                        // loose text in a row becomes one node per character
                        MyStack.CreateNodesFromStr_wrap(indent, stk, read_only, getStringForEntity(xChild.Value), "", null, act);
                        continue;
                    }
                    if (isNodeElement(xChild.LocalName))
                    {
                        foreach (MyBase n in tokenNodes(indent, xChild, read_only, act, ref fixedXml, ref cursor)) mb.myAddChild(indent, n);
                        continue;
                    }
                    MyBase child = ML_FromXml_recurse(indent + "    ", xChild, null, read_only, act, ref fixedXml, attr, debug_this, ref cursor, false);
                    if (child == null) continue;
                    mb.myAddChild(indent, child);
                    if (child is MyDrawnShape drawn && mb is MyDrawing) drawn.setmyOwner(indent, mb);
                }
            }
            if (set_cursor && cursor != null) APP.setNew_ActiveNode(indent, cursor);
            return mb;
        }

        /// <summary>
        /// A node holds one glyph: one entity, or one character. A token with several ("12",
        /// "kg", plain text in mtext) gives a node for each, with the token's element and
        /// attributes (mtext becomes mi).
        /// </summary>
        private static MyBase[] tokenNodes(string indent, XmlNode xN, bool read_only, MyTouches act, ref bool fixedXml, ref MyBase cursor)
        {
            string ele = xN.LocalName == "mtext" ? "mi" : xN.LocalName;
            // the ';' may be missing: fixXml writes a bare '&' as "@@amp"
            MatchCollection units = Regex.Matches(xN.InnerText, "@@[A-Za-z0-9_]+;?|[\\uD800-\\uDBFF][\\uDC00-\\uDFFF]|.", RegexOptions.Singleline);
            if (units.Count <= 1 && xN.LocalName != "mtext")
            {
                return new MyBase[] { MyNode.FromXml_Node(indent, new MyXml(xN.OuterXml), read_only, act, ref fixedXml, ref cursor) };
            }
            string attrs = MyAttrs.GetAttribs(indent, xN).ToString();
            MyBase[] nodes = new MyBase[Math.Max(units.Count, 1)];
            for (int i = 0; i < nodes.Length; i++)
            {
                string unit = units.Count == 0 ? " " : units[i].Value;
                nodes[i] = MyNode.FromXml_Node(indent, new MyXml(CreateXml(tokenText(unit), ele, attrs)), read_only, act, ref fixedXml, ref cursor);
            }
            return nodes;
        }

        /// <summary>
        /// The outer markup of the first three child elements, null where there is none.
        /// </summary>
        private static string[] childParts(XmlNode xN)
        {
            string[] p = new string[3];
            int i = 0;
            foreach (XmlNode c in xN.ChildNodes) { if (c is XmlElement && i < 3) p[i++] = c.OuterXml; }
            return p;
        }

        /// <summary>
        /// The shape kind for a my_shape_name such as "Rectangle" or "Tri_R".
        /// </summary>
        private static MyBase.eDrawMode_Shape shapeFromName(string name)
        {
            if (name == MyBase.DrawMode_Shape__Rect) return MyBase.eDrawMode_Shape.eRect;
            if (name == MyBase.DrawMode_Shape__Grid_noLbl || name == MyBase.DrawMode_Shape__NumLine || name == MyBase.DrawMode_Shape__NumLine_noLbl)
                return MyBase.eDrawMode_Shape.eGrid;
            return Enum.TryParse("e" + name, out MyBase.eDrawMode_Shape s) ? s : MyBase.eDrawMode_Shape.eLine;
        }

        /// <summary>
        /// Markup that is not one element (several siblings) is read inside an mrow_wrapper.
        /// </summary>
        private static XmlElement rootOf(string indent, string xml, ref bool fixedXml)
        {
            XmlElement xe = Get_XmlDocElement(indent, xml, false, true);
            if (xe == null && APP.isValid(xml))
            {
                xe = Get_XmlDocElement(indent, mrow_wrapper(xml), false, false);
                fixedXml = xe != null;
            }
            return xe;
        }

        /// <summary>
        /// The common end of every MakeFromXml: unless the wrapper is wanted, a top mrow_wrapper
        /// is kept as an ordinary row, and one around nothing reads as nothing (as "" does).
        /// </summary>
        public static MyBase MakeFromXml(string indent, XmlNode xN, MyBase parent, bool read_only, MyTouches act, ref bool fixedXml,
            bool skipVerify, ref MyBase cursor, bool debug_this = false, bool leave_wrapper = false, bool set_cursor = false)
        {
            if (xN == null) return null;
            MyBase mb = ML_FromXml_recurse(indent, xN, parent, read_only, act, ref fixedXml, null, debug_this, ref cursor, set_cursor);
            if (!leave_wrapper && mb != null && mb != parent && mb._myXmlElement == "mrow_wrapper")
            {
                if (!mb.HasChildren()) return null;
                mb._myXmlElement = "mrow";
            }
            return mb;
        }
        public static MyBase MakeFromXml(string indent, XmlNode xN, bool read_only, MyTouches act, ref bool fixedXml, bool skipVerify, bool debug_this, ref MyBase cursor)
        {
            return MakeFromXml(indent, xN, null, read_only, act, ref fixedXml, skipVerify, ref cursor, debug_this);
        }

        public static MyBase MakeFromXml(string p_indent, string xml, bool ignore_FindError = false, MyTouches myTouches = null)
        {
            bool fixedXml = false;
            return MakeFromXml(p_indent, xml, ignore_FindError, myTouches, ref fixedXml);
        }
        public static MyBase MakeFromXml(string p_indent, string xml, bool ignore_FindError, MyTouches myTouches, ref bool hasErr)
        {
            MyBase cursor = null;
            return MakeFromXml(p_indent, xml, ignore_FindError, myTouches, ref hasErr, false, false, false, ref cursor);
        }
        public static MyBase MakeFromXml(string p_indent, string xml, bool read_only, MyTouches act, ref bool fixedXml,
            bool set_cursor, bool skipVerify, bool debug_this, ref MyBase cursor, bool leave_wrapper = false)
        {
            XmlElement xe = rootOf(p_indent, xml, ref fixedXml);
            return MakeFromXml(p_indent, xe, null, read_only, act, ref fixedXml, skipVerify, ref cursor, debug_this, leave_wrapper, set_cursor);
        }
        public static MyBase MakeFromXml(string p_indent, string xml, bool relative_layout_fctr, MyBase parentMT, out bool changed)
        {
            MyBase cursor = null;
            return MakeFromXml(p_indent, xml, relative_layout_fctr, parentMT, out changed, false, false, false, ref cursor);
        }
        /// <summary>
        /// Reads the markup into parentMT when it is the same element; changed tells the markup
        /// had to be repaired to be read.
        /// </summary>
        public static MyBase MakeFromXml(string p_indent, string xml, bool relative_layout_fctr, MyBase parentMT, out bool changed,
            bool help, bool logSupress, bool indentLogs, ref MyBase cursor)
        {
            changed = false;
            XmlElement xe = rootOf(p_indent, xml, ref changed);
            return MakeFromXml(p_indent, xe, parentMT, false, null, ref changed, false, ref cursor, help && !logSupress);
        }

        public static MyBase MakeFromXml_leave_mrow_wrapper(string indent, string xml, bool read_only = false)
        {
            bool fixedXml = false;
            MyBase cursor = null;
            return MakeFromXml(indent, xml, read_only, null, ref fixedXml, false, false, false, ref cursor, true);
        }

        //============================  nodes to markup

        /// <summary>
        /// The node as markup. no_color leaves out the cell and font colours, no_marks the
        /// selection and highlight marks; innerOnly gives the children without the node's own
        /// element. Cursor marks are written only on request (eGetXml.need_cursor), on the active
        /// node.
        /// </summary>
        public static string getXml(string indent, MyBase mb, bool no_color = false, bool no_marks = false, bool innerOnly = false,
            bool no_shapes = false, bool debug_this = false)
        {
            return xmlOf(indent, mb, no_color, no_marks, innerOnly, no_shapes ? eGetXml.no_shapes : eGetXml.none, debug_this);
        }
        public static string getXml(string indent, MyBase mb, eGetXml flags, bool debug_this = false)
        {
            return xmlOf(indent, mb, false, false, false, flags, debug_this);
        }
        /// <summary>
        /// The node's content, as a row is rebuilt from its parts (SwapSides): the children of a
        /// cell or label, which build_EqRow wraps again; a row note, read back on its own, keeps
        /// its element. For html the entity text is written as the characters themselves.
        /// </summary>
        public static string getXml(string indent, MyBase mb, bool isReplace_html, bool br_Before_isHandled, bool doAssert, bool doPurge, bool? isHTML_Format)
        {
            string xml = xmlOf(indent, mb, doPurge, doPurge, !(mb is MyRowNote), eGetXml.none, false);
            if (doAssert) MyDebug.DoAssert(Get_XmlDocElement(indent, mrow_wrapper(xml), false, true) != null, "getXml: invalid xml");
            return (isReplace_html || isHTML_Format == true) ? getStringForEntity(xml) : xml;
        }
        public static string getXml(string indent, MyBase mb, bool? show_new_id, bool new_mb_from_pars, bool show_help, bool indentLogs)
        {
            return xmlOf(indent, mb, false, false, false, eGetXml.none, show_help);
        }
        public static string getXml_withDebug(string indent, MyBase mb, bool no_color, bool no_marks, bool innerOnly, bool debug_this)
        {
            return xmlOf(indent, mb, no_color, no_marks, innerOnly, eGetXml.none, debug_this);
        }
        /// <summary>
        /// The children's markup without colours; ignoreIsSelect also leaves out selection marks.
        /// </summary>
        public static string getXml_InnerXml(string indent, MyBase mb, bool ignoreIsSelect = false)
        {
            return xmlOf(indent, mb, true, ignoreIsSelect, true, eGetXml.none, false);
        }
        public static string getXml_InnerXml_w_colors(string indent, MyBase mb)
        {
            return xmlOf(indent, mb, false, false, true, eGetXml.none, false);
        }

        private static string xmlOf(string indent, MyBase mb, bool no_color, bool no_marks, bool innerOnly, eGetXml flags, bool debug_this)
        {
            if (mb == null) return "";
            bool no_shapes = (flags & eGetXml.no_shapes) != 0;
            string xml;
            if (mb is MyNode node)
            {
                string text = node.myEntity != null ? node.myEntity.getEntity() : tokenText(node.myUChar);
                string ele = isNodeElement(node._myXmlElement) ? node._myXmlElement : "mo";
                xml = innerOnly ? text : CreateXml(text, ele, attrsOf(mb, no_color, no_marks, flags));
            }
            else if (mb is MyRowButton rb) { xml = MyRowButton.getXml(indent, rb, flags, debug_this); }
            else if (mb is MyRowNote rn)
            {
                string note = MyRowNote.getXml(indent, rn, flags, debug_this);
                xml = innerOnly ? note : my_row_note(note, attrsOf(mb, no_color, no_marks, flags));
            }
            else if (mb is MyDrawnShape && no_shapes) { xml = ""; }
            else if (mb is MyComboBase cb) { xml = cb.getXml(indent, attrsOf(mb, no_color, no_marks, flags), no_color, innerOnly, no_shapes); }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (MyBase kid in mb.ChildListToArray().ForEach())
                {
                    if (!isContent(kid)) continue;
                    // the rows of a word-wrapped stack are layout only: their content is written
                    bool row = mb is MyMultiLineStk && kid is MyMultiLineTF;
                    sb.Append(xmlOf(indent + "  ", kid, no_color, no_marks, row, flags, debug_this));
                }
                string ele = APP.isValid(mb._myXmlElement) ? mb._myXmlElement : "mrow";
                xml = (innerOnly || mb is MyTableStack) ? sb.ToString() : CreateXml(sb.ToString(), ele, attrsOf(mb, no_color, no_marks, flags));
            }
            if (debug_this) MyDebug.DPrint(indent + Dynamics.NamedPtr(mb) + "  getXml: " + xml);
            return xml;
        }

        /// <summary>
        /// Buttons, bars and other controls inside a row are not part of the document; the row
        /// button stands for a closed row note.
        /// </summary>
        private static bool isContent(MyBase mb)
        {
            if (mb is MyRowButton) return true;
            return !(mb is MyDiagButton || mb is MyShapeButton || mb is MyScrollBar || mb is MyResizeBar || mb is MyGrabBar);
        }

        private static string attrsOf(MyBase mb, bool no_color, bool no_marks, eGetXml flags)
        {
            MyAttrs a = new MyAttrs(mb._myAttr, mb);
            if ((flags & eGetXml.no_shapes) == 0 && mb.NoteShapeCornerList != null && mb.NoteShapeCornerList.Count > 0)
            {
                StringBuilder ns = new StringBuilder();
                foreach (MyBase.NoteShape_corner c in mb.NoteShapeCornerList) ns.Append(c.getAttr());
                a.note_shape = ns.ToString();
            }
            string s = a.ToString(no_color, true, no_marks, no_marks);
            if ((flags & eGetXml.need_cursor) != 0 && ReferenceEquals(mb, APP.New_ActiveNode ?? APP.ActiveNode))
            {
                s += " " + (mb.WhichCursor == eCursorLoc.Box ? MyAttrs.str___my_cursor_box : mb.WhichCursor == eCursorLoc.Right ? MyAttrs.str___my_cursor_rt : MyAttrs.str___my_cursor_lt) + "=\"True\"";
            }
            return s;
        }

        //============================  reading nodes

        /// <summary>
        /// The text of every node below mb, in order; nodes collects the nodes read.
        /// </summary>
        public static string myInnerText(string indent, MyBase mb)
        {
            MyLinkedList<MyNode> nodes = null;
            return myInnerText(indent, mb, ref nodes);
        }
        public static string myInnerText(string indent, MyBase mb, ref MyLinkedList<MyNode> nodes)
        {
            if (nodes == null) nodes = new MyLinkedList<MyNode>("");
            if (mb == null) return "";
            if (mb is MyNode n)
            {
                nodes.Add(n);
                return n.myEntity != null ? n.myEntity.getStr() : (n.myUChar ?? "");
            }
            StringBuilder sb = new StringBuilder();
            foreach (MyBase kid in mb.ChildListToArray().ForEach()) { if (isContent(kid)) sb.Append(myInnerText(indent, kid, ref nodes)); }
            return sb.ToString();
        }

        /// <summary>
        /// True when nothing but empty boxes, spaces or empty rows is below mb.
        /// </summary>
        public static bool isEmpty(string indent, MyBase mb)
        {
            if (mb == null) return true;
            if (mb is MyNode n) return n.isEntity(Entity.EmptyBox) || n.isEntity(Entity.EmptySpace) || n.isEntity(Entity.script_empty);
            foreach (MyBase kid in mb.ChildListToArray().ForEach()) { if (isContent(kid) && !(kid is MyRowNote) && !(kid is MyRowButton) && !isEmpty(indent, kid)) return false; }
            return true;
        }
    }
}
