using System;

namespace Ralrolio.Core.Application.Exceptions
{
    /// <summary>
    /// Thrown by Save when the entity built from the dto does not pass its validator.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(string entityType)
            : base(string.Format("{0} no es válido", entityType))
        {
        }
    }
}
