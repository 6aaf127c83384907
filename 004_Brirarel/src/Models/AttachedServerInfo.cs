/*
 * Immutable value holding a server's address, display name and id, each set once by the
 * constructor.
 */
using System;

namespace Brirarel.Models
{
    public struct AttachedServerInfo
    {
        public string Url { get; }
        public string Name { get; }
        public Guid Id { get; }

        public AttachedServerInfo(string url, string name, Guid id)
        {
            Url = url;
            Name = name;
            Id = id;
        }
    }
}
