using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Xml.Linq;
using CoreGraphics;
using DebugStuff;
using EqE_App;
using static System.Math;
using static EqE_App.APP;
using CGRect = CoreGraphics.CGRect;
using Path = System.IO.Path;
using System.Drawing;

namespace EqE_App
{
	public static partial class APP
    {
		#region delay publics
		/// <summary>
		/// The wrapper is built on first read with an initial value of false, so isCursorEnabled
		/// reads false until a setter call changes it.
		/// </summary>
		private static get_set<bool> ___isCursorEnabled
		{
			get { return this___isCursorEnabled ?? (this___isCursorEnabled = new get_set<bool>(false)); }
		}
		public static bool isCursorEnabled => ___isCursorEnabled.get;
		/// <summary>
		/// The indent is passed on to get_set.set, and the bool that call returns is handed back to
		/// the caller.
		/// </summary>
		public static bool setisCursorEnabled(string indent, bool t) => ___isCursorEnabled.set(indent, t);

		private static get_set<bool> ___isCursorOn
		{
			// Unlike isCursorEnabled, this wrapper is built with get_set<bool>.kDontDebugThis
			// instead of an initial bool.
			get { return this___isCursorOn ?? (this___isCursorOn = new get_set<bool>(get_set<bool>.kDontDebugThis)); }
		}
		public static bool isCursorOn => ___isCursorOn.get;
		public static bool setisCursorOn(string indent, bool t) => ___isCursorOn.set(indent, t);
		/// <summary>
		/// Built with the parameterless get_set constructor, and the same holds for
		/// AfterDoneWithInitialization below.
		/// </summary>
		private static get_set<bool> ___Initialized
		{
			get { return this___Initialized ?? (this___Initialized = new get_set<bool>()); }
		}
		public static bool Initialized => ___Initialized.get;
		public static bool setInitialized(string indent, bool t) => ___Initialized.set(indent, t);
		private static get_set<bool> ___AfterDoneWithInitialization
		{
			get { return this___AfterDoneWithInitialization ?? (this___AfterDoneWithInitialization = new get_set<bool>()); }
		}
		public static bool AfterDoneWithInitialization => ___AfterDoneWithInitialization.get;
		/// <summary>
		/// Init_Main sets this flag to true as its very last step.
		/// </summary>
		public static bool setAfterDoneWithInitialization(string indent, bool t) => ___AfterDoneWithInitialization.set(indent, t);

		/// <summary>
		/// The getter creates a default MySize whenever the backing field is null, so a null
		/// assigned through the setter is replaced by a fresh MySize on the next read.
		/// </summary>
		public static MySize MyCurrentWindowSize
		{
			get { return ___MyCurrentWindowSize??(___MyCurrentWindowSize= new MySize()); }
			set { ___MyCurrentWindowSize = value; }
		}
		/// <summary>
		/// A null argument is replaced by a default MySize before it is logged and stored, so this
		/// path never stores null.
		/// </summary>
		public static void setMyCurrentWindowSize(string indent, MySize t)
		{
            if (t == null)
            {
                t = new MySize();
            }
			MyDebug.DPrint_whereFrom($"{indent} setMyCurrentWindowSize: {t} ");
			MyDebug.DPrint_Output($"{indent} setMyCurrentWindowSize: {t} ");
			MyCurrentWindowSize = t;
		}

		/// <summary>
		/// Logs the target stack, TopLevel_VS and its child count, then has _VS_ run
		/// DoSyncRefreshAdd with no extra argument.
		/// </summary>
		public static void LoadPhysViews(string indent, MyView_Stk _VS_, MyView_Stk view_to_add = null)
		{
			MyDebug.DPrint_whereFrom($"{indent} LoadPhysViews: {_VS_.NamedPtr()}  <<<<  {view_to_add.NamedPtr()}      {TopLevel_VS.NamedPtr()}   child.count: {TopLevel_VS.ChildList().Count}");

			_VS_.DoSyncRefreshAdd(indent, null);
		}
#endregion

