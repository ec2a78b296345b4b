/*
 * Exception built fluently: each With method sets one property and returns the same instance, and
 * Message is composed from all three whenever it is read. For example, permission P, operation
 * Save and entity Ruta give "Permiso 'P' necesario para Save Ruta". A part never set is formatted
 * as an empty string.
 */
using System;

namespace Ralrolio.Core.Domain.Exceptions
{
    /// <summary>
    /// Thrown when the signed-in user lacks the permission an operation needs.
    /// </summary>
    public class UnauthorizedException : Exception
    {
        public string ViolatedPermission { get; private set; }
        public string EntityType { get; private set; }
        public string OperationType { get; private set; }

        public override string Message => string.Format("Permiso '{0}' necesario para {1} {2}", ViolatedPermission, OperationType, EntityType);

        public UnauthorizedException WithViolatedPermission(string permission)
        {
            ViolatedPermission = permission;
            return this;
        }

        public UnauthorizedException WithEntityType(string entityType)
        {
            EntityType = entityType;
            return this;
        }

        public UnauthorizedException WithOperationtype(string operationType)
        {
            OperationType = operationType;
            return this;
        }
    }
}
