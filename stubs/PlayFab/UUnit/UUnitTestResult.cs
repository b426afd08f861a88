// Stand-in for PlayFab's UUnit test framework: the tally of a suite's run.
using System.Collections.Generic;

namespace PlayFab.UUnit
{
    public class UUnitTestResult
    {
        internal int testsRun;
        internal List<string> failures = new List<string>();

        public string Summary()
        {
            string summary = testsRun + " tests run, " + failures.Count + " failed";
            return failures.Count == 0 ? summary : summary + ": " + string.Join("; ", failures);
        }
    }
}
