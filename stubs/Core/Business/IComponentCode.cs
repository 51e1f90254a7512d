// Stand-in for the suite's platform: a component found by its code (LoadByID).
namespace Welririx.Core.Business
{
    public interface IComponentCode
    {
        string Code { get; set; }
    }
}
