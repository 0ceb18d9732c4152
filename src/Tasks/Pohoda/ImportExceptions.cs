/*
 * Declares three serializable exception types for the Pohoda import task. Each follows the
 * standard .NET exception pattern: a parameterless constructor, one taking a message, one wrapping
 * an inner exception, and a protected serialization constructor. The address-book types form a
 * small hierarchy.
 */
using System;

namespace CydeZo.Tasks.Pohoda {
    [Serializable]
    public class ImportAlreadyRunningException : Exception {
        public ImportAlreadyRunningException() { }
        public ImportAlreadyRunningException(string message) : base(message) { }
        public ImportAlreadyRunningException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization rebuilds the exception through this constructor, and the base restores the
        /// message and the inner exception from info.
        /// </summary>
        protected ImportAlreadyRunningException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class AddressBookInvalidStateException : Exception {
        public AddressBookInvalidStateException() { }
        public AddressBookInvalidStateException(string message) : base(message) { }
        public AddressBookInvalidStateException(string message, Exception inner) : base(message, inner) { }
        protected AddressBookInvalidStateException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Because this derives from AddressBookInvalidStateException, a handler for the invalid-state
    /// case also catches missing items. A catch for this type must come before the base type's
    /// catch.
    /// </summary>
    [Serializable]
    public class AddressBookItemNotFoundException : AddressBookInvalidStateException {
        public AddressBookItemNotFoundException() { }
        public AddressBookItemNotFoundException(string message) : base(message) { }
        public AddressBookItemNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected AddressBookItemNotFoundException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
