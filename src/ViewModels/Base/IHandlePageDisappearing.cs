/*
 * Lets an implementer run asynchronous work when a given page disappears.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CompressPDF.ViewModels.Base
{
    public interface IHandlePageDisappearing
    {
        Task OnPageDisappearingAsync(VisualElement page);
    }
}
