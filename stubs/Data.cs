/*
 * Stand-in for the CMS host (not the real CMS): the dynamic data store, kept in memory for the
 * whole process. A store gives each new item an Identity and hands back the items it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EPiServer.Data
{
    public class Identity
    {
        public long StoreId { get; set; }
        public Guid ExternalId { get; set; }

        public override string ToString() => $"{StoreId}:{ExternalId}";

        public static bool TryParse(string value, out Identity identity)
        {
            identity = null;
            var parts = (value ?? "").Split(':');
            if (parts.Length != 2 || !long.TryParse(parts[0], out var storeId) || !Guid.TryParse(parts[1], out var externalId))
                return false;
            identity = new Identity { StoreId = storeId, ExternalId = externalId };
            return true;
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyCreateStore { get; set; }
        public bool AutomaticallyRemapStore { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EPiServerDataIndexAttribute : Attribute
    {
    }

    public class DynamicDataStore
    {
        private readonly List<IDynamicData> items = new List<IDynamicData>();
        private long lastStoreId;

        /// <summary>
        /// Gives a new item an Identity; an item that has one replaces the stored item with its StoreId.
        /// </summary>
        public Identity Save(object value)
        {
            var item = (IDynamicData)value;
            lock (items)
            {
                if (item.Id == null)
                    item.Id = new Identity { StoreId = ++lastStoreId, ExternalId = Guid.NewGuid() };
                else
                    items.RemoveAll(x => x.Id.StoreId == item.Id.StoreId);
                items.Add(item);
                return item.Id;
            }
        }

        public void Delete(object value)
        {
            var id = ((IDynamicData)value).Id;
            lock (items)
                items.RemoveAll(x => x.Id.StoreId == id?.StoreId);
        }

        public IQueryable<T> Items<T>()
        {
            lock (items)
                return items.OfType<T>().ToList().AsQueryable();
        }

        public IEnumerable<T> Find<T>(string propertyName, object value)
        {
            var property = typeof(T).GetProperty(propertyName);
            return Items<T>().AsEnumerable().Where(x => Equals(property.GetValue(x), value)).ToList();
        }
    }

    public class DynamicDataStoreFactory
    {
        private readonly Dictionary<string, DynamicDataStore> stores = new Dictionary<string, DynamicDataStore>();

        public static DynamicDataStoreFactory Instance { get; } = new DynamicDataStoreFactory();

        /// <summary>
        /// The type's store, created on first use when the type asks for it, else null.
        /// </summary>
        public DynamicDataStore GetStore(Type storeType)
        {
            lock (stores)
            {
                if (!stores.TryGetValue(storeType.FullName, out var store)
                    && storeType.GetCustomAttribute<EPiServerDataStoreAttribute>()?.AutomaticallyCreateStore == true)
                    stores[storeType.FullName] = store = new DynamicDataStore();
                return store;
            }
        }

        public DynamicDataStore GetStore(string storeName)
        {
            lock (stores)
                return stores.GetValueOrDefault(storeName);
        }

        public void DeleteStore(Type storeType, bool deleteItems)
        {
            lock (stores)
                stores.Remove(storeType.FullName);
        }
    }
}
