/*
 * Shared UI helpers for the app's forms: tooltip text, message boxes, per-user icon colors and
 * small factories for view and row stacks. Tooltip properties pass their lines to createToolTips,
 * so every tooltip is a fixed eight-slot string array built fresh on each read. Every message-box
 * overload fills in missing callbacks and a missing target form, then ends in doOpenMsgBox on a
 * form, usually the one returned by getTopInstance. getUserInitials chooses an icon entity from
 * the first letter of a name and asks getColors for colors. getColors caches each name's colors in
 * assignedIconList, so a name keeps the same colors on later calls. A counter behind isMouseDown
 * tracks how many presses are still held.
 */
using System;
using EqE_App;

namespace EqE_App
{

	public partial class MyForms
	{
		/// <summary>
		/// Cache for the protractor image; it stays null until ProtractorImage is first read.
		/// </summary>
		static object __ProtractorImage;
		public static object ProtractorImage {
			get { 
				// Loads lazily on first read; if getImageFrom returns null, the load is tried
				// again on the next read.
				if (__ProtractorImage == null) {
					__ProtractorImage = getImageFrom( "", "protractor.png");
				}
				return __ProtractorImage;
			}
		}


		// MARK: curListView
		public static MyControl_ListView theLastListViewTouched;




		//=====================

		// MARK: TTip
		//==============
		// TTip is the labels for  buttons
		public const string kTT_Colors = "Open row color menu.";
		public const string kTT_Hilight = "Hi-light selected symbols." ;
		public const string kTT_IPadPen = "Set for Pen-Only touches.";
		public const string kTT_Edit1 = "Turn on Free Edit Mode.";
		public const string kTT_Pan = "";
		public const string kTT_Palm = "Drag page window";
		public const string kTT_Tile = "Tile the open files.";

		// References
		public const string kTT_qwerty = "";
		public const string kTT_QWERTY = "";
		public const string kTT_Conv = "";
		public const string kTT_Units = "";
		public const string kTT_Trig = "";
		public const string kTT_Calc = "";
		public const string kTT_Chem = "";
		public const string kTT_Arrows ="";
		public const string kTT_Greek = "";
		public const string kTT_Matrix = "";
		public const string kTT_Pred = "";
		public const string kTT_Symbols = "";
		public const string kTT_ShareFiles = "The 'LiveShare' folder contains a flat list of links to other users files. The other Users set the Share checkbox on the file they wish to share. The Users put the accounts of the people to share with in the Group Contacts page in the 'LiveShare' group.";
		public const string kTT_IconButton = "This is the icon of the current Editor of the file.";
		public const string kTT_UserName = "The Verified checkbox for User Name must be set. This will senda 6 digit code to the user-name (email or txt-number).";
		public const string kTT_UserName1 = "User Names must be either an email or txt number.  This ensures that TMA gets a unique indentifier and also can be verified as a real human behind it by sending a code to validate it.";
		public const string kTT_UserName3 = " The users need not be valid here. If a user isn't created yet, TMA will create the user  with password of 'pass' and mark it not-validated. The first login attempt will  with a message that validation is required. ";
		public const string kTT_Password = "Passwords have few restrictions. Simple numbers/letters/symbols";
		public const string kTT_Nickname = "Nickname to make identification easier/simpler as part of Groups and folder names.";


		static MyRectangle originalWindowRect;


		//========== Form  stack
		static MyLinkedList<MyFormType> ___listOfForms;


		/// <summary>
		/// varable for bouncing (doItLater) -- prevents closing to soon after show AND
		/// prevents queuing up multiple messages
		/// </summary>
		static get_set<int> this___Form_CurrentStack_Index;

		//"static" var for bouncing (timer runs out after sho)
		static get_set<long> this___lastHoverTimeHandled;

		//----------- tool tips strings start here -------------------

		public static bool leave_myToolTipIsOn;//for sticky on until left
		static get_set<bool> this___myToolTipIsOn;


		/// <summary>
		/// Always returns exactly eight entries, with unused rows as empty strings, so callers can
		/// index rows 0 to 7 without a range check; kTT_EditReq depends on this for rows 0 to 3.
		/// </summary>
		public static string[] createToolTips(
			string row1, string row2 = "", string row3 = "",
			string row4 = "", string row5 = "", string row6 = "",
			string row7 = "", string row8 = "")

		{
			return new string[]{
				row1, row2, row3, row4, row5, row6, row7, row8
			};


		}


