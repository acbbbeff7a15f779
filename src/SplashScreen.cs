/*
 * User control for a loading screen. Title and Message write straight to its labels, and the
 * animated loader image is set in InitializeComponent.
 */
using System.Windows.Forms;

namespace ELTEMEX {
    public partial class SplashScreen : System.Windows.Forms.UserControl {
        public SplashScreen() {
            InitializeComponent();
        }

        public string Title {
            get { return this.labelTitle.Text; }
            set { this.labelTitle.Text = value; }
        }

        public string Message {
            get { return this.labelMessage.Text; }
            set { this.labelMessage.Text = value; }
        }
    }
}
