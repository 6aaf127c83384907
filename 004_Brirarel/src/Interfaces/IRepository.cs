/*
 * Generic store of reference-type entities keyed by Guid: get one or all, save synchronously or
 * asynchronously, or delete by entity, by id, or all.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brirarel.Interfaces
{
    public interface IRepository<T> where T : class
    {
        T Get(Guid id);

        List<T> GetAll();

        void Save(T entity);

        Task SaveAsync(T entity);

        void Delete(T entity);

        void Delete(Guid id);

        void DeleteAll();
    }
}
