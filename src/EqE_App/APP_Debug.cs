/*
 * Holds build-time debug switches for the partial APP class as read-only static properties. Most
 * flags pass a value through debugBool, so the master switch kALL_DEBUG_OFF can force them all to
 * false in one place. The rest return F or a fixed color directly and ignore it. Flags fed by F
 * are off, flags fed by true are on unless the master switch is set, and flags fed by an
 * underscore-prefixed field follow that field.
 */
namespace EqE_App
{
	public static partial class APP
    {
        // /*********************************************
        //
        // These are debug settings that are constant as of build.

		private static bool F = false;
		/// <summary>
		/// Reads F directly rather than through debugBool, so kALL_DEBUG_OFF has no effect on it;
		/// the same holds for Debug_SelfAnnotateEnabled below.
		/// </summary>
		public static bool Use_MultipleSelectionAreas
		{
			get
			{
				return F;
			}
		}

		private static bool Debug_SelfAnnotateEnabled
		{
			// these are constant
			get
			{
				return F;
			}
		}

		
		private static bool debugBool(bool b) { 
			// Uses the non-short-circuit & on two bools, so the result is true only when the
			// master switch is off and b is true: kALL_DEBUG_OFF false with b true gives true,
			// while kALL_DEBUG_OFF true gives false for any b.
			return !kALL_DEBUG_OFF & b; 
		}

		public static bool Debug_is_NOT_Phone
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_isPhone
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool DumpForm_Sorted
		{
			get
			{
				// Passes true, so sorted form dumps stay on unless kALL_DEBUG_OFF is set;
				// Debug_SkipVerify works the same way.
				return debugBool(true);
			}
		}

		public static bool draw_every_box_node
		{
			get
			{
				return debugBool(F);
			}
		}
		public static bool draw_every_box
		{
			get
			{
				// Follows its own field instead of F, so this flag can be switched without
				// touching the others.
				return debugBool(___draw_every_box);
			}
		}

		/// <summary>
		/// The colors are returned directly, not gated by debugBool, so they stay fixed even when
		/// kALL_DEBUG_OFF is set.
		/// </summary>
		public static MyColor nodeBoxColor
		{
			get
			{
				return MyColors.Red;
			}
		}

		public static MyColor stackBoxColor
		{
			get
			{
				return MyColors.Blue;
			}
		}

		public static bool Debug_DrawInNodeClip
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_PerformanceTesting
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_NoteShapes
		{
			get
			{
				return debugBool(___Debug_NoteShapes);
			}
		}

		public static bool Debug_Remove
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_AddChild
		{
			get
			{
				return debugBool(___Debug_AddChild);
			}
		}

		public static bool Debug_Sequences
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_AddChild_nodes
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_ShowHashCode
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool ShowTraceLineNumber
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_Controls
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_Deleted
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_Selection
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_Undo
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_WordWrap
		{
			get
			{
				return debugBool(F);
			}
		}
		public static bool Debug_WordWrap_1
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_InsertAt
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_Math
		{
			get
			{
				return debugBool(F);
			}
		}
		public static bool Debug_Cursor
		{
			get
			{
				return debugBool(___Debug_Cursor);
			}
		}
		public static bool Debug_CursorBlink
		{
			get
			{
				return debugBool(___Debug_CursorBlink);
			}
		}

		public static bool Debug_test
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_CursorNext
		{
			get
			{
				return debugBool(___Debug_CursorNext);
			}
		}

		public static bool Debug_SkipVerify
		{
			get
			{
				return debugBool(true);
			}
		}
		public static bool Debug_EditorCalcs
		{
			get
			{
				return debugBool(F);
			}
		}

		public static bool Debug_fromXml
		{
			get
			{
				return debugBool(____Debug_fromXml);
			}
		}

		public static bool Debug_getXml
		{
			get
			{
				return debugBool(____Debug_getXml);
			}
		}

		public static bool Debug_Dump_Nodes
		{
			get
			{
				return debugBool(___Debug_Dump_Nodes);
			}
		}
		public static bool Debug_Dump_GB_Rz_Bars
		{
			get
			{
				return debugBool(___Debug_Dump_GB_Rz_Bars);
			}
		}
	}
}
