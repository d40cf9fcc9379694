// Stand-in for Plugin.Permissions (not served here), the device's permission prompt: a request asks the
// user Allow or Deny through the shown page and keeps the answer; after a denial the rationale call
// answers true, as on Android.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        /// <summary>
        /// The host sets a new one for each phone it starts.
        /// </summary>
        public static PermissionsImplementation Current { get; internal set; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        private readonly Dictionary<Permission, PermissionStatus> _answers = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(_answers.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(_answers.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                var allow = await Application.Current.MainPage.DisplayAlert("Permission",
                    $"Allow access to {permission}?", "Allow", "Deny");
                results[permission] = _answers[permission] = allow ? PermissionStatus.Granted : PermissionStatus.Denied;
            }

            return results;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}
