/*
 * Defines the billing module's permission names and builds, when the type is first used, the list
 * of permissions made from them. Each listed entity gets a Crud permission and an Acceso
 * permission, both created by the role factory with the private module name, so every entry
 * carries the module "Facturacion", the same module the ambit permissions use. The list holds all
 * Crud entries first and then all Acceso entries, in the same entity order. Each constant's value
 * is spelled exactly like its name, so the constant and the literal string are the same value.
 */
using Ralrolio.Evolution.Domain.Entities.Authorization;
using Ralrolio.Evolution.Domain.Factories.Authorization;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Authorization
{
    /// <summary>
    /// Holds only static members, so nothing here needs an instance.
    /// </summary>
    public class FacturacionMaestrosPermissions
    {
        /// <summary>
        /// The static initializer calls the factory once per entry, top to bottom, and the list
        /// keeps that order. The Crud block runs from FormaPagoTercero through
        /// CategoriaFicheroAdjunto and the Acceso block repeats the same entities in the same
        /// order. Adding an entity therefore means adding two constants and two entries, one in
        /// each block. The field is public and not readonly, so assigning a new list or editing
        /// this one changes what every later reader of the class sees.
        /// </summary>
        public static IList<RalrolioPermission> Permissions = new List<RalrolioPermission>
        {
            RalrolioRoleFactory.CreatePermission(CrudFormaPagoTercero, Module),
            RalrolioRoleFactory.CreatePermission(CrudClienteFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(CrudProveedorFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(CrudPeriodoFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(CrudTarifa, Module),
            RalrolioRoleFactory.CreatePermission(CrudTipoCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudTipoProveedor, Module),
            RalrolioRoleFactory.CreatePermission(CrudDepartamento, Module),
            RalrolioRoleFactory.CreatePermission(CrudAlmacen, Module),
            RalrolioRoleFactory.CreatePermission(CrudGrupoCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudSubgrupoCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudRutaCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudCadenaCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudClasificadorLibreCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudPorte, Module),
            RalrolioRoleFactory.CreatePermission(CrudAgenciaTransporte, Module),
            RalrolioRoleFactory.CreatePermission(CrudArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudClaseArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudEnvaseArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudCaracteristicaArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudFamilia, Module),
            RalrolioRoleFactory.CreatePermission(CrudEstadoArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudTipoArticulo, Module),
            RalrolioRoleFactory.CreatePermission(CrudFamilia2, Module),
            RalrolioRoleFactory.CreatePermission(CrudTipoNota, Module),
            RalrolioRoleFactory.CreatePermission(CrudRepresentante, Module),

            RalrolioRoleFactory.CreatePermission(CrudPedidoCompra, Module),
            RalrolioRoleFactory.CreatePermission(CrudRecepcionCompra, Module),
            RalrolioRoleFactory.CreatePermission(CrudFacturaCompra, Module),

            RalrolioRoleFactory.CreatePermission(CrudActividadCliente, Module),
            RalrolioRoleFactory.CreatePermission(CrudOfertaComercial, Module),
            RalrolioRoleFactory.CreatePermission(CrudPedidoComercial, Module),
            RalrolioRoleFactory.CreatePermission(CrudAlbaranComercial, Module),
            RalrolioRoleFactory.CreatePermission(CrudFacturaComercial, Module),

            RalrolioRoleFactory.CreatePermission(CrudCategoriaFicheroAdjunto, Module),

            RalrolioRoleFactory.CreatePermission(AccesoFormaPagoTercero, Module),
            RalrolioRoleFactory.CreatePermission(AccesoClienteFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(AccesoProveedorFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(AccesoPeriodoFacturacion, Module),
            RalrolioRoleFactory.CreatePermission(AccesoTarifa, Module),
            RalrolioRoleFactory.CreatePermission(AccesoTipoCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoTipoProveedor, Module),
            RalrolioRoleFactory.CreatePermission(AccesoDepartamento, Module),
            RalrolioRoleFactory.CreatePermission(AccesoAlmacen, Module),
            RalrolioRoleFactory.CreatePermission(AccesoGrupoCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoSubgrupoCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoRutaCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoCadenaCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoClasificadorLibreCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoPorte, Module),
            RalrolioRoleFactory.CreatePermission(AccesoAgenciaTransporte, Module),
            RalrolioRoleFactory.CreatePermission(AccesoArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoClaseArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoEnvaseArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoCaracteristicaArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoFamilia, Module),
            RalrolioRoleFactory.CreatePermission(AccesoEstadoArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoTipoArticulo, Module),
            RalrolioRoleFactory.CreatePermission(AccesoFamilia2, Module),
            RalrolioRoleFactory.CreatePermission(AccesoTipoNota, Module),
            RalrolioRoleFactory.CreatePermission(AccesoRepresentante, Module),

            RalrolioRoleFactory.CreatePermission(AccesoPedidoCompra, Module),
            RalrolioRoleFactory.CreatePermission(AccesoRecepcionCompra, Module),
            RalrolioRoleFactory.CreatePermission(AccesoFacturaCompra, Module),

            RalrolioRoleFactory.CreatePermission(AccesoActividadCliente, Module),
            RalrolioRoleFactory.CreatePermission(AccesoOfertaComercial, Module),
            RalrolioRoleFactory.CreatePermission(AccesoPedidoComercial, Module),
            RalrolioRoleFactory.CreatePermission(AccesoAlbaranComercial, Module),
            RalrolioRoleFactory.CreatePermission(AccesoFacturaComercial, Module),

            RalrolioRoleFactory.CreatePermission(AccesoCategoriaFicheroAdjunto, Module)
        };

        /// <summary>
        /// Crud names for the first entity group, from FormaPagoTercero through Representante. The
        /// list refers to these constants rather than to literals, so a permission's stored name is
        /// whatever value is written here. Changing a value renames that permission everywhere the
        /// constant is used.
        /// </summary>
        public const string CrudFormaPagoTercero   = "CrudFormaPagoTercero";
        public const string CrudClienteFacturacion = "CrudClienteFacturacion";
        public const string CrudProveedorFacturacion = "CrudProveedorFacturacion";
        public const string CrudPeriodoFacturacion = "CrudPeriodoFacturacion";
        public const string CrudTarifa = "CrudTarifa";
        public const string CrudTipoCliente = "CrudTipoCliente";
        public const string CrudTipoProveedor = "CrudTipoProveedor";
        public const string CrudDepartamento = "CrudDepartamento";
        public const string CrudAlmacen = "CrudAlmacen";
        public const string CrudGrupoCliente = "CrudGrupoCliente";
        public const string CrudSubgrupoCliente = "CrudSubgrupoCliente";
        public const string CrudRutaCliente = "CrudRutaCliente";
        public const string CrudCadenaCliente = "CrudCadenaCliente";
        public const string CrudClasificadorLibreCliente = "CrudClasificadorLibreCliente";
        public const string CrudPorte = "CrudPorte";
        public const string CrudAgenciaTransporte = "CrudAgenciaTransporte";
        public const string CrudArticulo = "CrudArticulo";
        public const string CrudClaseArticulo = "CrudClaseArticulo";
        public const string CrudEnvaseArticulo = "CrudEnvaseArticulo";
        public const string CrudCaracteristicaArticulo = "CrudCaracteristicaArticulo";
        public const string CrudFamilia = "CrudFamilia";
        public const string CrudEstadoArticulo = "CrudEstadoArticulo";
        public const string CrudTipoArticulo = "CrudTipoArticulo";
        public const string CrudFamilia2 = "CrudFamilia2";
        public const string CrudViaEnvio  = "CrudViaEnvio";
        public const string CrudTipoNota  = "CrudTipoNota";
        public const string CrudRepresentante = "CrudRepresentante";

        /// <summary>
        /// Purchase Crud names, declared here with FacturaCompra first. The list registers them as
        /// PedidoCompra, RecepcionCompra and FacturaCompra, and only the list's order affects the
        /// built permissions.
        /// </summary>
        public const string CrudFacturaCompra = "CrudFacturaCompra";
        public const string CrudPedidoCompra = "CrudPedidoCompra";
        public const string CrudRecepcionCompra = "CrudRecepcionCompra";

        /// <summary>
        /// Commercial Crud names, from ActividadCliente through FacturaComercial, registered in
        /// this same order.
        /// </summary>
        public const string CrudActividadCliente = "CrudActividadCliente";
        public const string CrudOfertaComercial = "CrudOfertaComercial";
        public const string CrudPedidoComercial = "CrudPedidoComercial";
        public const string CrudAlbaranComercial = "CrudAlbaranComercial";
        public const string CrudFacturaComercial = "CrudFacturaComercial";

        /// <summary>
        /// Crud name for the attachment-category entity, the last entry of the Crud block.
        /// </summary>
        public const string CrudCategoriaFicheroAdjunto = "CrudCategoriaFicheroAdjunto";

        /// <summary>
        /// Acceso names begin here. Every Acceso constant has a Crud constant with the same suffix,
        /// declared in the same order. In the list, each entity's Acceso entry sits in the same
        /// position within its block as its Crud entry does in the Crud block.
        /// </summary>
        public const string AccesoFormaPagoTercero = "AccesoFormaPagoTercero";
        public const string AccesoClienteFacturacion = "AccesoClienteFacturacion";
        public const string AccesoProveedorFacturacion = "AccesoProveedorFacturacion";
        public const string AccesoPeriodoFacturacion = "AccesoPeriodoFacturacion";
        public const string AccesoTarifa = "AccesoTarifa";
        public const string AccesoTipoCliente = "AccesoTipoCliente";
        public const string AccesoTipoProveedor = "AccesoTipoProveedor";
        public const string AccesoDepartamento = "AccesoDepartamento";
        public const string AccesoAlmacen = "AccesoAlmacen";
        public const string AccesoGrupoCliente = "AccesoGrupoCliente";
        public const string AccesoSubgrupoCliente = "AccesoSubgrupoCliente";
        public const string AccesoRutaCliente = "AccesoRutaCliente";
        public const string AccesoCadenaCliente = "AccesoCadenaCliente";
        public const string AccesoClasificadorLibreCliente = "AccesoClasificadorLibreCliente";
        public const string AccesoPorte = "AccesoPorte";
        public const string AccesoAgenciaTransporte = "AccesoAgenciaTransporte";
        public const string AccesoArticulo = "AccesoArticulo";
        public const string AccesoClaseArticulo = "AccesoClaseArticulo";
        public const string AccesoEnvaseArticulo = "AccesoEnvaseArticulo";
        public const string AccesoCaracteristicaArticulo = "AccesoCaracteristicaArticulo";
        public const string AccesoFamilia = "AccesoFamilia";
        public const string AccesoEstadoArticulo = "AccesoEstadoArticulo";
        public const string AccesoTipoArticulo = "AccesoTipoArticulo";
        public const string AccesoFamilia2 = "AccesoFamilia2";
        public const string AccesoViaEnvio  = "AccesoViaEnvio";
        public const string AccesoTipoNota  = "AccesoTipoNota";
        public const string AccesoRepresentante = "AccesoRepresentante";

        /// <summary>
        /// Purchase Acceso names, again declared with FacturaCompra first while the list registers
        /// it last of the three.
        /// </summary>
        public const string AccesoFacturaCompra = "AccesoFacturaCompra";
        public const string AccesoPedidoCompra = "AccesoPedidoCompra";
        public const string AccesoRecepcionCompra = "AccesoRecepcionCompra";

        /// <summary>
        /// Commercial Acceso names, matching the Crud group above one for one.
        /// </summary>
        public const string AccesoActividadCliente = "AccesoActividadCliente";
        public const string AccesoOfertaComercial = "AccesoOfertaComercial";
        public const string AccesoPedidoComercial = "AccesoPedidoComercial";
        public const string AccesoAlbaranComercial = "AccesoAlbaranComercial";
        public const string AccesoFacturaComercial = "AccesoFacturaComercial";

        /// <summary>
        /// Acceso counterpart of CrudCategoriaFicheroAdjunto, the final entry of the list.
        /// </summary>
        public const string AccesoCategoriaFicheroAdjunto = "AccesoCategoriaFicheroAdjunto";

        /// <summary>
        /// Passed as the module argument to every factory call in the list. Its value matches the
        /// ambit permissions' module, so changing it here alone would put these permissions under a
        /// different module.
        /// </summary>
        const string Module = "Facturacion";
    }
}