		/// <summary>
		////// ------- BUTTON GLOW STUFF -------
		/// </summary>
		public static bool isMouseDown {
			get {
				// True while at least one press is still counted, so with two overlapping presses
				// it stays true until both are released.
				return ___MouseDownCnt > 0;


			}
			// Acts as a counter, not a flag: assigning true adds one press and false removes one,
			// so each true needs a matching false or isMouseDown stays true.
			set {
				if (value) {
					___MouseDownCnt++;
					// The trace is printed only while the touch-debug switch is on.
					if (APP.Debug_EqEditTouches) {
						string msg = DebugStuff.Global.sprintf("----------------- inc MouseDownCnt: {0}", ___MouseDownCnt);
						DebugStuff.MyDebug.DPrint_whereFrom(msg,
							false);
					}
				}
				else {
					___MouseDownCnt--;


					// Clamps at zero so an extra release cannot push the count negative; without
					// this, a later press would leave isMouseDown false.
					___MouseDownCnt = Math.Max (___MouseDownCnt, 0);
					if (APP.Debug_EqEditTouches) {
						string msg = DebugStuff.Global.sprintf("----------------- dec MouseDownCnt: {0}", ___MouseDownCnt);
						DebugStuff.MyDebug.DPrint_whereFrom(msg,
							false);

					}
				}
			}
		}


		//INDENTATION ------------------

		public const string Ele__class = "class";
		public const string Type__ListView = "ListView";
		public const string Type__RichTextBox = "RichTextBox";
		public const string Type__Button = "Button";
		public const string Type__TextBox = "TextBox";
		public const string Type__Editor = "Editor";
		public const string Type__Label = "Label";
		public const string Type__Panel = "Panel";
		public const string Type__BitMap = "BitMap";
		public const string Type__TabControl = "TabControl";
		public const string Type__TabPage = "TabPage";




		//
		//_______________________________________________________
		// MARK: MyForms Functions


		//---------- regular button functions ------------ 

		/// <summary>
		/// OpenMsgBox_OKCancelBut
		/// </summary>
		/// <returns>void</returns>
		/// <param name="txts">[array of strings to put in the msg box]</param>
		/// <param name="onOK">function to call on "ok". Optional, Template provided</param>
		/// <param name="onCancel">function to call on "cancel". Optional, Template provided</param>

		public static void OpenMsgBox_OKCancelBut(string indent, string[] txts,
			Func<string,bool> onOk = null,
			Func<string,bool> onCancel = null)

		{
			// Passes the callbacks on exactly as given, including null; unlike the OKBut_CancelBut
			// overload, no defaults are filled in here.
			getTopInstance(indent).doOpenMsgBox(indent, txts, onOk, onCancel);
		}


		/// <summary>
		/// defaultOnOK
		/// onCancel
		/// These are the functions that are used on Canced or ok if not specified
		/// </summary>
		public static void defaultOnOK()
		{
			// These parameterless forms fit Action. Each gets its indent from the debug helper,
			// finds the top form and turns its message off; with no top form, the null-conditional
			// calls only print.
			var indent = DebugStuff.MyDebug.GetIndent();
			MyFormType mf = getTopInstance("");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", mf?.NamedPtr),
				false);
			mf?.TurnMsg_Off(indent);
		}
		public static void defaultOnCancel()
		{
			var indent = DebugStuff.MyDebug.GetIndent();
			MyFormType mf = getTopInstance("");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", mf?.NamedPtr),
				false);

