// Stand-in for the suite's platform: the base of a collection of business components of one table.
namespace Welririx.Core.Business
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    public abstract class BusinessComponentCollection<TItem> : IEnumerable, IReadOnlyComponent
        where TItem : BusinessComponent, new()
    {
        private readonly List<TItem> m_items = new List<TItem>();

        public bool IsLoaded { get; protected set; }

        public int Count { get { return m_items.Count; } }

        public TItem this[int index] { get { return m_items[index]; } }

        public virtual DBProvider GetProvider()
        {
            return ServerApplication.Provider;
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        public virtual Result Add(TItem item)
        {
            m_items.Add(item);
            return Result.Success;
        }

        public Result Load()
        {
            return Load(null, null, null);
        }

        public Result Load(DBOperativeCollection where)
        {
            return Load(null, where, null);
        }

        /// <summary>Loads the rows that the conditions select, in the order of the sort terms.</summary>
        public Result Load(DBOperativeCollection schema, DBOperativeCollection where, DBOperativeCollection orderBy)
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string condition = where == null ? null : where.RenderWhere(parameters);
            string order = orderBy == null ? null : orderBy.RenderOrderBy();
            return LoadWhere(condition, parameters, order);
        }

        /// <summary>Loads the rows of the table that the SQL condition (with its parameters) selects.</summary>
        protected Result LoadWhere(string condition, DBParameterCollection parameters, string orderBy)
        {
            TItem prototype = new TItem();
            string sql = "SELECT * FROM " + prototype.Table
                + (string.IsNullOrEmpty(condition) ? "" : " WHERE " + condition)
                + " ORDER BY " + (string.IsNullOrEmpty(orderBy) ? "1" : orderBy);
            DataSet dataSet = null;
            m_items.Clear();
            IsLoaded = false;
            Result result = DataServices.ExecSQL(GetProvider(), sql, parameters, ref dataSet);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    TItem item = new TItem();
                    item.Fill(row);
                    m_items.Add(item);
                }
                IsLoaded = true;
            }
            return result;
        }
    }
}
