/*
 * Defines a serializable exception that adds no data of its own and passes the standard
 * constructor arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CydeZo.Tasks.Pohoda
{
    [Serializable]
    public class ExportAlreadyRunningException : Exception
    {
        public ExportAlreadyRunningException()
        {

        }

        public ExportAlreadyRunningException(string message) : base(message)
        {

        }

        public ExportAlreadyRunningException(string message, Exception inner) : base(message, inner)
        {

        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo when it is deserialized.
        /// </summary>
        protected ExportAlreadyRunningException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
