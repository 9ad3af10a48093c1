// Stand-in for the Soaring backend SDK: its data containers (object base, scalar value, array,
// insertion-ordered dictionary) and the user record. Scalars print in the invariant culture, a
// whole-number float as "1000" (so int.Parse reads it back), others in shortest round-trip form.
using System;
using System.Collections.Generic;
using System.Globalization;

public class SoaringObjectBase
{
    public enum IsType { Object, Array, String, Int, Float }

    private IsType mType;

    public SoaringObjectBase(IsType type) => mType = type;

    public IsType Type => mType;

    // SoaringCoupon overrides it; nothing here sends JSON.
    public virtual string ToJsonString() => "{}";
}

public class SoaringValue : SoaringObjectBase
{
    private object mValue;

    private SoaringValue(IsType type, object value) : base(type) => mValue = value;

    public static implicit operator SoaringValue(string v) => v == null ? null : new SoaringValue(IsType.String, v);

    public static implicit operator SoaringValue(int v) => new SoaringValue(IsType.Int, v);

    public static implicit operator SoaringValue(float v) => new SoaringValue(IsType.Float, v);

    // null stays null
    public static explicit operator string(SoaringValue v) => v == null ? null : v.ToString();

    // Floats are truncated; text is parsed in the invariant culture.
    public static explicit operator int(SoaringValue v)
    {
        if (v.mValue is string)
        {
            return int.Parse((string)v.mValue, CultureInfo.InvariantCulture);
        }
        return v.mValue is float ? (int)(float)v.mValue : (int)v.mValue;
    }

    public static explicit operator float(SoaringValue v)
    {
        if (v.mValue is string)
        {
            return float.Parse((string)v.mValue, CultureInfo.InvariantCulture);
        }
        return v.mValue is float ? (float)v.mValue : (int)v.mValue;
    }

    public override string ToString() => Convert.ToString(mValue, CultureInfo.InvariantCulture);
}

public class SoaringArray : SoaringObjectBase
{
    private List<SoaringObjectBase> mItems = new List<SoaringObjectBase>();

    public SoaringArray() : base(IsType.Array)
    {
    }

    public void addObject(SoaringObjectBase obj) => mItems.Add(obj);

    public void addObject(int v) => mItems.Add((SoaringValue)v);

    public void addObject(float v) => mItems.Add((SoaringValue)v);

    public void addObject(string v) => mItems.Add((SoaringValue)v);

    public int count() => mItems.Count;

    public SoaringObjectBase objectAtIndex(int index) => mItems[index];

    public void swapObjects(int a, int b)
    {
        SoaringObjectBase t = mItems[a];
        mItems[a] = mItems[b];
        mItems[b] = t;
    }
}

public class SoaringDictionary : SoaringObjectBase
{
    private List<string> mKeys;
    private Dictionary<string, SoaringObjectBase> mValues;

    public SoaringDictionary(int capacity) : base(IsType.Object)
    {
        mKeys = new List<string>(Math.Max(capacity, 0));
        mValues = new Dictionary<string, SoaringObjectBase>(Math.Max(capacity, 0));
    }

    // Replaces the value of an existing key (keeping its place), else appends.
    public void addValue(SoaringObjectBase value, string key)
    {
        if (!mValues.ContainsKey(key))
        {
            mKeys.Add(key);
        }
        mValues[key] = value;
    }

    public void addValue(string value, string key) => addValue((SoaringValue)value, key);

    public void addValue(int value, string key) => addValue((SoaringValue)value, key);

    public void addValue(float value, string key) => addValue((SoaringValue)value, key);

    public bool containsKey(string key) => key != null && mValues.ContainsKey(key);

    // null when absent
    public SoaringObjectBase objectWithKey(string key)
    {
        SoaringObjectBase v;
        return key != null && mValues.TryGetValue(key, out v) ? v : null;
    }

    // null when absent or not a scalar
    public SoaringValue soaringValue(string key) => objectWithKey(key) as SoaringValue;

    public int count() => mKeys.Count;

    // keys in insertion order
    public string[] allKeys() => mKeys.ToArray();
}

public class SoaringUser : SoaringObjectBase
{
    protected SoaringDictionary mUserData;

    public SoaringUser() : base(IsType.Object)
    {
    }

    public void SetUserData(SoaringDictionary data) => mUserData = data;

    // string.Empty when there is no data or no "userId"
    public string UserID => Text("userId");

    // string.Empty when there is no data or no "tag"
    public string UserTag => Text("tag");

    string Text(string key)
    {
        string s = mUserData == null ? null : (string)mUserData.soaringValue(key);
        return s ?? string.Empty;
    }
}
