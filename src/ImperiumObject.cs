using UnityEngine;

/// <summary>
/// The spellforge room (fe_spellforge): one chamber per element. Choosing a chamber records its
/// element in mChamberElementType and opens the chamber, which reads it from there.
/// </summary>
public class ImperiumObject : MonoBehaviour
{
	/// <summary>
	/// The element of the chamber chosen last; Consumable0 is the crystal chamber. It is static, so
	/// the chamber still finds it after the level load.
	/// </summary>
	public static GameManager.eElementType mChamberElementType = GameManager.eElementType.Ice;

	public static void Initialize()
	{
		MainGameCamera.AvatarSetVisible(true);
		MainGameCamera.SetAvatarAtCamera(false);
		MainGameCamera.AvatarRequestIdle(false, false);
		MainGameCamera.ResetCenter(false);

		GameObject forge_group = GameObject.Find("SpellForgeGroup");
		Transform forge_content = (forge_group != null) ? forge_group.transform.FindChild("SpellForgeContent") : null;
		if (forge_content != null)
			forge_content.gameObject.SetActive(true);

		UIManager.TitleGroupSetText("        Spell", "  Forge");
	}

	public static void Shutdown()
	{
		GameObject forge_group = GameObject.Find("SpellForgeGroup");
		Transform forge_content = (forge_group != null) ? forge_group.transform.FindChild("SpellForgeContent") : null;
		if (forge_content != null)
			forge_content.gameObject.SetActive(false);
	}

	void Awake()
	{
		// Tooltip 20 introduces the spellforge on the first visit and chains on to the spell power
		// tip. Once seen, the main menu stops pointing at the spellforge button.
		if (!ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.SpellForge))
			ToolTipManager.ToolTipActivate("SpellForge");
	}

	/// <summary>
	/// True when the element has a spell the player does not own yet and has no level requirement
	/// left for: the same rule as the chamber's NEW badge, so cost is not considered.
	/// </summary>
	public static bool NewSpellAvailable(GameManager.eElementType element_type)
	{
		// GetSpellStats returns null for the types that are not spells (level 0 or no entry).
		for (ProjectileManager.eProjectileType spell_type = ProjectileManager.eProjectileType.None; spell_type < ProjectileManager.eProjectileType.Count; ++spell_type)
		{
			ProjectileManager.ProjectileStats stats = ProjectileManager.GetSpellStats(spell_type);
			if (stats == null || stats.mElementType != element_type)
				continue;

			int player_level_required = 0;
			int master_level_required = 0;
			int etherium_cost = 0;
			int crystal_cost = 0;

			bool has_spell_already = ProfileManager.HasAcquiredSpell(stats, ref player_level_required, ref master_level_required, ref etherium_cost, ref crystal_cost);
			if (!has_spell_already && player_level_required <= 0 && master_level_required <= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The chamber buttons pass the element's enum value: 1 Ice, 2 Lightning, 3 Fire, 5 Consumable0
	/// (the crystal chamber).
	/// </summary>
	public static void NotifySelectElement(int element_index)
	{
		mChamberElementType = (GameManager.eElementType)element_index;

		LevelManager.LoadLevel("fe_chamber");
	}

	/// <summary>
	/// Keeps an element's charging effect 1 unit in front of the camera along the ray through
	/// screen_pos, facing along it. The effect is created when it is null or has been destroyed.
	/// Its scale and active state are left to the caller.
	/// </summary>
	public static void UpdateEffectAtPosition(ref GameObject effect, GameManager.eElementType element_type, Vector3 screen_pos)
	{
		if (effect == null)
			effect = GameManager.CreateChargingEffect(element_type);

		Camera camera = GameManager.Instance.GetActiveCamera();
		Ray ray = camera.ScreenPointToRay(screen_pos);

		effect.transform.position = ray.GetPoint(1.0f);
		effect.transform.rotation = Quaternion.LookRotation(ray.direction);
	}
}
