// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaException, the bridge to the app's Java classes.
// This machine is a device without the app's Java classes: a call on one throws, as a device does when the class is
// not in the build.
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

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        static AndroidJavaException NotFound(string className)
        {
            return new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>Throws AndroidJavaException: the class is not on this device.</summary>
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
