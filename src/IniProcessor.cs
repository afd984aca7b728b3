/*
 * Wraps the Win32 private-profile API to read and write section/key values in one INI-style file
 * whose path is fixed at construction. Both constructors create the file empty when it does not
 * exist, then seed it with a default entry through WriteDefaultValue, so readers find a known key
 * on first run. Reads and writes call kernel32 on every access, with no caching and no handle kept
 * open between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Reflection;

namespace ECO_Meter
{
    public class IniProcessor : IDisposable
    {
        #region Win32 API for ini file

        [DllImport( "kernel32" )]
        private static extern long WritePrivateProfileString( string section, string key, string val, string filePath );

        [DllImport( "kernel32" )]
        private static extern int GetPrivateProfileString( string section, string key, string def, StringBuilder retVal, int size, string filePath );

        #endregion

        #region IDispose Member

        /// <summary>
        /// Guards Dispose(bool) so a second call returns early.
        /// </summary>
        private bool bDisposed = false;

        // 至於一般 Class 用 Destructor 會造成不必要的額外負擔
        // 如果程式需要在 Class 需要靠用 Destructor 來 Release
        // 那是非常不好的行為.
        // 請開發人員更改他的設計

        ~IniProcessor()
        {
            Dispose( false );
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        // 有參數為降低 finalization 負擔的良心
        protected virtual void Dispose( bool IsDisposing )
        {
            // 跳出 Dispose
            if ( bDisposed == true )
            {
                return;
            }

            bDisposed = true;

            return;
        }

        #endregion

        #region ini Processing

        private FileStream m_fs;

        private string _FilePath = string.Empty;

        // ini app config
        public String FilePath
        {
            get
            {
                // Returns an empty string instead of null when null was stored.
                return ( _FilePath == null ) ? string.Empty : _FilePath;
            }
            set
            {
                if ( _FilePath != value )
                {
                    _FilePath = value;
                }
            }
        }

        // ini file name
        private String m_fileName = String.Empty;

        /// <summary>
        /// INI 初期化 - Constructor
        /// </summary>
        /// <param name="path"></param>
        public IniProcessor( String path )
        {
            _FilePath = path;
            // 若不存在指定的 config 則自動產生內定的巨集插値
            if ( !File.Exists( _FilePath ) )
            {
                // OpenOrCreate followed by an immediate Close leaves a zero-length file on disk
                // before the default entry is written.
                m_fs = new FileStream( _FilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write );
                m_fs.Close();

                //若檔案不存在
                WriteDefaultValue();
            }

        }

        public IniProcessor()
        {
            // The file is looked up beside the executing assembly, so the result depends on where
            // that assembly was loaded from rather than on the working directory.
            _FilePath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
            _FilePath = Path.Combine( _FilePath, "ECO_Meter_Service.cfg" );
            // 若不存在指定的 config 則自動產生內定的巨集插値
            if ( !File.Exists( _FilePath ) )
            {
                m_fs = new FileStream( _FilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write );
                m_fs.Close();

                //若檔案不存在
                WriteDefaultValue();
            }

        }

        /// <summary>
        /// 檔案不存在，使用內定的巢狀表資料
        /// </summary>
        public void WriteDefaultValue()
        {
            // The VGA BIOS version that MainWindow.GetInfo reads
            setKeyValue( "VGA", "BIOSVer", "UNKNOWN" );
        }

        /// <summary>
        /// 設定鍵値
        /// </summary>
        /// <param name="IN_Section">屬性文字</param>
        /// <param name="IN_Key">鍵</param>
        /// <param name="IN_Value">値</param>
        public void setKeyValue( string IN_Section, string IN_Key, string IN_Value )
        {
            // Each write goes straight to the file through the API, and the section and key are
            // created when missing.
            WritePrivateProfileString( IN_Section, IN_Key, IN_Value, _FilePath );
        }

        /// <summary>
        /// 讀取鍵値
        /// </summary>
        /// <param name="IN_Section">屬性文字</param>
        /// <param name="IN_Key">鍵</param>
        /// <returns>值</returns>
        public string getKeyValue( string IN_Section, string IN_Key )
        {
            StringBuilder KeyValue = new StringBuilder( 255 );
            // The empty default makes a missing key return an empty string; values longer than 254
            // characters are cut to fit the 255-character buffer.
            GetPrivateProfileString( IN_Section, IN_Key, "", KeyValue, 255, _FilePath );
            return KeyValue.ToString();
        }

        /// <summary>
        /// 讀取鍵値
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public string getKeyValue( string Section, string Key, string DefaultValue )
        {
            StringBuilder KeyValue = null;
            try
            {
                KeyValue = new StringBuilder( 255 );
                GetPrivateProfileString( Section, Key, "", KeyValue, 255, _FilePath );
                // A missing key and a key with an empty value both leave the buffer empty and give
                // DefaultValue, e.g. getKeyValue("VGA", "BIOSVer", "N/A") returns "N/A" only when
                // that entry is absent or blank.
                return ( KeyValue.Length > 0 ) ? KeyValue.ToString() : DefaultValue;
            }
            catch
            {
                // Any failure while reading yields an empty string rather than DefaultValue.
                return string.Empty;
            }
        }
        #endregion
    }
}
