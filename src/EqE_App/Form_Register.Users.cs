using System.Linq;
using DebugStuff;
using TMA_Cloud;
using static TMA_Cloud.CloudML;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Register : MyFormType
        {
            /// <summary>Side of the square mark and can-edit buttons of a user row.</summary>
            private static int icon_WH => SysConst.kContacts_ListRow_H;

            /// <summary>The user's own group the Files ("My Accounts") list manages (the tips' [ NickName:Files ]).</summary>
            public const string kFilesGroupName = "Files";

            /// <summary>
            /// Takes the signed-in user's Files group from the user's groups (Get_Groups), creating
            /// it first when the user has none yet.
            /// </summary>
            public static void getFilesGroup(string indent)
            {
                string user = MyCntx.Current_Login.UserName;
                if (MyFile_Group?.owner == user) return;
                MyGroup owned() => xCloud.Get_MyGroups_List(indent, user, out _).ToArray().FirstOrDefault(g => g.dirName == kFilesGroupName);
                MyFile_Group = owned();
                if (MyFile_Group == null && xCloud.Add_GroupName(indent, kFilesGroupName, out _, out _))
                    MyFile_Group = owned();
            }

            /// <summary>
            /// Fetches the LiveShare contacts and the users of the current files group; a list
            /// stays null when its fetch fails.
            /// </summary>
            public static void getContacts_Both(string indent)
            {
                MyContacts_ShareFiles = xCloud.Get_AllContacts(indent, out string err);
                if (MyContacts_ShareFiles == null) MyDebug.DPrint($"{indent}LiveShare contacts: {err}");
                MyContacts_FilesGrp = new MyLinkedList<MyGroupContact>("");
                getFilesGroup(indent);
                if (MyFile_Group != null)
                {
                    MyContacts_FilesGrp = xCloud.GetUsersInGroup(indent, MyFile_Group, out err);
                    if (MyContacts_FilesGrp == null) MyDebug.DPrint($"{indent}Files group users: {err}");
                }
            }

            /// <summary>
            /// Loads the users of the current list (LiveShare contacts, or the files group's users)
            /// from the cloud and shows one row per user: mark button, name, and for a group the
            /// can-edit button; the wait message shown meanwhile is taken down.
            /// </summary>
            public static void cldReload_UserList(string indent)
            {
                getContacts_Both(indent);
                myUserList_Data = (current_group_is_sharefile ? MyContacts_ShareFiles : MyContacts_FilesGrp) ?? new MyLinkedList<MyGroupContact>("");
                if (_myUser_List == null) return;

                _myUser_List.clrRowData(indent);
                MyLinkedList<MyRowStk> rows = new MyLinkedList<MyRowStk>("");
                int row = 0;
                foreach (MyGroupContact contact in myUserList_Data)
                {
                    MyRowStk rs = makeStackForRow(indent, "user_", row, _myUser_List.myW, _myUser_List);
                    rs.myAddChild(indent, MakeMarkedButton(indent, false, icon_WH));
                    MyStack name = makeStackfromString(indent, contact._user_name + contact.getDisplayNickname(), eHorzAlign.Left);
                    name.SetChildren_FontSize(indent, SysConst.kContacts_List_FontSize);
                    rs.myAddChild(indent, name);
                    if (!current_group_is_sharefile)
                        rs.myAddChild(indent, MakeCanEditButton(indent, contact._can_edit, icon_WH));
                    setupListRowStkData(indent, rs, row);
                    _myUser_List.setRowData_logical(indent, rs, row++, contact);
                    rows.Add(rs);
                }
                _myUser_List.LoadListData(indent, "User_List", rows, _this_);

                _myLabel_1.myText = current_group_is_sharefile ? "LiveShare users" : (MyFile_Group?.dirName ?? "Users");
                refreshMiddle_Panel(indent);
                // a "Please Wait" left by an add or delete goes; a box waiting for OK stays
                if (!_this_.isWaitingMessage) _this_.TurnMsg_Off(indent);
            }

            /// <summary>
            /// The square button showing whether the row's user may edit the group's folder;
            /// clicking it flips the permission (canEditCB).
            /// </summary>
            public static MyDiagButton MakeCanEditButton(string indent, bool canEdit, int height)
            {
                return MakeIconButton(indent, canEdit ? Entity.CheckboxFilled : Entity.CheckboxEmpty, "CanEditBut", height, canEditCB, eDiagCheckBoxType.Editor);
            }

            /// <summary>A square icon button of a user row, height on both sides, that calls onDown when pressed.</summary>
            static MyDiagButton MakeIconButton(string indent, ML.EntityPair entity, string name, int height, System.Func<object, eKeyBehavior> onDown, eDiagCheckBoxType type)
            {
                MyDiagButton but = new MyDiagButton(indent, new MyXml(ML.mo(entity, "")), name, new MyRectangle((float)height, (float)height), new MyTouches(onDown, MyButton.Button_Down, null));
                but.SetChildren_FontSize(indent, SysConst.kPicker_Time_FontSize);
                but._myBackgroundColor = null;
                but.ButtonType = type;
                return but;
            }

            /// <summary>
            /// The first ten LiveShare contacts, as shown in the share button's tip.
            /// </summary>
            public static string[] getTopOfShareFile_List()
            {
                return MyContacts_ShareFiles?.ToArray().Take(10).Select(c => c._user_name + c.getDisplayNickname()).ToArray() ?? new string[0];
            }
        }

        public partial class Form_Signin : MyFormType
        {
            /// <summary>
            /// Shows a login step (for example a retry) on the signing-in panel.
            /// </summary>
            public static void changeLoginMsg(string indent, string msg)
            {
                addProgressMsg(indent, kMsg_LoginAndSync, msg);
            }
        }
    }
}
