/*
 * Keeps a static registry of spell tutorial demos keyed by display name and routes tutorial UI and
 * script calls to them. Initialize resets and clears any earlier demos, registers the fixed set,
 * then hides the tutorial buttons. Update forwards each frame to every demo, and script functions
 * activate, deactivate or start a demo by name and show or hide the tutorial panel.
 * TutorialEnabled, Update, NotifyShowMe and the activate/deactivate functions read mDemoList
 * without a null check, so Initialize must run first.
 */
using System.Collections.Generic;
using UnityEngine;

  public class TutorialManager {
    public static Dictionary<string, TutorialDemo> mDemoList = null;

    public static void Initialize() {
      // On re-initialization each old demo is reset before the dictionary is cleared, so fresh
      // instances replace it.
      if (mDemoList != null) {
        foreach (TutorialDemo dm in mDemoList.Values) {
          dm.Reset();
        }
        mDemoList.Clear();
      } else {
        mDemoList = new Dictionary<string, TutorialDemo>();
      }
      // Add throws on a duplicate key, and TutorialSpellInit looks demos up as spell name plus "
      // Demo", so each key must follow that pattern to be reachable from scripts.
      mDemoList.Add("Snowball Demo", new Tutorial_Snowball("Snowball Demo"));

      mDemoList.Add("IceLance Demo", new Tutorial_IceLance("IceLance Demo"));

      mDemoList.Add("IceBomb Demo", new Tutorial_IceBomb("IceBomb Demo"));

      mDemoList.Add("FrostSurge Demo", new Tutorial_FrostSurge("FrostSurge Demo"));

      mDemoList.Add("LightningArc Demo", new Tutorial_LightningArc("LightningArc Demo"));

      mDemoList.Add("LightningStrike Demo", new Tutorial_LightningStrike("LightningStrike Demo"));

      mDemoList.Add("LightningBall Demo", new Tutorial_LightningBall("LightningBall Demo"));

      mDemoList.Add("LightningStorm Demo", new Tutorial_LightningStorm("LightningStorm Demo"));

      mDemoList.Add("FireBall Demo", new Tutorial_FireBall("FireBall Demo"));

      mDemoList.Add("FireBolt Demo", new Tutorial_FireBolt("FireBolt Demo"));

      mDemoList.Add("FireStorm Demo", new Tutorial_FireStorm("FireStorm Demo"));

      mDemoList.Add("FireMeteor Demo", new Tutorial_FireMeteor("FireMeteor Demo"));

      mDemoList.Add("Haste Demo", new Tutorial_Haste("Haste Demo"));

      mDemoList.Add("Projection Demo", new Tutorial_Projection("Projection Demo"));

      mDemoList.Add("LastStand Demo", new Tutorial_LastStand("LastStand Demo"));

      ToggleButtons(false, false);
    }

    public static bool TutorialEnabled() {
      // True as soon as any one demo is active; the loop stops there.
      foreach (TutorialDemo dm in mDemoList.Values) {
        if (dm.mActive == true) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Writes the chosen target's screen position into target_pos and returns its screen distance;
    /// if no target qualifies, target_pos is unchanged and the 100000000 starting value is
    /// returned.
    /// </summary>
    public static float GetClosestScreenTarget(ref Vector3 target_pos, Vector3 cast_pos, Vector3 cast_dir) {
      float closest = 100000000;
      Vector3 result = target_pos;
      foreach (SceneObject so in GameManager.Instance.mTargetList) {
        if (so.IsDead) {
          continue;
        }
        if (!GameManager.HasLOSToTarget(so)) {
          continue;
        }
        Camera cam = GameManager.Instance.GetActiveCamera();
        Vector3 scr_pos = cam.WorldToScreenPoint(so.TargetPosition);
        // Only targets whose screen x lies between the 15% and 85% width bounds are eligible.
        bool valid_pos = scr_pos.x > InputManager.WidthPercent(0.15f) &&
                         scr_pos.x < InputManager.WidthPercent(0.85f);
        float dist = (scr_pos - target_pos).magnitude;
        if (valid_pos && dist < closest) {
          Vector3 dir = scr_pos - cast_pos;
          // A zero cast_dir turns off the direction test; otherwise the target must lie ahead of
          // cast_pos, e.g. with cast_dir (1,0,0) a target left of cast_pos gives a negative dot
          // product and is skipped.
          if ((cast_dir == Vector3.zero) || (Vector3.Dot(dir, cast_dir) > 0)) {
            closest = dist;
            result = scr_pos;
          }
        }
      }
      target_pos = result;
      return closest;
    }

    public static void Update() {
      foreach (TutorialDemo dm in mDemoList.Values) {
        dm.Update();
      }
    }

    public static void NotifyShowMe() {
      foreach (TutorialDemo dm in mDemoList.Values) {
        if (dm.mActive == true) {
          // Only the first active demo is handled; its left/right sequence is built once, when
          // missing, and the loop then stops.
          if (dm.mSequence == null) {
            dm.InitializeLeftRight();
          }
          break;
        }
      }
      ToolTipManager.NotifyShowMeClicked();
    }

    public static void NotifyExit() {
      // Exit closes the current tooltip if one is showing; only without a tooltip does it force
      // the level to complete.
      if (ToolTipManager.mCurrentToolTip != null) {
        ToolTipManager.NotifyExitClicked();
      } else {
        SpawnWaveManager.ForceLevelComplete();
      }
    }

    public static void ToggleButtons(bool demo_enabled, bool exit_enabled) {
      var tgrp = GameObject.Find("TutorialGroup");
      var tcontent = tgrp != null ? tgrp.transform.FindChild("TutorialContent") : null;
      if (tcontent == null) {
        return;
      }
      bool lefty = ProfileManager.PlayerProfile.GetCameraLeftEnabled();
      // These lookups are not null-checked, so all four buttons must exist under the content
      // object.
      var sml = tcontent.FindChild("ButtonShowMeLeft");
      var smr = tcontent.FindChild("ButtonShowMeRight");
      var exl = tcontent.FindChild("ButtonExitLeft");
      var exr = tcontent.FindChild("ButtonExitRight");
      // With both disabled, the panel is hidden but the buttons for the player's camera side stay
      // active, so they appear if the panel is later activated.
      if ((demo_enabled == false) && (exit_enabled == false)) {
        tcontent.gameObject.SetActive(false);
        sml.gameObject.SetActive(lefty);
        smr.gameObject.SetActive(!lefty);
        exl.gameObject.SetActive(lefty);
        exr.gameObject.SetActive(!lefty);
      } else {
        tcontent.gameObject.SetActive(true);
        sml.gameObject.SetActive(demo_enabled && lefty);
        smr.gameObject.SetActive(demo_enabled && !lefty);
        exl.gameObject.SetActive(exit_enabled && lefty);
        exr.gameObject.SetActive(exit_enabled && !lefty);
      }
    }

    [ScriptFunction("TutorialActivateDemo")]
    public static void TutorialActivateDemo(string demo_name) {
      if (mDemoList.ContainsKey(demo_name)) {
        mDemoList[demo_name].Activate();
      }
    }

    [ScriptFunction("TutorialDeactivateDemo")]
    public static void TutorialDeactivateDemo(string demo_name) {
      if (mDemoList.ContainsKey(demo_name)) {
        mDemoList[demo_name].Deactivate();
      }
    }

    [ScriptFunction("TutorialSpellInit")]
    public static void TutorialSpellInit(string spell_name) {
      // For "FireBall" this gives "FireBall Demo"; an unknown name still registers the projectile
      // type, but the demo activation does nothing.
      string demo = spell_name + " Demo";
      ProjectileManager.AddProjectileType(demo, spell_name, 0.1f, 0, 0.1f);
      TutorialActivateDemo(demo);
      var uimgr = GameObject.Find("UIManager");
      var tcontent = uimgr != null ? uimgr.transform.FindChild("TutorialGroup/TutorialContent") : null;
      if (tcontent != null) {
        tcontent.gameObject.SetActive(true);
      }
    }

    [ScriptFunction("TutorialClose")]
    public static void TutorialClose() {
      // Only hides the panel; any active demo stays active.
      var uimgr = GameObject.Find("UIManager");
      var tcontent = uimgr != null ? uimgr.transform.FindChild("TutorialGroup/TutorialContent") : null;
      if (tcontent != null) {
        tcontent.gameObject.SetActive(false);
      }
    }

    public static bool TutorialIsActive(string demo_name) {
      // True only when the registry exists and the demo is active and already has its sequence,
      // which NotifyShowMe builds.
      if ((mDemoList != null) && mDemoList.ContainsKey(demo_name) && mDemoList[demo_name].mActive && (mDemoList[demo_name].mSequence != null))
        return true;
      return false;
    }
  }
