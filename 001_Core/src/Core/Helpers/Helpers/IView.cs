/*
 * A named view that maps integer keys to camera ids, with a test for whether it matches a Profile.
 */
using System;
using System.Collections.Generic;
using Core.Helpers.Profiles;

namespace Core.Helpers.Helpers
{
    public interface IView
    {
        Guid ViewId { get; }
        string ViewName { get; }
        Dictionary<int, Guid> Cameras { get; }
        bool IsServerView { get; set; }
        bool IsEqualsProfile(Profile profile);
    }
}
