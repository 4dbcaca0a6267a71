// Stand-in for the Unity engine: MissingComponentException, thrown when a component a script needs is not there.
using System;

namespace UnityEngine
{
    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
