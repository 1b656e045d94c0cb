/*
 * Plays music and sound effects through pooled Unity AudioSource objects, looked up by an eAudioID
 * value. Initialize fills a registry that maps each id to a resource path and a pitch spread.
 * Music, menu, HUD and coin clips are loaded at once; creature clips are left for
 * LoadCreatureAudio to queue and for LevelLoadAudio to load, one per call. PlayEffect and
 * UpdateMusicTrack take a pooled request, start it playing and store it in an active table under a
 * fresh integer id, which callers then pass to StopEffect, UpdateEffectVolume and IsPlaying.
 * FixedUpdate must run each step: it switches or restarts the music, advances fades and returns
 * finished requests to the free list.
 */
using UnityEngine;
using System.Collections.Generic;

// NOTE: AudioManager must reside in the global namespace for ScriptFunction to find
public class AudioManager
{
    // Registers the audio file with the resource path and pitch offset when played
    public class RegisteredAudioSource
    {
        /// <summary>
        /// Path passed to Resources.Load. It is kept so that a clip not loaded at registration can
        /// be loaded later by LevelLoadAudio.
        /// </summary>
        public string mAudioSourceName;
        /// <summary>
        /// Null until loaded. The constructor sets it only when force_load is true; otherwise
        /// LevelLoadAudio sets it. A null clip is still handed to a request, and FixedUpdate
        /// recycles that request on its next pass because the source has no clip.
        /// </summary>
        public AudioClip mAudioClip;
        /// <summary>
        /// Half-width of the random pitch range applied by CreateAudioRequest. With 0 the sound
        /// always plays at pitch 1; with 0.05 it plays at a pitch between 0.95 and 1.05.
        /// </summary>
        public float mPitchOffset;

        /// <summary>
        /// Registers itself as a side effect: Initialize discards the new object, and the
        /// constructor adds it to the static mAudioDictionary. That dictionary must exist first,
        /// and each audio_id may be registered only once, since Dictionary.Add throws on a
        /// duplicate key. When force_load yields no clip, the constructor returns before adding, so
        /// the id stays unregistered and PlayEffect returns -1 for it. Each constructor that
        /// reaches its end assigns a new, empty mFreeList.
        /// </summary>
        public RegisteredAudioSource(eAudioID audio_id, string audio_source_name, float pitch_offset = 0.0f, bool force_load = false)
        {
            mPitchOffset = pitch_offset;
            mAudioSourceName = audio_source_name;
            if (force_load)
            {
                // The as cast turns both a missing asset and an asset of another type into null,
                // which the check below catches.
                mAudioClip = Resources.Load(audio_source_name) as AudioClip;
                if (mAudioClip == null)
                {
                    return;
                }

                Object.DontDestroyOnLoad(mAudioClip);
            }

            mAudioDictionary.Add(audio_id, this);
            mFreeList = new Stack<AudioRequest>();
        }
    }

    // Contains the state of an active sound
    public class AudioRequest
    {
        /// <summary>
        /// Id handed back to callers and used as the key in mActiveAudioList. It is -1 until
        /// CreateAudioRequest assigns the next mAudioRequestID. A reused request gets a new id each
        /// time, so an old id held by a caller no longer finds it.
        /// </summary>
        public int mRequestID;
        /// <summary>
        /// Registry id of the sound. PlayEffect compares it to find duplicates, and
        /// UpdateMusicTrack uses it to tell menu music from gameplay music.
        /// </summary>
        public eAudioID mAudioID;
        /// <summary>
        /// Created together with its AudioSource only when the free list is empty. It is kept when
        /// the request is recycled, so the pool reuses both objects.
        /// </summary>
        public GameObject mAudioGameObject;
        public AudioSource mAudioSource;
        /// <summary>
        /// Volume the request started with, already scaled by SoundFXVolume or MusicVolume.
        /// StopEffect fades from this value. UpdateEffectVolume changes only the source volume and
        /// leaves this field as it was.
        /// </summary>
        public float mVolume;

        // Fade Out
        public bool mIsFading;
        /// <summary>
        /// Starting volume of a fade, copied from mVolume by StopEffect while mIsFading is set. It
        /// is -1 while the request is not fading.
        /// </summary>
        public float mFadeVolume;
        /// <summary>
        /// Seconds left in the fade, set to kFadeTime by StopEffect and counted down by
        /// FixedUpdate. It is -1 while the request is not fading.
        /// </summary>
        public float mFadeDuration;

        /// <summary>
        /// A new request starts with id -1, the same value PlayEffect returns when it plays
        /// nothing.
        /// </summary>
        public AudioRequest()
        {
            mRequestID = -1;
        }

    }

    /// <summary>
    /// Last id issued. CreateAudioRequest pre-increments it, so the first request gets 1 and no
    /// issued id is 0 or -1.
    /// </summary>
    public static int mAudioRequestID = 0;

    /// <summary>
    /// Which kind of music UpdateMusicTrack should be playing. PlayMenuMusic and PlayGameplayMusic
    /// only flip this flag; the track changes on the next FixedUpdate.
    /// </summary>
    public static bool mMusicIsMenu = true;
    /// <summary>
    /// Last track chosen. Because it starts at Music_Menu2 with mMusicIsMenu true, the first
    /// UpdateMusicTrack call picks Music_Menu1.
    /// </summary>
    public static eAudioID mMusicAudioID = eAudioID.Music_Menu2;

    /// <summary>
    /// Scales the profile effects volume: a profile value of 1 and a requested volume of 1 play at
    /// 0.2.
    /// </summary>
    public static float kSoundFXVolumeScalar = 0.2f;
    /// <summary>
    /// Scales the profile music volume: a profile value of 0.8 gives a music volume of 0.4.
    /// </summary>
    public static float kMusicVolumeScalar = 0.5f;
    /// <summary>
    /// Read from the profile on every access. Sounds started later get the new value, but a playing
    /// track picks it up only through UpdateMusicVolume.
    /// </summary>
    public static float MusicVolume
    {
        get { return (ProfileManager.PlayerProfile.GetMusicVolume() * kMusicVolumeScalar); }
    }
    /// <summary>
    /// Applied by PlayEffect and UpdateEffectVolume on top of the volume the caller passes, so
    /// callers pass unscaled volumes.
    /// </summary>
    public static float SoundFXVolume
    {
        get { return (ProfileManager.PlayerProfile.GetEffectsVolume() * kSoundFXVolumeScalar); }
    }

    /// <summary>
    /// Length in seconds of the fade started by StopEffect. FixedUpdate also divides the remaining
    /// fade time by it to get the volume fraction.
    /// </summary>
    public const float kFadeTime = 0.75f;

    /// <summary>
    /// Every playable id and its clip. It is null until Initialize runs, and Initialize's null
    /// check on it makes its body run only once.
    /// </summary>
    public static Dictionary<eAudioID, RegisteredAudioSource> mAudioDictionary;
    /// <summary>
    /// Requests that are playing or fading, keyed by request id. Entries are removed only in
    /// FixedUpdate, which recycles them.
    /// </summary>
    public static Dictionary<int, AudioRequest> mActiveAudioList;

