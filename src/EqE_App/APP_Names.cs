using System;

namespace EqE_App
{
	public static partial class APP
    {
        //
        // misc globals and styleSheets
        //

		public static string kWindowTitle
		{
			// The value comes from rName.
			get
			{
				return rName;
			}
		}
		public static string kTMATitle
		{
			get
			{
				return "The Math App";
			}
		}

		/// <summary>
		/// Always true. Files are still compressed, now as a ZipFile.
		/// </summary>
		public static bool CompressAllFiles
		{	// CompressAllFiles were lzw, and are now ZipFile - but still compressed
			get
			{
				return true;
			}
		}

		public static bool AutoSaveEnabled
		{
			get
			{
				return true;
			}
		}

		public static bool Doing_InsertedColor_onPaste
		{
			get
			{
				return false;
			}
		}

		public static MyPage CurrentActivePage
		{
			get
			{
				return getTopmostMyPage();
			}
		}
	}
}
