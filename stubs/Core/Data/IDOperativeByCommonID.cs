// Stand-in for the suite's platform: a condition, sort term or table named by common id.
namespace Welririx.Core.Data
{
    /// <summary>
    /// A common id ("MeterManagement.Water", "WaterMeterReadingBatch.BatchDate") names schema
    /// metermanagement_water, table watermeterreadingbatch, column batchdate.
    /// </summary>
    public class IDOperativeByCommonID : IDOperative
    {
        private readonly ComparisonOperator m_operator;
        private readonly object m_value;
        private readonly OrderByDirection? m_direction;
        private readonly bool m_isCondition;

        public IDOperativeByCommonID(string family, string commonID)
        {
            Schema = family.Replace('.', '_').ToLowerInvariant();
            string[] parts = commonID.ToLowerInvariant().Split('.');
            Table = parts[0];
            Column = parts.Length > 1 ? parts[1] : null;
        }

        public IDOperativeByCommonID(string family, string commonID, ComparisonOperator comparison, object value)
            : this(family, commonID)
        {
            m_operator = comparison;
            m_value = value;
            m_isCondition = true;
        }

        public IDOperativeByCommonID(string family, string commonID, OrderByDirection direction)
            : this(family, commonID)
        {
            m_direction = direction;
        }

        public string Schema { get; private set; }

        public string Table { get; private set; }

        public string Column { get; private set; }

        public override string RenderCondition(DBParameterCollection parameters)
        {
            if (!m_isCondition) return null;
            return Column + (m_operator == ComparisonOperator.GreaterThanOrEqual ? " >= " : " = ") + parameters.AddValue(m_value);
        }

        public override string RenderOrderBy()
        {
            if (m_direction == null) return null;
            return Column + (m_direction == OrderByDirection.Descending ? " DESC" : " ASC");
        }
    }
}
