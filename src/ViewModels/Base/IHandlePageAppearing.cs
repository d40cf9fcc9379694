/*
 * Lets an implementer run asynchronous work when a given page appears.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CompressPDF.ViewModels.Base
{
    public interface IHandlePageAppearing
    {
        Task OnPageAppearingAsync(VisualElement page);
    }
}
