// Stand-in for MTools (the maker's helper library): MObject, a boxed value that converts
// between bool, int, float and string. Text is read and written in the invariant culture and
// read leniently ("12.0" read as an int gives 12, "" gives 0).
using System;
using System.Globalization;

namespace MTools
{
    public class MObject
    {
        protected object mValue;

        public MObject()
        {
        }

        public MObject(object value) => mValue = value;

        // Containers answer themselves, so a value read from JSON can be an MArray/MDictionary.
        public virtual object valueAsObject() => mValue;

        public void setValueAsBool(bool v) => mValue = v;

        public void setValueAsInt(int v) => mValue = v;

        public void setValueAsFloat(float v) => mValue = v;

        public bool valueAsBool()
        {
            if (mValue is bool)
            {
                return (bool)mValue;
            }
            bool b;
            if (mValue is string && bool.TryParse(((string)mValue).Trim(), out b))
            {
                return b;
            }
            return AsDouble() != 0.0;
        }

        public int valueAsInt()
        {
            if (mValue is int)
            {
                return (int)mValue;
            }
            return (int)AsDouble();
        }

        public float valueAsFloat()
        {
            if (mValue is float)
            {
                return (float)mValue;
            }
            return (float)AsDouble();
        }

        public string valueAsString()
        {
            if (mValue == null || mValue is string)
            {
                return (string)mValue;
            }
            return Convert.ToString(mValue, CultureInfo.InvariantCulture);
        }

        double AsDouble()
        {
            if (mValue is bool)
            {
                return (bool)mValue ? 1.0 : 0.0;
            }
            string s = mValue as string;
            if (s == null)
            {
                return mValue is IConvertible ? Convert.ToDouble(mValue, CultureInfo.InvariantCulture) : 0.0;
            }
            double d;
            bool b;
            if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return bool.TryParse(s.Trim(), out b) && b ? 1.0 : 0.0;
        }
    }
}
