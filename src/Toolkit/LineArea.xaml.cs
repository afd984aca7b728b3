/*
 * Builds a two-row power readout on Canvas_Main: a background image, then title, value and unit
 * controls for current and average watts. The child controls start hidden, so the constructor
 * places and shows each one. Value controls sit at a fixed left of 150, and SetUnitPosition must
 * be called after their text changes to move each unit just past its number.
 */
using System.Windows.Controls;
using System;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// LineArea.xaml 的互動邏輯
    /// </summary>
    public partial class LineArea : UserControl
    {
        public GreenBoldNum m_tbTOTAL_value;
        public GreenBoldNum m_tbMINTOTAL_value;
        public GreenBoldNum m_tbACCUMULATE_value;
        public GreenNum m_tbTOTAL_unit;
        public GreenNum m_tbMINTOTAL_unit;
        public GreenNum m_tbACCUMULATE_unit;
        public GreenNum m_tbTOTALHOUR_value;
        public GreenNum m_tbTOTALMIN_value;
        public PowerItemTitle m_tbTOTAL;
        public PowerItemTitle m_tbMINTOTAL;
        public PowerItemTitle m_tbACCUMULATE;

        public LineArea()
        {
            InitializeComponent();

            Image image = new Image();
            image.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/bg_total.png" ) );
            image.Width = 302;
            image.Height = 63;
            Canvas.SetLeft( image, 0 );
            Canvas.SetTop( image, 0 );
            // Added first, so the controls added afterwards draw on top of the background.
            Canvas_Main.Children.Add( image );


            m_tbTOTAL = new PowerItemTitle( "Current Watts" );
            m_tbMINTOTAL = new PowerItemTitle( "Average Watts" );
            m_tbTOTAL_value = new GreenBoldNum( "" );
            m_tbMINTOTAL_value = new GreenBoldNum( "" );
            m_tbTOTAL_unit = new GreenNum( " W" ); //Unit W
            m_tbMINTOTAL_unit = new GreenNum( " W" ); //Unit W

            Canvas_Main.Children.Add( m_tbTOTAL );
            Canvas_Main.Children.Add( m_tbMINTOTAL );
            Canvas_Main.Children.Add( m_tbTOTAL_value );
            Canvas_Main.Children.Add( m_tbMINTOTAL_value );
            Canvas_Main.Children.Add( m_tbTOTAL_unit );
            Canvas_Main.Children.Add( m_tbMINTOTAL_unit );

            Canvas.SetLeft( m_tbTOTAL, 7 );
            Canvas.SetTop( m_tbTOTAL, 3 );
            m_tbTOTAL.Visibility = System.Windows.Visibility.Visible;
            // In each row the bold value sits 3 units higher than its title and unit (0 against 3,
            // 26 against 29).
            Canvas.SetLeft( m_tbTOTAL_value, 150 );
            Canvas.SetTop( m_tbTOTAL_value, 0 );
            m_tbTOTAL_value.Visibility = System.Windows.Visibility.Visible;
            // No left position is set for the units here; SetUnitPosition supplies it.
            Canvas.SetTop( m_tbTOTAL_unit, 3 );
            m_tbTOTAL_unit.Visibility = System.Windows.Visibility.Visible;

            Canvas.SetLeft( m_tbMINTOTAL, 7 );
            Canvas.SetTop( m_tbMINTOTAL, 29 );
            m_tbMINTOTAL.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetLeft( m_tbMINTOTAL_value, 150 );
            Canvas.SetTop( m_tbMINTOTAL_value, 26 );
            m_tbMINTOTAL_value.Visibility = System.Windows.Visibility.Visible;
            Canvas.SetTop( m_tbMINTOTAL_unit, 29 );
            m_tbMINTOTAL_unit.Visibility = System.Windows.Visibility.Visible;
        }

        public void SetUnitPosition()
        {
            // Each character is taken as 8.1 units wide, e.g. a value text of "123" puts the unit
            // at 3 * 8.1 + 150 = 174.3, and an empty text puts it at 150.
            Canvas.SetLeft( m_tbTOTAL_unit, m_tbTOTAL_value.Item_Name.Text.Length * 8.1 + 150 );
            Canvas.SetLeft( m_tbMINTOTAL_unit, m_tbMINTOTAL_value.Item_Name.Text.Length * 8.1 + 150 );
        }

        public void SetTextColor(bool IsOverLimit)
        {
        }
    }
}
