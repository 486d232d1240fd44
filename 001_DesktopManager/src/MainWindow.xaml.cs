/*
 * Runs a full-screen desktop shell window. The constructor loads preferences, copies bundled
 * images and music into the user's Pictures and Music folders, wires the button commands, builds
 * desktop menus from XML under the user's Documents folder, and starts a worker that keeps
 * swapping a random picture into view. A hook on the window's native handle answers the
 * maximize-size message, so a maximized window fits the work area of the nearest monitor. Launched
 * external programs are re-parented into the window, tracked in ProcessList, and closed or killed
 * on exit. Theme colours are saved in Settings and written straight into shared gradient brush
 * resources, and the drag handlers either swap Content, Background and Command between two buttons
 * or reorder the children of afficheur.
 */
#region Framework Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

using Microsoft.Win32;

using BusinessLogic;

using DesktopManager.Bases.BasesCommand;
using DesktopManager.Hmi;
using DesktopManager.Hmi.Main;
using DesktopManager.Properties;

using LoggingTools;
using LoggingTools.Logger;
using LicencingService;

using RssFluxWindow;

#endregion

namespace DesktopManager
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, IMainWindow
    {

        #region [Fields]

        /// <summary>
        /// Message code passed as dWMessage to SHAppBarMessage.
        /// </summary>
        private const int ABM_GETTASKBARPOS = 5;
        /// <summary>
        /// SWP_* values are OR-ed into the uFlags argument of SetWindowPos. For example, 4 | 16 =
        /// 20 keeps the z-order and does not activate the moved window.
        /// </summary>
        private const int SWP_NOZORDER = 4;
        private const int SWP_NOACTIVATE = 16;

        /// <summary>
        /// GWL_STYLE selects the style word for GetWindowLong/SetWindowLong, and WS_CAPTION and
        /// WS_THICKFRAME are bit masks inside that word.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0xC00000; //WS_BORDER or WS_DLGFRAME  
        private const int WS_THICKFRAME = 0x40000;

        /// <summary>
        /// Assigned only after Init succeeds in the constructor. If Init throws first, the field
        /// stays null.
        /// </summary>
        public static MainWindow Instance;
        /// <summary>
        /// Holds the most recent RSS window opened by ButtonBtnActu_Click. Each click replaces the
        /// reference with a new window.
        /// </summary>
        private RssFluxView view;
        #endregion

        /// <summary>
        /// Read by MainWindow_Closing. While it is false every close request is cancelled, so only
        /// Close_Click, which sets it to true before calling Close, can shut the window.
        /// </summary>
        private bool _canClose = false;

        /// <summary>
        /// Sequential layout of two ints, matching the native point that MINMAXINFO is made of.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// processing is true between a left press and its release or drop on the panel, and
        /// sp_PreviewMouseMove starts a drag only while it is set. currentPoint is the press
        /// position relative to afficheur and is the origin for the drag-distance test.
        /// </summary>
        bool processing = false;
        Point currentPoint = new Point();

        /// <summary>
        /// As a class it is marshalled to GetMonitorInfo as a pointer. cbSize starts at the
        /// marshalled size of this layout, which the native call checks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }
        /// <summary>
        /// Four ints in native order. Pack = 0 keeps default packing, equality compares all four
        /// fields, and Empty is the all-zero rectangle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct RECT
        {
            public static readonly RECT Empty = new RECT();
            public int left;
            public int top;
            public int right;
            public int bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            public int Width => Math.Abs(this.right - this.left);  // Abs needed for BIDI OS        
            /// <summary>
            /// Unlike Width, Height has no Abs, so a rectangle with bottom above top gives a
            /// negative height. For example, top 50 and bottom 20 give -30.
            /// </summary>
            public int Height => this.bottom - this.top;

            /// <summary>
            /// True when either dimension is zero or inverted. For example, (0, 0, 0, 50) is empty
            /// because left &gt;= right.
            /// </summary>
            public bool IsEmpty => this.left >= this.right || this.top >= this.bottom;

            public override string ToString()
            {
                // Uses the == operator, so any rectangle whose four fields are all zero prints as
                // the empty form.
                if (this == Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + this.left + " / top : " + this.top + " / right : " + this.right + " / bottom : " + this.bottom + " }";
            }

            public override bool Equals(object obj)
            {
                // Boxed values of any other type, and null, compare as unequal.
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }
            /// <summary>
            /// Sums the four fields, so different rectangles with the same total share a hash. For
            /// example, (1,2,3,4) and (4,3,2,1) both give 10.
            /// </summary>
            public override int GetHashCode() => this.left.GetHashCode() + this.top.GetHashCode() + this.right.GetHashCode() + this.bottom.GetHashCode();
            public static bool operator ==(RECT rect1, RECT rect2) => (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            public static bool operator !=(RECT rect1, RECT rect2) => !(rect1 == rect2);
        }
        /// <summary>
        /// Uses the nested Rect struct instead of RECT and adds a fixed 32-char device name for the
        /// HandleRef overload of GetMonitorInfo. cbSize has no initializer, so it is zero until a
        /// caller sets it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MonitorInfoEx
        {
            /// <summary> The size, in bytes, of the structure. </summary>
            public int cbSize;

            /// <summary> A RECT structure that specifies the display monitor rectangle, expressed in virtual-screen coordinates. </summary>
            public Rect rcMonitor;

            /// <summary> A RECT structure that specifies the work area rectangle of the display monitor that can be used by applications, expressed in virtual-screen coordinates. </summary>
            public Rect rcWork;

            /// <summary> A set of flags that represent attributes of the display monitor. </summary>
            public int dwFlags;

            /// <summary> A string that specifies the device name of the monitor being used. </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szDevice;
        }

        /// <summary>
        /// Layout of the appbar structure exchanged with SHAppBarMessage. rc is where the shell
        /// reports a rectangle back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        /// <summary>
        /// The structure is passed by ref so the shell can write results into it.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern IntPtr SHAppBarMessage(int dWMessage, ref APPBARDATA pData);

        /// <summary>
        /// Fills lpRect with the window's bounds in screen coordinates. SetLastError lets
        /// Marshal.GetLastWin32Error read the failure code.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// Writes a 32-bit window value, such as the style word selected by GWL_STYLE.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Static overload that makes hWnd a child of hWndParent. The instance SetParent(String)
        /// below is a different method, told apart only by its parameters.
        /// </summary>
        [DllImport("user32")]
        static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);

        /// <summary>
        /// Moves and resizes a window. The SWP_* flags decide whether z-order and activation
        /// change.
        /// </summary>
        [DllImport("user32")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
           int X, int Y, int cx, int cy, int uFlags);

        /// <summary>
        /// Used by WmGetMinMaxInfo to fill rcMonitor and rcWork for a monitor handle.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(
        IntPtr hmonitor,    // handle to display monitor
         MONITORINFO info     // display monitor information
        );

        /// <summary>
        /// Returns the monitor that holds the window. dwFlags decides the result when the window
        /// lies on no monitor.
        /// </summary>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr MonitorFromWindow(
            IntPtr hwnd, // handle to window
            int dwFlags  // determine return value
        );

        /// <summary>
        /// Same native entry point as the overload above, bound to the larger MonitorInfoEx layout.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetMonitorInfo")]
        public static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out]MonitorInfoEx monitorInfo);

        [DllImport("shell32")]
        public static extern long ShellExecute(int hwnd, string cmd, string file, string param1, string param2, int swmode);

        #region [Init]

        /// <summary>
        /// Order matters here. InitializeComponent must run first so FindResource and the named
        /// buttons exist. GlobalColorBrush3 is set to Goldenrod, replaced by Chartreuse after Init,
        /// and finally by the saved ForeColor in ConfigureStyleIndependantOfResource, so the stored
        /// preference is what the user sees.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Captures the view model that XAML put in DataContext, or null if there is none. Init
            // later replaces DataContext with a new MainVM but does not update this property, so
            // col1_PreviewMouseLeftButtonDown keeps using the earlier instance.
            DataContextMainView = DataContext as MainWindowViewModel;

            // Changes the shared resource brush in place, so every element bound to it changes
            // colour. FindResource throws if the key is absent.
            var brush = FindResource("GlobalColorBrush3") as SolidColorBrush;

            brush.Color = Colors.Goldenrod;

            // Static call made before any files are copied and before Init builds the view model.
            MainWindowViewModel.PreInitializedUserPreferences();

            // Both copies share one try block. If the image copy throws, for example because
            // Resources\Images is missing, the music copy is skipped too and only a stack trace
            // reaches the console.
            try
            {
                ExtractFilesImageFromResources();

                ExtractFilesMusicFromResources();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }

            // The static initializer runs before the instance is built. One ExtendedClass instance
            // then serves the MouseEnter events of all six buttons.
            ExtendedClass.Initialized();
            var extended = new ExtendedClass(this);
            Btn1.MouseEnter += extended.MouseEnterButton;
            Btn2.MouseEnter += extended.MouseEnterButton;
            Btn3.MouseEnter += extended.MouseEnterButton;
            Btn4.MouseEnter += extended.MouseEnterButton;
            Btn5.MouseEnter += extended.MouseEnterButton;
            Btn6.MouseEnter += extended.MouseEnterButton;

            // One failure in Init aborts the remaining steps. Instance stays unset, the colours
            // are not applied, and the error is shown through MessageLogger.
            try
            {
                Init();

                Instance = this;

                RefreshColor3(Colors.Chartreuse);

                RefreshColor(Colors.Chartreuse);

                ConfigureStyleIndependantOfResource();
            }
            catch (Exception exp)
            {
                MessageLogger.Display(exp.Message, exp.StackTrace);
            }
        }

        /// <summary>
        /// The user's Documents folder plus \GenuisDatas. Init, InitMenuDesktops and
        /// ScreenMenuItems build their configuration paths by appending \Configuration\ to it, the
        /// same way configurationDir does.
        /// </summary>
        public static String GenuisDesktopFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\GenuisDatas";
        protected static string configurationDir = GenuisDesktopFolder + @"\Configuration\";

        /// <summary>
        /// A single shared converter. It parses the hex ARGB string into the static GlobalColor
        /// brush once, when the type is first used.
        /// </summary>
        private static BrushConverter BrushConverters = new BrushConverter();
        public static Brush GlobalColor = (Brush)BrushConverters.ConvertFromString("#FFB4AFAF");

        #region [Handle Windows Message Style ]

        /// <summary>
        /// Attaches WindowProc to the window's HwndSource once the native handle exists, so the
        /// window receives the maximize-size messages.
        /// </summary>
        private void win_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(handle).AddHook(new System.Windows.Interop.HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Also adds the hook. Each AddHook call registers another delegate, and since WindowProc
        /// writes the same values each time, a repeated call gives the same result.
        /// </summary>
        public override void OnApplyTemplate()
        {
            IntPtr handle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(handle).AddHook(new System.Windows.Interop.HwndSourceHook(WindowProc));
        }

        #endregion

        #endregion

        #region [Hooks]

        /// <summary>
        /// Handles only message 0x0024, the Windows request for maximum size and position. Setting
        /// handled keeps default processing from overriding the new values, while every other
        /// message passes through with handled left false.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {

                case 0x0024:
                    {
                        WmGetMinMaxInfo(hwnd, lParam);
                        handled = true;
                    }
                    break;
            }

            return (IntPtr)0;
        }

        /// <summary>
        /// Copies MINMAXINFO out of lParam, replaces the maximized position and size with the
        /// nearest monitor's work area, and writes it back. For example, a monitor at
        /// (1920,0,3840,1080) with work area (1920,0,3840,1040) gives position (0,0) relative to
        /// that monitor and size 1920x1040, which keeps the taskbar visible.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // If no monitor handle comes back, the structure is written back unchanged.
            if (monitor != System.IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Without this copy back into the caller's buffer, the edits would stay in the managed
            // copy and the window would maximize to the default size.
            Marshal.StructureToPtr(mmi, lParam, true);
        }
        #endregion

        /// <summary>
        /// Maximizing after load makes WmGetMinMaxInfo clamp the window to the work area, on top of
        /// the explicit sizes Init set.
        /// </summary>
        private void win_Loaded(object sender, RoutedEventArgs e)
        {
            win.WindowState = WindowState.Maximized;
        }

        #region [Fields]

        /// <summary>
        /// mainVM is created in Init and becomes the DataContext. dataContextMainView holds the
        /// view model that XAML supplied before that.
        /// </summary>
        private MainWindowViewModel mainVM;
        private MainWindowViewModel dataContextMainView;

        public MainWindowViewModel MainVM { get => mainVM; set => mainVM = value; }
        public MainWindowViewModel DataContextMainView { get => dataContextMainView; set => dataContextMainView = value; }

        /// <summary>
        /// Explicit interface member that forwards to the window's own DataContext.
        /// </summary>
        object IMainWindow.DataContext { get => DataContext; set => DataContext = value; }

        /// <summary>
        /// The five native points in their required order. Only ptMaxSize and ptMaxPosition are
        /// changed here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO

        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;

        };

        /// <summary>
        /// Same four ints as RECT under different names, used by MonitorInfoEx. Inside this class
        /// the name Rect refers to this struct, not System.Windows.Rect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public Int32 Left;
            public Int32 Top;
            public Int32 Right;
            public Int32 Bottom;
        }

        #endregion

        #region [ResizeNotepadWindow]

        /// <summary>
        /// Keeps the process window's current size and moves it to (100,100). For example, r =
        /// (50,60,850,660) gives SetWindowPos(..., 100, 100, 800, 600). Once the window has been
        /// re-parented, the coordinates are relative to the parent's client area.
        /// </summary>
        private void ResizeNotepadWindow(Process p)
        {

            try
            {
                if (p == null)
                    return;

                // Retrieve the Window info
                RECT r = new RECT();
                // If the call fails, r stays all zero and the window gets zero width and height.
                // Exceptions, such as reading MainWindowHandle of a process that has exited, are
                // caught and written to the console.
                GetWindowRect(p.MainWindowHandle, ref r);

                // Resize the window
                SetWindowPos(p.MainWindowHandle, IntPtr.Zero,
                    100, 100, r.right - r.left, r.bottom - r.top, SWP_NOZORDER | SWP_NOACTIVATE);

            }
            catch (Exception exp)
            {

                Console.WriteLine(exp.StackTrace);

            }
        }

        /// <summary>
        /// Works on the static currentProcess. It places that window at the origin and casts
        /// stackPanel's requested Width and Height to ints for the new size.
        /// </summary>
        private void ResizeNotepadWindow()
        {

            try
            {
                if (currentProcess == null)
                    return;

                // Resize the window
                SetWindowPos(currentProcess.MainWindowHandle, IntPtr.Zero,
                    0, 0, (int)stackPanel.Width, (int)stackPanel.Height, SWP_NOZORDER | SWP_NOACTIVATE);

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region [OnRender]

        /// <summary>
        /// Every measure pass moves the hosted process window again. While currentProcess is null,
        /// ResizeNotepadWindow returns at once.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {

            var size = base.MeasureOverride(availableSize);
            ResizeNotepadWindow(currentProcess);

            return size;
        }

        #endregion

        /// <summary>
        /// Created lazily by the getter. Setting null is allowed, and the next read then creates a
        /// new empty list.
        /// </summary>
        protected List<Process> processListe;

        public List<Process> ProcessList
        {
            get
            {
                if (processListe == null)
                    processListe = new List<Process>();

                return processListe;
            }
            set
            {
                processListe = value;

            }
        }

        #region [SetParent]
        /// <summary>
        /// Static, so every MainWindow instance shares it. It holds only the last launched process,
        /// while ProcessList keeps all of them.
        /// </summary>
        static Process currentProcess;

        /// <summary>
        /// Starts the program, then blocks the calling UI thread for up to 4000 ms waiting for
        /// input idle plus a further 1000 ms. It then records the process, makes its main window a
        /// child of the HwndSource hosting stackPanel, and moves it. Process.Start may return null
        /// when no new process is started, and the resulting exception lands in the silent outer
        /// catch.
        /// </summary>
        public void SetParent(String processName)
        {

            try
            {
                ProcessStartInfo processInfo = new ProcessStartInfo(processName);
                currentProcess = Process.Start(processInfo);
                // MainWindowHandle is zero until the process has a main window, so the waits come
                // before the handle is read.
                currentProcess.WaitForInputIdle(4000);

                Thread.Sleep(1000);

                ProcessList.Add(currentProcess);

                // FromVisual returns null when stackPanel is not connected to a presentation
                // source. The Handle read then throws into the inner catch, and the resize still
                // runs.
                HwndSource hwndSource = PresentationSource.FromVisual(stackPanel) as HwndSource;

                try
                {
                    SetParent(currentProcess.MainWindowHandle, hwndSource.Handle);
                }
                catch (NotSupportedException)
                {

                }
                catch (Exception)
                {

                }

                ResizeNotepadWindow(currentProcess);
            }
            catch (NotSupportedException)
            {

            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region [Background Thread for Images ]

        /// <summary>
        /// Runs on a worker thread and never exits, so the worker lives as long as the process.
        /// Every 2000 ms it queues one UpdateImage pass to the dispatcher.
        /// </summary>
        private void workerImages_DoWork(object sender, DoWorkEventArgs e)
        {

            while(true)
            {
                UpdateImage();
                Thread.Sleep(2000);
            }
        }
        #endregion

        /// <summary>
        /// Copies each top-level file of Resources\Music under the application folder into the
        /// user's Music folder. Files that already exist are never overwritten, subfolders are
        /// ignored, and a missing source folder means nothing is copied.
        /// </summary>
        private void ExtractFilesMusicFromResources()
        {

            try
            {
                String myMusic = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

                if (Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Music"))
                {
                    var dirPath = Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Music");

                    foreach (var item in dirPath)
                    {
                        FileInfo fileInfo = new FileInfo(item);

                        var destinationFileName = myMusic + "\\" + fileInfo.Name;

                        if (!File.Exists(destinationFileName))
                        {
                            File.Copy(fileInfo.FullName, destinationFileName);
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Same copy rule for images into Pictures, but without an existence check or a try block,
        /// so a missing Resources\Images folder throws to the constructor.
        /// </summary>
        private void ExtractFilesImageFromResources()
        {


            #region [Initialize Library of Background and images ]

            String myPictures =  Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            var dirPath = Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Images");

            foreach (var item in dirPath)
            {
                FileInfo fileInfo = new FileInfo(item);

                var destinationFileName = myPictures + "\\" + fileInfo.Name;

                if (!File.Exists(destinationFileName))
                {
                    File.Copy(fileInfo.FullName,destinationFileName);
                }
            }
   
            #endregion
        }


        #region [Initialize Processus ]

        /// <summary>
        /// Builds the view model and commands, checks the licence, sizes the window, builds menus
        /// and mosaic controls from the configuration XML, and finally starts the image worker. Any
        /// throw leaves the later steps undone.
        /// </summary>
        public void Init()
        {

            #region [Design WPF ]

            // The popup's constructor runs, but the instance is neither shown nor kept here.
            var login = new DesktopManager.Popups.LogOnDesktop(this, "Register");

            // IdDesktop is a static value shared across view models. SetInitializedData is called
            // again after ImageUrl and TextYoutube are set.
            MainVM = new MainWindowViewModel(this, DesktopManager.ViewModels.AbstractViewModel.IdDesktop, false);

            MainVM.SetInitializedData(this);
            ShowInTaskbar = false;

            // XmlResolver is null, so external DTDs and entities are not fetched. Load throws if
            // the file is missing or malformed, which ends Init and reaches the constructor's
            // catch.
            XmlDocument xmlFiles = new XmlDocument();
            xmlFiles.XmlResolver = null;
            xmlFiles.Load(string.Format("{0}{1}", System.AppDomain.CurrentDomain.BaseDirectory, @"\config\configurationfiles.xml"));

            String filename =  string.Empty; 

            MainVM.ImageUrl = new System.Uri(filename, UriKind.RelativeOrAbsolute);
            MainVM.TextYoutube = "@samplechannel";
            MainVM.SetInitializedData(this);

            // From here on, bindings resolve against MainVM. DataContextMainView still holds the
            // earlier object.
            DataContext = MainVM;

            // Each button gets a command bound to MainVM or to this window. Btn2 gets no command
            // here, only the MouseEnter handler from the constructor.
            MosaicRemoveMenuItem.Command = new DesktopManager.Commands.CommandActionDeletedDesktop(MainVM);
            BtnBackground.Command = new DesktopManager.Commands.CommandActionImage(MainVM);
            Btn1.Command = new DesktopManager.Commands.DesktopActions.CreateDesktopCommand(this);
            var sketchCommand = new DesktopManager.Commands.SketchManagerCommand();
            sketchCommand.SetInitializedData(MainVM);
            Btn3.Command = sketchCommand;
            var soundPlayerCommand = new JalvoTec.Commands.CommandSoundPlayer(false);
            soundPlayerCommand.SetInitializedData(MainVM);
            Btn4.Command = soundPlayerCommand;
            Btn5.Command = new DesktopManager.Commands.CommandActionExtractTrackCD(MainVM);
            Btn6.Command = new DesktopManager.Commands.CommandActionApp(MainVM, DesktopManager.Popups.ViewModels.AppType.StartMenu);
            // Passes the enum as an int, matching the value the command was constructed with.
            Btn6.CommandParameter = (int)DesktopManager.Popups.ViewModels.AppType.StartMenu;
            // All three colour menus share the one PanelColors collection from a single settings
            // view model.
            BackgroundColorMenuItem.ItemsSource = BorderColorMenuItem.ItemsSource = ForeColorMenuItem.ItemsSource = new DesktopManager.ComponentsView.ViewModels.Settings.SettingsScreenViewModel(this).PanelColors;

            #region [Specify license key]


            // Verify runs only when demonstration access is off. Whether it returns or throws,
            // Init carries on, because every exception is swallowed.
            try
            {
                if(!LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                LicencingService.LicencingService.Verify(KeyManagements.ReadPublicKey());
            }
            catch (Exception)
            {

               
            }

            #endregion

            // The sizes come from the work area. For example, a 1920x1040 work area gives Width
            // 1920 and Height 1020, and AvailableWidhtMosaic gets the same values.
            ResizeMode = ResizeMode.NoResize;

            Closing += MainWindow_Closing;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Reads ConfigurationFile.xml before the block below loads it again to check for
            // desktops.
            InitMenuDesktops();

            AvailableWidhtMosaic.Width = SystemParameters.WorkArea.Width;
            AvailableWidhtMosaic.Height = SystemParameters.WorkArea.Height-20;

            // Subscribing to the static SystemEvents holds a reference to this window for the life
            // of the process.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            Width = SystemParameters.WorkArea.Width;
            Height = SystemParameters.WorkArea.Height-20;

            Margin = new Thickness(0, 5, 0, 0);

            Left = 0;
            Top = 0;

            SizeToContent = SizeToContent.WidthAndHeight;

            // ShowInTaskbar was turned off at the start of Init and is turned back on only here,
            // once setup has got this far.
            ShowInTaskbar = true;

            Topmost = false;

            #endregion

            #region [Bases and initialized position of the mosaic ]

            // Reads the desktop list under GenuisDesktopFolder\Configuration. With no
            // /Desktops/Desktop nodes, one desktop is created through the view model command with
            // a null parameter.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(string.Format("{0}{1}", GenuisDesktopFolder + @"\Configuration\", "ConfigurationFile.xml"));

            XmlNodeList desktopNodes = xmlDoc.SelectNodes("/Desktops/Desktop");

            if (desktopNodes.Count == 0)
            {
                MainVM.CommandActionCreatedDesktop.Execute(null);
            }

            // The left mosaic has a fixed width of 400, the bottom bar spans the work area, and
            // each control receives this window through SetInitializedData.
            var control1 = new ControlMosaic();

            control1.Width = 400;

            control1.SetInitializedData(this);
            col1.Content = control1;

            MosaicBottom bottom = new MosaicBottom();

            bottom.Width = SystemParameters.WorkArea.Width;

            bottom.SetInitializedData(this);
            bottomContent.Content = bottom;

            mosaicDesktops.SetInitializedData(this);

            #endregion

            // The worker is started last, so the first image update is queued only after all
            // controls are wired.
            workerImages.DoWork += new DoWorkEventHandler(workerImages_DoWork);

            // Launch the backround thread
            workerImages.RunWorkerAsync();


        }



        /// <summary>
        /// Uses the primary screen size rather than the work area. For example, 1920x1080 gives a
        /// window of 1930 by 1058.4 and a mosaic of 1930 by 972.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            this.Width = SystemParameters.PrimaryScreenWidth + 10;
            this.Height = SystemParameters.PrimaryScreenHeight * 0.98;
            AvailableWidhtMosaic.Width = SystemParameters.PrimaryScreenWidth + 10;
            AvailableWidhtMosaic.Height = SystemParameters.PrimaryScreenHeight * 0.9;
        }

        #endregion

        #region [Desktop and Background Color Memorize Logic Statement ]

        /// <summary>
        /// Clears DesktopMenuItem and pairs the n-th /Desktops/Desktop node with the n-th item from
        /// ExtendedClass.ScreenMenuItems, giving that item a DesktopCommand for the node's Id. More
        /// nodes than items throws ArgumentOutOfRangeException, and a missing or non-numeric Id
        /// throws too. The error is displayed, and items added before it stay in the menu.
        /// </summary>
        public void InitMenuDesktops()
        {
            try
            {
                DesktopMenuItem.Items.Clear();

                var listeMenuItem = InitMenuDesktops2();

                var menu = new System.Windows.Controls.Menu();

                menu.Items.Add(new TextBlock() { Text = "Bureau" });

                foreach (var item in listeMenuItem)
                    menu.Items.Add(item);

                var extended = new ExtendedClass(this);
                var MenuItems = extended.ScreenMenuItems("ConfigurationFile.xml");

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(string.Format("{0}{1}", GenuisDesktopFolder + @"\Configuration\", "ConfigurationFile.xml"));

                XmlNodeList nodeList = xmlDoc.SelectNodes("/Desktops/Desktop");

                int n = 0;
                foreach (XmlNode desktopNode in nodeList)
                {
                    MenuItem item = MenuItems[n];

                    var command = new DesktopCommand(int.Parse(desktopNode.Attributes["Id"].Value));

                    command.SetInitializedData(this);

                    item.Command = command;

                    DesktopMenuItem.Items.Add(item);
                    n++;
                }

            }
            catch (Exception e1)
            {
                MessageLogger.Display(e1.Message, e1.StackTrace);
            }
        }

        /// <summary>
        /// Each call returns three new MenuItems, all named and tooltipped "Default".
        /// </summary>
        List<MenuItem> InitMenuDesktops2()
        {

            return new List<MenuItem>()
                {
                    new MenuItem{ ToolTip = "Default", Name = "Default"},
                    new MenuItem{ ToolTip = "Default", Name = "Default"},
                    new MenuItem{ ToolTip = "Default", Name = "Default"},
                };
        }

        /// <summary>
        /// A 60x60 button with a drop-enabled round style and an ImageBrush over a BitmapImage that
        /// has no source yet. FindResource throws if the style key is missing.
        /// </summary>
        private System.Windows.Controls.Button CreateButton()
        {
            Button button = new Button();
            button.AllowDrop = true;
            button.Width = 60;
            button.Height = 60;
            button.Style = FindResource("RoundIconButtonStyle") as Style;
            button.BorderThickness = new Thickness(2);
            button.HorizontalAlignment = HorizontalAlignment.Center;
            button.VerticalAlignment = VerticalAlignment.Center;
            System.Windows.Media.ImageBrush myBrush = new System.Windows.Media.ImageBrush();
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
            myBrush.ImageSource = image;

            button.Background = myBrush;

            return button;
        }

        /// <summary>
        /// Unlike InitMenuDesktops, it takes each desktop id from the item's CommandParameter text
        /// rather than from the XML. A null or non-numeric parameter throws, and the exception is
        /// displayed.
        /// </summary>
        public void RefreshMenu()
        {
            try
            {
                DesktopMenuItem.Items.Clear();

                var defaultList = InitMenuDesktops2();


                var menu = new System.Windows.Controls.Menu();

                menu.Items.Add(new TextBlock() { Text = "Bureau" });

                foreach (var item in defaultList)
                    menu.Items.Add(item);

                var extended = new ExtendedClass(this);
                var menuItems = extended.ScreenMenuItems("ConfigurationFile.xml");

                for (int i=0;i<menuItems.Count;i++)
                {
                    var command = new DesktopCommand(int.Parse(menuItems[i].CommandParameter.ToString()));

                    command.SetInitializedData(this);

                    menuItems[i].Command = command;

                    DesktopMenuItem.Items.Add(menuItems[i]);
                }

            }
            catch (Exception e1)
            {
                MessageLogger.Display(e1.Message, e1.StackTrace);
            }
        }

        /// <summary>
        /// The ".xml" is appended here, so "Layout" loads Configuration\Layout.xml. Each
        /// /ListBICs/BIC node i gets command id i+1 and the header "Bureau " plus the element name,
        /// so three nodes give ids 1, 2, 3, each headed "Bureau BIC". On error, the items built so
        /// far are returned.
        /// </summary>
        public List<MenuItem> ScreenMenuItems(string configNameFile)
        {

            var result = new List<MenuItem>();

            try
            {

                int n = 0;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(string.Format("{0}{1}.xml", GenuisDesktopFolder + @"\Configuration\", configNameFile));

                XmlNodeList nodeList = xmlDoc.SelectNodes("/ListBICs/BIC");

                int count = nodeList.Count;
                for (int i = 0; i < count; i++)
                {
                    n = i + 1;
                    var command = new DesktopCommand(n);

                    command.SetInitializedData(this);

                    result.Add(new MenuItem() { Header = "Bureau " + nodeList[i].Name, Command = command, CommandParameter = n });


                }
            }
            catch (Exception e1)
            {
                MessageLogger.Display(e1.Message, e1.StackTrace);
            }

            return result;

        }

        #endregion
        /// <summary>
        /// Cancels every close until _canClose has been set.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_canClose;
        }

        #region [Global Application Listner for SHIFTING ]

        /// <summary>
        /// Marks either Windows key as handled and leaves all other keys untouched.
        /// </summary>
        protected void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.LWin ||
               e.Key == System.Windows.Input.Key.RWin)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the first test is "Alt alone" or "Ctrl with Escape
        /// as the system key". The default branch marks every other key handled as well, and only
        /// RWin also shows a message box.
        /// </summary>
        protected void KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt ||
                 Keyboard.Modifiers == ModifierKeys.Control && e.SystemKey == Key.Escape)
            {
                // suppress the action
                e.Handled = true;
            }
            switch (e.Key)
            {
                case System.Windows.Input.Key.LWin:
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.RWin:
                    e.Handled = true;

                    MessageBox.Show("Windows Key press detected ");
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region [ Button Behaviors ]

        /// <summary>
        /// Runs the post-it close command with the DataContext as IMainViewModel (null if it is not
        /// one), then allows closing. It kills every tracked process, clears the image files,
        /// closes the window, and finally kills its own process.
        /// </summary>
        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Post Commande resource / finalisation
            var command = new FrameworkTools.Tools.UC.Commands.CommandClosePostIt();

            command.SetInitializedData(this.DataContext as BusinessLogic.IMainViewModel);

            command.Execute(null);

            _canClose = true;

            try
            {
                // A process that cannot be killed throws out of the loop. The remaining processes
                // and ClearAllFileImages are then skipped, and only the stack trace is logged.
                foreach (var item in ProcessList)
                    item.Kill();

                MainWindowViewModel.ClearAllFileImages();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);

            }

            GC.Collect();
            Close();
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Hides the window without closing it, so tracked processes and the image worker keep
        /// running.
        /// </summary>
        private void Reduce_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Post Commande resource / finalisation
            Hide();
        }

        private void GridButton_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void GridButton_Drop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// bDraggable makes a drag start only once per press. Initial is the release point used as
        /// the origin of the TranslateTransform offsets, and droppedObject is the element being
        /// dragged.
        /// </summary>
        bool bDraggable = false;
        public Point Initial;
        UIElement droppedObject;

        #region [Elements Handlers]

        /// <summary>
        /// DoDragDrop blocks until the drag ends, and only then is droppedObject shifted by the
        /// cursor's offset from Initial. There is no catch here if droppedObject is still null.
        /// </summary>
        public void GridButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragDrop.DoDragDrop(afficheur, new DataObject(), DragDropEffects.Copy | DragDropEffects.Move);

                var trans = new System.Windows.Media.TranslateTransform();

                trans.X = e.GetPosition(afficheur).X - Initial.X;
                trans.Y = e.GetPosition(afficheur).Y - Initial.Y;

                droppedObject.RenderTransform = trans;


            }
        }

        #endregion

        #endregion

        #region [Sizes Of the Panel Control]

        /// <summary>
        /// Marks every size change as handled.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        # region [MosaicDesktops Drag And Drop Thread Mouse_Move Thread ]

        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region [MenuItem Sub Menu Handlers ]

        /// <summary>
        /// Opens the submenu on hover. The sender has to be a MenuItem.
        /// </summary>
        private void MenuItem_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as MenuItem).IsSubmenuOpen = true;
        }

        #endregion

        #region [Predefined Colors Theme Handlers ]

        /// <summary>
        /// Reads the colour of the template's Swatch button and saves it to BackColorSetting as a
        /// System.Drawing.Color. It then paints stops 1, 3, 5 of TheBackgroundImage and 0 to 3 of
        /// StackPanelStyle2, so those brushes must have at least 6 and 4 stops. Unlike
        /// RefreshBackground, it gives both view-model properties the swatch's own brush instance.
        /// </summary>
        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button palette = (sender as System.Windows.Controls.Button).FindName("Swatch") as System.Windows.Controls.Button;

            var color = (palette.Background as SolidColorBrush).Color;

            Settings.Default.BackColorSetting = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            Settings.Default.Save();

            var triggerReturned = FindResource("TheBackgroundImage") as System.Windows.Media.LinearGradientBrush;

            triggerReturned.GradientStops[1].Color = (palette.Background as SolidColorBrush).Color;
            triggerReturned.GradientStops[3].Color = (palette.Background as SolidColorBrush).Color;
            triggerReturned.GradientStops[5].Color = (palette.Background as SolidColorBrush).Color;

            var trigger = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger.GradientStops[0].Color = (palette.Background as SolidColorBrush).Color;
            trigger.GradientStops[1].Color = (palette.Background as SolidColorBrush).Color;
            trigger.GradientStops[2].Color = (palette.Background as SolidColorBrush).Color;
            trigger.GradientStops[3].Color = (palette.Background as SolidColorBrush).Color;

            var viewModel = DataContext as MainWindowViewModel;

            viewModel.MainColor = palette.Background as SolidColorBrush;
            viewModel.MainColor2 = palette.Background as SolidColorBrush;

            var trigger2 = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger2.GradientStops[0].Color = (palette.Background as SolidColorBrush).Color;
            trigger2.GradientStops[1].Color = (palette.Background as SolidColorBrush).Color;
            trigger2.GradientStops[2].Color = (palette.Background as SolidColorBrush).Color;
            trigger2.GradientStops[3].Color = (palette.Background as SolidColorBrush).Color;
        }

        /// <summary>
        /// Turns the three saved System.Drawing colours into WPF colours channel by channel and
        /// applies them. RefreshColor writes the border colour into TheBackgroundImage and
        /// StackPanelStyle2 stops 0 and 1, then the back colour overwrites StackPanelStyle2 stops 0
        /// to 3. So with a red border and a blue back, StackPanelStyle2 ends up all blue while
        /// TheBackgroundImage keeps red.
        /// </summary>
        private void ConfigureStyleIndependantOfResource()
        {
            var colorback = Properties.Settings.Default.BackColorSetting;

            Color realBackColor = new Color();
            realBackColor.A = colorback.A;
            realBackColor.R = colorback.R;
            realBackColor.G = colorback.G;
            realBackColor.B = colorback.B;

            var colorBorder = Properties.Settings.Default.BorderSetting;

            Color realBorderBackColor = new Color();
            realBorderBackColor.A = colorBorder.A;
            realBorderBackColor.R = colorBorder.R;
            realBorderBackColor.G = colorBorder.G;
            realBorderBackColor.B = colorBorder.B;

            var colorForeSetting = Properties.Settings.Default.ForeColor;

            Color realForeBackColor = new Color();

            realForeBackColor.A = colorForeSetting.A;
            realForeBackColor.R = colorForeSetting.R;
            realForeBackColor.G = colorForeSetting.G;
            realForeBackColor.B = colorForeSetting.B;

            RefreshColor(realBorderBackColor);

            RefreshColor3(realForeBackColor);

            var trigger = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger.GradientStops[0].Color = realBackColor;
            trigger.GradientStops[1].Color = realBackColor;
            trigger.GradientStops[2].Color = realBackColor;
            trigger.GradientStops[3].Color = realBackColor;

            // Only the view-model step is guarded. If DataContext is not a MainWindowViewModel,
            // the error appears in a message box and the brush updates below still run.
            try
            {
                (DataContext as MainWindowViewModel).MainColor = new SolidColorBrush(realBackColor);
                (DataContext as MainWindowViewModel).MainColor2 = new SolidColorBrush(realBackColor);
            }
            catch (Exception exp)
            {
                MessageBox.Show("An Error occurred : " + exp.Message);
            }

            var triggerDown = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            triggerDown.GradientStops[0].Color = realBackColor;
            triggerDown.GradientStops[1].Color = realBackColor;
            triggerDown.GradientStops[2].Color = realBackColor;
            triggerDown.GradientStops[3].Color = realBackColor;
        }

        /// <summary>
        /// Saves the swatch colour as BorderSetting and applies it through RefreshColor, the same
        /// path the constructor uses on startup.
        /// </summary>
        private void ColorPalette_Click2(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button palette = (sender as System.Windows.Controls.Button).FindName("Swatch") as System.Windows.Controls.Button;

            var color = (palette.Background as SolidColorBrush).Color;

            Settings.Default.BorderSetting = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            Settings.Default.Save();

            RefreshColor((palette.Background as SolidColorBrush).Color);
        }

        /// <summary>
        /// Saves the swatch colour as ForeColor and applies it through RefreshColor3.
        /// </summary>
        private void ColorPalette_Click3(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button palette = (sender as System.Windows.Controls.Button).FindName("Swatch") as System.Windows.Controls.Button;

            var color = (palette.Background as SolidColorBrush).Color;

            Settings.Default.ForeColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            Settings.Default.Save();

            RefreshColor3((palette.Background as SolidColorBrush).Color);
        }

        /// <summary>
        /// Same brush updates as ColorPalette_Click, but without saving a setting. It also creates
        /// a separate SolidColorBrush for each view-model property.
        /// </summary>
        public void RefreshBackground(System.Windows.Media.Color color)
        {
            var triggerReturned = FindResource("TheBackgroundImage") as System.Windows.Media.LinearGradientBrush;

            triggerReturned.GradientStops[1].Color = color;
            triggerReturned.GradientStops[3].Color = color;
            triggerReturned.GradientStops[5].Color = color;

            var trigger = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger.GradientStops[0].Color = color;
            trigger.GradientStops[1].Color = color;
            trigger.GradientStops[2].Color = color;
            trigger.GradientStops[3].Color = color;


            var viewModel = DataContext as MainWindowViewModel;

            viewModel.MainColor = new SolidColorBrush(color);
            viewModel.MainColor2 = new SolidColorBrush(color);

            var trigger2 = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger2.GradientStops[0].Color = color;
            trigger2.GradientStops[1].Color = color;
            trigger2.GradientStops[2].Color = color;
            trigger2.GradientStops[3].Color = color;
        }

        /// <summary>
        /// Writes only stops 1, 3, 5 of TheBackgroundImage, stops 0 and 1 of StackPanelStyle2, and
        /// stops 2 and 4 of the radial TheBackgroundImageIcon. Each of those indexes must exist in
        /// the resource.
        /// </summary>
        public void RefreshColor(System.Windows.Media.Color color)
        {
            var triggerReturned = FindResource("TheBackgroundImage") as System.Windows.Media.LinearGradientBrush;

            triggerReturned.GradientStops[1].Color = color;
            triggerReturned.GradientStops[3].Color = color;
            triggerReturned.GradientStops[5].Color = color;

            var trigger = FindResource("StackPanelStyle2") as System.Windows.Media.LinearGradientBrush;

            trigger.GradientStops[0].Color = color;
            trigger.GradientStops[1].Color = color;

            var triggerSolid = (FindResource("TheBackgroundImageIcon") as System.Windows.Media.RadialGradientBrush);

            triggerSolid.GradientStops[2].Color = color;
            triggerSolid.GradientStops[4].Color = color;
        }


        /// <summary>
        /// Changes the shared resource brush itself, so every element using GlobalColorBrush3
        /// updates at once.
        /// </summary>
        public void RefreshColor3(System.Windows.Media.Color color)
        {
            var triggerReturned = FindResource("GlobalColorBrush3") as SolidColorBrush;
            triggerReturned.Color = color;
        }
        #endregion

        #region [About Handlers]

        /// <summary>
        /// Queues the window on the application dispatcher instead of opening it inside the click.
        /// Each click creates another modeless About window.
        /// </summary>
        private void About_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dispatch = System.Windows.Application.Current.Dispatcher;

            dispatch.BeginInvoke(new Action(() => ShowAboutWindow()), new object[] { });
        }
        static void ShowAboutWindow()
        {

            var aboutWindow = new DesktopManager.Popups.About.About();
            aboutWindow.Show();
        }

        #endregion

        #region [MosaicDesktops Drag And Drop Thread Mouse_Move Thread ]

        /// <summary>
        /// Starts a move drag once the cursor is past the system drag distance from
        /// origMouseDownPoint. This happens only when the hit element is an Image inside a Canvas;
        /// the Canvas's parent is sent as the "Button" data, and the sender must be a Grid.
        /// </summary>
        private void col1_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point point = e.GetPosition(null);

            Vector diff = origMouseDownPoint - point;
            if (e.LeftButton == MouseButtonState.Pressed &&
                (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                try
                {
                    if (e.OriginalSource is System.Windows.Controls.Image)
                    {
                        if ((e.OriginalSource as System.Windows.Controls.Image).Parent is System.Windows.Controls.Canvas)
                        {

                            var sourcesButton = (((e.OriginalSource as System.Windows.Controls.Image).Parent as System.Windows.Controls.Canvas).Parent as System.Windows.Controls.Button);

                            var parentGrid = sender as System.Windows.Controls.Grid;
                            if (parentGrid == null)
                                return;

                            DataObject data = new DataObject("Button", sourcesButton);
                            DragDrop.DoDragDrop(parentGrid, data, DragDropEffects.Move);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        #region [MosaicDesktops Drag And Drop Thread Intialize ]

        /// <summary>
        /// Refuses the drop over an image-in-canvas only when the data carries no "Button" format.
        /// Every other case leaves Effects as it is.
        /// </summary>
        private void col1_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("Button"))
            {
                if (e.OriginalSource is System.Windows.Controls.Image)
                {
                    if ((e.OriginalSource as System.Windows.Controls.Image).Parent is System.Windows.Controls.Canvas)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// The swap runs later through the dispatcher. It exchanges Content, Background and Command
        /// between the dragged button and a Button sender: A("1", X) and B("2", Y) become A("2", Y)
        /// and B("1", X).
        /// </summary>
        private void col1_Drop(object sender, DragEventArgs e)
        {
  
            Dispatcher.BeginInvoke(new Action(delegate ()
            {
                if (e.Data.GetDataPresent("Button"))
                {
                    // sourcesButton : Bouton -> Source
                    System.Windows.Controls.Button sourcesButton = e.Data.GetData("Button") as System.Windows.Controls.Button;

                    // destinationsButton : Bouton -> Destination
                    System.Windows.Controls.Button destinationButton = sender as System.Windows.Controls.Button;

                    if (sender is System.Windows.Controls.Button)
                    {
                        // 1. Content
                        object oldContent = destinationButton.Content;
                        destinationButton.Content = sourcesButton.Content;
                        sourcesButton.Content = oldContent;

                        // 2. Brush
                        Brush brush = destinationButton.Background;
                        destinationButton.Background = sourcesButton.Background;
                        sourcesButton.Background = brush;

                        // 3. Command Implementation
                        ICommand command = destinationButton.Command;
                        destinationButton.Command = sourcesButton.Command;
                        sourcesButton.Command = command;

                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }));

        }

        /// <summary>
        /// Acts only when the event reports the left button as Released. It swaps with the button
        /// stored in DataContextMainView.DataObjectCurrent unless both share a Name, then resets
        /// the stored data so a later click does not swap again.
        /// </summary>
        private void col1_PreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                if (DataContextMainView.DataObjectCurrent.GetDataPresent(typeof(System.Windows.Controls.Button)))
                {
                    // sourcesButton : Bouton -> Source
                    System.Windows.Controls.Button sourcesButton = DataContextMainView.DataObjectCurrent.GetData(typeof(System.Windows.Controls.Button)) as System.Windows.Controls.Button;

                    // destinationsButton : Bouton -> Destination
                    System.Windows.Controls.Button destinationButton = sender as System.Windows.Controls.Button;

                    if (destinationButton != null && destinationButton.Name != sourcesButton.Name)
                    {
                        // 1. Content
                        object oldContent = destinationButton.Content;
                        destinationButton.Content = sourcesButton.Content;
                        sourcesButton.Content = oldContent;

                        // 2. Brush
                        Brush brush = destinationButton.Background;
                        destinationButton.Background = sourcesButton.Background;
                        sourcesButton.Background = brush;

                        // 3. Command Implementation
                        ICommand command = destinationButton.Command;
                        destinationButton.Command = sourcesButton.Command;
                        sourcesButton.Command = command;

                        DataContextMainView.DataObjectCurrent = new DataObject();
                    }
                }
            }
        }

        #endregion

        #region [Mosaic DragAndDrop ThreadPool]

        private void CheckShadow_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set by SwapButtons to the last source button.
        /// </summary>
        System.Windows.Controls.Button buttonDragged;

        #region [DragDrop Element Thread]

        /// <summary>
        /// Records the press point for the drag threshold and queues the swap of the source and
        /// sender buttons.
        /// </summary>
        private void sp_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            processing = true;
            currentPoint = e.GetPosition(afficheur);

            SwapButtons(sender, e);
        }

        /// <summary>
        /// Comparing exact types means only a plain Button source is swapped; subclasses of Button
        /// are skipped. The three properties are exchanged in the same way as in col1_Drop.
        /// </summary>
        void SwapButtons(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(delegate ()
            {
                if (e.Source.GetType() == typeof(System.Windows.Controls.Button))
                {
                    System.Windows.Controls.Button sourcesButton = e.Source as System.Windows.Controls.Button;

                    // destinationsButton : Bouton -> Destination
                    System.Windows.Controls.Button destinationButton = sender as System.Windows.Controls.Button;

                    // 1. Content
                    object oldContent = destinationButton.Content;
                    destinationButton.Content = sourcesButton.Content;
                    sourcesButton.Content = oldContent;

                    // 2. Brush
                    System.Windows.Media.Brush brush = destinationButton.Background;
                    destinationButton.Background = sourcesButton.Background;
                    sourcesButton.Background = brush;

                    // 3. Command Implementation
                    ICommand command = destinationButton.Command;
                    destinationButton.Command = sourcesButton.Command;
                    sourcesButton.Command = command;


                    buttonDragged = sourcesButton;

                }
            }));

        }

        /// <summary>
        /// Ends the drag state. The release point becomes the origin for the next translation
        /// offset.
        /// </summary>
        private void sp_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            processing = false;
            bDraggable = false;
            Initial = e.GetPosition(afficheur);

            droppedObject?.ReleaseMouseCapture();
        }

        /// <summary>
        /// On the first move past the threshold after a press, captures the mouse on the source
        /// element and offsets it from Initial. For example, Initial (100,50) and cursor (130,80)
        /// give a translation of (30,30). Exceptions, such as a source that is not a UIElement, are
        /// swallowed.
        /// </summary>
        private void sp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (processing)
                {
                    if (!bDraggable
                    && (Math.Abs(e.GetPosition(afficheur).X - currentPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(e.GetPosition(afficheur).Y - currentPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
                    {
                        bDraggable = true;

                        droppedObject = e.Source as UIElement;

                        droppedObject.CaptureMouse();

                        var trans = new System.Windows.Media.TranslateTransform();

                        trans.X = e.GetPosition(afficheur).X - Initial.X;
                        trans.Y = e.GetPosition(afficheur).Y - Initial.Y;

                        droppedObject.RenderTransform = trans;
                    }
                }
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Allows a move only for data in the "DraggedElemen" format, spelled exactly like that.
        /// </summary>
        private void sp_DragEnter(object sender, DragEventArgs e)
        {
            // To find the grid which the mouse pointer is over
            if (e.Data.GetDataPresent("DraggedElemen"))
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Finds the target: the parent of a Canvas source, or else the Canvas holding an Image
        /// source; any other source throws and is swallowed. droppedObject is then moved to the
        /// target's index. For example, [A,B,C,D] with A dropped on C (index 2) becomes [B,C,A,D].
        /// If the target is not found, nothing moves but the drag state is still cleared.
        /// </summary>
        private void sp_Drop(object sender, DragEventArgs e)
        {

            try
            {

                if (e.Data.GetDataPresent("DraggedElemen"))
                {

                    UIElement parentsButton = e.Source as UIElement is System.Windows.Controls.Canvas
                        ? ((System.Windows.Controls.Canvas)(e.Source as UIElement)).Parent as UIElement
                        : (System.Windows.Controls.Canvas)((System.Windows.Controls.Image)(e.Source as UIElement)).Parent;

                    // To find the index for inserting the dropped Button
                    var _count = -1;
                    var indexOf = 0;
                    foreach (UIElement b in afficheur.Children)
                    {
                        if (b.Equals(parentsButton))
                        {
                            _count = indexOf;
                            break;
                        }
                        indexOf++;
                    }
                    if (_count != -1)
                    {
                        // Remove the drag source from the panel
                        afficheur.Children.Remove(droppedObject);

                        // Insert the drag source at the proper index
                        afficheur.Children.Insert(_count, droppedObject);
                    }

                    processing = false;
                    bDraggable = false;
                    droppedObject.ReleaseMouseCapture();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion

        #region [Methods Used In Particular Contexte Through the App Global Context]

        /// <summary>
        /// Points both the view model's ImageBtnAvatar Uri and the ImageBtnAvatar control at the
        /// same file. FullName is absolute, so both Uris are absolute.
        /// </summary>
        public static void PassingImage(DesktopManager.Popups.ViewModels.AppMap appMap, MainWindow currentView)
        {

            (currentView.DataContext as MainWindowViewModel).ImageBtnAvatar = new System.Uri(appMap.FileInfo.FullName);
            currentView.ImageBtnAvatar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(appMap.FileInfo.FullName));
        }

        #endregion
        
        #region [Control Event Links Image]

        private void ButtonBtnAvatar_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).DisplayImageToSelect(this);
        }

        /// <summary>
        /// Each of these handlers opens a fixed web address with the shell's default handler.
        /// ButtonBtnDaily_Click and ButtonBtnGoogle_Click open the same address.
        /// </summary>
        private void ButtonBtnYoutube_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://video.example/channel/sample-channel");
        }

        private void ButtonBtnFacebook_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://social.example/sample-page");
        }

        private void ButtonBtnTwitter_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://microblog.example/sample-account");
        }

        private void ButtonBtnDaily_Click(object sender, RoutedEventArgs e)
        {
           System.Diagnostics.Process.Start("https://profiles.example/sample-profile");
        }

        private void ButtonBtnGoogle_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://profiles.example/sample-profile");
        }

        private void ButtonBtnLinkedin_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://network.example/in/sample-profile");

        }

        /// <summary>
        /// Queued at Background priority. Each click plays the sound (when OpenFileSound is not
        /// null) and opens a new RSS window. Only Win32Exception is caught and logged.
        /// </summary>
        private void ButtonBtnActu_Click(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
            {
                try
                {
                    DesktopManager.ViewModels.AbstractViewModel.OpenFileSound?.Open(new Uri("", UriKind.RelativeOrAbsolute));
                    DesktopManager.ViewModels.AbstractViewModel.OpenFileSound?.Play();
                    view = new RssFluxView();
                    view.Show();
                }
                catch (Win32Exception exp)
                {
                    Console.WriteLine(exp.Message);
                    MessageLogger.Display(exp.Message, exp.StackTrace);
                }
            }));
        }
        #endregion

        #region [All Files Contained in Resources Library ]

        /// <summary>
        /// Lists the files of dirPath first, then recurses into each subfolder depth-first. For
        /// example, Pictures holding a.jpg and Trip\b.png gives [a.jpg, b.png]. An unreadable
        /// folder throws to the caller.
        /// </summary>
        public List<FileInfo> AllFiles(string dirPath)
        {
            var results = new List<FileInfo>();
            List<string> fileList = Directory.GetFiles(dirPath).ToList();
            foreach (var file in fileList)
            {
                FileInfo fInfo = new FileInfo(file);
                results.Add(fInfo);
            }
            List<string> dirList = Directory.GetDirectories(dirPath).ToList();
            foreach (var dir in dirList)
            {
                results.AddRange(AllFiles(dir));
            }
            return results;
        }

        #endregion

        #region [Desktop Locker - Time - Image Update]

        /// <summary>
        /// Reference point for the drag-distance test in col1_PreviewMouseMove.
        /// </summary>
        private Point origMouseDownPoint;

        /// <summary>
        /// Created along with the window. Its DoWork handler is attached and started at the end of
        /// Init.
        /// </summary>
        BackgroundWorker workerImages = new BackgroundWorker();

        /// <summary>
        /// Lower-case extensions with the dot. They are matched against lower-cased
        /// FileInfo.Extension, so ".JPG" is accepted.
        /// </summary>
        private List<string> extensionAllowed = new List<string>() { ".bmp", ".jpg", ".png", ".ico", ".jpeg" };

        /// <summary>
        /// Runs on the UI thread at Background priority and rescans all of Pictures on every pass.
        /// At each allowed file it draws a random index over the whole list and shows that file if
        /// its extension is allowed; otherwise it moves on to the next allowed file and draws
        /// again. For example, [a.jpg, notes.txt, b.png] might reject index 1 at a.jpg, then accept
        /// index 2 at b.png. With no allowed files, nothing changes.
        /// </summary>
        private void UpdateImage()
        {

            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
            {
                try
                {
                    String myPictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

                    var dirPath = AllFiles(myPictures);

                    foreach (var fileInfo in dirPath)
                    {
                        if (extensionAllowed.Contains(fileInfo.Extension.ToLowerInvariant()))
                        {
                            System.Windows.Media.ImageBrush myBrush = new System.Windows.Media.ImageBrush();

                            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();

                            try
                            {
                                // A missing file is only logged, and the empty BitmapImage is used
                                // instead.
                                image = ExtendedClass.ExtractBitmapImage(image, fileInfo.FullName);
                            }
                            catch ( FileNotFoundException _ex)
                            {
                                Console.WriteLine(_ex.Message);
                            }

                            myBrush.ImageSource = image;

                            Border border = new Border();

                            border.Width = 400;
                            border.Height = 300;
                            border.Background = myBrush;

                            if (myBrush != null)
                            {

                                Random newRandom = new Random();

                                int i = newRandom.Next(0, dirPath.Count);

                                if (extensionAllowed.Contains(dirPath[i].Extension.ToLowerInvariant()))
                                {
                                    Img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(dirPath[i].FullName));

                                    // Stamps the time of this image change using the current
                                    // culture's date format, then ends the pass.
                                    currentTime.Text = string.Format("Bureau crée Le : {0}", DateTime.Now);
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }));
        }

        #endregion

        /// <summary>
        /// Enlarges the map to 500x500 while the pointer is over it. The sender has to be a Map.
        /// </summary>
        private void MapBing_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Microsoft.Maps.MapControl.WPF.Map).Width = 500;
            (sender as Microsoft.Maps.MapControl.WPF.Map).Height = 500;


        }

        /// <summary>
        /// Shrinks the map back to a 250x50 strip when the pointer leaves.
        /// </summary>
        private void MapBing_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Microsoft.Maps.MapControl.WPF.Map).Width = 250;
            (sender as Microsoft.Maps.MapControl.WPF.Map).Height = 50;
        }

        /// <summary>
        /// Each click opens another borderless, transparent, topmost 700x700 map window.
        /// </summary>
        private void MenuItemMap_Click(object sender, RoutedEventArgs e)
        {

            System.Windows.Window win = new System.Windows.Window()
            {
                Content = new DesktopManager.Hmi.Map.UserControlMap(),
                AllowsTransparency = true,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Height = 700,
                Width = 700,
                ResizeMode = ResizeMode.CanResize,
                Topmost = true,
            };

            win.Show();

        }

        /// <summary>
        /// Shows the licence key dialog through MessageLogger at 700x350, hosting a new
        /// LogOnDesktop control.
        /// </summary>
        private void RegisterMenu_Click(object sender, RoutedEventArgs e)
        {

            var login = new DesktopManager.Popups.LogOnDesktop(this, "Register");

            LoggingTools.Logger.MessageLogger.Display("Enter key and Code", "License", true, 700, 350, true, login, this);

        }

        /// <summary>
        /// Releases each Process handle and clears the list. Process.Close frees the component but
        /// does not end the program. This runs before base.OnClosing raises Closing, so it happens
        /// even when MainWindow_Closing then cancels the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (ProcessList.Any())
            {
                foreach (var process in ProcessList)
                {
                    process.Refresh();
                    process.Close();
                }
            }

            ProcessList.Clear();
            base.OnClosing(e);
        }

        /// <summary>
        /// Forces a garbage collection, then lets the base class raise Closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            GC.Collect();
            base.OnClosed(e);
        }
    }
}
