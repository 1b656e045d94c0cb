/*
 * Tutorial tooltip steps built on ToolTipDemo, each overriding only the base hooks it needs.
 * Activate sets a step up, Update and the Notify callbacks watch the player's progress, SetAlpha
 * fades the HUD or menu element the tip points at, and Deactivate does work after the tip closes.
 * Steps driven by player actions finish by calling Deactivate(true). Every step that passes false
 * to the base constructor also replaces OnClick with an empty body. The spell steps hand off
 * through TutorialManager's named demos: the snowball step opens "Snowball Demo", the lightning
 * step closes it and opens "LightningArc Demo", and the torch step closes that and opens "FireBall
 * Demo", so they are written to run in that order.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


public class WelcomeToolTip : ToolTipDemo
{
	public WelcomeToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
		float tooltip_x, float tooltip_y, float timeout=-1.0f, ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count)
		: base( tooltip_index, title, true, description, tooltip_x, tooltip_y, timeout, next_tooltip )
	{}

	/// <summary>
	/// The base deactivation runs first and the level load follows. The load happens on every call,
	/// whether advance is true or false.
	/// </summary>
	public override void Deactivate( bool advance=false )
	{
		base.Deactivate( advance );

		// after we deactivate, load the real tutorial level
		LevelManager.LoadLevel("welcome_level");
	}
}


public class RealmToolTip : ToolTipDemo
{
	public RealmToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
		float tooltip_x, float tooltip_y, float timeout=-1.0f, ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count)
		: base( tooltip_index, title, true, description, tooltip_x, tooltip_y, timeout, next_tooltip )
	{}

	/// <summary>
	/// The buttons locked here stay locked until CastSnowball0ToolTip.Activate unlocks them with
	/// ToggleButtons(true, true).
	/// </summary>
	public override void Activate()
	{
		base.Activate();

		// lock the buttons
		TutorialManager.ToggleButtons(false , true);
	}
}

public class FocusBarToolTip : ToolTipDemo
{
	public FocusBarToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Fades five health orbs by giving three child images of each the same alpha. Only a missing
	/// "HUDGroup" is tolerated; each orb and each of its "glass", "Image" and "frame" children must
	/// exist, because the lookups are dereferenced directly.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		// "HUD/FocusBar/HealthOrb3/frame" image color
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			// The bound 5+1 makes i run from 1 to 5 inclusive, so the paths are HealthOrb1 through
			// HealthOrb5.
			for (int i=1; i<5+1; i++)
			{
				Transform HealthOrb = HUD.transform.FindChild("HUD/FocusBar/HealthOrb"+i);

				Transform ChildImage1 = HealthOrb.FindChild("glass");
				// The color is replaced outright with white at the given alpha, so any tint on
				// these images is not kept; alpha 0.5 gives (1, 1, 1, 0.5).
				ChildImage1.GetComponent<UnityEngine.UI.Image>().color = new Color( 1.0f , 1.0f , 1.0f , alpha );

				Transform ChildImage2 = HealthOrb.FindChild("Image");
				ChildImage2.GetComponent<UnityEngine.UI.Image>().color = new Color( 1.0f , 1.0f , 1.0f , alpha );

				Transform ChildImage3 = HealthOrb.FindChild("frame");
				ChildImage3.GetComponent<UnityEngine.UI.Image>().color = new Color( 1.0f , 1.0f , 1.0f , alpha );
			}
		}
	}
}


public class HealthBarToolTip : ToolTipDemo
{
	public HealthBarToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Fades only the focus bar's fill image. As with the orbs, it is set to white with the given
	/// alpha rather than keeping its own RGB.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			Transform ChildImage = HUD.transform.FindChild("HUD/FocusBar/Fill Area/Fill");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = new Color( 1.0f , 1.0f , 1.0f , alpha );
		}
	}
}


public class CameraRectToolTip : ToolTipDemo
{
	public CameraRectToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	public override void SetAlpha( float alpha )
	{
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			// The highlighted rectangle follows the player's camera-side setting: when camera-left
			// is disabled the right rect is used, otherwise the left one.
			bool use_right = !ProfileManager.PlayerProfile.GetCameraLeftEnabled();
			Transform ChildImage = use_right ? HUD.transform.FindChild("HUD/CameraRectRight") : HUD.transform.FindChild("HUD/CameraRectLeft");
			// The rect never becomes fully opaque, because the fade is scaled to a quarter. Alpha
			// 1 gives 0.25, and alpha 0.4 gives 0.1.
			float img_alpha = alpha * 0.25f;
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = new Color( 1.0f , 1.0f , 1.0f , img_alpha );
		}
	}
}


public class CameraPanToolTip : ToolTipDemo
{
	/// <summary>
	/// Latched flags, one for each side of the pan range. Once set, a flag stays true until
	/// Activate clears it, so the two sides can be reached in either order and over separate
	/// frames.
	/// </summary>
	bool mLookedLeft;
	bool mLookedRight;

	public CameraPanToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void Activate()
	{
		base.Activate();

		// Clearing both flags here means a reactivated tip starts the look-left, look-right
		// exercise from scratch.
		mLookedLeft = false;
		mLookedRight = false;
	}

	// override OnClick to prevent the InputManager from continuing the tutorial.  We need
	// to detect the appropriate conditions for continuing
	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();

		float camera_t;
		// Only the out value is used here; the returned field of view is discarded.
		MainGameCamera.GetCurrentCameraFOV( out camera_t );

		// Below 0.3 counts as the left extreme. While the camera stays there, the description is
		// set again on every frame.
		if (camera_t < 0.3f)
		{
			mLookedLeft = true;

			ToolTipManager.SetDescription( "Now look all the way to the right." );
		}

		// Above 0.7 counts as the right extreme. Values from 0.3 to 0.7 change nothing.
		if (camera_t > 0.7f)
		{
			mLookedRight = true;

			ToolTipManager.SetDescription( "Now look all the way to the left." );
		}

		// The flags are set before this check, so the tip ends on the same frame the second
		// extreme is reached. For example, camera_t 0.2 on one frame and 0.8 on a later one
		// finishes the step on that later frame.
		if (mLookedLeft && mLookedRight)
		{
			Deactivate( true );
		}
	}
}

public class CameraZoomToolTip : ToolTipDemo
{
	/// <summary>
	/// Latched flags for having zoomed in below 40 and out above 70; Activate clears them.
	/// </summary>
	bool mZoomIn;
	bool mZoomOut;

	public CameraZoomToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void Activate()
	{
		base.Activate();

		mZoomIn = false;
		mZoomOut = false;
	}

	// override OnClick to prevent the InputManager from continuing the tutorial.  We need
	// to detect the appropriate conditions for continuing
	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();

		float camera_t;
		// Unlike the pan step, this step tests the returned field of view and ignores camera_t.
		float fov = MainGameCamera.GetCurrentCameraFOV( out camera_t );

		// A field of view under 40 counts as zoomed in. The prompt then asks for the opposite
		// gesture.
		if (fov < 40.0f)
		{
			mZoomIn = true;

			ToolTipManager.SetDescription( "Now swipe down to zoom out." );
		}

		// A field of view over 70 counts as zoomed out. Values from 40 to 70 leave both flags
		// unchanged.
		if (fov > 70.0f)
		{
			mZoomOut = true;

			ToolTipManager.SetDescription( "Now swipe up to zoom in." );
		}

		// Both flags are needed, in either order. For example, fov 35 and later fov 75 completes
		// the step.
		if (mZoomIn && mZoomOut)
		{
			Deactivate( true );
		}
	}
}


public class CastSnowball0ToolTip : ToolTipDemo
{
	public CastSnowball0ToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	public override void Activate()
	{
		base.Activate();

		// reset camera
		MainGameCamera.ResetCenter(true);

		// create the spider
		Vector3 pos = new Vector3(-20.0f , -3.6f , 1.0f);
		// Spawns a fire-element spider at the fixed world position above, as the target for this
		// and the following spell steps.
		ToolTipManager.CreateCreature( GameManager.eCreatureType.Spider , GameManager.eElementType.Fire, pos );


		// unlock the buttons
		TutorialManager.ToggleButtons(true , true);
	}

	/// <summary>
	/// Clicking Show Me is the only action in this file that completes this step; it calls
	/// Deactivate(true).
	/// </summary>
	public override void NotifyShowMeClicked()
	{
		Deactivate( true );
	}

	/// <summary>
	/// Fades the Show Me button on the side chosen by the camera-left setting, together with its
	/// "Text" and "frame" children. Unlike the HUD fades, each element keeps its own RGB and only
	/// its alpha changes. The method returns quietly when "UIManager" is absent, but the button and
	/// both children must exist.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject uiManager = GameObject.Find("UIManager");
		if ( uiManager == null )
		{
			return;
		}

		bool use_right = !ProfileManager.PlayerProfile.GetCameraLeftEnabled();
		Transform ChildImage;
		if (use_right)
		{
			 ChildImage = uiManager.transform.FindChild("TutorialGroup/TutorialContent/ButtonShowMeRight");
		}
		else
		{
			 ChildImage = uiManager.transform.FindChild("TutorialGroup/TutorialContent/ButtonShowMeLeft");
		}
		Color c = ChildImage.GetComponent<UnityEngine.UI.Image>().color;
		c.a = alpha;
		ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

		Transform TextImage = ChildImage.FindChild("Text");
		c = TextImage.GetComponent<UnityEngine.UI.Text>().color;
		c.a = alpha;
		TextImage.GetComponent<UnityEngine.UI.Text>().color = c;

		Transform FrameImage = ChildImage.FindChild("frame");
		c = FrameImage.GetComponent<UnityEngine.UI.Image>().color;
		c.a = alpha;
		FrameImage.GetComponent<UnityEngine.UI.Image>().color = c;
	}
}

public class CastSnowball1ToolTip : ToolTipDemo
{
	/// <summary>
	/// mPressShowMe latches once the snowball demo is reported active. mHitTarget records a demo
	/// hit that lands after that point.
	/// </summary>
	bool mPressShowMe;
	bool mHitTarget;

	public CastSnowball1ToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	// override OnClick to prevent the InputManager from continuing the tutorial.  We need
	// to detect the appropriate conditions for continuing
	public override void OnClick()
	{
	}

	public override void NotifyTargetOnDamage( SceneObject target , SceneObject projectile )
	{
		// we got hit!?
		if ( mPressShowMe && target == ToolTipManager.mToolTipCreature && !((GameObjectSpellProjectile)projectile).mIsPlayerSpell )
		{
			mHitTarget = true;
		}
	}

	public override void Activate()
	{
		base.Activate();

		// reset camera
		MainGameCamera.ResetCenter(true);

		// tell tutorial manager we're working inside of our function
		TutorialManager.TutorialSpellInit( "Snowball" );
		// Registers the named demo. Update polls that name, and CastLightningArcToolTip later
		// deactivates it by the same string.
		TutorialManager.TutorialActivateDemo( "Snowball Demo" );

		// Both flags are cleared on every activation, so progress from an earlier showing does not
		// carry over.
		mPressShowMe = false;
		mHitTarget = false;
	}

	public override void Update()
	{
		base.Update();

		// once show me is clicked, look for a hit
		if ( TutorialManager.TutorialIsActive( "Snowball Demo" ) )
		{
			// The flag is set but never cleared here, so once the demo has been seen active it
			// stays true for the rest of this activation.
			mPressShowMe = true;
		}

		// did we hit our target now?
		if ( mPressShowMe && mHitTarget )
		{
			// Completion needs both the latch and a qualifying hit. Because the hit is only
			// recorded while the latch is set, the order is always Show Me first, then the hit.
			Deactivate( true );
		}
	}
}

public class CastSnowball2ToolTip : ToolTipDemo
{
	/// <summary>
	/// True between a sequence start and its cancel or completion. It keeps the cancel and
	/// completion callbacks from counting an attempt that never started.
	/// </summary>
	bool mSequenceStarted;
	/// <summary>
	/// Counts rounds of three failures. It chooses the encouragement title and is cleared only by
	/// Activate.
	/// </summary>
	int mFailIteration;

	/// <summary>
	/// These three counters are cleared together each time a round of three failures is reported.
	/// </summary>
	int mSequenceFailedCount;
	int mSequenceStartBadPositionCount;
	int mTargetMissCount;

	/// <summary>
	/// Counts every player-spell hit on the tooltip creature, whatever its element, toward the two
	/// hits this step needs.
	/// </summary>
	int mHitCount;

	public CastSnowball2ToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void Activate()
	{
		base.Activate();

		mSequenceStarted = false;
		mFailIteration = 0;

		mSequenceFailedCount = 0;
		mSequenceStartBadPositionCount = 0;
		mTargetMissCount = 0;
	}

	// override OnClick to prevent the InputManager from continuing the tutorial.  We need
	// to detect the appropriate conditions for continuing
	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();
	}

	public override void NotifyTargetOnDamage( SceneObject target , SceneObject projectile )
	{
		// As in the other damage hooks, the projectile must be a GameObjectSpellProjectile,
		// because the cast is unchecked. Demo casts, which are not player spells, are not counted.
		if ( target == ToolTipManager.mToolTipCreature && ((GameObjectSpellProjectile)projectile).mIsPlayerSpell )
		{
			mHitCount++;

			// The first hit only updates the text. The second and any later hit calls
			// Deactivate(true).
			if ( mHitCount == 1 )
			{
				// change tooltip field, we're half way done
				ToolTipManager.SetTitle( "Good!" );
				ToolTipManager.SetDescription( "Hit the spider with one more snowball." );
			}
			else
			{
				Deactivate( true );
			}
		}
	}

	public override void NotifySequenceStarted( Vector3 screen_pos , GameManager.eElementType element_type )
	{
		mSequenceStarted = true;

		// make sure our first attempt isn't in the correct place
		Vector3 v2 = InputManager.ScreenVector3( 0.5f , 0.15f );
		float cone_x = Screen.width * 0.125f;
		float cone_y = Screen.height * 0.125f;
		if ( Mathf.Abs( screen_pos.x - v2.x ) < cone_x && Mathf.Abs( screen_pos.y - v2.y ) < cone_y )
		{
			mSequenceStartBadPositionCount++;
		}
	}

	public override void NotifySequenceCancelled()
	{
		// Ignored unless an attempt is in progress, so a duplicate cancel, or one after a
		// completion, does not add to the count.
		if (!mSequenceStarted)
		{
			return;
		}

		mSequenceStarted = false;

		mSequenceFailedCount++;
		// Feedback is given only on every third failure. For example, the first three cancels show
		// "Try Again".
		if (mSequenceFailedCount >= 3)
		{
			// The title changes only after the second completed round: mFailIteration values 0 and
			// 1 give "Try Again", and 2 or more give "You'll get it".
			if (mFailIteration > 1)
				ToolTipManager.SetTitle( "You'll get it");
			else
				ToolTipManager.SetTitle( "Try Again");
			// The hints are checked in priority order. Two or more misses give the aim hint even
			// if starts were also badly placed; otherwise two or more bad starts give the
			// start-position hint; otherwise the generic hint is shown.
			if (mTargetMissCount >= 2)
				ToolTipManager.SetDescription( "Your aim needs work.  When you cast, release right on top of the target." );
			else if (mSequenceStartBadPositionCount >= 2)
				ToolTipManager.SetDescription( "You don't have to start at your avatar's position.  Press 'Show Me' again, and trace the icon's path." );
			else
				ToolTipManager.SetDescription( "Find a spot beside the target, swipe HORIZONTALLY and release on the target.  Press 'Show Me' again." );

			// Starts a new round, so the next hint is based only on the next three failures.
			mFailIteration++;
			mSequenceFailedCount = 0;
			mSequenceStartBadPositionCount = 0;
			mTargetMissCount = 0;
		}
	}

	public override void NotifySequenceCompleted( Vector3 screen_pos , SceneObject new_projectile )
	{
		if (!mSequenceStarted)
		{
			return;
		}

		ProjectileManager.eProjectileType spell_type = ProjectileManager.eProjectileType.None;
		SceneObject target = null;

		// IsSubclassOf is false for the exact base type, so only projectiles of a derived type
		// supply a spell type and target here. Any other projectile leaves spell_type at None and
		// is treated as a failure.
		if (new_projectile != null && new_projectile.GetType().IsSubclassOf( typeof( GameObjectDefaultProjectile ) ) )
		{
			GameObjectDefaultProjectile p = (GameObjectDefaultProjectile)new_projectile;
			spell_type = p.mSpellType;
			target = p.mAutoTargetObject;
		}

		// A wrong spell is counted as a failed attempt. mSequenceStarted is still true at this
		// point, so NotifySequenceCancelled does not return early.
		if (spell_type != ProjectileManager.eProjectileType.Snowball)
		{
			NotifySequenceCancelled();
		}
		else if (target != ToolTipManager.mToolTipCreature)
		{
			// The miss is counted before the cancel call so that, if this is the third failure,
			// the hint already reflects it.
			mTargetMissCount++;
			NotifySequenceCancelled();
		}

		// After a cancel call this is already false. For a snowball aimed at the tooltip creature
		// it ends the attempt without counting it; progress on that path comes only from
		// NotifyTargetOnDamage.
		mSequenceStarted = false;
	}
}


public class CastLightningArcToolTip : ToolTipDemo
{
	public CastLightningArcToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Activate()
	{
		base.Activate();

		// reset camera
		MainGameCamera.ResetCenter(true);

		// tell tutorial manager we're done with the snowball demo
		TutorialManager.TutorialDeactivateDemo( "Snowball Demo" );

		// tell tutorial manager we're working inside of our function
		TutorialManager.TutorialSpellInit( "LightningArc" );
		TutorialManager.TutorialActivateDemo( "LightningArc Demo" );
	}

	public override void NotifyTargetOnDamage( SceneObject target , SceneObject projectile )
	{
		// The step finishes only when a player spell of the Lightning element damages the tooltip
		// creature. Any other hit is ignored.
		if ( target == ToolTipManager.mToolTipCreature && ((GameObjectSpellProjectile)projectile).mIsPlayerSpell && projectile.mElementType == GameManager.eElementType.Lightning )
		{
			Deactivate( true );
		}
	}
}


public class CastTorchToolTip : ToolTipDemo
{
	public CastTorchToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Activate()
	{
		base.Activate();

		// reset camera
		MainGameCamera.ResetCenter(true);

		// tell tutorial manager we're done with the lightning arc demo
		TutorialManager.TutorialDeactivateDemo( "LightningArc Demo" );

		// tell tutorial manager we're working inside of our function
		TutorialManager.TutorialSpellInit( "FireBall" );
		TutorialManager.TutorialActivateDemo( "FireBall Demo" );
	}

	public override void NotifyTargetOnDamage( SceneObject target , SceneObject projectile )
	{
		// Same test as the lightning step, but it needs the Fire element.
		if ( target == ToolTipManager.mToolTipCreature && ((GameObjectSpellProjectile)projectile).mIsPlayerSpell && projectile.mElementType == GameManager.eElementType.Fire )
		{
			Deactivate( true );
		}
	}
}


public class CastAllThreeToolTip : ToolTipDemo
{
	/// <summary>
	/// One latched flag per element, cleared in Activate. Together they decide both the prompt text
	/// and completion.
	/// </summary>
	public bool mHitIce;
	public bool mHitLightning;
	public bool mHitFire;

	public CastAllThreeToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, false, description, x, y, timeout, next_tooltip )
	{}

	public override void OnClick()
	{
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Activate()
	{
		base.Activate();

		mHitIce = false;
		mHitLightning = false;
		mHitFire = false;

		// lock the buttons?
		TutorialManager.ToggleButtons( false , true );
	}

	public override void NotifyTargetOnDamage( SceneObject target , SceneObject projectile )
	{
		if ( target == ToolTipManager.mToolTipCreature && ((GameObjectSpellProjectile)projectile).mIsPlayerSpell )
		{
			// Each element branch sets its flag and rewrites the prompt. If no other element has
			// landed yet, the prompt offers the two remaining elements; otherwise it names the one
			// still missing.
			if ( projectile.mElementType == GameManager.eElementType.Ice )
			{
				mHitIce = true;
				if ( !mHitLightning && !mHitFire )
				{
					ToolTipManager.SetDescription( "Now Hit the spider either Lightning or Fire." );
				}
				else
				{
					// Only one other element can have been hit here, so the missing one follows
					// from mHitFire. After Fire and then Ice, this asks for Lightning; after
					// Lightning and then Ice, it asks for Fire.
					ToolTipManager.SetDescription( string.Format(  "Finally, hit the spider a {0} spell." , (mHitFire ? "Lightning" : "Fire")) );
				}
			}
			else if ( projectile.mElementType == GameManager.eElementType.Lightning )
			{
				mHitLightning = true;
				if ( !mHitIce && !mHitFire )
				{
					ToolTipManager.SetDescription( "Now Hit the spider either Ice or Fire." );
				}
				else
				{
					// After Fire and then Lightning this asks for Ice; after Ice and then
					// Lightning it asks for Fire.
					ToolTipManager.SetDescription( string.Format(  "Finally, hit the spider {0} spell." , (mHitFire ? "an Ice" : "a Fire")) );
				}
			}
			else if ( projectile.mElementType == GameManager.eElementType.Fire )
			{
				mHitFire = true;
				if ( !mHitIce && !mHitLightning )
				{
					ToolTipManager.SetDescription( "Now Hit the spider either Ice or Lightning." );
				}
				else
				{
					// After Lightning and then Fire this asks for Ice; after Ice and then Fire it
					// asks for Lightning.
					ToolTipManager.SetDescription( string.Format(  "Finally, hit the spider {0} spell." , (mHitLightning ? "an Ice" : "a Lightning")) );
				}
			}
		}

		// This check runs after every damage notification, including ones that matched no branch.
		// Repeat hits with the same element never complete the step, but the third distinct
		// element does.
		if ( mHitIce && mHitLightning && mHitFire )
		{
			Deactivate( true );
		}
	}
}


public class CooldownIceToolTip : ToolTipDemo
{
	public CooldownIceToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Fades four ice cooldown images. The alpha is written into the first image's color, and that
	/// whole color, RGB included, is then copied to the other three, so they take the first image's
	/// RGB. All four images must exist under "HUDGroup".
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			Transform ChildImage = HUD.transform.FindChild("HUD/HUD_Ice_CD_Left");
			Color c = ChildImage.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			ChildImage = HUD.transform.FindChild("HUD/HUD_Ice2_CD_Left");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			ChildImage = HUD.transform.FindChild("HUD/HUD_Ice_CD_Right");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			ChildImage = HUD.transform.FindChild("HUD/HUD_Ice2_CD_Right");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;
		}
	}
}


public class CooldownLightningToolTip : ToolTipDemo
{
	public CooldownLightningToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Same pattern as the ice fade: the left image's color, with the new alpha, is copied to the
	/// right image.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			Transform ChildImage = HUD.transform.FindChild("HUD/HUD_Lightning_CD_Left");
			Color c = ChildImage.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			ChildImage = HUD.transform.FindChild("HUD/HUD_Lightning_CD_Right");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;
		}
	}
}


public class CooldownFireToolTip : ToolTipDemo
{
	public CooldownFireToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Same pattern: the left fire image's color, with the new alpha, is also given to the right
	/// image.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject HUD = GameObject.Find("HUDGroup");
		if (HUD != null)
		{
			Transform ChildImage = HUD.transform.FindChild("HUD/HUD_Fire_CD_Left");
			Color c = ChildImage.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			ChildImage = HUD.transform.FindChild("HUD/HUD_Fire_CD_Right");
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;
		}
	}
}


public class CooldownVibrateTip : ToolTipDemo
{
	public CooldownVibrateTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	public override void Activate()
	{
		base.Activate();

		// The vibration follows the profile setting. The sound below plays either way.
		if ( ProfileManager.PlayerProfile.GetVibrateEnabled() )
		{
			Handheld.Vibrate();
		}
		// Plays the HUD_Spell_Fail effect with 0.25f on each activation of this tip.
		AudioManager.PlayEffect( AudioManager.eAudioID.HUD_Spell_Fail, 0.25f, false, true );
	}
}


public class WelcomeEndToolTip : ToolTipDemo
{
	public WelcomeEndToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// After the base deactivation, ToolTipManager.NotifyExitClicked is called. This happens on
	/// every deactivation, whatever advance is set to.
	/// </summary>
	public override void Deactivate( bool advance=false )
	{
		base.Deactivate( advance );

		// once we are finished with the demos, open the tutorial pane
		ToolTipManager.NotifyExitClicked();
	}
}


public class SpellforgeButtonToolTip : ToolTipDemo
{
	public SpellforgeButtonToolTip( ToolTipManager.eToolTipIndex tooltip_index, string title, string description, 
				float x, float y, float timeout=-1.0f, 
				ToolTipManager.eToolTipIndex next_tooltip=ToolTipManager.eToolTipIndex.Count )
	: base( tooltip_index, title, true, description, x, y, timeout, next_tooltip )
	{}

	/// <summary>
	/// Fades the Spellforge menu button and its "Image", "Text" and "frame" children. Each keeps
	/// its own RGB and only its alpha changes. A missing "UIManager" skips the fade, but the button
	/// and its three children must exist.
	/// </summary>
	public override void SetAlpha( float alpha )
	{
		GameObject uiManager = GameObject.Find("UIManager");
		if ( uiManager != null )
		{
			Transform ChildImage = uiManager.transform.FindChild("MainMenuGroup/MainMenuContent/ButtonSpellforge");
			Color c = ChildImage.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage.GetComponent<UnityEngine.UI.Image>().color = c;

			Transform ChildImage2 = ChildImage.FindChild("Image");
			c = ChildImage2.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage2.GetComponent<UnityEngine.UI.Image>().color = c;

			Transform ChildImage3 = ChildImage.FindChild("Text");
			c = ChildImage3.GetComponent<UnityEngine.UI.Text>().color;
			c.a = alpha;
			ChildImage3.GetComponent<UnityEngine.UI.Text>().color = c;

			Transform ChildImage4 = ChildImage.FindChild("frame");
			c = ChildImage4.GetComponent<UnityEngine.UI.Image>().color;
			c.a = alpha;
			ChildImage4.GetComponent<UnityEngine.UI.Image>().color = c;
		}
	}
}
