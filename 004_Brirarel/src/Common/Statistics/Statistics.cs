/*
 * Keeps a running min, max and average of a stream of samples over a sliding window made of
 * portions. BaseFlowStatistics.Add turns each raw item into a number through GetValue, adds it to
 * the open portion, and asks IsPortionFull whether to close it. A closed portion's average, min
 * and max join queues that keep at most AnalysePortions entries. The subclasses supply the
 * conversion and the closing rule: intervals between DateTime stamps or tick counts split by time,
 * or plain doubles split by count. Every public member works under ObjLocker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Util;

namespace Common.Statistics
{
	public class DateTimeFlowStatistics : BaseFlowStatistics<DateTime>
	{
        /// <summary>
        /// One portion's length in ms is the window split evenly and never below 1, so the defaults
        /// give 5000 / 5 = 1000 ms.
        /// </summary>
        private readonly double _portionAnalyseWindowMs;
		/// <summary>
		/// default(DateTime) means no previous stamp yet, so the first Add only seeds this field
		/// and yields no value.
		/// </summary>
		private DateTime _lastValueTicks;


		public DateTimeFlowStatistics(double analyseWindowMs = 5000.0, int analysePortions = 5)
			: base(analysePortions)
		{
			lock (ObjLocker)
			{
				_portionAnalyseWindowMs = analyseWindowMs / analysePortions;
				if (_portionAnalyseWindowMs < 1.0)
				{
					_portionAnalyseWindowMs = 1.0;
				}
			}
		}

		protected override double? GetValue(DateTime rawValue)
		{
			double? result = null;
			if (_lastValueTicks != default(DateTime))
			{
				// A backwards step is turned into null below, so Add drops it, but the stamp still
				// becomes the new reference.
				result = (rawValue - _lastValueTicks).TotalMilliseconds;
			}

			if (result < 0.0)
			{
				result = null;
			}
			_lastValueTicks = rawValue;
			return result;
		}

		protected override bool IsPortionFull(DateTime rawValue)
		{
			// The portion closes once the current stamp is at least one portion length after the
			// first accepted stamp in it.
			return (rawValue - PortionFirstItemRawValue).TotalMilliseconds >= _portionAnalyseWindowMs;
		}

		protected override void BaseClear()
		{
			_lastValueTicks = default(DateTime);
		}
	}


	public class DoubleFlowStatistics : BaseFlowStatistics<double>
	{
		private readonly int _portionMaxElementsCount;

		public DoubleFlowStatistics(int maxElementsCount, int analysePortions = 5)
			: base(analysePortions)
		{
			lock (ObjLocker)
			{
				// This is integer division: 100 elements over 5 portions closes each portion at 20
				// items, while 3 over 5 gives 0, which is raised to 1.
				_portionMaxElementsCount = maxElementsCount / analysePortions;
				if (_portionMaxElementsCount < 1)
					_portionMaxElementsCount = 1;
			}
		}

		protected override double? GetValue(double rawValue)
		{
			return rawValue;
		}

		protected override bool IsPortionFull(double rawValue)
		{
			// Add has already counted this item, so with a limit of 20 the portion closes on its
			// 20th value.
			return PortionIndexOfItems >= _portionMaxElementsCount;
		}

		protected override void BaseClear()
		{}
	}


	public class TickCountFlowStatistics : BaseFlowStatistics<int>
	{
		private readonly double _portionAnalyseWindowMs;
		private int _lastValueTicks;



		public TickCountFlowStatistics(double analyseWindowMs = 5000.0, int analysePortions = 5)
			: base(analysePortions)
		{
			lock (ObjLocker)
			{
				_portionAnalyseWindowMs = analyseWindowMs / analysePortions;
				if (_portionAnalyseWindowMs < 1.0)
				{
					_portionAnalyseWindowMs = 1.0;
				}
			}
		}

		protected override double? GetValue(int rawValue)
		{
			double? result = null;
			// A stored 0 means there is no previous tick, so the first sample only seeds the
			// reference.
			if (_lastValueTicks != 0)
			{
				result = rawValue - _lastValueTicks;
			}

			if (result < 0.0)
			{
				result = null;
			}
			_lastValueTicks = rawValue;
			return result;
		}

		protected override bool IsPortionFull(int rawValue)
		{
			return rawValue - PortionFirstItemRawValue >= _portionAnalyseWindowMs;
		}

		protected override void BaseClear()
		{
			_lastValueTicks = 0;
		}

	}




	

	public abstract  class BaseFlowStatistics<T>
	{
        protected readonly object ObjLocker = new object();
		protected readonly int AnalysePortions;
		/// <summary>
		/// Counts the values accepted into the open portion. At 0, the next value starts a new
		/// portion.
		/// </summary>
		protected int PortionIndexOfItems;
		protected T PortionFirstItemRawValue;

		private double _portionMaxValue;
		private double _portionMinValue;
		private double _portionAvgValue;
        private readonly Queue<double> _portionsMaxValuesQueue = new Queue<double>(5);
		private readonly Queue<double> _portionsMinValuesQueue = new Queue<double>(5);
		private readonly Queue<double> _portionsAvgValuesQueue = new Queue<double>(5);
		private int _lastAddTicks;


		private double _min;
		private double _max;
		private double _avg;
		private double _last;


		protected BaseFlowStatistics(int analysePortions = 5)
		{
			lock (ObjLocker)
			{
				AnalysePortions = analysePortions;
			}
		}

		protected abstract double? GetValue(T rawValue);
		protected abstract bool IsPortionFull(T rawValue);
		protected abstract void BaseClear();

		public double Min
		{
			get
			{
				lock (ObjLocker)
				{
					return _min;
				}
			}
		}

		public double Max
		{
			get
			{
				lock (ObjLocker)
				{
					return _max;
				}
			}
		}

		public double Avg
		{
			get
			{
				lock (ObjLocker)
				{
					return _avg;
				}
			}
		}

		public double Last
		{
			get
			{
				lock (ObjLocker)
				{
					return _last;
					
				}
			}
		}

		public void Add(T rawValue)
		{
			lock (ObjLocker)
			{
				var val = GetValue(rawValue);
				// A null from GetValue, such as a first or backwards stamp, leaves all state
				// untouched, including the activity time.
				if (val == null)
					return;

				var value = val.Value;
				_portionAvgValue += value;
				_last = value;
				// The first value of a portion seeds its min and max and records the raw item that
				// the time-based rules measure from.
				if (PortionIndexOfItems == 0)
				{
					_portionMinValue = value;
					_portionMaxValue = value;
					PortionFirstItemRawValue = rawValue;
				}
				else
				{
					if (_portionMinValue > value)
					{
						_portionMinValue = value;
					}
					if (_portionMaxValue < value)
					{
						_portionMaxValue = value;
					}
				}
				PortionIndexOfItems++;
				if (IsPortionFull(rawValue))
				{
                    var portionAvgValue = _portionAvgValue / PortionIndexOfItems;
					// Trimming to AnalysePortions - 1 before enqueueing keeps the window, with the
					// new portion, at AnalysePortions at most.
					while (_portionsAvgValuesQueue.Count >= AnalysePortions)
					{
						_portionsAvgValuesQueue.Dequeue();
						_portionsMinValuesQueue.Dequeue();
						_portionsMaxValuesQueue.Dequeue();
					}

					int count = _portionsAvgValuesQueue.Count + 1;
					double sum = portionAvgValue + _portionsAvgValuesQueue.Sum();
					// The published average is the unweighted mean of portion averages: a portion
					// averaging 10 over 2 items and one averaging 20 over 8 give 15.
					double average = sum / count;

					double min = _portionsMinValuesQueue.Concat(new [] {_portionMinValue}).Min();
					double max = _portionsMaxValuesQueue.Concat(new[] { _portionMaxValue }).Max();

					_portionsAvgValuesQueue.Enqueue(portionAvgValue);
					_portionsMinValuesQueue.Enqueue(_portionMinValue);
					_portionsMaxValuesQueue.Enqueue(_portionMaxValue);

					_min = min;
					_max = max;
					_avg = average;

					PortionIndexOfItems = 0;
					_portionAvgValue = 0;
					_portionMinValue = 0;
					_portionMaxValue = 0;
				}
				else
				{
					// Between closings the published range only widens to take in the open
					// portion's extremes, and the next closing recomputes it from the kept
					// portions.
					if (_max < _portionMaxValue)
					{
						_max = _portionMaxValue;
					}
					if (_min > _portionMinValue)
					{
						_min = _portionMinValue;
					}
				}
				_lastAddTicks = Environment.TickCount;
			}
		}

		/// <summary>
		/// Resets the queues, the open portion and Min, Max and Avg, and lets the subclass drop its
		/// previous-sample reference. Last keeps its value.
		/// </summary>
		public void Clear()
		{
			lock (ObjLocker)
			{
				_portionsAvgValuesQueue.Clear();
				_portionsMinValuesQueue.Clear();
				_portionsMaxValuesQueue.Clear();
				PortionIndexOfItems = 0;
				PortionFirstItemRawValue = default(T);
				_portionAvgValue = 0;
				_portionMinValue = 0;
				_portionMaxValue = 0;
				_lastAddTicks = 0;
				_avg = 0;
				_max = 0;
				_min = 0;
				BaseClear();
			}
		}

		public bool IsStatisticsActual(int actualPeriodMs = 5000)
		{
			lock (ObjLocker)
			{
				// True only when an accepted value arrived within actualPeriodMs and at least one
				// portion has closed.
				return (Environment.TickCount - _lastAddTicks < actualPeriodMs) && _portionsAvgValuesQueue.Count > 0;
			}
		}
	}
}
