/*
 * Keeps track of where the app stores data on disk and how file records map to physical files.
 * Path properties build per-user application-data and Documents locations from Environment special
 * folders and the current login's user name. phys_makeFileName turns a MyFileInfo into a prefixed,
 * ID-tagged name, and phys_extractFileInfo parses that name back and checks it against the
 * attributes decoded from the file contents. The reset methods ask for confirmation in a message
 * box and, on OK, clear the in-memory root list before deleting stored data. The lookup helpers
 * search the root list recursively, and the create and drop handlers add records and pass writes
 * to PutLocalFile or the to-do queue.
 */
using System;
using System.IO;
using Foundation;
using AppKit;
using DebugStuff;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using TMA_Cloud;

namespace EqE_App
{
    public static partial class MyFileSystem
    {
        /// <summary>
        /// A shift of 23 is inside the range CaesarCipher accepts, which is -65535 to 65535
        /// excluding zero.
        /// </summary>
        private const int kCaesarCipherKey = 23;

        /// <summary>
        /// Refuses with a message box when the current login has no valid user name. Otherwise it
        /// only opens an OK/Cancel box, and the reset runs later in onOk_ResetUser if OK is chosen.
        /// Both paths return false, so the result does not say whether a reset happened.
        /// </summary>
        public static bool ResetUserSetup(string indent)
        {
            bool retVal = false;
            if (!APP.isValid(MyCntx.Current_Login.UserName))
            {
                MyForms.OpenMsgBox_OKBut(indent, "No valid user", (MyForms.MyFormType)null);
                return retVal;
            }
            MyArrayList<string> msgs = new MyArrayList<string>();
            // The four strings become the lines of one message-box body, with the user name on its
            // own line.
            msgs.Add("Clear application data for:");
            msgs.Add(MyCntx.Current_Login.UserName);
            msgs.Add("All local data will be lost.");
            msgs.Add("Cloud data will remain.");
            MyForms.OpenMsgBox_OKCancelBut(indent, msgs.ToArray(),
                (string s) => { onOk_ResetUser(indent); return true; },
                (string s) => { onCancel(indent); return true; });
            return retVal;
        }
        /// <summary>
        /// Follows the same confirm-then-callback pattern as ResetUserSetup but skips the user
        /// check, because OK leads to onOk_ResetToFactory, which wipes data for every user and ends
        /// the process. Returns false whatever the user chooses.
        /// </summary>
        public static bool ResetFactorySetup(string indent)
        {
            bool retVal = false;
            MyArrayList<string> msgs = new MyArrayList<string>();
            msgs.Add("Clear application data for all users?");
            msgs.Add("All local data will be lost.");
            msgs.Add("App will close and need a re-start");
            MyForms.OpenMsgBox_OKCancelBut(indent, msgs.ToArray(),
                (string s) => { onOk_ResetToFactory(indent); return true; },
                (string s) => { onCancel(indent); return true; });
            return retVal;
        }
        /// <summary>
        /// Clears the in-memory root list before deleting the user's stored data. It then queues
        /// the sign-in form through APP's to-do queue instead of opening it directly.
        /// </summary>
        static void onOk_ResetUser(string indent)
        {
            MyDebug.DPrint($"{indent}Got OK ");
            myRootFileInfo.getList.Clear(indent);
            DeleteUserData(indent);
            APP.addMyToDo(indent, APP.eToDo.eOpenForm, MyForms.eForms.eForm_Signin);
        }
        /// <summary>
        /// Overwrites the saved last user name and password with a single space and saves the
        /// context before anything is deleted, so the stored context no longer holds the previous
        /// credentials. On builds where APP.isDrd is false, it also clears the list, deletes all
        /// app data and starts a new process. Every build then terminates the shared application.
        /// </summary>
        static void onOk_ResetToFactory(string indent)
        {
            MyDebug.DPrint($"{indent}Got OK ");
            MyCntx.theContext.Last_UserName = " ";
            MyCntx.theContext.Password = " ";
            MyCntx.SaveOrCreate_Context(indent, default(DateTime), "");
            if (!APP.isDrd)
            {
                myRootFileInfo.getList.Clear(indent);
                DeleteAllAppData(indent);
                // The new process is launched from the executing assembly's location, and it is
                // started before Terminate while this process is still running.
                string appPath = Assembly.GetExecutingAssembly().Location;
                MyDebug.DPrint($"{indent}appPath: {appPath} ");
                ProcessStartInfo startInfo = new ProcessStartInfo(appPath);
                if (startInfo != null)
                {
                    MyDebug.DPrint($"{indent}got startInfo: {startInfo.FileName} ");
                }
                startInfo.WorkingDirectory = Path.GetDirectoryName(appPath);
                Process.Start(appPath);
            }
            // Terminate is reached on every path. On isDrd builds, APP.m_Quit is called after it.
            NSApplication.SharedApplication.Terminate(null);
            if (APP.isDrd)
            {
                APP.m_Quit(null);
            }
        }
        /// <summary>
        /// Only logs. Nothing is cleared or saved on cancel.
        /// </summary>
        static void onCancel(string indent)
        {
            MyDebug.DPrint($"{indent}Canceled ");
        }
        /// <summary>
        /// Does the same clearing and deletion as the factory reset, without resetting the context,
        /// relaunching or exiting. It takes no parameters, so it gets its own indent from MyDebug.
        /// </summary>
        static void onOk()
        {
            string indent = MyDebug.GetIndent();
            MyDebug.DPrint($"OK");
            myRootFileInfo.getList.Clear(indent);
            DeleteAllAppData(indent);
        }
        /// <summary>
        /// File name placed in the current user's application-data folder by myFS_TMA_DirFullPath.
        /// </summary>
        static string kDirEmptyName { get { return "tmaDirectory.txt"; } }

