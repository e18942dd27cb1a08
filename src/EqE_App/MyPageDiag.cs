/*
 * Manages a panel that shows a list of pages one at a time, with a grab bar on top, a scroll
 * container for content, and a resize bar when the layout is not single-page. The panel keeps an
 * ordered page list and a current-page index, both created on first use. The navigation methods
 * (next, previous, by index, by page) all move that index and read the page back from the list.
 * The panel can also count pages with answer marks and write its pages to XML along with the
 * current index. RemoveObjects only pairs a parent object with a child object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using System.Xml.Schema;


using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    public class MyPageDiag : MyLogicalDiagWinBase
    {
		/// <summary>The file name the panel's xml carries.</summary>
		public string filename_attr;
		/// <summary>
		/// Writing this field directly skips the debug print that the isCalculatedLayout setter
		/// does.
		/// </summary>
		public bool __isCalculatedLayout;
		public bool isCalculatedLayout
		{
			get => __isCalculatedLayout;
			set
			{
				__isCalculatedLayout = value;
                MyDebug.DPrint_whereFrom(Global.sprintf("set isCalculatedLayout: {0}", namedPtr));
			}
		}

		public MyFileInfo myFileInfo
		{
			get => fileInfo;
			set => fileInfo=value;
		}


		/// <summary>
		/// Created on first access through _isCascaded, so that getter never returns null.
		/// </summary>
		private get_set<bool>              ___isCascaded;
		private get_set<bool>               _isCascaded
		{
			get
			{
				if (___isCascaded==null)
				{
					___isCascaded = new get_set<bool>();
				}
				return ___isCascaded;
			}
		}
		public bool isCascaded => _isCascaded.@get;
		/// <summary>
		/// A cascaded panel hides its resize bar and an uncascaded one shows it. When no resize bar
		/// was added, only the flag changes.
		/// </summary>
		public bool setisCascaded(string indent, bool t)
        {
			bool returnVal = _isCascaded.set(indent, t);
			MyResizeBar rBar = GetChild_myResizeBar();
			if (rBar!=null)
			{
				rBar.MySetIsVisible(indent, !t);
			}
			return returnVal;
		}

		public string SS_NamedPtr { get => Global.AddLeading_Hex("PageDiag", myInstance); }
		/// <summary>
		/// Field initializer: each new panel takes the current static counter, starting at 1, and
		/// then increments it.
		/// </summary>
		int myInstance = instance++;

		private MyLinkedList<MyPage>              ___myPageList;
		public  MyLinkedList<MyPage>               _myPageList
                {
                    get
                    {
                        // If replacePageList was passed null, a fresh empty list is created here
                        // on the next access.
                        if (___myPageList == null)
                        {
                            ___myPageList = new MyLinkedList<MyPage>("");
                        }
                        return ___myPageList;
                    }
                }

		/// <summary>
		/// curPageIdx is not changed here; getCurrentPage returns null if the old index is outside
		/// the new list.
		/// </summary>
		public void replacePageList(string indent, MyLinkedList<MyPage> newPageList)
		{
			MyDebug.DPrint(Global.sprintf("{0}new _myPageList.Count {1}", indent, newPageList?.Count));
			___myPageList = newPageList;
		}



		private get_set<int>              ___curPageIdx;
                private get_set<int>               _curPageIdx
		{
			get
			{
				if (___curPageIdx==null)
				{
					___curPageIdx = new get_set<int>();
				}
				return ___curPageIdx;
			}
		}
		public int curPageIdx => _curPageIdx.@get;
		public int setcurPageIdx(string indent, int t) => _curPageIdx.set_w_this(indent, t, this);

		/// <summary>
		/// Count is the inherited member, not _myPageList.Count.
		/// </summary>
		public bool isMultiPage => Count>1;

		public MyScrollContainer _myContainer;

        public MyPageDiag(string indent, string name, 
                          MyRectangle rect, MyFileInfo fi) : base("PagePanel__", name, rect, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top)
        {
			fileInfo = fi;
			myMargins = new MySize();
			myInnerMargins = new MySize(5, 2);
			_myBackgroundColor = SysConst.kContentPnl_BackColor;

			bool hasSides = true;
			bool hasHandle = true;
            // On phones the grab bar is built without a handle.
            if (APP.isPhone) hasHandle = false;
			myGrabBar = new MyGrabBar(indent, this, "panel_gb", null, " ", hasSides, hasHandle, fi);
			myAddChild(indent, myGrabBar);
			
			_myContainer = new MyScrollContainer(indent, "panel_cntnr", rect);
			_myContainer.setIsStretched_h();
			_myContainer.setMatchedSib_Width();
			_myContainer.myMargins = new MySize(0, 0);
                        _myContainer.SetChildren_Font(indent, eFontType.Node_Default);
                        _myContainer.SetChildren_FontSize(indent, SysConst.kDef_Generic_FontSize);
			myAddChild(indent, _myContainer);

			Set_mySize(indent, new MySize(500, 500));
			Set_fixed_MinSize(indent);
			// The resize bar exists only outside single-page layout, so GetChild_myResizeBar can
			// return null.
			if (!APP.isSinglePageLayout)
			{
				myResizeBar = new MyResizeBar(indent, myGrabBar);
				myAddChild(indent, myResizeBar);
			}
        }

        /// <summary>
        /// Throws InvalidCastException if the container's scrollable stack is not a
        /// MyScrollablePage.
        /// </summary>
        public MyScrollablePage getScrollablePage() => (MyScrollablePage)_myContainer.getScrollableStk();

		public int setCurPageIdx(string indent, MyPage page)
		{
			// Stays -1 when the page is not in the list; next or previous navigation then starts
			// from page 0.
			int idx = -1;
			if (_myPageList.Contains(page))
			{
				idx = _myPageList.IndexOf(page);
			}
			MyDebug.DPrint(Global.sprintf("{0}_myPageList {1}      current idx {2}", indent, page?.namedPtr, idx));
			setcurPageIdx(indent, idx);
			return idx;
		}

		public static int CompareSortFilePicker(object n1, object n2)
		{
			// Both arguments must be MyPageDiag; otherwise as yields null and reading fileInfo
			// throws.
			MyPageDiag page1 = n1 as MyPageDiag;
			MyPageDiag page2 = n2 as MyPageDiag;
			return MyFileInfo.CompareSortFilePicker(page1.fileInfo, page2.fileInfo);
        }

		public MyPage getNextPage(string indent)
		{
			MyPage returnVal = null;
			if (_myPageList.Count>0)
			{
				// With 3 pages: index -1 becomes 0, 1 becomes 2, and 2 stays 2, so the last page
				// is returned again.
				if (curPageIdx>=0)
				{
					if ((curPageIdx+1)<_myPageList.Count)
					{
						setcurPageIdx(indent, curPageIdx+1);
					}
					else
					{
						setcurPageIdx(indent, _myPageList.Count-1);
					}
				}
				else
				{
					setcurPageIdx(indent, 0);
				}
				// The page is read back through curPageIdx after it was set.
				returnVal = _myPageList.AtIndex(curPageIdx);
			}
			return returnVal;
        }

		public MyPage getFirstPage(string indent) => _myPageList.First();

		public MyPage getLastPage(string indent) => _myPageList.Last();

		public MyPage getPage(string indent, int idx)
		{
			// An out-of-range index returns null and leaves the current index unchanged.
			if (_myPageList.inRange(idx))
			{
				setcurPageIdx(indent, idx);
				return _myPageList.AtIndex(idx);
			}
			return null;
		}

		public void removePage(int removeIdx)
		{
			if (_myPageList.inRange(removeIdx))
			{
				// curPageIdx moves back when the removed page was before it or when it now
				// points past the end.
				_myPageList.Remove(_myPageList.AtIndex(removeIdx));
				// Removing page 2 while page 2 of 4 is current keeps the index at 2, which now
				// points to the page that followed.
				if (removeIdx < curPageIdx || curPageIdx >= _myPageList.Count)
				{
					setcurPageIdx("", curPageIdx-1);
				}
			}
		}

		public static int instance=1;

		public MyPage getCurrentPage(string indent="")
		{
			MyPage returnVal = null;
			try
			{
				// Returns null for an empty list or for an index of -1 or past the end.
				if (_myPageList.Count>0 && _myPageList.Count>curPageIdx && curPageIdx>=0)
				{
					returnVal = _myPageList.AtIndex(curPageIdx);
				}
			}
			catch (Exception e)
			{
				// An exception is passed to APP.removeWarning and null is returned.
				APP.removeWarning(e);
			}
			return returnVal;
		}

		public MyPage getPrevPage(string indent)
		{
			MyPage returnVal = null;
			if (_myPageList.Count>0)
			{
				if (curPageIdx>=0)
				{
					// Steps back one and stops at 0. From index 1 the else branch also gives 0.
					if ((curPageIdx-1)>0)
					{
						setcurPageIdx(indent, curPageIdx-1);
					}
					else
					{
						setcurPageIdx(indent, 0);
					}
				}
				else
				{
					setcurPageIdx(indent, 0);
				}
				returnVal = _myPageList.AtIndex(curPageIdx);
			}
			return returnVal;
		}


		public int PagesWithAnswerMarked(string indent, out int PageCnt)
		{
			PageCnt = 0;
			int Cnt = 0;

			MyBase[] m;
			var list = _myPageList.ToArray();
			m = list;

			// PageCnt stays 0 when APP.isValid rejects the array.
			if (APP.isValid(m))
			{
                PageCnt = m.Length;
                foreach (MyBase n in m)
                {
                    // Each page is treated as a MyStack. A page counts once if it has at least one
                    // answer mark.
                    MyStack pageBase = n as MyStack;
                    if (pageBase.getAnswerMarks(indent+"    ")>0)
                    {
						Cnt += 1;
                    }
                }
			}
			return Cnt;
		}

		public override bool isEqualTo(string indent, MyBase n)
		{
			var noteType = GetType();
			var tstType = n.GetType();
			// Types must match exactly, so a subclass instance is never equal.
			if (noteType!=tstType)
			{
				return false;
			}
            string nextIndent = indent+"    ";
			var retVal= isEqualTo_recurse(nextIndent, n);
			return retVal;
		}

		public string getPageDiagXml(string indent, string filename=null, MyFileInfo fi=null)
		{
			string returnVal="";

			if (_myPageList.Count>0)
			{
				// Gives an empty string when there are no pages. As a side effect, fi.curPage
				// records the current index.
				returnVal = MyPage.getPanelXml(indent, _myPageList, filename, curPageIdx);
				if (fi!=null)
				{
					fi.curPage = curPageIdx;
				}
			}
			return returnVal;
		}

		public override bool Init_Dialog(string indent)
		{
			// Only logs the panel's name and rectangle, then returns true.
			MyDebug.DPrint(Global.sprintf("{0}{1}", indent, Dynamics.NamedPtr_rect(this)));
			return true;
		}
	}

	public class RemoveObjects
	{
		public object Parent;
		public object Child;

		public RemoveObjects(object parent, object child)
		{
			Parent = parent;
			Child = child;
		}
	}
}
