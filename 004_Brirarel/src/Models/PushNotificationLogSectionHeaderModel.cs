/*
 * Header item for a push log section. It maps its TimePeriod to the localized Today, Yesterday or
 * Earlier title and reports the header view type. Each instance gets a new random Id.
 */
using System;
using System.Collections.Generic;
using static Localization.CustomLocalization;
using Brirarel.Interfaces;
using Brirarel.UIControls.ViewHolders;

namespace Brirarel.Models
{
    public class PushNotificationLogSectionHeaderModel : ISectionedRecyclerViewItem
    {
        private readonly Dictionary<TimePeriod, string> _headers = new Dictionary<TimePeriod, string>
        {
            {TimePeriod.Today, Strings.Today},
            {TimePeriod.Yesterday, Strings.Yesterday},
            {TimePeriod.Earlier, Strings.Earlier}
        };

        public PushNotificationLogSectionHeaderModel(TimePeriod timePeriod)
        {
            TimePeriod = timePeriod;
        }

        public TimePeriod TimePeriod { get; }

        /// <summary>
        /// Only the three periods in _headers have titles; any other value throws on lookup.
        /// </summary>
        public string SectionTitle => _headers[TimePeriod];

        public int ItemType => PushLogSectionViewHolder.Type;

        public Guid Id { get; } = Guid.NewGuid();
    }
}
