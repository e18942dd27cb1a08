/*
 * Holds a project's page panels and drives their layout. PanelList holds MyPageDiag panels, which
 * the repeated asserts expect to number at most one, and APP.CurrentPageIdx selects the current
 * panel. Each panel wraps a scrollable page whose first child is the MyPage holding the sections.
 * BuildPhysPages attaches panels that have no parent to the user-space view, and ResizeSections
 * resets section positions and recomputes each page's layout while painting is disabled. Static
 * helpers find or close a page through APP.OpenProject, using the file name recorded on its panel.
 */
using DebugStuff;
using System;
using System.Reflection.Metadata;
using System.Security.Authentication.ExtendedProtection;


namespace EqE_App
{
    public class MyProject : MyPage
    {
        /// <summary>
        /// Shared by all projects and appended to NamedPtr, so two projects with the same name get
        /// distinct tags, e.g. Doc_0 then Doc_1.
        /// </summary>
        static int instanceCount = 0;
        public string NamedPtr;
        public static int page_num = 0;

        public MyProject(string indent, string name)
            : base(indent, null)
        {
            NamedPtr = name + "_" + instanceCount;
            instanceCount++;
        }

        public MyLinkedList<MyPageDiag> PanelList = new MyLinkedList<MyPageDiag>("");

        /// <summary>
        /// Returns the panel at APP.CurrentPageIdx when that index is below Count: with Count 1,
        /// index 0 returns the panel and index 1 returns null. The assert on the null path only
        /// checks the one-panel expectation.
        /// </summary>
        public MyPageDiag getCurrentPagePanel()
        {
            if (PanelList.Count >= APP.CurrentPageIdx + 1)
            {
                return PanelList.AtIndex(APP.CurrentPageIdx);
            }

            MyDebug.DoAssert(PanelList.Count<2, "should be able to replace this panel list with a single PageDiag");
            return null;
        }

        /// <summary>
        /// Unwraps the current panel to its child page, or returns null when there is no current
        /// panel.
        /// </summary>
        public MyPage getCurrentPage()
        {
            MyPage ret = null;
            MyPageDiag cur = getCurrentPagePanel();
            if (null != cur)
                return cur.GetChild_myPage();

            return ret;
        }

        public void BuildPhysPages()
        {
            bool DebugThis = false;
            string indent = MyDebug.GetIndent("BuildPhysPages");
            if (DebugThis == true)
            {
                MyDebug.DPrint(Global.sprintf("{0}  =========== Build the Physical Page =============================================", indent));
            }
            // The loop moves the current index to each panel in turn, so the original index is
            // saved here. It is restored after the try, which leaves it as found even when the
            // build throws.
            int currentPage = APP.CurrentPageIdx;
            try
            {
                MySize size = new MySize(MyMainWindow.MyWidth, MyMainWindow.MyHeight);

                MyDebug.DoAssert(PanelList.Count < 2, "should be able to replace this panel list with a single PageDiag");
                for (int i = 0; i < PanelList.Count; i++)
                {
                    MyPageDiag myPage = PanelList.AtIndex(i);
                    // Panel i is made the current page before it is added or logged.
                    APP.Set_CurPageIdx_Loading(indent, i);
                    MyDebug.DPrint( Global.sprintf("{0}{1}        svPgSize: {2}", indent, Dynamics.NamedPtr_rect(myPage), size.ToString()));

                    // Only panels without a parent are added to the user-space view, centred
                    // horizontally and aligned to the bottom; a panel that already has a parent is
                    // only logged.
                    if (false == myPage.hasParent)
                    {
                        APP.UserSpace_VS.addLogicalDiag(indent, myPage, null, eHorzAlign.Center, eVertAlign.Bottom);
                    }
                    else
                    {
                        MyDebug.DPrint(Global.sprintf("{0}{1}        parent: {2}", indent, Dynamics.NamedPtr(myPage), myPage._myParent.ToString()));
                    }
                }
            }
            catch (Exception x)
            {
                Global.DumpException(x);
            }

            APP.Set_CurPageIdx_Loading(indent, currentPage);

            if (DebugThis == true)
            {
                MyDebug.DPrint(Global.sprintf("{0}done: ", indent));
            }
        }

        
        /// <summary>
        /// Returns the view stack of the last panel's page, or null when PanelList is empty.
        /// </summary>
        public MyView_Stk ResizeSections(eDebug debug_action)
        {
            MyView_Stk retPage = null;
            string indent = MyDebug.GetIndent("ResizeSections");
            bool DebugThis = false;
            bool SaveState = Global.Disable_OnPaint;

            try
            {
                if (DebugThis == true)
                {
                    MyDebug.DPrint(Global.sprintf("{0}", indent));
                }

                // Painting is suppressed during relayout. The saved state is restored in the
                // finally block, even if an exception occurs.
                Global.Disable_OnPaint = true;

                int Max_Width = 0;
                MyDebug.DoAssert(PanelList.Count < 2, "should be able to replace this panel list with a single PageDiag");
                for (int i = 0; i < PanelList.Count; i++)
                {
                    // Each panel's page is the first child of its scrollable page, and the cast
                    // expects that child to be a MyPage.
                    MyPage myPage = (MyPage)PanelList.AtIndex(i).getScrollablePage().ChildFirst();
                    retPage = myPage?.Get_myView_Stk(false);

                    if (DebugThis == true)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}PageNumber: {1}    ========================================================", indent, Dynamics.NamedPtr(myPage)));
                    }


                    int Ypos = APP.TopLeft_EditorWindow.Y;
                    for (int section = 0; section < myPage.Count; section++)
                    {
                        MySection mySect = (MySection)myPage.ChildAt(section);
                        if (DebugThis == true)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}at {1}   {2} ", indent, section, Dynamics.NamedPtr(mySect)));
                        }

