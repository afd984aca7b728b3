/*
 * Checks IniProcessor against a temporary cfg file: each test writes raw INI text, then reads
 * values back with getKeyValue or changes them with setKeyValue. It compares the values or the
 * file's exact text, and Dispose deletes the file afterwards.
 */
using System;
using System.IO;
using ECO_Meter;
using Xunit;

namespace ECO_Meter.Tests
{
    public class IniProcessorTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance; xUnit builds one instance per test, so no two tests share a
        /// file.
        /// </summary>
        private readonly string m_path = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) + ".cfg" );

        public void Dispose()
        {
            File.Delete( m_path );
        }

        [Fact]
        public void VgaDriverIsReadAsGetInfoDoesOrUnknown()
        {
            // Section and key match regardless of case and spaces around them are trimmed, while
            // the same key under another section is ignored.
            File.WriteAllText( m_path, "[Power]\r\nBIOSVer=wrong section\r\n[vga]\r\n  biosver = 015.050.000.000 \r\n" );
            Assert.Equal( "015.050.000.000", new IniProcessor( m_path ).getKeyValue( "VGA", "BIOSVer", "UNKNOWN" ) );

            File.WriteAllText( m_path, "[VGA]\r\nOther=1\r\n" );
            Assert.Equal( "UNKNOWN", new IniProcessor( m_path ).getKeyValue( "VGA", "BIOSVer", "UNKNOWN" ) );

            // An empty value counts as missing and yields the default.
            File.WriteAllText( m_path, "[VGA]\r\nBIOSVer=\r\n" );
            Assert.Equal( "UNKNOWN", new IniProcessor( m_path ).getKeyValue( "VGA", "BIOSVer", "UNKNOWN" ) );
        }

        [Fact]
        public void SetKeyValueAddsThenReplacesTheValue()
        {
            File.WriteAllText( m_path, "[Other]\r\nKey=kept\r\n" );
            IniProcessor inip = new IniProcessor( m_path );

            inip.setKeyValue( "Power", "Limit", "120" );
            Assert.Equal( "120", inip.getKeyValue( "Power", "Limit" ) );

            inip.setKeyValue( "Power", "Unit", "W" );
            inip.setKeyValue( "Power", "Limit", "95" );
            Assert.Equal( "95", inip.getKeyValue( "Power", "Limit" ) );
            Assert.Equal( "W", inip.getKeyValue( "Power", "Unit" ) );
            Assert.Equal( "kept", inip.getKeyValue( "Other", "Key" ) );
            // The new section is appended at the end, the replaced key keeps its place, and every
            // line ends in CRLF.
            Assert.Equal( "[Other]\r\nKey=kept\r\n[Power]\r\nLimit=95\r\nUnit=W\r\n", File.ReadAllText( m_path ) );
        }

        [Fact]
        public void MissingCfgIsCreatedWithTheDefault()
        {
            new IniProcessor( m_path );

            Assert.True( File.Exists( m_path ) );
            // Called without a default, getKeyValue on the freshly created file still returns
            // UNKNOWN.
            Assert.Equal( "UNKNOWN", new IniProcessor( m_path ).getKeyValue( "VGA", "BIOSVer" ) );
        }
    }
}
