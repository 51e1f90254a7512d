// Stand-in for the water asset management module: a code the meter reader leaves with a reading.
namespace Welririx.AssetManagement.Water
{
    using Welririx.CRM;
    using Welririx.WorkManagement;

    public interface IMeterReaderCode
    {
        string Code { get; }

        ProblemDefinition RequestType { get; }

        ActivityDefinition WOActivity { get; }
    }
}
