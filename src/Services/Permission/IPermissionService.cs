/*
 * Requests one Plugin.Permissions permission asynchronously; the bool gives the request's outcome.
 */
using System.Threading.Tasks;

namespace CompressPDF.Services.Permission
{
    public interface IPermissionService
    {
        Task<bool> RequestPermission(Plugin.Permissions.Abstractions.Permission permission);
    }
}
