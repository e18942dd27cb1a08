/*
 * Queues message-box requests as to-do entries (eToDo.eSendErrMsg) instead of opening them
 * directly. Every string overload collapses up to four strings into a list and forwards to the
 * seven-argument SendMsgBox_OK_Cancel, which fills in a default OK handler and records the
 * caller's location as the to-do key. doSendMsgBox_synced takes such a list with its handlers and
 * opens it on the top form instance. SendMsgBox_WaitForOK opens a box at once and also queues the
 * same list.
 */
using System;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App {
	public static partial class APP {
		/// <summary>
		/// Default OK handler with no side effects; the string overloads install it whenever the
		/// caller passes a null onOK.
		/// </summary>
		static public bool defaultMsg_OK(string indent) {
			return true;
		}

		/// <summary>
		/// OK handler that queues the sign-in dialog to-do before reporting success.
		/// </summary>
		static public bool defaultMsg_GoToSignin(string indent) {
			addMyToDo(indent, eToDo.eSigninDiag_atOpen);
			return true;
		}

		/// <summary>
		/// Takes prebuilt messages and queues msgs.myMsgs. Unlike the string path, a null onOK is
		/// passed on as-is and not replaced by defaultMsg_OK.
		/// </summary>
		static public void SendMsgBox_OK_Cancel(string indent, MyForms.MyErrorMsgs msgs,
				Func<string, bool> onOK = null,  Func<string, bool> onCancel = null) {
			MyDebug.DPrint_whereFrom($"{indent}'{msgs.ToString()}'");
			string key = MyDebug.getWhereFrom();
			addMyToDo(indent, eToDo.eSendErrMsg, msgs.myMsgs, onOK, onCancel, key);
        }

		static public void SendMsgBox_Startup(string indent) {
			MyForms.getTopInstance(indent).TurnMsg_Startup(indent);
		}

		static public void SendMsgBox_OK(string indent, string str) {
			// The OK-only overloads pass MyForms.MyFormType.myDoNothing_OK as the OK handler and
			// null for cancel. Null strings are dropped later, so the line count is set by how
			// many strings are given.
			SendMsgBox_OK_Cancel(indent, str, null, null, null, MyForms.MyFormType.myDoNothing_OK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1) {
			SendMsgBox_OK_Cancel(indent, str, str1, null, null, MyForms.MyFormType.myDoNothing_OK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1, string str2) {
			SendMsgBox_OK_Cancel(indent, str, str1, str2, null, MyForms.MyFormType.myDoNothing_OK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1, string str2, string str3) {
			SendMsgBox_OK_Cancel(indent, str, str1, str2, str3, MyForms.MyFormType.myDoNothing_OK, null);
		}
		/// <summary>
		/// These overloads accept a caller-supplied onOK; a null one still becomes defaultMsg_OK
		/// further down.
		/// </summary>
		static public void SendMsgBox_OK(string indent, string str, Func<string, bool> onOK) {
			SendMsgBox_OK_Cancel(indent, str, null, null, null, onOK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1, Func<string, bool> onOK) {
			SendMsgBox_OK_Cancel(indent, str, str1, null, null, onOK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1, string str2, Func<string, bool> onOK) {
			SendMsgBox_OK_Cancel(indent, str, str1, str2, null, onOK, null);
		}
		static public void SendMsgBox_OK(string indent, string str, string str1, string str2, string str3, Func<string, bool> onOK) {
			SendMsgBox_OK_Cancel(indent, str, str1, str2, str3, onOK, null);
		}

		static public void SendMsgBox_OK_Cancel(string indent, string str,
				Func<string, bool> onOK, Func<string, bool> onCancel) {
			SendMsgBox_OK_Cancel(indent, str, null, null, null, onOK, onCancel);
		}
		static public void SendMsgBox_OK_Cancel(string indent, string str, string str1,
				Func<string, bool> onOK, Func<string, bool> onCancel) {
			SendMsgBox_OK_Cancel(indent, str, str1, null, null, onOK, onCancel);
		}
		static public void SendMsgBox_OK_Cancel(string indent, string str, string str1, string str2,
				Func<string, bool> onOK, Func<string, bool> onCancel) {
			SendMsgBox_OK_Cancel(indent, str, str1, str2, null, onOK, onCancel);
		}
		/// <summary>
		/// str is always added, even when null, but null str1..str3 are skipped and later lines
		/// move up. For example ("A", null, "C", null) yields the list ["A", "C"].
		/// </summary>
		static public void SendMsgBox_OK_Cancel(string indent, string str, string str1, string str2, string str3,
				Func<string, bool> onOK, Func<string, bool> onCancel) {
			MyDebug.DPrint_whereFrom($"{indent}'{str}', '{str1}', '{str2}', '{str3}' ");
			if (onOK==null) onOK = defaultMsg_OK;
			MyArrayList<string> list = new();
			list.Add( str );
			if (str1 != null) list.Add( str1 );
			if (str2 != null) list.Add( str2 );
			if (str3 != null) list.Add( str3 );

			string key = MyDebug.getWhereFrom();	// setting toDo fence to keep msg-box on top
			addMyToDo(indent, eToDo.eSendErrMsg, list, onOK, onCancel, key);
		}

		static public void SendMsgBox_WaitForOK(string indent, string str, string? str1=null, string? str2=null, string? str3=null) {
			MyDebug.DPrint_whereFrom($"{indent}  '{str}'  '{str1}'  '{str2}'  '{str3}'");
			MyArrayList<string> list = new();
			list.Add( str );
            if (str1 != null) list.Add(str1);
            if (str2 != null) list.Add(str2);
            if (str3 != null) list.Add(str3);

			// The box opens immediately with an empty indent. The identical list is then also
			// queued below, with myDoNothing_OK as its OK handler.
			MyForms.OpenMsgBox_OKBut("", list.ToArray());

			string key = MyDebug.getWhereFrom();	// setting toDo fence to keep msg-box on top
			addMyToDo(indent, eToDo.eSendErrMsg, list, MyForms.MyFormType.myDoNothing_OK, null, key);
        }

		/// <summary>
		/// The joined text is used only for the debug print. ["A", "B"] gives "A, B", and an empty
		/// list leaves msg as "". The list array and both handlers go unchanged to the top form's
		/// doOpenMsgBox.
		/// </summary>
		static public void doSendMsgBox_synced(string indent, MyArrayList<string> list, Func<string, bool> onOk, Func<string, bool> onCancel, string whereFrom) {
			string msg = "";
			if (APP.isValid(list, 1)) {
				string del = "";
				foreach (string str in list) {
					msg = msg + del + str;
                    del = ", ";
                }
            }
			MyDebug.DPrint($"{indent}  {msg}               td._whereFrom: {whereFrom}");
			MyForms.getTopInstance(indent).doOpenMsgBox(indent, list.ToArray(), onOk, onCancel);
		}
	}
}
