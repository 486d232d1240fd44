/*
 * Runs a freehand sketch window: while the left mouse button is held, each mouse move adds a
 * straight line segment from the last recorded point to the cursor, and the chained segments form
 * a stroke. A palette of every named System.Drawing color is built by reflection, once in the
 * window and once in its view model, and lets the user pick the stroke color and the canvas
 * background. The save button renders the canvas to a PNG and writes it to a file the user picks.
 * A licence check in the constructor enables or disables drawing, and a separate check blocks
 * saving in demonstration mode.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DesktopManager;
using LoggingTools.Logger;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Linq;
using System;
namespace DesktopManager.Hmi
{
    /// <summary>
    /// Interaction logic for sketch.xaml
    /// </summary>
    public partial class SketchManager : Window
    {
        #region properties 

        /// <summary>
        /// Anchor of the next segment: mouse down sets it and each drawn segment moves it to the
        /// cursor, so the segments join end to end.
        /// </summary>
        Point _startPoint = new Point();

        SolidColorBrush _DrawColor = SystemColors.WindowFrameBrush;
        SolidColorBrush _DrawColorBackground = SystemColors.WindowFrameBrush;
        #endregion
        #region members

        /// <summary>
        /// Constructor of sketch manager
        /// </summary>
        public SketchManager( MainWindowViewModel mainWindowViewModel,bool isEnabled)
        {
            InitializeComponent();

            // Without this authorization the canvas is disabled, so no mouse handlers draw on it,
            // and the resource message is shown instead.
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInTheApplication)
            {
                canvasDraw.IsEnabled = true;
                notAuthorized.Text = string.Empty;
            }
            else
            {
                canvasDraw.IsEnabled = false;
                notAuthorized.Text = Properties.Resources.ResourceManager.GetString("WindowManager_Sketch_NotAuthorized");
            }



            ShowInTaskbar = true;
            // The path comes from the program's folder, which holds Main.ico, wherever the
            // process starts.
            Icon = new BitmapImage(new Uri(String.Format("{0}/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "Main.ico"), UriKind.RelativeOrAbsolute));

            // The view model builds its own palette list, separate from the window's PanelColors
            // below.
            DataContext = new SketchManagerViewModel(mainWindowViewModel);

           // Must be filled before the SelectIndexFromcolor calls at the end of the constructor,
           // because that method walks this list.
           PanelColors = new System.Collections.ObjectModel.ObservableCollection<Panelcolor>();

            var type = typeof(System.Drawing.Color);
            var properties = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
          

            // Each public static property of System.Drawing.Color is a named color; FromName turns
            // the name back into ARGB, so Transparent, for example, gets alpha 0.
            foreach (var property in properties)
            {
                var _Color = System.Drawing.Color.FromName(property.Name);
                // A default media Color is all zero, so all four channels are copied over.
                Color _mediaColor = new Color();
                _mediaColor.R = _Color.R;
                _mediaColor.G = _Color.G;
                _mediaColor.B = _Color.B;
                _mediaColor.A = _Color.A;
                PanelColors.Add(new Panelcolor { Name = property.Name, Color = new SolidColorBrush(_mediaColor) });
                

            }
            // Picks the first pen entry of the trace combo box, whose first child Line gives the
            // stroke thickness.
            colorPlanetTraces.SelectedIndex = 0;
            colorPlanet.SelectedIndex = SelectIndexFromcolor(System.Windows.Media.Colors.Black);
            colorPlanetBackground.SelectedIndex = SelectIndexFromcolor(System.Windows.Media.Colors.GhostWhite);
        }

        /// <summary>
        /// Lists of color
        /// </summary>
        ObservableCollection<Panelcolor> _panelColors;
        public ObservableCollection<Panelcolor> PanelColors
        {
            get
            {
                return this._panelColors;
            }
            set
            {
                this._panelColors = value;
            }
        }


        SolidColorBrush _ColorBackgrounc;
        public SolidColorBrush ColorBackgound
        {
            get
            {
                return this._ColorBackgrounc;
            }
            set
            {
                this._ColorBackgrounc = value;
            }
        }

        /// <summary>
        /// get the number of the color attached to the color
        /// </summary>
        /// <param name="i_Color"></param>
        /// <returns></returns>
        int SelectIndexFromcolor(System.Windows.Media.Color i_Color)
        {
            // Returns the position of the first entry with equal ARGB. When no entry matches, the
            // loop runs out and the list's count is returned.
            int index = 0;

            foreach (var col in _panelColors)
            {
                if (col.Color.Color == i_Color)
                    return index;

                index++;
            }
            return index;
        }


        #endregion

        #region MouseEvents
        /// <summary>
        /// To handle mouse event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popupPlayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging applies only when the event comes from a window.
            if (!(sender is Window)) return;
            (sender as Window).DragMove();
        }
        /// <summary>
        /// Check if mouse if clicked
        /// - register the first not move state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // Starts a new stroke, so a fresh press does not join the previous stroke.
            if (e.ButtonState == MouseButtonState.Pressed)
                _startPoint = e.GetPosition(canvasDraw);
        }

        /// <summary>
        /// Got the MainColor
        /// </summary>
        public SolidColorBrush DrawColor
        {
            get
            {
                return this._DrawColor;
            }
            set
            {
                _DrawColor = value;
                // Keeps the color combo box on the first palette entry with the same ARGB, so when
                // two names share one value the other name may be shown.
                colorPlanet.SelectedIndex = SelectIndexFromcolor(value.Color);
            }

        }

        /// <summary>
        /// Gets and sets the Background color
        /// </summary>
        public SolidColorBrush DrawColorBackground
        {
            get
            {
                return this._DrawColorBackground;
            }
            set
            {
                _DrawColorBackground = value;
                // Keeps the background combo box in step with the value set here, as DrawColor
                // does for the stroke combo box.
                colorPlanetBackground.SelectedIndex = SelectIndexFromcolor(value.Color);
            }
        }

        /// <summary>
        /// Move the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseMove_1(object sender, MouseEventArgs e)
        {
            // if mouse button is Left-Clicked
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                //draw a line --------------------
                Line line = new Line();

                // The selected trace item has to be a ComboBoxItem whose content is a StackPanel
                // with a Line as first child; only that Line's thickness is copied.
                var selectedItem = colorPlanetTraces.SelectedValue as ComboBoxItem;

                var selectPen = selectedItem.Content as System.Windows.Controls.StackPanel;

                var lineAttached = selectPen.Children[0] as Line;

                line.StrokeThickness = lineAttached.StrokeThickness;
                // Each segment keeps the brush current at draw time; the palette handlers replace
                // DrawColor with a new brush, so earlier segments keep their color.
                line.Stroke = DrawColor;
                line.X1 = _startPoint.X;
                line.Y1 = _startPoint.Y;
                line.X2 = e.GetPosition(canvasDraw).X;
                line.Y2 = e.GetPosition(canvasDraw).Y;

                // Moving the anchor to the cursor is what chains this segment to the next one.
                _startPoint = e.GetPosition(canvasDraw);

                canvasDraw.Children.Add(line);
            }
        }



        #endregion

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // In demonstration mode nothing is rendered or saved; the user only gets the error
            // message.
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
            {
                MessageLogger.Display(Properties.Resources.ResourceManager.GetString("WindowManager_Sketch_ErrorSave"), Properties.Resources.ResourceManager.GetString("WindowManager_Sketch_ErrorTitle"), true);
                return;
                
            }
       
            double dpi = 96d;

            // The bitmap size is the margin plus the canvas size: with margin 10,20 and a 400 by
            // 300 canvas, bounds.Right is 410 and bounds.Bottom is 320, giving a 410 by 320 pixel
            // image at 96 dpi.
            Rect bounds = new Rect(canvasDraw.Margin.Left, canvasDraw.Margin.Top, canvasDraw.ActualWidth, canvasDraw.ActualHeight);
            //bitmap required for rendering
            var rtb = new System.Windows.Media.Imaging.RenderTargetBitmap((int)bounds.Right, (int)bounds.Bottom, dpi, dpi, System.Windows.Media.PixelFormats.Default);
            //bitmap to which the canvas is rendered
            rtb.Render(canvasDraw);
            //A png encoded image is created
            System.Windows.Media.Imaging.BitmapEncoder enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            //Frame is required for encoding
            enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(rtb));

            //stream is used for saving image locally
            try
            {
                var stream = new MemoryStream();
                enc.Save(stream);
                // MemoryStream.ToArray still returns the data after Close, so the bytes are still
                // available for writing below.
                stream.Close();
                // Displays a SaveFileDialog so the user can save the Image

                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                saveFileDialog1.Filter = "Png File (*.png)|*.png|All files (*.*)|*.*";
                // If the dialog is cancelled, nothing is written.
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    File.WriteAllBytes(saveFileDialog1.FileName, stream.ToArray());
                }
            }
            catch (Exception exp)
            {
                // Any failure while encoding, in the dialog or while writing is shown in full in a
                // message box.
                MessageBox.Show(exp.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ColorPalette_Click(object sender, SelectionChangedEventArgs e)
        {
            var comboxSender = sender as ComboBox;
            // The combo box index picks from this window's PanelColors, so it relies on the combo
            // items being in the same order as this list.
            var brush = PanelColors[comboxSender.SelectedIndex].Color;

            if(brush == null)
                return;

           var color =  brush.Color;

            // A new brush is made instead of changing the old one, so lines already drawn keep
            // their stroke color.
            DrawColor = new SolidColorBrush(color);
           

        }

        private void ColorPaletteBackground_Click(object sender, SelectionChangedEventArgs e)
        {
            var comboxSender = sender as ComboBox;
            var brush = PanelColors[comboxSender.SelectedIndex].Color;

            if (brush == null)
                return;

            var color = brush.Color;

            DrawColorBackground = new SolidColorBrush(color);
            // The background goes straight onto the canvas, so it is part of the rendered PNG when
            // saving.
            canvasDraw.Background = DrawColorBackground;

        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}

   

    /// <summary>
    /// Palette entry pairing a color name with its brush; both setters raise change notification so
    /// bound items refresh.
    /// </summary>
    public class Panelcolor : ViewModelBase
    {
        #region properties


        string _Name;
        SolidColorBrush _Color;

        public Panelcolor()
        {
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }

        public SolidColorBrush Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                _Color = value;
                RaisePropertyChanged("Color");
            }
        }

        #endregion
    }

    /// <summary>
    /// Binding source for the sketch window: holds the main window's view model and its own
    /// palette, built by the same reflection loop as the window's.
    /// </summary>
    public class SketchManagerViewModel : ViewModelBase
    {

        /// <summary>
        /// Class to manage main window needs
        /// </summary>
        BusinessLogic.IMainViewModel _mainViewModel;

        #region Properties

        public SketchManagerViewModel(BusinessLogic.IMainViewModel mainViewModel)
        {

            _mainViewModel = mainViewModel;

           PanelColors = new System.Collections.ObjectModel.ObservableCollection<Panelcolor>();

            var type = typeof(System.Drawing.Color);
            // Same public static property scan as in the window, so both lists come from the same
            // named colors.
            var properties = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
            
            foreach (var property in properties)
            {
                var _Color = System.Drawing.Color.FromName(property.Name);
                Color _mediaColor = new Color();
                _mediaColor.R = _Color.R;
                _mediaColor.G = _Color.G;
                _mediaColor.B = _Color.B;
                _mediaColor.A = _Color.A;
                PanelColors.Add(new Panelcolor { Name = property.Name, Color = new SolidColorBrush(_mediaColor) });
                

            }
        }

        /// <summary>
        /// Lists of color
        /// </summary>
        private ObservableCollection<Panelcolor> _panelColors;
        public ObservableCollection<Panelcolor> PanelColors
        {
            get
            {
                return this._panelColors;
            }
            set
            {
                this._panelColors = value;
                // Raising notification lets bindings refresh when the whole list is replaced.
                RaisePropertyChanged("PanelColors");
            }
        }

        SolidColorBrush _ColorBackgrounc;
        public SolidColorBrush ColorBackgound
        {
            get
            {
                return this._ColorBackgrounc;
            }
            set
            {
                this._ColorBackgrounc = value;
                // Notifies bindings of a new background brush under the property name as it is
                // spelled here.
                RaisePropertyChanged("ColorBackgound");
            }
        }

        #endregion



    }
