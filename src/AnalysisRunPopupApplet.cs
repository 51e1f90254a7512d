/*
 * Opens the batch-run popup as a modal window and shows the water meter reading batches from the
 * last 14 days, newest first. InitialLoad calls LoadData, which selects the batches and adds two
 * display columns. PopulateBatchRunGrid fills those columns on each row, and LoadBatchRunGrid then
 * pushes the page into the grid control, or into the saved grid state when the control isn't
 * present. Later pages come back through AfterDataSourcePage, which runs the same fill.
 * OnSelectGridRow reads the chosen row and returns its cycle, route, compare option and keys
 * through CloseModalView.
 */
namespace Welririx.MeterManagement.Water
{
	using System;
	using System.Data;
	using Welririx.Core; //Welririx.Core
	using Welririx.Core.Business; //Welririx.Core
	using Welririx.Core.Data; //Welririx.Core
	using Welririx.Core.Data.Paging; //Welririx.Core
	using Welririx.UI.Web; //Welririx.UI.Web
	using Welririx.UI.Web.Controls; //Welririx.UI.Web

    /// <summary>
    /// AnalysisRunPopupApplet
    /// </summary>
    public class AnalysisRunPopupApplet : ChildVisualApplet
    {
        #region Constants

        private const string m_PAGEURL = "/AnalysisRunPopup.aspx";
        private const string m_PAYMENTIMPORTRUNKEYSEARCHAPPLETMoniker = "Welririx.Billing.PaymentImportRunKeySearchApplet";
        private const string m_PAYMENTIMPORTFILESEARCHAPPLETMoniker = "Welririx.Billing.PaymentImportRunFileSearchApplet";
        private const string m_PaymentImportRunMoniker = "Welririx.Billing.PaymentImportRun";
        private const string m_PAYMENTBATCHInfoViewerMoniker = "Welririx.Billing.PaymentBatchInfoViewerApplet";
        /// <summary>
        /// Must equal the grid's ID on AnalysisRunPopup.aspx, because both the control lookup and
        /// the grid-state lookup use this string.
        /// </summary>
        private const string m_BATCHRUNGrid = "gdBatchRun";
        private const string m_sProductFamily = "MeterManagement.Water";

        /// <summary>
        /// Codes placed in a failed Result to say where it came from: FAILEDOperation from
        /// LoadData, SYSTEMException from PopulateBatchRunGrid.
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent = 0L;
            public const long FAILEDOperation = 1L;
            public const long NULLControl = 2L;
            public const long NOTFOUNDControl = 3L;
            public const long SYSTEMException = 4L;
        }

        #endregion // Constants

        #region Protected Properties

        /// <summary>
        /// Resolves to base.PagePath followed by "/AnalysisRunPopup.aspx"; InitView opens this
        /// address.
        /// </summary>
        protected override string PageUrl
        {
            get { return base.PagePath + m_PAGEURL; }
        }

        #endregion  // Protected Properties

        #region Protected override Methods

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        #endregion // Protected override Methods

        #region Public Override Methods

        /// <summary>
        /// Opens the popup window.
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;

            // The window is 600 by 600, and its outcome is added to the running result.
            result += base.OpenModalWindow(PageUrl, 600, 600, "Analysis Run Popup");

