/*
 * Code-behind for the small about window: the constructor adds a close button to Canvas_Main and
 * shows the running assembly's version, while the other handlers let the user drag the window and
 * open a web page from a label that highlights on hover.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;

namespace ECO_Meter
{
    /// <summary>
    /// Interaction logic for InfoWindow.xaml
    /// </summary>
    public partial class InfoWindow : Window
    {
        private Button m_close;

        public InfoWindow()
        {    
            InitializeComponent();

            // 關閉 Info 視窗
            m_close = new Button();
            m_close.Width = 25;
            m_close.Height = 25;
            m_close.Click += new RoutedEventHandler( m_close_Click );
            // FindResource throws if this style key is missing from the application resources, so
            // the window cannot be built without it.
            m_close.Style = Application.Current.FindResource( "Style_Button_Info_Close" ) as Style; 

            Canvas.SetLeft( m_close, 280 );
            Canvas.SetTop( m_close, 15 );

            Canvas_Main.Children.Add( m_close );

            // Version.ToString() gives all four parts, e.g. 1.2.0.0.
            m_version.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void m_close_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        // 可任意拖曳 Info 視窗
        private void ThumbTop_Move( object sender, MouseButtonEventArgs e )
        {
            // DragMove throws unless the left mouse button is down, so this handler fits only a
            // left-button-down event.
            DragMove();
        }

        // 開啟指定 Web URL
        private void m_lblUrl_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            System.Diagnostics.Process.Start( "explorer.exe", "http://www.vendor.example/" );
        }

        private void m_lblUrl_MouseEnter( object sender, MouseEventArgs e )
        {
            m_lblUrl.Foreground = new SolidColorBrush( Color.FromArgb( 0xFF, 0x00, 0xFF, 0x00 ) );
            this.Cursor = Cursors.Hand;
        }

        private void m_lblUrl_MouseLeave( object sender, MouseEventArgs e )
        {
            m_lblUrl.Foreground = Brushes.White;
            this.Cursor = Cursors.Arrow;
        }
    }
}
