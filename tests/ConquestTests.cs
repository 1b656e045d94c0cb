/*
 * Opens the conquest room for fresh players and checks what it shows: the creature bar, the
 * selected creature and its model, a star sprite per creature, and the reward and score texts.
 * These are built from the kill counts and survival score set on the profile before the room
 * loads. Lookups go under ConquestGroup/ConquestContent, and Star reads the sprite of one numbered
 * creature slot in the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The conquest room: creature profiles, stars from kill counts, the selected creature.</summary>
[Collection("game")]
public class ConquestTests
{
  [Fact]
  public void TheRoomListsTheCreaturesAndShowsTheSelectedOne()
  {
    // ChamberTests.NewPlayer gives a player with tips off, already back in the realm menu.
    GameHost host = ChamberTests.NewPlayer("Cora");
    host.Do("click ButtonLoadConquests");
    Assert.Equal("fe_conquest", Application.loadedLevelName);
    Assert.Equal("Giant Rat", Text("CreatureBar/Background/TempScrollView/Details/Creature3/Text"));

    // Spider is always open and selected first, with its model; Ant, never met, stays locked
    Assert.Equal("Spider", Text("Panel/SelectedCreature/Title"));
    Assert.Equal("Cave spiders that swarm out of the dark in numbers.", Text("Panel/SelectedCreature/Description"));
    // The room's model object must be a creature of the selected type.
    Assert.Equal(GameManager.eCreatureType.Spider, ((GameObjectCreature)ConquestRoomObject.mConquestRoomCreature).CreatureType);
    // Slot 2 shows no upgrade level, and selecting it keeps Spider selected because it stays
    // locked.
    Assert.False(Room("CreatureBar/Background/TempScrollView/Details/Creature2/UpgradeLevel").gameObject.activeSelf);
    host.Do("click ButtonConquestSelectCreature 2");
    Assert.Equal("Spider", Text("Panel/SelectedCreature/Title"));
    Assert.Equal(GameManager.eCreatureType.Spider, ConquestRoomObject.mCreatureType);
  }

  [Fact]
  public void StarsAndRewardsFollowTheKillCountsBossesSooner()
  {
    GameHost host = ChamberTests.NewPlayer("Dax");
    // Kill counts are set before the room loads, so it builds its stars from them.
    ProfileManager.PlayerProfile.AddKillCount(GameManager.eCreatureType.Spider, 100);
    ProfileManager.PlayerProfile.AddKillCount(GameManager.eCreatureType.Ant, 1);
    ProfileManager.PlayerProfile.AddKillCount(GameManager.eCreatureType.Fungoid, 10);
    ProfileManager.PlayerProfile.SetSurvivalScore(GameManager.eCreatureType.Spider, 42);
    host.Do("click ButtonLoadConquests");

    Assert.NotNull(Star(1));
    // 100 Spider kills give one star, one Ant kill gives none, and slot 3, with no kills, shows
    // the locked sprite.
    Assert.Same(CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Stars1), Star(1));
    Assert.Same(CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Stars0), Star(2));
    Assert.Same(CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Locked), Star(3));
    // Fungoid in slot 7 has a star after only 10 kills.
    Assert.Same(CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Stars1), Star(7));
    Assert.Equal("2.3%", Text("AchievementLevelGroup/Level"));

    // The first details slot carries the survival score set above, and the second names Spider's
    // next goal of 500 kills.
    Assert.Equal("42 is your highest survival score.", Text("Panel/TempScrollView/Details/Details1/Description"));
    Assert.Equal("Eliminate 500 Spiders and receive 25 crystals!", Text("Panel/TempScrollView/Details/Details2/Description"));
    host.Do("click ButtonConquestSelectCreature 7");
    Assert.Equal("Fungoid", Text("Panel/SelectedCreature/Title"));
    // Fungoid's next goal is 50 kills, a tenth of Spider's; its second slot is Strategy and the
    // third is hidden.
    Assert.Equal("Eliminate 50 Fungoids and receive 25 crystals!", Text("Panel/TempScrollView/Details/Details1/Description"));
    Assert.Equal("Strategy", Text("Panel/TempScrollView/Details/Details2/Title"));
    Assert.False(Room("Panel/TempScrollView/Details/Details3").gameObject.activeSelf);
  }

  static Transform Room(string path) { return GameObject.Find("ConquestGroup").transform.Find("ConquestContent/" + path); }
  static string Text(string path) { return Room(path).GetComponent<Text>().text; }
  static Sprite Star(int slot) { return Room("CreatureBar/Background/TempScrollView/Details/Creature" + slot + "/Image").GetComponent<Image>().sprite; }
}
