/*
 * Runs the login screen: Initialize shows the name panel under LoginGroup/LoginContent and resets
 * the adjustment flags. NotifyEnterPlayerName then reads the typed name and either handles it as a
 * "qqdbg" command through InternalDebug or loads that profile and opens the main menu. The
 * commands can show a crystal-ledger summary, make an encrypted key, or swap the panel to a key
 * field. The two static flags set by OpenAdjustmentKeyEntry decide whether NotifyAdjustmentKey
 * passes the entered key to CreateQQResponse or ResolveQQKey, and ResolveQQKey may add crystals to
 * the profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginObject : MonoBehaviour
{
	/// <summary>
	/// Shared mode flags: Initialize and OpenAdjustmentKeyEntry write them, and NotifyAdjustmentKey
	/// reads them when a key is submitted.
	/// </summary>
	public static bool mAdjustmentDeltaOnly = true;
	public static bool mAdjustmentCreateKey = true;

	public static void Initialize()
	{
		MainGameCamera.AvatarSetVisible(true);
		MainGameCamera.SetAvatarAtCamera(false);
		MainGameCamera.AvatarRequestIdle(false, false);
		MainGameCamera.ResetCenter(false);
        GameObject loginParent = GameObject.Find("LoginGroup");
        GameObject content = (loginParent != null) ? loginParent.transform.FindChild("LoginContent").gameObject : null;
        if (content == null)
        {
            return;
        }
        content.SetActive(true);
		Transform message0 = content.transform.FindChild("Message0");
		message0.gameObject.SetActive(true);
		Transform akey = content.transform.FindChild("AdjustmentKey");
		akey.gameObject.SetActive(false);
		UIManager.TitleGroupSetText("    Welcome", "  Player");
		UIManager.TitleSetOptionsResourcesEnabled(false, false);
		// Leaves the panel in resolve mode with delta-only checks, until a command reopens it with
		// other flags.
		mAdjustmentCreateKey = false;
		mAdjustmentDeltaOnly = true;
	}

	public static void Shutdown()
	{
		GameObject loginParent = GameObject.Find("LoginGroup");
		GameObject content = (loginParent != null) ? loginParent.transform.FindChild("LoginContent").gameObject : null;
		if (content != null)
		{
			content.SetActive(false);
		}
	}

	void Awake()
	{
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Sums six crystal stat counters and subtracts the current balance, leaving out
	/// mStatsCrystalsAdjusted. For example, counters totalling 500 with a balance of 450 give 50.
	/// It returns 0 when there is no profile, and its callers act only on positive results.
	/// </summary>
	public static int InternalDiff()
	{
		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		if (profile == null)
		{
			return 0;
		}
		int cc = profile.mStatsCrystalsCampaign;
		int cu = profile.mStatsCrystalsUsed;
		int cq = profile.mStatsCrystalsConquest;
		int cp = profile.mStatsCrystalsPurchased;
		int ce = profile.mStatsCrystalsExchanged;
		int cg = profile.mStatsCrystalsUpgrade;
		int pc = profile.mPlayerCrystals;
		int diff = (cc + cu + cq + cp + ce + cg) - pc;
		return diff;
	}

	public static bool InternalDebug(string new_profile_name)
	{
		if (new_profile_name == null)
		{
			return false;
		}
		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		if (profile == null)
		{
			return false;
		}
		int tag_length = "qqdbg".Length;
		int pos = new_profile_name.IndexOf("qqdbg");
		// The name must start with the tag and have at least one more character, so "qqdbg" alone
		// or "aqqdbg0" returns false and is treated as an ordinary name.
		if (pos != 0 || new_profile_name.Length <= tag_length)
		{
			return false;
		}
		// Only the single character after the tag is the command, and anything after it is
		// ignored.
		string cmd = new_profile_name.Substring(tag_length, 1);
		if (cmd == "0")
		{
			int cc = profile.mStatsCrystalsCampaign;
			int cu = profile.mStatsCrystalsUsed;
			int cq = profile.mStatsCrystalsConquest;
			int cp = profile.mStatsCrystalsPurchased;
			int ce = profile.mStatsCrystalsExchanged;
			int cg = profile.mStatsCrystalsUpgrade;
			int ca = profile.mStatsCrystalsAdjusted;
			int pc = profile.mPlayerCrystals;
			// Unlike InternalDiff, this total includes the adjusted counter, so the two results
			// differ by ca.
			int diff = (cc + cu + cq + cp + ce + cg + ca) - pc;
			string unique = SystemInfo.deviceUniqueIdentifier;
			string dialog = string.Format("{0} C {1} U {2} Cq {3} P {4} E {5} U {6} A {7} D {8}", unique, cc, cu, cq, cp, ce, cg, ca, diff);
			UIManager.MessageDialog("Integrity Check", dialog);
			CloseAdjustmentKeyEntry();
		}
		else if (cmd == "w")
		{
			CreateQQKey(true);
			CloseAdjustmentKeyEntry();
		}
		else if (cmd == "x")
		{
			CreateQQKey(false);
			CloseAdjustmentKeyEntry();
		}
		else if (cmd[0] == 'q')
		{
			OpenAdjustmentKeyEntry(true, true);
		}
		else if (cmd[0] == 'g')
		{
			OpenAdjustmentKeyEntry(true, false);
		}
		else if (cmd == "y")
		{
			OpenAdjustmentKeyEntry(false, true);
		}
		else if (cmd == "z")
		{
			OpenAdjustmentKeyEntry(false, false);
		}
		else
		{
			// Returning false makes NotifyEnterPlayerName load the text as a profile name, so an
			// unknown command such as "qqdbgA" becomes a player name.
			return false;
		}
		return true;
	}

	public static void OpenAdjustmentKeyEntry(bool create_key, bool delta_only)
	{
		// The flags are stored before the panel lookup, so they change even when the panel cannot
		// be found.
		mAdjustmentCreateKey = create_key;
		mAdjustmentDeltaOnly = delta_only;
        GameObject loginParent = GameObject.Find("LoginGroup");
        GameObject content = (loginParent != null) ? loginParent.transform.FindChild("LoginContent").gameObject : null;
        if (content == null)
        {
            return;
        }
		Transform message0 = content.transform.FindChild("Message0");
		message0.gameObject.SetActive(false);
		Transform akey = content.transform.FindChild("AdjustmentKey");
		akey.gameObject.SetActive(true);
	}

	public static void CloseAdjustmentKeyEntry()
	{
		// Leaves the panel by reloading the level for the current realm instead of toggling
		// objects.
		LevelManager.LoadLevel(LevelManager.GetRealmScript(MainMenuObject.mCurrentRealm));
	}

	public static void CreateQQKey(bool delta_only)
	{
		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		if (profile == null)
		{
			return;
		}
		int internal_diff = InternalDiff();
		// In delta-only mode a zero or negative difference gets a confirmation dialog and no key.
		if (delta_only && internal_diff <= 0)
		{
			UIManager.MessageDialog("Balance Verified", "The internal validation confirms your crystal balance is correct.");
			return;
		}
		string unique = SystemInfo.deviceUniqueIdentifier;
		ulong hash = SecurityPlayerPrefs.CalculateHash64(unique);
		int ca = profile.mStatsCrystalsAdjusted;
		// Plain text is "<device hash>qqdbg<w|x>:p:<adjusted total>:d:<difference>". For example,
		// hash H, adjusted 0 and difference 50 in delta mode give "Hqqdbgw:p:0:d:50", which is
		// then encrypted and shown.
		string can = string.Format("{0}qqdbg{1}:p:{2}:d:{3}", hash, delta_only ? "w" : "x", ca, internal_diff);
		string key = SecurityPlayerPrefs.Encrypt(can);
		UIManager.MessageDialog(delta_only ? "Correction Key" : "Request Key", key);
	}

	public static void CreateQQResponse(string command, bool apply_delta_only)
	{
	}

	/// <summary>
	/// Takes apart the text built by CreateQQKey. Every failed check shows the same "Invalid"
	/// dialog and changes nothing.
	/// </summary>
	public static void ResolveQQKey(string key, bool apply_delta_only)
	{
		ProfileManager.PlayerProfile profile = ProfileManager.GetCurrentProfile();
		if (profile == null)
		{
			return;
		}
		string can = SecurityPlayerPrefs.Decrypt(key);
		int tag_pos = can.IndexOf("qqdbg");
		if (tag_pos < 0)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		// Everything after the tag, so cmd[0] is the mode letter and the markers follow it.
		string cmd = can.Substring(tag_pos + "qqdbg".Length);
		if (cmd.Length <= 0)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		bool delta_only = (cmd[0] == 'w') ? true : false;
		// The key's mode letter must match the panel mode: w for delta-only and x otherwise.
		if ((apply_delta_only && (cmd[0] != 'w')) || (!apply_delta_only && (cmd[0] != 'x')))
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		int pos_p = cmd.IndexOf(":p:");
		int pos_d = cmd.IndexOf(":d:");
		if (pos_p < 0 || pos_d < 0 || pos_p >= pos_d)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		// Takes the text between the markers. In "w:p:0:d:50", pos_p is 1, so the value starts at
		// 4, and pos_d is 5, giving length 1 and "0".
		string vp = cmd.Substring(pos_p + ":p:".Length, pos_d - (pos_p + ":p:".Length));
		int prior_delta;
		bool result = Int32.TryParse(vp, out prior_delta);
		if (!result)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		string vd = cmd.Substring(pos_d + ":d:".Length);
		int delta;
		result = Int32.TryParse(vd, out delta);
		if (!result)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		int ca = profile.mStatsCrystalsAdjusted;
		// The key is tied to the adjusted total at creation time, so it fails once
		// mStatsCrystalsAdjusted differs from that value.
		if (prior_delta != ca)
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		if (delta_only)
		{
			int internal_diff = InternalDiff();
			// A delta-only key must still equal the current difference and be positive.
			if (delta != internal_diff || delta <= 0)
			{
				UIManager.MessageDialog("Adjustment Key", "Invalid");
				return;
			}
		}
		string unique = SystemInfo.deviceUniqueIdentifier;
		ulong hash = SecurityPlayerPrefs.CalculateHash64(unique);
		string test = can.Substring(0, tag_pos);
		// The prefix before the tag must equal this device's hash, so a key only resolves on the
		// device that produced it.
		if (test != hash.ToString())
		{
			UIManager.MessageDialog("Adjustment Key", "Invalid");
			return;
		}
		// In x mode the delta is not compared with the difference. A zero or negative value passes
		// every check but adds nothing.
		if (delta > 0)
		{
			ProfileManager.AddCrystals(delta, ProfileManager.PlayerProfile.eTransactionType.Adjusted);
			UIManager.MessageDialog("Balance Adjusted", string.Format("We have added a {0} crystal adjustment.", delta));
		}
	}

	public static void NotifyEnterPlayerName()
	{
	    string new_profile_name = string.Empty;
		GameObject loginParent = GameObject.Find("LoginGroup");
		Transform input = (loginParent!=null) ? loginParent.transform.FindChild("LoginContent/Message0/InputField/Text") : null;
		if (input != null)
		{
            new_profile_name = input.GetComponent<Text>().text.Trim();
		}
        // An empty name does nothing. A recognised command is consumed here and never loaded as a
        // profile.
        if (new_profile_name != string.Empty && !InternalDebug(new_profile_name))
		{
			// Only an ASCII letter is accepted as the first character.
			if ((new_profile_name[0] >= 'a' && new_profile_name[0] <= 'z') || (new_profile_name[0] >= 'A' && new_profile_name[0] <= 'Z'))
			{
				ProfileManager.LoadPlayerProfile(new_profile_name, false);
                int graphics_setting = ProfileManager.PlayerProfile.GetGraphicsSetting();
                // A stored setting of 0 triggers detection, and the detected level is then
                // applied.
                if (graphics_setting == 0)
                {
                    graphics_setting = OptionsMenuObject.DetectGraphicsLevel();
                    OptionsMenuObject.NotifySetGraphicsLevel(graphics_setting, true);
                }
			}
			else
			{
				UIManager.MessageDialog("Profile Name", "All profile names must begin with a letter - please re-enter.");
				return;
			}
			// Reached only after a profile has been loaded, because the other branch returns
			// first.
			LevelManager.LoadLevel("fe_main_menu_cave");
		}
	}

	public static void NotifyAdjustmentKey()
	{
		string key = string.Empty;
		GameObject loginParent = GameObject.Find("LoginGroup");
		Transform input = (loginParent != null) ? loginParent.transform.FindChild("LoginContent/AdjustmentKey/InputField/Text") : null;
		if (input != null)
		{
			// Unlike the profile name, the key text is not trimmed.
			key = input.GetComponent<Text>().text;
		}
		if (key != string.Empty)
		{
			if (mAdjustmentCreateKey)
			{
				CreateQQResponse(key, mAdjustmentDeltaOnly);
			}
			else
			{
				ResolveQQKey(key, mAdjustmentDeltaOnly);
			}
		}
		// The level reload runs even when the key is empty or fails validation.
		CloseAdjustmentKeyEntry();

	}

}
