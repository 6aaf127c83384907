/*
 * Server edit screen holding a login and password. It either finishes with the edited server's
 * Guid or cancels.
 */
using System;

namespace Brirarel.Interfaces
{
    public interface IEditServerView
    {
        string Login { get; set; }

        string Password { get; set; }

        void FinishEditting(Guid edittingServerGuid);

        void CancelEditting();
    }
}
