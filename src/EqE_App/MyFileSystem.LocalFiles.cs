/*
 * Creates files in a folder and mirrors them to the cloud, reads and writes file text through the
 * compressed-file calls, looks up names in folder lists, and builds the app and document folder
 * trees with their demo files. Creation from a path string looks up the folder's info and hands
 * off to the overload that takes a MyFileInfo. That overload checks for a duplicate, builds the
 * new info, writes the local copy, and for folders outside MyDocs adds it to the folder's list and
 * to the cloud, undoing the local steps if the cloud steps fail. VerifyCreate_Local_Dir seeds its
 * demo files through that same creation path. The debug helpers print nested file lists with their
 * details lined up in columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DebugStuff;
using TMA_Cloud;
using Encoding = System.Text.Encoding;

namespace EqE_App
{
public static partial class MyFileSystem
    {

    /// <summary>
    /// Turns a folder path into its folder info and hands off to the overload below. It returns
    /// null when the name is invalid (both messages empty), when the path is empty (root refused),
    /// or when the folder can't be found.
    /// </summary>
    public static MyFileInfo? myFS_DoCreate_File(string indent, string inDirPath, string filename, DateTime create_time,
                eFileType type, string? contents, out string? eErr1, out string? eErr2)
        {
        // Both out values are set first so every early return leaves them assigned; callers can
        // test eErr1 for a message.
        eErr1 = ""; eErr2 = "";
        if(!APP.isValid(filename)) { return null; }

        MyDebug.DPrint($"{indent} path {inDirPath} ");
        MyDebug.DPrint($"{indent} name {filename} ");

        MyLinkedList<MyFileInfo>? infoRoot  = GetLocalDirLists(indent);    // get a deep copy of the all the files
        MyFileInfo? ret             = default(MyFileInfo);
        MyFileInfo? base_dir_fi     = default(MyFileInfo);


        // An empty folder path stands for the root folder, and new files are refused there with a
        // permission message.
        if(inDirPath.Equals("")) {
            eErr1 = "At root folder";
            eErr2 = "permission denied";
            return ret;
            }

        // A folder whose fi_list is null counts as not found too, since the new file needs a child
        // list to be added to.
        base_dir_fi = MyFileInfo.getFileInfoForDir(indent, inDirPath, infoRoot);
        if(base_dir_fi == null || base_dir_fi.fi_list == null) {
            eErr1 = "Folder not found";
            eErr2 = $"' {inDirPath} '";

            MyDebug.DPrint($"{indent} {eErr1}: {eErr2} while inserting {filename} ********************************************************************");
            return ret;
            }

        // The out values are passed straight through, so messages set by the other overload reach
        // this caller unchanged.
        return myFS_DoCreate_File(indent, base_dir_fi, filename, create_time, type, contents, out eErr1, out eErr2);

    }   // myFS_DoCreate_File




    public static void myFS_DoRestore(string indent, MyFileInfo restore_fi, out string eErr)
       {
        eErr = "";

        MyDebug.DPrint_whereFrom($"{indent} {restore_fi.FileName}   initial_FS: {restore_fi.ToString()}");

        
        MyLinkedList<MyFileInfo>?  local_FS  = GetLocalDirLists(indent);    // get a deep copy of the local files

        }   // myFS_DoRestore


    // Returns
    //   MyFileInfo          as filled as we could... with FileName, Owner, create time     
    public static MyFileInfo? myFS_DoCreate_File(string indent, MyFileInfo base_dir_fi, string filename, DateTime create_time,
            eFileType type, string? contents, out string? eErr1, out string? eErr2)
       {
        // Runs in a fixed order: duplicate check, build the new info, write the local copy, then
        // (outside MyDocs only) add it to the folder list and create it in the cloud. It returns
        // the new info, or null with eErr1/eErr2 saying why.
        MyDebug.DPrint_Output($"{indent} {base_dir_fi.FileName}   File: {filename}");
        MyLinkedList<MyFileInfo>?   local_FS        = GetLocalDirLists(indent);    // get a deep copy of the local files; some files may be cloud files awaiting download
        MyFileInfo?                 ret             = null;

        eErr1   = "";
        eErr2   = "";



        //  ----------------  if File already exists then return null -------------------------
        //
        if(base_dir_fi.isMyDocsFile) {
            // MyDocs folders are checked on disk by joining the folder's PathName and the new
            // name. Other folders are checked against the in-memory child list through
            // myFS_FileExists.
            if(MyFileExists(indent, Path.Combine(base_dir_fi.PathName, filename))) {
                eErr1   = "File Exists";
                eErr2   = filename;
                return null;
                }
            }
        else if(myFS_FileExists(indent, filename, base_dir_fi) == true) {
            // Prints the folder's child list to debug output before reporting the duplicate, so
            // the clash can be seen in the log.
            DumpFileInfo(indent, base_dir_fi.getList);
            eErr1 = "File Exists";
            eErr2 = filename;
            return null;
            }

        //                            
        //  ----------------  if File doesn't exist, continue -------------------------



        //  Create info for the new file about to be created
        //
        string? owner = base_dir_fi.Owner;
        // MyDocs files take their info from make_myDocs_FileInfo with the folder as parent.
        if(base_dir_fi.isMyDocsFile) {
            ret = MyFileInfo.make_myDocs_FileInfo(indent,  base_dir_fi,  filename, false);
            }
        else
            {
            // Other files get a fresh Guid, the folder's owner, owner id and group, a local
            // location, read_write permission, and the type and create time given by the caller.
            ret = MyFileInfo.createInfoForFile(owner, base_dir_fi.Owner_id, base_dir_fi.myGroup, filename, Guid.NewGuid(), base_dir_fi,
                false, false, eFileLoc.local, eFSPermission.read_write, type, create_time);
            }

        // If either factory gives back null, nothing is written and null is returned with both
        // messages still empty.
        if(ret != null)       //  i.e., file info is good
            {
            MyDebug.DPrint($"{indent} got file info:  {ret.ToString()}");



            //  write it to the local file system, for sure
            //
            if(contents == null) {
                MyDebug.DPrint_Output($"{indent} put empty local:  {ret.ToString()}");
                // Null contents are replaced by CloudML.kEmptyFile, so the local file is always
                // written. With no mod date passed, PutLocalFile sets Modified to the current UTC
                // time.
                PutLocalFile(indent,  ret,  CloudML.kEmptyFile);       // make sure we can put an empty file in it
                }
            else // file contents is NOT null, write loc w/ content
                {
                MyDebug.DPrint_Output($"{indent} put local with content:  {ret.ToString()}");
                // Given contents are written as they are, with no check that they hold XML.
                PutLocalFile(indent,  ret,  contents);
                }




            // add it to the *BASE* local and cloud file system if not MyDocs folder
            //
            if(ret.isMyDocsFile == false)
                {
                // MyDocs files never reach this block: they live only on disk, are not added to
                // the folder list and are not sent to the cloud.
                MyDebug.DPrint($"{indent} add to the base list dir");
                // The entry goes into the folder's sorted child list before the cloud calls, so a
                // later myFS_FileExists finds it; each failure branch removes it again.
                base_dir_fi.AddSortByString(indent,  ret);

                // The local file is already written at this point, so every failure branch below
                // deletes it, takes it out of the folder's list and returns null, leaving no local
                // copy without a cloud copy.
                if(xCloud.isConnected_User(null))
                    {
                    // Two cloud steps run in order: create the entry, then upload. The upload gets
                    // the caller's contents, which may be null, not the placeholder written
                    // locally.
                    if(xCloud.CreateCloudFileOrDir(indent, ret, out string? eErr_Create_CloudFolder)) {
                        if(xCloud.PutCloudFile(indent, ret, contents, out MyForms.MyErrorMsgs? e_msg, false)) {
                            MyDebug.DPrint($"{indent} new file created with content sent {ret.FileName}");
                            }
                        else
                            {
                            // Reached when the cloud entry was created but the upload failed;
                            // eErr2 is taken from the create step's message.
                            eErr1 = "Cloud file failed";
                            eErr2 = eErr_Create_CloudFolder;
                            DeleteLocalFile(indent,  ret);                     // don't create bogus files or deep nested dirs no local or cloud exist to.
                            base_dir_fi.Remove(ret);
                            ret = null;         // error, return null
                            }
                        }
                    else
                        {
                        // Reached when the cloud entry could not be created; eErr2 carries the
                        // message from CreateCloudFileOrDir.
                        eErr1 = "Cloud file failed";
                        eErr2 = eErr_Create_CloudFolder;
                        DeleteLocalFile(indent,  ret);                     // don't create bogus files or deep nested dirs no local or cloud exist to.
                        base_dir_fi.Remove(ret);
                        ret = null;         // error, return null
                        }
                    }
                else
                    {
                    // With no connected user the new file is not kept at all, so outside MyDocs a
                    // file stays only when both the local copy and the cloud copy were made.
                    eErr1 = "Not connected. Failed";
                    eErr2 = "";
                    DeleteLocalFile(indent,  ret);                     // don't create bogus files or deep nested dirs no local or cloud exist to.
                    base_dir_fi.Remove(ret);
                    ret = null;         // error, return null
                    }
                }

            }

        // Non-null only when every step needed for this folder kind succeeded.
        return ret;


        }   // myFS_DoCreate_File



    public static MyFileInfo CopyFileInfo_NewGuid(string indent, MyFileInfo source)
       {
        // Copies owner, owner id, group, name and type from the source, but gives the copy a new
        // Guid, no parent, location none, read_write, and the current UTC time. The source's
        // Modified date is not carried over.
        MyFileInfo newFi       = MyFileInfo.createInfoForFile(source.Owner, source.Owner_id, source.myGroup, source.FileName, Guid.NewGuid(), null,
                            false, false, eFileLoc.none, eFSPermission.read_write, source.FileType, DateTime.UtcNow);
        return newFi;
       }






    /// <summary>
    /// Reads a file's text. MyDocs files use their stored PathName, other files the name built by
    /// phys_makeFileName. It returns null if the path is invalid or under 10 characters, the read
    /// fails, the text is empty, or the XML won't parse.
    /// </summary>
    public static string? GetLocalFile(string indent, MyFileInfo fi)
       {
        string? ret = null;
        string? pathName;

        if(fi.isMyDocsFile) { 
            pathName = fi.PathName;
            }
        else
            {
            pathName = phys_makeFileName(fi);
            }

		if(!APP.isValid(pathName) || pathName.Length < 10) { return ret; }


		
        // The file info is passed along with the path to the reader.
        if(xCloud.readCompressedFile(indent, pathName, out string? f, fi))  { 
            if(APP.isValid(f)) {
                ret = f;
                MyDebug.DPrint($"{indent}file  {fi.FileName} read: {f}", MyDebug.kNoTrim);

                if(ret.ToCharArray()[0] != '<') { ret = ret.Remove(0, 1); }  // remove BOM in c# Encoding.UTF8

                // get proper modified attribute from the file it's self, not the directory
                //
                XmlElement? xelt  = CloudML.Get_XmlDocElement(indent, ret, out bool bErrParsing);
                // A parsed element sets fi.Modified from the file's own attributes. A parse error
                // makes the read return null. No element and no error returns the text with
                // Modified untouched.
                if(xelt != null) {
                    FS_Attribute    fsa      = FS_Attribute.GetAttribs(indent,  xelt,  null);
                    fi.Modified = fsa.modified;     //  update mod date
                    }
                else if(bErrParsing) {
                    MyDebug.DPrint($"{indent}file bad xml {fi.FileName} read: {ret}", MyDebug.kDeepStack);
                    ret = null;
                    }
                }
           }
        return ret;
       }        // GetLocalFile


    /// <summary>
    /// Sets fi.Modified before writing. A default mod means the current UTC time; any other value
    /// is copied as given, which lets a caller keep an older timestamp. The result is true however
    /// the write goes.
    /// </summary>
    public static bool PutLocalFile(string indent, MyFileInfo fi, string? xml = "", DateTime mod = default(DateTime))
        {
        bool bRet    = true;

        if(mod == default(DateTime))
            {
            fi.Modified  = DateTime.UtcNow;                                    // make now
            MyDebug.DPrint_whereFrom($"{indent} NOW: {fi.ToString()}");
            }
        else
            {
            fi.Modified  = mod;
            MyDebug.DPrint($"{indent} {fi.ToString()}");

            }



        // xml defaults to an empty string, and a null value is passed on to phys_WriteFile as
        // well.
        phys_WriteFile(indent, fi, xml);

        return bRet;

        }   // PutLocalFile



     // =========================== Debugging =======================================
        #region  -----  Debugging  -----

    //
    //  if you move this function, change tags in routine so we see correct file name and line in dprint
    private static string myFormatStrs(string s0, string s1)
        {
        // Left-aligns s0 in 90 columns and s1 in 140 so names and details line up across rows;
        // longer strings are kept whole and push the columns over.
        var sb = new StringBuilder();
        sb.AppendFormat("{0,-90}   ", s0);
        sb.AppendFormat("{0,-140}  ", s1);
        return sb.ToString();
        }

    /// <summary>
    /// Prints one entry, then recurses into its children with the indent grown by four spaces. The
    /// caller-info values are only passed down and never printed.
    /// </summary>
    public static void DumpNestedFileList(string indent, MyFileInfo? fi,
            [CallerMemberName] string       m = "",
            [CallerFilePath] string         s = "",
            [CallerLineNumber] int          n = 0)
        {
        if(fi != null) {
            MyDebug.DPrint(myFormatStrs(indent + fi.FileName, fi.ToString_noFileName()));
            DumpNestedFileList(indent + "    ", fi.getList, m,s,n);
            }
        }

    /// <summary>
    /// Walks the list by index and recurses into each child list, so indent depth matches nesting
    /// depth. A null list prints nothing.
    /// </summary>
    public static void DumpNestedFileList(string indent, MyLinkedList<MyFileInfo>? files,
            [CallerMemberName] string       m = "",
            [CallerFilePath] string         s = "",
            [CallerLineNumber] int          n = 0)
        {
        if(files != null) {
            for(int i = 0; i < files.Count; i++) {
                MyFileInfo? fi = files.AtIndex(i);

                MyDebug.DPrint(String.Format(indent + fi.ToString_noFileName()));
                DumpNestedFileList(indent + "    ", fi.getList, m,s,n);
                }
            }
        }



    /// <summary>
    /// Prints the directory name, then each entry in quotes; a null array prints only the name.
    /// </summary>
    public static void DumpStrs(string indent, string[] files, string dir_name)
        {

        MyDebug.DPrint($"{indent} {dir_name}");
        if(files is not null) {
            foreach (string s in files)
                {
                MyDebug.DPrint($"{indent} '{s}'");
                }
            }
       
        }

    /// <summary>
    /// Writes the data to a copy named with "___Corrupted" added (for example "a.xml" becomes
    /// "a.xml___Corrupted"), then deletes the original. Writing first means the data is saved
    /// before the original goes.
    /// </summary>
    public static void saveCorruptedFile(string indent, string filename, string data_xml)
       {
        string filename_corrupted   = filename;
        string filename_eCorruptd   = filename + "___Corrupted";

        MyDebug.DPrint($"{indent} corrupted, save to: {filename_eCorruptd}   data: {data_xml}", MyDebug.kNoTrim);
        MyDebug.DPrint($"{indent} corrupted, delete: {filename_corrupted}");


        // true is passed for the flag named bIsDataCompressed.
        bool bIsDataCompressed = true;
        xCloud.writeCompressedFile(indent, filename_eCorruptd, data_xml, null, bIsDataCompressed);
        xCloud.deleteCompressedFile(indent, filename_corrupted);
       }   // saveCorruptedFile




    #endregion   // ----------------------- Debugging ---------------------------------


    public static MyLinkedList<MyFileInfo>? GetLocalDirLists(string indent, bool debugTraceFiles = false)
       {
        string eyeCatcher   = "loc: ";
        indent += eyeCatcher;

        return null;
        }   // GetLocalDirLists



    /// <summary>
    /// Lists the current user's versions folder for debug output only, printing each matching path.
    /// </summary>
    public static bool myFS_GetVersionFiles    (string indent, MyFileInfo dirFi)
        {
        bool bError     = false;
        // The version prefix followed by a wildcard matches every stored version of every file.
        string ext      = kPhysFileVersionPrefix + "*";    // this is what allows us to access all versions of a file


        // Nothing is listed when the versions folder is missing.
        if(fs_Users_Versions_DirExists(MyCntx.Current_Login.UserName, out String? p)) {

            string[] pFiles     = Directory.GetFiles(p, ext);                               // just debugging.

            if(APP.isValid(pFiles)) {
                foreach (string s in pFiles) {
                    MyDebug.DPrint($"{indent}  version_files:  {s} ");
                    }
                }

            }

        return bError;
        }   // myFS_GetVersionFiles



    /// <summary>
    /// Looks for a name among a folder's children. A path holding SysConst.kSeparator is split: the
    /// part after the last separator is the name, and myFS_DirExists finds the folder within
    /// dirFi's children. Without a separator, dirFi's own children are searched.
    /// </summary>
    public static bool myFS_FileExists(string indent, string path_name, MyFileInfo dirFi)
       {
        bool bRet               = false;
        MyLinkedList<MyFileInfo>? subTree   = dirFi.getList;
        MyLinkedList<MyFileInfo>? dirTree   = null;
        string name             = path_name;

        if(path_name.Contains(SysConst.kSeparator)) {
            // Everything after the last separator is the name, so "docs" + separator + "x.eqe"
            // looks for "x.eqe".
            name            = path_name.Substring(path_name.LastIndexOf(SysConst.kSeparator) + 1);
            MyFileInfo d        = MyFileSystem.myFS_DirExists(indent, path_name, subTree);
            // A result with Count 0 counts as a missing folder, and false is returned.
            if(d.Count == 0) {
                MyDebug.DPrint($"{indent}directory not found: {path_name} while inserting {name} ********************************************************************");
                return bRet;
                }
            dirTree   = d.getList;
            }
        else {
            dirTree   = subTree;
            }

        if(dirTree != null)
           {
           foreach (var item in dirTree)
               {
               // string.Equals compares ordinally, so "A.txt" and "a.txt" are different names
               // here.
               if (item.FileName.Equals(name)) {
                   MyDebug.DPrint($"{indent}file found: {name} ********************************************************************");
                   bRet    = true;
                   break;
                    } 
               }
           }

       return bRet;
       }       // myFS_FileExists


    public static void
    test(string indent) {
        MyDebug.myConsoleWrite($"test: A.0");
        }


    // returns true if the app dir already exists or could be created
    //
    public static bool VerifyOrCreate_TMA_Dir(string indent, out bool createdFirstTime)
        {
        // Checks for the app folder with an empty subpath. If it is missing, creates the cloud
        // files folder and the screenshot folder, each only if absent, then checks again. Any
        // exception gives false.
        bool bRet               = false;

        createdFirstTime        = false;

        try {

            // created fist time if we return early here
            if(TMACldFiles_PathExists(indent, "")) {
                MyDebug.DPrint($"{indent} AppData_DirExists returns true");
                createdFirstTime    = true;
                return true;
                }

            // create the dir if it doesn't exist 
            MyDebug.DPrint($"{indent} Create {kTMA_CloudFiles_Dir_Path}");

            // The Exists check only keeps the log to real creations; CreateDirectory also builds
            // missing parent folders.
            if(!Directory.Exists(kTMA_CloudFiles_Dir_Path)) {
                MyDebug.DPrint_Output($"{indent} CreateDirectory: '{kTMA_CloudFiles_Dir_Path}'");
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{kTMA_CloudFiles_Dir_Path}'");
                Directory.CreateDirectory(kTMA_CloudFiles_Dir_Path);
                }


            // The screenshot folder is checked on its own, so a missing one is created even when
            // the base folder is already there.
            if(!Directory.Exists(kTMA_CloudFiles_ScreenShot_Path)) {
                MyDebug.DPrint_Output($"{indent} CreateDirectory: '{kTMA_CloudFiles_Dir_Path}'");
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{kTMA_CloudFiles_Dir_Path}'");
                Directory.CreateDirectory(kTMA_CloudFiles_ScreenShot_Path);
                }


            // success?  return whatever w/ error message if no success
            bRet                    = TMACldFiles_PathExists(indent, "");
            // The return value comes from this second check, not from the CreateDirectory calls.
            if(!bRet) {
                MyDebug.DPrint_eyeCatcher($"{indent} A. Unable to create TheMathApp dir       '{kTMA_CloudFiles_Dir_Path}'");
                }

            }
        catch(Exception ex) {
            // Exceptions from the checks or the creation are dumped and turned into false, not
            // rethrown.
            Global.DumpException(ex, "");
            bRet    = false;
            MyDebug.DPrint_eyeCatcher($"{indent} B. Unable to create TheMathApp dir       '{kTMA_CloudFiles_Dir_Path}'");
            }


        return bRet;
        }       // VerifyOrCreate_TMA_Dir



    public static bool Get_TMA_Demo_Files(string indent)
        {
        return false;
        }   // Get_TMA_Demo_Files




    // VerifyCreate_Local_Dir    
    // 
    // Expects                          Dir name check: MyDocs is exposed in iSO so user can pull files off device
    //
    public static bool VerifyCreate_Local_Dir(string indent)
    {
        // Creates the MyDocs chain (base, path, user, demo, images, PDFs) one folder at a time,
        // then seeds the demo files. The result comes only from myFS_MyDocs_DirExists at the end.
        bool ret = false;

        try {

            string myDocsTma    = kTMA_MyDocs_base;

            if(!Directory.Exists(myDocsTma)) {
                System.IO.Directory.CreateDirectory(myDocsTma);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma}'");
                }
            else {
                MyDebug.DPrint($"{indent} exists: '{myDocsTma}'");
                }



            // make  ~/Machine User root level dir
            String? myDocsTma_base        = kTMA_MyDocs_Path;

            if(!Directory.Exists(myDocsTma_base)) {
                System.IO.Directory.CreateDirectory(myDocsTma_base);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma_base}'");
                }
            else {
                MyDebug.DPrint($"{indent} exists: '{myDocsTma_base}'");
                }


            // make ~/Machine User/UserName dir
            String? myDocsTma_userName        = kTMA_MyDocs_Path_User;

            if(!Directory.Exists(myDocsTma_userName)) {
                System.IO.Directory.CreateDirectory(myDocsTma_userName);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma_userName}'");



                // Only on the APP.isDrd platform, and only when the user folder was just created,
                // a test.txt holding CloudML.kAlgebra is written there through the MyDocs creation
                // path; its result is discarded.
                if(APP.isDrd) {
                    myFS_DoCreate_File(indent, MyFileInfo.make_myDocs_FileInfo(indent, null, myDocsTma_userName), "test.txt", DateTime.UtcNow, eFileType.equation, CloudML.kAlgebra, out _, out _);
                    } 



                MyDebug.DPrint_Output($"{indent} create: '{myDocsTma_userName}'");
                }
            else {
                MyDebug.DPrint($"{indent} exists: '{myDocsTma_userName}'");
                }


            // make ~/Machine User/UserName/Tma Demo dir
            String? myDocsTma_base_demo           = $"{kTMA_MyDocs_Path__TMA_Demo}";
            // The demo folder is created if missing, but the demo files below are attempted on
            // every run.
            if(!Directory.Exists(myDocsTma_base_demo)) {
                System.IO.Directory.CreateDirectory(myDocsTma_base_demo);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma_base_demo}'");
                }


            // put the demo files into the demo dir
            MyFileInfo? demoDir_fi      = MyFileInfo.make_myDocs_FileInfo(indent, null, myDocsTma_base_demo);
            // The demo folder's info is built from its path with no parent, so the creation
            // overload treats it as a MyDocs folder.
            if(demoDir_fi != null) {
                // Each demo file is tried only if the one before it returned non-null. A file that
                // already exists returns null with "File Exists", so on later runs the chain stops
                // at the first file.
                MyFileInfo? demo_fi     = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_0, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_0, out _, out _);

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_1, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_1, out _, out _);
                    }

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_2, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_2, out _, out _);
                    }

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_3, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_3, out _, out _);
                    }

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_4, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_4, out _, out _);
                    }

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_5, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_5, out _, out _);
                    }

                if(demo_fi != null) {
                    demo_fi = myFS_DoCreate_File(indent,  demoDir_fi, kDemoFile_6, DateTime.UtcNow,  eFileType.equation,  kDemoFile_xml_6, out _, out _);
                    }

                // A null here means some file in the chain failed or already existed, not only the
                // first one.
                if(demo_fi == null) {
                    String msg    =  $"{indent} First file did not create";
                    MyDebug.DPrint_Output(msg);
                    MyDebug.DPrint_eyeCatcher(msg);
                    }
                }




            // make ~/Machine User/UserName/Tma Demo/Images (pngs)
            String? myDocsTma_base_Mathjax        = kTMA_MyDocs_Path__Pngs;
            if(!Directory.Exists(myDocsTma_base_Mathjax)) {
                System.IO.Directory.CreateDirectory(myDocsTma_base_Mathjax);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma_base_Mathjax}'");


                // Same test-file seeding as for the user folder, done only on first creation on
                // APP.isDrd.
                if(APP.isDrd) {
                    myFS_DoCreate_File(indent, MyFileInfo.make_myDocs_FileInfo(indent, null, myDocsTma_base_Mathjax), "test.txt", DateTime.UtcNow, eFileType.equation, CloudML.kAlgebra, out _, out _);
                    }

                }




            // make ~/Machine User/UserName/Tma Demo/Pdfs
            String? myDocsTma_base_parsing        = kTMA_MyDocs_Path__PDFs;
            if(!Directory.Exists(myDocsTma_base_parsing)) {
                System.IO.Directory.CreateDirectory(myDocsTma_base_parsing);
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{myDocsTma_base_parsing}'");



                // Same test-file seeding for the PDFs folder.
                if(APP.isDrd) {
                    myFS_DoCreate_File(indent, MyFileInfo.make_myDocs_FileInfo(indent, null, myDocsTma_base_parsing), "test.txt", DateTime.UtcNow, eFileType.equation, CloudML.kAlgebra, out _, out _);
                    }


                }

            // check created will return true or any dirs
            ret = myFS_MyDocs_DirExists(indent);
            // Only the final existence check decides the result; a failed demo file does not make
            // this false.
            if(!ret) {
                MyDebug.DPrint_eyeCatcher($"{indent} A. Unable to create MyDocs/TheMathApp dir       '{kTMA_CloudFiles_Dir_Path}'");
                }

            }
        catch(Exception ex) {
            // Any exception while creating folders or demo files is dumped and gives false.
            Global.DumpException(ex, "");
            ret = false;

            MyDebug.DPrint_eyeCatcher($"{indent} B. Unable to create MyDocs/TheMathApp dir       '{kTMA_CloudFiles_Dir_Path}'");

            }


        return ret;

    }   // VerifyCreate_Local_Dir






    /// <summary>
    /// Returns true at once if the user's folder exists. Otherwise it makes sure the app folder
    /// exists, creates the user folder at the path given back by the failed check, and checks
    /// again.
    /// </summary>
    public static bool Verify_InternalApp_Dir(string indent, string user)
        {
        String? userDir;

        if(fs_UsersDirExists(user, out userDir)) return true;

        // if we need it, create tma dir, then the users file dir
        bool ret = false;
        bool created;

        // The user folder is created only once the app folder is confirmed; created is not used
        // afterwards.
        ret = VerifyOrCreate_TMA_Dir(indent, out created);
        if(ret) {
            Directory.CreateDirectory(userDir);
            // The result comes from checking again, not from CreateDirectory.
            ret = fs_UsersDirExists(user, out string? s);
            }

        return ret;
        }       // Verify_InternalApp_Dir



    /// <summary>
    /// Drops the cloud user session first, then clears the local users folder. Any exception is
    /// dumped without an assert and swallowed, so the caller is not told of a failure.
    /// </summary>
    public static void DeleteUserData(string indent)
        {
        try {

            String? dir = getAppData_UsersDir();
            MyDebug.DPrint($"{indent}Delete the directory: {dir}");

            // Disconnecting comes before ClearFolder, so a failure while clearing still leaves the
            // user disconnected.
            xCloud.DiscFromCloud_User(indent);
            ClearFolder(indent, dir);
            }

        catch(Exception ex) {
            Global.DumpException_no_Assert(ex, "");
            }


        }   // DeleteUserData


    }   // MyFileSystem


}   // namespace
