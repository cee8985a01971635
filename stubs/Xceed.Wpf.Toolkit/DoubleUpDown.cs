// Stand-in for the DoubleUpDown field of Xceed's WPF toolkit, which no package registry serves:
// a text box that holds a number; the up and down keys change it by Increment.
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : TextBox
    {
        /// <summary>
        /// Null while the field is empty or holds no number.
        /// </summary>
        public double? Value
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : (double?)null;
            }
            set { Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : ""; }
        }

        public double Increment { get; set; }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((e.Key == Key.Up || e.Key == Key.Down) && Value.HasValue)
            {
                Value += (e.Key == Key.Up) ? Increment : -Increment;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
