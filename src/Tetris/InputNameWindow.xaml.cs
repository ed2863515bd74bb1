/*
 * Child window that asks for the player's name after a game; OK or the Enter key sets DialogResult
 * to true, which closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Tetris
{
    public partial class InputNameWindow : ChildWindow
    {
        public InputNameWindow()
        {
            InitializeComponent();
            this.tbName.Focus();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        //Players enter the name 
        public string GamesManName
        {
            get
            {
                // Reading the name also empties the box, so the reused window starts blank next
                // time and a second read returns an empty string.
                string curName = this.tbName.Text;
                this.tbName.Text = "";
                return curName;
            }
        }

        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                this.OKButton_Click(sender, new RoutedEventArgs());
        }
    }
}
