using System.Text;
using System.Xml;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// mfunc: a function name (sin, log, ...) followed by its argument, in one horizontal row. The
    /// name is one symbol the cursor does not enter; the argument is edited as usual.
    /// </summary>
    public class MyFunction : MyStack
    {
        public MyStack _fName = null;
        public MyStack _value = null;

        public MyFunction(string indent, string ele_name, string fName_xml, string val_xml, bool read_only, MyTouches act, MyAttrs attr, bool debug_this = false)
            : base(indent + "Func: ", "func", null, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
        {
            myType.SetBit(bClassType.myFunction);
            _myXmlElement = ele_name;
            if (attr != null)
            {
                _myAttr = attr;
            }

            bool erase_this = false;
            if (APP.isValid(fName_xml))
            {
                _fName = ML.MakeFromXml(indent, fName_xml, read_only, act, ref erase_this) as MyStack;
                if (_fName != null)
                {
                    _fName.SetKids_Function();
                    _fName.SetNoCursor_recur(indent);
                    myAddChild(indent, _fName, false);
                }
            }
            if (APP.isValid(val_xml))
            {
                _value = ML.MakeFromXml(indent, val_xml, read_only, act, ref erase_this) as MyStack;
                if (_value != null)
                {
                    _value.setIsLeaveEmptyBox();
                    _value.SetNoCursor(indent);
                    myAddChild(indent, _value, false);
                }
            }
            if (debug_this) DPrint(sprintf("{0}{1}  name: {2}   value: {3}", indent, namedPtr, Dynamics.NamedPtr(_fName), Dynamics.NamedPtr(_value)));
        }

        /// <summary>
        /// Inside the argument, left leaves the function; from the name, right enters the argument.
        /// </summary>
        public void getCursorOptions(string indent, MyBase _cur_cursor, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            left = right = up = down = null;
            for (MyBase mb = _cur_cursor; mb != null && mb != this; mb = mb._myParent)
            {
                if (mb == _fName && _value != null) { right = _value.GetChild_myNode(); break; }
                if (mb == mb._myParent) break;
            }
        }

        /// <summary>
        /// "sin" and "(x)" read as "sin(x)"; an argument without its own parentheses gets them.
        /// </summary>
        public bool xml2str(string indent, XmlNode xE, StringBuilder retSB, bool debug_this)
        {
            StringBuilder name = new StringBuilder();
            StringBuilder arg = new StringBuilder();
            if (xE.ChildNodes.Count > 0) EqParser.xml2Str_recur(indent, xE.ChildNodes[0], name);
            if (xE.ChildNodes.Count > 1) EqParser.xml2Str_recur(indent, xE.ChildNodes[1], arg);
            string a = arg.ToString().Trim();
            if (!(a.StartsWith("(") && a.EndsWith(")")))
            {
                a = "(" + a + ")";
            }
            retSB.Append(name.ToString().Trim() + a);
            if (debug_this) DPrint(sprintf("{0}{1}", indent, retSB.ToString()));
            return true;
        }

        /// <summary>
        /// The function counts as selected when all of its argument is.
        /// </summary>
        public bool checkSel_WholeFunc(string indent)
        {
            if (_value != null && MyStack.chkSG_ChildrenSelected(indent, _value))
            {
                setIsSelected();
                return true;
            }
            return false;
        }

        public bool checkDelete_WholeFunc(string indent)
        {
            if (_value == null || MyStack.chkSG_ChildrenDeleted(indent, _value))
            {
                setIsDeleted();
                return true;
            }
            return false;
        }
    }
}
