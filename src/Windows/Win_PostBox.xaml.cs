using System;
using System.Windows;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_PostBox.xaml에 대한 상호 작용 논리 (등록문서 작성/수정 창, Module_Main._writeWindow)
    /// </summary>
    public partial class Win_PostBox : Window
    {
        public Win_PostBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A window closed from its title bar is forgotten too, so the next request opens a new one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (Module_Main._writeWindow == this)
                Module_Main._writeWindow = null;
        }
    }
}