        /// <summary>
        /// Demo names join kPre, a base name and kExtension, so they change with the build flags.
        /// For example, with isDrd false and isCrm true, kDemoFile_0 is "tma-Algebra.tma.txt".
        /// </summary>
        public static string kDemoFile_0 { get { return kPre + "Algebra.tma" + kExtension; } }
        public static string kDemoFile_1 { get { return kPre + "Algebra2.tma" + kExtension; } }
        public static string kDemoFile_2 { get { return kPre + "Pythagorean.tma" + kExtension; } }
        public static string kDemoFile_3 { get { return kPre + "Conversion.tma" + kExtension; } }
        public static string kDemoFile_4 { get { return kPre + "Chemistry.tma" + kExtension; } }
        public static string kDemoFile_5 { get { return kPre + "Calculus.tma" + kExtension; } }
        public static string kDemoFile_6 { get { return kPre + "Physics.tma" + kExtension; } }

        /// <summary>
        /// Each xml property returns the demo contents held as a CloudML constant and pairs with
        /// the kDemoFile_n of the same index.
        /// </summary>
        public static string kDemoFile_xml_0 { get { return CloudML.kAlgebra; } }
        public static string kDemoFile_xml_1 { get { return CloudML.kAlgebra2; } }
        public static string kDemoFile_xml_2 { get { return CloudML.kPythagorean; } }
        public static string kDemoFile_xml_3 { get { return CloudML.kConversion; } }
        public static string kDemoFile_xml_4 { get { return CloudML.kChemistry; } }
        public static string kDemoFile_xml_5 { get { return CloudML.kCalculus; } }
        public static string kDemoFile_xml_6 { get { return CloudML.kPhysics; } }

        /// <summary>
        /// Both properties return the same string but name different roots: TMA_DirName is used
        /// under ApplicationData and TMA_MyDocs_DirName under Documents.
        /// </summary>
        public static string TMA_DirName{ get { return "TheMathApp"; } }
        public static string TMA_MyDocs_DirName{ get { return "TheMathApp"; } }
        /// <summary>
        /// The versions folder sits inside each user's application-data folder (see
        /// getAppData_Users_Versions_Dir).
        /// </summary>
        public static string kVersions_dirName{ get { return "Versions"; } }
        public static string kVersions_PostScript{ get { return "__Ver.tma"; } }

        public static string kTMA_Lib { get { return "TMA_Lib";  } }
        public static string kTMA_Demo { get { return "TMA_Demo";  }  }
        /// <summary>
        /// These per-user Documents paths read the current login's user name on every access, so
        /// they follow any change of login.
        /// </summary>
        public static string kTMA_MyDocs_Path_User { get { return Path.Combine(kTMA_MyDocs_Path, MyCntx.Current_Login.UserName); } }
        public static string kTMA_MyDocs_Path__PDFs { get { return Path.Combine(kTMA_MyDocs_Path_User,"PDFs" ); } }
        public static string kTMA_MyDocs_Path__Pngs { get { return Path.Combine(kTMA_MyDocs_Path_User, "ScreenShots" ); } }
        public static string kTMA_MyDocs_Path__TMA_Demo { get { return Path.Combine(kTMA_MyDocs_Path_User, kTMA_Demo ); } }

