/*
 * User control showing a title, a message, a progress bar and a percentage label. Setting Progress
 * clamps the value to 0–100 and keeps the bar and the label in step.
 */
using System;
using System.Windows.Forms;

namespace ELTEMEX {
    public partial class ProgressScreen : UserControl {
        public ProgressScreen() {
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

        public int Progress {
            get { return this.progressBar.Value; }
            // The value is clamped because the bar keeps its default 0–100 range, which rejects
            // other values. For example, 150 shows "100%" and -5 shows "0%".
            set {
                if(value > 100) {
                    this.labelPercentage.Text = "100%";
                    this.progressBar.Value = 100;
                } else if(value < 0) {
                    this.labelPercentage.Text = "0%";
                    this.progressBar.Value = 0;
                } else {
                    this.labelPercentage.Text = value.ToString() + "%";
                    this.progressBar.Value = value;
                }
            }
        }
    }
}
