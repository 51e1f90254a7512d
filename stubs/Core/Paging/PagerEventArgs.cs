// Stand-in for the suite's platform: the argument of a pager's AfterPage event.
namespace Welririx.Core.Data.Paging
{
    using System;

    /// <summary>
    /// Names the pager that has just read a page.
    /// </summary>
    public class PagerEventArgs : EventArgs
    {
        public PagerEventArgs(DataViewPager p_oPager)
        {
            Pager = p_oPager;
        }

        /// <summary>The pager that read the page.</summary>
        public DataViewPager Pager { get; private set; }
    }
}
