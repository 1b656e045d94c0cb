/*
 * Six ToolTipDemo subclasses, each tied to one main-menu widget, pass their settings straight to
 * the base constructor and override SetAlpha to apply one alpha value to that widget's images and
 * texts. Each SetAlpha finds the UIManager object by name and walks a fixed child path to the
 * widget. For every part it copies the color, replaces only its alpha and writes it back. The
 * conquest, crystal and options tooltips act whenever UIManager is found, while the spell power,
 * tutorial and unlock tooltips also need their widget to be active in the hierarchy, so they do
 * nothing while that panel is hidden. No state is kept between calls; the scene's object names and
 * paths are the only contract these classes share with the rest of the UI.
 */
using UnityEngine;
using UnityEngine.UI;

//!Tooltips in the new main menu UI
public class ConquestButtonToolTip : ToolTipDemo
{
    
    /// <summary>
    /// Forwards every argument unchanged and fixes the base's third argument to true. The defaults
    /// of -1 for timeout and the enum's Count member for next_tooltip are simply passed on, so
    /// ToolTipDemo decides what they mean.
    /// </summary>
    public ConquestButtonToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
    {

    }

    /// <summary>
    /// Applies alpha to the conquest button's icon, both of its texts and its base image, so all
    /// four parts share the same opacity.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        // GameObject.Find searches the loaded scene by name and returns only active objects, so
        // this is null while the UI manager is absent or disabled.
        GameObject uiManager = GameObject.Find("UIManager");

        // Skipping the whole body here means a missing UIManager leaves the widget's colors as
        // they were instead of changing them.
        if (uiManager != null)
        {
            //!Conquest Icon
            Transform conquestIconTransform = uiManager.transform.FindChild("TitleGroup/TitleContent/OptionsGroup/Conquests");
            // Unity's Color is a struct, so this is a copy; setting a on it has no effect until it
            // is assigned back to the Image.
            Color iconCol = conquestIconTransform.GetComponent<Image>().color;
            // Only alpha changes, RGB stays: with a color of (1, 0.8, 0.2, 1) and alpha 0.5, the
            // result is (1, 0.8, 0.2, 0.5).
            iconCol.a = alpha;
            conquestIconTransform.GetComponent<Image>().color = iconCol;

            //!Shadow text
            Transform conquestIconShadowTransform = conquestIconTransform.transform.FindChild("Text Shadow");
            // The shadow and normal text are separate Text components under the icon, so each
            // needs its own read-modify-write or one would stay opaque.
            Color conquestIconShadowCol = conquestIconShadowTransform.GetComponent<Text>().color;
            conquestIconShadowCol.a = alpha;
            conquestIconShadowTransform.GetComponent<Text>().color = conquestIconShadowCol;

            //!Normal Text
            Transform conquestIconTextTransform = conquestIconTransform.transform.FindChild("Text");
            Color conquestIconTextCol = conquestIconTextTransform.GetComponent<Text>().color;
            conquestIconTextCol.a = alpha;
            conquestIconTextTransform.GetComponent<Text>().color = conquestIconTextCol;

            //!Base
            Transform conquestIconImageTransform = conquestIconTransform.transform.FindChild("Image");
            Color conquestIconImageCol = conquestIconImageTransform.GetComponent<Image>().color;
            conquestIconImageCol.a = alpha;
            conquestIconImageTransform.GetComponent<Image>().color = conquestIconImageCol;
        }
    }


}

//!Tooltips in the new main menu UI
public class CrystalStoreToolTip : ToolTipDemo
{

    /// <summary>
    /// Same forwarding as the other tooltips here; only the widget that SetAlpha touches differs.
    /// </summary>
    public CrystalStoreToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base(tooltip_index, title, true, description, x, y, timeout, next_tooltip)
    {

    }

    /// <summary>
    /// Applies alpha to the crystal counter's icon, shadow text, text and base image in the title
    /// bar.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        GameObject uiManager = GameObject.Find("UIManager");

