using System;
using System.Windows;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_ChannelListBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_ChannelListBox : Window
    {
        public Win_ChannelListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A window closed from its title bar is forgotten too, so the next request opens a new one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (Module_Main._setChanelListWindow == this)
                Module_Main._setChanelListWindow = null;
        }
    }
}
