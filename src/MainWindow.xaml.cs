/*
 * Shows a small always-available window that reports per-component power readings, with a tray
 * icon and single-instance handling. The constructor reads board, OS, BIOS and video data through
 * WMI (GetInfo) and exits unless the board identifier passes the platform check. It then builds
 * every control in code on Canvas_Main and picks the registry path from the OS bitness that
 * GetInfo found. A worker thread (RunThread) rereads string values from that key under HKLM about
 * once a second, stores them in the m_*Power fields and has UpdateInfo run on the UI thread.
 * UpdateInfo stacks the non-zero rows, moves the totals, info text and bottom strip beneath them,
 * and resizes the window. m_runThread also acts as the loop's stop flag, and a registered window
 * message lets a second launch bring this window back into view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Threading;
using System.Diagnostics;
using ECO_Meter.Toolkit;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Management;
using System.Drawing;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Color = System.Windows.Media.Color;
using Rectangle = System.Drawing.Rectangle;


namespace ECO_Meter {
    public partial class MainWindow : Window {

        /// <summary>
        /// Running vertical offset that UpdateInfo rebuilds from 43 on each pass, adding 26 for
        /// each visible row; its final value places the totals, info text and bottom strip, and
        /// sets the window height.
        /// </summary>
        private int m_positionY;
        
        /// <summary>
        /// RegisterWindowMessage returns the same id in every process for the same string, so a
        /// second launch can broadcast this id and WndProc in the running copy can recognise it.
        /// </summary>
        internal static readonly int WM_SHOWAPP = MainWindow.RegisterWindowMessage("WM_SHOWAPP_ECO_METER");
        IntPtr retInt = IntPtr.Zero;
        /// <summary>
        /// Passing this handle to PostMessage posts the message to every top-level window, not to
        /// one target.
        /// </summary>
        internal const int HWND_BROADCAST = 0xffff;

        // OS information
        private string m_OS;
        /// <summary>
        /// Seven characters taken from inside the parentheses of the baseboard Product string, or
        /// "Unknow" when there are no parentheses; the constructor's platform check reads it.
        /// </summary>
        private string m_MB;
        /// <summary>
        /// Full baseboard Product string; the second platform check searches it for "ECO", and it
        /// is passed to the info text.
        /// </summary>
        private string m_Market;
        /// <summary>
        /// SMBIOS BIOS version string; when WMI returns several BIOS instances, the last one wins.
        /// </summary>
        private string m_MBV;
        /// <summary>
        /// Caption of the last video controller WMI enumerates, so on a machine with several
        /// adapters only one is shown.
        /// </summary>
        private string m_VGA;
        /// <summary>
        /// Read from the ini section "VGA", key "BIOSVer", falling back to "UNKNOWN".
        /// </summary>
        private string m_VGAV;
        /// <summary>
        /// Baseboard Version string with its last character dropped.
        /// </summary>
        private string m_PCB;

        // Register path
        private string m_regPath;

        /// <summary>
        /// Must be set by GetInfo before the constructor chooses m_regPath, which happens after
        /// GetInfo has run.
        /// </summary>
        private bool IsX64;     // true:X64
        /// <summary>
        /// Cleared by SetStartPosition after the first layout, so later one-second updates never
        /// move a window the user has dragged.
        /// </summary>
        private bool IsStart;   // true: Start form and need to set position on bottom right

        // Key value data
        private string m_cpuPower;
        /// <summary>
        /// These strings, like m_cpuPower above, are written by the worker thread and read by
        /// UpdateInfo on the UI thread. Each holds the registry text cut at the first NUL with
        /// commas turned into dots, and UpdateInfo compares them with the literal "0.00".
        /// </summary>
        private string m_gpuPower;
        private string m_cfanPower;
        private string m_sfanPower;
        private string m_dramPower;
        private string m_usb2Power;
        private string m_usb3Power;
        private string m_ps2Power;
        private string m_x16Power;
        private string m_x1Power;
        private string m_hddPower;
        private string m_ssdPower;
        private string m_totalPower;
        /// <summary>
        /// Paired with m_totalPower; both go into the line area and not into a PowerItem row.
        /// </summary>
        private string m_minTotalPower;


        // Run thread data
        private Thread m_runThread;

        // Ini reader
        private IniProcessor inip;

        // Window source
        private HwndSource hwndSource;
        
        // Tray
        private NotifyIcon notifyIcon;

        // Controls
        private System.Windows.Controls.Button m_info;
        /// <summary>
        /// Title-bar buttons created in the constructor; only their click handlers and styles
        /// differ.
        /// </summary>
        private System.Windows.Controls.Button m_min;
        private System.Windows.Controls.Button m_close;
        /// <summary>
        /// A Frame whose only visible part is a 1-pixel top border, acting as a horizontal rule
        /// above the info text.
        /// </summary>
        private System.Windows.Controls.Frame greenline;
        private System.Windows.Controls.Image bg_main;
        private System.Windows.Controls.Image bg_bottom;
        /// <summary>
        /// Pin toggle; its pressed state decides the window's Topmost flag.
        /// </summary>
        private PinBTN m_pin;
        private InfoRTB m_rtbInfo;
        /// <summary>
        /// Holds the total and minimum-total readouts; UpdateInfo moves it under the last visible
        /// row.
        /// </summary>
        private LineArea m_lineArea;
        /// <summary>
        /// One row per reading; UpdateInfo sets each row's text, position and visibility on every
        /// pass.
        /// </summary>
        private PowerItem m_tbCPU;
        private PowerItem m_tbGPU;
        private PowerItem m_tbCFan;
        private PowerItem m_tbSFan;
        private PowerItem m_tbDRAM;
        private PowerItem m_tbUSB2;
        private PowerItem m_tbUSB3;
        private PowerItem m_tbPS2;
        private PowerItem m_tbX16;
        private PowerItem m_tbX1;
        private PowerItem m_tbHDD;
        private PowerItem m_tbSSD;

        // Windows message
        [DllImport("user32", EntryPoint = "PostMessage")]
        internal static extern bool PostMessage(IntPtr hwnd, Int32 msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// Used by the static initializer of WM_SHOWAPP, so the id is fixed before any instance is
        /// built.
        /// </summary>
        [DllImport("user32", EntryPoint = "RegisterWindowMessage")]
        internal static extern Int32 RegisterWindowMessage(String message);

        const int WM_SYSCOMMAND = 0x0112;
        const int WM_CLOSE = 0x0010;
        /// <summary>
        /// Win32 message value; WndProc compares against this one and passes the event's wParam on
        /// to PowerBroadcast.
        /// </summary>
        const int WM_POWERBROADCAST = 0x0218;
        const int WM_ENDSESSION = 0x0016;

        /// <summary>
        /// Win32 power-event codes that arrive as the wParam of WM_POWERBROADCAST.
        /// </summary>
        const uint PBT_APMQUERYSUSPEND = 0x0000;
        const uint PBT_APMQUERYSTANDBY = 0x0001;
        const uint PBT_APMQUERYSUSPENDFAILED = 0x0002;
        const uint PBT_APMQUERYSTANDBYFAILED = 0x0003;
        const uint PBT_APMSUSPEND = 0x0004;
        const uint PBT_APMSTANDBY = 0x0005;
        const uint PBT_APMRESUMECRITICAL = 0x0006;
        const uint PBT_APMRESUMESUSPEND = 0x0007;
        const uint PBT_APMRESUMESTANDBY = 0x0008;

        /* Construct */
        public MainWindow() {
            // Must run first so that Canvas_Main, which every control below is added to, exists.
            InitializeComponent();

            // Check process exist
            
            Process[] plist = Process.GetProcessesByName("ECO Meter");

            // if exist startup to top
            if (plist.Length > 1) {
                // GetProcessesByName also counts this process, so more than one match means
                // another copy is already running. The broadcast asks that copy to show itself,
                // and Environment.Exit ends this one without returning from the constructor.
                MainWindow.PostMessage((IntPtr)MainWindow.HWND_BROADCAST, MainWindow.WM_SHOWAPP, IntPtr.Zero, IntPtr.Zero);
                m_runThread = null;
                if (notifyIcon != null) {
                    notifyIcon.Dispose();
                }
                Environment.Exit(0);
            }
            
            // Created before GetInfo because GetInfo reads the video BIOS version through it.
            inip = new IniProcessor();
            
            // Get all information
            IsStart = true;
            // Fills m_MB, m_Market, m_OS, m_MBV, m_VGA, m_VGAV and IsX64; the platform check, the
            // info text and the registry path all depend on these.
            GetInfo();

            // Check platform support
            if (m_MB != "MS-7817") {
                // Acceptance rule: the first identifier passes outright; the second passes only
                // when the full Product string also contains "ECO"; any other value, including
                // "Unknow", shows the message and ends the process.
                if (m_MB != "MS-7994")
                {
                    MessageBox.Show("The platform does not support this application.", "PELRAVEL ECO Meter");
                    Environment.Exit(0);
                }
                else
                {
                    // IndexOf(string) here is case-sensitive, so "eco" in the Product string would
                    // not pass.
                    if (m_Market.IndexOf("ECO") < 0)
                    {
                        MessageBox.Show("The platform does not support this application.", "PELRAVEL ECO Meter");
                        Environment.Exit(0);
                    }
                }           
                
            }
            // Initial system tray
            InitialTray();

            // Initial window
            System.Windows.Controls.Image bg_top = new System.Windows.Controls.Image();
            // The title image doubles as the drag handle; its handler calls DragMove.
            bg_top.MouseLeftButtonDown += new MouseButtonEventHandler(bg_top_MouseLeftButtonDown);
            // Pack URIs load images built into the application assembly, not files on disk.
            bg_top.Source = new BitmapImage(new Uri("pack://application:,,,/Image/bg_top.png"));
            bg_top.Width = 320;
            bg_top.Height = 37;
            System.Windows.Controls.Canvas.SetLeft(bg_top, 0);
            System.Windows.Controls.Canvas.SetTop(bg_top, 0);
            Canvas_Main.Children.Add(bg_top);

            // Main background starts under the 37-pixel title image; the 552 set here is replaced
            // by UpdateInfo with the window height minus 48.
            bg_main = new System.Windows.Controls.Image();
            bg_main.Source = new BitmapImage(new Uri("pack://application:,,,/Image/bg.png"));
            bg_main.Stretch = Stretch.UniformToFill;
            bg_main.Width = 320;
            bg_main.Height = 552;
            System.Windows.Controls.Canvas.SetLeft(bg_main, 0);
            System.Windows.Controls.Canvas.SetTop(bg_main, 37);
            Canvas_Main.Children.Add(bg_main);

            // No top is set here, because UpdateInfo places the strip from the final row offset.
            bg_bottom = new System.Windows.Controls.Image();
            bg_bottom.Source = new BitmapImage(new Uri("pack://application:,,,/Image/bg_bottom.png"));
            bg_bottom.Width = 320;
            bg_bottom.Height = 5;
            System.Windows.Controls.Canvas.SetLeft(bg_bottom, 0);
            Canvas_Main.Children.Add(bg_bottom);            

            // Must come before the FindResource calls for the button styles below, since
            // FindResource throws when a key cannot be found.
            Application.Current.Resources.Source = new Uri(@"pack://application:,,,/Resource/UIResource.xaml");

            // Line
            m_lineArea = new LineArea();
            // The top of 413 only holds until the first UpdateInfo, which moves the area to just
            // below the last visible row.
            System.Windows.Controls.Canvas.SetLeft(m_lineArea, 9);
            System.Windows.Controls.Canvas.SetTop(m_lineArea, 413);
            Canvas_Main.Children.Add(m_lineArea);

            // Width 316 at left 2 leaves a 2-pixel margin on each side of the 320-pixel window;
            // UpdateInfo sets its top.
            greenline = new System.Windows.Controls.Frame();
            greenline.Width = 316;
            greenline.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 21, 47, 8));
            greenline.BorderThickness = new Thickness(0, 1, 0, 0);
            System.Windows.Controls.Canvas.SetLeft(greenline, 2);
            Canvas_Main.Children.Add(greenline);
            

            // Info text
            m_rtbInfo = new InfoRTB(m_OS, m_Market, m_MBV, m_VGA, m_VGAV);
            // The info text is built once from the GetInfo strings and never rebuilt; only its
            // vertical position changes in UpdateInfo.
            System.Windows.Controls.Canvas.SetLeft(m_rtbInfo, 18);
            Canvas_Main.Children.Add(m_rtbInfo);

            // Info button
            m_info = new System.Windows.Controls.Button();
            m_info.Width = 20;
            m_info.Height = 20;
            m_info.Click += new RoutedEventHandler(m_info_Click);
            // The "as Style" cast yields null, not an exception, if the resource exists but is not
            // a Style.
            m_info.Style = Application.Current.FindResource("Style_Button_Info") as Style;            
            System.Windows.Controls.Canvas.SetLeft(m_info, 251);
            System.Windows.Controls.Canvas.SetTop(m_info, 9);
            Canvas_Main.Children.Add(m_info);

            // Min button
            m_min = new System.Windows.Controls.Button();
            m_min.Width = 20;
            m_min.Height = 20;
            m_min.Click += new RoutedEventHandler(m_min_Click);
            m_min.Style = Application.Current.FindResource("Style_Button_Mini") as Style;            
            System.Windows.Controls.Canvas.SetLeft(m_min, 272);
            System.Windows.Controls.Canvas.SetTop(m_min, 9);
            Canvas_Main.Children.Add(m_min);

            // Close button
            m_close = new System.Windows.Controls.Button();
            m_close.Width = 20;
            m_close.Height = 20;
            m_close.Click += new RoutedEventHandler(m_close_Click);
            m_close.Style = Application.Current.FindResource("Style_Button_Close") as Style;
            System.Windows.Controls.Canvas.SetLeft(m_close, 293);
            System.Windows.Controls.Canvas.SetTop(m_close, 9);
            Canvas_Main.Children.Add(m_close);

            // Pin button
            m_pin = new PinBTN();
            m_pin.Width = 20;
            m_pin.Height = 20;
            // PinBTN is wired through MouseLeftButtonDown rather than a Click event, so the same
            // handler is called directly with null arguments from m_info_Click.
            m_pin.MouseLeftButtonDown += new MouseButtonEventHandler(m_pin_MouseLeftButtonDown);
            // The pin, info, minimise and close buttons sit in one row at x = 230, 251, 272 and
            // 293, 21 pixels apart, all at y = 9.
            System.Windows.Controls.Canvas.SetLeft(m_pin, 230);
            System.Windows.Controls.Canvas.SetTop(m_pin, 9);
            Canvas_Main.Children.Add(m_pin);

            // Promt item
            m_tbCPU = new PowerItem("CPU Power");
            m_tbGPU = new PowerItem("GPU Power");
            m_tbCFan = new PowerItem("CPU Fan Power");
            m_tbSFan = new PowerItem("System Fan Power");
            m_tbDRAM = new PowerItem("DRAM Power");
            m_tbUSB2 = new PowerItem("USB 2.0 Power");
            m_tbUSB3 = new PowerItem("USB 3.0 Power");
            m_tbPS2 = new PowerItem("PS/2 Power");
            m_tbX16 = new PowerItem("PCIe x16 Power");
            m_tbX1 = new PowerItem("PCIe x1 Power");
            m_tbHDD = new PowerItem("HDD Power");
            m_tbSSD = new PowerItem("SSD Power");
            // All twelve rows are added now with no position set; UpdateInfo gives each visible
            // row its place and collapses the rest.
            Canvas_Main.Children.Add(m_tbCPU);
            Canvas_Main.Children.Add(m_tbGPU);
            Canvas_Main.Children.Add(m_tbCFan);
            Canvas_Main.Children.Add(m_tbSFan);
            Canvas_Main.Children.Add(m_tbDRAM);
            Canvas_Main.Children.Add(m_tbUSB2);
            Canvas_Main.Children.Add(m_tbUSB3);
            Canvas_Main.Children.Add(m_tbPS2);
            Canvas_Main.Children.Add(m_tbX16);
            Canvas_Main.Children.Add(m_tbX1);
            Canvas_Main.Children.Add(m_tbHDD);
            Canvas_Main.Children.Add(m_tbSSD);

            // Get machine architecture
            if (IsX64)
            {
                // On a 64-bit OS the values are read from the Wow6432Node branch, which holds the
                // 32-bit view of SOFTWARE.
                m_regPath = "SOFTWARE\\Wow6432Node\\PELRAVEL\\ECO Meter";
            }
            else
            {
                m_regPath = "SOFTWARE\\PELRAVEL\\ECO Meter";
            }

            // Create run thread
            if (m_runThread == null || !m_runThread.IsAlive)
            {
                // The thread is created as a foreground thread, so every shutdown path here clears
                // m_runThread and calls Environment.Exit rather than waiting for the loop to end.
                m_runThread = new Thread(this.RunThread);
                m_runThread.Start();
            }
        }

        /* Delegate function */
        private delegate void UpdateUI();

        /* Set start position */
        private void SetStartPosition() {
            // Check if start up and sourse is center and bottom
            if (IsStart) {
                // AppliedDPI is the user's DPI setting; 96 corresponds to 100% scaling. If the key
                // is absent, appliedDPI stays 0.
                int appliedDPI = 0;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop\WindowMetrics", false);
                if (key != null) {
                    string value = key.GetValue("AppliedDPI").ToString();
                    appliedDPI = Convert.ToInt16(value);
                }
                // WorkingArea is the screen minus the taskbar, in physical pixels; dividing by
                // scale converts it to WPF device-independent units. For example, AppliedDPI 144
                // gives scale 144 / 0.96 / 100 = 1.5, so a 1920×1040 working area becomes right
                // 1280 and bottom 693, and the window is placed with its bottom-right corner
                // there.
                Rectangle area = System.Windows.Forms.SystemInformation.WorkingArea;
                double scale = (appliedDPI / 0.96 ) / 100;
                int bottom = (int)(area.Bottom / scale);
                int right = (int)(area.Right / scale);
                this.Top = bottom - this.Height;
                this.Left = right - this.Width;
                // Runs inside the first UpdateInfo, after the window height has been set, so the
                // bottom-right anchoring uses the real height.
                IsStart = false;
            }
        }

        /* Get key value from registry */
        private void RunThread() {
            // Each pass compares the thread that is running with m_runThread; setting the field to
            // null or to another thread ends the loop after the current pass, including its
            // blocking Dispatcher.Invoke and one-second sleep.
            Thread currentThread = Thread.CurrentThread;

            // Main loop
            while (currentThread == m_runThread) {
                // Get key value from registry
                RegistryKey rk = null;
                try {
                    // If the key is missing, OpenSubKey returns null, the first GetValue throws,
                    // and the empty catch leaves every field with its value from the previous pass
                    // (null before the first success). A value that is not a string makes its cast
                    // throw, and the fields after it in this block are skipped for that pass.
                    rk = Registry.LocalMachine.OpenSubKey(m_regPath);
                    
                    // Main
                    // CPU
                    string regValue = (string)rk.GetValue("CPU", "0");
                    // Registry strings can carry an embedded NUL; everything from the first one is
                    // dropped, so "12.50\0\0" becomes "12.50".
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_cpuPower = regValue;
                    // Turns a decimal comma into a dot, e.g. "12,50" to "12.50", so a zero reading
                    // written as "0,00" still equals the "0.00" that UpdateInfo tests. A missing
                    // value falls back to "0", which does not equal "0.00", so its row stays
                    // visible.
                    m_cpuPower = m_cpuPower.Replace(",", ".");

                    // GPU
                    regValue = (string)rk.GetValue("GPU", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_gpuPower = regValue;
                    m_gpuPower = m_gpuPower.Replace(",", ".");

                    // CPU FAN
                    regValue = (string)rk.GetValue("CPUFAN", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_cfanPower = regValue;
                    m_cfanPower = m_cfanPower.Replace(",", ".");

                    // SYS FAN
                    regValue = (string)rk.GetValue("SYSFAN", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_sfanPower = regValue;
                    m_sfanPower = m_sfanPower.Replace(",", ".");

                    // DDR
                    regValue = (string)rk.GetValue("DDR", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_dramPower = regValue;
                    m_dramPower = m_dramPower.Replace(",", ".");

                    // USB2
                    regValue = (string)rk.GetValue("USB2", "0");
                    // Same trim and comma rule as the CPU value above; an unreadable value leaves
                    // only this and later fields stale.
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_usb2Power = regValue;
                    m_usb2Power = m_usb2Power.Replace(",", ".");

                    // USB3
                    regValue = (string)rk.GetValue("USB3", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_usb3Power = regValue;
                    m_usb3Power = m_usb3Power.Replace(",", ".");

                    // PS2
                    regValue = (string)rk.GetValue("PS2", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_ps2Power = regValue;
                    m_ps2Power = m_ps2Power.Replace(",", ".");

                    // X16
                    regValue = (string)rk.GetValue("X16", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_x16Power = regValue;
                    m_x16Power = m_x16Power.Replace(",", ".");

                    // X1
                    regValue = (string)rk.GetValue("X1", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_x1Power = regValue;
                    m_x1Power = m_x1Power.Replace(",", ".");

                    // HDD
                    regValue = (string)rk.GetValue("HDD", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_hddPower = regValue;
                    m_hddPower = m_hddPower.Replace(",", ".");

                    // SSD
                    regValue = (string)rk.GetValue("SSD", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_ssdPower = regValue;
                    m_ssdPower = m_ssdPower.Replace(",", ".");

                    // Total
                    regValue = (string)rk.GetValue("TOTAL", "0");
                    // TOTAL and MINTOTAL go to the line area's two readouts; they are never
                    // compared with "0.00".
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_totalPower = regValue;
                    m_totalPower = m_totalPower.Replace(",", ".");

                    // Min Total
                    regValue = (string)rk.GetValue("MINTOTAL", "0");
                    if (regValue.IndexOf("\0") > -1) {
                        regValue = regValue.Substring(0, regValue.IndexOf("\0"));
                    }
                    m_minTotalPower = regValue;
                    m_minTotalPower = m_minTotalPower.Replace(",", ".");
                }
                catch {
                }
                finally {
                    // The key is opened anew each pass, so its handle is released each pass.
                    if (rk != null) {
                        rk.Close();
                    }
                }

                // Invoke UI thread to update UI
                Dispatcher.Invoke(new UpdateUI(this.UpdateInfo));

                // Sleep 1 second
                Thread.Sleep(1000);
            }
        }
        
         /* Update UI */
        public void UpdateInfo() {
            // Layout starts at 43, just below the 37-pixel title image. For example, with CPU, GPU
            // and DRAM the only rows shown, three rows give 43 + 78 = 121, and the window height
            // becomes 288.
            m_positionY = 43;

            // CPU
            m_tbCPU.Item_Value.Text = m_cpuPower + " Watts";
            Canvas.SetLeft(m_tbCPU, 16);
            Canvas.SetTop(m_tbCPU, m_positionY);
            m_tbCPU.Visibility = Visibility.Visible;
            m_positionY += 26;

            // GPU
            if ( m_x16Power == "0.00") {
                m_tbGPU.Item_Value.Text = m_gpuPower + " Watts";
                Canvas.SetLeft(m_tbGPU, 16);
                Canvas.SetTop(m_tbGPU, m_positionY);
                m_tbGPU.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbGPU.Visibility = Visibility.Collapsed;
            }            

            // CPU FAN
            if (m_cfanPower != "0.00") {
                m_tbCFan.Item_Value.Text = m_cfanPower + " Watts";
                Canvas.SetLeft(m_tbCFan, 16);
                Canvas.SetTop(m_tbCFan, m_positionY);
                m_tbCFan.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbCFan.Visibility = Visibility.Collapsed;                
            }            

            // System FAN
            if (m_sfanPower != "0.00") {
                m_tbSFan.Item_Value.Text = m_sfanPower + " Watts";
                Canvas.SetLeft(m_tbSFan, 16);
                Canvas.SetTop(m_tbSFan, m_positionY);
                m_tbSFan.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbSFan.Visibility = Visibility.Collapsed;
            }
            
            // DDR
            m_tbDRAM.Item_Value.Text = m_dramPower + " Watts";
            Canvas.SetLeft(m_tbDRAM, 16);
            Canvas.SetTop(m_tbDRAM, m_positionY);
            m_tbDRAM.Visibility = Visibility.Visible;
            m_positionY += 26;
            
            // USB 2.0
            if (m_usb2Power != "0.00") {
                m_tbUSB2.Item_Value.Text = m_usb2Power + " Watts";
                Canvas.SetLeft(m_tbUSB2, 16);
                Canvas.SetTop(m_tbUSB2, m_positionY);
                m_tbUSB2.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbUSB2.Visibility = Visibility.Collapsed;
            }

            // USB 3.0
            if (m_usb3Power != "0.00") {
                m_tbUSB3.Item_Value.Text = m_usb3Power + " Watts";
                Canvas.SetLeft(m_tbUSB3, 16);
                Canvas.SetTop(m_tbUSB3, m_positionY);
                m_tbUSB3.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbUSB3.Visibility = Visibility.Collapsed;
            }

            // PS2
            if (m_ps2Power != "0.00") {
                m_tbPS2.Item_Value.Text = m_ps2Power + " Watts";
                Canvas.SetLeft(m_tbPS2, 16);
                Canvas.SetTop(m_tbPS2, m_positionY);
                m_tbPS2.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbPS2.Visibility = Visibility.Collapsed;
            }

            // PCIe x16
            if (m_x16Power != "0.00") {
                m_tbX16.Item_Value.Text = m_x16Power + " Watts";
                Canvas.SetLeft(m_tbX16, 16);
                Canvas.SetTop(m_tbX16, m_positionY);
                m_tbX16.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbX16.Visibility = Visibility.Collapsed;
            }

            // PCIe x1
            if (m_x1Power != "0.00") {
                m_tbX1.Item_Value.Text = m_x1Power + " Watts";
                Canvas.SetLeft(m_tbX1, 16);
                Canvas.SetTop(m_tbX1, m_positionY);
                m_tbX1.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbX1.Visibility = Visibility.Collapsed;
            }

            // HDD
            if (m_hddPower != "0.00") {
                m_tbHDD.Item_Value.Text = m_hddPower + " Watts";
                Canvas.SetLeft(m_tbHDD, 16);
                Canvas.SetTop(m_tbHDD, m_positionY);
                m_tbHDD.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbHDD.Visibility = Visibility.Collapsed;
            }

            // SSD
            if (m_ssdPower != "0.00") {
                m_tbSSD.Item_Value.Text = m_ssdPower + " Watts";
                Canvas.SetLeft(m_tbSSD, 16);
                Canvas.SetTop(m_tbSSD, m_positionY);
                m_tbSSD.Visibility = Visibility.Visible;
                m_positionY += 26;
            }
            else {
                m_tbSSD.Visibility = Visibility.Collapsed;
            }

            // Total line
            Canvas.SetTop(m_lineArea, m_positionY + 6);
            // The totals are written into the Item_Name fields of the line area's items, and
            // SetUnitPosition runs after both texts change on every pass.
            m_lineArea.m_tbTOTAL_value.Item_Name.Text = m_totalPower;
            m_lineArea.m_tbMINTOTAL_value.Item_Name.Text = m_minTotalPower;
            m_lineArea.SetUnitPosition();

            // Info green line
            Canvas.SetTop(greenline, m_positionY + 75);
            
            // Info text
            Canvas.SetTop(m_rtbInfo, m_positionY + 80);
            // The 5-pixel strip at +156 ends at +161, inside the +167 window height.
            Canvas.SetTop(bg_bottom, m_positionY + 156);

            // Set size
            this.Height = m_positionY + 167;
            // The main background starts at 37, so height minus 48 ends 11 pixels above the window
            // bottom; with all eleven possible rows, m_positionY is 329, the height is 496 and the
            // background is 448.
            bg_main.Height = this.Height - 48;

            // Set window start position
            SetStartPosition();
        }

        /* Get OS information */
        private void GetInfo() {
            string result = string.Empty;
            string product = string.Empty;
            string version = string.Empty;
            int pos = -1;
            int pos2 = -1;

            // Get MB
            SelectQuery query = new SelectQuery("Win32_BaseBoard");
            // Each WMI query below loops over every returned instance, so when there are several,
            // the last instance's values are the ones kept.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection queryCollection = searcher.Get();
            foreach (ManagementObject m in queryCollection) {
                product = m["Product"].ToString();
                m_Market = product;
                // The identifier is taken from between the first "(" and first ")". For example,
                // "BOARD (ABCDEFGH)" gives "ABCDEFGH" and then "ABCDEFG". Text of fewer than seven
                // characters inside the parentheses makes Substring throw, and nothing here
                // catches it.
                pos = product.IndexOf("(");
                pos2 = product.IndexOf(")");
                if (pos >= 0) {
                    product = product.Substring(pos + 1, pos2 - pos - 1);
                    result = product.Substring(0,7);
                }
                version = m["Version"].ToString();
                // m_PCB is the baseboard Version with its final character removed.
                m_PCB = version.Substring(0, version.Length - 1);
            }
            // An empty result means no parentheses were found; "Unknow" then fails both platform
            // checks in the constructor.
            m_MB = result == string.Empty ? "Unknow" : result;

            //Get OS Information
            query = new SelectQuery("Win32_OperatingSystem");
            searcher = new ManagementObjectSearcher(query);
            queryCollection = searcher.Get();
            string osType = string.Empty;
            string osBuild = string.Empty;
            foreach (ManagementObject m in queryCollection) {
                // OSArchitecture text such as "64-bit"; the product variable is reused, and the
                // "64" test below reads this value.
                product = m["OSArchitecture"].ToString();  //32-bit or 64-bit
                version = m["Version"].ToString();
                // Only the major version and the single character after its first dot are kept;
                // "6.1.7601" gives "6" and "1", and "10.0.19045" gives "10" and "0".
                osType = version.Substring(0, version.IndexOf("."));
                osBuild = version.Substring(version.IndexOf(".") + 1, 1);
            }

            // Check OS version
            if (osType == "5" && osBuild == "1") {
                m_OS = "WindowsXP ";
            }
            if (osType == "6" && osBuild == "1") {
                m_OS = "Windows 7 ";
            }
            if (osType == "6" && osBuild == "2") {
                m_OS = "Windows 8 ";
            }
            if (osType == "6" && osBuild == "3") {
                m_OS = "Windows 8.1 ";
            }
            if (osType == "10" && osBuild == "0") {
                m_OS = "Windows 10 ";
            }

            // If no name above matched, m_OS is still null, and appending to it yields just
            // "64-bit" or "32-bit".
            if (product.IndexOf("64") >= 0) {    //64-bit
                m_OS += "64-bit";
                IsX64 = true;
            }
            else {
                m_OS += "32-bit";                //32-bit
                IsX64 = false;
            }

            // Get BIOS version
            query = new SelectQuery("Win32_BIOS");
            searcher = new ManagementObjectSearcher(query);
            queryCollection = searcher.Get();
            foreach (ManagementObject m in queryCollection) {
                // Shown in the info text as the board BIOS version.
                m_MBV = m["SMBIOSBIOSVersion"].ToString();
            }

            // Get VGA
            query = new SelectQuery("Win32_VideoController");
            searcher = new ManagementObjectSearcher(query);
            queryCollection = searcher.Get();
            foreach (ManagementObject m in queryCollection) {
                // After this loop the video BIOS version is read from the ini file through inip,
                // which the constructor created before calling GetInfo.
                m_VGA = m["Caption"].ToString();
            }

            // Get VGA BIOS version
            m_VGAV = inip.getKeyValue("VGA", "BIOSVer", "UNKNOWN");
        }

        /* Initial system tray */
        private void InitialTray() {
            // A WinForms tray icon is used from WPF; the icon file is opened by a relative path,
            // which resolves against the current working directory.
            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            this.notifyIcon.Text = "PELRAVEL ECO Meter";
            this.notifyIcon.Icon = new Icon("ECO Meter.ico");
            this.notifyIcon.Visible = true;
            // Double-clicking the tray icon makes the window visible again after the minimise
            // button has collapsed it.
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            System.Windows.Forms.MenuItem exit = new System.Windows.Forms.MenuItem("exit");
            exit.Click += new EventHandler(exit_Click);
            System.Windows.Forms.MenuItem[] children = new System.Windows.Forms.MenuItem[] { exit };
            // The context menu holds a single "exit" item.
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(children);
        }

        /* MouseRight click to close */
        private void exit_Click(object sender, EventArgs e) {
            // Clears the loop's stop flag, disposes the icon so it is removed from the
            // notification area, then ends the process.
            m_runThread = null;
            notifyIcon.Dispose();
            System.Environment.Exit(0);
        }

        /* MouseDoubleClick to open */
        private void notifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            // Only visibility changes; position and Topmost stay as they were.
            this.Visibility = Visibility.Visible;
        }

        /* Close button click */
        private void m_close_Click(object sender, RoutedEventArgs e) {
            // Same shutdown steps as the tray exit, with the icon disposed first.
            notifyIcon.Dispose();
            m_runThread = null;
            System.Environment.Exit(0);
        }

        /* Info button click */
        private void m_info_Click(object sender, RoutedEventArgs e) {
            // The dialog is centred over this window, using the application's main window position
            // together with this window's size.
            InfoWindow infoWindow = new InfoWindow();
            infoWindow.Left = Application.Current.MainWindow.Left + this.Width / 2 - infoWindow.Width / 2;
            infoWindow.Top = Application.Current.MainWindow.Top + this.Height / 2 - infoWindow.Height / 2;
            // When pinned, the pin handler is called once to unpin before the modal dialog and
            // once after to pin again, so this window is not topmost while the dialog is open.
            // Null arguments work because the handler does not read sender or e.
            if (this.Topmost) {
                m_pin_MouseLeftButtonDown(null, null);
                infoWindow.ShowDialog();
                m_pin_MouseLeftButtonDown(null, null);
            }
            else {
                infoWindow.ShowDialog();
            }
        }

        /* Min button click */
        private void m_min_Click(object sender, RoutedEventArgs e) {
            // The window is collapsed rather than minimised, so it leaves no taskbar button; the
            // tray double-click or a WM_SHOWAPP broadcast restores it.
            this.Visibility = Visibility.Collapsed;
        }

        /* Pin button click */
        private void m_pin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Topmost is read from IsPress after the background change, so it takes whatever state
            // SetBackground leaves the button in.
            if (m_pin.IsPress) {
                m_pin.SetBackground("default");
            }
            else {
                m_pin.SetBackground("down");
            }
            Topmost = m_pin.IsPress;
        }

        /* Title drag */
        private void bg_top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // DragMove needs the left mouse button to be down, which holds inside this
            // MouseLeftButtonDown handler.
            this.DragMove();
        }

        // Close by windows on windows cutdown down.
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e) {            
            // Any close request, including one from the OS, ends the process here with the same
            // shutdown steps as the close button.
            m_runThread = null;
            notifyIcon.Dispose();
            System.Environment.Exit(0);
        }

        // Windows SourceInitialized handler
        private void Window_SourceInitialized_1(object sender, EventArgs e) {
            HwndSource hwndSource = HwndSource.FromVisual((System.Windows.Media.Visual)sender) as HwndSource;
            // The window handle exists from SourceInitialized on, so the hook is attached here to
            // let WndProc see raw Win32 messages.
            hwndSource.AddHook(new HwndSourceHook(WndProc));
        }

        // Windows message handler
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            // handled is never set and zero is returned, so WPF still processes every message
            // normally after this check.
            if (msg == WM_POWERBROADCAST) {
                PowerBroadcast(wParam, lParam);
            }
            // Sent by a second launch through the HWND_BROADCAST post in the constructor.
            if (msg == WM_SHOWAPP) {
                this.Visibility = Visibility.Visible;
            }
            return IntPtr.Zero;
        }

        // Power broadcast
        public void PowerBroadcast(IntPtr wParam, IntPtr lParam) {
            // wParam carries the PBT_ event code; the case label casts the uint constant to int so
            // that it matches this value.
            int wID = (int)wParam;
            switch (wID) {
                case (int)PBT_APMSUSPEND:
                    break;
                default:
                    break;
            }
        }



    }
}
