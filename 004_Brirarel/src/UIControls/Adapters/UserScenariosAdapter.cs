/*
 * Lists user scenarios by name in a bottom-sheet RecyclerView and reports a tapped row through
 * UserScenarioSelected with the row's view. The constructor copies the given sequence into a new
 * list, so later changes to the source do not reach the adapter.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Brirarel.UIControls.ViewHolders;

namespace Brirarel.UIControls.Adapters
{
    public class UserScenariosAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is a public field, so after replacing or editing it the caller has to call
        /// NotifyDataSetChanged for the list to update.
        /// </summary>
        public List<Core.Common.UserScenarios.UserScenario> UserScenarios;

        public UserScenariosAdapter(IEnumerable<Core.Common.UserScenarios.UserScenario> userScenarios)
        {
            UserScenarios = new List<Core.Common.UserScenarios.UserScenario>(userScenarios);
        }

        public event Action<View> UserScenarioSelected;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is BottomSheetItemsDialogViewHolder viewHolder))
            {
                return;
            }

            viewHolder.ItemText.Text = UserScenarios[position].Name;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_bottom_sheet_dialog, parent, false);
            var viewHolder = new BottomSheetItemsDialogViewHolder(view);
            viewHolder.ItemClicked += RaiseItemClicked;
            return viewHolder;
        }

        public override int ItemCount => UserScenarios.Count;

        private void RaiseItemClicked(View view)
        {
            // Listeners receive only the clicked view, not the scenario or its position.
            UserScenarioSelected?.Invoke(view);
        }
    }
}