        /// <summary>
        /// Each read returns a new MyPoint at the origin (0, 0).
        /// </summary>
        public static MyPoint TopLeft_EditorWindow
        {
            get { return new MyPoint(0, 0); }
        }

        /// <summary>
        /// The setter saves the old page name before it assigns the new index, so the log line
        /// shows both. For example, changing from 0 to 2 prints "Setting Current_Page_2 prev
        /// Current_Page_0".
        /// </summary>
        public static int CurrentPageIdx
		{
			get { return ___CurrentPageIdx; }
			set {string prev= CurrentPage_NamedPtr; ___CurrentPageIdx = value;
                MyDebug.DPrint($"Setting {CurrentPage_NamedPtr}      prev {prev}"); }
		}

		public static string CurrentPage_NamedPtr => $"Current_Page_{CurrentPageIdx}";

        /// <summary>
        /// Sets which page is the top-level stack and makes the single shared physical view
        /// visible. where_from is used only in the log line.
        /// </summary>
        public static void SetMainPage(MyView_Stk_Page page, int where_from)
		{
			TopLevel_VS = page;
			MyDebug.DPrint($"where_from {where_from}     TopLevel_VS:  {TopLevel_VS.NamedPtr()}");

			MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Hidden = false;
		}

		#region setMyEq extensions
		/// <summary>
		/// Changes only the index, without displaying anything, and returns the previous index so
		/// the caller can restore it.
		/// </summary>
		public static int Set_CurPageIdx_Loading(string indent, int which_page)
		{
			int save = CurrentPageIdx;
			CurrentPageIdx = which_page;

			MyDebug.DPrint($"{indent}Load page-{CurrentPageIdx}     NOT displayed here");
			return save;
		}

		/// <summary>
		/// A page of -1 keeps the current page index, and any other value switches to that page
		/// first. In both cases UserSpace_VS is then restyled.
		/// </summary>
		public static void LoadBars_sv(int which_page)
		{
			string indent = MyDebug.GetIndent();

			if(which_page != -1)
			{
				Set_CurPageIdx_Loading(indent, which_page);
			}
			else
			{
				int save = CurrentPageIdx;
			}


			// Turns off the border on all four sides of the user space.
			UserSpace_VS.setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);

			UserSpace_VS.drawOnTop = false;
			UserSpace_VS._myBackgroundColor = SysConst.kDef_Dialog_BackColor;

			// The user space is set to stretch horizontally after its colors are applied.
			UserSpace_VS.setIsStretched_h();

		}

        #endregion

        #region setMyEq extensions
        /// <summary>
        /// Invalid input is returned unchanged. Otherwise every newline and carriage return is
        /// removed, not only leading ones. Then leading spaces are trimmed, followed by leading
        /// tabs, one pass each.
        /// </summary>
        public static string clearLeadingWhiteSpace(string s)
        {
            if (!isValid(s))
                return s;


            return s.Replace("\n", "").Replace("\r", "").TrimStart(' ').TrimStart('\t');
        }
        #endregion


        #region setMyEq extensions
        /// <summary>
        /// These three attribute strings are built once through MyAttrs and cached in their backing
        /// fields: centre justification, vertical stacking and the inserted flag.
        /// </summary>
        private static string center
        {
            get { return ___center ??(___center= MyAttrs.attr___my_justify(eHorzAlign.Center, "")); }
        }

        private static string vert
        {
            get { return ___vert ??(___vert = MyAttrs.attr___my_stk_vert(true)); }
        }
        private static string color
        {
            get { return ___color??(___color = MyAttrs.attr___my_inserted(true)); }
        }

        #endregion


