/*
 * Logging contract: errors with a type id and info, and plain info messages.
 */
using System;

namespace Core.Helpers.Logger
{
    public interface ILogger
    {
        void LogError(Exception ex, string typeId, string info, bool criticalError = false);
        void LogInfo(string info);
    }
}
