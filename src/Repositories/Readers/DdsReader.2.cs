using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Repositories.Readers
{
    /// <summary>
    /// DDS reader instance
    /// </summary>
    public class DdsReader : IDdsReader
    {
        /// <summary>
        /// Get the store
        /// </summary>
        /// <typeparam name="T">The store type</typeparam>
        /// <returns>The store</returns>
        public DynamicDataStore GetStore<T>() where T : IDynamicData
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(T));
        }

        /// <summary>
        /// Get the store
        /// </summary>
        /// <param name="name">The store name</param>
        /// <returns>The store</returns>
        public DynamicDataStore GetStore(string name)
        {
            return DynamicDataStoreFactory.Instance.GetStore(name);
        }

        /// <summary>
        /// Delete a store
        /// </summary>
        /// <param name="storeType">The store type</param>
        /// <param name="deleteItems">Delete the items</param>
        public void DeleteStore(Type storeType, bool deleteItems = true)
        {
            DynamicDataStoreFactory.Instance.DeleteStore(storeType, deleteItems);
        }

        /// <summary>
        /// Save an item
        /// </summary>
        /// <typeparam name="T">The store type</typeparam>
        /// <param name="item">The item</param>
        /// <returns>The item save result</returns>
        public bool SaveItem<T>(T item) where T : IDynamicData
        {
            // Uses the runtime type of the item, so a subclass is saved to its own store rather
            // than the store for T.
            var store = DynamicDataStoreFactory.Instance.GetStore(item.GetType());

            if (store == null)
            {
                return false;
            }

            // Reports success only when the store returns an identity.
            return store.Save(item) != null;
        }

        /// <summary>
        /// Save or update item
        /// </summary>
        public Identity SaveOrUpdate<T>(object obj) where T : class
        {
            // Finds the first property marked as a data index and treats it as the unique key for
            // the upsert.
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return null;
            }

            var pis = typeof(T).GetProperties().Select(pi =>
                new
                {
                    Property = pi,
                    Attribute = pi.GetCustomAttributes(typeof(EPiServerDataIndexAttribute), true).FirstOrDefault() as EPiServerDataIndexAttribute
                })
                .Where(x => x.Attribute != null).ToList().FirstOrDefault();

            // Types with no indexed property cannot be matched, so nothing is saved.
            if (pis == null)
            {
                return null;
            }

            var fieldValue = pis.Property.GetValue(obj, null);
            var result = store.Find<T>(pis.Property.Name, fieldValue).FirstOrDefault();

            // Any existing item with the same key is deleted and a new one saved, so the stored
            // item gets a new identity rather than keeping the old one.
            if (result != null)
            {
                store.Delete(result);
            }

            return store.Save(obj);
        }

        /// <summary>
        /// Get all the items from store
        /// </summary>
        public IList<T> GetAllItems<T>() where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                // Null, not an empty list, when no store exists; callers must check for both.
                return null;
            }

            return store.Items<T>().ToList();
        }

        /// <summary>
        /// Get a page of items from store (pagination)
        /// </summary>
        /// <param name="skip">Amount to skip, default is 0</param>
        /// <param name="take">Amount to take, default is 1000</param>
        public IList<T> GetPageItems<T>(int skip = 0, int take = 1000) where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return null;
            }

            // Both the skip and the take are applied by the store query, so with the defaults this
            // returns at most the first 1000 items.
            return store.Items<T>().Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// Delete an item from store
        /// </summary>
        public bool DeleteItem<T>(T item) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(item.GetType());

            if (store == null)
            {
                return false;
            }

            store.Delete(item);

            // Returns true whenever a store exists, whether or not the item was found in it.
            return true;
        }

        /// <summary>
        /// Get a specific item from store
        /// </summary>
        public T GetItem<T>(string id) where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            // The string id is compared with the first indexed property, so that property must be
            // a string or the expression build throws.
            var pis = typeof(T).GetProperties().Select(pi =>
                new
                {
                    Property = pi,
                    Attribute = pi.GetCustomAttributes(typeof(EPiServerDataIndexAttribute), true).FirstOrDefault() as EPiServerDataIndexAttribute
                })
                .Where(x => x.Attribute != null).ToList().FirstOrDefault();

            if (pis == null)
            {
                return default(T);
            }

            // Need to build the dynamic GetItem<T> call
            var parameterItem = Expression.Parameter(typeof(T));
            // Builds x => x.Key == id at run time so the store can filter on a property chosen by
            // reflection.
            var body = Expression.Equal(Expression.Property(parameterItem, typeof(T).GetProperty($"{pis.Property.Name}")), Expression.Constant(id));
            var lambda = Expression.Lambda<Func<T, bool>>(body, parameterItem);

            return store.Items<T>().FirstOrDefault(lambda);
        }

        /// <summary>
        /// Get an item from store
        /// </summary>
        public T GetItem<T>(Identity id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            // Both the store id and the external id must match.
            var result = store.Items<T>().FirstOrDefault(x => x.Id.StoreId == id.StoreId && x.Id.ExternalId == id.ExternalId);

            if (result != null)
            {
                return result;
            }

            return default(T);
        }

        /// <summary>
        /// Get a specific item from store
        /// </summary>
        public T GetItem<T>(long id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            // Matches on the store id alone.
            var result = store.Items<T>().FirstOrDefault(x => x.Id.StoreId == id);

            if (result != null)
            {
                return result;
            }

            return default(T);
        }

        /// <summary>
        /// Get a specific item from store
        /// </summary>
        public T GetItem<T>(Guid id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            var result = store.Items<T>().FirstOrDefault(x => x.Id.ExternalId == id);

            if (result != null)
            {
                return result;
            }

            return default(T);
        }

        /// <summary>
        /// Return all SSML models
        /// </summary>
        /// <returns>Return all SSML models</returns>
        public List<DdsSSMLModel> GetSSMLAllEntries()
        {
            // Unlike the generic readers this does not check for a missing store, so a null store
            // would throw here.
            return DynamicDataStoreFactory.Instance.GetStore(typeof(DdsSSMLModel)).Items<DdsSSMLModel>().ToList();
        }
    }
}
