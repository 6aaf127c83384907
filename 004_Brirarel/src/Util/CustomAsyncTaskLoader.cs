/*
 * Base loader that runs a subclass's LoadDataInternal in the background and remembers that it
 * finished. After that, later starts deliver a result at once until the loader is reset. The
 * result is only a success flag; the loaded data lives in Data.
 */
using System;
using Android.Content;
using Android.Support.V4.Content;

namespace Brirarel.Util
{
	public abstract class CustomAsyncTaskLoader<T> : AsyncTaskLoader
	{
		private bool _dataReady;

		public T Data { get; set; }

		protected CustomAsyncTaskLoader(Context context) : base(context)
		{

		}

		protected abstract void LoadDataInternal();

		public override Java.Lang.Object LoadInBackground()
		{
			try
			{
				LoadDataInternal();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				// This is set even after a failure, so a failed load is not retried until OnReset.
				_dataReady = true;
			}
		}

		protected override void OnStartLoading()
		{
			if (_dataReady)
			{
				DeliverResult(true);
				return;
			}

			ForceLoad();
		}

		protected override void OnReset()
		{
			base.OnReset();

			_dataReady = false;
		}
	}
}
