/*
 * Ensures a runtime permission is granted, asking the user when needed. If the platform says a
 * rationale should be shown, an explanatory alert comes first.
 */
using System.Threading.Tasks;
using CompressPDF.Services.Dialog;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace CompressPDF.Services.Permission
{
    public class PermissionService : IPermissionService
    {
        private readonly IDialogService _dialogService;

        public PermissionService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }
	    
        public async Task<bool> RequestPermission(Plugin.Permissions.Abstractions.Permission permission)
        {
            // check for permission, and ask for permission and handle rejections
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            // An already granted permission returns at once, with no prompt or alert.
            if (status == PermissionStatus.Granted)
                return true;
            
            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
            {
                await _dialogService.ShowAlertAsync($"{AppInfo.Name} need {permission} permission to continue",
                    $"Need {permission} Permission", "OK");
            }
            var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
            // If the request result lacks this permission, the earlier non-granted status is kept
            // and the method returns false.
            if (results.ContainsKey(permission))
                status = results[permission];

            return status == PermissionStatus.Granted;
        }
    }
}
