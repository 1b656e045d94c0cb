using UnityEngine;
using Xunit;

// Every test drives the one game in this process: they run one at a time.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

[Collection("game")]
public class ScriptInterfaceTests
{
  [Fact]
  public void ScriptCommandsCallTheirFunctionsAndBadLinesAreRefused()
  {
    ScriptInterface.Initialize();
    Assert.True(ScriptInterface.ExecCommand("TestFunction(5)"));
    Assert.Equal("Print Yay: 5", Debug.mLogHistory[Debug.mLogHistory.Count - 1]);
    Assert.False(ScriptInterface.ExecCommand("NoSuchFunction(1)"));
  }
}
