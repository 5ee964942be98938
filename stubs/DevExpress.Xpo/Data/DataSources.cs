// Stand-in for DevExpress XPO (not the vendor's code): the non-visual DevExpress.Data pieces: a server-mode row source, display names, criteria filters for LINQ, data browsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    /// <summary>Gives readable names for the members of a data source.</summary>
    public interface IDisplayNameProvider
    {
        string GetDataSourceDisplayName();
        string GetFieldDisplayName(string[] fieldAccessors);
    }

    public class VirtualServerModeConfigurationInfo
    {
        public CriteriaOperator Filter { get; }
        public VirtualServerModeConfigurationInfo(CriteriaOperator filter) { Filter = filter; }
    }

    public class VirtualServerModeRowsTaskResult
    {
        public ICollection Rows { get; }
        public bool MoreRows { get; }
        public object UserData { get; }
        public VirtualServerModeRowsTaskResult(ICollection rows, bool moreRows, object userData) { Rows = rows; MoreRows = moreRows; UserData = userData; }
        public VirtualServerModeRowsTaskResult(ICollection rows, bool moreRows) : this(rows, moreRows, null) { }
    }

    public class VirtualServerModeRowsEventArgs : EventArgs
    {
        public VirtualServerModeRowsEventArgs(object userData, VirtualServerModeConfigurationInfo configurationInfo, CancellationToken cancellationToken)
        {
            UserData = userData; ConfigurationInfo = configurationInfo; CancellationToken = cancellationToken;
        }
        public object UserData { get; set; }
        public VirtualServerModeConfigurationInfo ConfigurationInfo { get; }
        public CancellationToken CancellationToken { get; }
        public Task<VirtualServerModeRowsTaskResult> RowsTask { get; set; }
    }

    public class VirtualServerModeAcquireInnerListEventArgs : EventArgs
    {
        public IList InnerList { get; set; }
    }

    public class VirtualServerModeGetUniqueValuesEventArgs : EventArgs
    {
        public VirtualServerModeGetUniqueValuesEventArgs(CriteriaOperator filterExpression, CriteriaOperator valuesExpression, int maxCount, CancellationToken cancellationToken)
        {
            FilterExpression = filterExpression; ValuesExpression = valuesExpression; MaxCount = maxCount; CancellationToken = cancellationToken;
        }
        public CriteriaOperator FilterExpression { get; }
        public CriteriaOperator ValuesExpression { get; }
        public int MaxCount { get; }
        public CancellationToken CancellationToken { get; }
        public Task<object[]> UniqueValuesTask { get; set; }
    }

    /// <summary>
    /// A list source whose rows come from the application's handlers: ConfigurationChanged makes
    /// the user data for the current filter, AcquireInnerList gives the list to fill, MoreRows
    /// returns the next portion. Refresh starts over and reads the first portion; LoadMoreRows
    /// reads the next one while the last result said more rows exist.
    /// </summary>
    public class VirtualServerModeSource : Component, IListSource
    {
        IList innerList;
        object userData;
        bool moreRows;
        CancellationTokenSource cancellation = new CancellationTokenSource();

        public VirtualServerModeSource() { }
        public VirtualServerModeSource(IContainer container) { container?.Add(this); }

        public Type RowType { get; set; }
        public CriteriaOperator Filter { get; set; }
        public event EventHandler<VirtualServerModeRowsEventArgs> ConfigurationChanged;
        public event EventHandler<VirtualServerModeRowsEventArgs> MoreRows;
        public event EventHandler<VirtualServerModeAcquireInnerListEventArgs> AcquireInnerList;
        public event EventHandler<VirtualServerModeGetUniqueValuesEventArgs> GetUniqueValues;
        /// <summary>Raised after rows were added or the list was rebuilt.</summary>
        public event EventHandler ListChanged;

        bool IListSource.ContainsListCollection => false;
        IList IListSource.GetList()
        {
            if (innerList == null) Refresh();
            return innerList;
        }

        public void Refresh()
        {
            cancellation.Cancel();
            cancellation = new CancellationTokenSource();
            var args = new VirtualServerModeRowsEventArgs(null, new VirtualServerModeConfigurationInfo(Filter), cancellation.Token);
            ConfigurationChanged?.Invoke(this, args);
            userData = args.UserData;
            var acquire = new VirtualServerModeAcquireInnerListEventArgs();
            AcquireInnerList?.Invoke(this, acquire);
            innerList = acquire.InnerList ?? (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(RowType ?? typeof(object)));
            innerList.Clear();
            moreRows = true;
            LoadMoreRows();
        }

        public void LoadMoreRows()
        {
            if (innerList == null) { Refresh(); return; }
            if (!moreRows) return;
            var args = new VirtualServerModeRowsEventArgs(userData, new VirtualServerModeConfigurationInfo(Filter), cancellation.Token);
            MoreRows?.Invoke(this, args);
            if (args.RowsTask == null) { moreRows = false; return; }
            var result = args.RowsTask.Result;
            foreach (var row in result.Rows) innerList.Add(row);
            moreRows = result.MoreRows;
            userData = result.UserData ?? userData;
            ListChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.Data.Linq
{
    public interface ICriteriaToExpressionConverter { }

    /// <summary>Applies criteria to in-memory objects (see AppendWhere).</summary>
    public class CriteriaToExpressionConverterForObjects : ICriteriaToExpressionConverter { }
}

namespace DevExpress.Data.Linq.Helpers
{
    public static class CriteriaToQueryableExtender
    {
        /// <summary>Adds the criteria as a Where clause; a null criteria leaves the query as it is.</summary>
        public static IQueryable AppendWhere(this IQueryable queryable, Linq.ICriteriaToExpressionConverter converter, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return queryable;
            var p = Expression.Parameter(queryable.ElementType, "it");
            var body = Expression.Call(typeof(CriteriaToQueryableExtender).GetMethod(nameof(Fit)), Expression.Constant(criteria, typeof(CriteriaOperator)), Expression.Convert(p, typeof(object)));
            var call = Expression.Call(typeof(Queryable), nameof(Queryable.Where), new[] { queryable.ElementType }, queryable.Expression, Expression.Quote(Expression.Lambda(body, p)));
            return queryable.Provider.CreateQuery(call);
        }

        public static bool Fit(CriteriaOperator criteria, object obj) => new Filtering.Helpers.CriteriaEvaluator().Fit(criteria, obj);
    }
}

namespace DevExpress.Data.Browsing
{
    /// <summary>A data member seen through a related property of its source.</summary>
    public interface IRelatedDataBrowser
    {
        PropertyDescriptor RelatedProperty { get; }
    }

    /// <summary>Base of properties whose value is computed from an expression.</summary>
    public abstract class CalculatedPropertyDescriptorBase : PropertyDescriptor
    {
        protected CalculatedPropertyDescriptorBase(string name) : base(name, null) { }
    }
}
