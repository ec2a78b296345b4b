/*
 * Holds validation error messages; IsValid reads Errors.Count, so the list passed must not be
 * null.
 */
using System.Collections.Generic;

namespace Ralrolio.Core.Infraestructure.Validation
{
    public class InternalValidationResult
    {
        public InternalValidationResult(IList<string> errors)
        {
            Errors = errors;
        }

        public IList<string> Errors { get; private set; }

        public bool IsValid => Errors.Count == 0;
    }
}
