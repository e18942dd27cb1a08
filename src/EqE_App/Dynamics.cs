using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

namespace EqE_App
{
    /// <summary>
    /// Debug names of any object, taken from the object's own most-derived naming member, plus a
    /// few helpers that dispatch on the runtime type. The naming members are plain (not virtual)
    /// and re-declared in subclasses (SS_NamedPtr in MyCell, MyTable, MyPage ...), so they are
    /// looked up on the runtime type here, which a call through a base-typed variable would not do.
    /// </summary>
    public static class Dynamics
    {
        // In order of preference. MyBase.namedPtr itself calls NamedPtr, so it comes after
        // LB_NamedPtr, which every MyBase has.
        private static readonly string[] kNameMembers = { "SS_NamedPtr", "NamedPtr", "LB_NamedPtr", "namedPtr" };

        private static readonly ConcurrentDictionary<Type, MemberInfo> _nameMember = new ConcurrentDictionary<Type, MemberInfo>();
        private static readonly ConcurrentDictionary<Type, MemberInfo> _rectMember = new ConcurrentDictionary<Type, MemberInfo>();

        /// <summary>The first public instance property or field called name, most derived first.</summary>
        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags kFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType) {
                var p = t.GetProperty(name, kFlags);
                if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p;
                var f = t.GetField(name, kFlags);
                if (f != null) return f;
            }
            return null;
        }

        private static object Read(MemberInfo m, object obj)
        {
            return (m is PropertyInfo p) ? p.GetValue(obj) : ((FieldInfo)m).GetValue(obj);
        }

        /// <summary>The object's debug name: "null", its name member, else its type name.</summary>
        public static string NamedPtr(object obj)
        {
            if (obj == null) return "null";
            if (obj is string s) return s;
            var m = _nameMember.GetOrAdd(obj.GetType(), t => {
                foreach (var name in kNameMembers) {
                    var found = FindMember(t, name);
                    if (found != null) return found;
                }
                return null;
            });
            try {
                return (m == null) ? obj.GetType().Name : (Read(m, obj) as string ?? obj.GetType().Name);
            } catch (TargetInvocationException) {
                return obj.GetType().Name;
            }
        }

        public static string NamedPtr(string indent, object obj) { return indent + NamedPtr(obj); }

        /// <summary>The debug name followed by the object's rectangle (its myRect).</summary>
        public static string NamedPtr_rect(object obj)
        {
            if (obj == null) return "null";
            if (obj is MyRectangle r) return NamedPtr(r.owner) + "   " + r.ToString();
            var m = _rectMember.GetOrAdd(obj.GetType(), t => FindMember(t, "myRect"));
            object rect = null;
            try { rect = (m == null) ? null : Read(m, obj); } catch (TargetInvocationException) { }
            return NamedPtr(obj) + "   " + rect?.ToString();
        }

        public static string NamedPtr_rect(string indent, object obj) { return indent + NamedPtr_rect(obj); }

        /// <summary>
        /// True for MyStack and every class built on it; such objects name themselves through
        /// their own SS_NamedPtr.
        /// </summary>
        public static bool is_MyStack_Type(object obj) { return obj is MyStack; }

        /// <summary>Both null, or a.isEqualTo(b) by a's own type.</summary>
        public static bool isEqualTo(MyBase a, MyBase b, string indent)
        {
            if (a == null || b == null) return a == b;
            return a.isEqualTo(indent, b);
        }

        /// <summary>A file name without a path: not empty, not "." or "..", no invalid characters.</summary>
        public static bool IsValidFilename(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name != "." && name != ".."
                   && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '/', '\\', ':' }) < 0;
        }
    }
}
