// Stand-in for the suite's platform: reads the tables named by common id from the database catalogue into a CDBSchema.
namespace Welririx.Core.Data.Paging
{
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// A common id ("MeterManagement.Water", "WaterMeterReadingBatch") names schema
    /// metermanagement_water, table watermeterreadingbatch.
    /// </summary>
    public class SchemaLoader
    {
        private readonly DBProvider m_oProvider;

        public SchemaLoader(DBProvider p_oProvider)
        {
            m_oProvider = p_oProvider;
        }

        /// <summary>Adds the table (with its columns) to the schema, creating the schema if it is null.</summary>
        public Result AddToSchemaByCommonID(string p_sProductFamily, string p_sCommonID, ref CDBSchema p_oSchema)
        {
            Result result = Result.Success;
            string sSchema = p_sProductFamily.Replace('.', '_').ToLowerInvariant();
            string sTable = p_sCommonID.Split('.')[0].ToLowerInvariant();

            DBParameterCollection oParameters = new DBParameterCollection();
            string sSql = "SELECT column_name FROM information_schema.columns WHERE table_schema = " + oParameters.AddValue(sSchema)
                + " AND table_name = " + oParameters.AddValue(sTable) + " ORDER BY ordinal_position";
            DataSet dsColumns = null;
            result += DataServices.ExecSQL(m_oProvider, sSql, oParameters, ref dsColumns);
            if (result.HasFailed)
            {
                return result;
            }
            if (result.IsNoDataFound)
            {
                return new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error,
                                  "No table " + sSchema + "." + sTable + " for " + p_sProductFamily + " " + p_sCommonID + ".");
            }

            List<string> lstColumns = new List<string>();
            foreach (DataRow drColumn in dsColumns.Tables[0].Rows)
            {
                lstColumns.Add((string)drColumn[0]);
            }
            if (p_oSchema == null)
            {
                p_oSchema = new CDBSchema();
            }
            p_oSchema.AddTable(sSchema + "." + sTable, lstColumns);
            return Result.Success;
        }
    }
}
