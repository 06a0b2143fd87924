/*
 * Wraps the CMS Dynamic Data Store factory with generic helpers to save, find, page and delete
 * items. Each method looks up its store from DynamicDataStoreFactory.Instance on every call, by
 * type or by name. Most return null, false or default when no store exists. SaveOrUpdate and
 * GetItem(string) share one rule: the lookup key is the first public property marked with
 * EPiServerDataIndexAttribute.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Repositories.Readers
{
    public class DdsReader : IDdsReader
    {
        public DynamicDataStore GetStore<T>() where T : IDynamicData
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(T));
        }

        public DynamicDataStore GetStore(string name)
        {
            return DynamicDataStoreFactory.Instance.GetStore(name);
        }

        public void DeleteStore(Type storeType, bool deleteItems = true)
        {
            DynamicDataStoreFactory.Instance.DeleteStore(storeType, deleteItems);
        }

        /// <summary>
        /// Picks the store from the runtime type of item rather than from T, and returns true only
        /// when Save hands back a non-null Identity.
        /// </summary>
        public bool SaveItem<T>(T item) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(item.GetType());
            if (store == null)
                return false;

            return store.Save(item) != null;

        }

        /// <summary>
        /// Replaces instead of merging: the first stored T whose index key equals obj's key is
        /// deleted before obj is saved, so the result is the Identity Save gives obj. Returns null
        /// when T has no store or no indexed property.
        /// </summary>
        public Identity SaveOrUpdate<T>(object obj) where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));
            if (store == null)
            {
                return null;
            }

            // Takes the first property that carries EPiServerDataIndexAttribute, inherited
            // attributes included; for DdsSSMLModel that is SSMLProjectFlowName.
            var prop = typeof(T).GetProperties().Select(pi => new { Property = pi, Attribute = pi.GetCustomAttributes(typeof(EPiServerDataIndexAttribute), true).FirstOrDefault() as EPiServerDataIndexAttribute }).Where(x => x.Attribute != null).ToList().FirstOrDefault();
            if (prop == null)
            {
                return null;
            }
            // Example: an obj whose SSMLProjectFlowName is "Intro" finds the stored "Intro" entry,
            // deletes it, then saves obj in its place.
            var keyValue = prop.Property.GetValue(obj, null);
            var item = store.Find<T>(prop.Property.Name, keyValue).FirstOrDefault();
            if (item != null)
            {
                store.Delete(item);
            }

            return store.Save(obj);
        }

        public IList<T> GetAllItems<T>() where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));
            if (store == null)
            {
                return null;
            }

            return store.Items<T>().ToList();
        }

        /// <summary>
        /// Example: skip 2000 and take 1000 return items 2001 to 3000; a skip past the end gives an
        /// empty list, not null.
        /// </summary>
        public IList<T> GetPageItems<T>(int skip = 0, int take = 1000) where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));
            if (store == null)
            {
                return null;
            }

            return store.Items<T>().Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// The store comes from item's runtime type; true only means a store was found, not that a
        /// row was removed.
        /// </summary>
        public bool DeleteItem<T>(T item) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(item.GetType());
            if (store == null)
                return false;

            store.Delete(item);
            return true;
        }

        public T GetItem<T>(string id) where T : class
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));
            if (store == null)
            {
                return null;
            }

            var prop = typeof(T).GetProperties().Select(pi => new { Property = pi, Attribute = pi.GetCustomAttributes(typeof(EPiServerDataIndexAttribute), true).FirstOrDefault() as EPiServerDataIndexAttribute }).Where(x => x.Attribute != null).ToList().FirstOrDefault();
            if (prop == null)
            {
                return null;
            }

            // Builds x => x.Property == id for the indexed property; that property must be of type
            // string, because Expression.Equal throws when a string constant is compared with
            // another type.
            ParameterExpression parameterExpression = Expression.Parameter(typeof(T));
            var expression = Expression.Lambda<Func<T, bool>>(Expression.Equal(Expression.Property(parameterExpression, typeof(T).GetProperty(prop.Property.Name)), Expression.Constant(id)), parameterExpression);
            return store.Items<T>().FirstOrDefault(expression);
        }

        /// <summary>
        /// Matches only when both StoreId and ExternalId equal those of id; no match gives
        /// default(T).
        /// </summary>
        public T GetItem<T>(Identity id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            var item = store.Items<T>().FirstOrDefault(x => x.Id.StoreId == id.StoreId && x.Id.ExternalId == id.ExternalId);
            if (item != null)
            {
                return item;
            }

            return default(T);
        }

        /// <summary>
        /// Matches on the numeric StoreId part of the Identity alone.
        /// </summary>
        public T GetItem<T>(long id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            var item = store.Items<T>().FirstOrDefault(x => x.Id.StoreId == id);
            if (item != null)
            {
                return item;
            }

            return default(T);
        }

        /// <summary>
        /// Matches on the Guid ExternalId part of the Identity alone.
        /// </summary>
        public T GetItem<T>(Guid id) where T : IDynamicData
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(T));

            if (store == null)
            {
                return default(T);
            }

            var item = store.Items<T>().FirstOrDefault(x => x.Id.ExternalId == id);
            if (item != null)
            {
                return item;
            }

            return default(T);
        }

        #region SSML

        /// <summary>
        /// Loads every stored DdsSSMLModel entry into one list, with no paging.
        /// </summary>
        public List<DdsSSMLModel> GetSSMLAllEntries()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(DdsSSMLModel)).Items<DdsSSMLModel>().ToList();
        }

        #endregion
    }
}
