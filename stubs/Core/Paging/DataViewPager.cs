// Stand-in for the suite's platform: a pager over one SQL query, the base of the pagers the grids show.
namespace Welririx.Core.Data.Paging
{
    using System;
    using System.Configuration;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// Pages a query: the page size comes from appSettings "GridPageSize" (10 when not set). The
    /// query's rows are read when the first page is first asked for and again on RefreshPage;
    /// PageNext and PagePrevious page through the rows read (a view of them), so rows that change
    /// in between do not shift the pages. After each page the pager raises AfterPage (unless auto
    /// paging is disabled).
    /// </summary>
    public class DataViewPager : IPager
    {
        private const string m_PAGESizeSetting = "GridPageSize";
        private const int m_iDEFAULTPageSize = 10;

        private readonly DBProvider m_oProvider;
        private readonly string m_sSql;
        private readonly DBParameterCollection m_oParameters;
        private readonly PagerTable m_oTable;
        private DataTable m_dtPage;
        private DataTable m_dtRows;
        private int m_iPageIndex;

        /// <summary>A pager over the query, with its parameters.</summary>
        protected DataViewPager(DBProvider p_oProvider, string p_sSql, DBParameterCollection p_oParameters)
        {
            m_oProvider = p_oProvider;
            m_sSql = p_sSql;
            m_oParameters = p_oParameters;
            m_oTable = new PagerTable(this);
            PageSize = ReadPageSize();
            AutoPage = true;
        }

        /// <summary>Raised after a page has been read.</summary>
        public event EventHandler<PagerEventArgs> AfterPage;

        /// <summary>Rows a page.</summary>
        public int PageSize { get; private set; }

        /// <summary>The number of the current page, from 0.</summary>
        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        /// <summary>The current page.</summary>
        public PagerTable Table
        {
            get { return m_oTable; }
        }

        /// <summary>There are rows after the current page.</summary>
        public bool HasMoreRecords
        {
            get
            {
                EnsurePage();
                return m_dtRows.Rows.Count > (m_iPageIndex + 1) * PageSize;
            }
        }

        /// <summary>AfterPage is raised only while this is true.</summary>
        protected bool AutoPage { get; set; }

        /// <summary>The table of the current page, read when first needed.</summary>
        internal DataTable CurrentTable
        {
            get
            {
                EnsurePage();
                return m_dtPage;
            }
        }

        /// <summary>Moves to the next page; after the last page the page is empty.</summary>
        public Result PageNext()
        {
            m_iPageIndex++;
            return ReadPage(false);
        }

        /// <summary>Moves to the previous page.</summary>
        public Result PagePrevious()
        {
            if (m_iPageIndex > 0)
            {
                m_iPageIndex--;
            }
            return ReadPage(false);
        }

        /// <summary>
        /// Reads the current page again. When rows have gone and the page is now past the end, the
        /// pager steps back to the last page that has rows.
        /// </summary>
        public Result RefreshPage()
        {
            return ReadPage(true);
        }

        /// <summary>Reads the first page if no page has been read yet.</summary>
        private void EnsurePage()
        {
            if (m_dtPage == null)
            {
                Result result = ReadPage(false);
                if (result.HasFailed)
                {
                    throw new ResultException(result);
                }
            }
        }

        /// <summary>
        /// Puts the rows of the current page into the same DataTable (its rows are replaced, columns
        /// the caller added stay), reading the query's rows first when none are read or p_bRead
        /// (then a page past the end steps back to the last page that has rows).
        /// </summary>
        private Result ReadPage(bool p_bRead)
        {
            if (m_dtRows == null || p_bRead)
            {
                DataSet dsRows = null;
                Result result = ReadRows(ref dsRows);
                if (result.HasFailed)
                {
                    return result;
                }
                m_dtRows = dsRows.Tables[0];
                if (p_bRead)
                {
                    while (m_iPageIndex > 0 && m_iPageIndex * PageSize >= m_dtRows.Rows.Count)
                    {
                        m_iPageIndex--;
                    }
                }
            }
            if (m_dtPage == null)
            {
                m_dtPage = m_dtRows.Clone();
            }
            m_dtPage.Clear();
            int iFirst = m_iPageIndex * PageSize;
            for (int i = iFirst; i < m_dtRows.Rows.Count && i < iFirst + PageSize; i++)
            {
                m_dtPage.ImportRow(m_dtRows.Rows[i]);
            }
            m_dtPage.AcceptChanges();

            // An empty page is a page too: NoDataFound is not passed on.
            if (AutoPage && AfterPage != null)
            {
                AfterPage(this, new PagerEventArgs(this));
            }
            return Result.Success;
        }

        /// <summary>Fills the first table of the data set with all the rows of the query.</summary>
        protected virtual Result ReadRows(ref DataSet p_dsRows)
        {
            return DataServices.ExecSQL(m_oProvider, m_sSql, m_oParameters, ref p_dsRows);
        }

        private static int ReadPageSize()
        {
            int iSize;
            string sSize = ConfigurationManager.AppSettings[m_PAGESizeSetting];
            return Int32.TryParse(sSize, out iSize) && iSize > 0 ? iSize : m_iDEFAULTPageSize;
        }
    }
}
