/*
 * Exception type for ClipperLib errors that carries only a message string.
 */
namespace ClipperLib
{
    using System;

    internal class ClipperException : Exception
    {
        public ClipperException(string description) : base(description)
        {
        }
    }
}
