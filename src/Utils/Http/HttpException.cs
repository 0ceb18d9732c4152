using System;
using System.Runtime.Serialization;

namespace CydeZo.Utils.Http
{
    /// <summary>
    /// Chyba při odeslání požadavku na server; původní výjimka je v InnerException.
    /// </summary>
    [Serializable]
    public class HttpException : Exception
    {
        public HttpException()
        {

        }

        public HttpException(string message) : base(message)
        {

        }

        public HttpException(string message, Exception inner) : base(message, inner)
        {

        }

        protected HttpException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
