/*
 * Runs a subclass's _Run on a background thread and hands its result or exception back to the
 * caller of Run. Without a progress window the caller blocks in Join. With a window, the worker
 * starts only once the modal window has loaded and posts Close to it when done. Meanwhile
 * OnWorkerProgress reaches the window under m_lock while m_progressForm is set.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// Runs _Run on a worker thread, optionally under a progress window fed by OnWorkerProgress,
    /// and returns its result or rethrows its exception. Callable from any thread: the window runs
    /// its own message loop on the calling thread.
    /// </summary>
    public abstract class AsyncWorker<TParam, TResult>
    {
        protected readonly ILogger m_logger;
        private readonly object m_lock = new object();
        private WorkerProgressForm m_progressForm;

        protected AsyncWorker()
        {
            m_logger = AppLogger.CreateLogger(GetType());
        }

        protected abstract TResult _Run(TParam param);

        /// <summary>Shows the progress in the progress window, when there is one.</summary>
        protected virtual void OnWorkerProgress(long current, long total, string message)
        {
            // Under the lock, a report sent after Run has cleared m_progressForm is dropped
            // instead of reaching a disposed window.
            lock (m_lock)
                m_progressForm?.Report(current, total, message);
        }

        /// <param name="showProgress">Show a progress window over the owner while the work runs.</param>
        /// <param name="topMost">Keep that window above all others.</param>
        public TResult Run(TParam param, bool showProgress, bool topMost, IWin32Window owner)
        {
            TResult result = default(TResult);
            ExceptionDispatchInfo error = null;
            // An owner that is not a Control, or null, gives a window centred on the screen with
            // no title.
            WorkerProgressForm form = showProgress ? new WorkerProgressForm(owner as Control, topMost) : null;
            var worker = new Thread(() =>
            {
                try
                {
                    result = _Run(param);
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                // Close must run on the window's thread, so it is posted. That ends ShowDialog on
                // the calling thread.
                form?.BeginInvoke(new Action(form.Close));
            }) { IsBackground = true, Name = GetType().Name };

            if (form == null)
            {
                worker.Start();
            }
            else
            {
                m_progressForm = form;
                // Starting in Load ensures the window's handle exists before the worker can call
                // BeginInvoke on it.
                form.Load += (o, e) => worker.Start();
                form.ShowDialog();
                lock (m_lock)
                    m_progressForm = null;
                form.Dispose();
            }
            // Join covers both cases, and it makes result and error visible to this thread before
            // they are read.
            worker.Join();
            // Throw keeps the worker's original stack trace.
            error?.Throw();
            return result;
        }

        private class WorkerProgressForm : Form
        {
            private readonly Label m_message = new Label { Dock = DockStyle.Top, Height = 40 };
            private readonly ProgressBar m_bar = new ProgressBar { Dock = DockStyle.Top };

            public WorkerProgressForm(Control owner, bool topMost)
            {
                ClientSize = new Size(360, 70);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                ControlBox = false;
                TopMost = topMost;
                Text = owner?.Text;
                Controls.Add(m_bar);
                Controls.Add(m_message);
                if (owner != null)
                {
                    Rectangle bounds = owner.Bounds;
                    StartPosition = FormStartPosition.Manual;
                    // Centres the window over the owner: an owner at X 100 with width 800 puts a
                    // 380-wide window at 100 + 420/2 = 310.
                    Location = new Point(bounds.X + (bounds.Width - Width) / 2, bounds.Y + (bounds.Height - Height) / 2);
                }
                else
                {
                    StartPosition = FormStartPosition.CenterScreen;
                }
            }

            public void Report(long current, long total, string message)
            {
                // Reports come from the worker thread, so the update is posted to the window's
                // thread.
                BeginInvoke(new Action(() =>
                {
                    m_message.Text = message;
                    // Percent of total capped at 100: 30 of 120 gives 25. A total of 0 or less
                    // gives 0 and avoids dividing by zero.
                    m_bar.Value = total <= 0 ? 0 : (int)Math.Min(100, current * 100 / total);
                }));
            }
        }
    }
}
