/*
 * Marker attribute for properties; it carries no data of its own.
 */
using System;

namespace Ralrolio.Core.Application.Dto.Base
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExplicitExpansionAttribute : Attribute
    {
    }
}
