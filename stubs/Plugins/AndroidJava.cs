// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject (the bridge to Java on Android):
// there is no Java here, so every call is accepted and does nothing; results are default values.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }

        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
