/*
 * Runs a spell-chamber menu screen. Static methods fill a four-slot spell bar, a selected-spell
 * panel and up to five upgrade rows from ProjectileManager stats and ProfileManager progress, and
 * route button presses into requirement, purchase, unlock and tutorial flows. Static fields hold
 * the state these methods share: the selected spell, the current upgrade list, the selected
 * upgrade and a description table filled by script calls. Initialize must create the upgrade list
 * before NotifyChamberSpell runs, and that includes the first call that FixedUpdate makes. The one
 * live component, reached through Instance, runs an avatar demo loop that faces the menu creature,
 * casts the chosen spell at it, and plays a victory sequence after a purchase. The chamber's
 * element, read from ImperiumObject, switches every part between four elemental spells and a
 * three-spell crystal set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChamberObject : MonoBehaviour
{
	/// <summary>
	/// DisplayRequirements sets this when currency is the only thing missing.
	/// NotifyRequirementsClose then opens the crystal store tooltip if it has not been seen yet.
	/// Only Initialize clears it.
	/// </summary>
	public static bool mDisplayTooltipCrystals = false;
	/// <summary>
	/// Maps a spell name or an upgrade name to its description text. AddSpellDescription fills it,
	/// and the first entry for a term is kept.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, string> mDescriptions;
	/// <summary>
	/// Stats of the highlighted slot, set by SetSpellIndexSelected. The spell purchase, upgrade,
	/// status and tutorial handlers all act on this value rather than on a slot index.
	/// </summary>
	private static ProjectileManager.ProjectileStats mSelectedSpell = null;
	/// <summary>
	/// Upgrades of the selected spell in display order. Entry i matches UI row "Upgrade(i+1)"
	/// because NotifyChamberSpell adds an entry and lays out its row in the same loop step.
	/// </summary>
	private static System.Collections.Generic.List<ProjectileManager.SpellUpgradeStats> mCurrentUpgradeList = null;
	/// <summary>
	/// When this is non-null, a purchase confirmation refers to this upgrade; when it is null, the
	/// confirmation unlocks the spell itself. NotifyChamberEtheriumPurchase branches on it, and
	/// NotifyPurchaseCancel clears it.
	/// </summary>
	private static ProjectileManager.SpellUpgradeStats mSelectedUpgrade = null;

	/// <summary>
	/// While this is true, the next FixedUpdate selects slot 0 and then clears it. Initialize sets
	/// it again each time the screen is opened.
	/// </summary>
	public static bool mInitializeSelectedSpell = true;
	/// <summary>
	/// The creature settings are stored by ChamberSetCreature and handed to MainMenuObject by
	/// Initialize, unless the type is None.
	/// </summary>
	public static GameManager.eCreatureType mCreatureType = GameManager.eCreatureType.None;
	public static GameManager.eElementType mCreatureElement = GameManager.eElementType.None;
	public static Vector3 mCreaturePosition = new Vector3();
	public static float mCreatureScale = 1.0f;

	/// <summary>
	/// Set in Awake. The static notify methods reach the avatar demo fields through it, and they
	/// skip that step while it is null.
	/// </summary>
	public static ChamberObject Instance = null;

	/// <summary>
	/// The element effect object is created or replaced by reference through
	/// ImperiumObject.UpdateEffectAtPosition and destroyed in Shutdown. Its screen point is
	/// computed once in Awake and reused by every OnGUI call.
	/// </summary>
	static GameObject mEffect = null;
	static Vector3 mEffectPosition = new Vector3();

	/// <summary>
	/// Each FixedUpdate subtracts Time.deltaTime from this timer. Each avatar state waits until it
	/// reaches zero, or until 0.75 when a victory is pending.
	/// </summary>
	private float mAvatarTimer = 0.0f;
	/// <summary>
	/// Counts down once per attack. Once it reaches zero or below, the next attack picks a random
	/// slot instead of keeping the current demo spell.
	/// </summary>
	private int mAvatarSpellCount = 0;
	private ProjectileManager.ProjectileStats mAvatarDemoSpell = null;
	/// <summary>
	/// Makes FaceTarget wait through one extra 2-second idle before the first attack after a reset
	/// or a victory.
	/// </summary>
	private bool mAvatarDemoFirstTime = true;
	
	/// <summary>
	/// Normal cycle: None to FaceCamera. Elemental chambers then go to FaceTarget, crystal chambers
	/// go straight to StartAttackTarget. Then CastSpell, then PostAttackTarget, and back. A pending
	/// victory reroutes through FaceCamera.
	/// </summary>
	private enum eAvatarState
	{
		None = 0,
		FaceCamera,
		FaceTarget,
		StartAttackTarget,
		CastSpell,
		PostAttackTarget
	}
	/// <summary>
	/// Awake resets this to None, and the first FixedUpdate then starts the cycle.
	/// </summary>
	private eAvatarState mAvatarState = eAvatarState.None;
	/// <summary>
	/// The avatar position saved before an attack animation. PostAttackTarget snaps the avatar back
	/// to it.
	/// </summary>
	private Vector3 mAvatarResetOrigin = Vector3.zero;
	/// <summary>
	/// Per-second drift applied to the avatar during the 0.75-second window after the cast point.
	/// </summary>
	private Vector3 mAvatarResetOffset = Vector3.zero;
	/// <summary>
	/// Time.time at which the drift window opens. The value -1 keeps the window closed, because
	/// Time.time + 1 is never at or below 0.75.
	/// </summary>
	private float mAvatarResetTimestamp = 0.0f;
	/// <summary>
	/// Static, so the static purchase handler can request a victory without holding the instance.
	/// FaceCamera consumes it, and the None state clears it.
	/// </summary>
	private static bool mAvatarPlayVictory = false;


	/// <summary>
	/// Script-callable. Stores the creature setup that Initialize later passes on, and starts
	/// loading the creature type with no element.
	/// </summary>
	[ScriptFunction("ChamberSetCreature")]
	public static void ChamberSetCreature(string creature_type, string element_type, float x, float y, float z, float scale)
	{
		mCreatureType = GameManager.StringToCreature(creature_type);
		mCreatureElement = GameManager.StringToElement(element_type);
		mCreaturePosition = new Vector3(x, y, z);
		mCreatureScale = scale;

		GameManager.LoadPriorityCreature(mCreatureType, GameManager.eElementType.None, false);
	}

	/// <summary>
	/// Creates the table on first use. A repeated term is ignored, so the first description
	/// registered for a name is the one shown.
	/// </summary>
	[ScriptFunction("AddSpellDescription")]
	public static void AddSpellDescription(string term, string description)
	{
		if (mDescriptions == null)
			mDescriptions = new System.Collections.Generic.Dictionary<string, string>();

		if (!mDescriptions.ContainsKey(term))
			mDescriptions.Add(term, description);
	}
	
	/// <summary>
	/// Turns a slot index into spell stats, and a null result marks an empty slot. Elemental
	/// chambers assume projectile types are laid out in blocks of four per element value, starting
	/// at 1. The crystal chamber has fixed spells for slots 0 to 2 and returns null for any other
	/// index.
	/// </summary>
	public static ProjectileManager.ProjectileStats GetSelectedSpellStats(int spell_index)
	{
		ProjectileManager.ProjectileStats stats = null;
		if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
		{
			// For example, element value 2 and slot 3 give (2-1)*4 + 3 + 1 = 8. Callers only pass
			// slots 0 to 3, so the block never runs past its four entries.
			int element_index = ((int)ImperiumObject.mChamberElementType - 1) * 4 + (spell_index + 1);
			ProjectileManager.eProjectileType projectile_type = (ProjectileManager.eProjectileType)element_index;

			stats = ProjectileManager.GetSpellStats(projectile_type);
		}
		else
		{
			if (spell_index == 0)
				stats = ProjectileManager.GetSpellStats(ProjectileManager.eProjectileType.Haste);
			else if (spell_index == 1)
				stats = ProjectileManager.GetSpellStats(ProjectileManager.eProjectileType.Projection);
			else if (spell_index == 2)
				stats = ProjectileManager.GetSpellStats(ProjectileManager.eProjectileType.LastStand);
		}
		return stats;
	}

	/// <summary>
	/// Called when the screen opens. It resets the upgrade state, shows the avatar, hands the
	/// creature to the menu, then fills each slot's name, icon and power meter, and finally
	/// refreshes the meters and the NEW badges.
	/// </summary>
	public static void Initialize()
	{
		if (mDescriptions == null)
			mDescriptions = new System.Collections.Generic.Dictionary<string, string>();

		if (mCurrentUpgradeList == null)
			mCurrentUpgradeList = new System.Collections.Generic.List<ProjectileManager.SpellUpgradeStats>();

		// The list outlives each opening of the screen, so it is emptied here. Otherwise stale
		// upgrades from the previous chamber would pair with the UI rows.
		mCurrentUpgradeList.Clear();
		mSelectedUpgrade = null;

		mDisplayTooltipCrystals = false;
		mInitializeSelectedSpell = true;

        MainGameCamera.AvatarSetVisible(true);
        MainGameCamera.SetAvatarAtCamera(false);
		MainGameCamera.AvatarRequestIdle(false);
        MainGameCamera.ResetCenter(false);

		if (mCreatureType != GameManager.eCreatureType.None)
			MainMenuObject.SetMenuCreature(mCreatureType, mCreatureElement, mCreaturePosition, mCreatureScale);

		MainMenuObject.MenuInit();

		GameObject spell_group = GameObject.Find("SpellChamberGroup");
		GameObject spell_content = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent").gameObject : null;
		if (spell_content != null)
			spell_content.SetActive(true);

        // The leading spaces are part of the displayed text and differ per element. Any element
        // not listed gets the generic "Spell" title.
        string elemental_title = (ImperiumObject.mChamberElementType == GameManager.eElementType.Consumable0) ? "     Crystal" :
                                    (ImperiumObject.mChamberElementType == GameManager.eElementType.Ice) ? "           Ice" : 
                                    (ImperiumObject.mChamberElementType == GameManager.eElementType.Lightning) ? "   Lightning" : 
                                    (ImperiumObject.mChamberElementType == GameManager.eElementType.Fire) ? "         Fire" : "         Spell";
        UIManager.TitleGroupSetText(elemental_title, "   Chamber");

		Transform crystal_root = (spell_content != null) ? spell_content.transform.FindChild("Panel/CrystalDescription") : null;
		if (crystal_root != null)
		{
			// The crystal description panel appears only in the crystal chamber.
			if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
				crystal_root.gameObject.SetActive(false);
			else
				crystal_root.gameObject.SetActive(true);
		}


		// Always walks four slots. A slot whose stats are null, such as the fourth slot in the
		// crystal chamber, is hidden.
		for (int index = 0; index < 4; ++index)
		{
			ProjectileManager.ProjectileStats stats = GetSelectedSpellStats(index);

			Transform spell_root = spell_group.transform.FindChild("SpellChamberContent/SpellBar/Background/Spell" + (index + 1));
			if (spell_root == null)
				continue;

			if (stats == null)
			{
				spell_root.gameObject.SetActive(false);
				continue;
			}

			spell_root.gameObject.SetActive(true);

			// set the name
			Transform text_root = spell_root.FindChild("Text");
			Text text_component = text_root.GetComponent<Text>();
			text_component.text = stats.mSpellName;

            Transform text_shadow_root = spell_root.FindChild("Text Shadow");
            Text text_shadow_component = text_shadow_root.GetComponent<Text>();
            text_shadow_component.text = stats.mSpellName;

			// Maps power from the range 0 to 1 onto a slider range of 0.5 to 1.0, so a spell with
			// no upgrades still shows a half-full bar. For example, power 0.4 gives 0.5 + 0.5 *
			// 0.4 = 0.7.
			float power_percent = CalculateSpellUpgradePower(stats);
			Transform upgrade_root = spell_root.FindChild("UpgradeLevel/Slider");
			Slider upgrade_component = (upgrade_root != null) ? upgrade_root.GetComponent<Slider>() : null;
			if (upgrade_component != null)
			{
				float lower_limit = 0.5f;
				float upper_limit = 1.0f;
				float range = upper_limit - lower_limit;
				float min_percent = lower_limit + range * power_percent;

				upgrade_component.value = min_percent;
			}

			// set icon
			if (stats.mIconName != string.Empty)
			{
				Transform image_root = spell_root.FindChild("Image");
				Image image_component = image_root.GetComponent<Image>();
				Sprite new_sprite = Resources.Load<Sprite>(stats.mIconName);
				image_component.sprite = new_sprite;
			}
		}

		// UpdateSpellUpgradePower repeats the slider work and also hides the meters in the crystal
		// chamber. UpdateNewSpellGroups sets the NEW badges.
		UpdateSpellUpgradePower();
		UpdateNewSpellGroups();
	}

	/// <summary>
	/// Uses the same 0.5 to 1.0 slider mapping as Initialize. In the crystal chamber it only hides
	/// each slot's upgrade meter and moves on to the next slot.
	/// </summary>
	public static void UpdateSpellUpgradePower()
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		for (int index = 0; index < 4; ++index)
		{
			ProjectileManager.ProjectileStats stats = GetSelectedSpellStats(index);

			Transform spell_root = spell_group.transform.FindChild("SpellChamberContent/SpellBar/Background/Spell" + (index + 1));
			Transform upgrade_root = spell_root.FindChild("UpgradeLevel");

			if (ImperiumObject.mChamberElementType == GameManager.eElementType.Consumable0)
			{
				upgrade_root.gameObject.SetActive(false);
				continue;
			}
			else
				upgrade_root.gameObject.SetActive(true);

			if (spell_root == null || stats == null)
				continue;

			float power_percent = CalculateSpellUpgradePower(stats);
			Transform upgrade_slider = spell_root.FindChild("UpgradeLevel/Slider");
			Slider upgrade_component = (upgrade_slider != null) ? upgrade_slider.GetComponent<Slider>() : null;
			if (upgrade_component != null)
			{
				float lower_limit = 0.5f;
				float upper_limit = 1.0f;
				float range = upper_limit - lower_limit;
				float min_percent = lower_limit + range * power_percent;

				upgrade_component.value = min_percent;
			}
		}
	}

	/// <summary>
	/// A slot shows the NEW badge when the spell is not owned and both level requirements are zero
	/// or below, meaning only the price stands in the way. The currency check does not affect the
	/// badge.
	/// </summary>
	public static void UpdateNewSpellGroups()
	{
		for(int index = 0; index < 4; ++index)
		{
			ProjectileManager.ProjectileStats stats = GetSelectedSpellStats(index);
			if(stats == null)
				continue;

			GameObject spell_group = GameObject.Find("SpellChamberGroup");
			Transform spell_root = spell_group.transform.FindChild("SpellChamberContent/SpellBar/Background/Spell" + (index + 1));
			if (spell_root == null)
				continue;

			bool new_tag_active = false;
			int player_level_required = 0;
			int master_level_required = 0;
			int etherium_cost = 0;
			int crystal_cost = 0;

			// HasAcquiredSpell fills the ref values. Throughout this class, a positive level value
			// is treated as an unmet requirement.
			bool has_spell_already = ProfileManager.HasAcquiredSpell(stats, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
			if(!has_spell_already && player_level_required <= 0 && master_level_required <= 0)
				new_tag_active = true;

			Transform new_group_root = spell_root.FindChild("NewSpellGroup");
			new_group_root.gameObject.SetActive(new_tag_active);
		}
	}

	/// <summary>
	/// Closing the requirements popup may open the crystal store tooltip, and closing the purchase
	/// popup clears mSelectedUpgrade. Then the content is hidden and the element effect is
	/// destroyed.
	/// </summary>
	public static void Shutdown()
	{
		NotifyRequirementsClose();
		NotifyPurchaseCancel();

		GameObject spell_group = GameObject.Find("SpellChamberGroup");
		GameObject spell_content = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent").gameObject : null;
		if (spell_content != null)
			spell_content.SetActive(false);

		if (mEffect != null)
			GameObject.DestroyObject(mEffect);
	}

	/// <summary>
	/// None means no spell in the slot. Requirements means a level gate blocks it. Purchase means
	/// it is not owned but no level gate applies; cost is not checked here. Tutorial means it is
	/// owned, so the demo button applies.
	/// </summary>
	public enum eAcquireSpellStatus
	{
		None = 0,
		Requirements,
		Purchase,
		Tutorial,
	}
	public static eAcquireSpellStatus GetSpellIndexStatus(int spell_index)
	{
		// A negative index reads mSelectedSpell instead of a slot. NotifySelectedSpellOnPress uses
		// this by passing -1.
		ProjectileManager.ProjectileStats stats = (spell_index >= 0) ? GetSelectedSpellStats(spell_index) : mSelectedSpell;
		if (stats == null)
			return eAcquireSpellStatus.None;

		int player_level_required = 0;
		int master_level_required = 0;
		int etherium_cost = 0;
		int crystal_cost = 0;

		bool has_spell_already = ProfileManager.HasAcquiredSpell(stats, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
		if (!has_spell_already)
		{
			if (player_level_required > 0 || master_level_required > 0)
				return eAcquireSpellStatus.Requirements;
			else
				return eAcquireSpellStatus.Purchase;
		}

		return eAcquireSpellStatus.Tutorial;
	}

	/// <summary>
	/// Routes a press on the selected-spell button by its status. When the status is None, nothing
	/// happens.
	/// </summary>
	public static void NotifySelectedSpellOnPress()
	{
		eAcquireSpellStatus status = GetSpellIndexStatus(-1);
		if (status == eAcquireSpellStatus.Requirements)
			NotifyChamberSpellRequirements();
		else if (status == eAcquireSpellStatus.Purchase)
			NotifyChamberSpellPurchase();
		else if (status == eAcquireSpellStatus.Tutorial)
			NotifyChamberSpellTutorial();
	}

	/// <summary>
	/// Selecting a slot points mSelectedSpell at it and refills the shared selected-spell panel.
	/// That code reads the spell's name directly, so the slot must have stats. Both selecting and
	/// deselecting restyle the slot's background, icon, text and meter.
	/// </summary>
	public static void SetSpellIndexSelected(int spell_index, bool selected)
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");
		if (spell_group == null)
			return;

		if (selected)
		{
			mSelectedSpell = GetSelectedSpellStats(spell_index);

			Transform selected_group = spell_group.transform.FindChild("SpellChamberContent/Panel/SelectedSpell");

			Transform title_root = selected_group.FindChild("Title");
			Text title_text = title_root.GetComponent<Text>();
			title_text.text = mSelectedSpell.mSpellName;

			// If no description is registered, the panel keeps whatever text it showed before.
			if (mDescriptions != null && mDescriptions.ContainsKey(mSelectedSpell.mSpellName))
			{
				Transform upgrade_description_root = selected_group.FindChild("Description");
				Text upgrade_description_text = upgrade_description_root.GetComponent<Text>();
				upgrade_description_text.text = mDescriptions[mSelectedSpell.mSpellName];
			}

			if (mSelectedSpell.mIconName != string.Empty)
			{
				Transform image_root = selected_group.FindChild("Image");
				Image image_component = image_root.GetComponent<Image>();
				Sprite icon_sprite = Resources.Load<Sprite>(mSelectedSpell.mIconName);
				image_component.sprite = icon_sprite;
			}

			// Exactly one of the three buttons is shown. Both Requirements and None fall through
			// to the requirements button.
			eAcquireSpellStatus status = GetSpellIndexStatus(spell_index);

			Transform request_requirements = spell_group.transform.FindChild("SpellChamberContent/Panel/SelectedSpell/ButtonRequirements");
			Transform request_purchase = spell_group.transform.FindChild("SpellChamberContent/Panel/SelectedSpell/ButtonPurchase");
			Transform request_tutorial = spell_group.transform.FindChild("SpellChamberContent/Panel/SelectedSpell/ButtonDemo");

			int player_level_required = 0;
			int master_level_required = 0;
			int etherium_cost = 0;
			int crystal_cost = 0;
			bool has_aquired_spell = ProfileManager.HasAcquiredSpell(mSelectedSpell, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);

			if (status == eAcquireSpellStatus.Tutorial)
			{
				request_requirements.gameObject.SetActive(false);
				request_purchase.gameObject.SetActive(false);
				request_tutorial.gameObject.SetActive(true);
			}
			else if (status == eAcquireSpellStatus.Purchase)
			{
				request_requirements.gameObject.SetActive(false);
				request_purchase.gameObject.SetActive(true);
				request_tutorial.gameObject.SetActive(false);
			}
			else
			{
				request_requirements.gameObject.SetActive(true);
				request_purchase.gameObject.SetActive(false);
				request_tutorial.gameObject.SetActive(false);
			}
		}

		Transform spell_root = spell_group.transform.FindChild("SpellChamberContent/SpellBar/Background/Spell" + (spell_index + 1));
		if (spell_root == null)
			return;

		// Change sprite 
		Transform bg_root = spell_root.FindChild("BG_Image");
		Image bg_image = bg_root.GetComponent<Image>();
		Sprite new_sprite = Resources.Load<Sprite>(selected ? "UI/Art/menu_slot_selected" : "UI/Art/menu_slot_background");
		bg_image.sprite = new_sprite;

		// Multiplies the icon and the meter fill: white leaves them unchanged, and 0.5 grey dims a
		// deselected slot.
		Color mod_color = (selected) ? new Color(1.0f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 0.5f);

		Transform icon_root = spell_root.FindChild("Image");
		Image icon_image = icon_root.GetComponent<Image>();
		icon_image.color = mod_color;

		Color text_color = GameManager.GetElementColor(ImperiumObject.mChamberElementType);
		Color shadow_color = new Color(0.5f, 0.9f, 1.0f);

		// A deselected slot halves red, green and blue and forces alpha to 1. The shadow colour
		// (0.5, 0.9, 1.0) becomes (0.25, 0.45, 0.5).
		if (!selected)
		{
			text_color = new Color(text_color.r * 0.5f, text_color.g * 0.5f, text_color.b * 0.5f, 1.0f);
			shadow_color = new Color(shadow_color.r * 0.5f, shadow_color.g * 0.5f, shadow_color.b * 0.5f, 1.0f);
		}

		Transform text_root = spell_root.FindChild("Text");
		Text text_text = text_root.GetComponent<Text>();
		text_text.color = text_color;

		Transform shadow_root = spell_root.FindChild("Text Shadow");
		Text shadow_text = shadow_root.GetComponent<Text>();
		shadow_text.color = shadow_color;

		Transform power_root = spell_root.FindChild("UpgradeLevel/Power");
		Text power_text = power_root.GetComponent<Text>();
		power_text.color = text_color;

		Transform fill_root = spell_root.FindChild("UpgradeLevel/Fill Area/Fill");
		Image fill_image = fill_root.GetComponent<Image>();
		fill_image.color = mod_color;
	}

	/// <summary>
	/// Fills UI row "Upgrade(upgrade_index+1)" for an upgrade of mSelectedSpell, so that spell must
	/// already be selected. A null upgrade hides the row. The description lookup has no null check
	/// here, so it relies on mDescriptions having been created, as Initialize does.
	/// </summary>
	public static void SetSpellIndexUpgrade(int upgrade_index, ProjectileManager.SpellUpgradeStats upgrade_stats)
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");
		if (spell_group == null)
			return;

		Transform upgrade_root = spell_group.transform.FindChild("SpellChamberContent/Panel/TempScrollView/Details/Upgrade" + (upgrade_index + 1));
		if (upgrade_root == null)
			return;

		if (upgrade_stats == null)
		{
			upgrade_root.gameObject.SetActive(false);
			return;
		}
		else
			upgrade_root.gameObject.SetActive(true);

		// set the title
		Transform upgrade_title_root = upgrade_root.FindChild("Title");
		Text upgrade_title_text = upgrade_title_root.GetComponent<Text>();
		upgrade_title_text.text = upgrade_stats.mSpellUpgradeName;

		// set icon
		if (upgrade_stats.mIconName != string.Empty)
		{
			Transform image_root = upgrade_root.FindChild("Image");
			Image image_component = image_root.GetComponent<Image>();
			Sprite new_sprite = Resources.Load<Sprite>(upgrade_stats.mIconName);
			image_component.sprite = new_sprite;
		}

		// set description
		if (mDescriptions.ContainsKey(upgrade_stats.mSpellUpgradeName))
		{
			Transform upgrade_description_root = upgrade_root.FindChild("Description");
			Text upgrade_description_text = upgrade_description_root.GetComponent<Text>();
			upgrade_description_text.text = mDescriptions[upgrade_stats.mSpellUpgradeName];
		}

		bool locked = false;
		// Returns the bought level, which drives the power pips, and reports through locked
		// whether the upgrade is locked.
		int current_upgrade = ProfileManager.GetCurrentSpellUpgradeLevel(mSelectedSpell, upgrade_stats.mSpellUpgradeType, ref locked);

		int player_level_required = 0;
		int master_level_required = 0;
		int etherium_cost = 0;
		int crystal_cost = 0;
		bool status = ProfileManager.SpellUpgradeAvailable(mSelectedSpell, upgrade_stats.mSpellUpgradeType, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);

		// set status
		Transform purchase_root = upgrade_root.FindChild("ButtonPurchase");
		Transform requirements_root = upgrade_root.FindChild("ButtonRequirements");

		// An upgrade that is available and affordable shows the purchase button. Otherwise a
		// locked upgrade shows neither button, and any other blocked upgrade shows the
		// requirements button. That button carries a lock icon when the upgrade is unavailable and
		// an exclamation icon when only funds are short.
		if(!status || ProfileManager.GetCurrency() < etherium_cost || ProfileManager.GetCrystals() < crystal_cost)
		{
			if(locked)
			{
				purchase_root.gameObject.SetActive(false);
				requirements_root.gameObject.SetActive(false);
			} 
			else 
			{
				purchase_root.gameObject.SetActive(false);
				requirements_root.gameObject.SetActive(true);

				Transform image_root = requirements_root.FindChild("Image");
				image_root.GetComponent<Image>().sprite = (status == false) ? CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Locked) : CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Exclamation);
			}
		}
		else
		{
			purchase_root.gameObject.SetActive(true);
			requirements_root.gameObject.SetActive(false);
		}

		// set power meter
		for (int index = 1; index <= 5; ++index)
		{
			string current_string = "PowerGroup/Level" + index;
			Transform power_root = upgrade_root.FindChild(current_string);
			if(power_root != null)
			{
				bool active = (index <= current_upgrade);
				power_root.gameObject.SetActive(active);
			}
		}
	}

	/// <summary>
	/// Returns the fraction of all possible upgrade levels bought, counting 5 levels for each
	/// upgrade type the spell has. For example, three upgrades at levels 2, 5 and 0 give 7 / 15,
	/// about 0.47. A spell with no upgrades gives 0, which avoids dividing by zero.
	/// </summary>
	public static float CalculateSpellUpgradePower(ProjectileManager.ProjectileStats spell_stats)
	{
		if (spell_stats == null)
			return 0.0f;

		float max_power = 0.0f;
		float active_power = 0.0f;

		for (int index = 0; index < (int)ProjectileManager.eSpellUpgradeType.Count; ++index)
		{
			ProjectileManager.SpellUpgradeStats upgrade_stats = ProjectileManager.GetSpellUpgradeStats(spell_stats.mSpellType, (ProjectileManager.eSpellUpgradeType)index);

			if (upgrade_stats != null)
			{
				max_power += 5.0f;

				bool locked = false;
				int current_upgrade = ProfileManager.GetCurrentSpellUpgradeLevel(spell_stats, upgrade_stats.mSpellUpgradeType, ref locked);
				active_power += current_upgrade;
			}
		}
		return (max_power > 0.0f) ? active_power / max_power : 0.0f;
	}

	/// <summary>
	/// Registers Instance, shows first-visit tooltips, places the element effect, fills the mastery
	/// bar and resets the avatar loop. Elemental chambers show the general chamber tooltip first.
	/// Only once it has been seen do they show the element tooltip, and only while that element's
	/// reference spell is still locked.
	/// </summary>
	void Awake()
	{
		Instance = this;

		if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
		{
			if(!ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellChamber))
			{
				ToolTipManager.ToolTipActivate("SpellChamber");
			}
			else
			{
				if (ImperiumObject.mChamberElementType == GameManager.eElementType.Ice && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellChamberIce))
				{
					// The reference spell's profile counts as unlocked when mSpellUnlocked is
					// above zero.
					ProjectileManager.ProjectileStats spell_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.IceLance];
					ProfileManager.SpellProfile profile = ProfileManager.GetSpellProfile(spell_stats);
					bool has_spell = (profile.mSpellUnlocked > 0);

					if (!has_spell)
						ToolTipManager.ToolTipActivate("SpellChamberIce");
				}
				else if (ImperiumObject.mChamberElementType == GameManager.eElementType.Lightning && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellChamberLightning))
				{
					ProjectileManager.ProjectileStats spell_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.LightningArc];
					ProfileManager.SpellProfile profile = ProfileManager.GetSpellProfile(spell_stats);
					bool has_spell = (profile.mSpellUnlocked > 0);

					if (!has_spell)
						ToolTipManager.ToolTipActivate("SpellChamberLightning");
				}
				else if (ImperiumObject.mChamberElementType == GameManager.eElementType.Fire && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellChamberFire))
				{
					ProjectileManager.ProjectileStats spell_stats = ProjectileManager.mProjectileTable[ProjectileManager.eProjectileType.FireBall];
					ProfileManager.SpellProfile profile = ProfileManager.GetSpellProfile(spell_stats);
					bool has_spell = (profile.mSpellUnlocked > 0);

					if (!has_spell)
						ToolTipManager.ToolTipActivate("SpellChamberFire");
				}
			}

			// The scale is set after UpdateEffectAtPosition, and OnGUI sets it again on each call.
			mEffectPosition = InputManager.ScreenVector3(0.16f, 0.75f);
			ImperiumObject.UpdateEffectAtPosition(ref mEffect, ImperiumObject.mChamberElementType, mEffectPosition);
			mEffect.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
		}
		else
		{
			if (!ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.CrystalChamber))
				ToolTipManager.ToolTipActivate("CrystalChamber");
		}

		float elemental_level = 0.0f;
		float elemental_min = 0.0f;
		float elemental_max = 0.0f;
		int element_level = LevelManager.GetProfileElementLevel(ImperiumObject.mChamberElementType, ref elemental_level, ref elemental_min, ref elemental_max);
		// Mastery is progress between the level bounds, and a max of 0 gives 0. For example, level
		// 150 with min 100 and max 200 gives 0.5, and the slider then reads 0.12 + 0.88 * 0.5 =
		// 0.56.
		float percent_mastery = (elemental_max == 0.0f) ? 0.0f : (elemental_level - elemental_min) / (elemental_max - elemental_min);

		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		if(spell_group != null)
		{
			Transform mastery_root = spell_group.transform.FindChild("SpellChamberContent/Mastery");

			if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
			{
				mastery_root.gameObject.SetActive(true);
				Slider mastery_slider = mastery_root.GetComponent<Slider>();

				// show a small amount slider if not empty
				mastery_slider.value = 0.12f + (0.88f * percent_mastery);

				Transform mastery_text_root = mastery_root.FindChild("Level");
				Transform mastery_shadow_root = mastery_root.FindChild("Level Shadow");

				Text mastery_text = mastery_text_root.GetComponent<Text>();
				// The level text and its shadow get the same number so that they overlap.
				mastery_text.text = element_level.ToString();

				mastery_text = mastery_shadow_root.GetComponent<Text>();
				mastery_text.text = element_level.ToString();
			}
			else
			{
				mastery_root.gameObject.SetActive(false);
			}
		}

		mAvatarState = eAvatarState.None;
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Creates a charging effect 1 unit along the camera ray through the screen point. It faces
	/// along that ray and is scaled to 0.15.
	/// </summary>
	private GameObject CreateEffectAtPosition(GameManager.eElementType element_type, Vector3 screen_pos)
	{
		GameObject effect_root = GameManager.CreateChargingEffect(element_type);
		Camera ortho_camera = GameManager.Instance.GetActiveCamera();

		Ray ray_info = ortho_camera.ScreenPointToRay(screen_pos);
		Vector3 projected_point = ray_info.GetPoint(1.0f);

		effect_root.transform.position = projected_point;
		effect_root.transform.rotation = Quaternion.LookRotation(ray_info.direction);
		effect_root.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
		return effect_root;
	}

	/// <summary>
	/// The first tick after Initialize selects slot 0, which also sets the demo spell. The avatar
	/// loop runs only while both the menu creature and the avatar exist. Time.deltaTime inside
	/// FixedUpdate is the fixed step.
	/// </summary>
	void FixedUpdate()
	{
		if (mInitializeSelectedSpell)
		{
			mInitializeSelectedSpell = false;
			NotifyChamberSpell(0);
		}

		if (MainMenuObject.mMenuCreature == null || MainGameCamera.GetAvatar() == null)
			return;

		// Animate the avatar
		Camera ortho_camera = GameManager.Instance.GetActiveCamera();
		GameObject target_object = MainMenuObject.mMenuCreature.mOwner;

		mAvatarTimer -= Time.deltaTime;

		switch(mAvatarState)
		{
			case eAvatarState.None:
			{
				mAvatarState = eAvatarState.FaceCamera;
				// The first wait facing the camera lasts 8 to 12 seconds.
				mAvatarTimer = Random.Range(8.0f, 12.0f);
				mAvatarDemoFirstTime = true;
				mAvatarPlayVictory = false;
				break;
			}
			case eAvatarState.FaceCamera:
			{
                MainGameCamera.AvatarSetTarget(ortho_camera.transform);
				// A state change waits for both the timer and any avatar turn that is still under
				// way.
				if (mAvatarTimer <= 0.0f && !MainGameCamera.AvatarIsInTransition())
				{
					if (mAvatarPlayVictory)
					{
						mAvatarPlayVictory = false;
						mAvatarDemoFirstTime = true;

						MainGameCamera.AvatarRequestAnim(MainGameCamera.eAvatarAnim.Victory, true);
						mAvatarState = eAvatarState.PostAttackTarget;

						// The victory plays the Victory animation and fires Last Stand from the
						// avatar with a zero target. Setting the timestamp to -1 turns off the
						// post-attack drift.
						mAvatarResetTimestamp = -1.0f;
                        mAvatarResetOrigin = MainGameCamera.AvatarGetPosition();
                        mAvatarTimer = 2.0f;

                        Vector3 avatar_cast_point = MainGameCamera.AvatarGetSpellPosition();
                        tProjectileData spell_data = ProjectileManager.FindProjectileType("Last Stand");
						if(spell_data != null)
						{
                            SceneObject final_spell = ProjectileManager.CreateInstance(spell_data, avatar_cast_point, Vector3.zero, null, 0.0f, false);
							GameManager.Instance.AddNewSceneObject(final_spell);
						}
					}
					else
					{
						// Elemental chambers turn toward the creature before attacking. The
						// crystal chamber attacks while still facing the camera.
						if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
							mAvatarState = eAvatarState.FaceTarget;
						else
							mAvatarState = eAvatarState.StartAttackTarget;
					}
				}
				break;
			}
			case eAvatarState.FaceTarget:
			{
                MainGameCamera.AvatarSetTarget(target_object.transform);
				if (mAvatarTimer <= 0.0f && !MainGameCamera.AvatarIsInTransition())
				{
					// The first expiry only adds a 2-second idle. A pending victory returns to
					// FaceCamera, where it plays.
					if(mAvatarDemoFirstTime)
					{
						mAvatarDemoFirstTime = false;

						mAvatarTimer = 2.0f;
						MainGameCamera.AvatarRequestIdle(true);
					}
					else if(mAvatarPlayVictory)
						mAvatarState = eAvatarState.FaceCamera;
					else
						mAvatarState = eAvatarState.StartAttackTarget;
				}
				break;
			}
			case eAvatarState.StartAttackTarget:
			{
				if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
                    MainGameCamera.AvatarSetTarget(target_object.transform);
				if (mAvatarTimer <= 0.0f)
				{
					// After NotifyChamberSpell sets the count to 3, the first attack counts down
					// to 2 and the second to 1, and both keep the chosen spell. The third reaches
					// 0 and picks a random slot, and so does every attack after it.
					if (--mAvatarSpellCount <= 0 || mAvatarDemoSpell == null)
					{
						// The integer Random.Range excludes its upper bound, so this picks slots 0
						// to 3, or 0 to 2 in the crystal chamber.
						if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
							mAvatarDemoSpell = GetSelectedSpellStats(UnityEngine.Random.Range(0, 4));
						else
							mAvatarDemoSpell = GetSelectedSpellStats(UnityEngine.Random.Range(0, 3));
					}

					// Element spells use the charge animation at every level (SpellCharge is the only
					// one). Crystal spells always use the power-up animation.
					MainGameCamera.eAvatarAnim anim = (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0) ?
														((mAvatarDemoSpell.mSpellLevel < 3) ? MainGameCamera.eAvatarAnim.SpellCharge : MainGameCamera.eAvatarAnim.SpellCharge) :
                                                        ((mAvatarDemoSpell.mSpellType == ProjectileManager.eProjectileType.Haste || mAvatarDemoSpell.mSpellType == ProjectileManager.eProjectileType.LastStand) ? MainGameCamera.eAvatarAnim.SpellPowerUp : MainGameCamera.eAvatarAnim.SpellPowerUp);
					MainGameCamera.AvatarRequestAnim(anim);
					mAvatarState = eAvatarState.CastSpell;

					MainGameCamera.AnimData data = MainGameCamera.mAvatarAnimTable[anim];

					float percent_to_apex = 0.0f;
					float apex_second_value;
					float apex_third_value;
                    MainGameCamera.CalculatePercentToApex(anim, true, out percent_to_apex, out apex_second_value, out apex_third_value);
					// The cast fires at the animation's apex. For example, a duration of 2.0 and
					// an apex at 0.4 cast after 0.8 seconds, and the drift window opens at that
					// same moment.
					mAvatarTimer = data.mDuration * percent_to_apex * 1.0f;

					mAvatarResetTimestamp = Time.time + mAvatarTimer;
                    mAvatarResetOrigin = MainGameCamera.AvatarGetPosition();
					// Dividing by 0.75 turns the end offset into a per-second speed that covers
					// about the whole offset across the 0.75-second drift window. For example, an
					// offset of 1.5 gives 2 units per second.
					mAvatarResetOffset = data.mAnimEndOffset / 0.75f;
				}
				break;
			}
			case eAvatarState.CastSpell:			
			{
				if (mAvatarTimer <= 0.0f)
				{
                    // Fires the demo projectile from the avatar's spell point at the creature's
                    // target position. Elemental attacks then wait 5 to 8 seconds, and crystal
                    // casts wait 12 to 18.
                    Vector3 avatar_position = MainGameCamera.AvatarGetSpellPosition();
                    Vector3 target_pos = MainMenuObject.mMenuCreature.TargetPosition;

                    tProjectileData projectile_type = ProjectileManager.FindProjectileType(mAvatarDemoSpell.mSpellName);
					// For Projection, the target is moved 2 units back toward the avatar and then
					// dropped to the ground.
					if (mAvatarDemoSpell.mSpellType == ProjectileManager.eProjectileType.Projection)
					{
						Vector3 horz_direction = (target_pos - avatar_position).normalized;
						target_pos -= horz_direction * 2.0f;
						GameManager.GetGroundPosition(ref target_pos);
					}
					SceneObject scene_object = ProjectileManager.CreateInstance(projectile_type, avatar_position, target_pos, MainMenuObject.mMenuCreature, 0.0f, false);

					GameManager.Instance.AddNewSceneObject(scene_object);

					mAvatarState = eAvatarState.PostAttackTarget;
					if(ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
						mAvatarTimer = Random.Range(5.0f, 8.0f);
					else
						mAvatarTimer = Random.Range(12.0f, 18.0f);
				}
				break;
			}
			case eAvatarState.PostAttackTarget:
			{
				// The avatar drifts by the stored speed for the first 0.75 seconds after the cast
				// point, and is snapped back to the saved origin when the state ends.
				float reset_timer = Time.time - mAvatarResetTimestamp;
				if(reset_timer >= 0.0f && reset_timer <= 0.75f)
				{
                    Vector3 current_avatar_pos = MainGameCamera.AvatarGetPosition();
                    MainGameCamera.AvatarSetPosition(current_avatar_pos + mAvatarResetOffset * Time.deltaTime);
                }

				// A pending victory ends the state early, at 0.75 seconds left, and goes to
				// FaceCamera to play it. Because the victory branch clears the flag before
				// entering this state, the victory pass itself ends normally.
				if(mAvatarTimer <= 0.75f && mAvatarPlayVictory)
				{
                    MainGameCamera.AvatarSetPosition(mAvatarResetOrigin);
					mAvatarState = eAvatarState.FaceCamera;
					mAvatarTimer = 2.0f;
				}
				else if (mAvatarTimer <= 0.0f)
				{
                    MainGameCamera.AvatarSetPosition(mAvatarResetOrigin);
					if (ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
					{
						mAvatarState = eAvatarState.FaceTarget;
						mAvatarTimer = Random.Range(5.0f, 8.0f);
					}
					else
						mAvatarState = eAvatarState.FaceCamera;
				}
				break;
			}
			default:
				break;
		}

	}

	/// <summary>
	/// In elemental chambers, this reapplies the effect and its 0.12 scale on every GUI event.
	/// There can be several such events per frame.
	/// </summary>
	void OnGUI()
	{
		if(ImperiumObject.mChamberElementType != GameManager.eElementType.Consumable0)
		{
			ImperiumObject.UpdateEffectAtPosition(ref mEffect, ImperiumObject.mChamberElementType, mEffectPosition);
			mEffect.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
		}
	}

	/// <summary>
	/// Returns true while any overlay that blocks the menu is shown in the hierarchy: the message
	/// dialog, the requirements or purchase popups, the tooltip check for eToolTipIndex.Count, the
	/// crystal purchase or exchange popups, or the announcement. A group that cannot be found
	/// counts as closed.
	/// </summary>
	public static bool ModalDialogActive()
	{
		GameObject message_group = GameObject.Find("MessageDialogGroup");
		Transform message_root = (message_group != null) ? message_group.transform.FindChild("MessageContent") : null;
		if (message_root != null && message_root.gameObject.activeInHierarchy)
			return true;

		GameObject spell_group = GameObject.Find("SpellChamberGroup");
		Transform tooltip_requirements_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/RequirementsGroup") : null;
		Transform tooltip_requirements_root = (tooltip_requirements_group_root != null) ? tooltip_requirements_group_root.transform.FindChild("Requirements") : null;
		if (tooltip_requirements_root != null && tooltip_requirements_root.gameObject.activeInHierarchy)
			return true;

		Transform tooltip_purchase_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/PurchaseGroup") : null;
		Transform tooltip_purchase_root = (tooltip_purchase_group_root != null) ? tooltip_purchase_group_root.transform.FindChild("Purchase") : null;
		if (tooltip_purchase_root != null && tooltip_purchase_root.gameObject.activeInHierarchy)
			return true;

		if (ToolTipManager.IsToolTipActive(ToolTipManager.eToolTipIndex.Count))
			return true;

		GameObject crystal_store_group = GameObject.Find("CrystalStoreGroup");
		Transform purchase_crystal_group_root = (crystal_store_group != null) ? crystal_store_group.transform.FindChild("StoreContent/PurchaseGroup") : null;
		Transform purchase_crystal_root = (purchase_crystal_group_root != null) ? purchase_crystal_group_root.transform.FindChild("Purchase") : null;

		Transform exchange_crystal_group_root = (crystal_store_group != null) ? crystal_store_group.transform.FindChild("StoreContent/ExchangeGroup") : null;
		Transform exchange_crystal_root = (exchange_crystal_group_root != null) ? exchange_crystal_group_root.transform.FindChild("Exchange") : null;

		if (purchase_crystal_root != null && purchase_crystal_root.gameObject.activeInHierarchy)
			return true;

		if (exchange_crystal_root != null && exchange_crystal_root.gameObject.activeInHierarchy)
			return true;

		GameObject announcement_group = GameObject.Find("AnnouncementGroup");
		Transform announcement_root = (announcement_group != null) ? announcement_group.transform.FindChild("Announcement") : null;
		if (announcement_root != null && announcement_root.gameObject.activeInHierarchy)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Hides the requirements popup. If the last popup was shown only for lack of funds, it also
	/// opens the crystal store tooltip, once.
	/// </summary>
	public static void NotifyRequirementsClose()
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform tooltip_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/RequirementsGroup") : null;
		Transform tooltip_root = (tooltip_group_root != null) ? tooltip_group_root.transform.FindChild("Requirements") : null;
		if (tooltip_root != null)
			tooltip_root.gameObject.SetActive(false);

		if (mDisplayTooltipCrystals && !ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.CrystalStore))
			ToolTipManager.ToolTipActivate("CrystalStore");
	}

	/// <summary>
	/// Clearing mSelectedUpgrade makes the next confirmation target the spell unlock, unless an
	/// upgrade is picked again first.
	/// </summary>
	public static void NotifyPurchaseCancel()
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform purchase_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/PurchaseGroup") : null;
		Transform purchase_root = (purchase_group_root != null) ? purchase_group_root.transform.FindChild("Purchase") : null;
		if (purchase_root != null)
			purchase_root.gameObject.SetActive(false);

		mSelectedUpgrade = null;
	}

	/// <summary>
	/// The slot last passed to NotifyChamberSpell. The purchase handler uses it to rebuild the same
	/// selection.
	/// </summary>
	public static int mSpellSelectedIndex = 0;
	/// <summary>
	/// Selects a slot, restarts the avatar demo with that spell, and rebuilds the upgrade rows if
	/// the spell is owned. The selection loop sets mSelectedSpell before HasAcquiredSpell reads it,
	/// so this order must stay.
	/// </summary>
	public static void NotifyChamberSpell(int spell_index)
	{
        GameObject spell_group = GameObject.Find("SpellChamberGroup");

		mSpellSelectedIndex = spell_index;

		for (int index = 0; index < 4; ++index)
			SetSpellIndexSelected(index, (index == spell_index));

		ProjectileManager.ProjectileStats stats = GetSelectedSpellStats(spell_index);

		if(Instance != null)
		{
			// The timer is zeroed only in the waiting states, so an attack that is under way
			// finishes first.
			if (Instance.mAvatarState == eAvatarState.None || Instance.mAvatarState == eAvatarState.FaceCamera || Instance.mAvatarState == eAvatarState.FaceTarget)
				Instance.mAvatarTimer = 0.0f;

			Instance.mAvatarSpellCount = 3;
			Instance.mAvatarDemoSpell = stats;
		}

		mCurrentUpgradeList.Clear();
		// All five rows are hidden first, then the existing upgrades fill them in order with no
		// gaps. For example, if only upgrade types 0 and 2 exist, they take rows 1 and 2 and list
		// indexes 0 and 1.
		for (int index = 0; index < 5; ++index)
		{
			Transform upgrade_root = spell_group.transform.FindChild("SpellChamberContent/Panel/TempScrollView/Details/Upgrade" + (index + 1));
			if (upgrade_root != null)
				upgrade_root.gameObject.SetActive(false);
		}

		int player_level_required = 0;
		int master_level_required = 0;
		int etherium_cost = 0;
		int crystal_cost = 0;

		bool has_aquired_spell = ProfileManager.HasAcquiredSpell(mSelectedSpell, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);

		if(has_aquired_spell)
		{
			int current_element_count = 0;
			if (stats != null)
			{
                for (int index = 0; index < (int)ProjectileManager.eSpellUpgradeType.Count; ++index)
			    {
				    ProjectileManager.SpellUpgradeStats upgrade_stats = ProjectileManager.GetSpellUpgradeStats(stats.mSpellType, (ProjectileManager.eSpellUpgradeType)index);
				    if(upgrade_stats != null)
				    {
					    mCurrentUpgradeList.Add(upgrade_stats);

					    SetSpellIndexUpgrade(current_element_count, upgrade_stats);
					    ++current_element_count;
				    }
			    }
            }
		}

		// The NEW badges, power meters and currency display are refreshed because a purchase may
		// have changed them.
		UpdateNewSpellGroups();
		UpdateSpellUpgradePower();
		UIManager.TitleGroupUpdateCurrency();
    }

	/// <summary>
	/// Shows the requirements popup only for a spell that is not owned and that has a level gate or
	/// a currency shortfall. Otherwise it does nothing.
	/// </summary>
	public static void NotifyChamberSpellRequirements()
	{
		int player_level_required = 0;
		int master_level_required = 0;
        int etherium_cost = 0;
        int crystal_cost = 0;

		bool has_aquired_spell = ProfileManager.HasAcquiredSpell(mSelectedSpell, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
		bool not_enough_currency = (etherium_cost > ProfileManager.GetCurrency() || crystal_cost > ProfileManager.GetCrystals());

		if (!has_aquired_spell)
		{
			if (player_level_required > 0 || master_level_required > 0 || not_enough_currency)
				DisplayRequirements(player_level_required, master_level_required, etherium_cost, crystal_cost);
		}
	}

	/// <summary>
	/// Opens the unlock confirmation only when nothing blocks the spell. An owned spell, a level
	/// gate or a lack of funds shows the requirements popup instead.
	/// </summary>
	public static void NotifyChamberSpellPurchase()
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform tooltip_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/PurchaseGroup") : null;
		Transform tooltip_root = (tooltip_group_root != null) ? tooltip_group_root.transform.FindChild("Purchase") : null;
		if (tooltip_root == null)
			return;

		Transform source_group = spell_group.transform.FindChild("SpellChamberContent/Panel/SelectedSpell");
		if (source_group == null)
			return;

		int player_level_required = 0;
		int master_level_required = 0;
        int etherium_cost = 0;
        int crystal_cost = 0;

        bool has_aquired_spell = ProfileManager.HasAcquiredSpell(mSelectedSpell, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
        bool not_enough_currency = (etherium_cost > ProfileManager.GetCurrency() || crystal_cost > ProfileManager.GetCrystals());
		if (has_aquired_spell || player_level_required > 0 || master_level_required > 0 || not_enough_currency)
		{
			DisplayRequirements(player_level_required, master_level_required, etherium_cost, crystal_cost);
		}
		else
		{
			// The confirmation copies its title, description and icon from the selected-spell
			// panel, so SetSpellIndexSelected must have filled that panel first.
			DisplayPurchase(false, source_group, player_level_required, master_level_required, etherium_cost, crystal_cost);
		}
	}

	/// <summary>
	/// Builds a tutorial campaign for the selected spell, stores it on MainMenuObject and loads the
	/// tutorial level.
	/// </summary>
	public static void NotifyChamberSpellTutorial()
	{
		if(mSelectedSpell != null)
		{
			MainMenuObject.mCurrentCampaignProfile = CampaignManager.CreateTutorialLevel(mSelectedSpell);
			LevelManager.LoadLevel("tutorial_init");
		}
	}

	/// <summary>
	/// Each level row turns red and shows the value when it is positive. Otherwise it turns light
	/// blue and shows the value negated, so -12 shows "12" in blue and 3 shows "3" in red.
	/// </summary>
	public static void DisplayRequirements(int player_level_required, int mastery_level_required, int etherium_required, int crystals_required)
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform requirements_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/RequirementsGroup") : null;
		Transform requirements_root = (requirements_group_root != null) ? requirements_group_root.transform.FindChild("Requirements") : null;
		requirements_root.gameObject.SetActive(true);

		Color player_color = (player_level_required > 0) ? Color.red : new Color(0.5f, 0.9f, 1.0f);
		string player_text = (player_level_required > 0) ? player_level_required.ToString() : (-player_level_required).ToString();

		Transform player_title_root = requirements_root.FindChild("PlayerLevelTitle");
		Text player_title_text = player_title_root.GetComponent<Text>();
		player_title_text.color = player_color;

        Transform player_level_root = requirements_root.FindChild("PlayerLevel");
		Text player_level_text = player_level_root.GetComponent<Text>();
		player_level_text.color = player_color;
		player_level_text.text = player_text;

		Color mastery_color = (mastery_level_required > 0) ? Color.red : new Color(0.5f, 0.9f, 1.0f);
		string mastery_text = (mastery_level_required > 0) ? mastery_level_required.ToString() : (-mastery_level_required).ToString();

		Transform master_title_root = requirements_root.FindChild("MasteryLevelTitle");
		Text master_title_text = master_title_root.GetComponent<Text>();
		master_title_text.color = mastery_color;

		Transform mastery_level_root = requirements_root.FindChild("MasteryLevel");
		Text mastery_level_text = mastery_level_root.GetComponent<Text>();
		mastery_level_text.color = mastery_color;
		mastery_level_text.text = mastery_text;

		// The cost shows the etherium icon and amount when the etherium cost is above zero.
		// Otherwise it shows the crystal icon and the crystal amount.
		Transform currency_image_root = requirements_root.Find("Etherium_Image");
		currency_image_root.gameObject.SetActive(etherium_required > 0);

		Transform crystal_image_root = requirements_root.Find("Crystal_Image");
		crystal_image_root.gameObject.SetActive(etherium_required <= 0);

		bool not_enough_currency = (etherium_required > ProfileManager.GetCurrency() || crystals_required > ProfileManager.GetCrystals());
		Color currency_color = not_enough_currency ? Color.red : new Color(0.5f, 0.9f, 1.0f);

		Transform currency_title_root = requirements_root.FindChild("Cost");
		Text currency_title_text = currency_title_root.GetComponent<Text>();
		currency_title_text.color = currency_color;

		int cost_type = (etherium_required > 0) ? etherium_required : crystals_required;
		Transform amount_title_root = requirements_root.FindChild("Amount");
		amount_title_root.GetComponent<Text>().text = cost_type.ToString();
		amount_title_root.GetComponent<Text>().color = currency_color;

		// Marks a shortfall that is only about funds, so closing this popup can point the player
		// to the crystal store.
		if(player_level_required <= 0 && mastery_level_required <= 0 && not_enough_currency)
		{
			mDisplayTooltipCrystals = true;
		}

	}

	/// <summary>
	/// Fills and shows the confirmation by copying the title, description and icon from
	/// source_group, which is the selected-spell panel or an upgrade row. When both costs are zero
	/// or below, it returns without showing anything. is_upgrade chooses the heading.
	/// </summary>
	public static void DisplayPurchase(bool is_upgrade, Transform source_group, int player_level_required, int mastery_level_required, int etherium_required, int crystals_required)
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform purchase_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/PurchaseGroup") : null;
		Transform purchase_root = (purchase_group_root != null) ? purchase_group_root.transform.FindChild("Purchase") : null;
		if (purchase_root == null)
			return;

		if (etherium_required <= 0 && crystals_required <= 0)
			return;

		purchase_root.gameObject.SetActive(true);

		Transform title_root = purchase_root.FindChild("Title");
		Text title_text = title_root.GetComponent<Text>();
		title_text.text = is_upgrade ? "Amplify Spell" : "Unlock Spell";

		// set the title
		Transform upgrade_title_root = purchase_root.FindChild("ItemTitle");
		Text upgrade_title_text = upgrade_title_root.GetComponent<Text>();
		Transform source_title_root = source_group.FindChild("Title");
		Text source_title_text = source_title_root.GetComponent<Text>();
		upgrade_title_text.text = source_title_text.text;

		// set description
		Transform upgrade_description_root = purchase_root.FindChild("Description");
		Text upgrade_description_text = upgrade_description_root.GetComponent<Text>();
		Transform source_description_root = source_group.FindChild("Description");
		Text source_description_text = source_description_root.GetComponent<Text>();
		upgrade_description_text.text = source_description_text.text;

		// set icon
		Transform image_root = purchase_root.FindChild("ItemImage");
		Image image_component = image_root.GetComponent<Image>();
		Transform source_image_root = source_group.FindChild("Image");
		Image source_image_component = source_image_root.GetComponent<Image>();
		image_component.sprite = source_image_component.sprite;

		// set cost
        Transform currency_image_root = purchase_root.Find("Etherium_Image");
        currency_image_root.gameObject.SetActive(etherium_required > 0);

        Transform crystal_image_root = purchase_root.Find("Crystal_Image");
        crystal_image_root.gameObject.SetActive(etherium_required <= 0);

        int cost_type = (etherium_required > 0) ? etherium_required : crystals_required;
		Transform amount_title_root = purchase_root.FindChild("Amount");
        amount_title_root.GetComponent<Text>().text = cost_type.ToString();
	}

	/// <summary>
	/// The requirements check returns false only when the upgrade is available and affordable, and
	/// only in that case does the confirmation open.
	/// </summary>
	public static void NotifySelectedUpgradeOnPress(int spell_upgrade_index)
	{
		bool clear = NotifyChamberSpellUpgradeRequirements(spell_upgrade_index);
		if (!clear)
			NotifyChamberSpellUpgradePurchase(spell_upgrade_index);
	}

	public static bool NotifyChamberSpellUpgradeRequirements(int spell_upgrade_index)
	{
		// An index outside the list counts as handled, so no purchase is attempted.
		if (spell_upgrade_index < 0 || spell_upgrade_index >= mCurrentUpgradeList.Count)
			return true;

		mSelectedUpgrade = mCurrentUpgradeList[spell_upgrade_index];
		if (mSelectedUpgrade == null)
			return true;

		int player_level_required = 0;
		int master_level_required = 0;
        int etherium_cost = 0;
        int crystal_cost = 0;

        bool status = ProfileManager.SpellUpgradeAvailable(mSelectedSpell, mSelectedUpgrade.mSpellUpgradeType, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
		if (!status || ProfileManager.GetCurrency() < etherium_cost || ProfileManager.GetCrystals() < crystal_cost)
		{
			// A blocked upgrade with no cost shows no popup but still counts as handled. For
			// example, with both costs 0, nothing is displayed and true is returned.
			if(etherium_cost > 0 || crystal_cost > 0)
				DisplayRequirements(player_level_required, master_level_required, etherium_cost, crystal_cost);
			return true;
		}

		return false;
	}

	public static void NotifyChamberSpellUpgradePurchase(int spell_upgrade_index)
	{
		GameObject spell_group = GameObject.Find("SpellChamberGroup");

		Transform tooltip_group_root = (spell_group != null) ? spell_group.transform.FindChild("SpellChamberContent/PurchaseGroup") : null;
		Transform tooltip_root = (tooltip_group_root != null) ? tooltip_group_root.transform.FindChild("Purchase") : null;
		if (tooltip_root == null)
			return;

		Transform source_group = spell_group.transform.FindChild("SpellChamberContent/Panel/TempScrollView/Details/Upgrade" + (spell_upgrade_index + 1));
		if (source_group == null)
			return;

		// When reached through NotifySelectedUpgradeOnPress, the index has already passed the
		// range check in NotifyChamberSpellUpgradeRequirements.
		mSelectedUpgrade = mCurrentUpgradeList[spell_upgrade_index];
		if (mSelectedUpgrade == null)
			return;

		int player_level_required = 0;
		int master_level_required = 0;
        int etherium_cost = 0;
        int crystal_cost = 0;

		bool status = ProfileManager.SpellUpgradeAvailable(mSelectedSpell, mSelectedUpgrade.mSpellUpgradeType, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
		// Availability and funds are checked again, so a confirmation never opens for an upgrade
		// that cannot be bought.
		if (!status || ProfileManager.GetCurrency() < etherium_cost || ProfileManager.GetCrystals() < crystal_cost)
			return;

		DisplayPurchase(true, source_group, player_level_required, master_level_required, etherium_cost, crystal_cost);
	}

	/// <summary>
	/// Handles the purchase confirmation. It buys mSelectedUpgrade if one is set, otherwise it
	/// unlocks mSelectedSpell, checking all conditions again before spending. Success requests the
	/// victory animation. Unlocking passes the costs read here, while the upgrade purchase passes
	/// only the spell and upgrade type.
	/// </summary>
	public static void NotifyChamberEtheriumPurchase()
	{
		if (mSelectedUpgrade != null)
		{
			int player_level_required = 0;
			int master_level_required = 0;
            int etherium_cost = 0;
            int crystal_cost = 0;

			bool status = ProfileManager.SpellUpgradeAvailable(mSelectedSpell, mSelectedUpgrade.mSpellUpgradeType, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
			if (status && etherium_cost <= ProfileManager.GetCurrency() && crystal_cost <= ProfileManager.GetCrystals())
			{
				ProfileManager.PurchaseSpellUpgrade(mSelectedSpell, mSelectedUpgrade.mSpellUpgradeType);
				mAvatarPlayVictory = true;
			}
		}
		else if(mSelectedSpell != null)
		{
			int player_level_required = 0;
			int master_level_required = 0;
            int etherium_cost = 0;
            int crystal_cost = 0;

            bool has_aquired_spell = ProfileManager.HasAcquiredSpell(mSelectedSpell, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
            bool not_enough_currency = (etherium_cost > ProfileManager.GetCurrency() || crystal_cost > ProfileManager.GetCrystals());
			if (!has_aquired_spell && player_level_required <= 0 && master_level_required <= 0 && !not_enough_currency)
			{
                ProfileManager.UnlockSpellProfile(mSelectedSpell, etherium_cost, crystal_cost);
				mAvatarPlayVictory = true;

				// The new-spell tutorial tooltip appears after the first unlock only.
				if(!ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.NewSpellTutorial))
					ToolTipManager.ToolTipActivate("NewSpellTutorial");
			}
		}

		// Rebuilding the slot refreshes the rows and meters. It also zeros the avatar timer in the
		// waiting states, so the pending victory is reached promptly. Closing the popup then
		// clears mSelectedUpgrade.
		NotifyChamberSpell(mSpellSelectedIndex);
		NotifyPurchaseCancel();
	}
}
