/*
 * Runs an action once, after a delay of shift milliseconds, on a dispatcher timer; the tick
 * handler invokes the action and then stops the timer so it does not repeat.
 */
using System;
using System.Windows.Threading;

namespace DevExpress.AgRichEdit.Extensions {
    public class ShiftedExecute {
        private Action Method;
        private DispatcherTimer Timer = new DispatcherTimer();

        public ShiftedExecute(Action method, int shift) {
            Method = method;
            Timer.Interval = new TimeSpan(0, 0, 0, 0, shift);
			Timer.Tick += new EventHandler(timer_Tick);
			Timer.Start();
		}
		void timer_Tick(object sender, EventArgs e) {
			Method.Invoke();
			Timer.Stop();
		}
	}
}