        if (uiManager != null)
        {
            // The resource group is resolved first and the crystal icon is found under it, which
            // gives the same result as one longer path.
            Transform resourceGroupTransform = uiManager.transform.FindChild("TitleGroup/TitleContent/ResourceGroup");

            //!Crystals Icon
            Transform crystalIconTransform = resourceGroupTransform.transform.FindChild("Crystals");
            // The read copy is changed and then written back, the same three steps used for every
            // part below.
            Color iconCol = crystalIconTransform.GetComponent<Image>().color;
            iconCol.a = alpha;
            crystalIconTransform.GetComponent<Image>().color = iconCol;

            //!Shadow text
            Transform crystalIconShadowTransform = crystalIconTransform.transform.FindChild("Text Shadow");
            Color crystalIconShadowCol = crystalIconShadowTransform.GetComponent<Text>().color;
            crystalIconShadowCol.a = alpha;
            crystalIconShadowTransform.GetComponent<Text>().color = crystalIconShadowCol;

            //!Normal Text
            Transform crystalIconTextTransform = crystalIconTransform.transform.FindChild("Text");
            Color crystalIconTextCol = crystalIconTextTransform.GetComponent<Text>().color;
            crystalIconTextCol.a = alpha;
            crystalIconTextTransform.GetComponent<Text>().color = crystalIconTextCol;

            //!Base
            Transform crystalIconImageTransform = crystalIconTransform.transform.FindChild("Image");
            Color crystalIconImageCol = crystalIconImageTransform.GetComponent<Image>().color;
            crystalIconImageCol.a = alpha;
            crystalIconImageTransform.GetComponent<Image>().color = crystalIconImageCol;
        }
    }
}

//!Tooltips in the new main menu UI
public class SpellPowerToolTip : ToolTipDemo
{

    /// <summary>
    /// Same forwarding as the other tooltips here; only the widget that SetAlpha touches differs.
    /// </summary>
    public SpellPowerToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base(tooltip_index, title, true, description, x, y, timeout, next_tooltip)
    {

    }

    /// <summary>
    /// Applies alpha to the element power bar: its background, title and level texts with their
    /// shadows, and the fill image.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        GameObject uiManager = GameObject.Find("UIManager");

        // The conditional keeps FindChild from being called on a null UIManager and leaves the
        // transform null in that case.
        Transform spellPowerIconTransform = uiManager != null ? uiManager.transform.FindChild("SpellForgeGroup/SpellForgeContent/ElementPowerGroup") : null;

        // The activeInHierarchy test means nothing changes while the spell forge panel or any of
        // its parents is inactive, even if the object exists.
        if (spellPowerIconTransform != null && spellPowerIconTransform.gameObject.activeInHierarchy)
        {
            //!Main bar
            Color iconCol = spellPowerIconTransform.GetComponent<Image>().color;
            // The bar's own Image is its background; the fill is a separate Image changed last.
            iconCol.a = alpha;
            spellPowerIconTransform.GetComponent<Image>().color = iconCol;

            //!Title Shadow text
            Transform spellPowerTitleShadowTransform = spellPowerIconTransform.transform.FindChild("Text Shadow");
            Color spellPowerTitleShadowCol = spellPowerTitleShadowTransform.GetComponent<Text>().color;
            spellPowerTitleShadowCol.a = alpha;
            spellPowerTitleShadowTransform.GetComponent<Text>().color = spellPowerTitleShadowCol;

            //!Title Normal Text
            Transform spellPowerTitleTransform = spellPowerIconTransform.transform.FindChild("Text");
            Color spellPowerTitleTextCol = spellPowerTitleTransform.GetComponent<Text>().color;
            spellPowerTitleTextCol.a = alpha;
            spellPowerTitleTransform.GetComponent<Text>().color = spellPowerTitleTextCol;

            //!Level Shadow text
            Transform spellPowerLevelShadowTransform = spellPowerIconTransform.transform.FindChild("Level Shadow");
            Color spellPowerLevelShadowCol = spellPowerLevelShadowTransform.GetComponent<Text>().color;
            spellPowerLevelShadowCol.a = alpha;
            spellPowerLevelShadowTransform.GetComponent<Text>().color = spellPowerLevelShadowCol;

            //!Level Normal Text
            Transform spellPowerLevelTransform = spellPowerIconTransform.transform.FindChild("Level");
            Color spellPowerLevelTextCol = spellPowerLevelTransform.GetComponent<Text>().color;
            spellPowerLevelTextCol.a = alpha;
            spellPowerLevelTransform.GetComponent<Text>().color = spellPowerLevelTextCol;

            //!bar Fill
            Transform spellPowerFillTransform = spellPowerIconTransform.transform.FindChild("Fill Area/Fill");
            // The fill lives two levels down under Fill Area, so the path names both levels.
            Color spellPowerFillCol = spellPowerFillTransform.GetComponent<Image>().color;
            spellPowerFillCol.a = alpha;
            spellPowerFillTransform.GetComponent<Image>().color = spellPowerFillCol;
        }
    }
}

//!Tooltips in the new main menu UI
public class TutorialButtonToolTip : ToolTipDemo
{

    /// <summary>
    /// Same forwarding as the other tooltips here; only the widget that SetAlpha touches differs.
    /// </summary>
    public TutorialButtonToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base(tooltip_index, title, true, description, x, y, timeout, next_tooltip)
    {

    }

    /// <summary>
    /// Applies alpha only to the Image child of the demo button on the selected spell panel; the
    /// button's other children keep their colors.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        GameObject uiManager = GameObject.Find("UIManager");

