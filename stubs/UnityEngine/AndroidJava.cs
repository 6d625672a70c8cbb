// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (the engine is not here); only what src/ calls.
// This is not Android: there is no Java to call, so calls do nothing; a call whose result is a Java object gives a new
// stand-in object (whose calls again do nothing), any other result the default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(); }
        public T GetStatic<T>(string fieldName) { return Result<T>(); }

        static T Result<T>() { return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)Activator.CreateInstance(typeof(T), "") : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
