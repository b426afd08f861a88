// Stand-in for PlayFab's UUnit test framework: finds the test cases and runs their tests one at a time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PlayFab.UUnit
{
    public class UUnitTestSuite
    {
        List<MethodInfo> tests = new List<MethodInfo>();
        int next;
        UUnitTestResult results = new UUnitTestResult();

        public void FindAndAddAllTestCases(Type baseType)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !type.IsSubclassOf(baseType))
                        continue;
                    // Any public, parameterless, void instance method declared on the class counts
                    // as a test; UUnit picks tests by its attribute.
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        if (method.ReturnType == typeof(void) && method.GetParameters().Length == 0 && !method.IsSpecialName)
                            tests.Add(method);
                }
            }
        }

        public bool RunOneTest()
        {
            if (next < tests.Count)
            {
                MethodInfo test = tests[next++];
                results.testsRun++;
                try
                {
                    // A fresh instance runs each test at once, with no SetUp, TearDown or async
                    // waiting, unlike UUnit.
                    test.Invoke(Activator.CreateInstance(test.DeclaringType), null);
                }
                catch (Exception e)
                {
                    Exception cause = (e as TargetInvocationException)?.InnerException ?? e;
                    results.failures.Add(test.DeclaringType.Name + "." + test.Name + ": " + cause.Message);
                }
            }
            return next >= tests.Count;
        }

        public UUnitTestResult GetResults()
        {
            return results;
        }
    }
}
