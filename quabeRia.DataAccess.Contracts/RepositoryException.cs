/*
 * Defines the exception type for repository failures. It has the three usual Exception
 * constructors plus the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace quabeRia.DataAccess.Contracts
{
    [Serializable]
    public class RepositoryException : Exception
    {
        public RepositoryException()
        { }

        public RepositoryException(string message)
            : base(message)
        { }

        /// <summary>
        /// Keeps the underlying failure as the inner exception, so callers that catch this type can
        /// still inspect the original error.
        /// </summary>
        public RepositoryException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds an instance from serialized data, which pairs with the Serializable attribute
        /// above.
        /// </summary>
        protected RepositoryException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        { }
    }
}
