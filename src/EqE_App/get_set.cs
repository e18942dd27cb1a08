/*
 * Wraps one value of type T behind setter methods that can log each change with the caller's
 * member, file and line, which the compiler fills in through the caller-info attributes. Every
 * setter except set_noDPrint goes through do_set, which stores the value and, while DebugThis is
 * on, prints it along with the previous value.
 */
using System;
using System.Runtime.CompilerServices;
using DebugStuff;
using EqE_App;
using vec = EqE_App.SysConst;
using static DebugStuff.Global;
using MathNet.Numerics.LinearAlgebra.Storage;


namespace EqE_App
{
	public class get_set<T>
	{
		private T __t;
		private bool DebugThis = true;

		public get_set()
		{
		}

		public get_set(bool _DebugThis)
		{
			DebugThis = _DebugThis;
		}

		public get_set(T initial)
		{
			set("Initialize: ", initial);
		}

		/// <summary>
		/// set runs before DebugThis is assigned, so the initial value is logged under the default
		/// of true even when false is passed.
		/// </summary>
		public get_set(T initial, bool _DebugThis)
		{
			set("Initialize: ", initial);
			DebugThis = _DebugThis;
		}


		public T get => __t;


		public T set_from(string indent, T t, string flag_name, [CallerMemberName] string m = "",
			[CallerFilePath] string p = "", [CallerLineNumber] int n = 0)
		{
			return do_set(indent, t, "", null, m, p, n, flag_name);
		}

		public T set(string indent, T t, bool deep = false, [CallerMemberName] string m = "",
			[CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
		{
			return do_set(indent, t, "", null, m, s, n, "", false, deep);
		}

		/// <summary>
		/// Stores without logging. prev takes the value of the assignment, so this returns the new
		/// value, not the old one.
		/// </summary>
		public T set_noDPrint(string indent, T t)
		{
			var prev = __t = t;
			return prev;
		}

		public T set_fromOnly(string indent, T t, [CallerMemberName] string m = "", [CallerFilePath] string p = "",
			[CallerLineNumber] int n = 0)
		{
			return do_set(indent, t, "", null, m, p, n, "", true);
		}

		

		public T set_w_this(string indent, T t, object debug_this_ = null, [CallerMemberName] string m = "",
			[CallerFilePath] string p = "", [CallerLineNumber] int n = 0)
		{
			return do_set(indent, t, "", debug_this_, m, p, n);
		}

		public T set_w_name(string indent, T t, string debug_name, [CallerMemberName] string m = "",
			[CallerFilePath] string p = "", [CallerLineNumber] int n = 0)
		{
			return do_set(indent, t, debug_name, null, m, p, n);
		}

		/// <summary>
		/// Returns the previous value. A set from null to null is skipped with no store and no log;
		/// for value types t is never null, so every call stores. from_only prints only the indent,
		/// the caller object and the flag name, without the values. If logging throws, the
		/// exception is dumped after the value has already been stored.
		/// </summary>
		public T do_set(string indent, T t = default, string debug_name = "", object debug_this_ = null, string m = "", string s = "", int n = 0,
			string flag_name = "", bool from_only = false, bool deep = false)
		{
			var prev = __t;
			try
			{
				string debug_str = "";
				if (debug_this_ != null)
				{
					debug_str = "_this_: " + Dynamics.NamedPtr(debug_this_);
				}

				if (t != null || __t != null)
				{
					__t = t;
				}
				else
				{
					return prev;
				}

				if (DebugThis)
				{
					if (!from_only)
					{
						MyDebug.DPrint_whereFrom(
							Global.sprintf("{0}{1} :  {2}   {3}  Prev: {4}", indent, Dynamics.NamedPtr(t),
								debug_str, flag_name, Dynamics.NamedPtr(prev)), deep, debug_name + m, s, n);
					}
					else
					{
						MyDebug.DPrint_whereFrom(Global.sprintf("{0} :  {1}   {2}",
								indent, debug_str, flag_name),
							deep, debug_name + m, s, n);
					}
				}
			}
			catch (Exception e)
			{
				Global.DumpException_no_Assert(e);
			}

			return prev;
		}

		public static bool kDontDebugThis => false;
	}
}
