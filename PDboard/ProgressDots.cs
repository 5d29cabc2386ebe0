using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dashboard
{
    /// <summary>
    /// A row of dots that grows while the program loads: it steps by itself while started, and
    /// one step more for each plug-in loaded (CountUp).
    /// </summary>
    public class ProgressDots : TextBlock
    {
        private const int MAX_DOTS = 5;
        private readonly DispatcherTimer _Timer = new DispatcherTimer();
        private int _Count;

        public ProgressDots()
        {
            _Timer.Interval = TimeSpan.FromMilliseconds(300);
            _Timer.Tick += (sender, e) => CountUp();
        }

        public void Start()
        {
            _Count = 0;
            Text = "";
            _Timer.Start();
        }

        public void Stop()
        {
            _Timer.Stop();
            Text = "";
        }

        public void CountUp()
        {
            _Count = (_Count % MAX_DOTS) + 1;
            Text = new string('.', _Count);
        }
    }
}
