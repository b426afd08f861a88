/*
 * Gathers test cases when the object starts and runs them one per frame, logging the results
 * summary and destroying its own GameObject once RunOneTest reports true.
 */
using UnityEngine;

namespace PlayFab.UUnit
{
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();

        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }

        public void Update()
        {
            if (suite.RunOneTest())
            {
                UUnitTestResult results = suite.GetResults();
                Debug.Log(results.Summary());
                Destroy(gameObject);
            }
        }
    }
}
