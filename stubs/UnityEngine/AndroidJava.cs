// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass (the engine is not here); only what src/ calls.
// This is not Android: there is no Java to call, so calls do nothing and give the default value.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