		#region setMyEq extensions
		/// <summary>
		/// Walks the queue and removes pending eSetButton_Connected entries whose flag is true,
		/// then queues a new entry with true. Connected and disconnected requests share one eToDo
		/// value and differ only by _myB.
		/// </summary>
		public static void SetButton_Connected(string indent)
        {
            for (int i = 0; i < ToDoSync_FIFO.Count; i++)
            {
                MyToDo thisToDo = ToDoSync_FIFO.AtIndex(i);

                if (thisToDo != null && thisToDo._myToDo == eToDo.eSetButton_Connected)
                {
                    if (thisToDo._myB == true)
                    {
                        MyDebug.DPrint($"{indent}eToDo.SetButton_Connected false  XXXXXXXXX Removed");
                        ToDoSync_FIFO.RemoveAt(i);
                    }
                }
            }
            addMyToDo(indent, eToDo.eSetButton_Connected, null, true);
        }
        /// <summary>
        /// Works on an array snapshot of the queue so that Remove calls do not disturb the loop. It
        /// removes pending entries flagged false, then queues a new one with false.
        /// </summary>
        public static void SetButton_Disconnected(string indent)
        {

            MyToDo[] thisToDo_arr = ToDoSync_FIFO.ToArray();
            foreach (MyToDo thisToDo in thisToDo_arr)
            {
                if (thisToDo != null && thisToDo._myToDo == eToDo.eSetButton_Connected)
                {
                    if (thisToDo._myB == false)
                    {
                        MyDebug.DPrint($"{indent}eToDo.SetButton_Disconnected false  XXXXXXXXX Removedd");
                        ToDoSync_FIFO.Remove(thisToDo);
                    }
                }
            }
            addMyToDo(indent, eToDo.eSetButton_Connected, null, false);
        }

		#endregion


        #region setMyEq extensions
        /// <summary>
        /// Removes every eDoNothing entry, working from an array snapshot. Any exception is dumped,
        /// and the rest of the pass is skipped.
        /// </summary>
        public static void clr_DoNothings(string indent)
        {
            MyToDo[] sys_arr = ToDoSync_FIFO.ToArray();
            try
            {
                if (sys_arr != null && sys_arr.Length != 0)
                {
                    for (int i = 0; i < sys_arr.Length; i++)
                    {
                        MyToDo thisToDo = sys_arr[i];
                        if (thisToDo._myToDo == eToDo.eDoNothing)
                        {
                            ToDoSync_FIFO.Remove(thisToDo);
                        }
                    }
                }
            }catch(Exception ex)
            {
                DebugStuff.Global.DumpException(ex,"");
            }
        }
        #endregion


        #region setMyEq extensions
        /// <summary>
        /// Runs startup. The setup steps inside the try block may fail and are only dumped. After
        /// that, painting is re-enabled, the global ready flag is raised and
        /// AfterDoneWithInitialization is set. The method returns 0 on every path.
        /// </summary>
        public static int Init_Main(MyMainWindow _this_)
        {
            string indent = MyDebug.GetIndent();
            try
            {
                MyDebug.DPrint($"starting  w:h {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight}");
                _this_.Title = kTMATitle;
                // When Restarting is true, this branch only writes a log line.
                if (Restarting)
                {
                    MyDebug.DPrint($"{indent}   time for Build_MainMenu()");

                }

                // The value is discarded, so the read matters only through any side effects of the
                // MyWidth getter.
                _ = MyMainWindow.MyWidth;

                #region NavBar

                MyDebug.DPrint($"{indent}NavBar:      time from start: {MyClk.CurrentRunTime_str()}");

                #endregion

                #region MainWindow MainPage Calls LoadBars_sv /LoadPageToPanel_disp()
                // Selects page 0 as the current page and applies the UserSpace_VS styling.
                LoadBars_sv(0);
                #endregion

                MyDebug.DPrint($"done with setup");
            }
            catch (Exception ex)
            {
                DebugStuff.Global.DumpException(ex,"");
            }

            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");
            MyDebug.DPrint($"============================== Done with initialization =================================");

            // These lines sit after the catch block, so they run even when setup threw.
            DebugStuff.Global.Disable_OnPaint = false;
            DebugStuff.Global.isGlobalReady = true;

            setAfterDoneWithInitialization(indent, true);
            return 0;
        }