    /// <summary>
    /// Creature types already accepted by LoadCreatureAudio. Nothing in this class removes entries.
    /// </summary>
    public static List<GameManager.eCreatureType> mCreatureAudioList;
	/// <summary>
	/// Ids waiting for their clip to load. LevelLoadAudio takes them from the front.
	/// </summary>
	public static List<eAudioID> mLoadAudioList;

    /// <summary>
    /// Request of the current music track, or null. FixedUpdate clears it when that request is
    /// recycled, and UpdateMusicTrack drops it when switching between menu and gameplay music.
    /// </summary>
    public static AudioRequest mMusicAudioRequest = null;

    /// <summary>
    /// Pool of idle requests whose GameObjects and AudioSources are reused. The
    /// RegisteredAudioSource constructor creates it, so it is null until Initialize registers a
    /// source, and CreateAudioRequest needs it to exist.
    /// </summary>
    public static Stack<AudioRequest> mFreeList = null;

    /// <summary>
    /// Takes a pooled request or builds a new GameObject with an AudioSource, resets every
    /// per-sound field and starts playback at once. It does not add the request to
    /// mActiveAudioList; PlayEffect and UpdateMusicTrack do that. A request left out of that table
    /// is never faded, stopped or recycled by FixedUpdate.
    /// </summary>
    public static AudioRequest CreateAudioRequest(eAudioID audio_id, AudioClip audio_clip, float volume = 1.0f, bool looping = false, float pitch_offset = 0.0f)
    {
        AudioRequest audio_request;
        if (mFreeList.Count > 0)
        {
            // The pool is a stack, so the most recently recycled request is reused first.
            audio_request = mFreeList.Pop();
        }
        else
        {
            audio_request = new AudioRequest();
            audio_request.mAudioGameObject = new GameObject();

            audio_request.mAudioGameObject.AddComponent<AudioSource>();
            audio_request.mAudioSource = audio_request.mAudioGameObject.GetComponent<AudioSource>();
            // DontDestroyOnLoad keeps the pooled object alive across scene loads, so requests in
            // the pool and the active table stay usable after a scene change.
            Object.DontDestroyOnLoad(audio_request.mAudioGameObject);
        }

        // Even a reused request gets a new id here, so when the caller adds it to mActiveAudioList
        // the key cannot match one still in the table.
        audio_request.mRequestID = ++mAudioRequestID;
        audio_request.mAudioID = audio_id;
        audio_request.mAudioSource.clip = audio_clip;
        audio_request.mAudioSource.volume = volume;
        audio_request.mAudioSource.loop = looping;
        audio_request.mVolume = volume;

        // Reset so that a recycled request that ended during a fade does not start out faded.
        audio_request.mIsFading = false;
        audio_request.mFadeVolume = -1.0f;
        audio_request.mFadeDuration = -1.0f;

        // Pitch is reset first because a pooled source keeps the pitch of its last sound.
        audio_request.mAudioSource.pitch = 1.0f;
        if (pitch_offset != 0.0f)
        {
            // Picks uniformly between 1 - offset and 1 + offset. With offset 0.05 and a random
            // value of 0.25, pitch = 1 - 0.05 + 0.1 * 0.25 = 0.975.
            audio_request.mAudioSource.pitch = 1.0f - pitch_offset + (2.0f * pitch_offset) * Random.Range(0.0f, 1.0f);
        }
        audio_request.mAudioSource.Play();
        return (audio_request);
    }

    /// <summary>
    /// Clears the clip and returns the request to the pool; its GameObject stays alive for reuse.
    /// In this class only FixedUpdate calls it, after removing the id from mActiveAudioList, so a
    /// pooled request is not also active.
    /// </summary>
    public static void RecycleAudioRequest(AudioRequest audio_request)
    {
        // Make sure the clip is not referenced any more.
        audio_request.mAudioSource.clip = null;
        mFreeList.Push(audio_request);
    }

