/*
 * Manages the app's numbered debug trace logs: it names them, finds them, prunes old ones and
 * opens new ones. It also turns images into base64 text and back, and shows AppKit open panels to
 * pick a folder, a .tma file or an icon image. GetDebugTraceFile is the main path. It chooses a
 * user name and lists trace files whose names start with that user and platform. It stores them
 * newest first in all_debug_files, deletes those far behind the highest instance number, and opens
 * a new log one number past it. The DT_ helpers build and decode those names so instance numbers
 * round-trip. GetPrevDebugTraceFile relies on all_debug_files having been filled by an earlier
 * GetDebugTraceFile call, and the picker methods pass their results back through static fields on
 * the forms and through queued to-do items.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DebugStuff;
using static EqE_App.APP;
using static DebugStuff.MyDebug; //only brings static elements into scope

namespace EqE_App
{
    public class FileIO
    {
        public static string screenShot_png__path;
        /// <summary>
        /// Trace files matching the current user and platform prefix, newest creation time first;
        /// filled by GetDebugTraceFile and read by GetPrevDebugTraceFile, so it stays null until
        /// the former has run.
        /// </summary>
        public static System.IO.FileInfo[] all_debug_files;
        /// <summary>
        /// True while a folder rather than a file is being picked: PickTMAFolder sets it and
        /// PickTMAFile clears it.
        /// </summary>
        public static bool gettingFolder;

        /// <summary>
        /// Wraps the given stream for gzip decompression; because no leaveOpen argument is passed,
        /// disposing the returned stream also disposes org_fs.
        /// </summary>
        public static System.IO.Compression.GZipStream DecompressFileStream(System.IO.FileStream org_fs)
        {
            return new System.IO.Compression.GZipStream(org_fs, System.IO.Compression.CompressionMode.Decompress);
        }

        public static void CompressDebugFile()
        {
            // Creates or truncates debug_file.gz, resolved against the current working directory,
            // and closes it when the using block ends.
            using (System.IO.FileStream orgFS = System.IO.File.Create("debug_file.gz"))
            {
                new System.IO.Compression.GZipStream(orgFS, System.IO.Compression.CompressionLevel.Fastest);
            }
        }

        /// <summary>
        /// Makes do_test a one-shot probe: it is cleared on the first call.
        /// </summary>
        public static bool test_once = true;
        public static int test_num = 1;
        public static string firstFile1 = "none";
        public static string firstFile2 = "none";
        public static string message = "none";
        public static int kNumberDebugTraceCopies = 3;
        /// <summary>
        /// Static, so it is shared across calls of GetDebugTraceFile and the first-file read inside
        /// its pruning loop happens at most once per process.
        /// </summary>
        public static bool doOnce = true;

        public static void OpenSystemFinder(string indent)
        {
        }

        public static System.Collections.Generic.IEnumerable<string> ListFiles(string indent, string path)
        {
            // Appending "/.." makes this list the files of the folder above path, not of path
            // itself.
            var all_files = System.IO.Directory.EnumerateFiles(path + "/..");

            return all_files;
        }

        public static System.Collections.Generic.IEnumerable<string> ListDirs(string indent, string path)
        {
            var all_dirs = System.IO.Directory.EnumerateDirectories(path + "/");

            foreach (var d in all_dirs)
            {
                ListFiles(indent, d);
            }

            return all_dirs;
        }

        /// <summary>
        /// Prints each immediate subdirectory of path between banner lines; any exception, such as
        /// a missing drive or the empty string GetFolderPath returns for a folder the platform
        /// lacks, is printed instead of thrown.
        /// </summary>
        public static void test(string path)
        {
            try
            {
                myConsoleWrite("=========  Enter  ==============================================================================================");
                myConsoleWrite("testing path: " + path);
                var all_dirs = System.IO.Directory.EnumerateDirectories(path);

                foreach (var d in all_dirs)
                {
                    myConsoleWrite("   directories contents: " + d);
                }

                myConsoleWrite("=======================================================================================================");
            }
            catch (System.Exception e)
            {
                myConsoleWrite("exception: " + e.Message);
            }
        }

        public static void do_test(string filename)
        {
            // Every call after the first returns here without probing.
            if (!test_once)
                return;

            test_once = false;

            try
            {
                test("G:");
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonMusic));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonOemLinks));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Favorites));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts));
                test(System.Environment.GetFolderPath(System.Environment.SpecialFolder.History));
            }
            catch (System.Exception e)
            {
                Global.DumpException_no_Assert(e);
            }
        }
        public static string kTmaTraceFilePrefix => "TMA_";
        public static string kTmaBugReportPrefix => "TmaBugReport_ ";


        //=======  used to Decode DeBug Trace File Names  ====================================================//
        //
        static string removeFrom(string orgStr, string str)
        {
            // Keeps only the text before the first occurrence of str, e.g. ("bob_mac_7.log", "_")
            // gives "bob"; with no match the string comes back unchanged.
            string s = orgStr;

            if (orgStr.Contains(str))
            {
                s = orgStr.Remove(orgStr.IndexOf(str));
            }

            return s;
        }

        static string removeBeforeLast(string orgStr, string str)
        {
            string s = orgStr;

            if (orgStr.Contains(str))
            {
                // Removes up to and including the first character of the last match, so for a
                // one-character str like "_" only the text after it stays: "bob_mac_7.log" gives
                // "7.log". With a longer str the rest of str remains in the result.
                s = orgStr.Remove(0, orgStr.LastIndexOf(str) + 1);
            }

            return s;
        }

        static string removeBefore(string orgStr, string str)
        {
            string s = orgStr;

            if (orgStr.Contains(str))
            {
                // Drops the text before the first match but keeps the match itself: ("a/b/c", "/")
                // gives "/b/c".
                s = orgStr.Remove(0, orgStr.IndexOf(str));
            }

            return s;
        }

        //
        //=====================================================================================================//

        //=========   Build debug trace filename  =============================================================//

        public static string DT_BuildFilename_base(string user)
        {
            // Builds the prefix user + "_" + platform text + "_", e.g. "ann_P_" for user "ann" and
            // platform text P; GetDebugTraceFile uses it both as the search pattern and as the
            // start of new log names.
            System.Text.StringBuilder returned = new System.Text.StringBuilder();

            returned.Append(user);
            returned.Append("_");
            returned.Append(APP.kPlatform_small);
            returned.Append("_");

            return returned.ToString();
        }

        public static string DT_BuildFilename(string user, int instance)
        {
            // Appends the instance and ".log", e.g. "ann_P_3.log", from which DT_ExtractInstance
            // recovers 3.
            System.Text.StringBuilder returned = new System.Text.StringBuilder(DT_BuildFilename_base(user));

            returned.Append(instance.ToString());
            returned.Append(".log");

            return returned.ToString();
        }

        //=========    Decode File names  ======================================================================//

        public static string DT_ExtractFileName(string fullPath)
        {
            // Returns the text after the last separator. A null path and a path with no separator
            // both give "", so a bare name such as "ann_P_3.log" decodes to nothing here and in
            // every DT_ helper built on this.
            string returned = "";

            if (fullPath == null)
                return returned;


            if (fullPath.Contains(SysConst.kSeparatorStr))
            {
                returned = fullPath.Remove(0, fullPath.LastIndexOf(SysConst.kSeparatorStr) + 1);
            }

            return returned;
        }

        public static bool DT_ExtractInstance(string fullPath, out int result)
        {
            // Placeholder for the out value; int.TryParse overwrites it with the parsed number or
            // with 0, so it survives only if DT_ExtractInstance_Str throws.
            result = 333333;
            bool returned = false;

            try
            {
                // True only when the decoded text is a whole integer; "" or text such as "3a"
                // gives false.
                if (int.TryParse(DT_ExtractInstance_Str(fullPath), out result))
                {
                    returned = true;
                }
            }
            catch (System.Exception e)
            {
                DoNothing(e);
            }

            return returned;
        }

        public static string DT_ExtractInstance_Str(string fullPath)
        {
            string returned = "";
            var str = DT_ExtractFileName(fullPath);

            // Only names ending in .log and containing an underscore are decoded. removeBeforeLast
            // keeps what follows the last underscore and removeFrom cuts that at the first dot, so
            // ".../ann_P_3.log" gives "3" and ".../ann_P__12.log" gives "12".
            if (str.EndsWith(".log") && str.Contains("_"))
            {
                returned = removeFrom(removeBeforeLast(str, "_"), ".");
            }

            return returned;
        }

        public static string DT_ExtractUser(string fullPath)
        {
            // Keeps the file name up to its first underscore, so ".../ann_P_3.log" gives "ann"; a
            // user name that itself contains an underscore comes back cut at that point.
            return removeFrom(DT_ExtractFileName(fullPath), "_");
        }
        //=====================================================================================================//



        public static void myTest()
        {
            myConsoleWrite("myTest:  ");
        }

        /// <summary>
        /// Collects the full paths of at most the first two entries of all_debug_files, which
        /// GetDebugTraceFile ordered newest first, and returns MyDebug's current trace writer.
        /// fileMod is just the current UTC time, and the array is empty when all_debug_files is not
        /// valid.
        /// </summary>
        public static System.IO.StreamWriter GetPrevDebugTraceFile(string indent, out string[] toSend_fullPath, out DateTime fileMod)
        {
            toSend_fullPath = null;

            MyLinkedList<string> list = new MyLinkedList<string>("");

            object[] arb = all_debug_files;

            if (isValid(arb))
            {
                int col = 0;
                foreach (var f in all_debug_files)
                {
                    list.Add(f.FullName);

                    // The pre-increment stops the loop as soon as two paths are in the list.
                    if (++col >= 2)
                        break;
                }
            }

            toSend_fullPath = list.ToArray();
            fileMod = DateTime.UtcNow;

            return MyDebug.MyDebugFile;
        }

        static void WriteTraceToLogDisk(string indent, string user_name, string trace_name, string trace)
        {
        }

        /// <summary>
        /// Opens a new numbered trace log and returns its writer, or null when the app directory
        /// check fails. The out values start as "none", "" and the default DateTime; fileMod is not
        /// changed after that here, and toSend_fullPath is reset to "" whenever a caught exception
        /// is reported.
        /// </summary>
        public static System.IO.StreamWriter GetDebugTraceFile(string indent, out string full_path_name, out string toSend_fullPath, out DateTime fileMod)
        {
            full_path_name = "none";
            toSend_fullPath = "";
            fileMod = new DateTime();

            System.IO.StreamWriter returned = null;

            DPrint_whereFrom($"{indent}  Here ", MyDebug.kDeepStack);

            try
            {
                bool didCreate;
                // A false result returns null at once, but an exception thrown by the check is
                // only printed and the method carries on.
                if (MyFileSystem.VerifyOrCreate_TMA_Dir(indent, out didCreate) == false)
                {
                    DPrint($"{indent} C. Unable to create TheMathApp dir       '{MyFileSystem.kTMA_CloudFiles_Dir_Path}'");
                    return null;
                }
            }
            catch (Exception ex)
            {
                DPrint("Exp: " + ex.Message);
            }

            int max_instance = 0;
            string userName = TMA_Cloud.xCloud.kTMA_Name;

            // User name precedence: an explicitly set New_UserName, else the first name returned
            // by the last sign-in, else the app name; the check below also falls back when the
            // sign-in yields an unusable value.
            if (isValid(MyDebug.New_UserName))
            {
                userName = MyDebug.New_UserName;
            }
            else if (MyCntx.Get_LastSignin(indent, out string NOT__TO__USE, out string userId, out string nicName, out string firstName))
            {
                userName = NOT__TO__USE;
            }

            if (!isValid(userName))
                userName = TMA_Cloud.xCloud.kTMA_Name;

            string root_path = "";
            // A prefix such as "ann_P_", used both to find this user's earlier logs and to name
            // the new one.
            var root_file = DT_BuildFilename_base(userName);

            try
            {
                root_path = MyFileSystem.kTMA_CloudFiles_Dir_Path;

                if (!isDrd)
                {
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer)} ");
                    DPrint_Output($"{indent} File: {System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)} ");
                }

                // Logs live either in the Downloads folder or in the app's cloud-files folder. The
                // same flag decides again when the new path is built, so the search and the new
                // file use the same place.
                if (APP.Debug_TraceLogInDownloads)
                {
                    // Matches every file whose name starts with the prefix and orders them by
                    // newest creation time first.
                    all_debug_files = new System.IO.DirectoryInfo(MyFileSystem.getDownloadsDir)
                        .GetFiles(root_file + "*")
                        .OrderByDescending(f => f.CreationTime)
                        .ToArray();
                }
                else
                {
                    all_debug_files = new System.IO.DirectoryInfo(MyFileSystem.kTMA_CloudFiles_Dir_Path)
                        .GetFiles(root_file + "*")
                        .OrderByDescending(f => f.CreationTime)
                        .ToArray();
                }

                DPrint($"{indent} root_path: {MyFileSystem.kTMA_CloudFiles_Dir_Path} ");
                DPrint($"{indent} userName: {userName} ");

                if (isValid(all_debug_files))
                {
                    foreach (var f in all_debug_files)
                    {
                        DPrint("GetDebugTraceFile: here f " + f);

                        // Tracks the highest instance among files whose names decode; files that
                        // do not decode are skipped.
                        if (DT_ExtractInstance(f.FullName, out int instance))
                        {
                            if (max_instance < instance)
                            {
                                max_instance = instance;
                            }
                        }

                        // Overwritten on each pass, so after the loop it holds the last entry,
                        // which in this newest-first order is the oldest file.
                        toSend_fullPath = f.FullName;
                    }

                    //====  delete if more than N copies of trace  ===================================================================

                    foreach (var f in all_debug_files)
                    {
                        if (DT_ExtractInstance(f.FullName, out int instance))
                        {
                            // doOnce is static, so the full-text read below happens for the first
                            // decodable file of the first call only.
                            if (doOnce)
                            {
                                doOnce = false;

                                string file_name = f.FullName;

                                DPrint("GetDebugTraceFile: here1 f " + f.FullName);

                                try
                                {
                                    string file_data = System.IO.File.ReadAllText(file_name);
                                    // Takes the name after the last backslash; with no backslash
                                    // LastIndexOf gives -1, so the whole path is kept.
                                    var name_len = f.FullName.LastIndexOf("\\") + 1;
                                    var append_file_name = f.FullName.Remove(0, name_len);

                                    WriteTraceToLogDisk(indent, "myUserName", append_file_name, file_data);
                                }
                                catch (Exception ex)
                                {
                                    Global.DumpException_no_Assert(ex);
                                    toSend_fullPath = "";
                                }
                            }

                            try
                            {
                                // Deletes files more than 10 instances behind the highest. With
                                // max_instance 15, instance 4 is deleted (4 + 10 = 14 < 15) and
                                // instance 5 stays (15 is not below 15). A failed delete is only
                                // logged.
                                if (instance + 10 < max_instance)
                                {
                                    try
                                    {
                                        System.IO.File.Delete(f.FullName);
                                    }
                                    catch (Exception e)
                                    {
                                        DPrint_Output($"{indent} Delete failed: {e.Message} ");
                                    }
                                }
                            }
                            catch (System.Exception e)
                            {
                                Global.DumpException_no_Assert(e);
                                toSend_fullPath = "";
                            }
                        }
                    }
                }
                else
                {
                    DPrint($"{indent} NO FILES fount at root_path:  ");
                }
            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
                toSend_fullPath = "";
            }


            try
            {
                // Starts one past the highest existing instance, so 1 when none were found, and
                // keeps counting while the path exists, so an existing log is never reopened.
                do
                {
                    max_instance = max_instance + 1;
                    // The prefix already ends in "_", so the {0}_{1} pattern yields names like
                    // "ann_P__5". Decoding still gives 5 because the instance is read after the
                    // last underscore.
                    MyDebug.kDebugFileRootDir = Global.sprintf("{0}_{1}", root_file, max_instance);

                    string root_dir = "";

                    if (APP.Debug_TraceLogInDownloads)
                    {
                        root_dir = MyFileSystem.getDownloadsDir;
                        full_path_name = System.IO.Path.Combine(root_dir, MyDebug.kDebugFileRootDir);
                    }
                    else
                    {
                        full_path_name = System.IO.Path.Combine(root_path, MyDebug.kDebugFileRootDir);
                    }

                    full_path_name = full_path_name + ".log";
                }
                while (MyFileSystem.MyFileExists(indent, full_path_name));
                // Recorded before the writer is created, so it is set even if the StreamWriter
                // constructor throws.
                MyDebug.DebugTraceFullPathname = full_path_name;

                returned = null;

                if (isValid(full_path_name))
                {
                    DPrint($"{indent}  Opening: {full_path_name}  ");
                    returned = new System.IO.StreamWriter(full_path_name);
                }


                // Lines queued before the log existed are copied in with a "---BOOT: " prefix,
                // then the list is cleared and set to null so they are written only once.
                if (isValid(MyDebug.bootPrintList, 1))
                {
                    foreach (var i in MyDebug.bootPrintList)
                    {
                        returned?.WriteLine("---BOOT: " + i);
                    }

                    MyDebug.bootPrintList.ClearList();
                    MyDebug.bootPrintList = null;
                }
            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
                toSend_fullPath = "";
            }

            return returned;
        }

        public static string getImageStr(string indent, string image_path)
        {
            // Returns the file's bytes as base64 text, or "" when the path is not valid or reading
            // fails.
            string returned = "";

            try
            {
                if (isValid(image_path))
                {
                    returned = Convert.ToBase64String(System.IO.File.ReadAllBytes(image_path));
                }
            }
            catch (System.Exception e)
            {
                DPrint_whereFrom($"image_path: {image_path}");
                Global.DumpException_no_Assert(e);
                returned = "";
            }

            return returned; ;
        }

        public static void putWrappedImage(string indent, string wrappedImage, string outFilePath)
        {
            // Strips the outer "image" element to get the base64 payload. A malformed payload
            // makes Convert.FromBase64String throw, and nothing in this method catches it.
            var str = TMA_Cloud.CloudML.StripElementOuter(indent, wrappedImage, "image");

            var bytes = Convert.FromBase64String(str);

            using System.IO.FileStream stream = new System.IO.FileStream(outFilePath, System.IO.FileMode.Create);
            // FileMode.Create truncates any existing file, so the output holds only the decoded
            // bytes.
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The caller-info parameters are forwarded to each DPrint so the output names the caller,
        /// not this method.
        /// </summary>
        public static void dumpLocalFilesPath(string indent, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            try
            {
                var all_files = System.IO.Directory.GetFiles(MyFileSystem.kTMA_CloudFiles_Dir_Path);
                foreach (var f in all_files)
                {
                    var lw = System.IO.File.GetLastWriteTime(f);

                    int instance;
                    // Only files whose names decode to an instance are listed.
                    if (DT_ExtractInstance(f, out instance))
                    {
                        // Remove(0, LastIndexOf) keeps the separator, so the printed name starts
                        // with it.
                        string nicName = f.Remove(0, f.LastIndexOf(SysConst.kSeparator));
                        DPrint($"{indent} dump:  {instance}    {lw.ToLocalTime()}    file: {nicName}", memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                    }
                }
            }
            catch (System.Exception e)
            {
                DPrint($"{indent} dumpLocalFilesPath failed  {e.Message}  ", memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                DPrint($"{indent} dumpLocalFilesPath failed  {e.StackTrace}  ", memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            }
        }

        /// <summary>
        /// Goes through a temp file: the bytes are written to kTempPath and an NSImage is loaded
        /// from there. It returns null if either step throws, and PickImageForIcon overwrites the
        /// same temp path.
        /// </summary>
        public static object getImageFrom(byte[] bytes)
        {
            object returned = null;

            try
            {
                System.IO.File.WriteAllBytes(MyFileSystem.kTempPath, bytes);

                returned = new AppKit.NSImage(MyFileSystem.kTempPath);
            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
            }

            return returned;
        }

        public static object getImageFrom(string str)
        {
            // Base64 decoding happens outside the try of the byte overload, so bad text throws to
            // the caller.
            return getImageFrom(Convert.FromBase64String(str));
        }

        public static bool ThumbnailCallback()
        {
            return true;
        }

        /// <summary>
        /// Opens a directory-only panel starting in the user's docs folder. On OK it stores the
        /// chosen folder, clears the picked file name and queues ePickerDone with folder +
        /// separator + filename and the xml.
        /// </summary>
        public static void PickTMAFolder(string indent, string filename, string xml)
        {
            try
            {
                DPrint_Output($"{indent}Folder:   {filename}   {xml}", kNoTrim);

                gettingFolder = true;

                var openPanel = AppKit.NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = false;
                openPanel.CanChooseDirectories = true;
                openPanel.Directory = MyFileSystem.kTMA_MyDocs_Path_User;

                var result = openPanel.RunModal();

                // RunModal returns 1 for the OK button; on cancel nothing is stored.
                if (result == 1)
                {
                    // Only the first selected URL is used.
                    var url = openPanel.Urls[0];

                    var path = url.Path;
                    DPrint($"{indent} picked: {path}", force: false);

                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_name = "";
                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_path = path;

                    addMyToDo(indent, APP.eToDo.ePickerDone, MyForms.Form_Picker._myFilePicker.DevicePicked_file_path + SysConst.kSeparatorStr + filename, xml);
                }
            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
            }
        }

        public static void PickTMAFile(string indent)
        {
            try
            {
                gettingFolder = false;

                DPrint_Output($"{indent} here");

                var openPanel = AppKit.NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = true;
                openPanel.CanChooseDirectories = false;
                // Limits the panel to files with the .tma extension.
                openPanel.AllowedFileTypes = new string[] { "tma" };

                nint result = openPanel.RunModal();

                // On OK the picked path is split into file name and folder; otherwise both are
                // cleared so the picker sees no selection.
                if (result == 1)
                {
                    var url = openPanel.Urls[0];

                    var path = url.Path;
                    DPrint($"{indent} picked: {path}", force: false);

                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_name = MyFileSystem.getFileNamePartOfPath(path);
                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_path = MyFileSystem.getPathPartOfFullPathName(path);
                }
                else
                {
                    DPrint_Output($"{indent} canceled, RunModal returned: {result}");

                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_name = "";
                    MyForms.Form_Picker._myFilePicker.DevicePicked_file_path = "";
                }

            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
            }
        }

        public static void PickImageForIcon(string indent)
        {
            try
            {
                var openPanel = AppKit.NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = true;
                openPanel.CanChooseDirectories = false;
                openPanel.AllowedFileTypes = new string[] { "bmp", "jpg", "png" };

                var result = openPanel.RunModal();

                if (result == 1)
                {
                    Foundation.NSUrl url = openPanel.Urls[0];

                    if (url != null)
                    {
                        // The NSImage is loaded from a copy at kTempPath, while the base64 text
                        // comes from the original bytes.
                        byte[] bytes = System.IO.File.ReadAllBytes(url.Path);
                        System.IO.File.WriteAllBytes(MyFileSystem.kTempPath, bytes);

                        // GettingImage chooses the target: the editor's image shape when the flag
                        // is set, otherwise the signed-in user's profile picture.
                        if (MyForms.Form_Editor.GettingImage)
                        {
                            if (MyForms.Form_Editor._Image_shape != null)
                            {
                                MyForms.Form_Editor._Image_shape.setImage(indent, new AppKit.NSImage(MyFileSystem.kTempPath));
                                MyForms.Form_Editor._Image_shape.setImage_str(indent, Convert.ToBase64String(bytes));
                                MyForms.Form_Editor._Image_shape.syncShapeAttrs(indent);

                                addMyToDo("", APP.eToDo.eRefreshMB, MyForms.Form_Editor._Image_shape.Get_myView_Stk(false));
                            }

                            // Cleared even when there is no image shape, so the next pick goes to
                            // the profile.
                            MyForms.Form_Editor.GettingImage = false;
                        }
                        else
                        {
                            // Updates the login's image and base64 text, marks the profile form as
                            // having a new picture, and refreshes its button icon and picture box.
                            MyCntx.Current_Login.picture = new AppKit.NSImage(MyFileSystem.kTempPath);
                            MyCntx.Current_Login.picture_str = Convert.ToBase64String(bytes);
                            MyForms.Form_Profile._myIconPB.pic = MyCntx.Current_Login.picture;
                            MyForms.Form_Profile.haveNewPicture = true;
                            MyForms.Form_Profile._this_.setConnectedButtonIcon(indent);
                            MyForms.Form_Profile._myIconPB.refreshMe_BM(indent, "PickImageForIcon");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Global.DumpException(e);
            }
        }
    }
}
