using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Playing a mission: waves and creatures, level end and rewards.</summary>
[Collection("game")]
public class PlayTests
{
  /// <summary>A new player, past the first tips, who learned what the setup gives, chose a mission on the main menu and began it.</summary>
  static GameHost Begin(string name, string mission, System.Action setup)
  {
    GameHost host = Game.NewPlayer(name);
    setup();
    host.Do("click " + mission);
    Game.CloseTips(host);   // the briefing's tips hold its buttons
    host.Do("click ButtonBriefingRoomBegin");
    return host;
  }

  static void Learn(ProjectileManager.eProjectileType spell)
  {
    ProfileManager.UnlockSpellProfile(ProjectileManager.mProjectileTable[spell], 0, 0);
  }

  internal static GameHost BeginFirstMission(string name)
  {
    return Begin(name, "ButtomMainMenuCampaign", () => Learn(ProjectileManager.eProjectileType.Snowball));
  }

  /// <summary>Runs until a creature of the waves is alive (they come after the first seconds of play).</summary>
  static GameObjectCreature NextCreature(GameHost host)
  {
    for (int i = 0; i < 120; i++)
    {
      GameObjectCreature creature = GameManager.Instance.mTargetList.OfType<GameObjectCreature>().FirstOrDefault(c => !c.IsDead);
      if (creature != null)
      {
        return creature;
      }
      host.Run(0.5f);
    }
    return null;
  }

  /// <summary>Kills the next creature by the game's own damage path, with the element that counters it; returns its campaign scale.</summary>
  static float KillNext(GameHost host)
  {
    GameObjectCreature creature = NextCreature(host);
    GameManager.ApplyDamage(GameManager.GetCounterElementType(creature.mElementType), creature, creature.Health, false);
    host.Run(0.1f);
    return creature.mCampaignScale;
  }