    /// <summary>
    /// Builds the collections and the whole registry on the first call and does nothing on later
    /// calls. It must run before PlayEffect, LoadCreatureAudio, the music methods or FixedUpdate,
    /// since they use these collections without a null check. Any id not registered below makes
    /// PlayEffect return -1.
    /// </summary>
    public static void Initialize()
    {
        if (mAudioDictionary == null)
        {
            mAudioDictionary = new Dictionary<eAudioID, RegisteredAudioSource>();
            mActiveAudioList = new Dictionary<int, AudioRequest>();
            mCreatureAudioList = new List<GameManager.eCreatureType>();
            mLoadAudioList = new List<eAudioID>();

            // Music
            new RegisteredAudioSource(eAudioID.Music_Menu1, "Audio/Music/Deserted-Streets", 0, true);
            // These music registrations force-load with pitch offset 0, so UpdateMusicTrack can
            // play their clips without a loading step.
            new RegisteredAudioSource(eAudioID.Music_Menu2, "Audio/Music/Too-Quiet", 0, true);
            new RegisteredAudioSource(eAudioID.Music_Gameplay1, "Audio/Music/Ominous-Pursuit", 0, true);
            new RegisteredAudioSource(eAudioID.Music_Gameplay2, "Audio/Music/Monsters-Underground", 0, true);

            // Front End
            new RegisteredAudioSource(eAudioID.FE_Realm_Portal, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellShield01", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Screen_Change, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell09", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Spell_Select, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell18", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Spell_Requirements, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellCharm", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Spell_Purchase, "Audio/SoundFX_Magic/Magic_Spells/Magic_Appear02", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Spell_Cancel, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellHeal01", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Game_Begin, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell08", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Mission_Success, "Audio/SoundFX_Magic/Magic_Hits/Magic_SpellImpact10", 0, true);
            new RegisteredAudioSource(eAudioID.FE_Mission_Fail, "Audio/SoundFX_Magic/Magic_Hits/DarkMagic_SpellImpact03", 0, true);

            // Gameplay
            new RegisteredAudioSource(eAudioID.HUD_Start, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell14", 0, true);
            new RegisteredAudioSource(eAudioID.HUD_Charge_Ice, "Audio/SoundFX_Magic/Magic_Ambience/Magic_CrystalEnergyLoop01", 0, true);
            new RegisteredAudioSource(eAudioID.HUD_Charge_Lightning, "Audio/SoundFX_Magic/Magic_Ambience/Magic_ElectricEnergyLoop01", 0, true);
            new RegisteredAudioSource(eAudioID.HUD_Charge_Fire, "Audio/SoundFX_Magic/Magic_Ambience/Magic_FireLoop03", 0, true);

            // Spell and impact sounds use a 0.05 offset, so repeated casts vary in pitch by up to
            // five percent either way.
            new RegisteredAudioSource(eAudioID.HUD_Spell_Snowball, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell19", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_IceLance, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell12", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_IceBomb, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellTornado03", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_FrostSurge, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellTornado01", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_LightningArc, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellReflect01", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_LightningStrike, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell07", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_LightningBall, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell06", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_LightningStorm, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell17", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_FireBall, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellFire01", 0.05f, true);
            // FireBolt uses the same resource path as FireBall, but each id still has its own
            // registry entry and pitch offset.
            new RegisteredAudioSource(eAudioID.HUD_Spell_FireBolt, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellFire01", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_FireStorm, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellPhoenix01", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_FireMeteor, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellFire02", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_Haste, "Audio/SoundFX_Magic/Magic_Spells/Magic_Appear03", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_Projection, "Audio/SoundFX_Magic/Magic_Spells/Magic_Spell08", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Spell_LastStand, "Audio/SoundFX_Magic/Magic_Spells/Magic_SpellResurrect01", 0.05f, true);
            // Spell failure is force-loaded like the other HUD sounds but uses offset 0, so it
            // always plays at pitch 1.
            new RegisteredAudioSource(eAudioID.HUD_Spell_Fail, "Audio/SoundFX_Magic/Magic_Hits/DarkMagic_SpellImpact09", 0, true);

            new RegisteredAudioSource(eAudioID.HUD_Impact_None, "Audio/SoundFX_Magic/Magic_Hits/Magic_Poof01", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Impact_Ice, "Audio/SoundFX_Magic/Magic_Hits/Magic_SpellImpact02", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Impact_Lightning, "Audio/SoundFX_Magic/Magic_Hits/Magic_SpellImpact05", 0.05f, true);
            new RegisteredAudioSource(eAudioID.HUD_Impact_Fire, "Audio/SoundFX_Magic/Magic_Hits/Magic_SpellImpact29", 0.05f, true);

            // Creature Audio...
            new RegisteredAudioSource(eAudioID.Dragon_Flap, "Audio/dragon-wing-flap-big-03", 0.05f);
            // From here on, creature sounds pass no force_load. They are registered with a null
            // clip and produce no sound until LoadCreatureAudio queues them and LevelLoadAudio
            // loads them.
            new RegisteredAudioSource(eAudioID.Monster_Flap, "Audio/monster-wing-flap-04-fast", 0.05f);
            // Bird_Flap uses the same resource path as Monster_Flap.
            new RegisteredAudioSource(eAudioID.Bird_Flap, "Audio/monster-wing-flap-04-fast", 0.05f);
            new RegisteredAudioSource(eAudioID.Bee_Idle, "Audio/insect-bumble-bee-large", 0.05f);

            // Rat
            new RegisteredAudioSource(eAudioID.Rat_Taunt, "Audio/Rat_Taunt", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_Attack1, "Audio/Rat_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_Attack2, "Audio/Rat_Attack2", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_GetHit1, "Audio/Rat_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_GetHit2, "Audio/Rat_GetHit2", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_Die1, "Audio/Rat_Die1", 0.05f);
            new RegisteredAudioSource(eAudioID.Rat_Die2, "Audio/Rat_Die2", 0.05f);

            // Wolf
            new RegisteredAudioSource(eAudioID.Wolf_Idle1, "Audio/Wolf_Idle1", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Idle2, "Audio/Wolf_Idle2", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Taunt, "Audio/Wolf_Howl", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Attack1, "Audio/Wolf_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Attack2, "Audio/Wolf_Attack2", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Attack3, "Audio/Wolf_Attack3", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_GetHit1, "Audio/Wolf_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_GetHit2, "Audio/Wolf_GetHit2", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Die1, "Audio/Wolf_Die1", 0.05f);
            new RegisteredAudioSource(eAudioID.Wolf_Die2, "Audio/Wolf_Die2", 0.05f);

            // Bear
            new RegisteredAudioSource(eAudioID.Bear_Idle1, "Audio/Bear_Idle1", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Idle2, "Audio/Bear_Idle2", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Idle3, "Audio/Bear_Idle3", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Taunt1, "Audio/Bear_Taunt1", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Taunt2, "Audio/Bear_Taunt2", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Attack1, "Audio/Bear_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Attack2, "Audio/Bear_Attack2", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Attack3, "Audio/Bear_Attack3", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_GetHit1, "Audio/Bear_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_GetHit2, "Audio/Bear_GetHit2", 0.05f);
            new RegisteredAudioSource(eAudioID.Bear_Die1, "Audio/Bear_Die1", 0.05f);

            // Fox
            new RegisteredAudioSource(eAudioID.Fox_Attack1, "Audio/Fox_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_Attack2, "Audio/Fox_Attack2", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_Attack3, "Audio/Fox_Attack3", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_GetHit1, "Audio/Fox_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_GetHit2, "Audio/Fox_GetHit2", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_GetHit3, "Audio/Fox_GetHit3", 0.05f);
            new RegisteredAudioSource(eAudioID.Fox_GetHit4, "Audio/Fox_GetHit4", 0.05f);

            // Lion
            new RegisteredAudioSource(eAudioID.Lion_Idle1, "Audio/Lion_Idle1", 0.05f);
            new RegisteredAudioSource(eAudioID.Lion_Idle2, "Audio/Lion_Idle2", 0.05f);
            new RegisteredAudioSource(eAudioID.Lion_Taunt1, "Audio/Lion_Taunt1", 0.05f);
            new RegisteredAudioSource(eAudioID.Lion_Attack1, "Audio/Lion_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Lion_GetHit1, "Audio/Lion_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Lion_Die1, "Audio/Lion_Die1", 0.05f);

            // Stag
            new RegisteredAudioSource(eAudioID.Stag_Attack1, "Audio/Stag_Attack1", 0.05f);
            new RegisteredAudioSource(eAudioID.Stag_Attack2, "Audio/Stag_Attack2", 0.05f);
            new RegisteredAudioSource(eAudioID.Stag_GetHit1, "Audio/Stag_GetHit1", 0.05f);
            new RegisteredAudioSource(eAudioID.Stag_GetHit2, "Audio/Stag_GetHit2", 0.05f);

            // Crow
            new RegisteredAudioSource(eAudioID.Crow1, "Audio/Crow1", 0.05f);
            new RegisteredAudioSource(eAudioID.Crow2, "Audio/Crow2", 0.05f);
            new RegisteredAudioSource(eAudioID.Crow3, "Audio/Crow3", 0.05f);
            new RegisteredAudioSource(eAudioID.Crow_Die1, "Audio/Crow_Die1", 0.05f);
            new RegisteredAudioSource(eAudioID.Crow_Die2, "Audio/Crow_Die2", 0.05f);
            new RegisteredAudioSource(eAudioID.Crow_Die3, "Audio/Crow_Die3", 0.05f);

            // Eagle
            new RegisteredAudioSource(eAudioID.Eagle1, "Audio/Eagle1", 0.05f);
            new RegisteredAudioSource(eAudioID.Eagle2, "Audio/Eagle2", 0.05f);
            new RegisteredAudioSource(eAudioID.Eagle3, "Audio/Eagle3", 0.05f);
            new RegisteredAudioSource(eAudioID.Eagle4, "Audio/Eagle4", 0.05f);
            new RegisteredAudioSource(eAudioID.Eagle5, "Audio/Eagle5", 0.05f);
            new RegisteredAudioSource(eAudioID.Eagle_Die1, "Audio/Eagle_Die1", 0.05f);

            // Boss Creatures
            // Owl
            new RegisteredAudioSource(eAudioID.Owl1, "Audio/Owl1", 0.05f);

            // Dragon
            new RegisteredAudioSource(eAudioID.Dragon_Idle1, "Audio/SoundFX_Dragon/dragon_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Idle2, "Audio/SoundFX_Dragon/dragon_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Idle3, "Audio/SoundFX_Dragon/dragon_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Idle4, "Audio/SoundFX_Dragon/dragon_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Taunt1, "Audio/SoundFX_Dragon/dragon_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Taunt2, "Audio/SoundFX_Dragon/dragon_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Taunt3, "Audio/SoundFX_Dragon/dragon_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Taunt4, "Audio/SoundFX_Dragon/dragon_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Attack1, "Audio/SoundFX_Dragon/dragon_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Attack2, "Audio/SoundFX_Dragon/dragon_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Attack3, "Audio/SoundFX_Dragon/dragon_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Attack4, "Audio/SoundFX_Dragon/dragon_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_GetHit1, "Audio/SoundFX_Dragon/dragon_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_GetHit2, "Audio/SoundFX_Dragon/dragon_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_GetHit3, "Audio/SoundFX_Dragon/dragon_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_GetHit4, "Audio/SoundFX_Dragon/dragon_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Die1, "Audio/SoundFX_Dragon/dragon_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Die2, "Audio/SoundFX_Dragon/dragon_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Die3, "Audio/SoundFX_Dragon/dragon_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Dragon_Die4, "Audio/SoundFX_Dragon/dragon_die_04", 0.05f);

            // Bug
            new RegisteredAudioSource(eAudioID.Bug_Idle1, "Audio/SoundFX_Bug/bug_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Idle2, "Audio/SoundFX_Bug/bug_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Idle3, "Audio/SoundFX_Bug/bug_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Idle4, "Audio/SoundFX_Bug/bug_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Taunt1, "Audio/SoundFX_Bug/bug_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Taunt2, "Audio/SoundFX_Bug/bug_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Taunt3, "Audio/SoundFX_Bug/bug_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Taunt4, "Audio/SoundFX_Bug/bug_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Attack1, "Audio/SoundFX_Bug/bug_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Attack2, "Audio/SoundFX_Bug/bug_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Attack3, "Audio/SoundFX_Bug/bug_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Attack4, "Audio/SoundFX_Bug/bug_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_GetHit1, "Audio/SoundFX_Bug/bug_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_GetHit2, "Audio/SoundFX_Bug/bug_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_GetHit3, "Audio/SoundFX_Bug/bug_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_GetHit4, "Audio/SoundFX_Bug/bug_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Die1, "Audio/SoundFX_Bug/bug_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Die2, "Audio/SoundFX_Bug/bug_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Die3, "Audio/SoundFX_Bug/bug_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Bug_Die4, "Audio/SoundFX_Bug/bug_die_04", 0.05f);

            // Ancient Bird
            new RegisteredAudioSource(eAudioID.AncientBird_Idle1, "Audio/SoundFX_AncientBird/ancient-bird_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Idle2, "Audio/SoundFX_AncientBird/ancient-bird_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Idle3, "Audio/SoundFX_AncientBird/ancient-bird_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Idle4, "Audio/SoundFX_AncientBird/ancient-bird_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Taunt1, "Audio/SoundFX_AncientBird/ancient-bird_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Taunt2, "Audio/SoundFX_AncientBird/ancient-bird_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Taunt3, "Audio/SoundFX_AncientBird/ancient-bird_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Taunt4, "Audio/SoundFX_AncientBird/ancient-bird_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Attack1, "Audio/SoundFX_AncientBird/ancient-bird_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Attack2, "Audio/SoundFX_AncientBird/ancient-bird_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Attack3, "Audio/SoundFX_AncientBird/ancient-bird_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Attack4, "Audio/SoundFX_AncientBird/ancient-bird_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_GetHit1, "Audio/SoundFX_AncientBird/ancient-bird_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_GetHit2, "Audio/SoundFX_AncientBird/ancient-bird_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_GetHit3, "Audio/SoundFX_AncientBird/ancient-bird_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_GetHit4, "Audio/SoundFX_AncientBird/ancient-bird_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Die1, "Audio/SoundFX_AncientBird/ancient-bird_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Die2, "Audio/SoundFX_AncientBird/ancient-bird_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Die3, "Audio/SoundFX_AncientBird/ancient-bird_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.AncientBird_Die4, "Audio/SoundFX_AncientBird/ancient-bird_die_04", 0.05f);

            // Fungoid
            new RegisteredAudioSource(eAudioID.Fungoid_Taunt1, "Audio/fungoid_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Fungoid_Taunt2, "Audio/fungoid_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Fungoid_Taunt3, "Audio/fungoid_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Fungoid_Taunt4, "Audio/fungoid_tense_04", 0.05f);

            // Pteranodon
            new RegisteredAudioSource(eAudioID.Pteranodon_GetHit1, "Audio/pteranodon_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Pteranodon_GetHit2, "Audio/pteranodon_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Pteranodon_GetHit3, "Audio/pteranodon_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Pteranodon_GetHit4, "Audio/pteranodon_hurt_04", 0.05f);

            // Goblin
            new RegisteredAudioSource(eAudioID.Goblin_Idle1, "Audio/SoundFX_Goblin/raging_goblin_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Idle2, "Audio/SoundFX_Goblin/raging_goblin_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Idle3, "Audio/SoundFX_Goblin/raging_goblin_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Idle4, "Audio/SoundFX_Goblin/raging_goblin_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Taunt1, "Audio/SoundFX_Goblin/raging_goblin_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Taunt2, "Audio/SoundFX_Goblin/raging_goblin_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Taunt3, "Audio/SoundFX_Goblin/raging_goblin_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Taunt4, "Audio/SoundFX_Goblin/raging_goblin_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Attack1, "Audio/SoundFX_Goblin/raging_goblin_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Attack2, "Audio/SoundFX_Goblin/raging_goblin_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Attack3, "Audio/SoundFX_Goblin/raging_goblin_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Attack4, "Audio/SoundFX_Goblin/raging_goblin_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_GetHit1, "Audio/SoundFX_Goblin/raging_goblin_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_GetHit2, "Audio/SoundFX_Goblin/raging_goblin_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_GetHit3, "Audio/SoundFX_Goblin/raging_goblin_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_GetHit4, "Audio/SoundFX_Goblin/raging_goblin_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Die1, "Audio/SoundFX_Goblin/raging_goblin_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Die2, "Audio/SoundFX_Goblin/raging_goblin_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Die3, "Audio/SoundFX_Goblin/raging_goblin_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Goblin_Die4, "Audio/SoundFX_Goblin/raging_goblin_die_04", 0.05f);

            // Orc
            new RegisteredAudioSource(eAudioID.Orc_Idle1, "Audio/SoundFX_Orc/orc_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Idle2, "Audio/SoundFX_Orc/orc_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Idle3, "Audio/SoundFX_Orc/orc_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Idle4, "Audio/SoundFX_Orc/orc_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Taunt1, "Audio/SoundFX_Orc/orc_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Taunt2, "Audio/SoundFX_Orc/orc_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Taunt3, "Audio/SoundFX_Orc/orc_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Taunt4, "Audio/SoundFX_Orc/orc_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Attack1, "Audio/SoundFX_Orc/orc_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Attack2, "Audio/SoundFX_Orc/orc_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Attack3, "Audio/SoundFX_Orc/orc_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Attack4, "Audio/SoundFX_Orc/orc_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_GetHit1, "Audio/SoundFX_Orc/orc_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_GetHit2, "Audio/SoundFX_Orc/orc_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_GetHit3, "Audio/SoundFX_Orc/orc_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_GetHit4, "Audio/SoundFX_Orc/orc_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Die1, "Audio/SoundFX_Orc/orc_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Die2, "Audio/SoundFX_Orc/orc_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Die3, "Audio/SoundFX_Orc/orc_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Orc_Die4, "Audio/SoundFX_Orc/orc_die_04", 0.05f);

            // Beast
            new RegisteredAudioSource(eAudioID.Beast_Idle1, "Audio/SoundFX_Beast/beast_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Idle2, "Audio/SoundFX_Beast/beast_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Idle3, "Audio/SoundFX_Beast/beast_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Idle4, "Audio/SoundFX_Beast/beast_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Taunt1, "Audio/SoundFX_Beast/beast_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Taunt2, "Audio/SoundFX_Beast/beast_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Taunt3, "Audio/SoundFX_Beast/beast_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Taunt4, "Audio/SoundFX_Beast/beast_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Attack1, "Audio/SoundFX_Beast/beast_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Attack2, "Audio/SoundFX_Beast/beast_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Attack3, "Audio/SoundFX_Beast/beast_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Attack4, "Audio/SoundFX_Beast/beast_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_GetHit1, "Audio/SoundFX_Beast/beast_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_GetHit2, "Audio/SoundFX_Beast/beast_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_GetHit3, "Audio/SoundFX_Beast/beast_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_GetHit4, "Audio/SoundFX_Beast/beast_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Die1, "Audio/SoundFX_Beast/beast_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Die2, "Audio/SoundFX_Beast/beast_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Die3, "Audio/SoundFX_Beast/beast_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Beast_Die4, "Audio/SoundFX_Beast/beast_die_04", 0.05f);

            // WaterGiant
            new RegisteredAudioSource(eAudioID.WaterGiant_Idle1, "Audio/SoundFX_WaterGiant/water-giant_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Idle2, "Audio/SoundFX_WaterGiant/water-giant_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Idle3, "Audio/SoundFX_WaterGiant/water-giant_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Idle4, "Audio/SoundFX_WaterGiant/water-giant_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Taunt1, "Audio/SoundFX_WaterGiant/water-giant_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Taunt2, "Audio/SoundFX_WaterGiant/water-giant_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Taunt3, "Audio/SoundFX_WaterGiant/water-giant_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Taunt4, "Audio/SoundFX_WaterGiant/water-giant_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Attack1, "Audio/SoundFX_WaterGiant/water-giant_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Attack2, "Audio/SoundFX_WaterGiant/water-giant_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Attack3, "Audio/SoundFX_WaterGiant/water-giant_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Attack4, "Audio/SoundFX_WaterGiant/water-giant_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_GetHit1, "Audio/SoundFX_WaterGiant/water-giant_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_GetHit2, "Audio/SoundFX_WaterGiant/water-giant_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_GetHit3, "Audio/SoundFX_WaterGiant/water-giant_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_GetHit4, "Audio/SoundFX_WaterGiant/water-giant_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Die1, "Audio/SoundFX_WaterGiant/water-giant_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Die2, "Audio/SoundFX_WaterGiant/water-giant_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Die3, "Audio/SoundFX_WaterGiant/water-giant_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.WaterGiant_Die4, "Audio/SoundFX_WaterGiant/water-giant_die_04", 0.05f);

            // Lizard
            new RegisteredAudioSource(eAudioID.Lizard_Idle1, "Audio/SoundFX_LizardMan/lizard_man_calm_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Idle2, "Audio/SoundFX_LizardMan/lizard_man_calm_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Idle3, "Audio/SoundFX_LizardMan/lizard_man_calm_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Idle4, "Audio/SoundFX_LizardMan/lizard_man_calm_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Taunt1, "Audio/SoundFX_LizardMan/lizard_man_tense_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Taunt2, "Audio/SoundFX_LizardMan/lizard_man_tense_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Taunt3, "Audio/SoundFX_LizardMan/lizard_man_tense_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Taunt4, "Audio/SoundFX_LizardMan/lizard_man_tense_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Attack1, "Audio/SoundFX_LizardMan/lizard_man_attack_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Attack2, "Audio/SoundFX_LizardMan/lizard_man_attack_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Attack3, "Audio/SoundFX_LizardMan/lizard_man_attack_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Attack4, "Audio/SoundFX_LizardMan/lizard_man_attack_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_GetHit1, "Audio/SoundFX_LizardMan/lizard_man_hurt_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_GetHit2, "Audio/SoundFX_LizardMan/lizard_man_hurt_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_GetHit3, "Audio/SoundFX_LizardMan/lizard_man_hurt_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_GetHit4, "Audio/SoundFX_LizardMan/lizard_man_hurt_04", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Die1, "Audio/SoundFX_LizardMan/lizard_man_die_01", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Die2, "Audio/SoundFX_LizardMan/lizard_man_die_02", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Die3, "Audio/SoundFX_LizardMan/lizard_man_die_03", 0.05f);
            new RegisteredAudioSource(eAudioID.Lizard_Die4, "Audio/SoundFX_LizardMan/lizard_man_die_04", 0.05f);

            // Level Audio
            new RegisteredAudioSource(eAudioID.MISC_Gold_Coins, "Audio/gold_coins", 0, true);
        }
    }

    /// <summary>
    /// Returns true as soon as LoadCreatureAudio has accepted the type, even while its clips are
    /// still queued or if they failed to load.
    /// </summary>
    public static bool IsCreatureLoaded(GameManager.eCreatureType creature_type)
    {
        return (mCreatureAudioList.Contains(creature_type));
    }
    /// <summary>
    /// Marks a creature type as loaded and queues each of its ids whose clip is not loaded and not
    /// already queued. A null list returns without marking the type, so the type can be passed
    /// again later; an empty list marks it and queues nothing. Every id in the list must be
    /// registered, because the dictionary indexer throws for an unknown id.
    /// </summary>
    public static void LoadCreatureAudio(GameManager.eCreatureType creature_type, List<eAudioID> creature_audio_list)
    {
        if (mCreatureAudioList.Contains(creature_type) || (creature_audio_list == null))
        {
            return;
        }

        mCreatureAudioList.Add(creature_type);
        foreach (eAudioID audio_id in creature_audio_list)
        {
            RegisteredAudioSource registered_audio_source = mAudioDictionary[audio_id];
            // These checks keep an id shared by two creature types from being queued twice, and
            // skip clips that were force-loaded or already loaded.
            if ((registered_audio_source.mAudioClip == null) && (!mLoadAudioList.Contains(audio_id)))
            {
                mLoadAudioList.Add(audio_id);
            }
        }
    }

    /// <summary>
    /// Number of clips still queued, or 0 before Initialize has created the queue.
    /// </summary>
    public static int GetLevelLoadAudioCount()
    {
        if (mLoadAudioList == null)
        {
            return (0);
        }

        return (mLoadAudioList.Count);
    }

    // NOTE: Prevents known graphical hitches when the screen is displaying a loading type screen
    public static int LevelLoadAudio()
    {
        // Loads at most one queued clip per call and returns how many are left, so a caller keeps
        // calling until it gets 0. With three ids queued, successive calls return 2, 1 and 0, then
        // 0 again. A missing or empty queue returns 0 at once.
        if ((mLoadAudioList == null) ||
            (mLoadAudioList.Count == 0))
        {
            return (0);
        }

        // Taking from the front loads clips in the order LoadCreatureAudio queued them.
        eAudioID audio_id = mLoadAudioList[0];
        mLoadAudioList.RemoveAt(0);

        RegisteredAudioSource registered_audio_source = mAudioDictionary[audio_id];
        if (registered_audio_source.mAudioClip == null)
        {
            // If the load yields null, the clip stays null and the id has already left the queue.
            // It is queued again only if a later LoadCreatureAudio call for a different creature
            // type lists it.
            registered_audio_source.mAudioClip = Resources.Load(registered_audio_source.mAudioSourceName) as AudioClip;
            if (registered_audio_source.mAudioClip != null)
            {
                Object.DontDestroyOnLoad(registered_audio_source.mAudioClip);
            }
        }

        return (mLoadAudioList.Count);
    }
    /// <summary>
    /// Applies the current profile music volume to the playing track, which otherwise keeps the
    /// volume it started with. It does nothing when there is no music request. During a fade, the
    /// next FixedUpdate overwrites this with the faded value.
    /// </summary>
    public static void UpdateMusicVolume()
    {
        if ((mMusicAudioRequest != null) && (mMusicAudioRequest.mAudioSource != null))
        {
            mMusicAudioRequest.mAudioSource.volume = MusicVolume;
        }
    }
    /// <summary>
    /// Called at the start of each FixedUpdate. It returns while a non-fading track of the wanted
    /// kind is playing. A playing track of the wrong kind is sent to fade and the reference
    /// dropped; then, as when nothing is playing, the next track is chosen and started at once, so
    /// the new track overlaps the old fade for up to kFadeTime seconds. Tracks do not loop, so when
    /// one ends the next call starts the other track of the same kind.
    /// </summary>
    public static void UpdateMusicTrack()
    {
        // Let the music fade out if it was playing
        if ((mMusicAudioRequest != null) && (!mMusicAudioRequest.mIsFading) && (mMusicAudioRequest.mAudioSource != null) && (mMusicAudioRequest.mAudioSource.isPlaying))
        {
            // Don't change the audio if what is playing is already right
            bool menu_music_playing = (mMusicAudioRequest.mAudioID == eAudioID.Music_Menu1) || (mMusicAudioRequest.mAudioID == eAudioID.Music_Menu2);
            // Music_Menu1 and Music_Menu2 count as menu music and any other id as gameplay music.
            // Example: a gameplay track is playing and PlayMenuMusic was called, so false differs
            // from true and the gameplay track begins its fade.
            if (menu_music_playing != mMusicIsMenu)
            {
                StopEffect(mMusicAudioRequest.mRequestID);
                // Dropping the reference lets the code below replace it. The fading request stays
                // in mActiveAudioList until FixedUpdate recycles it.
                mMusicAudioRequest = null;
            }
            else
            {
                return;
            }
        }

        // Determine which piece of music to play
        if (mMusicIsMenu)
        {
            // Alternates the two menu tracks. After a gameplay track, the last id matches neither
            // menu id, so the choice falls to the random branch.
            if (mMusicAudioID == eAudioID.Music_Menu1)
            {
                mMusicAudioID = eAudioID.Music_Menu2;
            }
            else if (mMusicAudioID == eAudioID.Music_Menu2)
            {
                mMusicAudioID = eAudioID.Music_Menu1;
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound, so it yields 0 to 99,
                // and values below 50 give an even split.
                mMusicAudioID = Random.Range(0, 100) < 50 ? eAudioID.Music_Menu1 : eAudioID.Music_Menu2;
            }
        }
        else
        {
            // The same alternation for gameplay music: after a menu track, one of the two gameplay
            // tracks is chosen at random.
            if (mMusicAudioID == eAudioID.Music_Gameplay1)
            {
                mMusicAudioID = eAudioID.Music_Gameplay2;
            }
            else if (mMusicAudioID == eAudioID.Music_Gameplay2)
            {
                mMusicAudioID = eAudioID.Music_Gameplay1;
            }
            else
            {
                mMusicAudioID = Random.Range(0, 100) < 50 ? eAudioID.Music_Gameplay1 : eAudioID.Music_Gameplay2;
            }
        }

        // Play the current piece of music
        mMusicAudioRequest = CreateAudioRequest(mMusicAudioID, mAudioDictionary[mMusicAudioID].mAudioClip, MusicVolume);
        // The track plays at the current MusicVolume, pitch 1 and without looping. It goes into
        // mActiveAudioList so that FixedUpdate fades and recycles it like any effect.
        mActiveAudioList.Add(mMusicAudioRequest.mRequestID, mMusicAudioRequest);
    }

    /// <summary>
    /// Only sets the flag. On the next FixedUpdate a playing gameplay track starts fading and a
    /// menu track begins.
    /// </summary>
    [ScriptFunction("PlayMenuMusic")]
    public static void PlayMenuMusic()
    {
        mMusicIsMenu = true;
    }
    /// <summary>
    /// Only sets the flag. On the next FixedUpdate a playing menu track fades out and a gameplay
    /// track starts, picked at random because the last id was a menu one.
    /// </summary>
    [ScriptFunction("PlayGameplayMusic")]
    public static void PlayGameplayMusic()
    {
        mMusicIsMenu = false;
    }

    /// <summary>
    /// Starts a registered sound and returns its request id, or -1 for None or an unregistered id.
    /// The volume is multiplied by SoundFXVolume, so 0.5 with a profile effects volume of 1 plays
    /// at 0.1. With allow_duplicates false, a playing, non-fading request for the same id is
    /// returned instead. Two callers may then hold one id, and a StopEffect from either stops the
    /// sound for both.
    /// </summary>
    public static int PlayEffect(eAudioID audio_id, float volume = 1.0f, bool looping = false, bool allow_duplicates = true)
    {
        if (audio_id == eAudioID.None)
        {
            return (-1);
        }
        if (mAudioDictionary.ContainsKey(audio_id))
        {
            if (!allow_duplicates)
            {
                foreach (AudioRequest audio_request in mActiveAudioList.Values)
                {
                    // Fading requests are skipped, so a sound being stopped does not block a fresh
                    // copy. The search walks every active request.
                    if ((audio_request.mAudioID == audio_id) && (!audio_request.mIsFading) && (audio_request.mAudioSource.isPlaying))
                    {
                        return (audio_request.mRequestID);
                    }
                }
            }

            // The clip may still be null for a creature sound not yet loaded. The request is
            // created and its id returned anyway, and FixedUpdate recycles it on its next pass.
            float pitch_offset = mAudioDictionary[audio_id].mPitchOffset;
            AudioRequest new_audio_request = CreateAudioRequest(audio_id, mAudioDictionary[audio_id].mAudioClip, volume * SoundFXVolume, looping, pitch_offset);
            // Each id is new, so this Add never meets a duplicate key.
            mActiveAudioList.Add(new_audio_request.mRequestID, new_audio_request);
            return (new_audio_request.mRequestID);
        }

        return (-1);
    }

    /// <summary>
    /// Starts a fade instead of stopping at once. FixedUpdate lowers the volume over kFadeTime,
    /// then stops and recycles the request. Unknown ids, including -1 and ids already recycled, are
    /// ignored, and a second call during a fade does not restart it.
    /// </summary>
    public static void StopEffect(int request_id)
    {
        if (mActiveAudioList.ContainsKey(request_id))
        {
            // Do not want to update the Fade once a stop is requested. It may have already stopped playing
            // by the time the FixedUpdate is pushed. So we'll just check if it has played once the FixedUpdate has called.
            AudioRequest audio_request = mActiveAudioList[request_id];
            if (!audio_request.mIsFading)
            {
                audio_request.mIsFading = true;
                // The fade starts from mVolume, the volume set when the request was created, not
                // from a value later set through UpdateEffectVolume.
                audio_request.mFadeVolume = audio_request.mVolume;
                audio_request.mFadeDuration = kFadeTime;
            }
        }
    }
    /// <summary>
    /// Sets a live sound's volume to new_volume times SoundFXVolume. The call is ignored for
    /// unknown ids, for sounds that are fading (FixedUpdate controls their volume) and for sounds
    /// that have stopped.
    /// </summary>
    public static void UpdateEffectVolume(int request_id, float new_volume)
    {
        if (mActiveAudioList.ContainsKey(request_id))
        {
            // Do not want to update the Fade once a stop is requested. It may have already stopped playing
            // by the time the FixedUpdate is pushed. So we'll just check if it has played once the FixedUpdate has called.
            AudioRequest audio_request = mActiveAudioList[request_id];
            if ((!audio_request.mIsFading) &&
                (audio_request.mAudioSource != null) &&
                (audio_request.mAudioSource.isPlaying))
            {
                audio_request.mAudioSource.volume = new_volume * SoundFXVolume;
            }
        }
    }
    /// <summary>
    /// Returns true only for a known id whose sound is playing and not fading. A sound counts as
    /// finished from the moment StopEffect is called, even though it stays audible during the fade.
    /// </summary>
    public static bool IsPlaying(int request_id)
    {
        // Assume not playing
        bool is_playing = false;
        if (mActiveAudioList.ContainsKey(request_id))
        {
            // The sound is active, if it's fading just assume it's off track
            // otherwise assume it's still playing.
            AudioRequest audio_request = mActiveAudioList[request_id];
            if ((!audio_request.mIsFading) &&
                (audio_request.mAudioSource != null) &&
                (audio_request.mAudioSource.isPlaying))
            {
                is_playing = true;
            }
        }

        return (is_playing);
    }
    /// <summary>
    /// Drives the whole class and must be called every step. Music is updated before
    /// mActiveAudioList is enumerated, because UpdateMusicTrack may add to it and adding during
    /// enumeration throws. Finished requests are only marked inside the loop and removed
    /// afterwards, because removing during enumeration throws too.
    /// </summary>
    public static void FixedUpdate()
    {
        UpdateMusicTrack();

        // Check the state of the sounds then either update them or recycle them
        List<int> mark_for_delete_list = new List<int>();
        foreach (AudioRequest audio_request in mActiveAudioList.Values)
        {
            if (audio_request.mIsFading)
            {
                audio_request.mFadeDuration -= Time.deltaTime;
                if (audio_request.mFadeDuration <= 0.0f)
                {
                    // Stopping here lets the isPlaying check below mark the request in this same
                    // pass.
                    audio_request.mAudioSource.Stop();
                }
                else
                {
                    // Volume falls linearly with the remaining time. Example: with mFadeVolume 0.2
                    // and 0.375 of the 0.75 seconds left, the volume is 0.2 * 0.5 = 0.1.
                    float new_volume = audio_request.mFadeVolume * (audio_request.mFadeDuration / kFadeTime);
                    audio_request.mAudioSource.volume = new_volume;
                }
            }

            // This also catches a request with a null clip, such as a creature sound played before
            // its load, and a one-shot sound that has finished.
            if ((audio_request.mAudioSource.clip == null) ||
                (!audio_request.mAudioSource.isPlaying))
            {
                mark_for_delete_list.Add(audio_request.mRequestID);
            }
        }

        while (mark_for_delete_list.Count > 0)
        {
            int request_id = mark_for_delete_list[0];
            mark_for_delete_list.RemoveAt(0);

            // Every id here was read from the dictionary enumerated above, so the lookup finds it.
            AudioRequest audio_request = mActiveAudioList.ContainsKey(request_id) ? mActiveAudioList[request_id] : null;
            mActiveAudioList.Remove(request_id);

            // Clearing the music reference before recycling stops UpdateMusicTrack from treating a
            // pooled request as the current track. With the reference null, its next call starts a
            // new track.
            if (audio_request == mMusicAudioRequest)
            {
                mMusicAudioRequest = null;
            }

            AudioManager.RecycleAudioRequest(audio_request);
        }
    }

    /// <summary>
    /// Registry ids. None has value 0, means no sound, and makes PlayEffect return -1. Values are
    /// implicit, so inserting an entry renumbers every entry after it.
    /// </summary>
    public enum eAudioID
    {
        None,

        // Music...
        Music_Menu1,
        Music_Menu2,
        Music_Gameplay1,
        Music_Gameplay2,

        // Front End...
        FE_Realm_Portal,
        FE_Screen_Change,
        FE_Spell_Select,
        FE_Spell_Requirements,
        FE_Spell_Purchase,
        FE_Spell_Cancel,
        FE_Game_Begin,
        FE_Mission_Success,
        FE_Mission_Fail,

        // HUD
        HUD_Start,
        HUD_Charge_Ice,
        HUD_Charge_Lightning,
        HUD_Charge_Fire,
        HUD_Spell_Snowball,
        HUD_Spell_IceLance,
        HUD_Spell_IceBomb,
        HUD_Spell_FrostSurge,
        HUD_Spell_LightningArc,
        HUD_Spell_LightningStrike,
        HUD_Spell_LightningBall,
        HUD_Spell_LightningStorm,
        HUD_Spell_FireBall,
        HUD_Spell_FireBolt,
        HUD_Spell_FireStorm,
        HUD_Spell_FireMeteor,
        HUD_Spell_Haste,
        HUD_Spell_Projection,
        HUD_Spell_LastStand,
        HUD_Spell_Fail,

        HUD_Impact_None,
        HUD_Impact_Ice,
        HUD_Impact_Lightning,
        HUD_Impact_Fire,

        // Creature sound
        Dragon_Flap,
        Monster_Flap,
        Bird_Flap,
        Bee_Idle,

        //Rat
        Rat_Taunt,
        Rat_Attack1,
        Rat_Attack2,
        Rat_GetHit1,
        Rat_GetHit2,
        Rat_Die1,
        Rat_Die2,

        // Wolf
        Wolf_Idle1,
        Wolf_Idle2,
        Wolf_Taunt,
        Wolf_Attack1,
        Wolf_Attack2,
        Wolf_Attack3,
        Wolf_GetHit1,
        Wolf_GetHit2,
        Wolf_Die1,
        Wolf_Die2,

        // Bear
        Bear_Idle1,
        Bear_Idle2,
        Bear_Idle3,
        Bear_Taunt1,
        Bear_Taunt2,
        Bear_Attack1,
        Bear_Attack2,
        Bear_Attack3,
        Bear_GetHit1,
        Bear_GetHit2,
        Bear_Die1,

        // Fox
        Fox_Attack1,
        Fox_Attack2,
        Fox_Attack3,
        Fox_GetHit1,
        Fox_GetHit2,
        Fox_GetHit3,
        Fox_GetHit4,

        // Lion
        Lion_Idle1,
        Lion_Idle2,
        Lion_Taunt1,
        Lion_Attack1,
        Lion_GetHit1,
        Lion_Die1,

        // Stag
        Stag_Attack1,
        Stag_Attack2,
        Stag_GetHit1,
        Stag_GetHit2,

        // Crow
        Crow1,
        Crow2,
        Crow3,
        Crow_Die1,
        Crow_Die2,
        Crow_Die3,

        // Eagle
        Eagle1,
        Eagle2,
        Eagle3,
        Eagle4,
        Eagle5,
        Eagle_Die1,

        // Boss Creatures
        // Owl
        Owl1,

        // Dragon
        Dragon_Idle1,
        Dragon_Idle2,
        Dragon_Idle3,
        Dragon_Idle4,
        Dragon_Taunt1,
        Dragon_Taunt2,
        Dragon_Taunt3,
        Dragon_Taunt4,
        Dragon_Attack1,
        Dragon_Attack2,
        Dragon_Attack3,
        Dragon_Attack4,
        Dragon_GetHit1,
        Dragon_GetHit2,
        Dragon_GetHit3,
        Dragon_GetHit4,
        Dragon_Die1,
        Dragon_Die2,
        Dragon_Die3,
        Dragon_Die4,

        // Bug
        Bug_Idle1,
        Bug_Idle2,
        Bug_Idle3,
        Bug_Idle4,
        Bug_Taunt1,
        Bug_Taunt2,
        Bug_Taunt3,
        Bug_Taunt4,
        Bug_Attack1,
        Bug_Attack2,
        Bug_Attack3,
        Bug_Attack4,
        Bug_GetHit1,
        Bug_GetHit2,
        Bug_GetHit3,
        Bug_GetHit4,
        Bug_Die1,
        Bug_Die2,
        Bug_Die3,
        Bug_Die4,

        // Ancient Bird
        AncientBird_Idle1,
        AncientBird_Idle2,
        AncientBird_Idle3,
        AncientBird_Idle4,
        AncientBird_Taunt1,
        AncientBird_Taunt2,
        AncientBird_Taunt3,
        AncientBird_Taunt4,
        AncientBird_Attack1,
        AncientBird_Attack2,
        AncientBird_Attack3,
        AncientBird_Attack4,
        AncientBird_GetHit1,
        AncientBird_GetHit2,
        AncientBird_GetHit3,
        AncientBird_GetHit4,
        AncientBird_Die1,
        AncientBird_Die2,
        AncientBird_Die3,
        AncientBird_Die4,

        // Fungoid
        Fungoid_Taunt1,
        Fungoid_Taunt2,
        Fungoid_Taunt3,
        Fungoid_Taunt4,

        // Pteranodon
        Pteranodon_GetHit1,
        Pteranodon_GetHit2,
        Pteranodon_GetHit3,
        Pteranodon_GetHit4,

        // Goblin
        Goblin_Idle1,
        Goblin_Idle2,
        Goblin_Idle3,
        Goblin_Idle4,
        Goblin_Taunt1,
        Goblin_Taunt2,
        Goblin_Taunt3,
        Goblin_Taunt4,
        Goblin_Attack1,
        Goblin_Attack2,
        Goblin_Attack3,
        Goblin_Attack4,
        Goblin_GetHit1,
        Goblin_GetHit2,
        Goblin_GetHit3,
        Goblin_GetHit4,
        Goblin_Die1,
        Goblin_Die2,
        Goblin_Die3,
        Goblin_Die4,

        // Orc
        Orc_Idle1,
        Orc_Idle2,
        Orc_Idle3,
        Orc_Idle4,
        Orc_Taunt1,
        Orc_Taunt2,
        Orc_Taunt3,
        Orc_Taunt4,
        Orc_Attack1,
        Orc_Attack2,
        Orc_Attack3,
        Orc_Attack4,
        Orc_GetHit1,
        Orc_GetHit2,
        Orc_GetHit3,
        Orc_GetHit4,
        Orc_Die1,
        Orc_Die2,
        Orc_Die3,
        Orc_Die4,

        // Beast
        Beast_Idle1,
        Beast_Idle2,
        Beast_Idle3,
        Beast_Idle4,
        Beast_Taunt1,
        Beast_Taunt2,
        Beast_Taunt3,
        Beast_Taunt4,
        Beast_Attack1,
        Beast_Attack2,
        Beast_Attack3,
        Beast_Attack4,
        Beast_GetHit1,
        Beast_GetHit2,
        Beast_GetHit3,
        Beast_GetHit4,
        Beast_Die1,
        Beast_Die2,
        Beast_Die3,
        Beast_Die4,

        // WaterGiant
        WaterGiant_Idle1,
        WaterGiant_Idle2,
        WaterGiant_Idle3,
        WaterGiant_Idle4,
        WaterGiant_Taunt1,
        WaterGiant_Taunt2,
        WaterGiant_Taunt3,
        WaterGiant_Taunt4,
        WaterGiant_Attack1,
        WaterGiant_Attack2,
        WaterGiant_Attack3,
        WaterGiant_Attack4,
        WaterGiant_GetHit1,
        WaterGiant_GetHit2,
        WaterGiant_GetHit3,
        WaterGiant_GetHit4,
        WaterGiant_Die1,
        WaterGiant_Die2,
        WaterGiant_Die3,
        WaterGiant_Die4,

        // Lizard
        Lizard_Idle1,
        Lizard_Idle2,
        Lizard_Idle3,
        Lizard_Idle4,
        Lizard_Taunt1,
        Lizard_Taunt2,
        Lizard_Taunt3,
        Lizard_Taunt4,
        Lizard_Attack1,
        Lizard_Attack2,
        Lizard_Attack3,
        Lizard_Attack4,
        Lizard_GetHit1,
        Lizard_GetHit2,
        Lizard_GetHit3,
        Lizard_GetHit4,
        Lizard_Die1,
        Lizard_Die2,
        Lizard_Die3,
        Lizard_Die4,

        // Level Audio
        MISC_Gold_Coins,

        /// <summary>
        /// Count is last, so its value equals the number of ids before it, None included. It is not
        /// registered in Initialize.
        /// </summary>
        Count,
    }
}
