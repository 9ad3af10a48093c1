// Stand-in for MTools (the maker's helper library): MArray (an NSArray-like list of objects),
// its typed form MArray<T>, and MList (a FIFO queue).
using System.Collections.Generic;

namespace MTools
{
    public class MArray : MObject
    {
        protected List<object> mItems;

        public MArray() : this(4)
        {
        }

        public MArray(int capacity) => mItems = new List<object>(capacity > 0 ? capacity : 0);

        public override object valueAsObject() => this;

        public int count() => mItems.Count;

        public void addObject(object o) => mItems.Add(o);

        public object objectAtIndex(int index) => mItems[index];

        public void removeObject(object o) => mItems.Remove(o);

        public void removeObjectAtIndex(int index) => mItems.RemoveAt(index);

        public void clear() => mItems.Clear();

        // used by MDictionary to replace a value in place
        internal void ReplaceAt(int index, object o) => mItems[index] = o;

        // Same as clear(): kept as a separate name because callers use both.
        public void fastClear() => mItems.Clear();
    }

    public class MArray<T> : MArray
    {
        public MArray() : base()
        {
        }

        public MArray(int capacity) : base(capacity)
        {
        }

        public void addObject(T o) => mItems.Add(o);

        public new T objectAtIndex(int index) => (T)mItems[index];

        public T this[int index]
        {
            get { return (T)mItems[index]; }
        }

        public T[] array()
        {
            T[] result = new T[mItems.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)mItems[i];
            }
            return result;
        }
    }

    public class MList : MObject
    {
        private Queue<object> mQueue = new Queue<object>();

        public int count() => mQueue.Count;

        public void PushBack(object o) => mQueue.Enqueue(o);

        // null when empty
        public object PopFront() => mQueue.Count > 0 ? mQueue.Dequeue() : null;
    }
}
