/*
 * Backs a note window's color choices by building a list of every named System.Drawing color as a
 * WPF brush. It also exposes the note's background color, which may be picked at random from the
 * same named colors on first read. Whether to randomize is asked of the main view model on each
 * read, and IsInitColorPostIt limits the random pick to one time.
 */
using BusinessLogic;
using DesktopManager;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace FrameworkTools.Tools.AddOns.PostIT
{
    public class PostITViewModel : ViewModelBase
    {
        private IMainViewModel mainViewModel;


        public PostITViewModel(IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            PanelColors = new ObservableCollection<Panelcolor>();
            IsInitColorPostIt = true;
            Type t = typeof(System.Drawing.Color);
            // The public static properties of System.Drawing.Color are its named colors. Each name
            // is resolved back through FromName, and its ARGB channels are copied into a WPF
            // Color, because the two Color types are distinct.
            System.Reflection.PropertyInfo[] props = t.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (var prop in props)
            {
                System.Drawing.Color clr = System.Drawing.Color.FromName(prop.Name);

                var convertColor = new System.Windows.Media.Color();
                convertColor.R = clr.R;
                convertColor.G = clr.G;
                convertColor.B = clr.B;
                convertColor.A = clr.A;

                PanelColors.Add(new Panelcolor { Name = prop.Name, Color = new System.Windows.Media.SolidColorBrush(convertColor) });
            }


        }

        /// <summary>
        /// Property IsRandomColor
        /// </summary>
        public bool IsRandomColor
        {
            get
            {
                // Not cached: each read queries the main view model, so the answer can change
                // between reads.
                return this.mainViewModel.GetIsRandomColor();
            }
        }

        /// <summary>
        /// Property IsInitColorPostIt
        /// </summary>
        public bool IsInitColorPostIt
        {
            get;
            set;
        }

        /// <summary>
        /// Property PanelColors
        /// </summary>
        public ObservableCollection<Panelcolor> PanelColors
        {
            get
            {
                return panelColors;
            }

            set
            {
                panelColors = value;
                RaisePropertyChanged("PanelColors");
            }
        }

        /// <summary>
        /// Property ColorPostIt
        /// </summary>
        public Color ColorPostIt
        {
            get
            {
                //Recherche de la couleur random des postit
                if (IsInitColorPostIt && IsRandomColor)
                {
                    var t = typeof(System.Drawing.Color);
                    System.Reflection.PropertyInfo[] props = t.GetProperties
                        (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                    // Next(n) returns an index from 0 to n-1; the loop below counts properties
                    // until it reaches that index and converts only that color.
                    randomCount = randomColor.Next(props.Count());
                    int compt = 0;
                    foreach (var prop in props)
                    {
                        if (compt == randomCount)
                        {
                            System.Drawing.Color clr = System.Drawing.Color.FromName(prop.Name);

                            var convertColor = new System.Windows.Media.Color();
                            convertColor.R = clr.R;
                            convertColor.G = clr.G;
                            convertColor.B = clr.B;
                            convertColor.A = clr.A;

                            colorPostIt = convertColor;
                            break;
                        }
                        compt++;

                    }

                    // Cleared so later reads return the stored color instead of picking a new one;
                    // only setting IsInitColorPostIt back to true allows another pick.
                    IsInitColorPostIt = false;
                }

                // When no random pick happens, this is the last value set, or the default Color if
                // none was set.
                return colorPostIt;
            }

            set
            {
                colorPostIt = value;
                // The getter's random pick assigns the field directly and raises no change
                // notification; only this setter notifies bindings.
                RaisePropertyChanged("ColorPostIt");
            }
        }

        /// <summary>
        /// Property background color PostIt
        /// </summary>
        System.Windows.Media.Color colorPostIt;

        int randomCount;
        Random randomColor = new Random();
        ObservableCollection<Panelcolor> panelColors;
    }
}
