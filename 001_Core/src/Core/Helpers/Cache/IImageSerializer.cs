/*
 * Saves and restores images by key, either one at a time or as a whole dictionary.
 */
using System.Collections.Generic;

namespace Core.Helpers.Cache
{
    public interface IImageSerializer<TKey, TElement>
    {
        void Serialize(TKey key, TElement image);

        void Serialize(IDictionary<TKey, TElement> images);

        TElement Deserialize(TKey key);

        IDictionary<TKey, TElement> DeserializeAll();
    }
}
