/*
 * Fills the bar by elapsed time, not by real work. AutoProgressStart records the start time and
 * starts a 100 ms WinForms timer. Each tick sets Value to the elapsed share of
 * AutoProgressExpectedSeconds times Maximum, and the timer stops once the bar is full.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELDEBEX.Library.ControlLibrary
{
    /// <summary>A progress bar that can fill itself over an expected time.</summary>
    public class ProgressBarControlCustom : ProgressBarControl
    {
        private readonly Timer m_timer = new Timer { Interval = 100 };
        private DateTime m_started;

        public ProgressBarControlCustom()
        {
            m_timer.Tick += (o, e) =>
            {
                // Example: with Maximum 100, 10 expected seconds and 2.5 seconds elapsed, this
                // gives 0.25 and Value 25. With 0 expected seconds the ratio is infinity, so the
                // bar jumps to full.
                double done = (DateTime.Now - m_started).TotalSeconds / AutoProgressExpectedSeconds;
                Value = (int)(Math.Min(1, done) * Maximum);
                if (Value == Maximum)
                    m_timer.Stop();
            };
        }

        public double AutoProgressExpectedSeconds { get; set; }

        /// <summary>Fills the bar from empty to full in about AutoProgressExpectedSeconds.</summary>
        public void AutoProgressStart()
        {
            m_started = DateTime.Now;
            Value = 0;
            m_timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is owned by the control and disposed with it.
            if (disposing)
                m_timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
