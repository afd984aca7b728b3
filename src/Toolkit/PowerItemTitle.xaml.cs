/*
 * Title control for a readout row: a 30 by 30 icon chosen by exact name plus the name text,
 * starting hidden until the caller shows it.
 */
using System;
using System.Windows.Controls;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// PowerItemTitle.xaml 的互動邏輯
    /// </summary>
    public partial class PowerItemTitle : UserControl
    {
        public PowerItemTitle( string name )
        {
            InitializeComponent();

            Image image = new Image();
            image.Width = 30;
            image.Height = 30;
            Canvas.SetLeft( image, 0 );
            Canvas.SetTop( image, 0 );
            Canvas_Main.Children.Add( image );

            // Only these three titles get an icon; LineArea uses the first two, and any other name
            // leaves the image without a Source.
            switch ( name ) 
            {
                case "Current Watts":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/CurrentW.png" ) );
                    break;
                case "Average Watts":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/AverageW.png" ) );
                    break;
                case "Total Watts":
                    image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/Item/TotalW.png" ) );
                    break;
            }


            Item_Name.Text = name;
            // Stays invisible until placed; LineArea sets it Visible after positioning.
            this.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
