/*
 * Serves as the ripper control's view model. The constructor builds a palette with one swatch for
 * each public static property of System.Drawing.Color, converted to a WPF Color. ColorExtractCd
 * can pick one of those colors at random when the main view model enables random colors. It then
 * shares the pick through mainViewModel.RandomColor. A flag limits that pick to one per instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using BusinessLogic;
using ExtractCDA;
using DesktopManager;

namespace MusicPlayerComponent.Grabber
{
    public class ExtractTrackCDViewModel : ViewModelBase
    {
        private IMainViewModel mainViewModel;

        public ExtractTrackCDViewModel(IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            // Leaves the first read of ColorExtractCd free to pick a random color.
            IsInitColorPostIt = true;
            UpdateColors();
        }

        private List<DataItem> dataContextItem;
        public List<DataItem> DataContextItem
        {
            get { return dataContextItem; }
            set { dataContextItem = value; RaisePropertyChanged("DataContextItem"); }
        }

        private ObservableCollection<Panelcolor> panelColors;
        public ObservableCollection<Panelcolor> PanelColors {  get { return panelColors; } set { panelColors = value; RaisePropertyChanged("PanelColors"); }}
        public bool IsInitColorPostIt { get; set; }

         /// <summary>
         /// Shared by every instance of this view model.
         /// </summary>
         static Random randomColor = new Random();
         private Color colorExtractCd;
         private int randomCount;

         /// <summary>
         /// A color is picked only while both flags are true. Next(n) gives an index from 0 to n-1,
         /// and the loop walks the properties to that index. The pick is converted channel by
         /// channel, stored and copied to the main view model. The flag is then cleared, so later
         /// reads return the stored color. If random colors are off, the flag stays set, so a read
         /// made after they are enabled still picks one. The getter stores its pick without raising
         /// PropertyChanged.
         /// </summary>
         public Color ColorExtractCd
         {
             get
             {
                 if (IsInitColorPostIt && IsRandomColor)
                 {
                     Type colorType = typeof(System.Drawing.Color);

                     // We take only static property to avoid properties like Name, IsSystemColor ...
                     PropertyInfo[] propInfos = colorType.GetProperties(BindingFlags.Static | BindingFlags.Public);

                     // random index among the named colors
                     randomCount = randomColor.Next(propInfos.Count());

                     int count = 0;
                     foreach (PropertyInfo propInfo in propInfos)
                     {
                         if (count == randomCount)
                         {
                             var color = System.Drawing.Color.FromName(propInfo.Name);
                             Color c1 = new Color();
                             c1.R = color.R;
                             c1.G = color.G;
                             c1.B = color.B;
                             c1.A = color.A;
                             colorExtractCd = c1;
                             mainViewModel.RandomColor = c1;
                             break;
                         }
                         count++;
                     }
                     IsInitColorPostIt = false;
                 }
                 return colorExtractCd;

             } set{
             colorExtractCd=value;
             RaisePropertyChanged("ColorExtractCd");
         } }

         private SolidColorBrush colorBackgound;
         public SolidColorBrush ColorBackgound { get { return colorBackgound; } set { colorBackgound = value; RaisePropertyChanged("ColorBackgound"); } }

         /// <summary>
         /// Read from the main view model on every access, so it follows changes made there.
         /// </summary>
         public bool IsRandomColor
         {
             get { return mainViewModel.GetIsRandomColor(); }
         }
       
        #region UpdateColors
        /// <summary>
        /// Resets the background to coral and replaces PanelColors with a new collection, in the
        /// order reflection returns the properties.
        /// </summary>
        public void UpdateColors()
        {
            ColorBackgound = new SolidColorBrush(Colors.Coral);

            PanelColors = new ObservableCollection<Panelcolor>();
            Type colorType = typeof(System.Drawing.Color);

            // We take only static property to avoid properties like Name, IsSystemColor ...
            PropertyInfo[] propInfos = colorType.GetProperties(BindingFlags.Static | BindingFlags.Public);
            foreach(var color in propInfos)
            {
                var c=System.Drawing.Color.FromName(color.Name);
                Color c1 = new Color();
                c1.R = c.R;
                c1.G = c.G;
                c1.B = c.B;
                c1.A = c.A;
                PanelColors.Add(new Panelcolor() { Name=color.Name ,Color = new SolidColorBrush(c1) });
            }
        }
        #endregion
    }
}
