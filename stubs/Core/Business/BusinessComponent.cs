// Stand-in for the suite's platform: the base of a business component kept in one table.
namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// Maps a component to its table (see TableMap): LoadByKey, LoadByID (code), Add, Update,
    /// Delete, Clear. NoDataFound is a success with the flag set.
    /// </summary>
    public abstract class BusinessComponent : IComponent, IReadOnlyComponent
    {
        /// <summary>schema.table, lower case.</summary>
        protected abstract string TableName { get; }

        /// <summary>The key column, lower case.</summary>
        protected abstract string KeyColumn { get; }

        /// <summary>The code column that LoadByID reads by, lower case; null when there is none.</summary>
        protected virtual string CodeColumn { get { return null; } }

        public bool IsLoaded { get; protected set; }

        public virtual DBProvider GetProvider()
        {
            return ServerApplication.Provider;
        }

        internal TableMap Map { get { return TableMap.Get(GetType(), TableName); } }

        internal string Table { get { return TableName; } }

        private object GetColumn(string column)
        {
            return Map.Properties[column].GetValue(this, null);
        }

        /// <summary>Fills the properties from a row of the table.</summary>
        public virtual void Fill(DataRow row)
        {
            foreach (KeyValuePair<string, PropertyInfo> pair in Map.Properties)
            {
                if (row.Table.Columns.Contains(pair.Key))
                {
                    pair.Value.SetValue(this, TableMap.ToProperty(row[pair.Key], pair.Value.PropertyType), null);
                }
            }
            IsLoaded = true;
        }

        public virtual Result LoadByKey()
        {
            return LoadWhere(KeyColumn, GetColumn(KeyColumn));
        }

        public virtual Result LoadByID()
        {
            return LoadWhere(CodeColumn, GetColumn(CodeColumn));
        }

        /// <summary>Loads the first row whose column has the value.</summary>
        protected Result LoadWhere(string column, object value)
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string sql = "SELECT * FROM " + TableName + " WHERE " + column + " = " + parameters.AddValue(Map.ToColumn(column, value));
            DataSet dataSet = null;
            Result result = DataServices.ExecSQL(GetProvider(), sql, parameters, ref dataSet);
            IsLoaded = false;
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                Fill(dataSet.Tables[0].Rows[0]);
            }
            return result;
        }

        /// <summary>Inserts the row; a key of 0 or less takes the next value of the table's serial key.</summary>
        public virtual Result Add()
        {
            DBParameterCollection parameters = new DBParameterCollection();
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            foreach (string column in Map.Properties.Keys)
            {
                object value = GetColumn(column);
                if (column == KeyColumn && Convert.ToInt64(value) <= 0) continue;
                columns.Add(column);
                values.Add(parameters.AddValue(Map.ToColumn(column, value)));
            }
            string sql = "INSERT INTO " + TableName + " (" + string.Join(", ", columns) + ") VALUES ("
                + string.Join(", ", values) + ") RETURNING " + KeyColumn;
            try
            {
                object key = DataServices.ExecScalar(GetProvider(), sql, parameters);
                PropertyInfo keyProperty = Map.Properties[KeyColumn];
                keyProperty.SetValue(this, TableMap.ToProperty(key, keyProperty.PropertyType), null);
                IsLoaded = true;
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, CommonResultCodes.System, ResultSeverity.Error, "Add to " + TableName + " failed: " + ex.Message, ex);
            }
        }

        public virtual Result Update()
        {
            DBParameterCollection parameters = new DBParameterCollection();
            List<string> sets = new List<string>();
            foreach (string column in Map.Properties.Keys)
            {
                if (column == KeyColumn) continue;
                sets.Add(column + " = " + parameters.AddValue(Map.ToColumn(column, GetColumn(column))));
            }
            string sql = "UPDATE " + TableName + " SET " + string.Join(", ", sets) + " WHERE " + KeyColumn + " = "
                + parameters.AddValue(GetColumn(KeyColumn));
            return DataServices.ExecSQLNonSelect(GetProvider(), sql, parameters);
        }

        public virtual Result Delete()
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string sql = "DELETE FROM " + TableName + " WHERE " + KeyColumn + " = " + parameters.AddValue(GetColumn(KeyColumn));
            Result result = DataServices.ExecSQLNonSelect(GetProvider(), sql, parameters);
            if (result.IsSuccess) IsLoaded = false;
            return result;
        }

        public virtual Result Clear()
        {
            foreach (PropertyInfo property in Map.Properties.Values)
            {
                property.SetValue(this, TableMap.ToProperty(null, property.PropertyType), null);
            }
            IsLoaded = false;
            return Result.Success;
        }
    }
}
