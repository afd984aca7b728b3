using System.Windows.Controls;
using System.Windows.Documents;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// InfoRTB.xaml 的互動邏輯
    /// </summary>
    public partial class InfoRTB : UserControl
    {
        public InfoRTB( string m_OS, string m_Market, string m_MBV, string m_VGA, string m_VGAV )
        {               
            InitializeComponent();
            string m_Info;
            // Only an exact, case-sensitive "UNKNOWN" drops the driver line, which leaves four
            // lines instead of five.
            if ( m_VGAV == "UNKNOWN" )
            {
                // The gaps around each slash are ideographic spaces, not ASCII spaces.
                m_Info = "OS　/　" + m_OS + "\n" +
                    "MB model　/　" + m_Market + "\n" +
                    "MB BIOS　/　" + m_MBV + "\n" +
                    "VGA model　/　" + m_VGA;
            }
            else
            {
                m_Info = "OS　/　" + m_OS + "\n" +
                    "MB model　/　" + m_Market + "\n" +
                    "MB BIOS　/　" + m_MBV + "\n" +
                    "VGA model　/　" + m_VGA + "\n" +
                    "VGA driver　/　" + m_VGAV;
            }

            // Clearing first leaves this single paragraph as the only content of the document.
            m_rtbInfo.Document.Blocks.Clear();
            m_rtbInfo.Document.Blocks.Add( new Paragraph( new Run( m_Info ) ) );
            m_rtbInfo.Document.LineHeight = 14;
        }
      
    }
}
