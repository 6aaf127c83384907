/*
 * XML shape of a fragment list, serialized under the type name ArchiveFragmentsList; the presenter
 * takes its Fragments from the provider and adds them to the cache.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Helpers.ArchiveTimeline.ArchiveFragments
{
    [XmlType(TypeName = "ArchiveFragmentsList")]
    public class FragmentsList
    {
        /// <summary>
        /// Not read anywhere.
        /// </summary>
        public DateTime FragmentsRequestTime { get; set; }

        [XmlArray]
        public List<ArchiveFragment> Fragments = new List<ArchiveFragment>();
    }
}
