/*
 * Builds and sends bug reports, and provides small helpers that the cloud client uses on the app
 * side. doDebugPort__SendJira closes the live trace file so that logging restarts in a fresh one.
 * It compresses the current and previous traces and wraps them with the summary, details and a
 * screenshot into a CloudCML command. It then sends that command over a one-off admin connection.
 * SendBugReport prepares the summary and previous-trace data for that path. The remaining members
 * parse tags out of reply strings, frame byte counts in a 16-byte header, derive password hashes
 * and schedule UTC timer deadlines held in APP fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Net;
using System.Net.Sockets;

using EqE_App;
using DebugStuff;
using static DebugStuff.Global;

using System.IO.Compression;




namespace TMA_Cloud
{
	public partial class xCloud // AppSide
	{
		public static async Task doDebugPort__SendJira(string indent, string fullPathName, string[] prev_fullPathName, DateTime closedAt, string summary, string bugReportInfo, bool newFeature)
		{
			indent += "doDebugPort__Connect: ";
			MyDebug.DPrint_Output(sprintf("{0} Entered:                     {1}", indent, fullPathName));
			MyDebug.DPrint_Output(sprintf("{0} Entered: Current trace file: {1}", indent, MyDebug.DebugTraceFullPathname));

			var _ownerName = MyCntx.Current_Login.UserName;

			eCloudCmd saveToHold__cmd = eCloudCmd.Push_JiraFile;
			MyDebug.DPrint_Output(sprintf("{0}{1}", indent, saveToHold__cmd.ToString()));

			// The repeated lines mark the end of the trace file that is about to be closed, so the
			// closing entries are easy to spot.
			for (int i = 0; i < 10; i++) { MyDebug.DPrint_Output(sprintf("{0} last task dprint's should be in the BR file", indent)); }

			var attr = new CloudCmd(saveToHold__cmd, "doDebugPort__SendJira", 5541);

			// Close the current trace file and reset setup so that a new one is started.
			MyDebug.MyDebugFile?.Flush();
			// Flush must run before Close, or buffered trace lines are lost. Setting the file to
			// null and clearing SetupOnce together lets the next DPrint_Output open a new file
			// instead of writing to a closed stream.
			MyDebug.MyDebugFile?.Close();
			MyDebug.MyDebugFile = null;
			MyDebug.SetupOnce = false;

			for (int i = 0; i < 10; i++) { MyDebug.DPrint_Output(sprintf("{0} first new task dprint's for bug report", indent)); }
			MyDebug.DPrint_Output(sprintf("{0}      fullPathName       {1}", indent, fullPathName));

			// The previous trace paths are numbered from 1 in the new file, so the report records
			// which older traces went into the upload.
			if (APP.isValid(prev_fullPathName))
			{
				int num = 1;
				foreach (var p in prev_fullPathName)
				{
					MyDebug.DPrint_Output(sprintf("{0} prev_fullPathName[ {1} ]  {2}", indent, num, p));
					num++;
				}
			}

			var PL_FullPath_Filename = doDebugPort__GetCompressedTraces(indent, fullPathName, prev_fullPathName, out var upload_filename);

			for (int i = 0; i < 10; i++) { MyDebug.DPrint_Output(sprintf("{0} have zipped file, send to cloud, in background: {1} bytes", indent, PL_FullPath_Filename.Length)); }
			{
				try
				{
					var fileBinary = doDebugPort__GetCompressedTraces(indent, fullPathName, prev_fullPathName, out var zipFilename);

					// The notice is shown before the upload starts because the send over the admin
					// connection blocks this call until a reply arrives.
					EqE_App.MyForms.Form_BugReport._this_.TurnMsg_On(indent, "Thank you for sending this Report",
						"Transferring " + fileBinary.Length + " bytes may take up to a minute.",
						"Please do not close CalriZa.",
						"Sorry for the Delay.", false);

					var _imageStr = FileIO.getImageStr(indent, FileIO.screenShot_png__path);
					var _imageMl = "";
					if (APP.isValid(_imageStr))
					{
						_imageMl = CloudML.image(_imageStr, "");
					}

					attr.name = _ownerName;
					// The file attributes give the upload the zip name and take closedAt as its
					// modified time, so the stored report carries the previous trace's close time
					// rather than the send time.
					var fsa = new FS_Attribute
					{
						owner = _ownerName,
						loc = eFileLoc.cloud_my,
						type = eFileType.text,
						name = zipFilename,
						modified = closedAt,
					};

					// content_xml is built in a fixed order: summary, an optional bool flag,
					// optional message, file, then optional image. The bool element is added only
					// for new-feature reports, so its absence means a normal bug report.
					attr.content_xml = "";
					if (!APP.isValid(summary))
						summary = "no-summary";
					MyDebug.DPrint_Output(sprintf("{0}  summary: {1}", indent, summary));
					attr.content_xml += CloudML.misc(summary);

					if (newFeature)
					{
						attr.content_xml += CloudML.bool_(true);
					}

					if (APP.isValid(bugReportInfo))
					{
						MyDebug.DPrint_Output(sprintf("{0}  had bug info to send ", indent));
						attr.content_xml += CloudML.msg(CloudML.cdata(bugReportInfo));
					}
					if (APP.isValid(fileBinary))
					{
						attr.content_xml += CloudML.file(fileBinary, fsa.MakeAttrs());
					}

					// Decoding here means a payload that is not valid Base64 throws into the catch
					// below before any connection is attempted.
					var bsig__file_element = System.Convert.FromBase64String(fileBinary);

					if (APP.isValid(_imageMl))
					{
						attr.content_xml += _imageMl;
					}

					EqE_App.APP.__OutputRealTime = true; MyDebug.DPrint_Output(sprintf("{0}  sending {1} ", indent, zipFilename));
					// The admin connection is opened only for this upload and torn down right
					// after the reply. That teardown runs whether or not the reply reports
					// success, so the admin mode flag never stays set.
					var okRC = xCloud.forceConnection_Admin(indent);
					MyDebug.DPrint_Output(sprintf("{0}  forceConnection returns {1}", indent, okRC));

					if (okRC)
					{
						string cmd = attr.MakeCommand();
						var RESPONSE = MyTcpClient.my_SendCmdGetReply(indent, myClient_Admin, cmd,
							saveToHold__cmd, myClient_Admin._my_socket, false);

						if (!RESPONSE.reply) MyDebug.DPrint_Output(sprintf("{0}  failed to send", indent));

						MyDebug.DPrint_Output(sprintf("{0} Disconnect as we're done with admin", indent));
						DiscFromCloud_Admin(indent);
						EqE_App.APP.Modes.setConnected_Admin(indent, false);
					}
					else
					{
						MyDebug.DPrint_Output(sprintf("{0}  failed to connect ", indent));
					}
				}
				catch (Exception e1) { Global.DumpException_no_Assert(e1, indent); }
			}

			for (int i = 0; i < 10; i++) { MyDebug.DPrint_Output(sprintf("{0} background completed", indent)); }
			EqE_App.APP.__OutputRealTime = false;

			return;
		}


		//======================================================================



		public static bool Jira_AttachFile(string indent, string key, string filename)
		{
			bool rc = false;
			//ATTACHMENTS == https://developer.atlassian.com/cloud/jira/platform/basic-auth-for-rest-apis/


			string boundary = string.Format("----------{0:N}", Guid.NewGuid());  /// The boundary for the content step in the HTTP request


			// The multipart body is built fully in memory first so that ContentLength can be set
			// exactly before the request stream is opened.
			System.IO.FileStream fileStream = new System.IO.FileStream(
				System.IO.Path.GetFullPath(filename),
				System.IO.FileMode.Open);
			System.IO.MemoryStream memStream = new System.IO.MemoryStream();
			System.IO.StreamWriter writer =
				new System.IO.StreamWriter(memStream);

			// Part layout: boundary line, disposition header naming the form field "file" with the
			// given path as filename, content type, blank line, raw file bytes, then the closing
			// boundary with trailing dashes.
			writer.WriteLine("--{0}", boundary);
			writer.WriteLine(
				"Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"",
				"file", filename);
			writer.WriteLine("Content-Type: {0}", "file");
			writer.WriteLine();
			// The writer must be flushed before CopyTo, or its buffered header text would land
			// after the file bytes in memStream.
			writer.Flush();

			fileStream.CopyTo(memStream);
			writer.WriteLine();
			writer.WriteLine("--" + boundary + "--");
			writer.Flush();

			memStream.Seek(0, System.IO.SeekOrigin.Begin);

			var request = WebRequest.Create(
				"https://tracker.example/rest/api/2/issue/" + key + "/attachments") as HttpWebRequest;

			// Basic authentication sends the Base64 of "user:password" encoded as UTF-8 in the
			// Authorization header.
			byte[] credentialBuffer = System.Text.Encoding.UTF8.GetBytes(
				string.Format("{0}:{1}", "reporter@tracker.example", "<JIRA_PASSWORD>"));
			request.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
			request.Method = "POST";
			request.Headers.Add("Authorization", " Basic " + System.Convert.ToBase64String(credentialBuffer));
			request.Headers.Add("X-Atlassian-Token", "nocheck");
			request.UseDefaultCredentials = true;
			request.KeepAlive = true;
			request.ContentLength = memStream.Length;

			using (System.IO.Stream requestStream = request.GetRequestStream())
			{
				memStream.CopyTo(requestStream);
			}

			// GetResponse throws a WebException for error status codes, and this method does not
			// catch it, so callers see the failure as an exception. Only a success body is logged.
			using (var response = request.GetResponse())
			{
				using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();

					MyDebug.DPrint_Output(sprintf("{0}Response:    {1}", indent, result));
				}
			}
			return rc;
		}


		public static bool SendBugReport(string indent, string _UserName, string _Summary, string _pageXml, string _txt, bool _prevTrace = false, bool _newFeature = false)
		{
			bool rc = false;

			try
			{

				{
					_Summary = EqE_App.MyForms.Form_About.Rev_and_Build + "   " + _UserName + ": " + _Summary;
				}

				MyDebug.DPrint(sprintf("{0} {1}", indent, _UserName));
				MyDebug.DPrint(sprintf("{0} {1}", indent, _pageXml));
				MyDebug.DPrint(sprintf("{0} {1}", indent, _txt));

				MyDebug.DPrint(sprintf("{0} Send Bug Report ======================================================================================================================== ", indent));
				MyDebug.DPrint(sprintf("{0} Send Bug Report ======================================================================================================================== ", indent));

				EqE_App.APP.GetDeviceAndBuildData();

				MyDebug.DPrint(sprintf("{0} Send Bug Report ======================================================================================================================== ", indent));
				MyDebug.DPrint(sprintf("{0} Send Bug Report ======================================================================================================================== ", indent));
				MyDebug.DPrint(sprintf("{0} Send Bug Report: {1}", indent, MyDebug.MyDebug_FullPathName));

				// The initial DateTime.Now is always overwritten, because GetPrevDebugTraceFile
				// assigns both out parameters.
				var prev_trace_closedAt = DateTime.Now;
				FileIO.GetPrevDebugTraceFile(indent, out var prev_trace, out prev_trace_closedAt);

				MyDebug.DPrint_Output(sprintf("{0} Call SendJira", indent));

				DebugPort__SendJira(
					indent, MyDebug.MyDebug_FullPathName, prev_trace, prev_trace_closedAt,
					"Current: " + _Summary,
					_txt,
					_newFeature);

				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));
				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));
				MyDebug.DPrint(sprintf("{0} Send Bug Report: {1}", indent, MyDebug.MyDebug_FullPathName));
				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));
				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));

				EqE_App.APP.GetDeviceAndBuildData();


				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));
				MyDebug.DPrint(sprintf("{0} ======================================================================================================================================", indent));
			}
			catch (Exception e93)
			{
				MyDebug.DPrint_Output(sprintf("{0} got exception: {1}", indent, e93.Message));
				MyDebug.DPrint_Output(sprintf("{0} got exception: {1}", indent, e93.StackTrace), MyDebug.kNoTrim);
				// Asserts are switched back on after a failure so that later errors are not
				// silently suppressed.
				MyDebug.ignoreAsserts = false;
			}
			return rc;
		}




		//======================================================================

		public static string cleanupFileData(string indent, string file_data)
		{
			if (APP.isValid(file_data))
			{
				if (file_data.StartsWith("<file "))
				{
					file_data = CloudML.StripElementOuter(indent, file_data, "file");
				}
				if (file_data.StartsWith("<file "))
				{
					file_data = CloudML.StripElementOuter(indent, file_data, "file");
				}
			}
			return file_data;
		}


		/// <summary>
		/// On iOS the message is a single space rather than empty, so callers that test for an
		/// empty string still see text present.
		/// </summary>
		public static string AppRevMessage_default { get { return APP.isIOS ? " " : "$10/mth   (Beta is Free)"; } }

		public static string kDefaultPassword { get { return "pass"; } }


		public static int kCloud_Port_0 { get { return MyHTTP.kTMA_Cld_Port; } }
		public static int kCloud_Port_1 { get { return 80; } }
		public static int kCloud_Port_test { get { return 80; } }

		/// <summary>
		/// The text is split at the first colon. "alice:team" gives user "alice" and group "team",
		/// and "a:b:c" gives user "a" and group "b:c". Without a colon the whole string is the user
		/// and the group is "". names must not be null.
		/// </summary>
		public static void ExtractNamesFromStr(string indent, string names, out string user, out string group)
		{
			user = "";
			group = "";
			if (names.Contains(":"))
			{
				user = names.Remove(names.IndexOf(":"));
				group = names.Remove(0, names.IndexOf(":") + 1);
			}
			else
			{
				user = names;
			}
		}




		public static int getIntFromContent_Xml(string indent, string content_xml)
		{
			return getInt_From_Xml(indent, content_xml, "int");
		}

		public static int getInt1_FromContent_Xml(string indent, string content_xml)
		{
			return getInt_From_Xml(indent, content_xml, "int1");
		}

		public static bool getBool_Content_Xml(string indent, string content_xml)
		{
			bool rc = false;
			// Reads only the first <bool> tag and its text up to the next '<'. Convert.ToBoolean
			// accepts "True" or "false" in any case and throws on other text.
			if ((content_xml != null) && (content_xml.Contains("<bool>")))
			{
				int p1 = content_xml.IndexOf("<bool>");
				var p2 = content_xml.Remove(0, p1).
					Remove(0, "<bool>".Length);
				int p3 = p2.IndexOf("<");
				rc = Convert.ToBoolean(p2.Remove(p3));
			}
			return rc;

		}

		public static string getName_Content_Xml(string indent, string content_xml)
		{
			return getStr_From_Xml(indent, content_xml, "name");
		}


		public static string getOwner_Content_Xml(string indent, string content_xml)
		{
			return getStr_From_Xml(indent, content_xml, "owner");
		}

		/// <summary>
		/// Returns the text between the first opening tag and the next '&lt;'. For example,
		/// "&lt;a&gt;&lt;name&gt;doc1&lt;/name&gt;&lt;/a&gt;" with ele "name" gives "doc1". A
		/// missing tag or null input gives "". If no '&lt;' follows the tag, IndexOf returns -1 and
		/// Remove throws.
		/// </summary>
		public static string getStr_From_Xml(string indent, string _xml, string ele)
		{
			string rc = "";
			string start_ele = "<" + ele + ">";
			if ((_xml != null) && (_xml.Contains(start_ele)))
			{
				int p1 = _xml.IndexOf(start_ele);
				var p2 = _xml.Remove(0, p1).
						  Remove(0, start_ele.Length);
				int p3 = p2.IndexOf("<");
				rc = p2.Remove(p3);
			}
			return rc;
		}

		/// <summary>
		/// Same scan as getStr_From_Xml, but Convert.ToInt32 turns the text into a number. A
		/// missing tag gives 0, while empty or non-numeric text throws FormatException.
		/// </summary>
		public static int getInt_From_Xml(string indent, string _xml, string ele)
		{
			int rc = 0;
			string start_ele = "<" + ele + ">";
			if ((_xml != null) && (_xml.Contains(start_ele)))
			{
				int p1 = _xml.IndexOf(start_ele);
				var p2 = _xml.Remove(0, p1).
					Remove(0, start_ele.Length);
				int p3 = p2.IndexOf("<");
				rc = Convert.ToInt32(p2.Remove(p3));
			}
			return rc;

		}




		//=========================================================================


		public static string GetMIVATIXInfoMsg(string indent, int client_trunk_rev, int client_cloud_rev)
		{

			// A revision is appended only when it equals its fixed value. For example, (3533, 855)
			// gives "SVN:T3533C855", (3533, 1) gives "SVN:T3533", and any other pair gives just
			// "SVN:".
			string rc = "SVN:";
			if (client_trunk_rev == 3533)
			{
				rc += $"T{client_trunk_rev}";
			}
			if (client_cloud_rev == 855)
			{
				rc += $"C{client_cloud_rev}";
			}

			return rc;
		}






		public static void UpdateNextPendingSaveTime()
		{
			// Deadlines are stored in UTC, so a local clock or time-zone change does not move
			// them.
			APP.nextPendingSaveTime = DateTime.UtcNow.AddSeconds(kPendingSaveTime_Secs);
		}

		public static void UpdateNextShareFileCheckTime()
		{
			APP.nextShareFileCheckTime = DateTime.UtcNow.AddSeconds(kShareFileCheckTime_Secs);
		}

		public static void SetToNow_NextPendingSaveTime()
		{
			// Uses UtcNow like the Update methods, so the deadline stays comparable with the other
			// UTC times.
			APP.nextPendingSaveTime = DateTime.UtcNow;
		}

		public static void SetToNow_NextShareFileCheckTime()
		{
			APP.nextShareFileCheckTime = DateTime.UtcNow;
		}






		public static void UpdateNextPingTime()
		{
			// The idle interval is copied into the shared field first. When it is zero or
			// negative, the ping time is left as it was rather than being set to now or to the
			// past.
			UpdateNextPingTime_numSecs = kIdleTime_Secs;
			if (UpdateNextPingTime_numSecs > 0)
				APP.nextPingToSendTime = DateTime.UtcNow.AddSeconds(UpdateNextPingTime_numSecs);
		}

		public static string kSig__UserSentDebugFile { get { return "MIVATIX_USER_SENT_DEBUG_FILE"; } }
		public static string kSig__UserSentBugReport { get { return "MIVATIX_USER_SENT_BUG_REPORT"; } }

		public static string kSig__Assert { get { return "MIVATIX_ASSERT: "; } }

		public static string kSig_FileName__BugReport { get { return "__BR__"; } }
		public static string kSig_FileName__AssertOccured { get { return "__ASSERT__"; } }


		public static string kMIVATIX_Encrypt_Key { get { return "<ENCRYPTION_KEY>"; } }


		public static string kTMA_Name { get { return "MIVATIX"; } }
		public static string tmaSupportPass { get { return "pass"; } }
		public static string tmaSupportAdmin { get { return "mivatixAdmin"; } }


		public static string kCloudFile_Name__Cntx { get { return "MyCloudCntx"; } }
		public static string kLocalFile_Name__AcctStat { get { return "MIVATIXAccountStatus"; } }
		public static string kCloudFile_Name__GenStore { get { return "MyGenStore"; } }
		public static string kLocalSigninFile_Name__Cntx { get { return "LastSigninContext"; } }


		public static string kAutoSentSig { get { return "Automatically sent trace file"; } }
		public static string kEmptyFileMsg { get { return "Empty file or nothing-selected"; } }


		//==================================================================================================================



		public static byte[] makeHeader(int bytes_to_xfer)
		{
			// The count is written little-endian into bytes 0–3, and the 12 signature bytes follow
			// in bytes 4–15. For example, 300 (0x12C) gives 2C 01 00 00. A negative count is
			// reinterpreted as an unsigned value, and getCountFromHeader turns it back into the
			// same int.
			UInt32 n = (UInt32)bytes_to_xfer;
			byte[] rc = new byte[kHeaderSize];
			rc[0] = (byte)(n & 0xFF); n >>= 8;
			rc[1] = (byte)(n & 0xFF); n >>= 8;
			rc[2] = (byte)(n & 0xFF); n >>= 8;
			rc[3] = (byte)(n & 0xFF);
			rc[4] = kHeaderSig[0]; rc[5] = kHeaderSig[1];
			rc[6] = kHeaderSig[2]; rc[7] = kHeaderSig[3];
			rc[8] = kHeaderSig[4]; rc[9] = kHeaderSig[5];
			rc[10] = kHeaderSig[6]; rc[11] = kHeaderSig[7];
			rc[12] = kHeaderSig[8]; rc[13] = kHeaderSig[9];
			rc[14] = kHeaderSig[10]; rc[15] = kHeaderSig[11];
			return rc;
		}

		public static int getCountFromHeader(byte[] byte_array)
		{
			// A wrong array length or any signature mismatch returns 0, so an empty transfer and a
			// bad header look the same to the caller.
			if (byte_array.Length == kHeaderSize)
			{
				int p0 = byte_array[3] << 24 | byte_array[2] << 16 | byte_array[1] << 8 | byte_array[0];
				if (
					byte_array[4] != kHeaderSig[0] ||
					byte_array[5] != kHeaderSig[1] ||
					byte_array[6] != kHeaderSig[2] ||
					byte_array[7] != kHeaderSig[3] ||
					byte_array[8] != kHeaderSig[4] ||
					byte_array[9] != kHeaderSig[5] ||
					byte_array[10] != kHeaderSig[6] ||
					byte_array[11] != kHeaderSig[7] ||
					byte_array[12] != kHeaderSig[8] ||
					byte_array[13] != kHeaderSig[9] ||
					byte_array[14] != kHeaderSig[10] ||
					byte_array[15] != kHeaderSig[11]
					)
				{
					return 0;
				}
				else
				{
					return p0;
				}
			}
			else
			{
				return 0;
			}
		}

		public static byte[] GenerateSalt(string user_name)
		{
			// The salt is just the user name's bytes in myEncoding, so it is the same for the same
			// name on every device.
			byte[] x2 = myEncoding.GetBytes(user_name);
			return x2;
		}

		public static byte[] GenerateHash(byte[] password, byte[] salt, int iterations, int length)
		{
			// Rfc2898DeriveBytes is PBKDF2 with HMAC-SHA1 by default. The same password, salt and
			// iteration count always yield the same bytes.
			using (var rfc2898 = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt, iterations))
			{
				return rfc2898.GetBytes(length);
			}
		}

		public static string GenerateHash_PW(string user, string pass)
		{
			bool show_diag = false;
			// For these two account names the password is returned unhashed.
			if (user.Equals(xCloud.tmaSupportAdmin) || user.Equals(xCloud.kTMA_Name))
			{
				return pass;
			}

			byte[] bpw = myEncoding.GetBytes(pass);
			int mul = 1;
			// Short names are padded to at least 8 characters by appending 1, 2, 3 and so on.
			// "bob" becomes "bob1", then "bob12", and stops at "bob12345". The padded name is used
			// only for the salt.
			while (user.Length < 8)
			{
				user += mul;
				mul++;
			}
			byte[] bsalt = GenerateSalt(user);
			int iterations = 4;
			int length = 64;
			byte[] bphw = GenerateHash(bpw, bsalt, iterations, length);

			// Each of the 64 bytes becomes its decimal text with no separator. For example, bytes
			// 7 and 200 give "7200", so the result is 64 to 192 characters long.
			string[] strBits = new string[bphw.Length];
			string asciiString = "";
			for (int i = 0; i < bphw.Length; i++)
			{
				if (show_diag)
				{
					MyDebug.DPrint_Output(sprintf("pw_hashed[ {0} ]: {1}", i, bphw[i]));
				}
				strBits[i] = bphw[i].ToString();
			}
			for (int i = 0; i < strBits.Length; i++)
			{
				asciiString += strBits[i];
			}
			if (show_diag)
			{
				MyDebug.DPrint_Output(sprintf("asciiString {0}", asciiString));
			}
			return asciiString;
		}

		public static bool Exp_ForcedClosed(long hresult)
		{
			// The parameter is a long because -2148734496 is below int.MinValue. Only these four
			// values return true.
			switch (hresult)
			{
				case -2148734496:
				case -2147467259:
				case -2146232800:
				case -2146232798:
					return true;
				default: break;
			}
			return false;
		}

		public static string kTMA_MsgSig_Connect { get { return "MIVATIX_MsgSig_Connect::"; } }
		public static string kTMA_MsgSig_FromClient { get { return "MIVATIX_MsgSig_FromClient::"; } }
		public static string kTMA_MsgSig_FromCld { get { return "MIVATIX_MsgSig_FromCld::"; } }
		public static string kTMA_MsgSig_Response { get { return "MIVATIX_MsgSig_Response::"; } }

		public static string TrimTMA_MsgSig(string indent, string str)
		{
			var str1 = str;
			// At most one prefix is removed, the first one that matches in this order. Null, empty
			// or unmatched strings come back unchanged.
			if (APP.isValid(str))
			{
				string sig = kTMA_MsgSig_Connect;
				if (str.StartsWith(sig))
				{
					return str.Substring(sig.Length);
				}
				sig = kTMA_MsgSig_FromClient;
				if (str.StartsWith(sig))
				{
					return str.Substring(sig.Length);
				}
				sig = kTMA_MsgSig_FromCld;
				if (str.StartsWith(sig))
				{
					return str.Substring(sig.Length);
				}
				sig = kTMA_MsgSig_Response;
				if (str.StartsWith(sig))
				{
					return str.Substring(sig.Length);
				}
			}
			return str1;
		}
		public static bool isValid(string str)
		{
			// Only null and "" count as invalid; whitespace-only text is valid.
			return ((str == null) || (str.Equals(""))) ? false : true;
		}



		public static byte[] Concatenate(byte[] x, byte[] y)
		{
			// The result holds x followed by y, so both arrays must be non-null.
			byte[] rc = new byte[x.Length + y.Length];
			x.CopyTo(rc, 0);
			y.CopyTo(rc, x.Length);
			return rc;
		}

		public static T[] ConcatArrays<T>(params T[][] list)
		{
			// With no arguments the sum is 0 and an empty array is returned. A null inner array
			// throws in Sum before any copying.
			var _array_len = list.Sum(a => a.Length);
			var result = new T[_array_len];
			int offset = 0;
			for (int x = 0; x < list.Length; x++)
			{
				list[x].CopyTo(result, offset);
				offset += list[x].Length;
			}
			return result;
		}



		public static string getIncoming_eyeCatcher(string indent, MySocket mySocket, CloudCmd attr, string msg_sig, string msg_str)
		{
			var my_cmd_name = attr.cmd;
			var cmd_id = attr._cmd_id_;

			// Strips the literal property-name prefix "kTMA_MsgSig_", not the "MIVATIX_" values,
			// and then cuts at the first "::". For example, "kTMA_MsgSig_Response::" becomes
			// "Response".
			if (msg_sig.StartsWith("kTMA_MsgSig_"))
			{
				msg_sig = msg_sig.Remove(0, "kTMA_MsgSig_".Length);
			}
			if (msg_sig.EndsWith("::"))
			{
				msg_sig = msg_sig.Remove(msg_sig.IndexOf("::"));
			}

			return sprintf("{0}{1} _pendingCmd: {2}:{3}    <<<<<<<<<<<<<<<< {4}  {5} : {6}", indent, mySocket.NamedPtr, attr.pending_cmd, cmd_id, msg_sig, MyClk.myFormatedTime_now, msg_str);
		}
	}
}
