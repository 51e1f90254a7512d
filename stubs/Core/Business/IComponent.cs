// Stand-in for the suite's platform: what every business component can do.
namespace Welririx.Core.Business
{
    public interface IComponent
    {
        Result LoadByKey();

        Result LoadByID();

        Result Add();

        Result Update();

        Result Delete();

        Result Clear();
    }
}
