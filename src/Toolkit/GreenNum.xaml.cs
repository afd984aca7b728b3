/*
 * Shows the given text in Item_Name and starts hidden; callers such as LineArea set Visibility
 * themselves.
 */
using System.Windows.Controls;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// GreenNum.xaml 的互動邏輯
    /// </summary>
    public partial class GreenNum : UserControl
    {

        public GreenNum( string name )
        {                
            InitializeComponent();
            Item_Name.Text = name;
            this.Visibility = System.Windows.Visibility.Hidden;
        }

    }
}
