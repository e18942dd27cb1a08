/*
 * Answers selection and highlight questions for drawing code, checks user-typed names, passwords
 * and file names, and keeps a family of XML clipboards that replace one another. The page-dialog
 * helpers start from the form picker's topmost dialog and step through UserSpace_VS's child list
 * to find the next dialog. Each clipboard setter calls Clr_AllClipBoards_xml before it stores its
 * value, so setting one clipboard discards what the others held. The isHighlighted and related
 * predicates compare an element by reference against the shared Selected_* and CurrentKey* state,
 * and Selected_Row_List adds membership in a multi-row selection.
 */
using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using MathNet.Numerics;
using TMA_Cloud;
using DebugStuff;

namespace EqE_App
{
	public static partial class APP
	{  

		public static MyPageDiag getTopmostPageDiag()
		{
			return MyForms.Form_Picker.getTopmostPageDiag("");
		}
		/// <summary>
		/// Finds the next MyPageDiag after the topmost one among UserSpace_VS's children, treating
		/// panelDiag.myIndex as the topmost dialog's position in that array and starting one past
		/// it. If the topmost dialog is null or not a direct child, it is returned unchanged. If no
		/// other page dialog exists, the search wraps around and lands on the topmost dialog again.
		/// </summary>
		public static MyPageDiag getNextPageDiag(string indent)
		{
			MyPageDiag panelDiag = MyForms.Form_Picker.getTopmostPageDiag(indent);
			if (panelDiag != null)
			{
				if (UserSpace_VS.ChildList().Contains(panelDiag))
				{
					int myIndex = panelDiag.myIndex;

					MyDebug.DPrint($"{indent} panel.myIndex  {myIndex} ");

					myIndex++;
					MyBase[] list = UserSpace_VS.ChildListToArray();

					int idx = myIndex;
					if (isValid(list))
					{
						// The counter only bounds the loop to list.Length steps, so each slot is
						// visited at most once even after wrapping. For example, with 4 children
						// and myIndex 3, idx starts at 4, wraps to 0, and then tries 1 and 2
						// before it would stop.
						for (int ndx = list.Length; ndx > 0; ndx--)
						{
							// Wraps to the first child once the search runs past the end of the
							// array.
							if (idx >= list.Length)
							{
								idx = 0;
							}
							MyBase child = list[idx];
							if (child is MyPageDiag mypan)
							{
								panelDiag = child as MyPageDiag;
								break;
							}
							else
							{ idx++; }
						}
					}
				}
			}
			return panelDiag;
		}

		/// <summary>
		/// Returns null when there is no topmost dialog.
		/// </summary>
		public static MyGrabBar getTopMostGrabBar()
		{
			MyPageDiag panelDiag = getTopmostPageDiag();
			if (panelDiag != null)
			{
				return panelDiag.GetChild_myGrabBar();
			}
			return null;
		}
		/// <summary>
		/// Returns null when there is no topmost dialog, or when that dialog has no current page.
		/// </summary>
		public static MyPage getTopmostMyPage()
		{
			MyPageDiag panelDiag = getTopmostPageDiag();
			if (panelDiag != null)
			{
				MyPage mypage = panelDiag?.getCurrentPage();
				if (mypage != null) 
				{ return mypage; }
			}
			return null;
		}
		/// <summary>
		/// Creates the picker lazily on Form_Picker with the cloud_my location. Later calls return
		/// the same instance, and their indent argument has no effect.
		/// </summary>
		public static MyFilePicker getFilePicker(string indent)
		{
			if (MyForms.Form_Picker._myFilePicker == null)
			{
				MyForms.Form_Picker._myFilePicker = new MyFilePicker(indent, "picker", eFileLoc.cloud_my,
											MyForms.Form_Picker.getFilePickerList());
			}
			return MyForms.Form_Picker._myFilePicker;
		}