        #endregion


        public static void InitializeButtons()
        {
            MyDebug.DPrint($"here:");
        }


        /// <summary>
        /// graphics must be a CGContext, because the cast throws for any other type. The child tree
        /// is drawn recursively with lastColor shared by reference across the calls. Note shapes
        /// are drawn on top only when top_lb is a MyPage.
        /// </summary>
        public static void DrawScreenBitmap(string indent, MyBase top_lb, object graphics)
        {
            var g = (CGContext)graphics;
            MyColor lastColor = null;
            MyBase.DrawChildList_recurse(indent, g, top_lb, ref lastColor, true, false);
            if (top_lb is MyPage)
            {
                MyBase.DrawNoteShapes(indent, g, top_lb as MyPage);
            }
        }

        #region setMyEq extensions
        /// <summary>
        /// Created once on first read as a 1024 by 800 rectangle at the origin, then the same
        /// object is returned.
        /// </summary>
        public static MyRectangle ScreenSize_Rect
        {
            get { return ___ScreenSize_Rect??(___ScreenSize_Rect= new MyRectangle(0, 0, 1024, 800)); }
        }
        #endregion



        #region setMyEq extensions
        /// <summary>
        /// Only the setter logs. The getter returns the backing field as it is, which may be null.
        /// </summary>
        public static MyProject OpenProject
        {
            get { return __theMain; }

            set
            {
                MyDebug.DPrint_whereFrom($"set: {value?.namedPtr}");
                __theMain = value;
            }
        }
        #endregion
        /// <summary>
        /// Turns the cursor off, attaches the panel to UserSpace_VS if it has no parent yet, and
        /// picks a page according to which. If no page is found, the method returns before loading
        /// or refreshing anything.
        /// </summary>
        public static void LoadPageTo_display(string indent, MyPageDiag panel, eListInc which = eListInc.first, int idx = -1, bool SkipRefresh = false, bool skipCalc = false)
        {
            MyDebug.DPrint($"{indent}APP.UserSpace_VS: {UserSpace_VS.Count} files        loading {panel.namedPtr}");

            TurnCurrentCursorOff(indent);
            if(!panel.hasParent)
            { UserSpace_VS.myAddChild(indent, panel); }

            MyPage what_page = null;
            switch (which)
            {
                // An index with no page falls back to the panel's first page.
                case eListInc.use_idx:
                    what_page = panel.getPage(indent, idx);
                    if (what_page == null)
                    {
                        what_page = panel.getFirstPage(indent);
                    }
                    break;
                case eListInc.first:
                    what_page = panel.getFirstPage(indent);
                    break;
                case eListInc.last:
                    what_page = panel.getLastPage(indent);
                    break;
                case eListInc.next:
                    what_page = panel.getNextPage(indent);
                    break;
                case eListInc.prev:
                    what_page = panel.getPrevPage(indent);
                    break;
            }

            if (what_page == null)
            {
                MyDebug.DPrint($"{indent}Page is null {panel.namedPtr}");
                return;
            }
            MyDebug.DPrint($"{indent}panel.fileinfo: {panel.fileInfo.ToString()}");

            LoadPageToPanel_disp(indent, what_page, panel, SkipRefresh, skipCalc);

            // Moves the page's undo position to the end of its undo list. For example, with 3 undo
            // entries the index becomes 3.
            what_page.set_undoFifo_idx(indent, what_page.UndoXmlList_Count);
            if (!SkipRefresh)
            {
                RefreshMe(indent,what_page,false);
            }
        }

