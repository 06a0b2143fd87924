/*
 * Declares the data-access contract for the dynamic data store: saving and deleting items,
 * fetching one by several identity kinds, listing all or a page of items, dropping a store and
 * listing every flow record. The admin controller reaches an implementation through
 * DdsReaderFactory.Instance.
 */
using System;
using System.Collections.Generic;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Repositories.Readers
{
    public interface IDdsReader
    {
        void DeleteStore(Type storeType, bool deleteItems = true);
        bool SaveItem<T>(T item) where T : IDynamicData;
        bool DeleteItem<T>(T item) where T : IDynamicData;
        T GetItem<T>(string id) where T : class;
        T GetItem<T>(Identity id) where T : IDynamicData;
        T GetItem<T>(long id) where T : IDynamicData;
        T GetItem<T>(Guid id) where T : IDynamicData;
        IList<T> GetAllItems<T>() where T : class;
        IList<T> GetPageItems<T>(int skip = 0, int take = 1000) where T : class;
        Identity SaveOrUpdate<T>(Object obj) where T : class;

        List<DdsSSMLModel> GetSSMLAllEntries();
    }
}
