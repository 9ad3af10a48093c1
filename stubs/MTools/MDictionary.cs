// Stand-in for MTools (the maker's helper library): MDictionary, a string-keyed dictionary that
// keeps insertion order in two parallel MArrays. allKeys()/allValues() return those arrays
// themselves (live: later additions show in them), which AssetManager2 relies on.
namespace MTools
{
    public class MDictionary : MObject
    {
        private MArray mKeys;
        private MArray mValues;

        public MDictionary() : this(4)
        {
        }

        public MDictionary(int capacity)
        {
            mKeys = new MArray(capacity);
            mValues = new MArray(capacity);
        }

        // Pairs keys[i] with values[i]; extra entries of the longer array are ignored.
        public MDictionary(MArray keys, MArray values) : this(keys.count())
        {
            int n = System.Math.Min(keys.count(), values.count());
            for (int i = 0; i < n; i++)
            {
                object k = keys.objectAtIndex(i);
                addValue(values.objectAtIndex(i), k == null ? null : k.ToString());
            }
        }

        public override object valueAsObject() => this;

        // Replaces the value of an existing key in place, else appends.
        public void addValue(object value, string key)
        {
            int index = indexOfObjectWithKey(key);
            if (index >= 0)
            {
                mValues.ReplaceAt(index, value);
                return;
            }
            addValue_unsafe(value, key);
        }

        // Appends without looking for the key (a duplicate key is then shadowed by the first).
        public void addValue_unsafe(object value, string key)
        {
            mKeys.addObject(key);
            mValues.addObject(value);
        }

        public int indexOfObjectWithKey(string key)
        {
            int n = mKeys.count();
            for (int i = 0; i < n; i++)
            {
                if ((string)mKeys.objectAtIndex(i) == key)
                {
                    return i;
                }
            }
            return -1;
        }

        // null when absent
        public object objectWithKey(string key)
        {
            int index = indexOfObjectWithKey(key);
            return index >= 0 ? mValues.objectAtIndex(index) : null;
        }

        public object objectAtIndex(int index) => mValues.objectAtIndex(index);

        public int count() => mKeys.count();

        public MArray allKeys() => mKeys;

        public MArray allValues() => mValues;

        public void clear()
        {
            mKeys.clear();
            mValues.clear();
        }
    }
}
