/*
 * Image-backed pin button with a sticky pressed state: IsPress records whether the down image is
 * in force, and the hover handlers consult it so the pressed look survives mouse movement.
 * SetBackground is how callers switch states.
 */
using System.Windows.Media;
using System.Windows.Input;
using System;
using System.Windows.Controls;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// PinBTN.xaml 的互動邏輯
    /// </summary>
    public partial class PinBTN : UserControl
    {
        #region Variable

        /// <summary>
        /// Public so callers can read it, while SetBackground keeps it in step with the shown
        /// image.
        /// </summary>
        public bool IsPress = false;

        private ImageSource tbxDefault;
        private ImageSource tbxOver;
        private ImageSource tbxDown;

        #endregion

        public PinBTN()
        {                
            InitializeComponent();
            // The three images are loaded once here and reused for each new brush.
            tbxDefault = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Image/pin_default.png" ) );   
            tbxOver = new System.Windows.Media.Imaging.BitmapImage(new Uri( "pack://application:,,,/Image/pin_over.png" ) ); 
            tbxDown = new System.Windows.Media.Imaging.BitmapImage(new Uri( "pack://application:,,,/Image/pin_down.png" ) ); 

            m_control.Background = new ImageBrush( tbxDefault );
        }

        public void SetBackground( string type )
        {
            // Only "default" and "down" change IsPress; "over" swaps the image alone, and any
            // other string does nothing.
            switch ( type ) 
            {
                case "default":
                    m_control.Background = new ImageBrush( tbxDefault );
                    IsPress = false;
                    break;
                case "over":
                    m_control.Background = new ImageBrush( tbxOver ); 
                    break;
                case "down":
                    m_control.Background = new ImageBrush( tbxDown );
                    IsPress = true;
                    break;
            }
        }

        private void m_control_MouseEnter( object sender, MouseEventArgs e )
        {
            // While pressed, hovering keeps the down image.
            if ( !IsPress )
            {
                m_control.Background = new ImageBrush( tbxOver );
            }
        }

        private void m_control_MouseLeave( object sender, MouseEventArgs e )
        {
            if ( !IsPress )
            {
                m_control.Background = new ImageBrush( tbxDefault );
            }
            else
            {
                // Restores the down image, e.g. after SetBackground("over") was called while
                // pressed.
                m_control.Background = new ImageBrush( tbxDown );
            }
        }
    }
}