        // Resolves the demo button under the selected spell panel, or null when UIManager is not
        // found.
        Transform tutorialIconTransform = uiManager != null ? uiManager.transform.FindChild("SpellChamberGroup/SpellChamberContent/Panel/SelectedSpell/ButtonDemo") : null;

        // Does nothing unless the demo button is active in the hierarchy, so a hidden spell
        // chamber is left unchanged.
        if (tutorialIconTransform != null && tutorialIconTransform.gameObject.activeInHierarchy)
        {
            //!Demo button image
            Transform tutorialIconImageTransform = tutorialIconTransform.transform.FindChild("Image");
            // The Image child is recolored, not a component on the button itself.
            Color tutorialIconImageCol = tutorialIconImageTransform.GetComponent<Image>().color;
            tutorialIconImageCol.a = alpha;
            tutorialIconImageTransform.GetComponent<Image>().color = tutorialIconImageCol;
        }
    }
}

//!Tooltips in the new main menu UI
public class SpellUnlockButtonToolTip : ToolTipDemo
{

    /// <summary>
    /// Same forwarding as the other tooltips here; only the widget that SetAlpha touches differs.
    /// </summary>
    public SpellUnlockButtonToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base(tooltip_index, title, true, description, x, y, timeout, next_tooltip)
    {

    }

    /// <summary>
    /// Applies alpha only to the Image child of the requirements button on the selected spell
    /// panel.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        GameObject uiManager = GameObject.Find("UIManager");

        // Resolves the requirements button under the selected spell panel, or null when UIManager
        // is not found.
        Transform unlockIconTransform = uiManager != null ? uiManager.transform.FindChild("SpellChamberGroup/SpellChamberContent/Panel/SelectedSpell/ButtonRequirements") : null;

        if (unlockIconTransform != null && unlockIconTransform.gameObject.activeInHierarchy)
        {
            //!unlock slot
            Transform unlockIconImageTransform = unlockIconTransform.transform.FindChild("Image");
            // The copy gets the new alpha and is written back on the next two lines, keeping RGB
            // as it was.
            Color unlockIconImageCol = unlockIconImageTransform.GetComponent<Image>().color;
            unlockIconImageCol.a = alpha;
            unlockIconImageTransform.GetComponent<Image>().color = unlockIconImageCol;
        }
    }
}

//!Tooltips in the new main menu UI
public class OptionsMenuToolTip : ToolTipDemo
{

    /// <summary>
    /// Same forwarding as the other tooltips here; only the widget that SetAlpha touches differs.
    /// </summary>
    public OptionsMenuToolTip(
        ToolTipManager.eToolTipIndex tooltip_index,
        string title,
        string description,
        float x,
        float y,
        float timeout = -1,
        ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count
        )
        : base(tooltip_index, title, true, description, x, y, timeout, next_tooltip)
    {

    }

    /// <summary>
    /// Applies alpha to the options button's icon, its shadow and normal texts and its base image.
    /// It mirrors the conquest tooltip with a different leaf in the same group.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        GameObject uiManager = GameObject.Find("UIManager");

        // Like the other title-bar tooltips, this checks only that UIManager exists, not whether
        // the options button is active.
        if (uiManager != null)
        {
            //!Options Icon
            Transform optionsIconTransform = uiManager.transform.FindChild("TitleGroup/TitleContent/OptionsGroup/Options");
            // The icon's own Image is recolored first, then the three children found under it.
            Color iconCol = optionsIconTransform.GetComponent<Image>().color;
            iconCol.a = alpha;
            optionsIconTransform.GetComponent<Image>().color = iconCol;

            //!Shadow text
            Transform optionsIconShadowTransform = optionsIconTransform.transform.FindChild("Text Shadow");
            Color optionsIconShadowCol = optionsIconShadowTransform.GetComponent<Text>().color;
            optionsIconShadowCol.a = alpha;
            optionsIconShadowTransform.GetComponent<Text>().color = optionsIconShadowCol;

            //!Normal Text
            Transform optionsIconTextTransform = optionsIconTransform.transform.FindChild("Text");
            Color optionsIconTextCol = optionsIconTextTransform.GetComponent<Text>().color;
            optionsIconTextCol.a = alpha;
            optionsIconTextTransform.GetComponent<Text>().color = optionsIconTextCol;

            //!Base
            Transform optionsIconImageTransform = optionsIconTransform.transform.FindChild("Image");
            // The child named Image is the base layer, separate from the icon's own Image set
            // above.
            Color optionsIconImageCol = optionsIconImageTransform.GetComponent<Image>().color;
            optionsIconImageCol.a = alpha;
            optionsIconImageTransform.GetComponent<Image>().color = optionsIconImageCol;
        }

    }
}