        /// <summary>
        /// isCrm is tested first, so it gives ".txt" even when isDrd is also set. Otherwise isDrd
        /// picks kDotDrd, and all other builds get kDotTma.
        /// </summary>
        public static string kExtension { get { return (APP.isCrm) ? ".txt" : (APP.isDrd) ? cFileSystemString.kDotDrd : cFileSystemString.kDotTma; } }
        public static string kPre { get { return (APP.isDrd) ? "demo-" : "tma-"; } }

        /// <summary>
        /// Display label for where the user's documents live: a Download-relative path on isDrd
        /// builds, otherwise a label chosen by device kind.
        /// </summary>
        public static string kTMA_OnMy_Device
        {
            get
            {
                return (APP.isDrd) ? "Download" + SysConst.kSeparatorStr + TMA_MyDocs_DirName :
                       (APP.isPhone) ? "On My iPhone" : "On My iPad";
            }
        }
        /// <summary>
        /// Concatenated straight onto kTMA_MyDocs_base because the base already ends with a
        /// separator. With "/" as the separator and MyDocuments at "/Users/a/Documents", the result
        /// is "/Users/a/Documents/" followed by TMA_MyDocs_DirName.
        /// </summary>
        public static string kTMA_MyDocs_Path { get { return kTMA_MyDocs_base + Path.Combine("Documents", TMA_MyDocs_DirName); } }
        /// <summary>
        /// Appends a separator, then removes every occurrence of separator + "Documents". For
        /// example, "/Users/a/Documents/" becomes "/Users/a/". DoNotVerify returns the path even if
        /// the folder does not exist yet.
        /// </summary>
        public static string kTMA_MyDocs_base { get { return (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify) + SysConst.kSeparatorStr).Replace(SysConst.kSeparatorStr + "Documents", ""); } }

        /// <summary>
        /// Names longer than 12 characters are cut to their first 5 plus "...". For example,
        /// "MathHomeworkAll" (15 characters) becomes "MathH...". Names of 12 or fewer characters,
        /// and values APP.isValid rejects, come back unchanged.
        /// </summary>
        public static string ShortenDirNameForDisplay(string dir_name)
        {
            string shortend_name = dir_name;
            if (APP.isValid(dir_name))
            {
                if (dir_name.Length > 12)
                {
                    shortend_name = dir_name.Remove(5);
                    shortend_name += "...";
                }
            }
            return shortend_name;
        }
        /// <summary>
        /// Builds a short display form: "...", the shortened parent directory name, and the file
        /// name, joined by Path.Combine. For example, "/a/b/Assignments/x.tma" gives file "x.tma"
        /// and parent "Assignments" (11 characters, kept whole), so the result is
        /// ".../Assignments/x.tma". Null input returns null.
        /// </summary>
        public static string getLast_2_PartsOfPath(string path_name)
        {
            string parent_dir_name = "";
            string file_name = "";
            if (path_name == null) return null;

            file_name = getFileNamePartOfPath(path_name);
            path_name = getPathPartOfFullPathName(path_name);
            // the direcory part...
            parent_dir_name = ShortenDirNameForDisplay(getFileNamePartOfPath(path_name));
            // and then the .../parent_dir
            path_name = getPathPartOfFullPathName(path_name);

            return Path.Combine("...", parent_dir_name, file_name);
        }
        /// <summary>
        /// Works like getLast_2_PartsOfPath but also takes the grandparent folder, each name
        /// shortened on its own. For example, "/a/Homework/Chapters/x.tma" gives
        /// ".../Homework/Chapters/x.tma".
        /// </summary>
        public static string getLast_3_PartsOfPath(string path_name)
        {
            string grand_parent_dir_name = "";
            string parent_dir_name = "";
            string file_name = "";
            if (path_name == null) return null;

            file_name = getFileNamePartOfPath(path_name);
            path_name = getPathPartOfFullPathName(path_name);
            parent_dir_name = ShortenDirNameForDisplay(getFileNamePartOfPath(path_name));
            path_name = getPathPartOfFullPathName(path_name);
            grand_parent_dir_name = ShortenDirNameForDisplay(getFileNamePartOfPath(path_name));
            path_name = getPathPartOfFullPathName(path_name);
            return Path.Combine("...", grand_parent_dir_name, parent_dir_name, file_name);
        }
        /// <summary>
        /// Path.GetFileName returns the text after the last directory separator, or an empty string
        /// when the path ends with one.
        /// </summary>
        public static string getFileNamePartOfPath(string path_name)
        {
            string file_name = Path.GetFileName(path_name);
            return file_name;
        }
        /// <summary>
        /// Cuts at the last SysConst.kSeparatorStr rather than at Path's separator. For example,
        /// "/a/b/c.tma" becomes "/a/b". Input that APP.isValid rejects gives "". A path with no
        /// separator comes back whole, so repeated calls on a bare name do not shrink it.
        /// </summary>
        public static string getPathPartOfFullPathName(string path_name)
        {
            string retVal = path_name;
            if (!APP.isValid(retVal)) return "";

            int ndx_of_last_slash = path_name.LastIndexOf(SysConst.kSeparatorStr);
            if (ndx_of_last_slash >= 0)
            {
                // remove the /file-name
                retVal = path_name.Remove(ndx_of_last_slash);
            }
            return retVal;
        }
        /// <summary>
        /// Removes every occurrence of kTMA_MyDocs_base and returns the rest as a relative path.
        /// Null input stays null because of the ?. operator.
        /// </summary>
        public static string kTMA_MyDocs_remove_Base(string path_name)
        {
            string mydocs_base = kTMA_MyDocs_base;
            return path_name?.Replace(mydocs_base, "");
        }

