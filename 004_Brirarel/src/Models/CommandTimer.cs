/*
 * Raises Fire repeatedly between Start and Stop, from a System.Timers timer whose ticks run on
 * thread-pool threads every continuous interval (200 ms by default). Outside step mode every tick
 * fires. In step mode a tick fires only when more than the step interval (1500 ms by default) has
 * passed since the last raise.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
namespace Brirarel.Models
{
    /// <summary>
    /// Таймер для срабатывания команд(нажатие стрелок на экран и т.д)
    /// </summary>
    public class CommandTimer
    {
        private readonly Timer _commandTimer;
        private readonly bool _stepCommandMode;
        private readonly int _stepCommandIntervalMs;
        private DateTime _lastActionRaisedTime;

        public event Action Fire;

        public CommandTimer(bool stepCommandMode, int stepCommandIntervalMs = 1500, int continiousCommandIntervalMs = 200)
        {
            _stepCommandMode = stepCommandMode;
            _stepCommandIntervalMs = stepCommandIntervalMs;
            _commandTimer = new Timer(continiousCommandIntervalMs);
            _commandTimer.Elapsed += CommandTimerAction;
        }

        public void Start()
        {
            _commandTimer.Start();
        }

        public void Stop()
        {
            _commandTimer.Stop();
        }

        private void CommandTimerAction(object sender, ElapsedEventArgs e)
        {
            // The last-raise time starts at DateTime.MinValue, so the first tick always fires.
            // With the defaults, step mode then fires about every 1600 ms: the first 200 ms tick
            // that passes 1500 ms.
            var timeFromLastRiseActionMs = (DateTime.UtcNow - _lastActionRaisedTime).TotalMilliseconds;
            if (!_stepCommandMode || timeFromLastRiseActionMs > _stepCommandIntervalMs)
            {
                RaiseAction();
            }
        }

        private void RaiseAction()
        {
            if (Fire == null)
            {
                return;
            }
            Fire.Invoke();
            _lastActionRaisedTime = DateTime.UtcNow;
        }
    }
}
