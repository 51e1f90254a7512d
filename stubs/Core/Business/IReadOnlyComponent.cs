// Stand-in for the suite's platform: what every component and user can tell.
namespace Welririx.Core.Business
{
    using Welririx.Core.Data.Provider;

    public interface IReadOnlyComponent
    {
        bool IsLoaded { get; }

        DBProvider GetProvider();
    }
}
