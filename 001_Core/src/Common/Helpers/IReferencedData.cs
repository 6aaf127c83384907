/*
 * Disposable data that can create a referenced copy of itself, and each copy is disposable on its
 * own.
 */
using System;

namespace Common.Helpers
{
    public interface IReferencedData : IDisposable
    {
        IReferencedData CreateReferencedCopy();
    }
}
