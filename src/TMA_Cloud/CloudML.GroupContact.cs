/*
 * Parses an XML list of group contacts into MyGroupContact objects, which it appends to a list the
 * caller supplies, and defines equality and display for those contacts. ParseGroupContacts parses
 * the root element and splits it into one XML string per object entry. It re-parses each string,
 * reads its typed child elements into locals and then builds one contact from them. Equals matches
 * on group id and user name, EqualName on user name only, and ToString prints the id in hex.
 */
using System.Xml;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using EqE_App;
using DebugStuff;
using static DebugStuff.Global;

namespace TMA_Cloud
{
    public partial
    class CloudML
    {
        /// <summary>
        /// Unknown is the first member, so it is the enum's default value 0.
        /// </summary>
        public enum ePlanType { Unknown, Individual_Monthly, Individual_Annual, Family_Monthly, Family_Annual };
        public partial class MyGroupContact
        {
            /// <summary>
            /// Returns true for null or empty input and for any root that parses, even a non-list
            /// one. It returns false only when the root is missing or has no children. Contacts are
            /// appended, and the list is never cleared.
            /// </summary>
            public static bool ParseGroupContacts(string indent, string contacts_xml, MyLinkedList<CloudML.MyGroupContact> too_list)
            {
                // too_list:   OUTPUT From the xml in contacts_xml
                if (contacts_xml == null || contacts_xml == "")
                {
                    MyDebug.DPrint(sprintf("{0}invalid contact string: {1}", indent, contacts_xml));
                    // Empty input counts as success with nothing added to the list.
                    return true;
                }
                else
                {
                    var xml_root = Get_XmlDocElement(indent, contacts_xml);
                    if (xml_root == null || !xml_root.HasChildNodes)
                    {
                        MyDebug.DPrint(sprintf("{0}expect at least one child here            msg: '{1}'",
                                    indent, contacts_xml));
                        return false;
                    }
                    // Always true at this point, because the check above already returned when
                    // there were no children.
                    if (xml_root.HasChildNodes)
                    {
                        if (xml_root.LocalName == Ele__list)
                        {
                            // Each returned string is the XML of one object entry, and it is
                            // parsed again below.
                            var cs = xCloud.BuildStrsFromListOf(indent, Ele__obj, xml_root);
                            foreach (var c in cs)
                            {
                                // These defaults are kept when an element is absent or empty,
                                // since childless elements are skipped below.
                                long _longx = 0;
                                uint _intx = 0;
                                string _namex = "";
                                string _miscx = "";
                                string _misc1x = "";
                                bool _boolx = false;
                                string _imagex = "";
                                var cld = Get_XmlDocElement(indent, c);
                                foreach (var sub in cld)
                                {
                                    if (((XmlNode)sub).HasChildNodes)
                                    {
                                        switch (((XmlNode)sub).LocalName)
                                        {
                                            // Convert throws on bad text, and nothing here catches
                                            // it. For example, "-1" in the int element throws
                                            // OverflowException for UInt32.
                                            case Ele__long: _longx = Convert.ToInt64(((XmlNode)sub).InnerText); break;
                                            case Ele__int: _intx = Convert.ToUInt32(((XmlNode)sub).InnerText); break;
                                            case Ele__name: _namex = ((XmlNode)sub).InnerText; break;
                                            case Ele__misc: _miscx = ((XmlNode)sub).InnerText; break;
                                            case Ele__misc1: _misc1x = ((XmlNode)sub).InnerText; break;
                                            case Ele__bool: _boolx = Convert.ToBoolean(((XmlNode)sub).InnerText); break;
                                            case Ele__image:
                                                // Decoding then re-encoding rejects invalid base64
                                                // with a FormatException and yields canonical
                                                // base64, without the whitespace that the decoder
                                                // ignores.
                                                if (APP.isValid(((XmlNode)sub).InnerText)) // The client will send an empty image if it can't find one.
                                                    _imagex = Convert.ToBase64String(Convert.FromBase64String(((XmlNode)sub).InnerText));
                                                break;
                                        }
                                    }
                                }
                                // Adds one contact per object entry, even when every field was
                                // missing.
                                too_list.Add(new MyGroupContact(_longx, _namex, _intx, _misc1x, _boolx, _imagex, ""));
                                MyDebug.DPrint(sprintf("{0}contact: {1}",
                                            indent, too_list.Last().ToString()));
                            }
                            // END: for(+ each contact in list)
                        }
                        else
                        {
                            // A non-list root is only logged: no contacts are added, and the
                            // method still returns true.
                            MyDebug.DPrint(sprintf("{0}invalid contact string: {1}", indent, xml_root.LocalName));
                        }
                    }
                    return true;
                }
            }
            /// <summary>
            /// Two contacts are equal when both group id and user name match. Null or another
            /// type is never equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (obj is MyGroupContact && ((MyGroupContact)obj)._groupID == this._groupID &&
                        ((MyGroupContact)obj)._user_name == this._user_name);
            }
            /// <summary>
            /// Compares user names only, so contacts in different groups can match. A null argument
            /// throws NullReferenceException.
            /// </summary>
            public bool EqualName(MyGroupContact obj)
            {
                return (obj._user_name == this._user_name);
            }
            public string ToString()
            {
                // The id prints as eight lowercase hex digits, so group id 255 shows as
                // "000000ff".
                return sprintf(
                        "{0:x8}  {1}   {2}   canEdit: {3}",
                        this._groupID,
                        this._user_name,
                        this._nickname,
                        this._can_edit);
            }
        }
    }
}
