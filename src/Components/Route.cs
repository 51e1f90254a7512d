namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// A reading route of a cycle (metermanagement_water.route).
    /// </summary>
    public class Route : BusinessComponent, IRoute
    {
        /// <summary>The texts of the compare options, in the order of ReadingReviewComparisonOptions.</summary>
        private static readonly string[] s_CompareOptionTexts =
        {
            "Previous Reading",
            "Previous Reading, Without Approved Readings",
            "Previous Cycle Reading",
            "Previous Actual Reading",
            "Same Reading Last Year",
            "Average Of Last Three Readings"
        };

        protected override string TableName { get { return "metermanagement_water.route"; } }

        protected override string KeyColumn { get { return "routekey"; } }

        public int RouteKey { get; set; }

        public string RouteId { get; set; }

        /// <summary>
        /// Fills the table with one row per compare option: "id" the option's number, "value" its text.
        /// </summary>
        public Result GetReadingReviewCompareOptions(ref DataTable p_dtCompareOptions)
        {
            Result result = Result.Success;
            p_dtCompareOptions.Columns.Add("id", typeof(int));
            p_dtCompareOptions.Columns.Add("value", typeof(string));
            foreach (ReadingReviewComparisonOptions option in Enum.GetValues(typeof(ReadingReviewComparisonOptions)))
            {
                DataRow row = p_dtCompareOptions.NewRow();
                row["id"] = (int)option;
                row["value"] = s_CompareOptionTexts[(int)option - 1];
                p_dtCompareOptions.Rows.Add(row);
            }
            return result;
        }
    }
}
