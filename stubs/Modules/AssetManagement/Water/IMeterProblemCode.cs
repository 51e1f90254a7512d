// Stand-in for the water asset management module: a problem found on the meter when reading it.
namespace Welririx.AssetManagement.Water
{
    using Welririx.CRM;
    using Welririx.WorkManagement;

    public interface IMeterProblemCode
    {
        string Code { get; }

        ProblemDefinition RequestType { get; }

        ActivityDefinition WOActivity { get; }
    }
}