  static float PlayerHealth { get { return (float)typeof(GameManager).GetField("mPlayerHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.Instance); } }

  static string ResultsText(string path)
  {
    return GameObject.Find("MissionBriefGroup").transform.Find("MissionContent/" + path).GetComponent<UnityEngine.UI.Text>().text;
  }

  [Fact]
  public void TheBegunMissionSpawnsItsCreaturesWhichWalkInAndHurtThePlayer()
  {
    GameHost host = BeginFirstMission("Walker");
    Assert.Equal("campaign_init", Application.loadedLevelName);
    Assert.Null(LevelManager.GetFEObject());
    Assert.NotNull(MainGameCamera.GetAvatar());          // the level load removed it; the script made it again
    Assert.True(SpawnWaveManager.HasActiveSpawnWave());

    GameObjectCreature spider = NextCreature(host);
    Assert.IsType<GameObjectSpider>(spider);
    Assert.Equal(GameManager.eElementType.Fire, spider.mElementType);   // the element Ice spells counter
    float distance = (spider.mPosition - MainGameCamera.AvatarGetPosition()).magnitude;
    Assert.InRange(distance, 15.0f, 30.0f);              // it came in at a CampaignSpawns point

    // a hit makes it attack (GameObjectCreature.OnDamage: revenge)
    GameManager.ApplyDamage(GameManager.eElementType.Ice, spider, 1.0f, false);
    for (int i = 0; i < 120 && PlayerHealth >= 100.0f; i++) host.Run(0.5f);
    Assert.InRange(PlayerHealth, 1.0f, 99.9f);
    Assert.True((spider.mPosition - MainGameCamera.AvatarGetPosition()).magnitude < 4.0f);
    Assert.True(spider.IsPlayingAnimAttack || spider.IsPlayingAnimJump || spider.IsPlayingAnimTaunt || spider.IsPlayingAnimIdle);
  }

  [Fact]
  public void ALevelStartWaveWithMoreCreaturesThanFreeSpawnPointsSpawnsWhatFitsAndPlayGoesOn()
  {
    BeginFirstMission("Crowded");
    foreach (string line in new[] { "AddSpawnPointSet('Den')", "AddSpawnPoint('Den', 0, 0, 40)",
                                    "AddSpawnWave('Pack', 'Spider', 'Fire', 'Den', 3, 0, 3, '')", "ActivateSpawnWave('Pack', true)" })
    {
      Assert.True(ScriptInterface.ExecCommand(line));
    }
    // the first creature takes the one point; the others wait for their timer instead of retrying it for ever
    bool success = false;
    Assert.True(System.Threading.Tasks.Task.Run(() => SpawnWaveManager.Update(ref success, true)).Wait(10000));
    Assert.Single(SpawnWaveManager.FindSpawnWave("Pack").mSpawnedList);
  }

  /// <summary>Adds a wave of one creature at the level's own spawn points for it and runs until it is in play.</summary>
  static T SpawnOne<T>(GameHost host, string creature, string element) where T : GameObjectCreature
  {
    GameManager.LoadPriorityCreature(GameManager.StringToCreature(creature), GameManager.StringToElement(element), true);
    foreach (string line in new[] { "AddSpawnWave('One', '" + creature + "', '" + element + "', '" + creature + "Spawns', 1, 0, 1, '')", "ActivateSpawnWave('One', true)" })
    {
      Assert.True(ScriptInterface.ExecCommand(line));
    }
    for (int i = 0; i < 60 && !GameManager.Instance.mTargetList.OfType<T>().Any(); i++) host.Run(0.5f);
    return GameManager.Instance.mTargetList.OfType<T>().First();
  }

  [Fact]
  public void ABarghestTakesMoreDamageWhenItChargesAndLessWhenFireDrivesItBack()
  {
    GameHost host = BeginFirstMission("Hound");
    GameObjectBarghest barghest = SpawnOne<GameObjectBarghest>(host, "Barghest", "Lightning");
    float scale = LevelManager.GetRealmDamageScale();
    float health = barghest.Health;
    GameManager.ApplyDamage(GameManager.eElementType.Ice, barghest, 10.0f, false);    // the first hit starts the charge
    Assert.Equal(12.5f * scale, health - barghest.Health, 3);
    health = barghest.Health;
    GameManager.ApplyDamage(GameManager.eElementType.Fire, barghest, 10.0f, false);   // fire while charging: retreat
    Assert.Equal(2.5f * scale, health - barghest.Health, 3);
  }

  [Fact]
  public void AGolemsChildrenFallingOnOneTickCountTheGolemKilledOnce()
  {
    GameHost host = BeginFirstMission("Quarry");
    GameObjectGolem golem = SpawnOne<GameObjectGolem>(host, "Golem", "Ice");
    // a golem falls to pieces from a hit taken while it stands, walks or fights, not while it roars
    System.Func<GameObjectGolem, bool> standing = g => g.IsActive() && !g.IsPlayingAnimTaunt;
    for (int i = 0; i < 120 && !standing(golem); i++) host.Run(0.1f);
    GameManager.ApplyDamage(GameManager.eElementType.Fire, golem, golem.Health * 10.0f, false);   // it splits in three
    GameObjectGolem[] children = new GameObjectGolem[0];
    for (int i = 0; i < 200 && (children.Length < 3 || !children.All(standing)); i++)
    {
      host.Run(0.1f);
      children = GameManager.Instance.mTargetList.OfType<GameObjectGolem>().Where(c => c != golem).ToArray();
    }
    Assert.Equal(3, children.Length);
    foreach (GameObjectGolem child in children)
    {
      GameManager.ApplyDamage(GameManager.eElementType.Fire, child, child.Health * 10.0f, false);
    }
    host.Run(4.0f);
    Assert.Equal(1, SpawnWaveManager.mTotalKillCount);
    Assert.Equal(LevelManager.CalculateKillReward(-1, 1, children[0].mCampaignScale, false), LevelManager.CalculateKillRewards(), 3);   // one kill paid
  }

  [Fact]
  public void TheKillLimitEndsTheMissionAndTheResultsPayTheReward()
  {
    GameHost host = BeginFirstMission("Winner");
    CampaignManager.CampaignProfile mission = MainMenuObject.mCurrentCampaignProfile;
    Assert.Equal(2, mission.mKillLimit);
    int etherium = ProfileManager.GetCurrency();

    KillNext(host);
    KillNext(host);
    host.Run(1.0f);
    Assert.Equal("campaign_init", Application.loadedLevelName);   // results after two seconds
    host.Run(1.5f);

    Assert.Equal("fe_results", Application.loadedLevelName);
    Assert.True(MainMenuObject.mResultsSuccess);
    Assert.StartsWith("Targets killed: 2", ResultsText("Panel/ScrollView/Details/Description/Description"));
    Assert.Equal(etherium + 16, ProfileManager.GetCurrency());   // the briefing's "16 Etherium"
    Assert.Equal(2 * mission.mCampaignScale, ProfileManager.GetCurrentProfile().mPlayerXP, 3);
    Assert.True(ProfileManager.GetElementProfile(GameManager.eElementType.Ice).mElementXP > 0.0f);
    Assert.Equal(2, ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Spider));
    Assert.Equal(1, ProfileManager.GetCurrentProfile().GetLastMission(GameManager.eCreatureType.Spider));
  }

  [Theory]
  [InlineData(true)]
  [InlineData(false)]
  public void DeathOrTheTimeLimitFailsTheMissionAndPaysNothing(bool death)
  {
    GameHost host = BeginFirstMission(death ? "Fallen" : "Late");
    int etherium = ProfileManager.GetCurrency();
    KillNext(host);
    if (death)
    {
      GameManager.Instance.NotifyPlayerDamage(new GameManager.CDamageEvent(null, 0.0f, 1000.0f));
    }
    else
    {
      SpawnWaveManager.TimeLimit(0.5f);
    }
    host.Run(3.0f);

    Assert.Equal("fe_results", Application.loadedLevelName);
    Assert.False(MainMenuObject.mResultsSuccess);
    Assert.StartsWith("Targets killed: 1", ResultsText("Panel/ScrollView/Details/Description/Description"));
    Assert.Equal(etherium, ProfileManager.GetCurrency());
    Assert.Equal(0.0f, ProfileManager.GetCurrentProfile().mPlayerXP);
    Assert.Equal(0.0f, ProfileManager.GetElementProfile(GameManager.eElementType.Ice).mElementXP);
    Assert.Equal(0, ProfileManager.PlayerProfile.GetKillCount(GameManager.eCreatureType.Spider));
    Assert.Equal(0, ProfileManager.GetCurrentProfile().GetLastMission(GameManager.eCreatureType.Spider));

    // the next briefing shows its reward again, though a failure against a creature with no hint hid it
    host.Do("click ButtonLoadMainMenu");
    Game.CloseTips(host);
    host.Do("click ButtomMainMenuCampaign");
    Assert.Equal("fe_briefing", Application.loadedLevelName);
    Assert.True(GameObject.Find("MissionBriefGroup").transform.Find("MissionContent/Panel/ScrollView/Details/Reward").gameObject.activeSelf);
  }

  [Fact]
  public void DeathOnASurvivalLevelIsASuccessPaidPerKill()
  {
    // survival opens once Lightning is learned and every learned element is past mastery 1.3
    GameHost host = Begin("Survivor", "ButtomMainMenuSurvival", () =>
    {
      Learn(ProjectileManager.eProjectileType.Snowball);
      Learn(ProjectileManager.eProjectileType.LightningArc);
      ProfileManager.AddElementXP(GameManager.eElementType.Ice, 2.0f);
      ProfileManager.AddElementXP(GameManager.eElementType.Lightning, 2.0f);
    });
    Assert.True(SpawnWaveManager.IsSurvivalLevel);
    CampaignManager.CampaignProfile mission = MainMenuObject.mCurrentCampaignProfile;
    int etherium = ProfileManager.GetCurrency();
    int per_kill = int.Parse(BriefingRoomObject.mMissionEtherium.Replace(" Etherium", ""));   // "Reward for each Spider destroyed"

    float scales = KillNext(host) + KillNext(host);
    // each kill counts by its own campaign scale against the mission's
    int reward = (int)(per_kill * (scales / mission.mCampaignScale));
    GameManager.Instance.NotifyPlayerDamage(new GameManager.CDamageEvent(null, 0.0f, 1000.0f));
    host.Run(3.0f);

    Assert.Equal("fe_results", Application.loadedLevelName);
    Assert.True(MainMenuObject.mResultsSuccess);
    Assert.True(reward >= per_kill * 2);                    // later spawns are stronger and count for more
    Assert.Equal(etherium + reward, ProfileManager.GetCurrency());
    Assert.Equal(2, ProfileManager.PlayerProfile.GetSurvivalScore(mission.mCreatureType));
  }
}
