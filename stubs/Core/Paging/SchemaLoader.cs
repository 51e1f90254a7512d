// Stand-in for the suite's platform: finds the tables named by common id in the database catalogue and adds them to a CDBSchema.
namespace Welririx.Core.Data.Paging
{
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

        /// <summary>Adds the table to the schema, creating the schema if it is null.</summary>
        public Result AddToSchemaByCommonID(string p_sProductFamily, string p_sCommonID, ref CDBSchema p_oSchema)
        {
            Result result = Result.Success;
            IDOperativeByCommonID oID = new IDOperativeByCommonID(p_sProductFamily, p_sCommonID);

            DBParameterCollection oParameters = new DBParameterCollection();
            string sSql = "SELECT table_name FROM information_schema.tables WHERE table_schema = " + oParameters.AddValue(oID.Schema)
                + " AND table_name = " + oParameters.AddValue(oID.Table);
            DataSet dsTables = null;
            result += DataServices.ExecSQL(m_oProvider, sSql, oParameters, ref dsTables);
            if (result.HasFailed)
            {
                return result;
            }
            if (result.IsNoDataFound)
            {
                return new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error,
                                  "No table " + oID.Schema + "." + oID.Table + " for " + p_sProductFamily + " " + p_sCommonID + ".");
            }

            if (p_oSchema == null)
            {
                p_oSchema = new CDBSchema();
            }
            p_oSchema.AddTable(oID.Schema + "." + oID.Table);
            return Result.Success;
        }
    }
}
