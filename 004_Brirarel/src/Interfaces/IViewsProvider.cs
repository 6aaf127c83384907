/*
 * Inserts a user view under the server with the given id.
 */
using System;
using Manager;

namespace Brirarel.Interfaces
{
    public interface IViewsProvider
    {
        void InsertView(Guid serverId, UserView view);      
    }
}
