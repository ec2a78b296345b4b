namespace Ralrolio.Evolution.Application.Authorization
{
    /// <summary>
    /// Permissions checked by name, through ToString().
    /// </summary>
    public enum RalrolioPermissions
    {
        EliminarEmpresaContabilidad
    }
}
