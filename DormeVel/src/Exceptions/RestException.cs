/*
 * An Exception subclass with no extra state; each constructor forwards its arguments unchanged to
 * Exception.
 */
using System;

namespace DormeVel.Exceptions
{
    public class RestException : Exception
    {
        public RestException() : base() { }
        public RestException(string message) : base(message) { }
        public RestException(string message, Exception inner) : base(message, inner) { }
    }
}
