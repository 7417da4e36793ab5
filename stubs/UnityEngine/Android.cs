// Stand-ins for UnityEngine's Java bridge: AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// AndroidJNIHelper and jvalue. There is no Java VM here: every call is recorded in AndroidJNI.Calls
// (one line a call) and answers the type's default (null, IntPtr.Zero, 0), so a static field such
// as currentActivity reads as null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS8981
    public struct jvalue
    {
    }
#pragma warning restore CS8981

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            AndroidJNI.Record("new " + className + Arguments(args));
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidJNI.Record("Call " + m_ClassName + "." + methodName + Arguments(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            AndroidJNI.Record("Call " + m_ClassName + "." + methodName + Arguments(args));
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            AndroidJNI.Record("GetStatic " + m_ClassName + "." + fieldName);
            return default(T);
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }

        private static string Arguments(object[] args)
        {
            var parts = new List<string>();
            foreach (var a in args ?? new object[0])
            {
                parts.Add(a == null ? "null" : a is AndroidJavaObject o ? o.m_ClassName : a.ToString());
            }
            return "(" + string.Join(", ", parts) + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        // The host's part: every call made on the bridge, in order ("FindClass java/io/File",
        // "GetStatic com.unity3d.player.UnityPlayer.currentActivity", "Call cls.method(args)", ...).
        // PlayerLoop.Reset empties it.
        public static readonly List<string> Calls = new List<string>();

        static AndroidJNI()
        {
            PlayerLoop.Cleared += Calls.Clear;
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
        }

        public static IntPtr FindClass(string name)
        {
            Record("FindClass " + name);
            return IntPtr.Zero;
        }

        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            Record("CallObjectMethod");
            return IntPtr.Zero;
        }

        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            Record("CallStringMethod");
            return null;
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            AndroidJNI.Record("GetMethodID " + methodName + " " + signature);
            return IntPtr.Zero;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            AndroidJNI.Record("CreateJNIArgArray");
            return new jvalue[args.Length];
        }
    }
}
