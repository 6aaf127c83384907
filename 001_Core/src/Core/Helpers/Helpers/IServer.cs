/*
 * Describes a configured server: identity, address, credentials, version and cameras. ViewsList is
 * the only settable member, and CreateDefaultViews builds views using a flag that says whether the
 * device is a phone.
 */
using System;
using System.Collections.Generic;
using Core.Helpers.Profiles;

namespace Core.Helpers.Helpers
{
    public interface IServer
    {
        Guid Id { get; }
        bool IsActiveDirectoryUser { get; }
        string IpAddress { get; }
        string Name { get; }
        string User { get; }
        string PasswordHash { get; }
        string OriginalPassword { get; }
        bool IsDemoServer { get; }
        Version VersionOfServer { get; }
        IEnumerable<ICamera> Cameras { get; }
        IEnumerable<IView> ViewsList { get; set; }

        void CreateDefaultViews(bool isPhone);
    }
}
