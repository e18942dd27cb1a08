/*
 * Page navigation and page-list editing for the editor form, plus the form's override hooks. The
 * navigation, new, copy and delete handlers first find a MyPageDiag, either from the MyBase passed
 * in or from the topmost page or diag. They then call APP.LoadPageTo_display with an eListInc
 * choice and refresh. New and copy add a page to the diag's _myPageList, display it and autosave
 * locally. Delete records indexes before a confirmation box: onOk removes the page and shows a
 * neighbour or a fresh blank page, while onCancel reshows the page at the recorded index.
 */
using DebugStuff;
using AppKit;
using Foundation;

using System;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Http.Headers;
using TMA_Cloud;


namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Editor : MyForms.MyFormType
        {
            /// <summary>
            /// Moves forward within the topmost diag while curPageIdx is below the last index;
            /// otherwise asks APP for the next diag and loads its first page. With 3 pages, index 1
            /// advances in place because 1 &lt; 2, while index 2 moves on to the next panel. A null
            /// diag also takes the second branch.
            /// </summary>
            public static void NextEqPage(string indent)
            {
                MyPageDiag my_page_diag = APP.getTopmostPageDiag();
                if (my_page_diag != null && my_page_diag.curPageIdx < (my_page_diag._myPageList.Count - 1))
                {
                    MyDebug.DPrint(Global.sprintf("{0} get next page in panel:", indent));
                    APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.next);
                    _this_.refreshMe(indent);
                }
                else {
                    MyDebug.DPrint(Global.sprintf("{0} get next panel:", indent));
                    my_page_diag = APP.getNextPageDiag(indent);
                    APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.first);
                    _this_.refreshMe(indent);
                }
            }

            // move current page/panel prev/next

            public static void GB_doMyPrev(string indent, MyBase o)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}         Prev:", indent, Dynamics.NamedPtr (o)));
                // Only loads the previous page; unlike GB_doMyNext, no APP.RefreshMe call follows.
                if (o != null)
                {
                    MyPageDiag my_page_diag = o.Get_myPageDiag(false);
                    if (my_page_diag != null)
                    {
                        APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.prev);
                    }
                }
            }
            /// <summary>
            /// A null o, or an o with no diag, leaves the display unchanged.
            /// </summary>
            public static void GB_doMyNext(string indent, MyBase o)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}         Next:", indent, Dynamics.NamedPtr (o)));

                MyPageDiag my_page_diag = null;

                if (o != null)
                    my_page_diag = o.Get_myPageDiag(false);

                if (my_page_diag != null)
                {
                    APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.next);
                    APP.RefreshMe(indent, my_page_diag);
                }
            }



            /// <summary>
            /// Falls back to the topmost page's diag when o is null or yields none, so New still
            /// works without a source control.
            /// </summary>
            public static void GB_doMyNew(string indent, MyBase o)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}         New:", indent, Dynamics.NamedPtr (o)));

                MyPageDiag my_page_diag = o?.Get_myPageDiag (false);

                if (my_page_diag == null)
                    my_page_diag = APP.getTopmostMyPage()?.Get_myPageDiag (false);

                if (my_page_diag != null)
                {
                    // The blank page is built from the CloudML.kEmptyPage XML and appended, and
                    // eListInc.last then displays it.
                    MyPage page = MyPage.MakePageFromXml(indent, CloudML.kEmptyPage, false);
                    // A freshly built page object must not already be in the list; appending it
                    // twice would duplicate an entry.
                    MyDebug.DoAssert (!my_page_diag._myPageList.Contains(page), "CANNOT be on list already: " + page.namedPtr); 
                    my_page_diag._myPageList.Add(page);

                    MyDebug.DPrint (Global.sprintf("{0}_myPageList.Add {1}", indent, page?.namedPtr));

                    APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.last);
                    my_page_diag.DumpAll ("{0}After-new-page: ".sprintf(indent), 0);

                    APP.DoAutoSave_Local (indent);
                    APP.RefreshMe(indent, my_page_diag);
                }
    
            }
            /// <summary>
            /// Inserts a copy of the topmost page directly after it. The debug text reuses the
            /// "New:" label.
            /// </summary>
            public static void GB_doMyCopy(string indent, MyBase o)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}         New:", indent, Dynamics.NamedPtr (o)));

                MyPageDiag my_page_diag = o?.Get_myPageDiag (false);

                MyPage current = APP.getTopmostMyPage();

                if (my_page_diag == null)
                    my_page_diag = current?.Get_myPageDiag (false);

                if (my_page_diag != null && current != null)
                {
                    // The copy goes one slot past the current page: a current page at index 2
                    // gives a copy inserted at 3 and displayed through use_idx 3.
                    int idx = my_page_diag._myPageList.IndexOf (current);
                    idx += 1;

                    // Round-tripping through XML produces a separate MyPage object, so edits to
                    // the copy do not touch the original.
                    string current_xml = current.getXml_MyPage (indent, "", false);

                    MyPage page = MyPage.MakePageFromXml(indent, current_xml, false);
                    MyDebug.DoAssert (!my_page_diag._myPageList.Contains(page), "CANNOT be on list already: " + page.namedPtr); 
                    my_page_diag._myPageList.InsertAt(page, idx);

                    MyDebug.DPrint (Global.sprintf("{0}_myPageList.Add {1}", indent, page?.namedPtr));

                    APP.LoadPageTo_display(indent, my_page_diag, APP.eListInc.use_idx, idx);
                    my_page_diag.DumpAll ("{0}After-new-page: ".sprintf(indent), 0);

                    APP.DoAutoSave_Local (indent);
                    APP.RefreshMe(indent, my_page_diag);
                }
            }
            /// <summary>
            /// Nothing is removed until the user answers the message box, and the answer is handled
            /// by onOk or onCancel.
            /// </summary>
            public static void GB_doMyDel(string indent, MyBase o)
            {
                MyDebug.DPrint(Global.sprintf("{0}{1}         Delete:", indent, Dynamics.NamedPtr (o)));

                if (o != null)
                {
                    MyPageDiag page_diag = o.Get_myPageDiag (false);
                    if (page_diag != null)
                    {
                        // The indexes are captured now, so the callbacks act on the position
                        // current when Delete was pressed.
                        int remove_idx = page_diag.curPageIdx;
                        int new_idx = page_diag.curPageIdx;
                        MyPage page = page_diag.getCurrentPage (indent);

                        // When getNextPage returns the current page itself, the page shown after
                        // removal is the one before it. Deleting index 3 in that case gives
                        // new_idx 2. Otherwise new_idx equals remove_idx.
                        if (page_diag.getNextPage(indent) == page)
                            new_idx--;

                        // Deleting the only page sets this flag, so onOk makes a new blank page
                        // instead of showing a neighbour.
                        bool deletingLast = false;
                        if (page_diag._myPageList.Count == 1)
                            deletingLast = true;

                        MyForms.OpenMsgBox_OKBut_CancelBut(indent, "Delete current page?",
                                                            () => { onOk (indent, page_diag, remove_idx, new_idx, deletingLast, o); },
                                                            () => { onCancel (indent, page_diag, remove_idx, o); });
                    }
                }
            }
            /// <summary>
            /// Removes the page at remove_idx, then either creates a blank page or loads the page
            /// at new_idx, and autosaves in both cases.
            /// </summary>
            static void onOk (string indent, MyPageDiag page_diag, int remove_idx, int new_idx, bool deletingLast, MyBase o)
            {

                MyDebug.DPrint(Global.sprintf("{0}Got OK, removeIdx {1}  new_idx {2}", indent, remove_idx, new_idx));
                page_diag.removePage(remove_idx);

                if (deletingLast)
                {
                    GB_doMyNew(indent, o);
                }
                else
                {
                    MyPage b4_page = page_diag.getPage(indent, new_idx);
                    APP.LoadPageToPanel_disp(indent, b4_page, page_diag);
                }
                APP.DoAutoSave_Local (indent);
            }
            /// <summary>
            /// Nothing was removed, so the page still at remove_idx is loaded back into the panel.
            /// </summary>
            static void onCancel (string indent, MyPageDiag page_diag, int remove_idx, MyBase o)
            {

                MyDebug.DPrint(Global.sprintf("{0}Got Cancel, my_current {1}", indent, remove_idx));

                // put current page back on list

                MyPage current_page = page_diag.getPage(indent, remove_idx);
                APP.LoadPageToPanel_disp(indent, current_page, page_diag);
            }

            /// <summary>
            /// The back press is routed to the same handler as the back button click.
            /// </summary>
            public override void drdBackButtonPress(string indent)
            {
                BT_Clk__backBut(indent);
            }

            public override void clearListSelections(string indent)
            {
            }

            public override void OnFormClose(string indent)
            {
            }

            /// <summary>
            /// On phones the size notice is shown while EditorPhoneMsgShown is below 2. The first
            /// showing has an empty fourth line; the second adds the "not shown again" line. The
            /// counter is saved through SaveOrCreate_Context so it persists.
            /// </summary>
            public override void OnFormOpen(string indent)
            {
                MyDebug.DPrint (Global.sprintf ("{0}{1}", indent, NamedPtr));

                if (APP.isPhone)
                {
                    if (MyCntx.theContext.EditorPhoneMsgShown < 2)
                    {
                        string [] s_list = {"Note that using the editor on phones", 
                                            "may be a less than optimal experience", 
                                            "given the screen size and touch accuracy.", 
                                            MyCntx.theContext.EditorPhoneMsgShown == 0 ? "" : "This message will not be shown again."};

                        MyForms.OpenMsgBox_OKBut(indent, s_list);

                        MyCntx.theContext.EditorPhoneMsgShown++;
                        MyCntx.SaveOrCreate_Context(indent);
                    }
                }
            }

            //[[[[ IMPORTANT OVERRIDE METHOD SET REQUIRED BY EACH FORM ]]]]
            public override void futureMethod_0(string indent)
            {
            }

            /// <summary>
            /// Supplies the form's hamburger button to the base form type.
            /// </summary>
            public override MyControl_Button get_myHamburgerBut()
            {
                return hamburgerBut();
            }
            public override void doOnSelected(string indent, MyControl_ListView list, int row)
            {
            }


            /// <summary>
            /// Each read calls sideButPnl() again rather than storing the panel.
            /// </summary>
            public static MyControl_Panel _mySideButPnl
            {
                get
                {
                    return sideButPnl();
                }
            }


            /// <summary>
            /// Always returns false.
            /// </summary>
            public static bool doRefreshLists()
            {
                bool updated = false;
                return updated;
            }

            public void setupLayout ()
            {
            }

            public static void updateNavBarVS(string indent)
            {           
            }

            /// <summary>
            /// Dumps the editor bitmap's myVS tree when one exists.
            /// </summary>
            public override void DumpMe(string indent)
            {
                editorPB().myVS?.DumpAll(indent, 0);
            }

            /// <summary>
            /// Runs the base refresh on the current instance, then has each bitmap child of the
            /// content panel refresh itself.
            /// </summary>
            public override void refreshMe(string indent = "")
            {
                Form_Editor fe = _this_;

                fe?.baseMyRefresh (indent);

                if (_myContentPnl != null && _myContentPnl.hasChildren())
                    foreach (var c in _myContentPnl.myChildren())
                        if (c is MyControl_BitMap)
                            (c as MyControl_BitMap).refreshMe_BM(indent);
            }
            /// <summary>
            /// A cursor blink refreshes only the editor bitmap. Otherwise Windows and APP.isLnx
            /// refresh the editor and header bitmaps, and other platforms run the full refreshMe.
            /// </summary>
            public void refreshMe (string indent, bool cursorBlink)
            {
                MyDebug.DPrint (Global.sprintf ("{0}{1}   cursorBlink: {2}", indent, NamedPtr, cursorBlink));

                // we are always refreshing
                // in the timer methods
                if (cursorBlink)
                    _myEditorPB?.refreshMe_BM (indent);
                else
                {
                    // refresh all primary elements and let everyone
                    // else bootstrap off that
                    if (APP.isWin || APP.isLnx)
                    {
                        _myEditorPB?.refreshMe_BM (indent);
                        _myHeaderPnl?.refreshMe_BM (indent);
                    }
                    else
                        refreshMe (indent);
                }
            }

            /// <summary>
            /// True when APP.isIOS or APP.isDrd is set.
            /// </summary>
            public static bool isCompressedHeader
            {
                get
                {
                    return APP.isIOS || APP.isDrd;
                }
            }

            /// <summary>
            /// Fills help_list with the standard extra help entries.
            /// </summary>
            public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
            {
                setupExtraHelp_Standard(indent, help_list);
            }

        }
    }
}
