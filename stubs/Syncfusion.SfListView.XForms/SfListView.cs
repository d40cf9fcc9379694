// Stand-in for Syncfusion's SfListView (Syncfusion.Xamarin.SfListView, not served here): one row view
// from ItemTemplate for each item of ItemsSource, built again whenever ItemsSource is replaced; tapping a
// row runs TapCommand with that item.
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum ItemType
    {
        Record
    }

    public enum SelectionMode
    {
        None
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(ItemType itemType, object itemData)
        {
            ItemType = itemType;
            ItemData = itemData;
        }

        public ItemType ItemType { get; }
        public object ItemData { get; }
    }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
                propertyChanged: (bindable, oldValue, newValue) => ((SfListView) bindable).BuildRows());

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView));

        private DataTemplate _itemTemplate;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand) GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;
            set
            {
                _itemTemplate = value;
                BuildRows();
            }
        }

        /// <summary>
        /// These three are only held and nothing here reads them, while the real SfListView uses
        /// them for the selected row's color, the selection behavior and the row height.
        /// </summary>
        public Color SelectionBackgroundColor { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public double ItemSize { get; set; }

        private void BuildRows()
        {
            Children.Clear();
            if (ItemTemplate == null || ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
            {
                var row = (View) ItemTemplate.CreateContent();
                row.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, args) => TapCommand?.Execute(new ItemTappedEventArgs(ItemType.Record, item));
                row.GestureRecognizers.Add(tap);
                Children.Add(row);
            }
        }
    }
}
