/*
 * A cache that adds a Synchronize call taking the chosen synchronization strategy.
 */
namespace Core.Helpers.Cache
{
    public interface IDualRamDiskCache<TKey, TElement> : ICache<TKey, TElement>
    {
        void Synchronize(DualRamDiskCacheSynchronizationStrategy dualCacheSynchronizeStrategy);
    }
}
