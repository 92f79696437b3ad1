// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // No Java VM here: JNI stands for a device that has none of the apps the game looks for. The one query
    // that the code makes is answered (UnityPlayer.currentActivity.getPackageManager().getInstalledPackages(flags)
    // is an empty list); any other class, method or field fails, as JNI would.
    public class AndroidJavaObject
    {
        readonly string className;
        readonly List<AndroidJavaObject> items = new List<AndroidJavaObject>();

        internal AndroidJavaObject(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer" && className != "android.app.Activity" && className != "android.content.pm.PackageManager" && className != "java.util.List")
                throw new NotSupportedException("JNI: no Java VM in the engine stand-in (" + className + ")");
            this.className = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = null;
            if (className == "android.app.Activity" && methodName == "getPackageManager") result = new AndroidJavaObject("android.content.pm.PackageManager");
            else if (className == "android.content.pm.PackageManager" && methodName == "getInstalledPackages") result = new AndroidJavaObject("java.util.List");
            else if (className == "java.util.List" && methodName == "size") result = items.Count;
            else if (className == "java.util.List" && methodName == "get") result = items[(int)args[0]];
            else throw new NotSupportedException("JNI: no Java VM in the engine stand-in (" + className + "." + methodName + ")");
            return (ReturnType)result;
        }

        public FieldType Get<FieldType>(string fieldName) { throw new NotSupportedException("JNI: no Java VM in the engine stand-in (" + className + "." + fieldName + ")"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName != "currentActivity") throw new NotSupportedException("JNI: no Java VM in the engine stand-in (" + fieldName + ")");
            return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
        }
    }
}
