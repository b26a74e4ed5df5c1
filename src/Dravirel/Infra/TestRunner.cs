/*
 * Keeps a list of test methods, runs them from debug console commands and tallies their results
 * into a green, yellow or red build state. AddTest returns the list position, which a test later
 * passes to Callback to mark itself Success or Failure in _testInfos. RunTest marks each
 * batch-enabled test Pending and invokes it. Because tests may finish in coroutines, the tally is
 * a separate step, Resolve, triggered through ResolveTests. RunSingleTest invokes one test by name
 * with LogCallback, which only logs and leaves _testInfos untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DebuggingEssentials;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.Infra
{
    /// <summary>
    /// Holds the status row for one test. It is Serializable so the public details list shows its
    /// entries in the Unity inspector.
    /// </summary>
    [Serializable]
    public class TestInfo
    {
        public string name;
        public TestResult result = TestResult.Pending;
        public int index;
        public string msg;

        public TestInfo(string name, TestResult result, int index, string msg)
        {
            this.name = name;
            this.result = result;
            this.index = index;
            this.msg = msg;
        }

        public override string ToString()
        {
            // For example, index 3 named Melting that failed with message X formats as "3 -
            // Melting => Failure || (X)" followed by a newline.
            return $"{index} - {name} => {result} || ({msg})\n";
        }
    }
    
    public class TestRunner : MonoBehaviour
    {
        [Header("Build state")]
        public BuildState state; 
        
        /// <summary>
        /// Item1 is the name, Item2 the method, and Item3 whether RunTest includes the test. A
        /// test's list position is its index.
        /// </summary>
        private List<Tuple<string, TestMethod, bool>> _tests = new List<Tuple<string, TestMethod, bool>>();

        /// <summary>
        /// Keyed by test index. It is cleared at each RunTest and filled through the SetTestAs
        /// methods.
        /// </summary>
        private Dictionary<int, TestInfo> _testInfos = new Dictionary<int, TestInfo>();

        public List<TestInfo> details = new List<TestInfo>();
        
        public static TestRunner Instance;

        public delegate void TestRunnerEventHandler();

        public event TestRunnerEventHandler OnStartRunning;
        public event TestRunnerEventHandler OnEndRunning;

        /// <summary>
        /// Hold the counts from the last Resolve; RunTest sets them to zero.
        /// </summary>
        public int greens;
        public int yellows;
        public int reds;
        
        private void Awake()
        {
            // Tests register through Instance from their own Start, which depends on this Awake
            // having already run.
            Instance = this;
        }

        public int AddTest(string name, TestMethod method, bool runWithOthers)
        {
            // The index is the count before the add, so the first test gets 0 and the second gets
            // 1. Nothing in this class removes tests, so returned indexes stay valid.
            int index = _tests.Count;
            _tests.Add(new Tuple<string, TestMethod, bool>(name, method, runWithOthers));
            return index;
        }


        [ConsoleCommand("RunTests", "Run all tests", AccessLevel.Debug)]
        public static void Run()
        {
            Instance.RunTest();
        }

        [ConsoleCommand("RunSingleTest", "Run a single test by name", AccessLevel.Debug)]
        public static void RunSingle(string name)
        {
            Instance.RunSingleTest(name);
        }

        public void RunTest()
        {
            greens = 0;
            reds = 0;
            yellows = 0;
            // The state stays Yellow while tests are outstanding, and only Resolve moves it to
            // Green or Red.
            state = BuildState.Yellow;

            _testInfos.Clear();
            
            for (int i = 0; i < _tests.Count; i++)
            {
                var test = _tests[i];
                // Tests added with runWithOthers false are skipped here and can only run through
                // RunSingleTest.
                if (!test.Item3)
                    continue;

                try
                {
                    // Pending is recorded before the invoke, so a test that calls back
                    // synchronously overwrites Pending with its result rather than the reverse.
                    SetTestAsPending(i);
                    test.Item2.Invoke(Callback);
                }
                catch (Exception e)
                {
                    // Only exceptions thrown synchronously land here. An exception raised later
                    // inside a test's coroutine does not reach this catch.
                    Debug.LogError(e);
                    SetTestAsFailure(i, "Internal Code Failure!");
                }
            }
        }

        public void RunSingleTest(string name)
        {
            // Uses an exact, case-sensitive name match, and the first registered test with that
            // name wins.
            Tuple<string, TestMethod, bool> test = _tests.FirstOrDefault(t => name.Equals(t.Item1));
            if (test != null)
            {
                // Index 0 is passed whatever the test's position is, because LogCallback ignores
                // all of its arguments.
                LogCallback(0, TestResult.Pending, "Pending");
                try
                {
                    test.Item2.Invoke(LogCallback);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    LogCallback(0, TestResult.Failure, "Internal code failure");
                }
            }
            else
                Debug.Log("Test not found!");
        }

        /// <summary>
        /// This and the other two SetTestAs methods update an existing entry in place or create one
        /// named from _tests, so index must be a valid position in _tests.
        /// </summary>
        public void SetTestAsPending(int index)
        {
            if (_testInfos.ContainsKey(index))
            {
                _testInfos[index].result = TestResult.Pending;
                _testInfos[index].msg = "Pending";
            }
            else
            {
                _testInfos.Add(index, new TestInfo(_tests[index].Item1, TestResult.Pending, index, "Pending")); 
            }
        }

        public void SetTestAsFailure(int index, string msg)
        {
            if (_testInfos.ContainsKey(index))
            {
                _testInfos[index].result = TestResult.Failure;
                _testInfos[index].msg = msg;
            }
            else
            {
                _testInfos.Add(index, new TestInfo(_tests[index].Item1, TestResult.Failure, index, msg));
            }
        }

        public void SetTestAsSuccess(int index)
        {
            if (_testInfos.ContainsKey(index))
            {
                _testInfos[index].result = TestResult.Success;
                _testInfos[index].msg = "Success";
            }
            else
            {
                _testInfos.Add(index, new TestInfo(_tests[index].Item1, TestResult.Success, index, "Success"));
            }
        }

        public void Callback(int index, TestResult result, string msg)
        {
            Debug.Log("Teste rodou!");
            // Only Success and Failure are accepted here; Pending or any other value throws
            // ArgumentOutOfRangeException.
            switch (result)
            {
                case TestResult.Success:
                    SetTestAsSuccess(index);
                    break;
                case TestResult.Failure:
                    SetTestAsFailure(index, msg);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }
        
        public void LogCallback(int index, TestResult result, string msg)
        {
            Debug.Log("Seu teste unico deu bom viado!");
        }


        [ConsoleCommand("ResolveTests", "Get the result of the test runner", AccessLevel.Debug)]
        public static void ResolveTests()
        {
            Instance.Resolve();
        }

        /// <summary>
        /// Counts each entry as red, yellow or green by its result and copies it into details. Any
        /// Failure gives Red; otherwise any Pending gives Yellow; otherwise the state is Green.
        /// OnEndRunning is raised only for Red or Green, so a Yellow result can be resolved again
        /// once the tests finish.
        /// </summary>
        public void Resolve()
        {
            details.Clear();
            
            bool hasReds = false;
            bool hasYellows = false;

            int greenCount = 0;
            int redCount = 0;
            int yellowCount = 0;

            foreach (TestInfo tInfo in _testInfos.Values)
            {
                if (tInfo.result == TestResult.Failure)
                {
                    redCount++;
                    hasReds = true;
                }
                
                if(tInfo.result == TestResult.Pending)
                {
                    yellowCount++;
                    hasYellows = true;
                }

                if (tInfo.result == TestResult.Success)
                {
                    greenCount++;
                }
                
                Debug.Log($"{tInfo}");

                details.Add(tInfo);
            }

            // Example: 2 Success and 1 Pending give Yellow with no event, and 2 Success with 1
            // Failure give Red. An empty _testInfos gives Green and raises the event.
            if (hasYellows && !hasReds)
            {
                state = BuildState.Yellow;
            }
            else if (hasReds)
            {
                OnEndRunning?.Invoke();

                state = BuildState.Red;
            }
            else
            {
                OnEndRunning?.Invoke();

                state = BuildState.Green;
            }
            
            Debug.Log($"Greens: {greenCount} - Yellows: {yellowCount} - Reds: {redCount}");
            greens = greenCount;
            yellows = yellowCount;
            reds = redCount;
        }
    }
}
