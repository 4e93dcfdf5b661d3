/*
 * A Test names one check and carries parameter pairs, and a TestBattery holds an ordered list of
 * Tests with AbortOnFailure true by default. Each TestResult keeps its source Test, a status error
 * object and runtime statistics, and TestBatteryResults gathers the results. Constructors create
 * empty lists and nested objects, so callers can add items at once without creating them first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class Test : iTimeKeepBase
    {
        public string Name { get; set; }
        public List<NameValuePair> Parameters { get; set; }

        public Test()
        {
            Parameters = new List<NameValuePair>();
        }
    }

    public class TestResult : iTimeKeepBase
    {
        public Test Source { get; set; }
        public GenericError Status { get; set; }
        public List<RuntimeStatistics> Statistics { get; set; }

        public TestResult()
        {
            Source = new Test();
            Status = new GenericError();
            Statistics = new List<RuntimeStatistics>();
        }
    }

    public class TestBattery : iTimeKeepBase
    {
        public List<Test> Tests { get; set; }
        public bool AbortOnFailure { get; set; }

        public TestBattery()
        {
            Tests = new List<Test>();
            AbortOnFailure = true;
        }
    }

    public class TestBatteryResults : iTimeKeepBase
    {
        public List<TestResult> Results { get; set; }

        public TestBatteryResults()
        {
            Results = new List<TestResult>();
        }
    }
}
