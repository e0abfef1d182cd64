// Stand-in for the Seal utility library (Seal.General.DelayEvent): raises OnDelay once, on the UI thread, after a delay.
using System;
using System.Collections.Generic;

namespace Seal.General
{
    public delegate void DelayEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Raises <see cref="OnDelay"/> once, the given number of milliseconds after <see cref="Delay"/>,
    /// with the object given to Delay as the sender. Runs through a Windows Forms timer, so the
    /// event comes on the thread (with a message loop) that called Delay.
    /// </summary>
    public class DelayEvent
    {
        // Keeps pending delays alive until they fire.
        private static readonly HashSet<DelayEvent> pending = new HashSet<DelayEvent>();

        private readonly int milliseconds;
        private System.Windows.Forms.Timer timer;
        private object target;

        public event DelayEventHandler OnDelay;

        public DelayEvent(int ms)
        {
            milliseconds = Math.Max(1, ms);
        }

        public void Delay(object sender)
        {
            target = sender;
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += timer_Tick;
            }
            timer.Stop();
            timer.Interval = milliseconds;
            lock (pending) { pending.Add(this); }
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            timer.Dispose();
            timer = null;
            lock (pending) { pending.Remove(this); }
            object obj = target;
            target = null;
            OnDelay?.Invoke(obj, EventArgs.Empty);
        }
    }
}
