/*
 * An Exception subclass carrying nothing of its own; its three constructors just call the matching
 * base constructors.
 */
using System;
namespace DormeVel.Exceptions
{
    public class ServiceException :Exception
    {
        public ServiceException() : base() { }
        public ServiceException(string message) : base(message) { }
        public ServiceException(string message, Exception inner) : base(message, inner) { }
    }
}
