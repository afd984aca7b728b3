/*
 * Label control that shows the given text in Item_Name and starts hidden, so the caller must make
 * it visible.
 */
using System.Windows.Controls;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// GreenBoldNum.xaml 的互動邏輯
    /// </summary>
    public partial class GreenBoldNum : UserControl
    {

        public GreenBoldNum( string name )
        {               
            InitializeComponent();
            Item_Name.Text = name;
            this.Visibility = System.Windows.Visibility.Hidden;
        }

    }
}
