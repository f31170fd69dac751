/*
 * Runs registered activities periodically from a single System.Threading.Timer. Each added
 * activity is wrapped in a ScheduleItem with its own interval. The timer period is taken from the
 * first interval and then recomputed through SchedulingManagerUtils.GetGcd with each new one.
 * Every tick walks all items under the list lock and executes those that report themselves ready.
 * The timer is created lazily on the first add and released by Dispose, which also clears the
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Utils;
using Activity = IXVEVO.PC.Activation.Activities.Activity;

namespace IXVEVO.PC.Activation.Extentions
{
    public class SchedulingManager : IDisposable
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (SchedulingManager));
        /// <summary>
        /// Guarded by locking the list itself; the timer callback holds the same lock while it runs
        /// items.
        /// </summary>
        private readonly List<ScheduleItem> _items = new List<ScheduleItem>(); 
        private Timer _timer;
        /// <summary>
        /// Current timer period in milliseconds; 0 means no timer has been started yet. It is not
        /// reset when items are removed or cleared.
        /// </summary>
        private int _interval; 

        public void AddActivity(Activity activity, int executingInterval)
        {
            _logger.Entry("AddActivity");
            var scheduleItem = new ScheduleItem(activity, executingInterval);
            _logger.Info(string.Format("Adding Activity: {0}", activity.Name));
            lock (_items)
            {
                // Duplicates are judged by ScheduleItem's own equality; a duplicate leaves the
                // timer untouched.
                if (!_items.Contains(scheduleItem))
                {
                    _items.Add(scheduleItem);
                    ReconfigureTimer(executingInterval);
                }
                else
                {
                    _logger.Warn("Activity already exists");
                }
            }
            _logger.Exit("AddActivity");
        }

        public void RemoveActivity(ScheduleItem item)
        {
            RemoveActivity(item.Name);
        }

        public void RemoveActivity(Activity activity)
        {
            RemoveActivity(activity.Name);
        }

        /// <summary>
        /// Removes only the first item with that name and does not recalculate the timer period.
        /// </summary>
        public void RemoveActivity(string activityName)
        {
            _logger.Entry("RemoveActivity");
            _logger.Info(string.Format("Removing activity: {0}", activityName));
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Name == activityName)
                {
                    lock (_items)
                    {
                        _items.RemoveAt(i);
                    }
                    break;
                }
            }
            _logger.Exit("RemoveActivity");
        }

        public bool ActivityExists(string activityName)
        {
            return _items.Any(scheduleItem => scheduleItem.Name == activityName);
        }
        
        private void ReconfigureTimer(int activityExecutingInterval)
        {
            _logger.Entry("ReconfigureTimer");
            ResetTimer(CalculateNewInterval(activityExecutingInterval));
            _logger.Exit("ReconfigureTimer");
        }

        private int CalculateNewInterval(int activityExecutingInterval)
        {
            _logger.Entry("CalculateNewInterval");
            // Example: with no timer yet, a first activity at 5000 ms sets the period to 5000;
            // after that, each new interval is combined with the current period through GetGcd.
            var newIterval = (_interval == 0 ? activityExecutingInterval
                : SchedulingManagerUtils.GetGcd(_interval, activityExecutingInterval));
            _logger.Exit(String.Format("CalculateNewInterval: return: {0} Milisecs",newIterval));
            return newIterval;
        }

        private void ResetTimer(int newInterval)
        {
            _logger.Entry("ResetTimer");
            _logger.DebugEx("Checking intervals. Previous:{0}; Current:{1}",_interval,newInterval);
            // An unchanged period leaves the running timer alone, so its tick schedule is not
            // restarted.
            if (newInterval != _interval)
            {
                _logger.Debug("Intervals are. Reseting timer.");
                if (_timer == null)
                {
                    _logger.DebugEx("Creating new timer. Inerval:{0}",newInterval);
                    // A due time of 0 makes the first tick fire at once, both when the timer is
                    // created and when it is changed.
                    _timer = new Timer(ExecuteAll, null, 0, newInterval);
                }
                else
                {
                    _logger.DebugEx("Reseting existing timer. Inerval:{0}",newInterval);
                    _timer.Change(0, newInterval);
                }
                _interval = newInterval;
            }
            _logger.Exit("ResetTimer");
        }

        private void ExecuteAll(object state)
        {
            _logger.Entry("ExecuteAll");
            lock (_items)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    ScheduleItem task = _items[i];
                    // The timer fires at the combined period, so each item reports through
                    // IsReadyToExecute whether its own interval has come round.
                    if (task.IsReadyToExecute)
                    {
                        task.Execute();
                    }
                }
            }
            _logger.Exit("ExecuteAll");
        }

        protected virtual void Cleanup()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
            this.ClearAllActivities();
        }

        public void Dispose()
        {
            Cleanup();
        }

        public void ClearAllActivities()
        {
            _logger.Entry("ClearAllActivities");
            lock (_items)
            {
                this._items.Clear();
            }
            _logger.Exit("ClearAllActivities");
        }
    }
}
