// Stand-in for Syncfusion's SfButton (Syncfusion.Xamarin.Buttons, not served here): a Xamarin.Forms
// Button that also holds the view given as its Content.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
        private View _content;

        public View Content
        {
            get => _content;
            set
            {
                _content = value;
                if (value != null)
                    value.Parent = this;
            }
        }
    }
}
