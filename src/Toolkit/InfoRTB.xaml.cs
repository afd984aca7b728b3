/*
 * Builds a fixed-format system summary, one "label / value" line per item, and puts it into the
 * rich text box as a single paragraph.
 */
using System.Windows.Controls;
using System.Windows.Documents;

namespace ECO_Meter.Toolkit
{
    /// <summary>
    /// InfoRTB.xaml 的互動邏輯
    /// </summary>
    public partial class InfoRTB : UserControl
    {
        public InfoRTB( string os, string market, string mbBios, string vga, string vgaDriver )
        {               
            InitializeComponent();
            string info;
            // A driver value of exactly "UNKNOWN" drops the driver line, leaving four lines
            // instead of five.
            if ( vgaDriver == "UNKNOWN" )
            {
                info = "OS　/　" + os + "\n" +
                    "MB model　/　" + market + "\n" +
                    "MB BIOS　/　" + mbBios + "\n" +
                    "VGA model　/　" + vga;
            }
            else
            {
                info = "OS　/　" + os + "\n" +
                    "MB model　/　" + market + "\n" +
                    "MB BIOS　/　" + mbBios + "\n" +
                    "VGA model　/　" + vga + "\n" +
                    "VGA driver　/　" + vgaDriver;
            }

            // Clearing first replaces any content the XAML placed in the document.
            m_rtbInfo.Document.Blocks.Clear();
            m_rtbInfo.Document.Blocks.Add( new Paragraph( new Run( info ) ) );
            m_rtbInfo.Document.LineHeight = 14;
        }
      
    }
}