        /// <summary>
        /// Does nothing when lb is null or has no view stack. Otherwise it asks the stack's bitmap
        /// control, if there is one, to refresh.
        /// </summary>
        public static void RefreshMe(string indent, MyBase lb, bool cursorBlink = false)
        {
            if (lb != null)
            {
                MyView_Stk view_stk = lb.Get_myView_Stk(false);
                if (view_stk != null)
                {
                    if (Debug_Refresh)
                    {
                        MyDebug.DPrint_whereFrom($"{indent}{lb.NamedPtr()}  {view_stk.NamedPtr()}");
                    }
                    // For a keyboard the refresh happens here and the method returns, which skips
                    // the second debug print.
                    if (lb is MyKeyboard)
                    {
                        view_stk.myControl_BitMap?.refreshMe_BM(indent);
                        return;
                    }
                    if (Debug_Refresh)
                    {
                        MyDebug.DPrint($"{indent}{lb.NamedPtr()}  {view_stk.NamedPtr()}");
                    }
                    view_stk.myControl_BitMap?.refreshMe_BM(indent);
                }
            }
        }

        /// <summary>
        /// Moves to the next page of the topmost page dialog only when the current page is not the
        /// last one, so there is no wrap-around at the end.
        /// </summary>
        public static void GototNextPageInPanel(string indent)
        {
            MyPageDiag pd = getTopmostPageDiag();
            if (pd != null)
            {
                MyPage pg = pd.getCurrentPage("");
                if (pg != null)
                {
                    if(pg != pd.getLastPage(indent))
                    {
                        LoadPageTo_display(indent, pd, eListInc.next);
                    }
                }
            }
        }


		#region GetIcons
		/// <summary>
		/// Builds a contact icon from the user's initials and colours with no image.
		/// </summary>
		public static MyStack getIconFromGroupsUser(string indent, string user_name)
		{
			ML.EntityPair et;
			MyColor backColor;
			MyColor fontColor;
			et = MyForms.getUserInitials(user_name, user_name, out backColor, out fontColor, false);

			return MyForms.MyFormType.getUserIcon_Stk(indent, "contact_initials", et, null, backColor, fontColor);

		}