                        // Each section is put back at the origin before CalcSizeLayout runs on the
                        // whole page, so positions from an earlier layout are not the starting
                        // point.
                        mySect.myLoc_X = 0;
                        mySect.myLoc_Y = 0;


                        if (DebugThis == true)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}Done with: {1} ", indent, Dynamics.NamedPtr_rect(mySect)));
                        }
                    }

                    myPage.CalcSizeLayout(indent, debug_action, false, false, false, false, false);

                    Max_Width = Math.Max(Max_Width, myPage.myWidth);
                }

                Global.Disable_OnPaint = SaveState;

                if (DebugThis == true)
                {
                    MyDebug.DPrint(Global.sprintf("{0} ============ MyRefresh Done ============================================", indent));
                }

            }
            catch (Exception x)
            {
                Global.DumpException(x);
            }
            finally
            {
                Global.Disable_OnPaint = SaveState;
            }


            return retPage;
        }

        /// <summary>
        /// Finds the page opened from filename and removes its log diagram window. Nothing happens
        /// when no page matches or the page has no such window.
        /// </summary>
        public static void closePageForFileName(string indent, string filename)
        {
            MyDebug.DPrint(Global.sprintf("{0} {1} -----------------------------------",indent, filename));
            var rr = getPageForFileName(indent, filename);
            rr?.myLogDiagWinBase?.RemoveMe(indent, false);
        }

        /// <summary>
        /// Searches the open project's panels for one whose fileInfo.FileName equals filename
        /// exactly (ordinal string equality) and returns that panel's page rather than the panel.
        /// Panels without fileInfo are skipped; returns null when there is no open project or no
        /// match.
        /// </summary>
        public static MyPage getPageForFileName(string indent, string filename)
        {
            MyDebug.DPrint(Global.sprintf("{0} {1} -----------------------------------",indent, filename));
            if (APP.OpenProject != null)
            {
                MyDebug.DPrint(Global.sprintf("{0} {1}       openProject.PageList.Count {2} -----------------------------------", indent, filename, APP.OpenProject.PanelList.Count));

                MyDebug.DoAssert(APP.OpenProject.PanelList.Count<2, "should be able to replace this panel list with a single PageDiag");
                for (int i = 0; i < APP.OpenProject.PanelList.Count; i++)
                {
                    MyPageDiag test_pg = APP.OpenProject.PanelList.AtIndex(i);
                    // The page is taken from every panel before the file name is checked.
                    MyPage myPage = (MyPage)test_pg.getScrollablePage().ChildFirst();

                    if (test_pg.fileInfo != null  &&  test_pg.fileInfo.FileName == filename)
                    {
                        MyDebug.DPrint(Global.sprintf("{0} {1}    Found page !!!!!!!!!!!!!!!", indent, filename));
                        return myPage;
                    }
                }
            }
            MyDebug.DPrint(Global.sprintf("{0} {1} not found -----------------------------------", indent, filename));
            return null;
        }


        /// <summary>
        /// Logs only the indent line and a closing marker.
        /// </summary>
        public void DumpAll_Phys()
        {
            string indent = MyDebug.GetIndent("DumpAll_Phys");
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}", indent));

                MyDebug.DPrint(Global.sprintf("{0} ============ Done ============================================", indent));
            }
            catch (Exception x)
            {
                Global.DumpException(x);
            }
        }


        /// <summary>
        /// Dumps APP.TopLevel_VS under the given indent; any exception is logged rather than passed
        /// on.
        /// </summary>
        public void DumpAll(string indent)
        {
            try
            {
                MyDebug.DPrint(Global.sprintf("{0}", indent));
                APP.TopLevel_VS.DumpAll( indent, 0, true);

                MyDebug.DPrint(Global.sprintf("{0} ============ Done ============================================", indent));
            }
            catch (Exception x)
            {
                Global.DumpException(x);
            }
        }
    }
}
