/*
 * Supplies the platform tag, the admin-account check and a fixed free-account cutoff date for the
 * partial APP class.
 */
using Microsoft.Win32;
using System;
using TMA_Cloud;
using DebugStuff;
using System.Runtime.InteropServices;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace EqE_App
{
    public static partial class APP
    {
        /// <summary>
        /// Checks the platform flags in a fixed order, and the first true one wins; with none true,
        /// the result is empty. On Mac, the process architecture is read once and cached: Arm64
        /// gives "rMACa", X64 gives "rMACi", and any other architecture keeps the prior value of
        /// hw_platform.
        /// </summary>
        public static string kPlatform_small
        {
            get
            {
                string ret = "";
                if (isCrm)
                {
                    ret = "rCrm";
                }
                else if (isDrd)
                {
                    ret = "rDrd";
                }
                else if (isLnx)
                {
                    ret = "rLnx";
                }
                else if (isWin)
                {
                    ret = "rWin";
                }
                else if (isIOS)
                {
                    ret = "rIOS";
                }
                else if (isMAC)
                {
                    if (do_hw_platform_once)
                    {
                        if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                        {
                            hw_platform = "a";
                        }
                        if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
                        {
                            hw_platform = "i";
                        }
                        do_hw_platform_once = false;
                    }
                    ret = "rMAC" + hw_platform;
                }
                return ret;
            }
        }

		public static bool isSuperAdminAccount
		{
			get
			{
				// An invalid user name means not an admin. Otherwise the name must equal one of
				// three fixed strings exactly, case included.
				if (isValid(MyCntx.Current_Login.UserName) == false) return false;

				return (MyCntx.Current_Login.UserName.Equals("admin.one@mail.example")
					|| MyCntx.Current_Login.UserName.Equals("admin.two@mail.example")
					|| MyCntx.Current_Login.UserName.Equals("TMA"));
			}
		}

		/// <summary>
		/// Builds a new fixed calendar date on every read, with unspecified kind.
		/// </summary>
		public static System.DateTime kFreeAcctForeverIfBefore
		{
			get
			{
				//  this is to let us give the App to students until the End of the semester

				return new System.DateTime(2025, 11, 15);
			}
		}
    }
}
