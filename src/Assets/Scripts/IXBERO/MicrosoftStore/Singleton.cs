/*
 * Lazily creates one instance of T on the first read of Instance and returns that same instance
 * afterwards; IsAvailable reports whether this has happened without creating one. A constructor
 * failure that surfaces as TargetInvocationException is rethrown with T's full name and the inner
 * exception text.
 */
using System;
using IXBERO.Core.Utilities;

namespace LanvoRix
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        // ReSharper disable once StaticFieldInGenericType
        private static T _instance;

        public static T Instance {
            get {
                if (_instance == null) {
                    try {
                        _instance = new T();
                    } catch (System.Reflection.TargetInvocationException e) {
                        throw new Exception(string.Concat("Exception in initializer: ", typeof(T).GetCompatibleTypeInfo().FullName, "\n", e.InnerException));
                    }
                }
                return _instance;
            }
        }

        public static bool IsAvailable {
            get { return _instance != null; }
        }
    }
}
