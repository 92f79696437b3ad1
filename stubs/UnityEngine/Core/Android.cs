// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;

namespace UnityEngine
{
    // There is no Java VM here: making a Java class or object fails, as JNI would without one.
    public class AndroidJavaObject
    {
        internal AndroidJavaObject(string className) { throw new NotSupportedException("JNI: no Java VM in the engine stand-in (" + className + ")"); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw new NotSupportedException("JNI: no Java VM in the engine stand-in"); }
        public FieldType Get<FieldType>(string fieldName) { throw new NotSupportedException("JNI: no Java VM in the engine stand-in"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public FieldType GetStatic<FieldType>(string fieldName) { throw new NotSupportedException("JNI: no Java VM in the engine stand-in"); }
    }
}
