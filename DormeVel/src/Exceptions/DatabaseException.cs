/*
 * An Exception subclass offering only parameterless and message constructors, with no
 * inner-exception overload.
 */
using System;

namespace DormeVel.Exceptions
{
    public class DatabaseException : Exception
    {
        public DatabaseException() : base() { }
        public DatabaseException(string mensaje) : base(mensaje) { }
    }
}
