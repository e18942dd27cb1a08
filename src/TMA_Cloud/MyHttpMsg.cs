/*
 * Pairs a received message string with the socket it came from. A static check flags push
 * commands, and a static queue is shared for such messages.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Numerics;
using DebugStuff;

namespace TMA_Cloud
{
	public class MyHttpMsg
	{
		public MySocket clientSocket;

		public void DumpClient(string indent)
		{
		}


		public string Data
		{
			get; private set;
		}

		internal MyHttpMsg(string data, MySocket the_socket)
		{
			clientSocket = the_socket;
			Data = data;
		}


		public string MessageString
		{
			get
			{

				return Data;
			}
		}

		static public bool isPushCmd(string msg)
		{
			// Global.sprintf builds the search text from CloudCmd.str_cmd and this pattern; any
			// message containing it anywhere counts as a push command.
			var searchstr = Global.sprintf("{0}=\"Push_", CloudCmd.str_cmd);
			return msg.Contains(searchstr);
		}

		public static EqE_App.MyQueue<MyHttpMsg> PushCmd_List = new EqE_App.MyQueue<MyHttpMsg>();
	}
}
