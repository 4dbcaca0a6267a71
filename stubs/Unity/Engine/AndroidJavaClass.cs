// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaException, the bridge to the app's Java classes.
// This machine is a device without the app's Java classes, so making an AndroidJavaClass throws, as a device does
// when the class is not in the build.
using System;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message)
            : base(message)
        {
        }
    }

    public class AndroidJavaClass : IDisposable
    {
        readonly string className;

        /// <summary>Throws AndroidJavaException: no Java class is on this device.</summary>
        public AndroidJavaClass(string className)
        {
            this.className = className;
            throw NotFound(className);
        }

        static AndroidJavaException NotFound(string className)
        {
            return new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw NotFound(className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw NotFound(className);
        }

        public void Dispose()
        {
        }
    }
}
