// Stand-in for the suite's platform: what a grid needs of a pager (the current page of rows, and moving through the pages).
namespace Welririx.Core.Data.Paging
{
    using Welririx.Core;

    /// <summary>
    /// A source of rows shown one page at a time.
    /// </summary>
    public interface IPager
    {
        /// <summary>The rows of the current page.</summary>
        PagerTable Table { get; }

        /// <summary>The number of the current page, from 0.</summary>
        int PageIndex { get; }

        /// <summary>There are rows after the current page.</summary>
        bool HasMoreRecords { get; }

        /// <summary>Reads the current page again.</summary>
        Result RefreshPage();

        /// <summary>Moves to the next page (an empty page after the last one).</summary>
        Result PageNext();

        /// <summary>Moves to the previous page.</summary>
        Result PagePrevious();
    }
}
