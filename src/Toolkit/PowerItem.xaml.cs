/*
 * Builds a labelled power-item control: a 30 by 30 icon at the top-left of Canvas_Main plus the
 * name text, with the icon chosen by the exact name string. The control starts hidden, so whoever
 * adds it must show it.
 */
using System;
using System.Windows.Controls;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// PowerItem.xaml 的互動邏輯
    /// </summary>
    public partial class PowerItem : UserControl
    {

        public PowerItem( string name )
        {    
            
            InitializeComponent();
            Image image = new Image();
            image.Width = 30;
            image.Height = 30;
            Canvas.SetLeft( image, 0 );
            Canvas.SetTop( image, 0 );
            // The image is added before its Source is set; a name matched by no case leaves Source
            // unset, so only the text shows.
            Canvas_Main.Children.Add( image );

            // Matching is exact and case-sensitive, e.g. "cpu power" gets no icon.
            switch (name)
            {
                case "CPU Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/CPUpower.png" ) );
                    break;
                case "GPU Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/GPUpower.png" ) );
                    break;
                // Several names share an icon: both fan items use the CPU fan image, both PCIe
                // items one image, and HDD and SSD another.
                case "CPU Fan Power":
                case "System Fan Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/CPUfan.png" ) );
                    break;
                case "DRAM Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/DRAMpower.png" ) );
                    break;
                case "USB 2.0 Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/U2power.png" ) );
                    break;
                case "USB 3.0 Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/U3power.png" ) );
                    break;
                case "PS/2 Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/PS2power.png" ) );
                    break;
                case "PCIe x1 Power":
                case "PCIe x16 Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/PCIEpower.png" ) );
                    break;
                case "HDD Power":
                case "SSD Power":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/HDpower.png" ) );
                    break;
            }

            // The text is set whatever the switch matched, so an unknown name still appears as a
            // label.
            Item_Name.Text = name;
            this.Visibility = System.Windows.Visibility.Hidden;
        }

    }
}