        public static string getDownloadsDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Downloads"); } }

        /// <summary>
        /// Debug traces go to the shared CommonDocuments folder, not to a per-user location.
        /// </summary>
        public static string kTMA_DebugTrace_Dir_Path { get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments); } }

        /// <summary>
        /// Root of all per-user application-data folders (see getAppData_UsersDir). DoNotVerify
        /// returns the path even before the folder exists.
        /// </summary>
        public static string kTMA_CloudFiles_Dir_Path { get { return Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), TMA_DirName);  } }
        public static string kTMA_CloudFiles_ScreenShot_Path { get { return Path.Combine(kTMA_CloudFiles_Dir_Path, "ScreenShot"); } }
        /// <summary>
        /// Sibling of kTMA_CloudFiles_Dir_Path with "1" appended to the folder name.
        /// </summary>
        public static string kTMA_Dir_Path1 { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), TMA_DirName + "1"); } }

        /// <summary>
        /// Fixed scratch bitmap path inside the application-data root.
        /// </summary>
        public static string kTempPath { get { return Path.Combine(kTMA_CloudFiles_Dir_Path, "temp.bmp");  } }

        /// <summary>
        /// Shifts every UTF-16 code unit by shiftOrUnshift modulo 65536, so calling it again with
        /// the negated shift restores the input. For example, 'A' (65) with -23 becomes 42, and 42
        /// with +23 becomes 65 again. Null input, a zero shift and shifts outside -65535 to 65535
        /// throw ArgumentException.
        /// </summary>
        public static string CaesarCipher(string inputString, int shiftOrUnshift)
        {
            MyDebug.DoAssert(true, "invalid integers");
            // Input validation.
            if (inputString == null)
            {
                throw new ArgumentException("Must not be null.",  nameof(inputString));
            }
            if (shiftOrUnshift == 0)
            {
                throw new ArgumentException("Must not be zero.",  nameof(shiftOrUnshift));
            }

            // Keeping the shift's magnitude below 65536 means that adding 65536 once is enough to
            // keep the sum below it non-negative.
            if (shiftOrUnshift <= -65536 || shiftOrUnshift >= 65536)
            {
                throw new ArgumentException("Out of range.",  nameof(shiftOrUnshift));
            }

            char[] cipher = new char[inputString.Length];

            for (int i = 0; i < inputString.Length; i++)
            {
                // C# % keeps the sign of the left operand, so 65536 is added first. For example,
                // code 10 with shift -23 gives (10 - 23 + 65536) % 65536 = 65523, which wraps
                // instead of going negative.
                cipher[i] = Convert.ToChar((Convert.ToInt32(inputString[i]) + shiftOrUnshift + 65536) % 65536);
            }

            return new string(cipher);
        }
        /// <summary>
        /// Path of kDirEmptyName inside the current user's application-data folder.
        /// </summary>
        static string myFS_TMA_DirFullPath()
        {
            return Path.Combine(getAppData_UsersDir(MyCntx.Current_Login.UserName), kDirEmptyName);
        }
        public static string getAppData_UsersDir()
        {
            return getAppData_UsersDir(MyCntx.Current_Login.UserName);
        }
        /// <summary>
        /// The current user's Documents folder relative to the base, in the form Documents, then
        /// TMA_MyDocs_DirName, then the user name.
        /// </summary>
        public static string getMyDocs_topName()
        {
            return kTMA_MyDocs_remove_Base(kTMA_MyDocs_Path_User);
        }
        /// <summary>
        /// The user argument is not checked here, so callers must pass a usable name.
        /// </summary>
        public static string getAppData_UsersDir(string user)
        {
            return Path.Combine(kTMA_CloudFiles_Dir_Path, user);
        }

        public static string getAppData_Users_Versions_Dir(string user)
        {
            return Path.Combine(Path.Combine(kTMA_CloudFiles_Dir_Path, user), kVersions_dirName);
        }
        /// <summary>
        /// The file and directory prefixes are both 11 characters long. phys_extractFileInfo relies
        /// on this when it uses kPhysDirPrefix's length for every directory name. The root folder
        /// uses the fixed name kPhysRootDirName instead of a prefix plus ID.
        /// </summary>
        public static string kPhysRootDirName { get { return "tma_root_dir"; } }
        public static string kPhysFilePrefix { get { return "tma_file___"; } }
        public static string kPhysDirPrefix { get { return "tma_dir____"; } }
        public static string kPhysFileVersionPrefix { get { return "tma_version____"; } }
        /// <summary>
        /// Computed on every access from a fresh Guid's default string form, and used to slice the
        /// ID out of a physical file name.
        /// </summary>
        static int kGuidLength { get { return Guid.NewGuid().ToString().Length; } }     // should alway = 36
        static string kEmptyContent { get { return "intentially empty content";  } }
        /// <summary>
        /// Returns "" when the login has no valid user. Documents-side records keep their own
        /// PathName, and a directory with an empty parent ID is the user's root folder with a fixed
        /// name. Every other record becomes user folder + separator + prefix + FileID + "_" +
        /// FileName. The directory test comes before the version test, so a record flagged as both
        /// gets the directory prefix.
        /// </summary>
        public static string phys_makeFileName(MyFileInfo fi)
        {
            string namePart = fi.FileName;
            Guid fileID = fi.FileID;
            Guid dirID = fi.parent_DirID;

            if (!APP.isValid(MyCntx.Current_Login.UserName)) return "";

            if (fi.isMyDocsFile)
            {
                return fi.PathName;
            }

            if (fi.isDirectory && fi.parent_DirID == Guid.Empty)
            {
                return Path.Combine(getAppData_UsersDir(MyCntx.Current_Login.UserName), kPhysRootDirName);
            }

            StringBuilder sb = new StringBuilder();
            string prefix;
            if (fi.isDirectory)
            {
                prefix = kPhysDirPrefix;
            } else if (fi.isVersion)
            {
                prefix = kPhysFileVersionPrefix;
            }
            else
            {
                prefix = kPhysFilePrefix;
            }
            // The "_" between the ID and the name is the single character phys_extractFileInfo
            // skips with its "+ 1".
            sb.AppendFormat("{0}{1}{2}{3}{4}{5}",
                getAppData_UsersDir(MyCntx.Current_Login.UserName), SysConst.kSeparatorStr,
                prefix,
                fi.FileID, "_",
                namePart);
            return sb.ToString();
        }
        /// <summary>
        /// nameOnFile must be a bare file name, because it is matched with StartsWith against the
        /// prefixes. Returns null for empty contents, for no decoded attributes, for a name without
        /// a known prefix, or for any exception such as a name too short to slice or an ID that is
        /// not a GUID. Record fields come from the decoded attributes. The name is only
        /// cross-checked, and a mismatch logs and asserts but does not reject the record.
        /// </summary>
        public static MyFileInfo phys_extractFileInfo(string indent, string nameOnFile, string fileContents_xml, out bool bad_xml)
        {
            bad_xml = false;
            MyFileInfo myFi = null;
            if (!APP.isValid(fileContents_xml))
            {
                MyDebug.DPrint($"{indent} file contents is empty, return null for MyFileInfo");
                return myFi;
            }
            try
            {

                FS_Attribute fs_attr = xCloud.decodeFileAttributes(indent, fileContents_xml, out bad_xml);
                if (fs_attr == null)        return null;

                myFi = new MyFileInfo();
                // The prefix decides the record kind: directory prefixes and the root name get a
                // directory record, and file and version prefixes get a plain one.
                if (nameOnFile.StartsWith(kPhysDirPrefix) || nameOnFile.StartsWith(kPhysRootDirName))
                {
                    myFi = MyFileInfo.createInfoForDir("new-dir");
                }
                else if (nameOnFile.StartsWith(kPhysFilePrefix) || nameOnFile.StartsWith(kPhysFileVersionPrefix))
                {
                    myFi = new MyFileInfo();
                }
                else
                {
                    return null;
                }
                int prefixLen = 0;
                // The root name reuses kPhysDirPrefix's length, but that value is never used,
                // because slicing below is skipped for the root.
                if (nameOnFile.StartsWith(kPhysDirPrefix) || nameOnFile.StartsWith(kPhysRootDirName))
                {
                    prefixLen = kPhysDirPrefix.Length;
                }
                else if (nameOnFile.StartsWith(kPhysFilePrefix))
                {
                    prefixLen = kPhysFilePrefix.Length;
                }
                else if (nameOnFile.StartsWith(kPhysFileVersionPrefix))
                {
                    prefixLen = kPhysFileVersionPrefix.Length;
                }
                else
                {
                    return null;
                }

                myFi.FileID = fs_attr.fileID;
                myFi.parent_DirID = fs_attr.dirID;
                myFi.FileType = fs_attr.type;
                myFi.Modified = fs_attr.modified;   // last time record was modified (Added, edited, renamed, ...)
                myFi.FileName = fs_attr.name;
                myFi.isDeleted = fs_attr.deleted;
                myFi.isCorrupted = fs_attr.corrupted;
                myFi.isDebug = fs_attr.debug;   // Fo debugging use only.
                // Owner is always the current login, whatever the stored attributes say. Only a
                // record whose stored name equals the user name gets the login's nickname.
                myFi.Owner = MyCntx.Current_Login.UserName;
                if (fs_attr.name.Equals(MyCntx.Current_Login.UserName))
                {
                    myFi.Nickname = MyCntx.Current_Login.NickName;
                }

                // Slicing example: for kPhysFilePrefix + ID + "_Notes", removing 11 characters
                // leaves ID + "_Notes". Keeping kGuidLength characters gives the ID. Removing 11 +
                // kGuidLength + 1 characters gives "Notes".
                if (nameOnFile != kPhysRootDirName)
                {
                    string guidPart = nameOnFile.Remove(0, prefixLen);
                    guidPart = guidPart.Remove(kGuidLength);
                    string namePart = nameOnFile.Remove(0, prefixLen + kGuidLength + 1);

                    if (myFi.FileName != namePart)
                    {
                        MyDebug.DPrint($"{indent} name on file should match name in contents. {myFi.FileName}  vs.  {namePart} ");
                        MyDebug.DoAssert(myFi.FileName == namePart, "name on file should match name in contents");
                    }

                    // new Guid throws on a malformed ID part, and the catch below turns that into
                    // a null result.
                    Guid fileID = new Guid(guidPart);
                    if (myFi.FileID != fileID)
                    {
                        MyDebug.DPrint($"{indent} ID's don't match for {myFi.FileName}   {myFi.FileID} vs. {fileID}");
                        MyDebug.DoAssert(false, "ID on file should match name in contents");
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.DPrint($"{indent} exception message: {ex.Message}");
                myFi = null;
            }
            return myFi;
        }
        /// <summary>
        /// Depth-first search of the whole tree under the root list. It goes into directories only
        /// and logs each visited name with a deeper indent per level. Guid.Empty never matches and
        /// returns false at once.
        /// </summary>
        public static bool myFS_verify_GUID_OnList(String indent, Guid fileID)
        {
            return myFS_verify_GUID_OnList(indent, fileID, myRootFileInfo.getList);
        }

        static bool myFS_verify_GUID_OnList(String indent, Guid fileID, MyLinkedList<MyFileInfo> list)
        {
            bool retVal = false;
            if (fileID == Guid.Empty) return false;

            if (list != null && list.Count > 0)
            {
                foreach (MyFileInfo fi in list.ToArray())
                {
                    if (fileID == fi.FileID)
                    {
                        return true;
                    }

                    MyDebug.DPrint($"{indent}  {fi.FileName}");
                    if (fi.isDirectory && myFS_verify_GUID_OnList(indent + "   ", fileID, fi.getList)) return true;
                }
            }
            return retVal;
        }


        /// <summary>
        /// Same walk as myFS_verify_GUID_OnList, but it matches with MyFileInfo.Equals. A null
        /// record returns false.
        /// </summary>
        public static bool myFS_verify_FI_OnList(String indent, MyFileInfo fi)
        {
            return myFS_verify_FI_OnList(indent, fi, myRootFileInfo.getList);
        }
        static bool myFS_verify_FI_OnList(String indent, MyFileInfo fi, MyLinkedList<MyFileInfo> list)
        {
            bool retVal = false;
            if (fi == null) return false;
            if (list != null && list.Count > 0)
            {
                foreach (MyFileInfo fi2 in list.ToArray())
                {
                    if (fi.Equals(fi2))
                    {
                        return true;
                    }

                    MyDebug.DPrint($"{indent}  {fi2.FileName}");
                    if (fi2.isDirectory && myFS_verify_FI_OnList(indent + "   ", fi, fi2.getList)) return true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Path lookup is left to MyFileInfo.getFileInfoForDir, starting from the root list.
        /// </summary>
        public static MyFileInfo getFileInfoForPath(string indent, string path)
        {
            MyFileInfo fi = MyFileInfo.getFileInfoForDir(indent, path, myRootFileInfo.getList);
            return fi;
        }
        /// <summary>
        /// Wraps the xml in CloudML.file together with FS_Attribute's attribute string, so the
        /// stored file carries the metadata phys_extractFileInfo decodes. Documents-side
        /// directories are created as real directories. Everything else is written compressed at
        /// the phys_makeFileName path. Exceptions are logged and not rethrown, so the caller gets
        /// no failure signal.
        /// </summary>
        public static void phys_WriteFile(string indent, MyFileInfo fi, string xml)
        {
            FS_Attribute attr = new FS_Attribute(fi);
            string xml_new = CloudML.file(xml, attr.MakeAttrs());
            string path = phys_makeFileName(fi);
            try
            {
                if (fi.isDirectory && fi.isMyDocsFile)
                {
                    // if this is NOT created, then writeCompressedFile fails silently.
                    Directory.CreateDirectory(path);
                }
                else
                {
                    xCloud.writeCompressedFile(indent, path, xml_new, fi);
                }
            }
            catch (Exception ex)
            {
                MyDebug.DPrint($"{indent}write failed: {ex.Message} ");
                MyDebug.DPrint($"{indent}write failed: {ex.StackTrace} ", MyDebug.kNoTrim);
            }
        }
        /// <summary>
        /// Paths containing the picker's Android virtual path count as existing without any check,
        /// and a leading "/content:" is stripped. Otherwise the parent folder's files are listed,
        /// and a file matches on the exact full path or on the same name once ".tma.txt" is folded
        /// to ".tma". For example, "x.tma.txt" matches "x.tma". Directory.GetFiles throws if the
        /// parent folder is missing, and nothing here catches that.
        /// </summary>
        public static bool MyFileExists(string indent, string full_path)
        {
            if (full_path.Contains(MyFilePicker.kAndroidVirtualPath))
            {
                return true;
            }
            if (full_path.StartsWith("/content:"))
            {
                full_path = full_path.Replace("/content:", "");
            }
            string[] fileEntries = Directory.GetFiles(getPathPartOfFullPathName(full_path));

            if (fileEntries.Contains(full_path))
            {
                return true;
            }
            foreach (string fileName in fileEntries)
            {
                string name1 = getFileNamePartOfPath(full_path);
                string name2 = getFileNamePartOfPath(fileName);
                if (name1.Replace(".tma.txt", ".tma") == name2.Replace(".tma.txt", ".tma")) return true;
            }
            MyDebug.DPrint_Output($"{indent} Does not exist: ");
            return false;
        }
        /// <summary>
        /// With mark_del_only set, nothing is removed: the physical path is only computed and
        /// logged. Otherwise the compressed file at that path is deleted.
        /// </summary>
        public static void phys_DeleteFile(string indent, MyFileInfo fi, bool mark_del_only = false)
        {
            FS_Attribute attr = new FS_Attribute(fi);
            string path = phys_makeFileName(fi);
            for (int i = 0; i < 20; i++)
            {
                MyDebug.DPrint($"{indent}Delete: {path}");
            }
            if (!mark_del_only)
            {
                xCloud.deleteCompressedFile(indent, path);
            }
        }

        public static void myFS_DoFileDrop(string indent, MyArrayList<string> fileList)
        {
            // While offline the dropped files are parked on the sign-in form to be opened after
            // connecting, or once the user chooses to work offline (myDoOK_callback).
            if (!APP.isConnected() && !MyForms.Form_Signin.workingOffline)
            {
                // do thhis next time we get connected.
                MyForms.Form_Signin.setPendingOpen(indent, fileList);
                return;
            }
            // Only a list that passes APP.isValid(fileList, 1) is handled. Anything else falls
            // through with no action.
            if (APP.isValid(fileList, 1))
            {
                // Without a Documents top directory, the drop cannot be resolved, so sign-in is
                // started and the files are not opened.
                if (MyForms.Form_Picker.top_MyDocs_Directory == null)
                {
                    APP.m_Signin(null);
                    return;
                }
                long file_count = 0;
                foreach (var one_file in fileList)
                {
                    MyDebug.DPrint($"{indent} fileList[{file_count}]: {one_file}");
                    file_count++;
                }

                // The first file's folder becomes the picker's top directory for the whole drop.
                // Every dropped file must therefore be listed there, and any file not found aborts
                // the drop with a message.
                string shared_dir = getPathPartOfFullPathName(fileList.First());
                if (!APP.isValid(shared_dir))
                {
                    APP.SendMsgBox_OK(indent, "Invalid directory path.");
                    return ;
                }

                MyFilePicker.getMyPicker().setup__top_MyDocs_Directory(indent, shared_dir);

                // Records are collected first and queued only after all of them resolve, so a
                // failure part-way queues nothing.
                MyArrayList<MyFileInfo> fi_list = new MyArrayList<MyFileInfo>();

                foreach (string full_path in fileList)
                {
                    if (!MyFileExists(indent, full_path))
                    {
                        APP.SendMsgBox_OK(indent, "File not found.", "This is a Software bug", "please send a bug report.");
                        return;
                    }
                    if (MyForms.Form_Picker.top_MyDocs_Directory.isOnList(indent,getFileNamePartOfPath( full_path), out MyFileInfo myFi ))
                    {
                        fi_list.Add(myFi);
                    }
                    else
                    {
                        APP.SendMsgBox_OK(indent, "File not found on top directory.", "This is a Software bug", "please send a bug report.");
                        return;
                    }
                }
                if (fi_list.Count > 0)
                {
                    foreach (MyFileInfo myFi in fi_list)
                    {
                        // Each file is opened later through APP's to-do queue, one
                        // eFS_OpenThisFile entry per file.
                        APP.addMyToDo(indent, APP.eToDo.eFS_OpenThisFile, (string)null, myFi);
                    }
                }
                return;
            }
            return ;
        }

        /// <summary>
        /// Reloads the local directory lists first. A null base returns null without an error
        /// message, and an existing name returns null with "Folder already exists". The new record
        /// gets a fresh Guid, copies owner and group from the base, and is added to the base's list
        /// in sorted order before the cloud folder is created. If cloud creation fails, it returns
        /// null with err_msg as set by xCloud. Otherwise the local write is started through
        /// PutLocalFile.
        /// </summary>
        public static MyFileInfo myFS_DoCreate_Dir(string indent, MyFileInfo base_dir_fi, string dir_name, DateTime create_time, out MyForms.MyErrorMsgs err_msg, bool initial_fs_stuff= false)
        {
            MyDebug.DPrint_whereFrom($"{indent} dir_name: '{dir_name}'   initial_FS: {initial_fs_stuff}");
            GetLocalDirLists(indent, false);    // re-get the lists as we may have been fucking the meta data files
            MyFileInfo dirFile = null;          // return value

            err_msg = null;
            if (base_dir_fi == null )
            {
                // hope we've made sure we can access
                MyDebug.DPrint($"{indent} base dir is null");
                return null;
            }
            if (myFS_DirExists(indent, dir_name, base_dir_fi.getList) != null) {
                err_msg = new MyForms.MyErrorMsgs("Folder already exists", kTMA_MyDocs_remove_Base(dir_name));
                return dirFile;
            }
            dirFile = MyFileInfo.createInfoForDir(base_dir_fi.Owner, base_dir_fi.Owner_id, base_dir_fi.myGroup, Guid.NewGuid(), dir_name, base_dir_fi, eFileLoc.local, false);
            dirFile.Modified = create_time;
            base_dir_fi.AddSortByString(indent, dirFile);

            if (!xCloud.CreateCloudFileOrDir(indent, dirFile, out err_msg))
            {
                return null;
            }
            PutLocalFile(indent, dirFile); // async

            return dirFile;
        }
        /// <summary>
        /// Needs a PathName that passes APP.isValid, otherwise returns null. It stamps EditedBy
        /// with the current login before handing the contents to PutLocalFile and returns the same
        /// record.
        /// </summary>
        public static MyFileInfo myFS_DoCreate_File(string indent, MyFileInfo fi, DateTime create_time, string contents)
        {
            string fullPath = fi.PathName;
            if (!APP.isValid(fullPath)) { return null; }

            MyDebug.DPrint($"{indent} path-filename {fullPath} ");
            fi.EditedBy = MyCntx.Current_Login.UserName;
            PutLocalFile(indent, fi, contents);       // async

            return fi;
        }

        /// <summary>
        /// Builds a Documents-side record for the given path and sets isDirectory after
        /// make_myDocs_FileInfo, so the record counts as a directory before PutLocalFile gets it.
        /// Invalid paths return null.
        /// </summary>
        public static MyFileInfo myFS_DoCreate_Folder_forPicker(string indent, string full_path_dir, DateTime create_time)
        {
            if (!APP.isValid(full_path_dir)) { return null; }

            MyDebug.DPrint($"{indent} path-filename {full_path_dir} ");

            MyFileInfo fi = MyFileInfo.make_myDocs_FileInfo(indent, null, full_path_dir, false);
            fi.isDirectory = true;


            PutLocalFile(indent, fi); // async

            return fi;
        }

    }
}