		/// <summary>
		/// Chooses an icon source based on who owns the file, in order: the logged-in user, the
		/// cloud account name, the users of a shared file, the file's group, and finally the owner
		/// id used as a group id. Every branch marks the icon as round.
		/// </summary>
		public static MyStack getIcon(string indent, TMA_Cloud.MyFileInfo fi, bool get_fromCld = false, bool useOwner = false)
		{
			bool log_it = false;
			MyStack IcoStk = null;

			string icon_for = fi.Owner;
			MyDebug.DoAssert(icon_for != null, "Must have owner here.");
			// Cuts the owner string at the first colon, so "name:rest" is compared as "name".
			if (icon_for.Contains(":"))
			{
				icon_for = icon_for.Remove(icon_for.IndexOf(":"));
			}

			if (icon_for == MyCntx.Current_Login.UserName)
			{
				IcoStk = MyForms.MyFormType.getUserIcon_Stk(indent, "user_name_pic", MyCntx.Current_Login.Icon, MyCntx.Current_Login.picture, MyCntx.Current_Login.userIcon_backColor, MyCntx.Current_Login.userIcon_fontColor);
				IcoStk.isRound = true;
				if (log_it) MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk != null}");
			}
			else if (icon_for == TMA_Cloud.xCloud.kTMA_Name)
			{
                var ori = MyForms.getImageFrom(indent, "img___iconWait1.bmp");
                IcoStk = MyForms.MyFormType.getUserIcon_Stk(indent, "TMA_name_pic", null, ori, null, null);
                IcoStk.isRound = true;
                if (log_it) MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk != null}");
			}
			else if (!fi.isDirectory && fi.isShared)
			{
				// Only this branch passes get_fromCld on, allowing a contact fetch from the cloud.
				IcoStk = getIconFromShareFileUsers(indent, icon_for, get_fromCld);
				if (log_it) MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk != null}");
                IcoStk.isRound = true;
			}
			else if (fi.myGroup != null)
			{
				IcoStk = getIconFromGroupsUser(indent, fi.myGroup.id, icon_for);
				if (log_it) MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk != null}");
                IcoStk.isRound = true;
			}
			else
			{
				// With no group, fi.Owner_id is used as the group id for the contact lookup.
				IcoStk = getIconFromGroupsUser(indent, fi.Owner_id, icon_for);
				if (log_it) MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk != null}");
                IcoStk.isRound = true;
			}
			if (log_it)
			{
				MyDebug.DPrint($"{indent} icon_for: {icon_for}   have icon_pic: {IcoStk.namedPtr}");
			}
			return IcoStk;
		}

		#region setMyEq extensions
		/// <summary>
		/// Searches the cached contact list for a contact whose user name matches and uses that
		/// contact's image. If nothing matches, the lookup can refetch the list from the cloud. As
		/// a last resort it builds an icon from initials with no image.
		/// </summary>
		public static MyStack getIconFromShareFileUsers(string indent, string user_name, bool get_fromCld = false)
		{
			MyStack IcoStk = null;

			foreach (TMA_Cloud.CloudML.MyGroupContact gc in MyFilePicker.AllGroupsContactList)
			{
				if (gc._user_name == user_name)
				{

					IcoStk = getIconFor(indent, user_name, gc._image);
					break;
				}
			}
			if (IcoStk == null && user_name != MyCntx.Current_Login.UserName && isValid(MyFilePicker.AllGroupsContactList, 1))
			{
				foreach (TMA_Cloud.CloudML.MyGroupContact gc in MyFilePicker.AllGroupsContactList)
				{
					MyDebug.DPrint($"{indent} gc._user_name: '{user_name}' vs. '{gc._user_name}'");
					if (gc._user_name == user_name)
					{

						IcoStk = getIconFor(indent, user_name, gc._image);
						break;
					}
				}
			}
			if (IcoStk == null & get_fromCld)
			{
				if (user_name != MyCntx.Current_Login.UserName)
				{
					string errMsg;
					// Replaces the shared AllGroupsContactList with the cloud result, which every
					// later lookup will then see. This only happens for users other than the
					// current login.
					MyFilePicker.AllGroupsContactList = TMA_Cloud.xCloud.Get_AllContacts(indent, out errMsg);

					foreach (TMA_Cloud.CloudML.MyGroupContact gc in MyFilePicker.AllGroupsContactList)
					{
						MyDebug.DPrint($"{indent} gc._user_name: '{user_name}' vs. '{gc._user_name}'");
						if (gc._user_name == user_name)
						{

							IcoStk = getIconFor(indent, user_name, gc._image);
							break;
						}
					}
				}
			}
			// Final fallback: an icon built from initials alone, with no image.
			if (IcoStk == null)
			{

				IcoStk = getIconFor(indent, user_name, null);
			}
			return IcoStk;
		}

		/// <summary>
		/// Builds an initials-based icon and passes along the contact image, which may be null.
		/// </summary>
		public static MyStack getIconFor(string indent, string user_name, object image)
		{
			ML.EntityPair et;
			MyColor backColor;
			MyColor fontColor;
			et = MyForms.getUserInitials(user_name, user_name, out backColor, out fontColor, false);

			return MyForms.MyFormType.getUserIcon_Stk(indent, "user_initials", et, image, backColor, fontColor);
		}

		/// <summary>
		/// Returns the nickname of the first contact whose user name matches. If the list is null
		/// or nothing matches, the user name itself is returned.
		/// </summary>
		public static string getNicknameFromShareFileUsers(string indent, string user_name)
		{
			if (MyFilePicker.AllGroupsContactList == null)
			{
				return user_name;
			}

			foreach (TMA_Cloud.CloudML.MyGroupContact gc in MyFilePicker.AllGroupsContactList)
			{
				if (gc._user_name == user_name)
				{

					return gc._nickname;
				}
			}
			return user_name;
		}

		/// <summary>
		/// Looks up the contact within the group first. If there is no group contact, it tries the
		/// shared-file users without a cloud fetch.
		/// </summary>
		public static MyStack getIconFromGroupsUser(string indent, uint group_id, string user_name)
		{
			MyStack IcoStk = null;
			TMA_Cloud.CloudML.MyGroupContact gc = MyFilePicker.get_ShGrpContact(group_id, user_name);
			ML.EntityPair et;
			MyColor backColor;
			MyColor fontColor;

			et = MyForms.getUserInitials(user_name, user_name, out backColor, out fontColor, false);

			if (gc == null)
			{

				IcoStk = getIconFromShareFileUsers(indent, user_name);
				if (IcoStk != null) MyDebug.DPrint($"{indent}{user_name}  get icon from here, have icon here");


			}
			// This branch runs when no icon exists yet, which includes the case where a group
			// contact was found.
			if (IcoStk == null)
			{
				if (gc == null)
				{
					// Without a group contact, the initials entity is replaced by
					// Entity.EmptySpace.
					et = Entity.EmptySpace;
				}
				if (gc != null && gc._image != null)
				{
					MyDebug.DPrint($"{indent}{user_name}  get icon from here, have grp_ct image");
				}
				else
				{
					MyDebug.DPrint($"{indent}{user_name}  get icon from here");
				}
				// Uses the group contact's image when there is one, or null otherwise.
				IcoStk = MyForms.MyFormType.getUserIcon_Stk(indent, "contact_ent", et, gc?._image, backColor, fontColor);
			}
			return IcoStk;
		}
		#endregion
		#endregion


        #region setMyEq extensions
        /// <summary>
        /// Appends a new empty page that stacks from top to bottom with left and top alignment. It
        /// does not make the new page current.
        /// </summary>
        public static void CreateNewPage()

        {
            MyView_Stk_Page new_page = new MyView_Stk_Page("", "MainPage", new MyRectangle()
                , false, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top);
            MyDebug.DPrint($"Adding page: {new_page.NamedPtr()}");
            MainPageList.Add(new_page);

        }
        #endregion

        #region setMyEq extensions
        /// <summary>
        /// -1 selects CurrentLoaded_PageIdx, not CurrentPageIdx. Other values are asserted to be
        /// below the page count, while negative values are not checked here.
        /// </summary>
        public static MyView_Stk_Page GetPage(int which = -1)
		{
			MyView_Stk_Page found_page = null;
			if (which == -1)
			{
				found_page = MainPageList.AtIndex(CurrentLoaded_PageIdx);
			}
			else
			{
				MyDebug.DoAssert(which < MainPageList.Count, $"Page number too high: {which}");
				found_page = MainPageList.AtIndex(which);
			}
			return found_page;
		}

        #endregion


        /// <summary>
        /// Turns messages off on all forms. If the home form is already on top, it is closed first
        /// and then reopened from Form_Home._this_. The last context is saved afterwards.
        /// </summary>
        public static void HomePage_On(string indent)
        {
            MyDebug.DPrint($"{indent} going to home page");


            MyForms.TurnMsgs_Off_allForms(indent);

            if (MyForms.getTop(indent) == MyForms.eForms.eForm_Home)
            {
                MyForms.CloseForm(indent, MyForms.eForms.eForm_Home, true);

            }

            Current_myHomePage = MyForms.Form_Home._this_;
            MyForms.OpenForm(indent,Current_myHomePage);
            MyCntx.SaveOrCreate_LastCntx(indent);
        }


        /// <summary>
        /// Follows the same close-then-reopen sequence as HomePage_On, but for the monitor form,
        /// and it does not save the last context.
        /// </summary>
        public static void Monitor_On(string indent)
        {
            MyDebug.DPrint($"{indent} going to Monitor page");

            MyForms.TurnMsgs_Off_allForms(indent);

            if (MyForms.getTop(indent) == MyForms.eForms.eForm_Monitor)
            {
                MyForms.CloseForm(indent, MyForms.eForms.eForm_Monitor, true);

            }

            Current_MonitorPage = MyForms.Form_Monitor._this_;
            MyForms.OpenForm(indent,Current_MonitorPage);
        }
	}

}
