using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Microsoft.Shell
{
    /// <summary>
    /// Window message ids handed to a MessageHandler.
    /// </summary>
    internal enum WM
    {
    }

    /// <summary>
    /// Skips the runtime's permission stack walk on every call into these imports.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        public delegate IntPtr MessageHandler( WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled );

        /// <summary>
        /// Provides access to function required to create a single-instance application.
        /// </summary>
        // Get access to some of the MS C Runtime functions so that we can be consistent with the way args are passed to Main
        [DllImport( "shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode )]
        private static extern IntPtr _CommandLineToArgvW(
            [MarshalAs( UnmanagedType.LPWStr )] 
                String cmdLine,
            out int numArgs );

        [DllImport( "kernel32.dll", EntryPoint = "LocalFree", SetLastError = true )]
        private static extern IntPtr _LocalFree( IntPtr hMem );

        /// <summary>
        /// Splits a command line with the shell's quoting rules, matching how args reach Main.
        /// </summary>
        public static string[] CommandLineToArgvW( string cmdLine )
        {
            IntPtr argv = IntPtr.Zero;
            try
            {

                int numArgs = 0;
                argv = _CommandLineToArgvW( cmdLine, out numArgs );
                // A null pointer means the split failed.
                if ( argv == IntPtr.Zero )
                {
                    throw new Win32Exception();
                }
                string[] result = new string[numArgs];

                for ( int i = 0; i < numArgs; i++ )
                {
                    // argv is an array of pointers, so the stride is the pointer size; on 64-bit
                    // the third argument is at offset 16.
                    IntPtr currArg = Marshal.ReadIntPtr( argv, i * Marshal.SizeOf( typeof( IntPtr ) ) );
                    result[i] = Marshal.PtrToStringUni( currArg );
                }
                return result;
            }
            finally
            {
                // Strings are copied into managed memory before the block is freed, so result
                // stays valid afterwards.
                _LocalFree( argv );
            }
        }
    }// end of NativeMethods
}
