/*
 * Keeps the app's remembered state in one static Context object plus the static Current_Login
 * fields, and moves it to and from two compressed XML files. The sign-in file in the cloud-files
 * directory holds the owner, last login values, window geometry and keyboard flags.
 * buildXml_global writes it through SaveOrCreate_LastCntx, and Get_LastSignin reads it back. A
 * per-user file holds version, history, keyboard and notice lists; buildXml_user writes it and
 * RestoreCntx_LastLogin or RestoreContext_Local read it. The lists live in Context as XML strings
 * that are parsed on demand and rebuilt after each edit. Per-user saves need a non-empty
 * OwnerOrLogin_Name, so a user or owner must be established first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

using DebugStuff;


using TMA_Cloud;

namespace EqE_App
{
   public static class MyCntx
   {
      /// <summary>
      /// Backing store for theContext. The getter recreates it when it is null, so code that reads
      /// through theContext never sees null.
      /// </summary>
      static Context ___theContext = new Context();

      // ---------- XML access ----------

      private const string Ele__Context = "Context";

      private const string Ele__Version                  = "Version";       // eg: "alpha 0.98"        // TMA_UserCntxFile

      private const string Ele__Ver_Rev                  = "Ver_Rev";       // eg: 962    // should be the same for Windows and Mac version // TMA_UserCntxFile
      private const string Ele__Ver_CldRv                = "Ver_CldRv";     // so Cloud xml and DB changes automatically happen when this value gets incremented
      /// <summary>
      /// Ver_Rev, Ver_CldRv and Ver_Bld are read only by RestoreCntx_LastLogin. Neither builder
      /// writes them, so they keep whatever the last restored per-user file held.
      /// </summary>
      private const string Ele__Ver_Bld                  = "Ver_Bld";

      /// <summary>
      /// The window geometry elements are written by buildXml_global and read by Get_LastSignin, so
      /// they live in the shared sign-in file and not in any per-user file.
      /// </summary>
      private const string Ele__Window_X                 = "Window_X";          // ints   // TMA_UserCntxFile
      private const string Ele__Window_Y                 = "Window_Y";
      private const string Ele__Window_Width             = "Window_Width";
      private const string Ele__Window_Height            = "Window_Height";
      private const string Ele__Window_Maximized         = "Window_Maximized";

      private const string Ele__Keyboard_Height          = "Keyboard_Height";      // int
      /// <summary>
      /// NoKeyboard and EditorPhoneMsgShown travel with the window values in the sign-in file and
      /// are restored by the same Get_LastSignin loop.
      /// </summary>
      private const string Ele__NoKeyboard               = "NoKeyboard";           // bool // TMA_UserCntxFile
      private const string Ele__EditorPhoneMsgShown      = "EditorPhoneMsgShown";  // int // TMA_UserCntxFile

      /// <summary>
      /// buildXml_user writes the History and Keyboards element names, and both restore methods
      /// match on them. The notice list name also wraps the strings built by the notice helpers
      /// further down.
      /// </summary>
      private const string Ele__SubjectList              = "List_Subject";       // SubjCat
      private const string Ele__HistoryList              = "List_History";       // string
      private const string Ele__KeyboardsList            = "List_Keyboards";     // string
      private const string Ele__NoticeList               = "List_Notice";        // MyNoticeEntry
      private const string Ele__ContactsList             = "List_Contacts";      // Teacher-Info

      private const string Ele__AppOwner                 = "AppOwner"; //string    // TMA_UserCntxFile    // TMA_MasterAdmin

      // Last___ Things from Local Context files saved previously
      // these things are stored and only restored at startup
      // the Properities are the "Last_Location" and are precidence over these values

      private const string Ele__Last_Password            = "Password";  //string // TMA_UserCntxFile
      /// <summary>
      /// The element text does not follow the constant names: Ele__Last_Password is stored as
      /// 'Password' and Ele__Last_ClassName as 'ClassName', while the other two keep their 'Last_'
      /// prefix. Changing any of these strings makes that value unreadable in files already on
      /// disk.
      /// </summary>
      private const string Ele__Last_ClassName           = "ClassName"; //string
      private const string Ele__Last_UserName            = "Last_UserName"; //string
      private const string Ele__Last_FileInfo            = "Last_FileInfo"; //string

      //-------------------------------------------------------------------
      // entries
      public static bool doOnce = true;
      /// <summary>
      /// Cleared after the first successful per-user restore in RestoreCntx_LastLogin and never set
      /// back to true in this class.
      /// </summary>
      static private bool settings_doOnce = true;

      // AppOwner      // TMA_MasterAdmin
      private static string AppOwner(string inner)
      {
         // Each of these small helpers wraps its argument in one named element via
         // CloudML.CreateXml. The two builders concatenate the results, so the order of the calls
         // there is the element order in the file.
         return CloudML.CreateXml(inner, Ele__AppOwner);
      }

      // Last_Password
      private static string Last_Password(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Last_Password);
      }

      // Last_ClassName
      private static string Last_ClassName(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Last_ClassName);
      }

      // Last_UserName
      private static string Last_UserName(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Last_UserName);
      }

      // Last_FileInfo
      private static string Last_FileInfo(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Last_FileInfo);
      }

      private static string myContext (string inner)
      {
         // Wraps the concatenated children in the Context root element that all three readers look
         // for, either bare or under a 'file' wrapper.
         return CloudML.CreateXml(inner, Ele__Context);
      }

      private static string Version(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Version);
      }
      private static string Ver_Rev(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Ver_Rev);
      }
      private static string Ver_CldRv(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Ver_CldRv);
      }
      private static string Ver_Bld(string inner)
      {
         return CloudML.CreateXml(inner, Ele__Ver_Bld);
      }

      private static string Keyboard_Height (int inner)
      {
         // Formats the int with ToString before wrapping it, so a height of 240 becomes the
         // element text '240'.
         return CloudML.CreateXml(inner.ToString(), Ele__Keyboard_Height);
      }

      private static string SubjectList_xml(string inner)
      {
         return CloudML.CreateXml(inner, Ele__SubjectList);
      }

      private static string History_xml(string inner)
      {
         return CloudML.CreateXml(inner, Ele__HistoryList);
      }

      private static string Keyboards_xml(string inner)
      {
         return CloudML.CreateXml(inner, Ele__KeyboardsList);
      }

      private static string Notice_xml(string inner)
      {
         return CloudML.CreateXml(inner, Ele__NoticeList);
      }

      private static string ContactsList_xml(string inner)
      {
         return CloudML.CreateXml(inner, Ele__ContactsList);
      }


      // -------------------------------------------------------------------
      // miscellaneous
      public static bool isSignedIn()
      {
         // Signed in only means OwnerOrLogin_Name is non-empty. A connected login, a remembered
         // last user or just the app owner can each satisfy it. SaveOrCreate_Context refuses to
         // write while this is false.
         return OwnerOrLogin_Name != null && OwnerOrLogin_Name != "";
      }

      public static bool hasAppName()
      {
         // theContext is rebuilt by its getter when null, so the result depends only on whether
         // AppOwner passes isValid.
         return theContext != null && theContext.AppOwner.isValid();
      }

      public static void SetAppOwner(string indent, string app_owner)
      {
         Char[] invalids = Path.GetInvalidFileNameChars();
         string cleanupStr = String.Join("_", app_owner.Split(invalids, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
         // scrub the string of special characters so it doesnt mess with anything in the programming world
         if (!theContext.AppOwner.isValid())
         {
            // The owner is set only once per run. A later call with a different name only logs the
            // existing value and leaves AppOwner unchanged.
            theContext.AppOwner = app_owner;
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}setting {1}", indent, app_owner));
         }
         else
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}theContext.AppOwner already set to {1}", indent, theContext.AppOwner));
         }
      }

      public static bool isAdminUser
      {
         get
         {
            // Fixed at false for every caller; nothing in this class grants admin status.
            return false;
         }
      }

      public static string OwnerOrLogin_Name
      {
         get
         {
            // Picks the name by precedence: a connected login's UserName, else a remembered
            // Last_UserName that passes isValidUserName, else AppOwner. For example, offline with
            // Last_UserName 'user1' valid and AppOwner 'owner1', the result is 'user1'.
            if (APP.Modes.Connected_User)
            {
               // Current_Login.Clear empties this name, so a connected session after Clear yields
               // an empty name and isSignedIn returns false.
               return MyCntx.Current_Login.UserName;
            }
            else
            {
               if (theContext.Last_UserName.isValidUserName())
               {
                  return theContext.Last_UserName;
               }
               else
               {
                  return theContext.AppOwner;
               }
            }

         }
      }

      /// <summary>
      /// Has no body. The save, restore and sync methods call it at fixed points, so diagnostic
      /// output added here appears at those points without touching them.
      /// </summary>
      public static void DumpContext(string indent)
      {
      }

      public static string buildXml_user (string indent, DateTime mod)
      {
         // Builds the per-user file body: Version, History, Keyboards and Notice, in that order,
         // inside Context. The Keyboards element content comes from Settings_xml, the same string
         // the restore methods refill from that element.
         string file = 
                       myContext (
                          Version (theContext.Version)

                        + History_xml (theContext.History_xml)

                        + Keyboards_xml (theContext.Settings_xml)

                        + Notice_xml (theContext.Notice_xml)
                       )
                     ;

         // The attributes carry the modified time and the per-user file name. CloudML.file wraps
         // the body in the 'file' element that the readers step through, and SaveOrCreate_Context
         // asserts that prefix.
         FS_Attribute attr = new FS_Attribute();
         attr.modified = mod;
         attr.name = xCloud.kCloudFile_Name__Cntx;
         return CloudML.file(file, attr.MakeAttrs());
      }

      public static string buildXml_global(string indent, DateTime mod)
      {
         // Builds the sign-in file body from the owner, the remembered login values and the window
         // and keyboard state. Each element here has a matching case in Get_LastSignin, so adding
         // a value means editing both places.
         string file =
                       myContext(
                          AppOwner                       (theContext.AppOwner)

                        + Last_UserName                  (theContext.Last_UserName)                             // TMA_UserCntxFile
                        + Last_FileInfo                  (theContext.Last_FileXml)

                        + Last_Password                  (theContext.Last_Password)                             // TMA_UserCntxFile
                        + Last_ClassName                 (theContext.Last_ClassName)

                        + CloudML.CreateXml(theContext.Window_X.ToString      (), Ele__Window_X)
                        + CloudML.CreateXml(theContext.Window_Y.ToString      (), Ele__Window_Y)
                        + CloudML.CreateXml(theContext.Window_Width.ToString  (), Ele__Window_Width)
                        + CloudML.CreateXml(theContext.Window_Height.ToString (), Ele__Window_Height)
                        + CloudML.CreateXml(theContext.Window_Maximized.ToString(), Ele__Window_Maximized)

                        + CloudML.CreateXml(theContext.NoKeyboard.ToString       (), Ele__NoKeyboard)

                        + CloudML.CreateXml(theContext.EditorPhoneMsgShown.ToString(), Ele__EditorPhoneMsgShown)
                       )
                     ;

         // Uses the same attribute scheme as buildXml_user but with the local sign-in file name,
         // the name that kSignin_ContextFileName joins to the cloud-files directory.
         FS_Attribute attr = new FS_Attribute();
         attr.modified = mod;
         attr.name = xCloud.kLocalSigninFile_Name__Cntx;
         return CloudML.file(file, attr.MakeAttrs());
      }

      // ---------------------------------
      // Local Variables

      public static MyArrayList<CloudML.AccountStatus> List = new MyArrayList<CloudML.AccountStatus>();

      // The Current__Login is info about the authenticated current_user that is signed in.
      //    "Current_Login" can be thought of as the "What is the current Owner" 
      //    this is derived from a users account.xml, so changes to the member variables here need to be 
      //    persisted to the account.xml.
      public class Current_Login
      {
         /// <summary>
         /// Status text kept alongside the login. Clear does not reset it, so it survives a
         /// sign-out.
         /// </summary>
         public static string AcctStatus;

         public static string NickName
         {
            get
            {
               return ___NickName;
            }
            set
            {
               // Only a real change is logged; the value is stored either way. ClassName below
               // follows the same pattern.
               if (___NickName != value)
               {
                  MyDebug.DPrint_whereFrom(Global.sprintf("setting NickName: {0}", value));
               }

               ___NickName = value;
            }
         }
         public static string ClassName
         {
            get
            {
               return ___Class;
            }
            set
            {
               if (___Class != value)
               {
                  MyDebug.DPrint_whereFrom(Global.sprintf("setting Class: {0}", value));
               }

               ___Class = value;
            }
         }

         public static string UserName
         {
            get
            {
               return ___UserName;
            }
            set
            {
               // A changed name recomputes Icon and both icon colours from the new name and the
               // current NickName, so NickName must already be set when both change. Assigning the
               // same name again keeps the old icon.
               if (___UserName != value)
               {
                  MyDebug.DPrint_whereFrom(Global.sprintf("setting UserName: {0}", value));

                  // clear icon on change
                  MyColor back, fore;
                  Icon = MyForms.getIcon(value, NickName, out back, out fore, false);
                  userIcon_backColor = back;
                  userIcon_fontColor = fore;
               }

               ___UserName = value;
            }
         }


         public static MyColor userIcon_backColor;
         public static MyColor userIcon_fontColor;
         public static string picture_str;
         private static object __picture;
         public static object picture
         {
            get
            {
               return __picture;
            }
            set
            {
               __picture = value;
               // The assertion checks the field just assigned, so storing a string raises the
               // debug message but the value is still kept.
               MyDebug.DoAssert(picture is string == false, Global.sprintf("can't be a string: '{0}'", value));
            }
         }
         /// <summary>
         /// Built by the UserName setter through MyForms.getIcon and cleared to null by Clear.
         /// </summary>
         public static ML.EntityPair Icon;

         /// <summary>
         /// The backing fields are public, so writing them directly, as Clear does for ___UserName,
         /// skips the logging and icon rebuild in the properties.
         /// </summary>
         public static string ___NickName = "";
         public static string ___Class = "";  // this is GA_ClassName    // TMA_AccountDetailFile
         public static string ___UserName = "";
         public static string Project = "";
         public static eUserType Type = eUserType.none;


         // --------------------------------
         // Clear
         public static void Clear(string indent)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}Clearing local context: ", indent));

            // Written through the field so the UserName setter does not rebuild an icon that is
            // set to null below. NickName and ClassName go through their setters and log only if
            // they were non-empty.
            ___UserName = "";
            NickName = "";
            ClassName = "";

            userIcon_backColor = null;
            userIcon_fontColor = null;
            picture_str = null;
            picture = null;

            // Project becomes null here although it starts as an empty string, so code that reads
            // it after Clear must accept null.
            Project = null;
            Type = eUserType.none;
            Icon = null;
         }
      }

      // Local Context - i.e. things remembered from the restored file (context.) and not established by login (which are intialized in MyCntx.Current_Login.Clear)
      public class Context
      {
         //--------------------------------------
         // internal variables
         public string AppOwner;       // TMA_MasterAdmin

         public string Password;       // TMA_UserCntxFile
         public string ClassName;      // TMA_UserCntxFile    this is Current__Login.ClassName

         /// <summary>
         /// The Last_ values come from the sign-in file at startup. Get_LastSignin overwrites them,
         /// while RestoreContext_Local fills each one only when it is still empty.
         /// </summary>
         public string Last_Password;
         public string Last_ClassName;
         /// <summary>
         /// Holds a serialized file element built by SaveLastFileIO, made of the name plus its
         /// attributes, rather than a plain path.
         /// </summary>
         public string Last_FileXml;

         string ___Last_UserName;
         public string Last_UserName
         {
            get
            {
               return ___Last_UserName;
            }
            set
            {
               // Every assignment is logged, even when the value is unchanged.
               MyDebug.DPrint_whereFrom(Global.sprintf("Setting: {0}", value));
               ___Last_UserName = value;
            }
         }

         /// <summary>
         /// The version values are restored from the per-user file, and only Version is written
         /// back by buildXml_user.
         /// </summary>
         public string Version;                      // TMA_UserCntxFile
         public string Ver_Rev;
         public string Ver_CldRv;
         public string Ver_Bld;

         /// <summary>
         /// These stay at 0 and false until Get_LastSignin or SaveSizeLoc sets them.
         /// get_SavedSizeLoc hands them out unchecked.
         /// </summary>
         public int  Window_X;                     // TMA_UserCntxFile
         public int  Window_Y;
         public int  Window_Width;
         public int  Window_Height;
         public bool Window_Maximized;

         public int Keyboard_Height;       // TMA_UserCntxFile

         public bool NoKeyboard;         // TMA_UserCntxFile
         public int EditorPhoneMsgShown;     // TMA_UserCntxFile

         public string SubjectList_xml;         // List<SubjCat>
         string __History_xml;                  // List<string>
         /// <summary>
         /// A plain pass-through over __History_xml. Null and empty are both stored as given, and
         /// clearHistory uses null.
         /// </summary>
         public string History_xml              // List<string>
         {
            get
            {
               return __History_xml;
            }
            set
            {
               __History_xml = value;
            }
         }

         /// <summary>
         /// Despite its name, this holds the keyboards list and is written under the List_Keyboards
         /// element.
         /// </summary>
         public string Settings_xml;            // List<string>      // keyboard names in this case
         public string Notice_xml;              // List<MyNoticeEntry>
      }

      /// <summary>
      /// One notice message with optional link fields and a timestamp. Entries round-trip through
      /// ToXml and ParseFromXml and are kept as a list inside Context.Notice_xml.
      /// </summary>
      public class MyNoticeEntry
      {
         public string author;
         public string msg;
         public string fromDirLink;
         public string toDirLink;
         public string fileLink;
         public string linkAction;
         public DateTime dateTime;

         // constructor
         public MyNoticeEntry()
         {
         }


         // constructor
         public MyNoticeEntry(string _who, string text, DateTime dt, string from_dir_link = "", string to_dir_link = "", string file_link = "",
                              string link_action = "")
         {
            // The optional link arguments default to empty strings, which ToXml then leaves out of
            // the XML.
            author   = _who;
            msg      = text;
            dateTime = dt;
            toDirLink = to_dir_link;
            fromDirLink = from_dir_link;
            fileLink = file_link;
            linkAction = link_action;
         }


         /// <summary>
         /// Element names for one notice. ToXml and parseEntry must use the same strings for a
         /// field to survive a round trip.
         /// </summary>
         private const string Ele__notice   = "notice";
         private const string Ele__author   = "author";
         private const string Ele__msg      = "msg";
         private const string Ele__toDirLink = "to_dirlink";
         private const string Ele__fromDirLink = "from_dirlink";
         private const string Ele__fileLink = "filelink";
         private const string Ele__linkAction = "link_action";
         private const string Ele__time     = "time";

         // convert to xml
         public string ToXml(string indent = "")
         {
            // Only fields that pass isValid are emitted, so empty or null links disappear and come
            // back as null after parsing. The time is always written as raw Ticks: one day past
            // DateTime.MinValue is written as 864000000000. The DateTimeKind is not stored, so
            // parsed times come back Unspecified.
            string xml = "";
            if (author.isValid())     xml += ML.CreateXml(author, Ele__author);
            if (msg.isValid())        xml += ML.CreateXml(msg, Ele__msg);
            if (toDirLink.isValid())  xml += ML.CreateXml(toDirLink, Ele__toDirLink);
            if (fromDirLink.isValid())xml += ML.CreateXml(fromDirLink, Ele__fromDirLink);
            if (fileLink.isValid())   xml += ML.CreateXml(fileLink, Ele__fileLink);
            if (linkAction.isValid()) xml += ML.CreateXml(linkAction, Ele__linkAction);
            xml +=                          ML.CreateXml(dateTime.Ticks.ToString(), Ele__time);

            return ML.CreateXml(xml, Ele__notice);
         }

         // convert from xml begin at a "notice" element
         private static MyNoticeEntry parseEntry(string indent, string xml)
         {
            // Parses a single notice element. A null root, or any root other than 'notice', yields
            // null. Child elements with unknown names are skipped.
            XmlElement xE = CloudML.Get_XmlDocElement(indent, new MyXml(xml));
            if (xE == null)
            {
               return null;
            }

            if (xE.LocalName != Ele__notice)
            {
               MyDebug.DPrint(Global.sprintf("expected '{0}' here, got: '{1}'", Ele__notice, xE.LocalName));
               return null;
            }

            // Fields with no matching child stay null, and dateTime keeps its default when there
            // is no 'time' element.
            MyNoticeEntry entry = new MyNoticeEntry();

            foreach (XmlNode X in xE.ChildNodes)
            {
               MyDebug.DPrint(Global.sprintf("{0} {1}", indent, X.LocalName));

               switch (X.LocalName)
               {
                  case Ele__author:     entry.author   = X.InnerText; break;
                  case Ele__msg:        entry.msg      = X.InnerText; break;
                  case Ele__fileLink:   entry.fileLink = X.InnerText; break;
                  case Ele__toDirLink:  entry.toDirLink = X.InnerText; break;
                  case Ele__fromDirLink:  entry.fromDirLink = X.InnerText; break;
                  case Ele__linkAction: entry.linkAction = X.InnerText; break;

                  case Ele__time:
                     // Convert.ToInt64 throws on non-numeric text, and nothing in this method
                     // catches it. One bad time element therefore aborts the whole ParseFromXml
                     // call.
                     Int64 val = Convert.ToInt64(X.InnerText);
                     entry.dateTime = new DateTime(val);
                     break;
               }
            }

            return entry;
         }

         // parse from xml
         public static MyLinkedList<MyNoticeEntry> ParseFromXml(string indent, string xml)
         {
            // Expects a 'list' root whose 'obj' children each wrap a notice. It returns an empty
            // list for empty input or a null root, but null when the root is not 'list', so
            // callers must handle both results.
            MyLinkedList<MyNoticeEntry> list = new MyLinkedList<MyNoticeEntry>("");

            if (!xml.isValid())
            {
               return list;
            }

            XmlElement xE = CloudML.Get_XmlDocElement(indent, new MyXml(xml));
            if (xE == null)
            {
               return list;
            }

            if (xE.LocalName != "list")
            {
               MyDebug.DPrint(Global.sprintf("expected '{0}' here, got: '{1}'", "list", xE.LocalName));
               return null;
            }

            foreach (XmlNode X in xE.ChildNodes)
            {
               MyDebug.DPrint(Global.sprintf("{0} {1}", indent, X.LocalName));

               if (X.LocalName == "obj")
               {
                  // The obj element's inner markup is passed through ML.fixXml and re-parsed on
                  // its own. Entries that parseEntry rejects are dropped, and the rest of the list
                  // is still built.
                  MyNoticeEntry entry = parseEntry(indent, ML.fixXml(X.InnerXml));
                  if (entry != null)
                  {
                     list.Add(entry);
                  }
               }
            }

            return list;
         }

         // convert to string
         public new string ToString()
         {
            // Declared with new, so it runs only when called on a reference typed as
            // MyNoticeEntry; through object the default ToString is used instead. The time is
            // shown after ToLocalTime.
            return Global.sprintf("from: {0}   {1}  '{2}'     '{3}'", author, dateTime.ToLocalTime(), msg, fileLink);
         }
      }

      //----------------------------------------------
      // External variables

      public static Context theContext
      {
         get
         {
            // Lazily recreates the context whenever the field is null.
            if (___theContext == null) ___theContext = new Context();
            return ___theContext;
         }
      }

      //----------------------------------------------
      // get and set access methods

      //---------------------
      // general get and set access methods

      // Get_LastSignin
      public static string kSignin_ContextFileName
      {
         get
         {
            // A fixed path to the sign-in file, shared by Get_LastSignin and
            // SaveOrCreate_LastCntx, that does not depend on the current user.
            return Path.Combine(MyFileSystem.kTMA_CloudFiles_Dir_Path,
                                xCloud.kLocalSigninFile_Name__Cntx);
         }
      }

      // Get_LastSignin
      public static bool Get_LastSignin(string indent, out string lastUser, out string lastPW, out string lastClass, out string lastFileInfo)
      {
        // Reads the sign-in file into theContext and the out parameters. Every output starts as an
        // empty string, so each return path leaves all of them set. The result is true only when a
        // non-empty user name was found.
        bool ok = false;
        lastUser = "";
        lastPW = "";
        lastFileInfo = "";
        lastClass = "";

         string contextFileName = MyCntx.kSignin_ContextFileName;

         MyDebug.DPrint_whereFrom(Global.sprintf("{0}Context file: {1}", indent, contextFileName));

         if (contextFileName.Contains("emulated"))
         {
            // this just happens on the server at shutdown.
            // since we can easily do this stuff in the client.
            return ok;
         }

         try
         {
            string read;
            // When readCompressedFile returns false, parsing is skipped and the method returns
            // false with empty outputs.
            if (xCloud.readCompressedFile(indent, contextFileName, out read, null))
            {
               bool somethingRead = true;
               MyDebug.DPrint(Global.sprintf("{0}Context file read: {1}", indent, contextFileName), somethingRead);

               //--------------
               // Decode compression with appended file attributes
               //--------------
               string file;
               xCloud.decodeFileAttributes(indent, read, out file);

               //--------------
               string f_Password = "";
               string f_ClassName = "";
               string f_UserName = "";
               string f_FileInfo = "";

               try
               {
                  XmlElement xE = CloudML.Get_XmlDocElement(indent, read);
                  if (xE != null && xE.HasChildNodes)
                  {
                     // Accepts either a 'file' wrapper, stepping to its first child, or a bare
                     // Context root, and rejects any other root that has children. A childless
                     // root passes through, its loop does nothing, and ok stays false.
                     if (xE.LocalName.Equals("file"))
                     {
                        // If the first child is not an element, this cast throws, and the inner
                        // catch turns that into a false result.
                        xE = (XmlElement)xE.FirstChild;
                     }
                     else if (!xE.LocalName.Equals(MyCntx.Ele__Context))
                     {
                        xE = null; // oops.
                     }
                  }

                  if (xE != null)
                  {
                     // also see: SaveOrCreate_LastCntx

                     foreach (XmlNode X in xE)
                     {
                        // Login values are copied into both theContext and the locals behind the
                        // out parameters. Window and keyboard values go only into theContext.
                        // Unknown element names are skipped.
                        switch (X.LocalName)
                        {
                           case Ele__Last_Password:
                              theContext.Last_Password = f_Password = X.InnerText;
                              break;

                           case Ele__Last_ClassName:
                              theContext.Last_ClassName = f_ClassName = X.InnerText;
                              break;

                           case Ele__Last_UserName:
                              theContext.Last_UserName = f_UserName = X.InnerText;
                              break;

                           case Ele__Last_FileInfo:
                              // InnerXml keeps the nested file element markup that SaveLastFileIO
                              // stored, instead of flattening it to text.
                              theContext.Last_FileXml = f_FileInfo = X.InnerXml;
                              break;


                           case Ele__Window_X:
                              theContext.Window_X = MyConvert.ToInt32(X.InnerText, 0);
                              break;

                           case Ele__Window_Y:
                              theContext.Window_Y = MyConvert.ToInt32(X.InnerText, 0);
                              break;

                           case Ele__Window_Width:
                              theContext.Window_Width = MyConvert.ToInt32(X.InnerText, 0);
                              break;

                           case Ele__Window_Height:
                              theContext.Window_Height = MyConvert.ToInt32(X.InnerText, 0);
                              break;

                           case Ele__Window_Maximized:
                              theContext.Window_Maximized = MyConvert.ToBool(X.InnerText);
                              break;


                           case Ele__NoKeyboard:
                              theContext.NoKeyboard = MyConvert.ToBool(X.InnerText);
                              break;


                           case Ele__EditorPhoneMsgShown:
                              theContext.EditorPhoneMsgShown = MyConvert.ToInt32(X.InnerText, 0);
                              break;

                        }
                     }

                     lastUser = f_UserName;
                     lastPW = f_Password;
                     lastClass = f_ClassName;
                     lastFileInfo = f_FileInfo;

                     // Password, class and file info are still returned when the user name is
                     // empty, but ok stays false in that case.
                     if (lastUser.isValid())
                     {
                        ok = true;
                     }
                  }
               }
               catch (Exception e)
               {
                  // A parse failure logs and returns false. Any values assigned to theContext
                  // before the exception remain in place.
                  MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, contextFileName));
                  MyDebug.DPrint_whereFrom(Global.sprintf("{0} failed: {1}", indent, e.Message));
                  MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, e.StackTrace), MyDebug.kNoTrim);
                  ok = false;
               }
            }
         }
         catch (Exception e)
         {
            // Failures outside the parse, such as while reading the file, are logged, and the
            // method returns false because ok is set to true only inside the inner block.
            MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, contextFileName));
            MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, e.Message));
         }

         return ok;
      }


      // SaveOrCreate_LastCntx
      public static void SaveOrCreate_LastCntx (string indent)
      {
         // Writes the sign-in file from buildXml_global, stamped with the current UTC time.
         // SaveLastFileIO and SaveSizeLoc call it after each change. Failures are logged and
         // dumped but never rethrown to the caller.
         string contextFileName = MyCntx.kSignin_ContextFileName;

         try
         {
            DumpContext(indent);

            bool created_changed;
            // Nothing is written when the app directory cannot be verified or created; only a
            // debug line records it.
            if (MyFileSystem.VerifyOrCreate_TMA_Dir(indent, out created_changed))
            {
               DateTime dt = DateTime.UtcNow;
               string s = buildXml_global(indent, dt);
               xCloud.writeCompressedFile(indent, contextFileName, s, null, false);
            }
            else
            {
               // temporary debugging
               MyDebug.DPrint(Global.sprintf("{0}App Data directory for TheMathApp doesn't exist and cannot be made: {1}", indent, contextFileName));
            }
         }
         catch (Exception e)
         {
            MyDebug.DPrint(Global.sprintf("{0}Context file not saved: {1}", indent, contextFileName));
            MyDebug.DPrint(Global.sprintf("{0}Context file not saved: {1}", indent, e.Message));
            Global.DumpException_no_Assert(e);
         }
      }


      // RestoreContext_Local
      public static bool RestoreContext_Local(string indent, string user)
      {
         // Merges a user's per-user file into theContext without overriding Last_ values that are
         // already set, then syncs the settings form. It returns true only when the file was read
         // and the loop finished.
         bool ok = false;

         string userDir = MyFileSystem.getAppData_UsersDir(user);
         string contextFileName = Path.Combine(userDir, xCloud.kCloudFile_Name__Cntx);

         MyDebug.DPrint_whereFrom(Global.sprintf("{0}Context file: {1}", indent, contextFileName));

         if (contextFileName.Contains("emulated"))
         {
            // this just happens on the server at shutdown.
            // since we can easily do this stuff in the client.
            return ok;
         }

         try
         {
            bool ok2 = false;
            string read;
            if (xCloud.readCompressedFile(indent, contextFileName, out read, null))
            {
               MyDebug.DPrint(Global.sprintf("{0}Context file: '{1}'", indent, read));

               bool local_ok = false;
               try
               {
                  XmlElement xE = CloudML.Get_XmlDocElement(indent, read);
                  if (xE != null && xE.HasChildNodes)
                  {
                     if (xE.LocalName.Equals("file"))
                     {
                        xE = (XmlElement)xE.FirstChild;
                     }
                     else if (!xE.LocalName.Equals(MyCntx.Ele__Context))
                     {
                        xE = null; // oops.
                     }
                  }
                  foreach (XmlNode X in xE)
                  {
                     switch (X.LocalName)
                     {
                        case Ele__Last_Password:
                           // Each Last_ value is taken from the file only when the context does
                           // not yet hold a valid one, so values from Get_LastSignin win. The
                           // history and keyboard lists below are always replaced.
                           if (theContext.Last_Password.isValid()) break;
                           theContext.Last_Password = X.InnerText;
                           break;

                        case Ele__Last_ClassName:
                           if (theContext.Last_ClassName.isValid()) break;
                           theContext.Last_ClassName = X.InnerText;
                           break;

                        //-------------
                        case Ele__Last_UserName:
                           if (theContext.Last_UserName.isValid()) break;
                           theContext.Last_UserName = X.InnerText;
                           break;

                        case Ele__Last_FileInfo:
                           if (theContext.Last_FileXml.isValid()) break;
                           theContext.Last_FileXml = X.InnerText;
                           break;

                        //-------------
                        case Ele__HistoryList:
                           // The inner markup goes through ML.fixXml before it is stored, the same
                           // treatment RestoreCntx_LastLogin gives these two elements.
                           theContext.History_xml = ML.fixXml(X.InnerXml);
                           break;

                        case Ele__KeyboardsList:
                           theContext.Settings_xml = ML.fixXml(X.InnerXml);
                           break;
                     }
                  }

                  local_ok = true;
               }
               catch (Exception e)
               {
                  MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, read));
                  MyDebug.DPrint_whereFrom(Global.sprintf("{0} failed: {1}", indent, e.Message));
                  MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, e.StackTrace), MyDebug.kNoTrim);
                  ok = false;
               }

               //-------------
               if (local_ok)
               {
                  // Runs only after the loop completed, so the settings form syncs against the
                  // lists just placed in theContext.
                  MyForms.Form_Settings.restoreSettings_Sync(indent);   // sync the settings from the restored file

                  ok2 = true;
               }
               //-------------

               DumpContext(indent);
            }

            // ok stays false when the file could not be read, because ok2 is set only after the
            // sync has run.
            ok = ok2;
         }
         catch (Exception e)
         {
            MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, contextFileName));
            MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, e.Message));
            MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, e.StackTrace), MyDebug.kNoTrim);
            ok = false;
         }

         return ok;
      }


      // RestoreCntx_LastLogin
      public static bool RestoreCntx_LastLogin(string indent, string user = "")
      {
         // Loads the version and list values from a user's per-user file. user defaults to
         // OwnerOrLogin_Name; when neither is valid, nothing is read and the method returns false.
         bool ok = false;
         bool somethingRead = true;

         string userName = user;
         if (!userName.isValid())
         {
            userName = OwnerOrLogin_Name;
         }

         theContext.History_xml = "";     // these could already be set by other methods, so this reset must be forced
         theContext.Settings_xml = "";    // these could already be set by other methods, so this reset must be forced

         if (userName.isValid())
         {
            //----------
            // Was something restored from the Users directory?
            string userDir = MyFileSystem.getAppData_UsersDir(userName);
            string contextFileName = Path.Combine(userDir, xCloud.kCloudFile_Name__Cntx);

            MyDebug.DPrint_whereFrom(Global.sprintf("{0}Context file: {1}", indent, contextFileName));

            if (contextFileName.Contains("emulated"))
            {
               // this just happens on the server at shutdown.
               // since we can easily do this stuff in the client.
               return ok;
            }

            try
            {
               // uct_base stays empty when the read fails or returns empty text, which leads into
               // the invalid-xml branch and a false result. A decoded body equal to
               // xCloud.kEmptyFileMsg instead returns true, leaving the history and keyboard lists
               // empty from the reset above.
               string uct_base = "";
               DateTime uct_dt = DateTime.MinValue;

               string read;
               if (xCloud.readCompressedFile(indent, contextFileName, out read, null))
               {
                  if (somethingRead)
                  {
                     MyDebug.DPrint(Global.sprintf("{0}Context file: '{1}'", indent, read));
                  }

                  //--------------
                  // Decode compression with appended file attributes
                  //--------------
                  if (read.isValid())
                  {
                     // The decoded body, without the appended attributes, is what gets parsed
                     // below.
                     xCloud.decodeFileAttributes(indent, read, out uct_base);
                  }
               }

               // change the read file if the file is empty 
               if (uct_base == xCloud.kEmptyFileMsg)
               {
                  // this isn't a ref / xml file
                  return true;
               }

               string readXml = uct_base;

               //-------------
               bool cntx_ok = true;
               if (readXml == "")
               {
                  //-------------
                  // No Xml
                  MyDebug.DPrint(Global.sprintf("{0}invalid xml: '{1}'", indent, uct_dt));
                  cntx_ok = false;
               }
               else
               {
                  try
                  {
                     XmlElement xE = CloudML.Get_XmlDocElement(indent, readXml);
                     if (xE != null && xE.HasChildNodes)
                     {
                        if (xE.LocalName.Equals("file"))
                        {
                           xE = (XmlElement)xE.FirstChild;
                        }
                        else if (!xE.LocalName.Equals(MyCntx.Ele__Context))
                        {
                           xE = null; // oops.
                        }
                     }
                     if (xE != null)
                     {
                        foreach (XmlNode X in xE)
                        {
                           switch (X.LocalName)
                           {

                              // Only the version fields and the two list elements are read here.
                              // Any notice list or Last_ values in the file are ignored.
                              case Ele__Version: theContext.Version = X.InnerText; break;

                              //-------------
                              case Ele__Ver_Rev: theContext.Ver_Rev = X.InnerText; break;
                              case Ele__Ver_CldRv: theContext.Ver_CldRv = X.InnerText; break;
                              case Ele__Ver_Bld: theContext.Ver_Bld = X.InnerText; break;

                              //-------------
                              case Ele__HistoryList:
                                 theContext.History_xml = ML.fixXml(X.InnerXml);
                                 break;
                              case Ele__KeyboardsList:
                                 theContext.Settings_xml = ML.fixXml(X.InnerXml);
                                 break;
                           }
                        }
                     }

                  }
                  catch (Exception e)
                  {
                     MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, read));
                     MyDebug.DPrint_whereFrom(Global.sprintf("{0} failed: {1}", indent, e.Message));
                     MyDebug.DPrint(Global.sprintf("{0} failed: {1}", indent, e.StackTrace), MyDebug.kNoTrim);

                     ok = false;
                  }
               }
               //-------------

               if (!cntx_ok)
               {
                  // com error or first time signin on machine
                  if (!userName.isValid())
                  {
                     MyDebug.DPrint(Global.sprintf("{0}problems with stored xml, see if first time setup is needed", indent));
                     MyDebug.DPrint_whereFrom(Global.sprintf("{0}call doFirstTimeSetupMsg", indent));
                     MyDebug.DoAssert(true == false, "should always have a valid system user or app name here");
                  }
               }
               else
               {
                  if (settings_doOnce)
                  {
                     settings_doOnce = false;
                  }
               }

               // A parse exception is logged but does not change cntx_ok, so the method can still
               // return true with partly restored values.
               ok = cntx_ok;
            }
            catch (Exception e)
            {
               MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, contextFileName));
               MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, e.Message));
               MyDebug.DPrint(Global.sprintf("{0}Context file not read: {1}", indent, e.StackTrace), MyDebug.kNoTrim);
               ok = false;
            }

         }
         else
         {
            // temporary debugging
            MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Context file not read. Don't have user or app-name:", indent));
         }

         return ok;
      }

      // SaveLastFileIO
      public static void SaveLastFileIO(string indent, MyFileInfo fi)
      {
         // Serializes the file's name and attributes into a file element, stores it as
         // Last_FileXml and immediately rewrites the sign-in file.
         string xml = "";
         TMA_Cloud.FS_Attribute attr = new FS_Attribute(fi);
         xml = TMA_Cloud.CloudML.file(fi.FileName,  attr.MakeAttrs());
         theContext.Last_FileXml = xml;
         SaveOrCreate_LastCntx(indent);

      }


      // SaveSizeLoc
      public static void SaveSizeLoc(string indent, MyPoint _pt, MySize _size, bool _maxed)
      {
         MyDebug.DPrint(Global.sprintf("{0}SaveSizeLoc: {1}    maximized: {2}", indent, _size.ToString(), _maxed));

         // While maximized, the stored position and size are left alone, so the last normal bounds
         // survive; only the flag is updated.
         if (!_maxed)
         {
            theContext.Window_X = _pt.X;
            theContext.Window_Y = _pt.Y;

            int w = _size.W;
            int h = _size.H;

            // check if the window is TOO small
            if (w < h)
            {
               // we're in a portrait shape
               MyDebug.DPrint(Global.sprintf("{0}window attempting to save into a 'portrait' shape: {1}:{2} adjust it",
                                    indent, w, h));
               // A portrait size is widened to its height plus 10, so 400x600 is saved as 610x600;
               // the height is kept as given.
               w = Convert.ToInt32(h + 10);
            }

            theContext.Window_Width = w;
            theContext.Window_Height = h;
         }
         theContext.Window_Maximized = _maxed;
         SaveOrCreate_LastCntx(indent);
      }

      // get_SavedSizeLoc
      public static bool get_SavedSizeLoc(string indent, out MyPoint pt, out MySize size)
      {
         // Returns the stored values unchecked, so before any restore or save the point is (0,0)
         // and the size 0x0. The return value is the maximized flag.
         bool maximized = false;

         pt = new MyPoint(theContext.Window_X, theContext.Window_Y);
         size = new MySize(theContext.Window_Width, theContext.Window_Height);

         maximized = theContext.Window_Maximized;
         MyDebug.DPrint(Global.sprintf("{0}get SaveSizeLoc: {1}    maximized: {2}", indent, size.ToString(), maximized));

         return maximized;
      }

      //---------------------
      // user-specific Context get and set access methods
      public static void SaveOrCreate_Context (string indent, DateTime mod = new DateTime(), string user = "")
      {
         // Writes the per-user file and an account-status file next to it. It refuses with a
         // message box when not signed in and returns quietly when no user name resolves.
         if (!isSignedIn())
         {
            // attempt to make settings after setup blocked
            MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}Not signed in: {1}   vs.   {2}", indent, user, OwnerOrLogin_Name));
            APP.SendMsgBox_OK(indent, "Not signed in too: ", user);
            return;
         }

         // rule: if "userName' once set doesn't change for app instance unless explicitly set.
         string userName = user;
         if (!userName.isValid())
         {
            // use what we have
            userName = OwnerOrLogin_Name;
         }

         if (!userName.isValid())
         {
            // rule:  we must have one or the other to be saving a context file.
            // Get out of here because this might be the location where we clear User i.e. in SumbitQuiz
            MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} must have valid name here, likely closing w/o a user entered", indent));
            return;
         }

         // other vars now available
         string userDir = MyFileSystem.getAppData_UsersDir(userName);
         string contextFileName = Path.Combine(userDir, xCloud.kCloudFile_Name__Cntx);
         string acctStatFileName = Path.Combine(userDir, xCloud.kLocalFile_Name__AcctStat);

         MyDebug.DPrint(Global.sprintf("{0}Context file: {1}", indent, contextFileName));

         try
         {
            bool created_changed;
            if (MyFileSystem.VerifyOrCreate_TMA_Dir(indent, out created_changed))
            {
               DateTime dt;
               // A default DateTime mod means the current UTC time is used. Any other value
               // becomes the file's modified stamp, so a caller can keep a timestamp it already
               // has.
               if (mod != new DateTime())
               {
                  dt = mod;
               }
               else
               {
                  dt = DateTime.UtcNow;
               }
               string s = buildXml_user(indent, dt);
               MyDebug.DPrint(Global.sprintf("{0}Context: {1}   {2}", indent, dt.ToLocalTime(), s));
               // The readers rely on this 'file' wrapper to reach the Context root, which is why
               // the built string is asserted to start with it.
               MyDebug.DoAssert(s.StartsWith("<file"), "all files must start with the 'file' element");
               xCloud.writeCompressedFile(indent, contextFileName, s, null, false);

               //----------------
               // Create a 'Local' version of the Account Status for faster logins on the same machine for (hopefully) the last user signed in

               // initially as a placeholder. need something that says we're not offline or have done first time setup.
               string s2 = CloudML.file("Fixme: add account info");
               MyDebug.DPrint(Global.sprintf("{0}AcctStatus: {1}   ", indent, s2));

               // The account-status file holds only fixed text wrapped in a file element.
               xCloud.writeCompressedFile(indent, acctStatFileName, s2, null, false);

               //----------------
               MyDebug.DPrint(Global.sprintf("Context file saved: {0}", contextFileName));


            }
            else
            {
               MyDebug.DPrint(Global.sprintf("Context file NOT saved, likely  OwnerOrLogin_Name isn't set: {0}",
                                             OwnerOrLogin_Name));

               APP.SendMsgBox_OK(indent, "App directories do not exist");
            }


         }
         catch (Exception e)
         {
            // Write failures are only logged; the caller gets no indication of them.
            MyDebug.DPrint(Global.sprintf("Context file not saved: {0}", contextFileName));
            MyDebug.DPrint(Global.sprintf("Context file not saved: {0}", e.Message));
         }
      }

      // SyncContext
      public static void SyncContext(string indent)
      {
         // Re-reads the current user's per-user file and writes the context straight back, so the
         // file ends up holding what buildXml_user emits after the restore. Nothing happens when
         // the user is not signed in or the restore fails.
         if (MyCntx.isSignedIn())
         {
            if (RestoreCntx_LastLogin(indent))
            {
               DumpContext(indent);

               // Write out context - if the RestoreContext clobbers the contextfile only new info goes out
               string s = buildXml_user(indent, new DateTime());
               string userDir = MyFileSystem.getAppData_UsersDir();
               string contextFileName = Path.Combine(userDir, xCloud.kCloudFile_Name__Cntx);

               if (s.isValid())
               {
                  xCloud.writeCompressedFile(indent, contextFileName, s, null, false);
               }
            }
            else
            {
               MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}RestoreContext_User failed", indent));
            }
         }
         else
         {
            MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}SyncContext: not signed in", indent));
         }
      }

      /// <summary>
      /// Wraps each entry in an obj element and the whole run in List_Notice. It returns an empty
      /// string when list.isValid(1) is false.
      /// </summary>
      public static string GetXmlStringFromList(string indent, MyLinkedList<MyNoticeEntry> list)
      {
         string s = "";

         if (list.isValid(1))
         {
            foreach (MyNoticeEntry P in list)
            {
               s += ML.obj(P.ToXml());
            }

            s = ML.CreateXml(s, Ele__NoticeList);
         }

         return s;
      }

      // removeFromHistoryList
      public static void removeFromHistoryList(string indent, int idx)
      {
         // history
         MyLinkedList<string> hlist = MyCntx.getHistoryList_fromXml(indent);

         // Edits a freshly parsed copy: the entry at idx is removed, History_xml is rebuilt, the
         // per-user file is saved and the home form's list is refreshed.
         if (hlist.isValid())
         {
            hlist.Remove(idx);
            theContext.History_xml = CloudML.GetXmlStringFromList(indent, hlist);
            MyCntx.SaveOrCreate_Context(indent);

            MyForms.Form_Home._this_.UpdateHistoryList(indent);
         }
      }

      // removeFromNoticeList
      public static void removeFromNoticeList(string indent, int idx)
      {
         // Rebuilds Notice_xml from the shortened list and saves the per-user file.
         MyLinkedList<MyNoticeEntry> nlist = MyCntx.getNoticeList_fromXml(indent);

         if (nlist.isValid(1))
         {
            nlist.Remove(idx);
            theContext.Notice_xml = GetXmlStringFromList(indent, nlist);
            MyCntx.SaveOrCreate_Context(indent);
         }
      }

      // clearHistory
      public static void clearHistory(string indent)
      {
         // Clears only memory; the per-user file keeps the old history until the next
         // SaveOrCreate_Context.
         theContext.History_xml = null;
      }

      // addEntryToHistory
      public static void addEntryToHistory(string indent, string pathname)
      {

         // Moves a path to the front of the history. The trimmed name is removed wherever it
         // already appears and then inserted first, so history [a, b, c] plus ' b' becomes [b, a,
         // c]. The result is saved and the home form refreshed.
         MyLinkedList<string> list = MyCntx.getHistoryList_fromXml(indent);

         // Only spaces are trimmed, so a name with a tab or newline counts as a distinct entry.
         pathname = pathname.Trim(' ');
         // if it exists remove it, just to move it to front

         if (list.isValid())
         {
            // Looping over an array copy lets list.Remove run without changing the collection
            // being enumerated, and every duplicate is removed, not just the first.
            string[] array = list.ToArray();

            if (!pathname.isValid()) return;

            foreach (string s in array)
            {
               if (s == pathname)
               {
                  list.Remove(s);
               }  
            }
         }

         list.AddFirst(pathname);
              

         theContext.History_xml = CloudML.GetXmlStringFromList(indent, list);
         MyCntx.SaveOrCreate_Context(indent);

         MyForms.Form_Home._this_.UpdateHistoryList(indent);
      }

      // addEntryToNotice
      public static void addEntryToNotice(string indent, MyNoticeEntry entry)
      {
         // Appends the entry at the end and rebuilds Notice_xml as obj elements inside a list
         // element inside List_Notice. The file is not saved here.
         MyLinkedList<MyNoticeEntry> list = MyCntx.getNoticeList_fromXml(indent);
         list.Add(entry);

         if (list != null && list.Count > 0)
         {
            string s = "";
            foreach (MyNoticeEntry E in list)
            {
               s += CloudML.obj(E.ToXml());
            }

            s = CloudML.list(s);
            theContext.Notice_xml = CloudML.CreateXml(s, Ele__NoticeList);
         }
         else
         {
            theContext.Notice_xml = "";
         }
      }

      // addEntryToSettings
      public static void addEntryToSettings(string indent, string keyboardName)
      {
         // Appends a keyboard name, duplicates included, and rebuilds Settings_xml as obj elements
         // inside a list element. Nothing is saved here.
         MyLinkedList<string> list = MyCntx.getKeyboardsList_fromXml(indent);
         list.Add(keyboardName);

         if (list.isValid())
         {
            string s = "";
            foreach (string P in list)
            {
               s += CloudML.obj(P);
            }
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}Keyboards_xml loading: {1}", indent, keyboardName));
            theContext.Settings_xml = CloudML.list(s);
         }
         else
         {
            theContext.Settings_xml = "";
         }
      }

      /// <summary>
      /// Parses History_xml on every call, so edits to the returned list take effect only once they
      /// are written back into History_xml.
      /// </summary>
      public static MyLinkedList<string> getHistoryList_fromXml(string indent)
      {
         return CloudML.ParseListOfXmlStrings(indent, theContext.History_xml);
      }

      // clrKeyboardsList
      public static void clrKeyboardsList(string indent)
      {
         // Clears only the in-memory keyboards string.
         theContext.Settings_xml = "";
      }

      // getKeyboardsList_fromXml
      // The settings list is: Keyboards, options
      public static MyLinkedList<string> getKeyboardsList_fromXml(string indent)
      {
         // Parses Settings_xml afresh on every call, with the same write-back rule as the history
         // list.
         return CloudML.ParseListOfXmlStrings(indent, theContext.Settings_xml);
      }

      // getNoticeList_fromXml
      public static MyLinkedList<MyNoticeEntry> getNoticeList_fromXml(string indent)
      {
         MyDebug.DPrint(Global.sprintf("{0}", indent));
         // Can return null when Notice_xml has a root other than 'list'; the count is logged only
         // for a non-null list.
         MyLinkedList<MyNoticeEntry> list = MyCntx.MyNoticeEntry.ParseFromXml(indent, theContext.Notice_xml);

         if (list != null)
         {
            MyDebug.DPrint(Global.sprintf("{0}cnt: {1}", indent, list.Count));
         }

         return list;
      }

      // -------------------------- Checkbox list ----------------------
      //      This probably will be transitioned to become similiar to the user/history lists
      public class CheckBox_List
      {
         /// <summary>
         /// Checked state, read from the 'my_checked' attribute of a checkbox element.
         /// </summary>
         public bool isChecked;

         public static string str_checked
         {
            get
            {
               return "my_checked";
            }
         }

         public static string Ele___checkbox = "checkbox";
         /// <summary>
         /// An instance helper that forwards to CloudML.CreateXml with explicit attribute text.
         /// </summary>
         public string createElement(string inner, string element, string attribs)
         {
            return CloudML.CreateXml(inner, element, attribs);
         }

         // GetAttribs
         public static CheckBox_List GetAttribs(string indent, XmlNode N, out XmlNode xE_inner)
         {
            // Re-parses the node's OuterXml into its own document, reads the checked attribute and
            // returns the first child through xE_inner. A null node or a null root gives null with
            // xE_inner null, and an exception is dumped and also gives null.
            CheckBox_List ret = null;
            xE_inner = null;

            if (N == null)
            {
               return ret;
            }

            try
            {
               XmlElement xE = CloudML.Get_XmlDocElement(indent, N.OuterXml);
               if (xE != null)
               {
                  ret = new CheckBox_List();
                  // XmlElement.GetAttribute returns an empty string when the attribute is absent,
                  // so MyConvert.ToBool decides what a missing attribute means.
                  ret.isChecked = MyConvert.ToBool(xE.GetAttribute(str_checked));
                  if (xE.HasChildNodes) xE_inner = xE.FirstChild;
               }
            }
            catch (Exception e)
            {
               Global.DumpException_no_Assert(e);
               return null;
            }
            return ret;
         }
      }
   }
}
