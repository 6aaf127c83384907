/*
 * Presents an id-to-label dictionary as a single-choice radio list and reports the chosen id. Rows
 * map to entries by dictionary enumeration order, so GetItemId turns a row position into its key.
 * Setting CurrentValue to a known key refreshes the rows and raises ValueSelected, and unknown
 * keys are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Brirarel.Models;
using Object = Java.Lang.Object;

namespace Brirarel.UIControls.Adapters
{
    public class PreferenceListAdapter : BaseAdapter<string>
    {
        private readonly Dictionary<int, string> _values;
        private readonly Context _context;
        /// <summary>
        /// Holds a dictionary key, not a position, and the initial value is not checked against the
        /// keys.
        /// </summary>
        private int _currentValue;

        public PreferenceListAdapter(Dictionary<int, string> values, Context context, int initialValue = 0)
        {
            _values = values;
            _context = context;
            _currentValue = initialValue;
        }

        public event EventHandler<PreferenceListItemSelectedEventArgs> ValueSelected;

        public int CurrentValue
        {
            get => _currentValue;
            set
            {
                // Without this guard an unknown key would leave every radio unchecked and still
                // raise ValueSelected.
                if (!_values.ContainsKey(value))
                {
                    return;
                }

                _currentValue = value;
                // Refreshes the rows so that only the row whose key equals the new value is
                // checked.
                NotifyDataSetChanged();
                RaiseValueSelected(new PreferenceListItemSelectedEventArgs(CurrentValue));
            }
        }

        public override long GetItemId(int position)
        {
            // Example: for {5:"Low", 9:"High"}, position 1 gives id 9.
            return _values.ElementAt(position).Key;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView;
            if (row == null)
            {
                row = LayoutInflater.FromContext(_context)
                    .Inflate(Resource.Layout.item_preference_radiobutton, null);
                // One handler per row view; it reads the position the row is bound to now.
                if (row.FindViewById(Resource.Id.RadioButton) is AppCompatRadioButton newRadioButton)
                    newRadioButton.Click += (sender, args) => { CurrentValue = (int) GetItemId((int) newRadioButton.Tag); };
            }
            
            if (row.FindViewById(Resource.Id.RadioButton) is AppCompatRadioButton radioButton)
            {
                radioButton.Text = _values.ElementAt(position).Value;
                radioButton.Tag = position;
                radioButton.Checked = GetItemId(position) == CurrentValue;
            }

            return row;
        }

        public void SetValue(int id)
        {
            if (!_values.ContainsKey(id))
            {
                return;
            }
            // This has the same effect as assigning CurrentValue, whose setter repeats the key
            // check.
            CurrentValue = id;
        }

        private void RaiseValueSelected(PreferenceListItemSelectedEventArgs e)
        {
            ValueSelected?.Invoke(this, e);
        }

        public override int Count => _values.Count;

        /// <summary>
        /// Indexes by enumeration position, the same as GetItemId.
        /// </summary>
        public override string this[int position] => _values.ElementAt(position).Value;
    }
}