            return result;
        }

         /// <summary>
         /// LoadData runs only when the base load succeeded, so a failed base load never queries
         /// the batches.
         /// </summary>
         protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            if (result.IsSuccess)
            {

                result += LoadData();
            }

            return result;
        }

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

			result += base.SetDefaultValues();
				 
			return result;
        }

        #endregion // Public Override Methods

        #region Public Methods

        /// <summary>
        /// Builds the table, filter and sort lists, loads the schema, starts the data source and
        /// selects one table. Each step runs only if every step before it succeeded.
        /// </summary>
        public Result LoadData()
        {
            Result result = Result.Success;
            Welririx.Core.Data.DBOperativeCollection dBFilterCOLL = new Welririx.Core.Data.DBOperativeCollection();
            Welririx.Core.Data.DBOperativeCollection dBTableCOLL = new Welririx.Core.Data.DBOperativeCollection();
            Welririx.Core.Data.DBOperativeCollection dBSortCOLL = new Welririx.Core.Data.DBOperativeCollection();
            // The table collection picks the WaterMeterReadingBatch table; the sort puts the newest batch
            // date first.
            dBTableCOLL.Add(new Welririx.Core.Data.IDOperativeByCommonID(m_sProductFamily, "WaterMeterReadingBatch"));
            dBSortCOLL.Add(new IDOperativeByCommonID(m_sProductFamily, "WaterMeterReadingBatch.BatchDate", OrderByDirection.Descending));
            CDBSchema schema = null;
            DataSource dsMain = new DataSource();
            SchemaLoader schemaLoader = new SchemaLoader(CurrentUser.GetProvider());
            DataSetPager pager = null;

            // Keeps batches whose BatchDate is at or after the current server time minus 14 days,
            // time of day included. At 10:00, a batch stamped midnight exactly 14 days back falls
            // just outside.
            dBFilterCOLL.Add(new IDOperativeByCommonID(m_sProductFamily, "WaterMeterReadingBatch.BatchDate", ComparisonOperator.GreaterThanOrEqual, System.DateTime.Now.AddDays(-14)));

            if (result.IsSuccess)
            {
                result += schemaLoader.AddToSchemaByCommonID(m_sProductFamily, "WaterMeterReadingBatch", ref schema);
            }

            if (result.IsSuccess)
            {
                result += dsMain.Init(schema, CurrentUser.GetProvider());
            }

            if (result.IsSuccess)
            {
                result += dsMain.Select_AsSingleTable(dBTableCOLL, dBFilterCOLL, dBSortCOLL, ref pager);
            }

            // On any earlier failure, the else branch adds a FAILEDOperation error that carries
            // the earlier description.
            if (result.IsSuccess)
            {
                // The handler is attached before the first fill, so every later page goes through
                // PopulateBatchRunGrid as well.
                pager.Tables[0].AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);
                pager.Tables[0].DisableAutoPage();

                // These columns exist only in the in-memory table. Their names match grid column
                // IDs, and rows start as DBNull until PopulateBatchRunGrid sets them.
                DataColumn dtColCompareOption = new DataColumn("gcCompareOption", typeof(String));
                dtColCompareOption.Caption = "CompareOption";
                pager.Tables[0].DataTable.Columns.Add(dtColCompareOption);

                //Add a column Route ID
                DataColumn dtColRouteID = new DataColumn("gcReadingRoute", typeof(String));
                dtColRouteID.Caption = "Route";
                pager.Tables[0].DataTable.Columns.Add(dtColRouteID);

                result += this.PopulateBatchRunGrid(pager.Tables[0]);
                pager.Tables[0].EnableAutoPage();
            }
            else
            {
                result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Error in PerformSearch()." + result.Description);
            }

            return result;
        }

        #endregion // Public Methods

        #region Event Handlers

        private void AfterDataSourcePage(object sender, PagerEventArgs e)
        {
            // An event handler can't return a Result, so a failed fill is raised as a
            // ResultException.
            Result result = this.PopulateBatchRunGrid((DataTablePager)e.Pager);

            if (result.HasFailed)
            {
                throw new ResultException(result);
            }
        }

        #endregion // Event Handlers

        #region Public Actions

        private Result PopulateBatchRunGrid(DataTablePager RunInformation)
        {
            Result result = Result.Success;

            try
            {
                foreach (DataRow dr in RunInformation.DataTable.Rows)
                {

                    // Shows the enum member name for the stored CompareOptions number.
                    dr["gcCompareOption"] =
                    System.Enum.GetName(typeof(ReadingReviewComparisonOptions), (Converter.CastToInt(dr["CompareOptions"])));

                    // Only route keys above 1 are looked up, so rows with key 0 or 1 keep a DBNull
                    // route. Each qualifying row loads its own route component.
                    if (Converter.CastToInt(dr["ROUTEKEY"]) > 1)
                    {
                        IRoute m_obRoute = ServerApplication.NewComponent<IRoute>();
                        m_obRoute.RouteKey = Converter.CastToInt(dr["ROUTEKEY"]);
                        m_obRoute.LoadByKey();
                        if (m_obRoute.IsLoaded)
                        {
                            dr["gcReadingRoute"] = m_obRoute.RouteId;
                        }
                        else
                        {
                            // A key that loads no route gets the default string instead of a route
                            // ID.
                            dr["gcReadingRoute"] = NullDefault.StringDefault;
                        }
                    }

                }
                // Commits the added values so the rows don't stay marked as modified.
                RunInformation.DataTable.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Any exception in the loop becomes an error result, and the grid is then not
                // loaded because of the IsSuccess check below.
                result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Error, "Exception occurred in PopulateBatchRunGrid(). " + ex.Message);
            }

            if (result.IsSuccess)
            {
                result += this.LoadBatchRunGrid(RunInformation);
            }
            return result;
        }

        private Result LoadBatchRunGrid(DataTablePager dtMasterPager)
        {
            Result result = Result.Success;

            // The control is found when it exists in the current request. Otherwise the grid's
            // saved state is looked up under its decorated name, given the data and refreshed.
            // Either way the pager is marked clean afterwards.
            Welririx.UI.Web.Controls.Grid objBatchRunGrid = FindControl(m_BATCHRUNGrid) as Welririx.UI.Web.Controls.Grid;

            if (objBatchRunGrid != null)
            {
                result = objBatchRunGrid.AddData(dtMasterPager);
                dtMasterPager.SetClean();
            }
            else
            {
                GridState objBatchRunGridState = GetControlValContaining(GetDecoratedName(m_BATCHRUNGrid)) as Welririx.UI.Web.Controls.GridState;

                if (objBatchRunGridState != null)
                {
                    result = objBatchRunGridState.AddData(dtMasterPager, false, false);
                    dtMasterPager.SetClean();
                    objBatchRunGridState.Refresh(true);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns Success without closing the window when the grid state is missing or no row is
        /// selected.
        /// </summary>
        public Result OnSelectGridRow()
        {
            Result result = Result.Success;
            string m_StrCycle = NullDefault.StringDefault;
            string m_StrRoute = NullDefault.StringDefault;
            ReadingReviewComparisonOptions m_CompareOption = ReadingReviewComparisonOptions.AllReadingsWithoutApproved;
            int m_WaterBatchKey = NullDefault.IntDefault;
            int m_RouteKey = NullDefault.IntDefault;

            object controlObj = GetControlValueContaining(m_BATCHRUNGrid);


            if (controlObj != null)
            {

                // A stored value that isn't a GridState makes this cast throw.
                Welririx.UI.Web.Controls.GridState grdBatchRun = (GridState)controlObj;

                if (grdBatchRun != null)
                {
                    if (grdBatchRun.SelectedRows.Count > 0)
                    {
                        Welririx.UI.Web.Controls.GridState.GridRowCollection SelectedRows = grdBatchRun.SelectedRows;

                        // Each selected row overwrites the same variables, so with several rows
                        // selected the last one's values are returned.
                        for (int i = 0; i <= SelectedRows.Count - 1; i++)
                        {
                            m_StrCycle = Converter.CastToString(SelectedRows[i].Cells["Cycle"].Value);
                            m_StrRoute = Converter.CastToString(SelectedRows[i].Cells["gcReadingRoute"].Value);
                            // The stored CompareOptions number, so a value with no enum name is
                            // handed back as it is.
                            m_CompareOption = (ReadingReviewComparisonOptions)Converter.CastToInt(SelectedRows[i].Cells["CompareOptions"].Value);
                            m_WaterBatchKey = Converter.CastToInt(SelectedRows[i].Cells["WATERMETERREADINGBATCHKEY"].Value);
                            m_RouteKey = Converter.CastToInt(SelectedRows[i].Cells["ROUTEKEY"].Value);
                        }

                        if (result.IsSuccess)
                        {
                            // Closes the popup and hands the cycle, route text, compare option,
                            // batch key and route key to the caller.
                            result += CloseModalView(m_StrCycle, m_StrRoute, m_CompareOption, m_WaterBatchKey, m_RouteKey);

                        }
                    }

                }
            }

            return result;
        }

        #endregion // Public Actions
    }
}