			mf?.TurnMsg_Off(indent);
		}



		//4-6-17 new versions with indentation on every call
		public static bool defaultOnOK(string indent)
		{


			// These string-taking forms fit Func<string,bool> and return true. The Func overloads
			// below use them as their defaults, and the parameterless forms serve the Action
			// overloads.
			MyFormType mf = getTopInstance("");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", mf?.NamedPtr),
				false);
			mf?.TurnMsg_Off(indent);
			return true;

		}
		public static bool defaultOnCancel(string indent)
		{

			MyFormType mf = getTopInstance("");
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ", mf?.NamedPtr),
				false);

			mf?.TurnMsg_Off(indent);
			return true;

		}
	




		/// <summary>
		/// The onOk parameter is common to all, but should it go first or last?
		/// There are now four versions to handle plain Action for macintosh and
		/// the Func for windows -- makes the call as cllean as can be
		/// </summary>
		/// <param name="indent">Indent.</param>
		/// <param name="txts">Txts.</param>
		/// <param name="onOk">On ok.</param>
		/// <param name="onForm">on form</param>


		public static void OpenMsgBox_OKBut(string indent, string[] txts,
			MyFormType onForm = null)

		{
			// The (Action) cast is needed because a bare null converts to both Action and
			// Func<string,bool>, which would make the call ambiguous between the two four-argument
			// overloads.
			OpenMsgBox_OKBut(indent, txts, (Action)null, onForm);
		}


		public static void OpenMsgBox_OKBut(string indent, string txts,
			MyFormType onForm = null)
		{
			// Wraps the single string in a one-element array so it reuses the array path.
			OpenMsgBox_OKBut(indent, new string[] { txts }, (Action)null, onForm);
		}


		public static void OpenMsgBox_OKBut(string indent, string txts,
			Action onOk, MyFormType onForm = null)
		{
			OpenMsgBox_OKBut(indent, new string[] { txts }, onOk, onForm);
		}


		public static void OpenMsgBox_OKBut(string indent, string[] txts,
			MyFormType onForm, int seconds_delay)
		{
			// The fifth argument matches only the overload that takes a delay, so a bare null
			// needs no cast here.
			OpenMsgBox_OKBut(indent, txts, null, onForm, seconds_delay);
		}

		public static void OpenMsgBox_OKBut(string indent, string[] txts,
			Action onOk, MyFormType onForm, int seconds_delay = 0)

		{
			// The method group converts to Action, so the parameterless defaultOnOK is chosen.
			if (onOk == null) {
				onOk = defaultOnOK;
			}
			if (onForm == null) {
				// With no form given, the box opens on whatever form is on top at this moment.
				onForm = getTopInstance (indent);
			}

			DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0}Open Msg on: {1}", indent, onForm.NamedPtr));
			// The Action is wrapped in a Func that, after the caller's action runs, clears
			// isWaitingMessage on the form that hosts the box; no cancel callback is passed.
			onForm.doOpenMsgBox(indent, txts,
				(s) => {
					onOk();
					onForm.isWaitingMessage = false;
					return true;
				},
				null);

			// Post-decrement loop: a delay of 3 checks 3, 2 and 1, so it sleeps three one-second
			// steps; 0 or a negative value skips it. The calling thread is blocked for the whole
			// wait after the box opens.
			while (seconds_delay-- > 0) {
				System.Threading.Thread.Sleep (1000);
			}
		}



		/*  second ok/cancel style*/
		public static void OpenMsgBox_OKBut(string indent, string[] txts,
			Func<string,bool> onOk,
			MyFormType onForm)

		{
			// Here the method group converts to Func<string,bool>, so the string-taking default is
			// used. This path does not add the wrapper that clears isWaitingMessage.
			if (onOk == null) {
				onOk = defaultOnOK;
			}
			if (onForm == null) {
				onForm = getTopInstance (indent);
			}
			
			onForm.doOpenMsgBox(indent, txts, onOk, null);
		}


		/*  third OK AND Cancel */

		public static void OpenMsgBox_OKBut_CancelBut(string indent, string str,
			Action onOk=null, Action onCancel=null)

		{
			// Stays on the Action overloads; only the text is wrapped into an array.
			OpenMsgBox_OKBut_CancelBut(indent, new string[]{ str }, onOk, onCancel);
		}


		public static void OpenMsgBox_OKBut_CancelBut(string indent, string[] txts,
			Action onOk=null, Action onCancel=null)

		{
			// The form is captured once, so both wrappers clear isWaitingMessage on this same form
			// even if another form is on top when a button is pressed. Because the wrappers are
			// never null, the defaults in the Func overload do not apply on this path, and a null
			// Action simply does nothing.
			MyFormType form = getTopInstance (indent);
			OpenMsgBox_OKBut_CancelBut(indent, txts,
				// new converted Action to Func
				(s) => {
					onOk?.Invoke();
					form.isWaitingMessage = false;
					return true;
				},
				(s) => {
					onCancel?.Invoke();
					form.isWaitingMessage = false;
					return true;
				}
			);
		}

		public static void OpenMsgBox_OKBut_CancelBut(string indent, string str,
			Func<string,bool> onOk=null,
			Func<string,bool> onCancel=null)

		{
			// Single-string form of the Func overload; only the text is wrapped.
			OpenMsgBox_OKBut_CancelBut(indent, new string[] { str }, onOk, onCancel);
		}

		public static void OpenMsgBox_OKBut_CancelBut(string indent, string[] txts,
			Func<string,bool> onOk=null,
			Func<string,bool> onCancel=null)
		{
			// Both callbacks are filled in before the call, so doOpenMsgBox always receives
			// non-null OK and Cancel handlers from this overload.
			if (onOk == null) {
				onOk = defaultOnOK;
			}
			if (onCancel == null) {
				onCancel = defaultOnCancel;
			}
			getTopInstance(indent).doOpenMsgBox(indent, txts, onOk, onCancel);

		}

		// used to be editor specific, new one is document version
		public static MyControl_ListView Get_myListView(MyView_Stk vs)
		{
			// Returns the list view of the stack's bitmap control, or null when the stack has no
			// bitmap control; vs itself must not be null.
			if (vs.myControl_BitMap != null) {
				return vs.myControl_BitMap.myListView;
			}
			return null;
		}


		//called from MyStack and MyView_Stk (headers)

		public static MyStack setupIconForName(string indent,
			string name, string nickname, bool group = false)

		{
			MyColor back;MyColor font;

			// Only the entity and the font color are used here; the background color from getIcon
			// is dropped.
			ML.EntityPair pair = getIcon(name, nickname, out back, out font, group);
			// The stack is built first so its children exist before the font color and the fixed
			// header-button size are applied to them.
			MyStack ret = MyForms.makeStackforIcon(indent, pair);
			ret.SetChildren_FontColor(indent, font);
			ret.SetChildSingleNodeSize(indent, new MySize(SysConst.kHeaderButton_W, SysConst.kHeaderButton_H));
			return ret;


		}

		#region colors


		public static ML.EntityPair getIcon(string name, string nickname,
			out MyColor backColor, out MyColor fontColor, bool group)

		{


			/** getIcon  switches to getUserInitials call, with the new enum struct.*/
			ML.EntityPair pair = getUserInitials(name, nickname,
				                     out backColor, out fontColor, group);

			// Only the entity's hash code is logged, not the entity itself.
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("for user: {0}     ent: {1}", name, pair.GetHashCode()));
			return pair;
		}


		// numbers use the nickname; anything without a letter falls back to Z
		public static ML.EntityPair getUserInitials(string name, string nickname,
			out MyColor backColor, out MyColor fontColor, bool group)

		{
			// A name made of digits is replaced by the nickname, which is checked again; if the
			// nickname is not valid, the first character is a space and the switch falls through
			// to the default.
			if (APP.isValid (name)) {
				if (APP.isNumber (name)) {
					name = nickname;
				}
				// The first character is upper-cased, so "bob" becomes 'B', which gives B_icon and
				// uses the B counter.
				char first = APP.isValid (name) ? Char.ToUpper (name [0]) : ' ';
				// Each letter keeps its own color counter. For example, the first new "A" name
				// gets Green and the second gets Blue, while the first new "B" name also starts at
				// Green.
				switch (first) {
				case 'A': getColors (name, ref nextColor_A, out backColor, out fontColor); return Entity.A_icon;
				case 'B': getColors (name, ref nextColor_B, out backColor, out fontColor); return Entity.B_icon;
				case 'C': getColors (name, ref nextColor_C, out backColor, out fontColor); return Entity.C_icon;
				case 'D': getColors (name, ref nextColor_D, out backColor, out fontColor); return Entity.D_icon;
				case 'E': getColors (name, ref nextColor_E, out backColor, out fontColor); return Entity.E_icon;
				case 'F': getColors (name, ref nextColor_F, out backColor, out fontColor); return Entity.F_icon;
				case 'G': getColors (name, ref nextColor_G, out backColor, out fontColor); return Entity.G_icon;
				case 'H': getColors (name, ref nextColor_H, out backColor, out fontColor); return Entity.H_icon;
				case 'I': getColors (name, ref nextColor_I, out backColor, out fontColor); return Entity.I_icon;
				case 'J': getColors (name, ref nextColor_J, out backColor, out fontColor); return Entity.J_icon;
				case 'K': getColors (name, ref nextColor_K, out backColor, out fontColor); return Entity.K_icon;
				case 'L': getColors (name, ref nextColor_L, out backColor, out fontColor); return Entity.L_icon;
				case 'M': getColors (name, ref nextColor_M, out backColor, out fontColor); return Entity.M_icon;
				case 'N': getColors (name, ref nextColor_N, out backColor, out fontColor); return Entity.N_icon;
				case 'O': getColors (name, ref nextColor_O, out backColor, out fontColor); return Entity.O_icon;
				case 'P': getColors (name, ref nextColor_P, out backColor, out fontColor); return Entity.P_icon;
				case 'Q': getColors (name, ref nextColor_Q, out backColor, out fontColor); return Entity.Q_icon;
				case 'R': getColors (name, ref nextColor_R, out backColor, out fontColor); return Entity.R_icon;
				case 'S': getColors (name, ref nextColor_S, out backColor, out fontColor); return Entity.S_icon;
				case 'T': getColors (name, ref nextColor_T, out backColor, out fontColor); return Entity.T_icon;
				case 'U': getColors (name, ref nextColor_U, out backColor, out fontColor); return Entity.U_icon;
				case 'V': getColors (name, ref nextColor_V, out backColor, out fontColor); return Entity.V_icon;
				case 'W': getColors (name, ref nextColor_W, out backColor, out fontColor); return Entity.W_icon;
				case 'X': getColors (name, ref nextColor_X, out backColor, out fontColor); return Entity.X_icon;
				case 'Y': getColors (name, ref nextColor_Y, out backColor, out fontColor); return Entity.Y_icon;
				case 'Z': getColors (name, ref nextColor_Z, out backColor, out fontColor); return Entity.Z_icon;
				}
			}

			// Reached when the name is invalid or starts with anything other than A to Z, such as
			// a digit or a symbol. These cases share the Z counter but return Entity.Z rather than
			// Z_icon.
			getColors (name, ref nextColor_Z, out backColor, out fontColor);
			return Entity.Z;
		}


		#region cycledColors

		//=================================
		// Color Switch stuff

		static nameColorPairs findAssigned(string name) {
			// Linear search with exact, case-sensitive string equality; the first matching entry
			// wins.
			foreach (var nc in assignedIconList) {
				if (nc._name == name) {
					return nc;
				}
			}
			return null;
		}

		static void getColors(string name, ref int nextColor, out MyColor backColor, out MyColor fontColor) {
			// A cached name returns at once, so it keeps its first colors and the letter counter
			// does not advance. The cache is shared by all letters, so a counter only matters the
			// first time a name is seen.
			var assignedColor= findAssigned(name);
			if (assignedColor != null) {
				backColor = assignedColor._back;
				fontColor = assignedColor._font;
				return;
			}
			// The literal name "empty" gets the light list-row color for both background and font
			// instead of taking a color from the cycle.
			if (name == "empty") {
				backColor = SysConst.kDef_ListRow_BackColor_light;
				fontColor = SysConst.kDef_ListRow_BackColor_light;
			} else {
				// Post-increment: the current index picks the colors and the counter moves to the
				// next one.
				int nextIndex = nextColor++;
				switch (nextIndex) {
					case 0:
						backColor = MyColors.Green;
						fontColor = MyColors.Black;
						break;
					case 1:
						backColor = MyColors.Blue;
						fontColor = MyColors.White;
						break;
					case 2:
						backColor = MyColors.Red;
						fontColor = MyColors.White;
						break;
					case 3:
						backColor = MyColors.Orange;
						fontColor = MyColors.Black;
						break;
					case 4:
						backColor = MyColors.Purple;
						fontColor = MyColors.White;
						break;
					case 5:
						backColor = MyColors.Lawngreen;
						fontColor = MyColors.White;
						break;
					default:
						backColor = MyColors.Green;
						fontColor = MyColors.Black;
						break;
				}
				;
			}
			// Every first-time name is cached here, including "empty", so later calls for it
			// return early above.
			assignedIconList.Add( new nameColorPairs(name, backColor, fontColor));

			// Wraps the counter: after index 4 (Purple) is used the counter reaches 5, which
			// becomes 0, so the next new name for that letter gets Green again.
			nextColor = nextColor % 5;
		}


		#endregion cycled-colors
		#endregion



		/// <summary>
		/// Each read builds a new array through createToolTips; callers get a fresh copy every
		/// time.
		/// </summary>
		public static string[] kTT_FilePicker {
			get {
				return MyForms.createToolTips ("TMA's File Finder.");
			}
		}

		public static string[] kTT_Home {
			get {
				return MyForms.createToolTips ("Open Home page", "with recent files list.", "Must be logged in.");
			}
		}

		public static string[] kTT_Editor {
			get {
				return MyForms.createToolTips ("Open Editor Page.");
			}
		}
		public static string[] kTT_Contacts {
			get {
				return MyForms.createToolTips ("Open Contacts Page.");
			}
		}


		//
		public static string kTT_EditReq {
			// Joins the first four rows with single spaces into one line; the four unused rows are
			// left out.
			get {
				return
				kTT_EditReqBut [0] + " " + kTT_EditReqBut [1] + " " + kTT_EditReqBut [2] + " " + kTT_EditReqBut [3];
			}
		}

		public static string[] kTT_EditReqBut {
			get {
				return MyForms.createToolTips (
					"Files in the " + SysConst.kSeparatorStr + "LiveShare" + SysConst.kSeparatorStr + " folder allow",
					"each user to request to become Editor ",
					"by clicking this icon in the files's",
					"grab-bar in the Editor, or File Manager. ");
			}
		}

		public static string[] kTT_GrpSections {
			get {
				return MyForms.createToolTips ("Group selected rows into Sections. ", "Creates a new Letter label",
					"and re-numbers the labels.");
			}
		}
		public static string[] kTT_Download {
			get {
				return MyForms.createToolTips ("Downloads the latest ", "copies of all open",
					"shared files.");
			}
		}


		public static string[] kTT_Mouse {
			get {
				return MyForms.createToolTips ("Virtual Mouse: Typically used for", "precise cursor placement on finger",
					"touch devices. It also helps to ", "avoid cursor movement during click.");
			}
		}

		public static string[] kTT_Scroll_Horz {
			get {
				return MyForms.createToolTips ("Scroll Page contents", "Horizontal via touch drag.");
			}
		}

		public static string[] kTT_Scroll_Vert {
			get {
				return MyForms.createToolTips ("Scroll Page contents", "Vertical via touch drag.");
			}
		}

		public static string[] kTT_PDF {
			get {
				return MyForms.createToolTips ("Print to PDF.", "Internet is required.");
			}
		}



		public static string[] kTT_Cascade{
			get{return MyForms.createToolTips("Display headers only", "of the open files.");}
		}


		//_____

		public static string kCmdCtrl{
			get{ 
				// Picks the modifier shown in shortcut tooltips: "Cmd" on Mac or iOS and "Ctrl"
				// elsewhere. For example, kTT_Save reads "Save:    (Cmd-S)" on a Mac.
				if (APP.isMAC || APP.isIOS) {
					return "Cmd";
				} else
					return "Ctrl";

			}
		}



		public static string[] kTT_Hamburger {
			get {
				// This shortcut text does not use kCmdCtrl, so it shows Ctrl on every platform.
				return MyForms.createToolTips ("Main pull down menu.", "(Ctrl-M)");
			}
		}

		//TTip

		public static string[] kTT_Save {
			get {
				return MyForms.createToolTips ("Save:    (" + kCmdCtrl + "-S)", "If working offline, file will ", "be saved locally and be updated ",
					"to the cloud on the next login.");
			}
		}

		public static string[] kTT_Redo {
			get {
				return MyForms.createToolTips (
					"Redo previous Undo." + "(" + kCmdCtrl + "-Y)"); 
			}
		}


		public static string[] kTT_ZoomIn {
			get {
				return MyForms.createToolTips ("Zoom In." + "    " + "(" + kCmdCtrl + "-+)");
			}
		}

		public static string[] kTT_ZoomOut {
			get {
				// The modifier is followed by a dash and the minus key, so on Windows this reads
				// "(Ctrl--)".
				return MyForms.createToolTips ("Zoom Out." + "   " + "(" + kCmdCtrl + "--)");
			}
		}

		public static string[] kTT_ZoomReset {
			get {
				return MyForms.createToolTips ("Zoom Reset. ");
			}
		}

		public static string[] kTT_RowDec {
			get {
				return MyForms.createToolTips ("Show one less row in selected section.");
			}
		}

		public static string[] kTT_RowInc {
			get {
				return MyForms.createToolTips ("Show one more row in selected section.");
			}
		}


	
		public static string[] kTT_Shift {
			get {
				return MyForms.createToolTips ("Sets the Shift Lock", "for touch devices.");
			}
		}
		public static string[] kTT_Delete {
			get {
				return MyForms.createToolTips ("[Del] key:" + "    " + "(Delete)");
			}
		}




		public static string[] kTT_Degree {
			get {
				return MyForms.createToolTips ("[Deg/Rad]: Use Degrees or Radians for trig functions");
			}

		}

		public static string[] kTT_Escape {
			get {
				return MyForms.createToolTips ("[Esc] key:" + "    " + "(Escape)");
			}
		}

		public static string[] kTT_ReplRedLine {
			get {
				return MyForms.createToolTips ("Calculate and redline: " + "(" + kCmdCtrl + "-R)", "Red-lines selected symbols",
					"and inserts calculated results.");
			}
		}


		public static string[] kTT_Duplicate {
			get {
				return MyForms.createToolTips ("Duplicate Equation: (" + kCmdCtrl + "-D)", "Removes Red-lined symbols",
					"and inserts a new Equation", "on the next line.");
			}
		}


		public static string[] kTT_Undo {
			get {
				return MyForms.createToolTips ("Undo Last Edit." + "   " + "(" + MyForms.kCmdCtrl + "-Z)");

			}
		}

		public static string[] kTT_MultiSel {
			get {
				return MyForms.createToolTips ("Allow multiple selection", "areas for red-lining.");
			}
		}

		public static string[] kTT_ColorAns {
			get {
				return MyForms.createToolTips ("Set row color green.");
			}
		}

		public static string[] kTT_ColorGivens {
			get {
				return MyForms.createToolTips ("Set row color gray.");
			}
		}

		public static string[] kTT_Keyboard {
			get {
				return MyForms.createToolTips ("Toggle Keyboard. ");
			}
		}



	//========================================================================
		// MARK: File Mangager


		public static string[] kTT_Fs_Rename {
			get {
				return MyForms.createToolTips ("Rename File or Folder.");
			}
		}

		public static string[] kTT_Fs_Open {
			get {
				return MyForms.createToolTips ("Open selected File(s).");
			}
		}

		public static string[] kTT_Fs_Export {
			get {
				return MyForms.createToolTips ("Export File(s) to Downloads folder.");
			}
		}

		public static string[] kTT_Fs_Import {
			get {
				return MyForms.createToolTips ("Import File(s) from Downloads folder.");
			}
		}

		public static string[] kTT_Fs_NewDir {
			get {
				return MyForms.createToolTips ("New Folder.");
			}
		}

		public static string[] kTT_Fs_Copy {
			get {
				return MyForms.createToolTips ("Copy File or Folder: ("+MyForms.kCmdCtrl+"-C)");
			}
		}

		public static string[] kTT_Fs_Delete {
			get {
				return MyForms.createToolTips ("Delete File or Folder: (Del) ");
			}
		}

		public static string[] kTT_Fs_NewFile {
			get {
				return MyForms.createToolTips ("New File: ("+MyForms.kCmdCtrl+"-N)");
			}
		}

		public static string[] kTT_Fs_Paste {
			get {
				return MyForms.createToolTips ("Paste File/Folder: ("+MyForms.kCmdCtrl+"-V)");
			}
		}

		public static string[] kTT_Fs_Restore {
			get {
				return MyForms.createToolTips ("Restore selected directories and files.");
			}
		}

		public static string[] kTT_Fs_Empty {
			get {
				return MyForms.createToolTips ("Empty trash permanently.");
			}
		}

		public static string[] kTT_Fs_Trash {
			get {
				return MyForms.createToolTips ("Open the Trash folder.");
			}
		}




		public static string[] kTT_Fs_pickerDone {
			get {
				return MyForms.createToolTips ("Click here when directory is selected.");
			}
		}
		public static string[] kTT_Fs_Cancel {
			get {
				return MyForms.createToolTips ("Cancel the current create/save process.");
			}
		}

		//=========================================================================================
		// MARK: Toggle Buttons TTip


		public static void HandleVerifyCode(string indent, string user, 
			Func<string,MyFormType,bool> onGotVerifyCode, 
			Func<string,MyFormType,bool> onCancelVerifyCode, 
			MyFormType _this_) {
			/** NOTE -- 3-6-17 re-vamped for the merge */


			if (APP.isValid (user)) {
				MyLinkedList<string> list = null;
				// The parsed word count decides the case: more than one entry is refused before
				// any code is sent.
				DebugStuff.Global.ParseWords_toXml (indent, user, out list); //even if munged, this will get to the count
				if (APP.isValid (list) && list.Count > 1) {
					string[] strs = new string[]{ "Code not sent:", "Cannot verify multiple users", 
						list.Count.ToString () + " users on the list"};
					// No form is passed, so this message opens on the top form and not on _this_.
					OpenMsgBox_OKBut (indent, strs);
					return;
				} else {
					// A single entry is trimmed of surrounding whitespace before it is validated
					// and sent.
					user = DebugStuff.Global.myTrimWhiteSpace (user);
				}

				if (DebugStuff.Global.isValid_User (user)) {
					string s2;

					// A valid return value is treated as success and is passed to the to-do entry;
					// on failure, s2 supplies the reason shown to the user.
					string s = TMA_Cloud.xCloud.Send_VerifyCode (indent, user, out s2);

                    DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0} code sent: {1}", indent, s),
                        showIndent: false);
                    if (APP.isValid (s)) {
						// The callbacks are not called here; they are handed to the queued
						// eGetVerifyCode to-do together with the returned value, the user and the
						// form.
						APP.addMyToDo_v (indent, APP.eToDo.eGetVerifyCode, s, user, 
							onGotVerifyCode, onCancelVerifyCode, _this_ );
					} else {
						OpenMsgBox_OKBut (indent, new string[]{ "Code not sent:", s2, user }, _this_);
					}
				} else {
					OpenMsgBox_OKBut (indent, new string[]{ "Invalid User Name:", user }, _this_);
				}
			} else {
				OpenMsgBox_OKBut(indent, new string[] { "nothing to verify" }, _this_);
			}
		}
	
	
		//--------- Menu Event handling [S,90s] things -------

		/// <summary>
		/// The kMenuButPrefix
		/// </summary>
		public static string kMenuButPrefix { get { return "menu_but__"; } }

		public static string kRightJustifyPad{
			// Two spaces of padding on the right side.
			get{return "  ";}//the [+2] isn't exposed to touch devices -- must limit view
		}

		//_______________________________________________________________________________
		// MARK: protractor menu's tab/space constants



		public static string kIndentPad_small{ 
			get{return "  ";}
		}

		public static string kIndentPad{
			// Four spaces are used for indentation instead of a tab character.
			get{return "    ";}//note, tab is not enough
		}


		// transparency for mac or ios
		public static MyColor  transparentOr(MyColor color){
			// Mac and iOS get a clear color; every other platform keeps the color passed in.
			if (APP.isMAC || APP.isIOS) {
				return MyColors.Clear;
			} else {
				return color;
			}
		}

		public static MyColor  but_transparentOr(MyColor color){
			// Only Mac gets clear here, so on iOS button colors are kept, unlike transparentOr.
			if (APP.isMAC) {
				return MyColors.Clear;
			} else {
				return color;
			}
		}
			



		// MARK: View Stacks

		public static MyView_Stk  makeViewStack(string indent){
			// A horizontal left-to-right stack with an empty name, aligned left and centered
			// vertically.
			var stk = new MyView_Stk (indent, "", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);


			return stk;

		}
		//====== List Row stuff------------------

		public static void setupListRowStkData(string indent, MyRowStk vs, int rowNum){
			// Only stores the row number on the row stack.
			vs.myRow = rowNum;
		}


		///the main UI name, then the icon and then the name
		/// <returns>The vs icon name string.</returns>
		/// <param name="name">Name.</param>
		public static MyView_Stk makeVS_Icon_NameStr(string indent, ML.EntityPair icon, string text){
			// The icon is added before the name so it sits to the left of it; the horizontal
			// alignment is then changed from the Center used in construction to Left.
			var me = new MyView_Stk (indent, "text", null, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);
			MyStack stkIcon = makeStackforIcon (indent, icon);
			MyStack stkName = makeStackfromString (indent, text, eHorzAlign.Left);
			me.myAddChild (indent, stkIcon);
			me.myAddChild (indent, stkName);
			me.myHorzAlign = eHorzAlign.Left;
			return me;
		}

		public static MyView_Stk  makeViewStackForRow(string indent, string name_prefix, int rowNum, int width){

			// The name is the prefix plus "rvs_" plus the row, so prefix "f" and row 3 give
			// "frvs_3"; the width is fixed after construction.
			MyView_Stk vs = new MyView_Stk (indent,
				                                name_prefix+"rvs_" + rowNum.ToString (), null,
				                                true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);

			vs.Set_fixed_Width (indent, width);

			return vs;

		}


		// ---------------------------
		public static MyRowStk  makeStackForRow(string indent, string name_prefix, int rowNum, int width,
			MyControl_ListView lv ){


			// The name is the prefix plus "rs_" plus the row, for example "frs_3"; the row stack
			// also keeps the row number and the list view it belongs to.
			MyRowStk stk = new MyRowStk (indent,
				name_prefix+"rs_" + rowNum.ToString (), rowNum, lv,
				null); 

			stk.Set_fixed_Width (indent, width);

			return stk;

		}

		//  This page has a wall a text-strings that work in different areas
		// 1 OLD controls
		// 2 withOUT MyBurron Toggles
		// 3 with MyBurron Toggles
		// 4 MyStack based controls. 

		public static MyStack makeStackforIcon(string indent, string icon_str){
			// Returns null when no entity is found for the icon string, so callers must handle a
			// null stack.
			ML.EntityPair pair = MyForms.getEntityForIcon (indent, icon_str);
			if (pair != null) {
				return MyForms.makeStackforIcon (indent, pair);
			}
			return null;

		}

	}

}


/// <summary>
/// One cached color assignment per name, kept in assignedIconList and looked up by exact name in
/// findAssigned.
/// </summary>
class nameColorPairs {
	public string _name;
	public MyColor _back;
	public MyColor _font;

	public nameColorPairs(string name, MyColor back, MyColor font) {
		this._name = name;
		this._back = back;
		this._font = font;
	}
}
