using UnityEngine;
using Xunit;

// Every test drives the one game in this process: they run one at a time.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>The level scripts and the [ScriptFunction] commands they call.</summary>
[Collection("game")]
public class ScriptInterfaceTests
{
  [Fact]
  public void TheLevelScriptsOfTheStartAndOfAPlayLevelRunWithoutAScriptError()
  {
    Game.Start();
    Assert.Equal("fe_login", Application.loadedLevelName);
    Assert.Null(DebugDraw.mAssertMsg);
    PlayTests.BeginFirstMission("Scribe");                            // the realm menu, the briefing, then its Begin
    Assert.Equal("campaign_init", Application.loadedLevelName);
    Assert.Null(DebugDraw.mAssertMsg);
  }

  [Fact]
  public void ScriptCommandsCallTheirFunctionsAndBadLinesAreRefused()
  {
    ScriptInterface.Initialize();
    float size = GameManager.mWorldEffectsSize;
    Assert.True(ScriptInterface.ExecCommand("TestFunction(5)"));
    Assert.Equal("Print Yay: 5", Debug.mLogHistory[Debug.mLogHistory.Count - 1]);
    // comments and empty lines are accepted and do nothing
    foreach (string line in new[] { "// TestFunction(6)", "", "   " })
    {
      Assert.True(ScriptInterface.ExecCommand(line));
    }
    Assert.Equal("Print Yay: 5", Debug.mLogHistory[Debug.mLogHistory.Count - 1]);
    // a quoted argument keeps its commas
    Assert.True(ScriptInterface.ExecCommand("GameMessage('Hold on, here they come')"));
    Assert.Equal("Hold on, here they come", GameManager.mGameMessage);
    GameManager.mGameMessage = string.Empty;                            // clicked away: play goes on
    // too few arguments, one that is not of the parameter's type, and an unknown function
    foreach (string line in new[] { "SetWorldEffectsScale(2.0)", "TestFunction(five)", "NoSuchFunction(1)" })
    {
      Assert.False(ScriptInterface.ExecCommand(line));
    }
    Assert.Equal("Print Yay: 5", Debug.mLogHistory[Debug.mLogHistory.Count - 1]);
    Assert.Equal(size, GameManager.mWorldEffectsSize);
    // a script saved with bare line feeds runs line by line, as one with "\r\n" does
    int logged = Debug.mLogHistory.Count;
    typeof(ScriptInterface).GetField("mScriptText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "TestFunction(7)\nTestFunction(8)\n");
    ScriptInterface.ProcessScript();
    Assert.Equal(new[] { "Print Yay: 7", "Print Yay: 8" }, Debug.mLogHistory.GetRange(logged, Debug.mLogHistory.Count - logged));
  }
}
