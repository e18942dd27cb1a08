/*
 * Provides the app's collection wrappers: a cursor-based linked list that reports misuse through
 * MyDebug assertions, an array list whose accessors return defaults instead of throwing, a stack,
 * a size-capped FIFO, a queue, and a time helper. MyLinkedList<T> is the core. Each of its insert
 * methods checks the IsIterating flag, and checks for duplicates unless the item is a string,
 * before it touches the underlying LinkedList<T>. That LinkedList<T> is changed under a lock
 * shared by all lists of the same element type. First, Next, Last and Prev move one cursor that
 * the enumerator also drives, so explicit cursor calls and a foreach on the same list move each
 * other. MyQueue<T> builds FIFO operations on MyLinkedList<T>, and MyFifo<T> drops items from the
 * front of MyArrayList<T> once its depth limit is passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DebugStuff;

namespace EqE_App
{
    //============================================ MyLinkedList<T>
    public class MyLinkedList<T> : IEnumerable
    {
        #region Statics
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so this counter is shared
        /// only by lists with the same T; numbering starts at 1.
        /// </summary>
        static int numInstances = 1; //dbg Only
        /// <summary>
        /// Guards every structural read and write of _list; because it is static, all
        /// MyLinkedList&lt;T&gt; instances of one T serialize on it.
        /// </summary>
        static object _loopLock_atIndex = new object();
        public static object _loopLock = new object();
        #endregion Statics
        #region Locals
        string myName;
        LinkedList<T> _list;
        /// <summary>
        /// Single cursor shared by First, Last, Next, Prev and the enumerator; null means "before
        /// the start" for Next and "after the end" for Prev.
        /// </summary>
        LinkedListNode<T> _cur;
        static readonly T[] s_emptyArray = new T[0];

        #endregion Locals
        #region Public functions

        public string namedPtr
        {
            get
            {
                // Uses the given name when isValid accepts it; otherwise it falls back to a label
                // built from this instance's number.
                if (myName.isValid())
                {
                    return $"{myName}_List";
                }
                return Global.AddLeadingSmall_("List_", myInstance);
            }
        }

        public bool inRange(int idx)
        {
            return idx >= 0 && idx < Count;
        }
        public int forceRange(int idx)
        {
            // Clamps into 0..Count-1, e.g. Count 5 turns 7 into 4 and -3 into 0; with Count 0 the
            // result is -1, because Min runs last.
            idx = Math.Max(idx, 0);
            idx = Math.Min(idx, Count - 1);
            return idx;
        }
        /// <summary>
        /// Taken from the shared counter at construction, so each list of the same T gets its own
        /// number.
        /// </summary>
        int myInstance = numInstances++;
        public MyLinkedList(string name = "")
        {
            // The enumerator and the insert checks treat default(T) as "no item", which for int
            // means 0 would be indistinguishable from an empty slot.
            if (default(T) is int)
            {
                MyDebug.DoAssert(false, "Cant have linked list of ints, has to do with needing ability to NULL things. default(int) is 0, a valid int, use MyArrayList instead");
            }
            myName = name;
            _list = new LinkedList<T>();
            // On a fresh list the cursor stays null here, so the first Next returns the first
            // element.
            Reset();
        }
        public void Clear(string indent = "")
        {
            if (IsIterating)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision" ));
                MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
            }
            T first = default(T);
            // The first item is only read when the debug flag is on; First also moves the cursor,
            // which is cleared right after anyway.
            if (APP.Debug_AddChild)
            {
                first = First();
            }
            lock (_loopLock_atIndex)
            {
                if (APP.Debug_AddChild)
                {
                    MyDebug.DPrint_whereFrom(Global.sprintf($"{indent} clear: {myName}     first      {Dynamics.NamedPtr(first)}"));
                }
                _list.Clear();
            }
            // Without this the cursor would keep pointing at a node that is no longer in the list.
            _cur = null;
        }
        public void Reset()
        {
            _cur = _list.First;
        }
        public T First()
        {
            lock (_loopLock_atIndex)
            {
                // Moves the shared cursor, so a following Next continues from the second element.
                _cur = _list.First;
                if (_cur != null)
                {
                    return _cur.Value;
                }
                return default(T);
            }
        }
        public T Last()
        {
            lock (_loopLock_atIndex)
            {
                // Positions the cursor for Prev to walk backwards from the end.
                _cur = _list.Last;
                if (_cur != null)
                {
                    return _cur.Value;
                }
                return default(T);
            }
        }
        public T Next()
        {
            lock (_loopLock_atIndex)
            {
                if (_list.Count == 0)
                {
                    return default(T);
                }

                // A null cursor restarts at the head, so walking past the end wraps: for [a,b],
                // First gives a, Next gives b, Next gives default, then Next gives a again.
                if (_cur == null)
                {
                    _cur = _list.First;
                }
                else
                {
                    _cur = _cur.Next;
                }

                if (_cur == null)
                {
                    return default(T);
                }

                return _cur.Value;
            }
        }
        public T Prev()
        {
            lock (_loopLock_atIndex)
            {
                if (_list.Count == 0)
                {
                    return default(T);
                }

                // Mirror of Next: a null cursor restarts at the tail, so after Prev runs off the
                // front, the next Prev returns the last element.
                if (_cur == null)
                {
                    _cur = _list.Last;
                }
                else
                {
                    _cur = _cur.Previous;
                }

                if (_cur == null)
                {
                    return default(T);
                }

                return _cur.Value;
            }
        }

        /// <summary>
        /// Linear scan that returns the position of the first element Equal to t, or -1; calling
        /// Equals on a null element would throw.
        /// </summary>
        public int IndexOf(T t)
        {
            int it = 0;
            foreach (T a in _list)
            {
                if (a.Equals(t))
                {
                    return it;
                }
                it++;
            }
            return -1;
        }
        public void  RemoveAt(int idx)
        {
            // Removes by value, so if an equal item appears earlier in the list, that earlier item
            // is the one removed.
            T t = AtIndex(idx);
            Remove(t);
        }

        public T AtIndex(int which)
        {
            // Only the upper bound is checked; a negative index passes both checks and reaches
            // ElementAt, which throws for it.
            MyDebug.DoAssert(which < _list.Count, "index too high: " + which);
            lock (_loopLock_atIndex)
            {
                if (which < _list.Count)
                {
                    // ElementAt walks the nodes from the head, so each call costs O(index).
                    return _list.ElementAt(which);
                }
            }

            return default(T);
        }

        public void Add(T n)
        {
            InsertLast(n);
        }
        public void AddLast(T n)//alias
        {
            InsertLast(n);
        }
        public void AddFirst(T n)
        {
            InsertBefore(n);
        }

        public T[] ToArray()
        {
            lock (_loopLock_atIndex)
            {
                try
                {
                    if (_list.Count == 0)
                    {
                        // All empty results share one static zero-length array, so callers must
                        // not rely on getting a distinct instance.
                        return s_emptyArray;
                    }

                    return _list.ToArray();
                }
                catch (Exception e)
                {
                    // Any failure while copying is swallowed and reported as an empty snapshot.
                    APP.DoNothing(e);
                    return s_emptyArray;
                }
            }
        }
        /// <summary>
        /// A snapshot of the items, each with its index.
        /// </summary>
        public (T value, int idx)[] ToArray_Idx()
        {
            // Index pairs come from the copy, so they match positions at the moment ToArray ran,
            // not later ones.
            T[] items = ToArray();
            (T value, int idx)[] ret = new (T value, int idx)[items.Length];
            for (int i = 0; i < items.Length; i++) ret[i] = (items[i], i);
            return ret;
        }

        public void ClearList() { Clear(); }

        /// <summary>
        /// Copies and empties under one lock hold, so no insert can land between the snapshot and
        /// the clear; IsIterating is not consulted.
        /// </summary>
        public T[] ToArrayClear()
        {
            lock (_loopLock_atIndex)
            {
                if (_list.Count == 0)
                {
                    return s_emptyArray;
                }

                T[] ret = _list.ToArray();
                _list.Clear();
                _cur = null;
                return ret;
            }
        }

        public void InsertAfter(T n, T on_list = default(T)) //add n after on_list
        {
            // Unlike InsertLast, a null n is not screened out before this Equals call.
            MyDebug.DoAssert(!n.Equals(default(T)), "item must be valid here");
            if (IsIterating)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));
                MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
            }
            // The nested ifs skip the duplicate check for strings, so equal strings may appear
            // more than once.
            if(!(n is string))
            if (_list.Contains(n))
            {
                MyDebug.DoAssert(!_list.Contains(n), "After: CANNOT be on list twice " + Dynamics.NamedPtr(n));
            }
            // When on_list is left at its default and T is a reference type, n is appended at the
            // end; for a value T this comparison is never true.
            if (on_list == null)
            {
                lock (_loopLock_atIndex)
                {
                    _list.AddLast(n);
                }
                return;
            }
            LinkedListNode<T> ln = _list.Find(on_list);
            if (ln ==  null)
            {
                MyDebug.DoAssert(ln != null, "item MUST be on the list " + Dynamics.NamedPtr(on_list));
            }
            // Find returns the first match and FindLast the last; they are the same node only when
            // on_list occurs once.
            MyDebug.DoAssert(ln.Equals(_list.FindLast(on_list)), "After: CANNOT be on list twice " + Dynamics.NamedPtr(on_list));
            lock (_loopLock_atIndex)
            {
                _list.AddAfter(ln, n);
            }
        }
        public void InsertLast(T n) //add n as last
        {
            // Null items are ignored silently here, so Add, AddLast and Enqueue of null leave the
            // list unchanged.
            if (n == null)
            {
                return;
            }
            MyDebug.DoAssert(n != null, "item must be valid here");
            if (IsIterating)
            {
                    MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                    MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));

                    MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
                }
                if (!(n is string))
                if (_list.Contains(n))
                {
                    MyDebug.DoAssert(!_list.Contains(n), "After: CANNOT be on list twice " + Dynamics.NamedPtr(n));
                }
            lock (_loopLock_atIndex)
            {
                _list.AddLast(n);
            }
        }
        public void InsertBefore(T n, T on_list = default(T)) //add n before on_list
        {
            if (IsIterating)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));
                MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
            }
            // Ints skip the default-value assertion, since 0 would otherwise be rejected.
            if(!(n is int))
            MyDebug.DoAssert(!n.Equals(default(T)), "item must be valid here");
            if (!(n is string))
            if (_list.Contains(n))
            {
                MyDebug.DoAssert(!_list.Contains(n), "After: CANNOT be on list twice " + Dynamics.NamedPtr(n));
            }
            // With no anchor given, n becomes the new head; AddFirst relies on this.
            if (on_list == null)
            {
                lock (_loopLock_atIndex)
                {
                    _list.AddFirst(n);
                }
                return;
            }
            //find on_list
            if (!_list.Contains(on_list))
            {
                // When the anchor is absent, the current contents are printed before the assertion
                // to help diagnose the call.
                foreach (T thing in _list)
                {
                    MyDebug.DPrint(Global.sprintf($"                  {Dynamics.NamedPtr(thing)}"));
                }

                MyDebug.DoAssert(false, $"item MUST be on the list {on_list.GetType()}::::{ Dynamics.NamedPtr(on_list)}");
            }
            // Find returns the first equal node, so with duplicate strings n goes before the
            // earliest match.
            LinkedListNode<T> ln = _list.Find(on_list);
            lock (_loopLock_atIndex)
            {
                _list.AddBefore(ln, n);
            }
        }
        public void InsertAt(T n, int at_idx) //add n at idx
        {
            if (IsIterating)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));
                MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
            }
            MyDebug.DoAssert(!n.Equals(default(T)), "item must be valid here");
            if (!(n is string))
            if (_list.Contains(n))
            {
                MyDebug.DoAssert(!_list.Contains(n), "After: CANNOT be on list twice " + Dynamics.NamedPtr(n));
            }
            // Indexes at or past the end append, e.g. at_idx 5 on a 3-item list adds at the end.
            if (at_idx >= _list.Count)
            {
                Add(n);
                return;
            }
            lock (_loopLock_atIndex)
            {
                // Inserts before the item currently at at_idx: [a,b,c] with at_idx 1 finds b and
                // gives [a,x,b,c]; the nested locks are on the same object, and Monitor locks are
                // reentrant, so this does not deadlock.
                T existing = AtIndex(at_idx);
                InsertBefore(n, existing);
            }
        }
		public  bool  Contains( T n ) {
			return Contains(n, null);
		}
		public  bool  Contains( T n, Func<object, object, bool> compare) {
			bool ret = false;
			lock ( _loopLock_atIndex ) {
				try {
					int   sz = 0;
					if ( _list != null ) {
						sz = _list.Count;
					}

					if ( sz > 0 ) {
						// Indexes with ElementAt on each pass, so the scan is quadratic in list
						// length.
						for ( int i = 0 ; i < sz ; i++ ) {
							T   z =  _list.ElementAt( i );
							// Scanning stops at the first null element; items after it are never
							// compared.
							if ( z == null ) {
								break;
							}

							bool  isSame = z.Equals( n );
							// A supplied compare replaces the Equals result and receives the list
							// element first, then n.
							if ( compare != null ) {
								isSame = compare( z, n );
							}
							if ( isSame ){ 
								ret = true;
								break;
							}
						}
					}
				}
				catch (Exception e) {
					// Any exception during the scan makes the result false.
					APP.DoNothing( e);
					ret = false;}

				}
			return ret;
		}
        public int Remove(T n)
        {
            int idx = -1;
            lock (_loopLock_atIndex)
            {
                // The index is taken before removal and returned; it is -1 when n is absent.
                idx = IndexOf(n);
                // Unlike the insert methods, this overload only prints and does not assert when
                // iterating.
                if (IsIterating)
                {
                    MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                    MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));
                }
                if (_list.Count > idx)
                {
                    _list.Remove(n);
                }
            }
            return idx;
        }
        public int Remove(int idx)
        {
            if (IsIterating)
            {
                    MyDebug.DPrint_whereFrom(Global.sprintf($"Can't change the size if we're walking the list. {GetHashCode()}"));
                    MyDebug.DPrint_whereFrom(Global.sprintf($"grep CalcSizeLayout|Assert to find likely start of long interation, with keystroke collision"));
                MyDebug.DoAssert(!IsIterating, "Can't change the size if we're walking the list.  ");
            }
            lock (_loopLock_atIndex)
            {
                if (_list.Count > idx)
                {
                    // Removes by the value found at idx, which deletes the first equal element,
                    // possibly one earlier than idx; the caller's idx is returned unchanged.
                    _list.Remove(AtIndex(idx));
                }
            }
            return idx;
        }
        public int Count
        {
            get { return _list.Count; }
        }

        public void DumpList(string indent = "")
        {
            MyDebug.DPrint_whereFrom(Global.sprintf($"{indent}                {myName}:   _list.Count {_list.Count}"));
            foreach (T thing in _list)
            {
                MyDebug.DPrint(Global.sprintf($"{indent}                    {Dynamics.NamedPtr( thing)}"));
            }
        }

        /// <summary>
        /// Iteration runs on the shared cursor via First and Next, and it ends at the first null or
        /// default element, not at Count.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
                for (T d = First(); d != null && !d.Equals(default(T)); d = Next())
                {
                    yield return d;
                }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
                for (T d = First(); d != null && !d.Equals(default(T)); d = Next())
                {
                    yield return d;
                }
        }
        /// <summary>
        /// Plain flag with a public setter; the size-changing methods check it and print or assert
        /// when it is set.
        /// </summary>
        public bool IsIterating
        {
            get { return __IsIterating; }
            set { __IsIterating = value; }
        }
        bool __IsIterating;

        /// <summary>
        /// Casts both arguments to string, so non-string items throw; the result is n1 compared to
        /// n2, positive when n1 sorts after n2.
        /// </summary>
        public static Int32 Compare_DefaultString(object n1, object n2) 
        {
            String a = (String)n2;
            String b = (String)n1;
            return b.CompareTo(a);

        }
        public void AddSort(T n, Func<object, object, int> compare = null, int startIdx = 0, bool skip_if_equal = false)
        {
            // The scan runs over a copy built with AtIndex, which creates another list instance
            // and advances the instance counter.
            MyLinkedList<T> list2 = new MyLinkedList<T>();
            for (Int32 i = 0; i < Count; i++)
            {
                list2.Add(AtIndex(i));
            }
            T after = default(T);
            bool foundone = false;
            bool isdup = false;
            // Finds the first element that n should precede. For [b,d] and n = c with the default
            // compare, b is skipped because c > b; d stops the scan, and InsertBefore gives
            // [b,c,d].
            for (Int32 i = startIdx; i < list2.Count; i++)
            {
                T z = list2.AtIndex(i);
                if (compare == null)
                {
                    if (Compare_DefaultString(n, z) > 0)
                    {
                        continue;
                    }
                    after = z;
                    foundone = true;
                    break;
                }
                if (compare(n, z) < 0)
                {
                    after = z;
                    foundone = true;
                    break;
                }
                // On a tie, n goes in front of the equal element unless skip_if_equal is set, in
                // which case n is dropped.
                if (compare(n, z) == 0)
                {
                    if (skip_if_equal == true)
                    {
                        isdup = true;
                        break;
                    }
                    after = z;
                    foundone = true;
                    break;
                }
            }
            if (isdup)
            {
                return;
            }
            if (foundone)
            {
                InsertBefore(n, after);
                return;
            }

            // No element ranked at or after n from startIdx on, so n is appended.
            Add(n);
        }
        /// <summary>
        /// Insertion sort: each item is placed into a new list with AddSort, then this list is
        /// cleared and refilled. Because ties go in front, equal items come out in reverse order,
        /// e.g. equal x1, x2 become x2, x1.
        /// </summary>
        public void SortMe(Func<object, object, int> compare = null)
        {
            MyLinkedList<T> list2 = new MyLinkedList<T>();
            if (Count > 0)
            {
                // The foreach ends at the first null or default element, so only items up to that
                // point are carried over before the Clear.
                foreach (T thing in this)
                {
                    list2.AddSort(thing, compare);
                }
                Clear();
                foreach (T thing2 in list2)
                {
                    Add(thing2);
                }
            }
        }
        #endregion Public functions
    }
    //============================================ MyString
    public class MyString
    {
        public string _value;
        public MyString(string str)
        {
            _value = str;
        }
        /// <summary>
        /// Declared with new, so this version runs only when the call's static type is MyString;
        /// through an object reference, object.ToString runs instead.
        /// </summary>
        public new String ToString()
        {
            return _value;
        }
    }
    //============================================ MyArrayList<T>
    public class MyArrayList<T> : List<T>
    {
		public 	string Name = "-none-";

    	public MyArrayList()
    	{
    	}
    	public MyArrayList(string name)
    	{
    		this.Name = name;
    	}
        public void ClearList()
        {
            Clear();
        }
        /// <summary>
        /// Each accessor copies the whole list with ToArray, so every call costs O(Count).
        /// </summary>
        public T First()
        {
            if (Count == 0)
            {
                return default(T);
            }
			return ToArray()[0];
        }
        public T Last()
        {
            if (Count == 0)
            {
                return default(T);
            }
            T[] tt = ToArray();
            if(tt.Length == 0)
            {
                return default(T);
            }
            return tt[tt.Length - 1];
        }

        public T AtIndex(int idx)
        {
            if (Count == 0)
            {
                return default(T);
            }
            T[] tt = ToArray();
            if (tt.Length == 0)
            {
                return default(T);
            }
            // Indexes past the end return default, but a negative index passes this test and
            // throws when the array is indexed.
            if (idx < tt.Length)
            {
                return tt[idx];
            }
            return default(T);
        }
        public new String ToString()
        {
            String s = "";
            String comma = "";
            if (Count == 0)
            {
                return s;
            }
            T[] tt = ToArray();
            if(tt.Length >= 1)
            {
                s = s + comma + tt[0].ToString();
            }
            if(tt.Length >= 2)
            {
                s = s + comma + tt[1].ToString();
            }
            if(tt.Length >= 3)
            {
                s = s + comma + tt[2].ToString();
            }

            // Returns an empty string when the list is empty; otherwise the result is the first
            // element's ToString.
            return First().ToString();
        }

        static object _myArrayLock_atIndex = new object();
    }

    public class MyStackList<T>
    {
        /// <summary>
        /// Thin wrapper over Stack&lt;T&gt;. Pop and Peek return default(T) when empty, where
        /// Stack&lt;T&gt; would throw InvalidOperationException.
        /// </summary>
        Stack<T> _stack = new Stack<T>();
        public int Count
        {
            get { return _stack.Count; }
        }

        public bool Contains(T t)
        {
            return _stack.Contains(t);
        }

        public new String ToString()
        {
            return _stack.ToString();
        }

        public T[] ToArray()
        {
            // Stack<T>.ToArray lists items in pop order, most recently pushed first.
            return _stack.ToArray();
        }

        public void Clear()
        {
            _stack.Clear();
        }

        public void Push(T t)
        {
            _stack.Push(t);
        }

        public T Pop()
        {
            if (_stack.Count == 0) return default(T);
            return _stack.Pop();
        }

        public T Peek()
        {
            if (_stack.Count == 0) return default(T);
            return _stack.Peek();
        }
    }

    public class MyFifo<T> : MyArrayList<T>
    {
        /// <summary>
        /// A negative depth means unlimited; the constructor's default of -1 keeps every item.
        /// </summary>
        public int maxDepth = -1;
        public MyFifo(int max_size = -1)
        {
            maxDepth = max_size;
        }
        /// <summary>
        /// Hides List&lt;T&gt;.Add, not overrides it, so adding through a List&lt;T&gt; or
        /// MyArrayList&lt;T&gt; reference skips the trimming.
        /// </summary>
        public void Add(T t)
        {
            base.Add(t);
            // Drops at most one oldest item per Add. With maxDepth 3, adding a, b, c, d leaves [b,
            // c, d]; with maxDepth 0 every item is removed right after it is added.
            if (maxDepth >= 0 && Count > maxDepth)
            {
                RemoveAt(0);
            }
        }
    }

    public  	class  MyQueue<T> {
		/// <summary>
		/// Built on MyLinkedList&lt;T&gt;, so int elements trip its constructor assertion, and null
		/// items are ignored on Enqueue.
		/// </summary>
		MyLinkedList<T> 	_queue = new MyLinkedList<T>();

        public int Count {
            get {
                return _queue.Count;
            }
        }
		public  bool  Contains( T t ) {
			return _queue.Contains( t );
		}
		public new String ToString() {
			return _queue.ToString();
		}
		public  T  AtIndex( int idx ) {
			return _queue.AtIndex( idx );
		}
		public  void  RemoveAt( int idx ) {
			_queue.RemoveAt( idx );
		}
		public  void  Remove( T t ) {
			_queue.Remove( t );
		}

		/// <summary>
		/// Gives idx -1 and default(T) on an empty queue; otherwise idx is Count-1.
		/// </summary>
		public T Last( out int idx)
		{
			idx = -1;
			if (Count > 0)
			{
			    idx = Count - 1;
			    return _queue.AtIndex(idx);
			}
			return default(T);
        }

		public void Enqueue( T t) {
			_queue.Add( t );
		}
		public T Dequeue()
		{
		    if (_queue.Count == 0) return default(T);
		    // Takes the head and then removes it by value; the head is the first equal element, so
		    // the head itself is the one removed.
		    T t = _queue.AtIndex( 0 );
			_queue.RemoveAt( 0);
			return t;
		}
		/// <summary>
		/// Peeks at the head without removing it, returning default(T) when empty.
		/// </summary>
		public T Next() {
			if ( _queue.Count == 0 ) return default( T );
			return _queue.AtIndex( 0 );
		}
		public void Add(T t)
		{
			Enqueue( t );
		}
		public T[] ToArray()
		{
			return _queue.ToArray();
		}
    }
	public static class HighResDateTime
	{
		public static bool IsAvailable { get; private set; }

		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		private static extern void GetSystemTimePreciseAsFileTime(out long filetime);

		/// <summary>
		/// Calls the precise system-time function once to probe for it; if the entry point cannot
		/// be found, EntryPointNotFoundException is caught and IsAvailable stays false.
		/// </summary>
		static HighResDateTime()
		{
			try
			{
				GetSystemTimePreciseAsFileTime(out long filetime);
				IsAvailable = true;
			}
			catch (EntryPointNotFoundException)
			{
				// Not running Windows 8 or higher.
				IsAvailable = false;
			}
		}
		public static DateTime UtcNow
		{
			get
			{
				return DateTime.UtcNow;
			}
		}
	}
}
