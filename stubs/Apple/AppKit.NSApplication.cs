// Stand-in for Apple's AppKit NSApplication, for running on Linux: the host loop. Main runs one
// main thread (the caller's) that works through a queue of posted actions (InvokeOnMainThread)
// and feeds the key window the host events of an event script, one command a line ('#' starts a
// comment), read from the file after "--events" in args, else from standard input:
//   key TEXT                                  types each character (KeyDown, KeyUp)
//   key NAME [cmd] [shift] [ctrl]             return tab backspace delete escape left right up
//                                             down home end space, or a letter/digit with modifiers
//   click X Y | rclick X Y | dclick X Y | move X Y | drag X1 Y1 X2 Y2 | scroll DY
//                                             mouse events at content points, top-left origin;
//                                             a move goes through the local monitors first, and
//                                             a drag is paced as a hand moves (about half a second)
//   open PATH...  the Finder's open: the delegate's OpenFile, or OpenFiles for several paths
//   wait MS       lets queued work and timers run
//   snap FILE.png draws the window to a PNG    quit      ends the loop (so does the script's end)
//   choose PATH   answers the next open/save panel with PATH (file or folder); without it, Cancel
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
	public class NSApplication : NSResponder
	{
		static NSApplication shared;
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static Thread mainThread;
		static volatile int state;     // 0 before Main, 1 while the loop runs, 2 after it
		volatile bool terminated;
		SKPoint? mouse;

		public static NSApplication SharedApplication => shared ??= new NSApplication();
		public static void Init() { _ = SharedApplication; }

		public NSApplicationDelegate Delegate { get; set; }
		public NSWindow KeyWindow { get; internal set; }

		/// <summary>Ends the loop after the current action; the delegate's WillTerminate follows.</summary>
		public void Terminate(NSObject sender) { terminated = true; }

		/// <summary>
		/// Inline on the main thread (or when no loop runs yet); from other threads the action is
		/// queued and the caller waits for it. After the loop has ended, other threads' actions are
		/// dropped.
		/// </summary>
		internal static void RunOnMainThread(Action action)
		{
			if (state == 0 || Thread.CurrentThread == mainThread) { action(); return; }
			if (state == 2) return;
			using var done = new ManualResetEventSlim();
			queue.Add(() => { try { action(); } finally { done.Set(); } });
			done.Wait();
		}

		public static void Main(string[] args)
		{
			var app = SharedApplication;
			mainThread = Thread.CurrentThread;
			state = 1;
			var note = new NSNotification();
			app.Delegate?.DidFinishLaunching(note);
			app.Delegate?.DidBecomeActive(note);

			int i = Array.IndexOf(args, "--events");
			TextReader script = i >= 0 && i + 1 < args.Length ? File.OpenText(args[i + 1]) : Console.In;
			new Thread(() => app.RunScript(script)) { IsBackground = true, Name = "event script" }.Start();

			while (!app.terminated) {
				if (!queue.TryTake(out var action, 20)) continue;
				try {
					action();
				} catch (Exception ex) {
					Console.Error.WriteLine($"NSApplication: exception on the main thread: {ex}");
				}
			}
			state = 2;
			app.Delegate?.WillTerminate(note);
		}

		/// <summary>Reads the script on its own thread and runs each command on the main thread, in order.</summary>
		void RunScript(TextReader script)
		{
			string line;
			while (!terminated && (line = script.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith('#')) continue;
				int sp = line.IndexOf(' ');
				string cmd = sp < 0 ? line : line[..sp], rest = sp < 0 ? "" : line[(sp + 1)..];
				if (cmd == "quit") break;
				if (cmd == "wait") { Thread.Sleep((int)double.Parse(rest.Trim(), CultureInfo.InvariantCulture)); continue; }
				if (cmd == "drag") { Drag(rest); continue; }
				RunOnMainThread(() => Command(cmd, rest));
			}
			RunOnMainThread(() => Terminate(null));
		}

		void Command(string cmd, string rest)
		{
			double[] n = cmd is "key" or "open" or "snap" or "choose" ? null : Numbers(rest);
			if (cmd == "open") {
				var paths = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (paths.Length == 1) Delegate?.OpenFile(this, paths[0]); else Delegate?.OpenFiles(this, paths);
				return;
			}
			if (cmd == "choose") { NSSavePanel.chosen = rest.Trim(); return; }
			var w = KeyWindow;
			if (w == null) { Console.Error.WriteLine($"NSApplication: no key window for '{cmd} {rest}'"); return; }
			switch (cmd) {
			case "snap": w.Snap(rest.Trim()); break;
			case "key": Key(w, rest); break;
			case "click": Click(w, n[0], n[1], 1, false); break;
			case "rclick": Click(w, n[0], n[1], 1, true); break;
			case "dclick": Click(w, n[0], n[1], 1, false); Click(w, n[0], n[1], 2, false); break;
			case "move": {
				var target = w.HitTest(Mouse(n[0], n[1]));
				var e = NSEvent.Monitored(NSEventMask.MouseMoved, MouseEvent(w, 0));
				if (e != null) target.MouseMoved(e);
				break;
			}
			case "scroll": {
				mouse ??= new SKPoint((float)w.Frame.Width / 2, (float)w.ContentHeight / 2);
				w.HitTest(mouse.Value).ScrollWheel(new NSEvent(Location(w, mouse.Value), 0, deltaY: (nfloat)n[0]));
				break;
			}
			default: Console.Error.WriteLine($"NSApplication: unknown event command '{cmd}'"); break;
			}
		}

		/// <summary>
		/// Paced as a user's hand: the press, each of the moves and the release are separate
		/// main-thread actions with a pause between, so the program's own ticks run in between.
		/// </summary>
		void Drag(string rest)
		{
			double[] n = Numbers(rest);
			const int steps = 8, pace = 50;
			NSWindow w = null;
			NSResponder target = null;
			RunOnMainThread(() => {
				w = KeyWindow;
				if (w == null) { Console.Error.WriteLine($"NSApplication: no key window for 'drag {rest}'"); return; }
				target = w.HitTest(Mouse(n[0], n[1]));
				target.MouseDown(MouseEvent(w, 1));
			});
			if (target == null) return;
			for (int s = 1; s <= steps; s++) {
				Thread.Sleep(pace);
				double x = n[0] + (n[2] - n[0]) * s / steps, y = n[1] + (n[3] - n[1]) * s / steps;
				RunOnMainThread(() => { Mouse(x, y); target.MouseDragged(MouseEvent(w, 1)); });
			}
			Thread.Sleep(pace);
			RunOnMainThread(() => target.MouseUp(MouseEvent(w, 1)));
		}

		static double[] Numbers(string rest) { return rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray(); }

		SKPoint Mouse(double x, double y) { mouse = new SKPoint((float)x, (float)y); return mouse.Value; }

		/// <summary>Window coordinates have a bottom-left origin.</summary>
		static CGPoint Location(NSWindow w, SKPoint p) { return new CGPoint(p.X, (double)w.ContentHeight - p.Y); }

		NSEvent MouseEvent(NSWindow w, nint clicks) { return new NSEvent(Location(w, mouse.Value), 0, clickCount: clicks); }

		void Click(NSWindow w, double x, double y, nint clicks, bool right)
		{
			var target = w.HitTest(Mouse(x, y));
			if (right) { target.RightMouseDown(MouseEvent(w, clicks)); target.RightMouseUp(MouseEvent(w, clicks)); }
			else { target.MouseDown(MouseEvent(w, clicks)); target.MouseUp(MouseEvent(w, clicks)); }
		}

		// Mac virtual key codes (US layout), indexed by code: the plain and the shifted character.
		const string Plain = "asdfhgzxcv\0bqweryt123465=97-80]ou[ip\0lj'k;\\,/nm.\0 `";
		const string Shifted = "ASDFHGZXCV\0BQWERYT!@#$^%+(&_*)}OU{IP\0LJ\"K:|<?NM>\0 ~";

		static readonly Dictionary<string, (ushort code, string chars, ulong flags)> Named = new() {
			["return"] = (36, "\r", 0), ["tab"] = (48, "\t", 0), ["space"] = (49, " ", 0), ["backspace"] = (51, "\u007f", 0),
			["escape"] = (53, "\u001b", 0), ["delete"] = (117, "\uF728", Fn), ["home"] = (115, "\uF729", Fn), ["end"] = (119, "\uF72B", Fn),
			["left"] = (123, "\uF702", Fn | Pad), ["right"] = (124, "\uF703", Fn | Pad), ["down"] = (125, "\uF701", Fn | Pad), ["up"] = (126, "\uF700", Fn | Pad),
		};

		// Modifier flags as a Mac reports them: the device-independent bit plus the left-hand key's
		// device bit, and 0x100, which is always set on key events.
		const ulong Fn = (ulong)NSEventModifierMask.FunctionKeyMask, Pad = (ulong)NSEventModifierMask.NumericPadKeyMask;
		static readonly Dictionary<string, ulong> Mods = new() {
			["shift"] = (ulong)NSEventModifierMask.ShiftKeyMask | 0x2, ["ctrl"] = (ulong)NSEventModifierMask.ControlKeyMask | 0x1,
			["cmd"] = (ulong)NSEventModifierMask.CommandKeyMask | 0x8,
		};

		void Key(NSWindow w, string rest)
		{
			var t = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			bool named = t.Length > 0 && t.Skip(1).All(Mods.ContainsKey) && (Named.ContainsKey(t[0].ToLowerInvariant()) || (t.Length > 1 && t[0].Length == 1));
			if (!named) {
				foreach (char ch in rest) {
					int code = Plain.IndexOf(ch), shifted = code < 0 ? Shifted.IndexOf(ch) : -1;
					if (ch == '\0' || code < 0 && shifted < 0) { Console.Error.WriteLine($"NSApplication: no key for '{ch}'"); continue; }
					SendKey(w, (ushort)Math.Max(code, shifted), ch.ToString(), shifted >= 0 ? Mods["shift"] : 0);
				}
				return;
			}
			ulong flags = t.Skip(1).Aggregate(0UL, (f, m) => f | Mods[m]);
			if (Named.TryGetValue(t[0].ToLowerInvariant(), out var k)) { SendKey(w, k.code, k.chars, k.flags | flags); return; }
			char c = char.ToLowerInvariant(t[0][0]);
			int kc = Plain.IndexOf(c);
			if (c == '\0' || kc < 0) { Console.Error.WriteLine($"NSApplication: no key '{t[0]}'"); return; }
			string chars = (flags & Mods["shift"]) != 0 ? Shifted[kc].ToString() : c.ToString();
			if ((flags & Mods["ctrl"]) != 0 && c >= 'a' && c <= 'z') chars = ((char)(c - 'a' + 1)).ToString();
			SendKey(w, (ushort)kc, chars, flags);
		}

		void SendKey(NSWindow w, ushort code, string chars, ulong flags)
		{
			var e = new NSEvent(Location(w, mouse ?? new SKPoint()), (NSEventModifierMask)(flags | 0x100), code, chars);
			w.KeyDown(e);
			w.KeyUp(e);
		}
	}
}
