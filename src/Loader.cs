/*
 * Covers a host control with a splash or progress screen while a function runs on a
 * BackgroundWorker, then restores the host's children. Run records each child's Visible flag by
 * Name, hides the child, shows the splash screen (indeterminate) or the progress screen
 * (determined), and starts the worker. The work function reports through the ReportProgress
 * overloads, each of which passes only in its matching mode. On completion the recorded visibility
 * is restored, both screens are hidden, and the callback gets the result unless the work threw.
 * The two-argument Run and Stop give the same covering without a worker.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ELTEMEX
{
    public class Loader
    {
        private Control _control;
        private SplashScreen _splashScreen;
        private ProgressScreen _progressScreen;

        /// <summary>
        /// Chooses the progress screen over the splash screen and decides which ReportProgress
        /// overloads reach the worker; it is set again on each worker Run.
        /// </summary>
        private bool _determined;

        private BackgroundWorker _worker;
        private Func<object, object> _doMethod;
        private Func<object, object> _completedMethod;

        /// <summary>
        /// Keyed by Name, so the children need distinct names, or Add throws ArgumentException.
        /// </summary>
        private Dictionary<string, bool> _controlsVisibility;

        /// <summary>
        /// Both screens are added to the host's Controls hidden, so every later snapshot includes
        /// them along with the other children.
        /// </summary>
        public Loader(Control control)
        {
            _control = control;
            _controlsVisibility = new Dictionary<string, bool>();

            _progressScreen = new ProgressScreen();
            _progressScreen.Name = "progressScreen";
            _progressScreen.BackColor = Color.White;
            _progressScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            _progressScreen.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            _progressScreen.Location = new System.Drawing.Point(0, 0);
            _progressScreen.Size = new System.Drawing.Size(240, 240);
            _progressScreen.TabIndex = 10;
            _progressScreen.TabStop = false;
            _progressScreen.Visible = false;
            _control.Controls.Add(_progressScreen);

            _splashScreen = new SplashScreen();
            _splashScreen.Name = "splashScreen";
            _splashScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            _splashScreen.Location = new System.Drawing.Point(0, 0);
            _splashScreen.Size = new System.Drawing.Size(240, 240);
            _splashScreen.TabIndex = 10;
            _splashScreen.TabStop = false;
            _splashScreen.Visible = false;
            _control.Controls.Add(_splashScreen);

            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            _worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // Without this flag, ReportProgress would throw InvalidOperationException.
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// This runs on a pool thread, so doMethod must not touch controls directly. An exception
        /// it throws arrives as e.Error in the completed handler.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = _doMethod(e.Argument);
        }

        /// <summary>
        /// Raised on the thread that started the worker. A percentage of -1 marks a splash message:
        /// ReportProgress("Loading") leaves the bar alone and replaces only the splash text.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == -1)
            {
                if (e.UserState != null) _splashScreen.Message = e.UserState.ToString();
            }
            else
            {
                _progressScreen.Progress = e.ProgressPercentage;
                if (e.UserState != null) _progressScreen.Message = e.UserState.ToString();
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Children missing from the snapshot, such as ones added while the work ran, are made
            // visible.
            for (int a = 0; a < _control.Controls.Count; a++)
            {
                if (_controlsVisibility.ContainsKey(_control.Controls[a].Name)) _control.Controls[a].Visible = _controlsVisibility[_control.Controls[a].Name];
                else _control.Controls[a].Visible = true;
            }

            // The screens are hidden after the restore, so both end hidden whatever their snapshot
            // entries held.
            _progressScreen.Visible = false;
            _splashScreen.Visible = false;
            
            // A work method that threw has no result: its error is shown and the callback skipped.
            if (e.Error != null)
            {
                Console.WriteLine(e.Error.ToString());
                MessageBox.Show("Error: " + e.Error.GetBaseException().Message);
                return;
            }

            // The callback's return value is discarded.
            if (_completedMethod != null) _completedMethod(e.Result);
        }

        /// <summary>
        /// Shows the splash screen without starting the worker. It stays until Stop restores the
        /// children.
        /// </summary>
        public void Run(string title, string message)
        {
            // Clearing drops the previous snapshot, so Add cannot collide with names recorded by
            // an earlier run.
            _controlsVisibility.Clear();
            for (int a = 0; a < _control.Controls.Count; a++)
            {
                _controlsVisibility.Add(_control.Controls[a].Name, _control.Controls[a].Visible);
                _control.Controls[a].Visible = false;
            }

            _splashScreen.Title = title;
            _splashScreen.Message = message;
            _splashScreen.Visible = true;
        }

        public void Stop()
        {
            for (int a = 0; a < _control.Controls.Count; a++)
            {
                if (_controlsVisibility.ContainsKey(_control.Controls[a].Name)) _control.Controls[a].Visible = _controlsVisibility[_control.Controls[a].Name];
                else _control.Controls[a].Visible = true;
            }

            _progressScreen.Visible = false;
            _splashScreen.Visible = false;
        }

        /// <summary>
        /// A null doMethod returns before any control changes. RunWorkerAsync throws
        /// InvalidOperationException while a run is still busy, by which point the children are
        /// already hidden, so check IsBusy first.
        /// </summary>
        public void Run(bool determined, string title, string message, object doMethodArgument, Func<object, object> doMethod, Func<object, object> completedMethod)
        {
            if (doMethod == null) return;

            _determined = determined;

            _controlsVisibility.Clear();
            for (int a = 0; a < _control.Controls.Count; a++)
            {
                _controlsVisibility.Add(_control.Controls[a].Name, _control.Controls[a].Visible);
                _control.Controls[a].Visible = false;
            }

            if (_determined)
            {
                _progressScreen.Title = title;
                _progressScreen.Message = message;
                _progressScreen.Progress = 0;
                _progressScreen.Visible = true;
            }
            else
            {
                _splashScreen.Title = title;
                _splashScreen.Message = message;
                _splashScreen.Visible = true;
            }

            // These are set before the start because DoWork reads _doMethod on the worker thread.
            _doMethod = doMethod;
            _completedMethod = completedMethod;
            _worker.RunWorkerAsync(doMethodArgument);
        }

        /// <summary>
        /// Ignored in splash mode. In progress mode the value goes to the progress screen's
        /// Progress.
        /// </summary>
        public void ReportProgress(int progress)
        {
            if (_determined) _worker.ReportProgress(progress);
        }

        public void ReportProgress(int progress, string message)
        {
            if (_determined) _worker.ReportProgress(progress, message);
        }

        /// <summary>
        /// Acts only in splash mode, sending -1 so the handler updates the splash message rather
        /// than the bar.
        /// </summary>
        public void ReportProgress(string message)
        {
            if(!_determined) _worker.ReportProgress(-1, message);
        }

        /// <summary>
        /// This only sets CancellationPending. doMethod must poll IsCanceled and return by itself,
        /// and the completed callback still receives whatever it returns.
        /// </summary>
        public void Cancel()
        {
            _worker.CancelAsync();
        }

        public bool IsBusy
        {
            get
            {
                return _worker.IsBusy;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return _worker.CancellationPending;
            }
        }
    }
}
