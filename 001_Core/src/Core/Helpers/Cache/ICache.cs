/*
 * Generic key-value cache contract with single and bulk put, lookup, removal and full read. It
 * also defines a strategy enum that tells a dual RAM and disk cache how to synchronize.
 */
using System.Collections.Generic;

namespace Core.Helpers.Cache
{
    public enum DualRamDiskCacheSynchronizationStrategy
    {
        RewriteRamData,
        UpdateDiskData
    }

    public interface ICache<TKey, TElement>
    {
        void Put(TKey key, TElement obj);

        void Put(IDictionary<TKey, TElement> objects);

        TElement Get(TKey key);

        void Remove(TKey key);

        void RemoveAll();

        IDictionary<TKey, TElement> GetAll();
    }
}
