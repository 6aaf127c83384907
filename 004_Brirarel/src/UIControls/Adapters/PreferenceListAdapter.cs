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
    /// <summary>
    /// Radio list built from a dictionary of id and label; positions follow the dictionary's
    /// enumeration order.
    /// </summary>
    public class PreferenceListAdapter : BaseAdapter<string>
    {
        private readonly Dictionary<int, string> _values;
        private readonly Context _context;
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
                // Unknown ids are ignored, with no notify and no event.
                if (!_values.ContainsKey(value))
                {
                    return;
                }

                _currentValue = value;
                NotifyDataSetChanged();
                // Raised even when the value has not changed.
                RaiseValueSelected(new PreferenceListItemSelectedEventArgs(CurrentValue));
            }
        }

        public override long GetItemId(int position)
        {
            return _values.ElementAt(position).Key;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflated without a parent, so the root layout params of the item layout are dropped.
            var row = convertView ?? LayoutInflater.FromContext(_context)
                                      .Inflate(Resource.Layout.item_preference_radiobutton, null);
            
            if (row.FindViewById(Resource.Id.RadioButton) is AppCompatRadioButton radioButton)
            {
                radioButton.Text = _values.ElementAt(position).Value;
                // A handler is added every time a row is bound, so reused rows pile up handlers.
                // The position is stored as the value, which matches an id only when ids equal
                // positions (keys 0, 1, 2 and so on).
                radioButton.Click += (sender, args) => { CurrentValue = position; };
                // Compares position with CurrentValue, which again assumes ids equal positions.
                radioButton.Checked = position == CurrentValue;
            }

            return row;
        }

        public void SetValue(int id)
        {
            if (!_values.ContainsKey(id))
            {
                return;
            }
            CurrentValue = id;
        }

        private void RaiseValueSelected(PreferenceListItemSelectedEventArgs e)
        {
            ValueSelected?.Invoke(this, e);
        }

        public override int Count => _values.Count;

        public override string this[int position] => _values.ElementAt(position).Value;
    }
}
