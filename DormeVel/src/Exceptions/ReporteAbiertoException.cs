/*
 * An Exception subclass that adds no state; its three constructors pass the message and inner
 * exception straight to the base class.
 */
using System;

namespace DormeVel.Exceptions
{
    public class ReporteAbiertoException : Exception
    {
        public ReporteAbiertoException() : base() { }

        public ReporteAbiertoException(string message) : base(message) { }

        public ReporteAbiertoException(string message, Exception inner) : base(message, inner) { }
    }
}
