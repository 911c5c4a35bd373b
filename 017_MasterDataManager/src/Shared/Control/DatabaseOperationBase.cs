/*
 * Base for database operations over a list of primary keys of type T; it holds a transaction flag
 * for subclasses and raises progress events.
 */
using System;
using System.Collections.Generic;
using SBO;

namespace MasterDataManager.Shared.Control
{
    public abstract class DatabaseOperationBase<T>
    {
        public event Action<ProgressEventArgs> NotifyProgress;

        protected readonly List<T> PrimaryKeys;
        protected readonly bool UseTransactions;

        protected DatabaseOperationBase(List<T> primaryKeys, bool useTransactions)
        {
            PrimaryKeys = primaryKeys;
            UseTransactions = useTransactions;
        }

        protected void OnNotifyProgress(ProgressEventArgs obj)
        {
            // The local copy keeps the null check and the call on the same delegate.
            var handler = NotifyProgress;
            if (handler != null) handler(obj);
        }
    }
}
