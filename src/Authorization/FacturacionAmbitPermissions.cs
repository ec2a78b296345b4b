/*
 * Registers one ambit permission for the billing module, tying an access name to the module and
 * its companies section.
 */
using Ralrolio.Evolution.Domain.Entities.Authorization;
using Ralrolio.Evolution.Domain.Factories.Authorization;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Authorization
{
	public static class FacturacionAmbitPermissions
	{
		/// <summary>
		/// The constants below are compile-time values, so declaring them later in the class still
		/// works.
		/// </summary>
		public static readonly IList<RalrolioPermission> Permissions = new List<RalrolioPermission>
		{
			RalrolioRoleFactory.CreateAmbitPermission(AccesoEmpresas, Module, SectionEmpresas),
		};

		public const string AccesoEmpresas = "AccesoEmpresas";

		const string Module = "Facturacion";

		const string SectionEmpresas = "Empresas";
	}
}
