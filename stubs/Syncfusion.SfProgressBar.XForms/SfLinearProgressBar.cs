// Stand-in for Syncfusion's SfLinearProgressBar (Syncfusion.Xamarin.SfProgressBar, not served here):
// a view that holds what the page sets and binds.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfLinearProgressBar), 0d);

        public double Progress
        {
            get => (double) GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public Color TrackColor { get; set; }
        public Color ProgressColor { get; set; }
        public bool IsIndeterminate { get; set; }
    }
}
