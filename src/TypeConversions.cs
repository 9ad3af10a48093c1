/*
 * Converts SoaringValue and SoaringArray data into strings, ints, floats and arrays, returning the
 * caller's default when the input is null. In the other direction, it wraps int and float arrays
 * back into SoaringArray objects.
 */
using System;
using UnityEngine;

public static class TypeConversions
{
    public static string ConvertStringToString(SoaringValue data, String defaultValue)
    {
        if (data == null)
        {
            return defaultValue;
        }
        return (string)data;
    }

    /// <summary>
    /// A null value gives the default, but a value that is not numeric text makes int.Parse throw
    /// instead of falling back.
    /// </summary>
    public static int ConvertStringToInt(SoaringValue data, int defaultValue)
    {
        if (data == null)
        {
            return defaultValue;
        }
        return int.Parse((string)data);
    }

    public static float ConvertStringToFloat(SoaringValue data, float defaultValue)
    {
        if (data == null)
        {
            return defaultValue;
        }

        // float.Parse reads the text using the current culture, so the decimal separator follows
        // the device settings.
        return float.Parse((string)data);
    }

    /// <summary>
    /// The result is null when data is null and no defaults are passed.
    /// </summary>
    public static int[] ConvertStringsToInts(SoaringArray data, int[] defaultValues = null)
    {
        if (data == null)
        {
            return defaultValues;
        }

        int[] ints = new int[data.count()];
        SoaringValue val = null;
        // Each element is parsed if it holds text and cast otherwise, and null elements stay 0.
        // For example, ["3", 4, null] becomes [3, 4, 0].
        for (int i = 0; i < data.count(); i++)
        {
            val = (SoaringValue)data.objectAtIndex(i);
            if (val != null)
            {
                if (val.Type == SoaringObjectBase.IsType.String)
                {
                    ints[i] = int.Parse((string)val);
                }
                else
                {
                    ints[i] = (int)val;
                }
            }
        }
        return ints;
    }

    public static float[] ConvertStringsToFloats(SoaringArray data, float[] defaultValues = null)
    {
        if (data == null)
        {
            return defaultValues;
        }

        float[] floats = new float[data.count()];
        SoaringValue val = null;
        // This works like the int version: text elements are parsed, other elements are cast, and
        // null elements leave 0.
        for (int i = 0; i < data.count(); i++)
        {
            val = (SoaringValue)data.objectAtIndex(i);
            if (val != null)
            {
                if (val.Type == SoaringObjectBase.IsType.String)
                {
                    floats[i] = float.Parse((string)val);
                }
                else
                {
                    floats[i] = (float)val;
                }
            }
        }
        return floats;
    }

    public static SoaringArray ConvertToSoaringArray(float[] val)
    {
        SoaringArray ret = new SoaringArray();

        // A null array throws here, because val.Length is read without a check.
        for (int i = 0; i < val.Length; i++)
        {
            ret.addObject((SoaringValue)val[i]);
        }

        return ret;
    }

    public static SoaringArray ConvertToSoaringArray(int[] val)
    {
        SoaringArray ret = new SoaringArray();

        for (int i = 0; i < val.Length; i++)
        {
            ret.addObject((SoaringValue)val[i]);
        }

        return ret;
    }
}
