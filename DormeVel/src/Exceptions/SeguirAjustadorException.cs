/*
 * A plain Exception subclass whose parameterless, message, and message-plus-inner constructors
 * each defer entirely to the base Exception.
 */
using System;
namespace DormeVel.Exceptions
{
    public class SeguirAjustadorException : Exception
    {
        public SeguirAjustadorException() : base() { }
        public SeguirAjustadorException(string message) : base(message) { }
        public SeguirAjustadorException(string message, Exception inner) : base(message, inner) { }
    }
}
