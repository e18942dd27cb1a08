/*
 * Chat form hooks: opening logs the form and loads the messages only if the message list control
 * exists, and the help list gets the standard items followed by one item each for contacts, Send
 * and Attach.
 */
using DebugStuff;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Chat : MyFormType
        {
            /// <summary>
            /// Opening the chat shows the latest messages; reopening does the same in doReopenStuff.
            /// </summary>
            public override void OnFormOpen(string indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}", indent, NamedPtr));
                // Loading is skipped while _myTxtMsgList is null, so nothing is filled before the
                // list control exists.
                if (_myTxtMsgList != null)
                    LoadMsgsList(indent);
            }

            public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
            {
                // The standard items go in first, so the chat's own entries come after them in the
                // help list.
                setupExtraHelp_Standard(indent, help_list);
                makeHelpItem(indent, help_list, Entity.Contacts, "Select a contact or group to chat with.");
                makeHelpItem(indent, help_list, Entity.Space, "[Send] sends the text typed in the entry line.");
                makeHelpItem(indent, help_list, Entity.FileIcon, "[Attach] adds the open file, or a file from the picker, to the message.");
            }
        }
    }
}
