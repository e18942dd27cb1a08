/*
 * Holds one node of a file tree: its file record, parent entry, child list, modification time and
 * depth below the root. Entries sort by file name through Compare, or by time through SortTime.
 */
using System;
using CoreGraphics;
using Foundation;

namespace EqE_App {
    public class MyFileEntry {
        public TMA_Cloud.MyFileInfo fileInfo;
        public MyFileEntry myParentDir;
        public MyArrayList<MyFileEntry> list;
        public DateTime mod_time;
        public int dirDepth;

        /// <summary>
        /// Declared with new, so it hides object.ToString: only calls made through a MyFileEntry
        /// reference reach it.
        /// </summary>
        public new string ToString() { return fileInfo.FileName;  
        }

        public string SortString() { return fileName; }
        public DateTime SortTime() { return mod_time; }

        /// <summary>
        /// Both arguments are cast to MyFileEntry, so any other type throws InvalidCastException.
        /// The result is n1's name compared with n2's name, which sorts ascending by name.
        /// </summary>
        public static int Compare(object n1, object n2)
        {
            MyFileEntry e2 = (MyFileEntry)n1;
            MyFileEntry e1 = (MyFileEntry)n2;

            return e2.SortString().CompareTo(e1.SortString());
        }

        public bool isDirectory
        {
            get
            {
                // An entry with no file record counts as a plain file, not a directory.
                if (fileInfo == null) return false;

                return fileInfo.isDirectory;
            }
        }

        string fileName           { get { return fileInfo.FileName; } }


        public bool isDisplay = true;
        public MyFileEntry(string indent, MyFilePicker picker,
                           TMA_Cloud.MyFileInfo fi,MyFileEntry dir, int theDirDepth) {

            dirDepth       = theDirDepth;
            myParentDir    = dir;
            fileInfo       = fi;

            int sz         = SysConst.kDef_FileExplorer_ItemSize;
        }
    }
}
