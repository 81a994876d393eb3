// Stand-in for Plugin.Permissions (not served): this machine has no permission prompts, so every
// permission the app asks for is granted.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        static readonly IPermissions current = new PermissionsImplementation();

        public static IPermissions Current => current;
    }

    class PermissionsImplementation : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var resultado = new Dictionary<Permission, PermissionStatus>();
            foreach (var permiso in permissions)
                resultado[permiso] = PermissionStatus.Granted;
            return Task.FromResult(resultado);
        }

        // There is no settings screen to open.
        public bool OpenAppSettings() => false;
    }
}

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }

    public enum Permission
    {
        Camera,
        Storage
    }

    /// <summary>
    /// The plugin also has Disabled, Restricted and Unknown; here only Denied and Granted exist,
    /// and every check or request answers Granted.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}
