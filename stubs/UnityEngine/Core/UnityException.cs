// Stand-in for Unity's UnityEngine.UnityException: an error the engine raises.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }
    }
}