		/// <summary>
		/// The returned value rests only on the length check: "abcd" passes, "abc" and a
		/// 13-character string fail, and null returns false.
		/// </summary>
		public static bool isValidPassword(
				// from 4 to 12, no spaces, only 52 letters, 
				// 10 decimal digts and special characters
			string password)
		{
			if (password == null) { return false; }

			bool bb = (password.Length >= 4 && password.Length <= 12);

			Global.isValid_Password(password);

			return bb;
		}
		/// <summary>
		/// Accepts 1 to 32 characters, each a letter, a digit, '.', '-' or '_'. For example, "a
		/// b.txt" fails on the space, and the empty string fails the length check.
		/// </summary>
		public static bool isValidFilename(
			string filename)
		{
			if (filename == null) { return false; }

			bool good = 1 <= filename.Length && filename.Length <= 32;
			if (!good) { return false; }

			foreach (char chr in filename)
			{
				if (!isValidNumOrDigit(chr)
				&& chr != '.' && chr != '-' && chr != '_')
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Uses the same character rule as file names, with '@' also allowed, and a length limit of
		/// 60.
		/// </summary>
		public static bool isValidNickName(
			string nickname)
		{
			if (!isValid(nickname)) { return false; }

			bool good = 1 <= nickname.Length && nickname.Length <= 60;
			if (!good) { return false; }

			foreach (char chr in nickname)
			{
				if (!isValidNumOrDigit(chr)
				&& chr != '@' && chr != '.' && chr != '_' && chr != '-')
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Uses the nickname rules but also requires at least one '@'. The exact value
		/// xCloud.kTMA_Name returns true before the length and character checks run.
		/// </summary>
		public static bool isValidUserName(
			string nickname)
		{
			if (!isValid(nickname)) { return false; }

			if (nickname == xCloud.kTMA_Name) { return true; }

			bool good = 1 <= nickname.Length && nickname.Length <= 60;
			if (!good) { return false; }

			foreach (char chr in nickname)
			{
				if (!isValidNumOrDigit(chr)
				&& chr != '@' && chr != '.' && chr != '_' && chr != '-')
				{
					return false;
				}
			}
			if (!nickname.Contains("@"))  
			{ return false; }
			return true;
		}
		/// <summary>
		/// Char.IsDigit accepts any Unicode decimal digit. A sign, decimal point or space makes the
		/// result false, so "-1" and "1.5" both fail.
		/// </summary>
		public static bool isNumber(string str)
		{
			if (!isValid(str)) { return false; }
			foreach (char ch in str)
			{
				if (!Char.IsDigit(ch)) { return false; }
			}
			return true;
		}
		/// <summary>
		/// True for a cased letter (upper or lower) or a decimal digit. Letters that have no case
		/// satisfy neither IsUpper nor IsLower, so they are rejected.
		/// </summary>
		public static bool isValidNumOrDigit(char c) 
			{ return Char.IsUpper(c) || Char.IsLower(c) || Char.IsDigit(c); }

		/// <summary>
		/// Returns str1 if it passes isValid; otherwise it returns str2 without checking it.
		/// </summary>
		public static string pickValid(string str1, string str2)
		{
			if(isValid(str1)) { return str1; }
			return str2;
		}

		public static bool isAlreadyMarkedDeleted(
			string indent, MyBase mb)
		{
			return isAlreadyMarkedDeleted_recur(indent, mb);
		}
		/// <summary>
		/// Returns true if mb or any descendant has isDeleted set. The search does not go below a
		/// view stack or logical view stack whose drawOnTop is set, although that stack's own flag
		/// still counts. Every child is visited even after a match, and mb must be non-null.
		/// </summary>
		static bool isAlreadyMarkedDeleted_recur(
			string indent, MyBase mb)
		{
			bool result = false;
			if (mb.isDeleted) { result = true; }

			if ((mb.myType.isMyView_Stk && (mb as MyView_Stk).drawOnTop)
			|| (mb.myType.isMyLogView_Stk && (mb as MyLogicalView_Stk).drawOnTop ))
			{
				MyDebug.DPrint(
					$"{indent}stop the recurse for nested selections {Dynamics.NamedPtr_rect(mb)}");
				return result;
			}
			if (mb.HasChildren())
			{
				MyBase[] child_array = mb.ChildListToArray();
				if (isValid(child_array))
				{
					foreach (MyBase child in child_array)
					{
						if (isAlreadyMarkedDeleted_recur(indent + "-   ", child))
						{
							result = true;
						}
					}
				}
			}
			return result;
		}



		/// <summary>
		/// Walks the list depth-first and gives every "mrow" element with no children an empty-box
		/// mo node. It returns true if a node was added at any depth.
		/// </summary>
		static bool fixStruct(string indent, MyLL_MyBase list)
		{
			bool result = false;
			if (list != null && list.Count > 0)
			{
				foreach (MyBase child in list)
				{
					MyDebug.DPrint($"{indent}Check: {Dynamics.NamedPtr(child)}       element: '{child._myXmlElement}'");
					if (child._myXmlElement == "mrow") 
					{
						if(child.Count == 0) 
						{
							MyDebug.DPrint($"{indent}add empty node: ");
							bool changed = false;
							MyBase emty = ML.MakeFromXml(
								indent,
								ML.mo(Entity.EmptyBox, ""),
								false, // relative_layout_fctr,
								null, // parentMT, 
								out changed);
							child.myAddChild(indent, emty);
							result = true;
						}
					}
					// This test runs after any insert, so an mrow that was just filled is also
					// descended into.
					if (child.HasChildren()) 
					{
						if (fixStruct(indent+ "    ", child.ChildList())) 
							{ result = true; }
					}

				}
			}
			return result;
		}
		/// <summary>
		/// Round-trips the XML: it builds a tree with help enabled, then serializes that tree
		/// without new ids or help. The caller gets the rebuilt string, which holds what the parser
		/// kept rather than the input text.
		/// </summary>
		public static string checkIfValidXml(string indent, string xml)
		{
			MyDebug.DPrint($"{indent}xml: '{xml}'");

			bool help = true;
			bool changed = false;
			MyBase mb = null;
			MyBase result = ML.MakeFromXml(indent,
				xml, // pasteXml, 
				relative_layout_fctr: true,
				parentMT: null,
				out changed, help: help, logSupress: false, indentLogs: false,
				ref mb);

			xml = ML.getXml(indent, result,
				show_new_id: false, new_mb_from_pars: false,
				show_help: false, indentLogs: false);

			return xml;
		}

		/// <summary>
		/// True only while no op menu is open (DD__TT_OpMenu is null) and the plain clipboard
		/// passes isValid. haveClipboardXml below ignores the menu.
		/// </summary>
		public static bool haveClipboard_Op_Xml
		{ get { return DD__TT_OpMenu==null && isValid(ClipBoard_xml);} }

		public static bool haveClipboardXml
		{ get { return isValid(ClipBoard_xml);} }
		/// <summary>
		/// A row paste is offered if any of the eqRow, comment, multiRow or drawing clipboards
		/// holds content. The shapes clipboard does not count here.
		/// </summary>
		public static bool haveClipboardRowXml
		{ get { return DD__TT_OpMenu == null && (isValid(ClipBoard_eqRow_xml)
			|| isValid(ClipBoard_Cmt_xml)
			|| isValid(ClipBoard_multiRow_xml) 
			|| isValid(ClipBoard_Drawing_xml )); } }
		public static bool haveClipboardMultiXml
		{ get { return DD__TT_OpMenu == null && isValid(ClipBoard_multiRow_xml); } }

		public static bool haveClipboardShapesXml
		{ get { return DD__TT_OpMenu == null && isValid(ClipBoard_Shapes_xml); } }

		/// <summary>
		/// Setting this clears every other clipboard and, through the default noLate argument, the
		/// late-paste value before storing. Assigning null therefore empties all of them.
		/// </summary>
		public static string ClipBoard_xml 
		{ 
			get { return ___ClipBoard_xml; } 
			set
			{
				Clr_AllClipBoards_xml("ClipBoard_xml: ");
				___ClipBoard_xml = value;
			}
		}

		/// <summary>
		/// Each clipboard setter resets this to null. Clr_RowClipBoards_xml can instead move
		/// drawing, comment or eqRow content into it.
		/// </summary>
		public static string ClpBrd_forLatePaste_xml
		{ // used to force a paste, without looking at the OS clipboard
			// to enable multi-level paste into comments
			// with the drag-dot;
			get { return ___ClpBrd_forLatePaste_xml; }
			set
			{
				if (Debug_Clipboards)
				{
					MyDebug.DPrint_whereFrom($"setting: '{value}'", MyDebug.kNoTrim);
				}
				___ClpBrd_forLatePaste_xml = value;
			}
		}

		public static string ClipBoard_Cmt_xml 
		{ get { return ___ClipBoard_Cmt_xml; } }

		/// <summary>
		/// A stored true wins. Otherwise an open op menu's isTT_InsertRowIntoCmt decides, and with
		/// no menu the result is false. Setting false therefore does not override the menu.
		/// </summary>
		public static bool InsertRowIntoComment
		{ 
			get 
			{
				if (___InsertRowIntoComment)
				{ return ___InsertRowIntoComment; }
				if (DD__TT_OpMenu != null) 
				{ return DD__TT_OpMenu.isTT_InsertRowIntoCmt; }
				return false;
			}
			set { ___InsertRowIntoComment = value;
			}
		}

		public static string ClipBoard_eqRow_xml 
		{ get { return ___ClipBoard_eqRow_xml; } }
		/// <summary>
		/// The clear runs first so it cannot wipe the flag and XML set after it. Unlike the comment
		/// and multiRow setters, this one does not copy to the system clipboard.
		/// </summary>
		public static void setClipBoard_eqRow_xml(
			string indent,
			bool insertIntoCmt, string xml)
		{
			Clr_AllClipBoards_xml(indent);
			InsertRowIntoComment = insertIntoCmt;
			___ClipBoard_eqRow_xml = xml;
			if (Debug_Clipboards)
			{
				MyDebug.DPrint_whereFrom(
					$"{indent} setting:  cmt: {insertIntoCmt}   '{xml}'");
			}
			ClpBrd_forLatePaste_xml = null;
		}

		/// <summary>
		/// Stores the mrow-wrapped XML for pasting in the app and sends the raw XML to the system
		/// clipboard when it is valid. The plain clipboard is set to xml_text_only after the clear,
		/// so haveClipboardXml is true whenever that text passes isValid.
		/// </summary>
		public static void setClipBoard_Cmt_xml(
			string indent,
			bool insertIntoCmt, string xml, string xml_text_only = "")
		{
			Clr_AllClipBoards_xml(indent);
			InsertRowIntoComment = insertIntoCmt;
			___ClipBoard_Cmt_xml = ML.mrow_wrapper(xml);
			if (Debug_Clipboards)
			{
				MyDebug.DPrint_whereFrom(
					$"{indent} setting:  cmt: {insertIntoCmt}   '{xml}'");
			}
			ClpBrd_forLatePaste_xml = null;
			___ClipBoard_xml = xml_text_only;
			if (isValid(xml))
			{
				Global.Set_SysClipboard_xml(indent, xml);
			}
		}
		public static string ClipBoard_multiRow_xml 
		{ get { return ___ClipBoard_multiRow_xml; } }
		/// <summary>
		/// The indent is passed only to the system-clipboard call; the clear uses a fixed label.
		/// </summary>
		public static void set_ClipBoard_multiRow_xml(string indent, string xml)
		{
			Clr_AllClipBoards_xml("ClipBoard_multiRow_xml: ");
			___ClipBoard_multiRow_xml = xml;
			if (Debug_Clipboards)
			{
				MyDebug.DPrint_whereFrom(
				$"setting ClipBoard_multiRow_xml: '{xml}'");
			}
			ClpBrd_forLatePaste_xml = null;
			if (isValid(xml))
			{
				Global.Set_SysClipboard_xml(indent, xml);
			}
		}


		/// <summary>
		/// Clears the other clipboards before storing. There is no system-clipboard copy.
		/// </summary>
		public static string ClipBoard_Drawing_xml 
		{ 
			get { return ___ClipBoard_Drawing_xml; }
			set
			{
				Clr_AllClipBoards_xml("ClipBoard_Drawing_xml: ");
				___ClipBoard_Drawing_xml = value;
				if (Debug_Clipboards)
				{
					MyDebug.DPrint_whereFrom($"setting: '{value}'");
				}
				ClpBrd_forLatePaste_xml = null;
			}
		}
		/// <summary>
		/// Same pattern as the drawing clipboard, with no system-clipboard copy.
		/// </summary>
		public static string ClipBoard_Shapes_xml
		{
			get { return ___ClipBoard_Shapes_xml; }
			set
			{
				Clr_AllClipBoards_xml("ClipBoard_Shapes_xml: ");
				___ClipBoard_Shapes_xml = value;
				if (Debug_Clipboards)
				{
					MyDebug.DPrint_whereFrom($"setting: '{value}'");
				}
				ClpBrd_forLatePaste_xml = null;
			}
		}

		/// <summary>
		/// Empties the five row-level clipboards and leaves the plain one alone. Drawing, comment
		/// and eqRow content moves into the late-paste value, while shapes and multiRow set it to
		/// null. The checks run in order, so the last match wins: with both drawing and eqRow set,
		/// late-paste ends up holding the eqRow XML.
		/// </summary>
		public static void Clr_RowClipBoards_xml(string indent )
		{
			if (isValid(___ClipBoard_Drawing_xml))
			{
				ClpBrd_forLatePaste_xml = ___ClipBoard_Drawing_xml; 
				___ClipBoard_Drawing_xml = null;
			}
			if (isValid(___ClipBoard_Shapes_xml))
			{ 
				ClpBrd_forLatePaste_xml = null;
				___ClipBoard_Shapes_xml = null;
			}
			if (isValid(___ClipBoard_Cmt_xml))
			{
				ClpBrd_forLatePaste_xml = ___ClipBoard_Cmt_xml;
				___ClipBoard_Cmt_xml = null;
			}
			if (isValid(___ClipBoard_eqRow_xml))
			{
				ClpBrd_forLatePaste_xml = ___ClipBoard_eqRow_xml;
				___ClipBoard_eqRow_xml = null;
			}
			if (isValid(___ClipBoard_multiRow_xml))
			{
				ClpBrd_forLatePaste_xml = null;
				___ClipBoard_multiRow_xml = null;
			}
		}

		/// <summary>
		/// With noLate true, the default, the late-paste value that Clr_RowClipBoards_xml may have
		/// just filled is wiped too. Pass false to keep it for a later paste.
		/// </summary>
		public static void Clr_AllClipBoards_xml(string indent, bool noLate = true)
		{
			Clr_RowClipBoards_xml(indent);
			if (isValid(___ClipBoard_xml))
			{
				___ClipBoard_xml = null;
				MyDebug.DPrint_whereFrom(
				$"{indent} clear ___ClipBoard_xml:          ");
			}
			if (noLate)
			{ 
				ClpBrd_forLatePaste_xml = null; 
			}
		}
		/// <summary>
		/// True when mb is either highlighted key, compared by reference. Null gives false.
		/// </summary>
		public static bool isHighlightedKey(
			string indent, MyBase mb)
		{ 
			bool result = false;
			if(mb != null)
			{
				result = (mb == CurrentKeyHighlighted
					|| mb == CurrentKeyHighlighted_1);

				if (result && Debug_Highlights)
				{
					MyBase temp ;

					temp = CurrentKeyHighlighted;
					if (temp != null)
					{
						MyDebug.DPrint($"{indent}HighLight  CurrentKeyHighlighted      : {temp.namedPtr}");
					}
					temp = CurrentKeyHighlighted_1;
					if (temp != null)
					{
						MyDebug.DPrint($"{indent}HighLight  CurrentKeyHighlighted_1    : {temp.namedPtr}");
					}
				}
			}
			return result;
		}
		public static bool isChosenKey(
			string indent, MyBase mb)
		{
			bool result = false;
			if (mb != null)
			{
				result = (mb == CurrentChosenKey);

				if (result && Debug_Highlights)
				{
					MyBase temp;
					temp = CurrentKeyHighlighted;
					if (temp != null)
					{
						MyDebug.DPrint($"{indent}HighLight  CurrentKeyHighlighted      : {temp.namedPtr}");
					}
				}
			}
			return result;
		}
		/// <summary>
		/// True when mb is the selected drawing or the selected drawing row.
		/// </summary>
		public static bool isHighlightedDrawing(string indent, MyBase mb)
		{
			bool result = false;
			if (mb != null)
			{
				if ((mb == Selected_Drawing
					|| mb == Selected_EqRowDrw))
				{
					result = true;

					if (Debug_Highlights)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_Drawing: {mb.namedPtr}");
					}
				}
			}
			return result;
		}


		public static bool isHighlightedTextBox(string indent, MyBase mb)
		{
			bool result = false;
			if (mb != null)
			{
				if ((mb == Selected_MyTextBox))
				{
					result = true;

					if (Debug_Highlights)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  TextBox: {mb.namedPtr}");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// For row elements and the element types placed in rows, finds the enclosing row of
		/// whichever kind MyBase.getNonNull picks. Membership in Selected_Row_List is checked
		/// first; otherwise the row is compared with the three single-row selections. on_row is set
		/// even when the result is false, and it stays null for other types.
		/// </summary>
		public static bool isOnHighlightedRow(string indent, MyBase mb, out MyBase on_row)
		{
			on_row = null;
			bool result = false;
			if (mb is MyCell || mb is MyEqRow || mb is MyEqRowCmt  || mb is MyRowNote
			|| mb is MyMultiLineStk || mb is MyEqLabel
			|| mb is MyDrawing || mb is MyEqRowDrw)
			{
				mb.Get_Parents(indent,out MyEqRow row, out MyEqRowCmt cmt,
							out MyEqRowDrw drw);
				on_row = MyBase.getNonNull(row, cmt, drw);
				if (on_row == null) { return false; }
				if(isValid(Selected_Row_List)
				&& Selected_Row_List.Contains(on_row))
				{
					result = true;
				}
				else 
				{
					result = (on_row == Selected_EqRow || on_row == Selected_EqRowCmt
					|| on_row == Selected_EqRowDrw);
				}
			}
			return result;
		}

		/// <summary>
		/// For a row in Selected_Row_List, bottomOnly is set when the row is not at index 0. For
		/// example, with list [A, B, C] and mb = B, the result is true and bottomOnly is true. The
		/// order of the next steps matters: the text-box check can clear the result for
		/// Selected_MyComment, and the carryover check after it can set the result again when the
		/// comment's row is selected.
		/// </summary>
		public static bool isHighlightedEqRowCmt(
			string indent, MyBase mb, out bool bottomOnly)
		{
			bottomOnly = false;
			bool result = false;
			if (mb != null)
			{
				if (mb is MyEqRowCmt || mb is MyComment)
				{
					result = (mb == Selected_EqRowCmt
						|| mb == Selected_MyComment);

					if (isValid(Selected_Row_List))
					{
						if (Selected_Row_List.Contains(mb))
						{
							result = true;

							if (Selected_Row_List.IndexOf(mb) != 0)
							{
								bottomOnly = true;
							}
						}
					}

					if (mb == Selected_MyComment)
					{
						if (mb.Get_myTextBox() != null
						|| mb.GetChild_myTextBox() != null) 
						{
							result = false; 
						}
					}
					if (mb is MyComment)  // might be carryover selection
					{
						MyEqRowCmt comment_row = mb.Get_myEqRowCmt();
						if (comment_row != null)
						{
							if((isValid(Selected_Row_List)
								&& Selected_Row_List.Contains(comment_row))
							|| comment_row == Selected_EqRowCmt)
							{
								result = true;
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// True only for a MyLabel whose equation row is in Selected_Row_List.
		/// </summary>
		public static bool isLabelOnRowList(string indent, MyBase mb)
		{
			MyEqRow row = null;
			if(mb is MyLabel)
			{
				row = mb.Get_myEqRow();
			}
			return (row != null && isValid(Selected_Row_List)
					&& Selected_Row_List.Contains(row));
		}
		/// <summary>
		/// True only for a MyCell whose equation row is in Selected_Row_List.
		/// </summary>
		public static bool isCellOnRowList(string indent, MyBase mb)
		{
			MyEqRow row = null;
			if(mb is MyCell)
			{
				row = mb.Get_myEqRow();
			}
			return (row != null && isValid(Selected_Row_List)
					&& Selected_Row_List.Contains(row));
		}
		/// <summary>
		/// True only for a MyDrawing whose drawing row is in Selected_Row_List.
		/// </summary>
		public static bool isDrawingOnRowList(string indent, MyBase mb)
		{
			MyEqRowDrw row = null;
			if(mb is MyDrawing)
			{
				row = mb.Get_myEqRowDrw();
			}
			return (row != null && isValid(Selected_Row_List)
					&& Selected_Row_List.Contains(row));
		}
		/// <summary>
		/// Uses the same bottomOnly rule as isHighlightedEqRowCmt: rows listed after index 0 set
		/// it.
		/// </summary>
		public static bool isHighlightedEqRow(
			string indent, MyBase mb, out bool bottomOnly)
		{
			bottomOnly = false;
			bool result = false;
			if (mb != null)
			{
				if (mb is MyEqRow || mb is MyEqRowCmt || mb is MyDrawing)
				{
					result = (mb == Selected_EqRow || mb == Selected_EqRowCmt
							|| mb == Selected_EqRowDrw || mb == Selected_MyComment);

					if (isValid(Selected_Row_List))
					{
						if (Selected_Row_List.Contains(mb))
						{
							result = true;

							if (Selected_Row_List.IndexOf(mb) != 0)
							{
								bottomOnly = true;
							}
						}
					}

					if (mb == Selected_MyComment)
					{
						if (mb.Get_myTextBox() != null
						|| mb.GetChild_myTextBox() != null) { result = false; }
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True for the selected stack or any of the five list-row and text-field selections. If
		/// none of these match, the keyboard's last key is checked. Each log line needs both
		/// Debug_Highlights and the local debugP.
		/// </summary>
		public static bool isHighlightedStack(
			string indent, MyBase mb)
		{
			bool result = false;
			bool debugP = false;

			if (mb != null)
			{
				result = (mb == Selected_Stack
					|| mb == Selected_ListRow_Contacts
					|| mb == Selected_ListRow_Orgs
					|| mb == Selected_ListRow_Other_1
					|| mb == Selected_ListRow_Other_2
					|| mb == Selected_ListRow_Other_3
					|| mb == Selected_TextField);

				if (!result && CurrentKeyboard != null)
				{
					result = (mb == CurrentKeyboard.lastKey);
				}

				if (result && Debug_Highlights)
				{
					MyStack wd;
					if (Selected_Stack != null)
					{
						if (Selected_Stack is MyView_Stk)
						{
							wd = Selected_Stack;
							if (debugP)
							{
								MyDebug.DPrint(
									$"{indent}HighLight  Selected_Stack             : {(wd as MyView_Stk).VS_NamedPtr}");
							}
						}
						else
						{
							wd = Selected_Stack;
							if (debugP)
							{
								MyDebug.DPrint(
									$"{indent}HighLight  Selected_Stack             : {wd.namedPtr}");
							}
						}
					}
					MyBase temp;

					temp = CurrentKeyHighlighted;
					if (debugP && temp != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  CurrentKeyHighlighted      : {temp.namedPtr}");
					}
					temp = CurrentKeyHighlighted_1;
					if (debugP && temp != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  CurrentKeyHighlighted_1    : {temp.namedPtr}");
					}
					MyView_Stk vs2;
					vs2 = Selected_ListRow_Contacts;
					if (debugP && vs2 != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_ListRow_Contacts  : {vs2.namedPtr}");
					}
					vs2 = Selected_ListRow_Orgs;
					if (debugP && vs2 != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_ListRow_Orgs      : {vs2.namedPtr}");
					}
					vs2 = Selected_ListRow_Other_1;
					if (debugP && vs2 != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_ListRow_Other_1   : {vs2.namedPtr}");
					}
					vs2 = Selected_ListRow_Other_2;
					if (debugP && vs2 != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_ListRow_Other_2   : {vs2.namedPtr}");
					}
					vs2 = Selected_ListRow_Other_3;
					if (debugP && vs2 != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_ListRow_Other_3   : {vs2.namedPtr}");
					}
					MyTextField tf = Selected_TextField;
					if (debugP && tf != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_TextField         : {tf.namedPtr}");
					}

					MyKey lk;
					lk = APP.CurrentKeyboard?.lastKey;
					if (debugP && lk != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  APP.CurrentKeyboard.lastKey: {lk.namedPtr}");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Highlights the selected button or the keyboard's last key, and outline_it mirrors the
		/// result. A locked color or lock button is always highlighted and filled: for a
		/// locked_LockButton that is not selected, all three outputs are true.
		/// </summary>
		public static bool isHighlightedButton(
			string indent, MyBase mb, out bool outline_it, out bool filled_in)
		{
			outline_it = false;
			filled_in = false;
			bool result = false;
			if (mb != null)
			{
				result = (mb == Selected_Button);
				if (!result && CurrentKeyboard != null)
				{
					result = (mb == CurrentKeyboard.lastKey);
				}
				if (mb == locked_ColorButton || mb == locked_LockButton)
				{
					filled_in = true;
					result = true;

					if (Debug_Highlights)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  locked color menu button : {mb.namedPtr}");
					}
				}

				if (result && Debug_Highlights)
				{
					MyView_Stk vs;
					vs = Selected_Button;
					if (vs != null)
					{
						MyDebug.DPrint(
							$"{indent}HighLight  Selected_Button            : {vs.namedPtr}");
					}
				}
				if (result) { outline_it = true; }
			}
			return result;
		}
		/// <summary>
		/// True when mb equals any of the four button-hold selections.
		/// </summary>
		public static bool isButtonHoldHighlightedList(MyBase mb)
		{
			bool result = false;
			if (mb != null)
			{
				result = (mb == Selected_ButtonHold);
				result = result || (mb == Selected_ButtonHold_1);
				result = result || (mb == Selected_ButtonHold_2);
				result = result || (mb == Selected_ButtonHold_3);

				if (result && Debug_Highlights)
				{
					MyDebug.DPrint(
						$"HighLight  Button: {mb.namedPtr}");
				}
			}
			return result;
		}



		/// <summary>
		/// The selected equation row counts as highlighted when no cell is selected, or when the
		/// selected cell is a balance cell. For example, with row R and a non-balance cell C
		/// selected, R returns false and C returns true. Comment and drawing rows are compared
		/// directly.
		/// </summary>
		public static bool isHighlighted( MyBase mb)
		{
			bool result = false;
			if (mb != null)
			{
				if (mb == Selected_EqRow
				&&Selected_Cell != null 
				&& Selected_Cell.isBalanceCell) 
				{
					result = true;
				}
				else 
				{
					result = ((mb == Selected_EqRow && Selected_Cell == null)
								|| mb == Selected_Cell || mb == Selected_EqRowCmt)
										|| mb == Selected_EqRowDrw;
				}


				if (result && Debug_Highlights)
				{
					MyDebug.DPrint(
						$"{Dynamics.NamedPtr("", mb)} is highlighted: ");
				}
			}
			return result;
		}
		/// <summary>
		/// Starts at -1 until a value is assigned.
		/// </summary>
		static long ___Button_DownAt = -1;
		public static long Button_DownAt
		{
			get { return ___Button_DownAt; }
			set { ___Button_DownAt = value; }
		}

		public static void setButtonForFlash(string indent, MyView_Stk vs)
		{
		}

		/// <summary>
		/// The get_set wrapper is created on first read with the argument false, and
		/// Selected_Button returns its get value.
		/// </summary>
		static get_set<MyView_Stk> ___Selected_Button_value;
		private static get_set<MyView_Stk> ___Selected_Button
		{
			get
			{
				if (___Selected_Button_value == null)
				{
					___Selected_Button_value = new get_set<MyView_Stk>(false);
				}
				return ___Selected_Button_value;
			}
		}
		public static MyView_Stk Selected_Button
		{ get { return ___Selected_Button.get; } }
	}
}
