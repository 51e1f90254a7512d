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
            if (!string.IsNullOrEmpty(p_sKeyColumn) && !m_lstFields.Contains(p_sKeyColumn))
            {
                m_lstFields.Add(p_sKeyColumn);
            }
        }

        protected override Result FillPage(ref DataSet p_dsPage, int p_iOffset, int p_iCount)
        {
            if (p_dsPage == null)
            {
                p_dsPage = new DataSet();
            }
            if (p_dsPage.Tables.Count == 0)
            {
                DataTable dtNew = p_dsPage.Tables.Add();
                foreach (string sField in m_lstFields)
                {
                    if (!dtNew.Columns.Contains(sField))
                    {
                        dtNew.Columns.Add(sField, typeof(object));
                    }
                }
            }
            DataTable dtPage = p_dsPage.Tables[0];
            int iIndex = 0;
            foreach (object oComponent in m_oComponents)
            {
                if (iIndex >= p_iOffset && iIndex < p_iOffset + p_iCount)
                {
                    DataRow drRow = dtPage.NewRow();
                    foreach (DataColumn dcColumn in dtPage.Columns)
                    {
                        drRow[dcColumn] = ReadPath(oComponent, dcColumn.ColumnName) ?? DBNull.Value;
                    }
                    dtPage.Rows.Add(drRow);
                }
                iIndex++;
            }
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
