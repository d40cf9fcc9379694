/*
 * Declares a custom view that holds only bindable settings. Five static BindableProperty fields
 * register the image name, three colours and the command. Each instance property reads or writes
 * its value through GetValue and SetValue, so XAML bindings, styles and change notifications all
 * share one value store.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace CompressPDF.Controls
{
    /// <summary>
    /// A round action button; the platform draws it from these values and runs Command when it is
    /// tapped.
    /// </summary>
    public class FloatingActionButtonView : View
    {
        public static readonly BindableProperty ImageNameProperty =
            BindableProperty.Create(nameof(ImageName), typeof(string), typeof(FloatingActionButtonView));

        /// <summary>
        /// Color.Default marks that no colour was chosen rather than naming a concrete colour.
        /// ImageName and Command are given no default value, so they read as null until something
        /// sets them.
        /// </summary>
        public static readonly BindableProperty ColorNormalProperty =
            BindableProperty.Create(nameof(ColorNormal), typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public static readonly BindableProperty ColorPressedProperty =
            BindableProperty.Create(nameof(ColorPressed), typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public static readonly BindableProperty ColorRippleProperty =
            BindableProperty.Create(nameof(ColorRipple), typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FloatingActionButtonView));

        public string ImageName
        {
            // The casts rely on SetValue refusing values whose type does not match the type each
            // property was created with.
            get => (string) GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        public Color ColorNormal
        {
            get => (Color) GetValue(ColorNormalProperty);
            set => SetValue(ColorNormalProperty, value);
        }

        public Color ColorPressed
        {
            get => (Color) GetValue(ColorPressedProperty);
            set => SetValue(ColorPressedProperty, value);
        }

        public Color ColorRipple
        {
            get => (Color) GetValue(ColorRippleProperty);
            set => SetValue(ColorRippleProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
