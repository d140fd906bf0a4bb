// Stand-in for Plugin.Permissions (CrossPermissions, IPermissions, Permission, PermissionStatus):
// the device's runtime permissions, here always granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Device features the app asks leave to use.
    /// </summary>
    public enum Permission
    {
        Camera,
        Storage
    }

    /// <summary>
    /// The answer to a permission request.
    /// </summary>
    public enum PermissionStatus
    {
        Granted
    }

    /// <summary>
    /// The device's runtime permissions.
    /// </summary>
    public interface IPermissions
    {
        /// <summary>
        /// Whether the permission is held.
        /// </summary>
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        /// <summary>
        /// Asks the user for the permissions.
        /// </summary>
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// Gives the device's runtime permissions.
    /// </summary>
    public static class CrossPermissions
    {
        /// <summary>
        /// The device's runtime permissions.
        /// </summary>
        public static IPermissions Current { get; } = new GrantingPermissions();

        private class GrantingPermissions : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));
            }
        }
    }
}
