using UnityEngine;

/// <summary>
/// One help tip: a title and description shown in the ToolTipGroup panel, an optional timeout and
/// the tip that follows it. The classes in ToolTipDemos.cs and ToolTipDemoHelpers.cs override the
/// virtuals to watch for the player's actions and to fade their own part of the UI.
/// </summary>
public class ToolTipDemo
{
	public enum eToolTipState { Inactive = 0, Active };

	/// <summary>
	/// ToolTipManager ticks only tips that are not Inactive.
	/// </summary>
	public eToolTipState mState = eToolTipState.Inactive;

	// ToolTipManager.SetTitle and SetDescription keep these in step with what is shown.
	public string mTitle;
	public string mDescription;

	protected ToolTipManager.eToolTipIndex mIndex;
	protected ToolTipManager.eToolTipIndex mNextToolTip;
	// False for the tips that continue on their own conditions. Those also override OnClick.
	protected bool mClickToContinue;
	// The panel's place as fractions of the screen width and height.
	protected float mX;
	protected float mY;
	// A timeout of zero or less never expires.
	protected float mTimeout;
	protected float mTimer;
	protected float mAlphaTimer;

	// One full fade out and back in of the highlighted UI takes this many seconds.
	private const float kAlphaPeriod = 1.0f;

	public ToolTipDemo(ToolTipManager.eToolTipIndex tooltip_index, string title, bool click_to_continue, string description,
		float tooltip_x, float tooltip_y, float timeout = -1.0f, ToolTipManager.eToolTipIndex next_tooltip = ToolTipManager.eToolTipIndex.Count)
	{
		mIndex = tooltip_index;
		mTitle = title;
		mClickToContinue = click_to_continue;
		mDescription = description;
		mX = tooltip_x;
		mY = tooltip_y;
		mTimeout = timeout;
		mNextToolTip = next_tooltip;
	}

	/// <summary>
	/// Starts the tip at once and makes it the current one, so player actions are routed to it. The
	/// profile records the tip as seen, which is what the callers' GetToolTipsIndex tests read.
	/// </summary>
	public virtual void Activate()
	{
		mState = eToolTipState.Active;
		mTimer = mTimeout;
		mAlphaTimer = 0.0f;

		ToolTipManager.mCurrentToolTip = this;

		// The panel is filled only when the ToolTipGroup/ToolTipContent hierarchy exists.
		GameObject tool_tip_group_obj = GameObject.Find("ToolTipGroup");
		Transform tool_tip_content = (tool_tip_group_obj != null) ? tool_tip_group_obj.transform.FindChild("ToolTipContent") : null;
		if (tool_tip_content != null)
		{
			tool_tip_content.gameObject.SetActive(true);

			Transform message_obj = tool_tip_content.FindChild("Message0");
			message_obj.position = InputManager.ScreenVector3(mX, mY);

			Transform title_obj = message_obj.FindChild("Title");
			title_obj.GetComponent<UnityEngine.UI.Text>().text = mTitle;

			Transform desc_obj = message_obj.FindChild("Description");
			desc_obj.GetComponent<UnityEngine.UI.Text>().text = mDescription;
		}

		// The enum value is the profile's bit for this tip.
		ProfileManager.SetToolTipsIndex((int)mIndex);
	}

	/// <summary>
	/// Ends the tip. With advance, the next tip of the chain starts; Count ends the chain. A tip
	/// that is already Inactive does nothing, so an override that calls back into the manager
	/// (WelcomeEndToolTip) cannot end it twice.
	/// </summary>
	public virtual void Deactivate(bool advance = false)
	{
		if (mState == eToolTipState.Inactive)
			return;

		mState = eToolTipState.Inactive;

		// The highlighted UI is left fully visible.
		SetAlpha(1.0f);

		// Only the current tip owns the panel. A tip that was running behind another one leaves the
		// panel to that one.
		if (ToolTipManager.mCurrentToolTip == this)
		{
			ToolTipManager.mCurrentToolTip = null;

			GameObject tool_tip_group_obj = GameObject.Find("ToolTipGroup");
			Transform tool_tip_content = (tool_tip_group_obj != null) ? tool_tip_group_obj.transform.FindChild("ToolTipContent") : null;
			if (tool_tip_content != null)
				tool_tip_content.gameObject.SetActive(false);
		}

		if (advance && mNextToolTip != ToolTipManager.eToolTipIndex.Count && ToolTipManager.mToolTipList.ContainsKey(mNextToolTip))
			ToolTipManager.mToolTipList[mNextToolTip].Activate();
	}

	/// <summary>
	/// Called while the tip is running. An expired timeout continues the chain as a click would.
	/// The highlighted UI fades from 1 down to 0 and back every kAlphaPeriod seconds.
	/// </summary>
	public virtual void Update()
	{
		if (mTimeout > 0.0f)
		{
			mTimer -= Time.deltaTime;
			if (mTimer <= 0.0f)
			{
				Deactivate(true);
				return;
			}
		}

		mAlphaTimer += Time.deltaTime;
		float alpha = 0.5f + 0.5f * Mathf.Cos(mAlphaTimer * Mathf.PI * 2.0f / kAlphaPeriod);
		SetAlpha(alpha);
	}

	/// <summary>
	/// The tip panel was clicked: continue to the next tip.
	/// </summary>
	public virtual void OnClick()
	{
		if (mClickToContinue)
			Deactivate(true);
	}

	/// <summary>
	/// Fades the part of the UI this tip points at. The base tip points at nothing.
	/// </summary>
	public virtual void SetAlpha(float alpha)
	{
	}

	public virtual void NotifyShowMeClicked()
	{
	}

	public virtual void NotifyTargetOnDamage(SceneObject target, SceneObject projectile)
	{
	}

	public virtual void NotifySequenceStarted(Vector3 screen_pos, GameManager.eElementType element_type)
	{
	}

	public virtual void NotifySequenceCancelled()
	{
	}

	public virtual void NotifySequenceCompleted(Vector3 screen_pos, SceneObject new_projectile)
	{
	}
}
