using System;
using System.Collections.Generic;
using Android.Content;
using Brirarel.Storage;
using Brirarel.Util;
using Manager;

namespace Brirarel.Controllers
{
    /// <summary>
    /// Loads the stored views (grids) of the connected server in the background.
    /// </summary>
    public class GridsLoader : CustomAsyncTaskLoader<List<UserView>>
    {
        private readonly Guid _serverId;

        public GridsLoader(Context context, Guid serverId) : base(context)
        {
            _serverId = serverId;
        }

        protected override void LoadDataInternal()
        {
            Data = new ViewsRepository(_serverId, new ServersRepository(false)).GetAll();
        }
    }
}
