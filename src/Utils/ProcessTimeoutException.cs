/*
 * Exception type for a process timeout, with the four usual exception constructors; the protected
 * one lets a [Serializable] instance be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CydeZo.Utils
{
    /// <summary>
    /// Proces nebyl ukončen během časového limitu a byl násilně ukončen.
    /// </summary>
    [Serializable]
    public class ProcessTimeoutException : Exception
    {
        public ProcessTimeoutException()
        {

        }

        public ProcessTimeoutException(string message) : base(message)
        {

        }

        public ProcessTimeoutException(string message, Exception inner) : base(message, inner)
        {

        }

        protected ProcessTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
