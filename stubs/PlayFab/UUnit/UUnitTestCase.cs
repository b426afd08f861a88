// Stand-in for PlayFab's UUnit test framework: the base of test cases (their public parameterless void methods are the tests).
namespace PlayFab.UUnit
{
    public abstract class UUnitTestCase
    {
    }
}
