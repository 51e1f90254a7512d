// Stand-in for the suite's platform: pages a collection of components (a CompList entry) for a grid, one data column per grid column.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using Welririx.Core;
    using Welririx.Core.Data.Paging;

    /// <summary>
    /// The rows are the components of the collection; a column's DataField names a property of
    /// the component (a path such as "WaterMeter.Position" follows properties; case ignored).
    /// </summary>
    internal class ComponentPager : DataViewPager
    {
        private readonly IEnumerable m_oComponents;
        private readonly List<string> m_lstFields = new List<string>();

        public ComponentPager(IEnumerable p_oComponents, GridColumnCollection p_oColumns, string p_sKeyColumn)
            : base(null, null, null)
        {
            m_oComponents = p_oComponents;
            foreach (GridColumn oColumn in p_oColumns)
            {
                m_lstFields.Add(oColumn.DataField);
            }
            if (!string.IsNullOrEmpty(p_sKeyColumn))
            {
                m_lstFields.Add(p_sKeyColumn);
            }
        }

        protected override Result ReadRows(ref DataSet p_dsRows)
        {
            DataTable dtRows = new DataTable();
            foreach (string sField in m_lstFields)
            {
                if (!dtRows.Columns.Contains(sField))
                {
                    dtRows.Columns.Add(sField, typeof(object));
                }
            }
            foreach (object oComponent in m_oComponents)
            {
                DataRow drRow = dtRows.NewRow();
                foreach (DataColumn dcColumn in dtRows.Columns)
                {
                    drRow[dcColumn] = ReadPath(oComponent, dcColumn.ColumnName) ?? DBNull.Value;
                }
                dtRows.Rows.Add(drRow);
            }
            p_dsRows = new DataSet();
            p_dsRows.Tables.Add(dtRows);
            return Result.Success;
        }

        private static object ReadPath(object p_oTarget, string p_sPath)
        {
            object oValue = p_oTarget;
            foreach (string sName in p_sPath.Split('.'))
            {
                if (oValue == null)
                {
                    return null;
                }
                PropertyInfo piProperty = oValue.GetType().GetProperty(sName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (piProperty == null || piProperty.GetIndexParameters().Length > 0)
                {
                    return null;
                }
                oValue = piProperty.GetValue(oValue, null);
            }
            return oValue;
        }
    }
}
