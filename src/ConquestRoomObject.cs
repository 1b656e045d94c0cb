/*
 * Registers creature profiles from script calls in a static dictionary keyed by creature type, and
 * builds the conquest achievements screen from those profiles and the player's stored kill counts.
 * Initialize fills one numbered row per creature with its name, a locked or star sprite and a
 * progress slider, sums star levels into an overall percentage, then selects the first creature.
 * NotifySelectCreature fills the selected-creature panel with up to three detail rows and spawns a
 * preview creature, which FixedUpdate keeps turned toward the camera. Kill thresholds are 10, 50
 * and 150 for boss profiles and ten times that for other profiles. Shutdown hides the content and
 * destroys the preview.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConquestRoomObject:MonoBehaviour
{
    /// <summary>
    /// Per-type data; both the boss flag and the crystal reward are derived from the single
    /// boss_reward argument.
    /// </summary>
    public class CreatureProfile
    {
        public GameManager.eCreatureType mType;

        public bool mIsBoss;

        public int mRewardCrystals;

        public string mDisplayName;

        public string mDescription;

        public string mStrategy;

        public CreatureProfile(GameManager.eCreatureType type,int boss_reward,string display_name,string description,string strategy)
        {
            mType = type;

            // Any positive boss_reward marks a boss; zero or negative values, such as the -1 used
            // for fallback profiles, give a non-boss with 10x kill thresholds.
            mIsBoss = boss_reward > 0;

            // Example: boss_reward 4 gives 20 crystals, while -1 gives -5.
            mRewardCrystals = boss_reward * kCrystalRewardScalar;

            // An empty display name falls back to the enum name.
            mDisplayName = display_name != string.Empty ?display_name : type.ToString();

            mDescription = description;

            mStrategy = strategy;
        }
    }
    
    private const int kCrystalRewardScalar = 5;

    /// <summary>
    /// Kill thresholds for achievement levels 1 to 3, multiplied by 10 for non-boss profiles (100,
    /// 500, 1500).
    /// </summary>
    private const int kAchievementLevel1 = 10;

    private const int kAchievementLevel2 = 50;
    
    private const int kAchievementLevel3 = 150;

    /// <summary>
    /// Crystals paid on reaching levels 1 to 3.
    /// </summary>
    private const int kRewardLevel1 = 5;

    private const int kRewardLevel2 = 25;

    private const int kRewardLevel3 = 50;

    /// <summary>
    /// Preview creature spawned by NotifySelectCreature; it is replaced on each new selection and
    /// destroyed in Shutdown.
    /// </summary>
    public static SceneObject mConquestRoomCreature;

    /// <summary>
    /// Type of the current preview; Initialize resets it to None so its first selection is not
    /// rejected as a repeat.
    /// </summary>
    public static GameManager.eCreatureType mCreatureType;

    public static GameManager.eElementType mElementType;
    
    /// <summary>
    /// Filled by AddCreatureProfile; screen code substitutes a default profile for types missing
    /// here.
    /// </summary>
    public static Dictionary<GameManager.eCreatureType,CreatureProfile> mCreatureDictionary = new Dictionary<GameManager.eCreatureType, CreatureProfile>();

    [ScriptFunction("AddCreatureProfile")]
    public static void AddCreatureProfile(string creature_type,int boss_reward,string display_name,string description,string strategy)
    {
        GameManager.eCreatureType type = GameManager.eCreatureType.None;

        // Walks every enum value below Count, so the scan finds only values that lie in
        // None..Count.
        for (GameManager.eCreatureType t=GameManager.eCreatureType.None;t<GameManager.eCreatureType.Count;++t)
        {
            if (t.ToString().ToLower()==creature_type.ToLower())
            {
                type = t;

                break;
            }
        }

        if (type!=GameManager.eCreatureType.None && !mCreatureDictionary.ContainsKey(type))
        {
            mCreatureDictionary.Add(type,new CreatureProfile(type,boss_reward,display_name,description,strategy));
        }
    }
    
    /// <summary>
    /// Returns null for types that were never registered.
    /// </summary>
    public static CreatureProfile GetCreatureProfile(GameManager.eCreatureType type)
    {
        if (mCreatureDictionary!=null && mCreatureDictionary.ContainsKey(type))
        {
            return mCreatureDictionary[type];
        }

        return null;
    }

    /// <summary>
    /// Returns the registered display name, or the enum name, with a simple English plural applied
    /// on request.
    /// </summary>
    public static string GetCreatureDisplayName(GameManager.eCreatureType type,bool plural=false)
    {
        string stringname=string.Empty;
        
        if (mCreatureDictionary.ContainsKey(type))
        {
            stringname=mCreatureDictionary[type].mDisplayName;
        }
        else
        {
            stringname=type.ToString();
        }

        // Two names have irregular plurals; otherwise a name ending in lowercase 's' gets "es" and
        // anything else gets "s".
        if (plural)
        {
            if (stringname.ToLower()=="wolf")
            {
                stringname="Wolves";
            }
            else if (stringname.ToLower()=="fox")
            {
                stringname="Foxes";
            }
            else if (stringname[stringname.Length-1]=='s')
            {
                stringname+="es";
            }
            else
            {
                stringname+="s";
            }
        }

        return stringname;
    }

    /// <summary>
    /// Maps a 1-based index onto enum values after None: index 1 returns the first value after
    /// None, index 2 the next, and 0 or an index past the end returns None. UI rows named
    /// Creature1, Creature2 and so on use the same numbering.
    /// </summary>
    public static GameManager.eCreatureType GetCreatureTypeByIndex(int index)
    {
        int count = 1;

        for (GameManager.eCreatureType type=GameManager.eCreatureType.None;type<GameManager.eCreatureType.Count;++type)
        {
            if (type == GameManager.eCreatureType.None)
            {
                continue;
            }

            if (index == count)
            {
                return type;
            }

            ++count;
        }

        return GameManager.eCreatureType.None;
    }
    
    /// <summary>
    /// Returns -1 for unregistered types.
    /// </summary>
    public static int GetRewardCrystals(GameManager.eCreatureType type)
    {
        if (!mCreatureDictionary.ContainsKey(type))
        {
            return -1;
        }

        return mCreatureDictionary[type].mRewardCrystals;
    }

    /// <summary>
    /// Decides whether adding add_kill_count kills to the stored count reaches the next threshold.
    /// It reads the stored count, so it must run before the new kills are saved. Example: a
    /// non-boss with 95 stored kills plus 10 gives next threshold 100 and 105 &gt;= 100, so it
    /// returns 5 with achievement_count 100. Only the next threshold is checked, so one call
    /// reports at most one level.
    /// </summary>
    public static int CalculateAchievmemtReward(GameManager.eCreatureType type,int add_kill_count,out int achievement_count)
    {
        achievement_count=-1;

        if (!mCreatureDictionary.ContainsKey(type) || add_kill_count<=0)
        {
            return -1;
        }

        CreatureProfile profile = mCreatureDictionary[type];

        int current_kill_count = ProfileManager.PlayerProfile.GetKillCount(type);
        
        int next_achievement=-1;

        int crystals=-1;
        
        // Bosses use the raw thresholds (10/50/150); others use them times 10.
        int scalar = (profile.mIsBoss ? 1 : kAchievementLevel1);
        
        if (current_kill_count<kAchievementLevel1*scalar)
        {
            next_achievement=kAchievementLevel1*scalar;

            crystals=kRewardLevel1;
        }
        else if (current_kill_count<kAchievementLevel2*scalar)
        {
            next_achievement=kAchievementLevel2*scalar;

            crystals=kRewardLevel2;
        }
        else if (current_kill_count<kAchievementLevel3*scalar)
        {
            next_achievement=kAchievementLevel3*scalar;

            crystals=kRewardLevel3;
        }     

        // next_achievement stays -1 once all three thresholds are passed, so no further reward is
        // returned.
        if (next_achievement>0 && current_kill_count+add_kill_count>=next_achievement)
        {
            achievement_count=next_achievement;

            return crystals;
        }

        return -1;
    }

    /// <summary>
    /// Picks the achievement level from the stored kill count but computes the progress fraction
    /// from the kill_count argument. Outputs keep level -1 and reward 0 when the type is
    /// unregistered or kill_count is not positive; after that point reward defaults to -1.
    /// </summary>
    public static float CalculateAchievmemtProgress(GameManager.eCreatureType type,int kill_count,out int achievement_count,out int achievement_level,out int reward)
    {
        achievement_count = 0;

        achievement_level = -1;

        reward=0;

        if (!mCreatureDictionary.ContainsKey(type) || kill_count<=0)
        {
            return 0.0f;
        }

        CreatureProfile profile = mCreatureDictionary[type];

        int current_kill_count = ProfileManager.PlayerProfile.GetKillCount(type);

        reward=-1;

        int scalar = (profile.mIsBoss ? 1 : kAchievementLevel1);
        
        // 0*scalar is just 0, so zero or negative stored kills give level -1 (locked sprite) and
        // no progress.
        if (current_kill_count<=0*scalar)
        {
            achievement_level = -1;

            return 0.0f;
        }
        // Example: a boss with 30 stored kills fails 30 < 10 but passes 30 < 50, giving level 1,
        // target 50 and reward 25; with kill_count 30 the result is 30/50 = 0.6.
        if (current_kill_count<kAchievementLevel1*scalar)
        {
            achievement_level = 0;

            achievement_count = kAchievementLevel1*scalar;

            reward=kRewardLevel1;
        }
        else if (current_kill_count<kAchievementLevel2*scalar)
        {
            achievement_level = 1;

            achievement_count = kAchievementLevel2*scalar;

            reward=kRewardLevel2;
        }
        else if (current_kill_count<kAchievementLevel3*scalar)
        {
            achievement_level = 2;

            achievement_count = kAchievementLevel3*scalar;

            reward=kRewardLevel3;
        }
        else
        {
            // Every threshold passed: full progress, with no next target or reward (both -1).
            achievement_level = 3;

            achievement_count = -1;

            reward=-1;

            return 1.0f;
        }

        // Capped at 1 in case kill_count exceeds the target.
        return Mathf.Min(1.0f,(float)kill_count/(float)achievement_count);
    }

    /// <summary>
    /// Shows the conquest content, sets camera and title state, and fills the creature rows; it
    /// must run before NotifySelectCreature can find the panel objects.
    /// </summary>
    public static void Initialize()
    {   
        GameObject creature_group = GameObject.Find("ConquestGroup");
        
        GameObject room_object = (creature_group!=null ? creature_group.transform.FindChild("ConquestContent").gameObject : null);

        if (room_object!=null)
        {
            room_object.SetActive(true);
        }

        MainGameCamera.ResetCenter(false);

        MainGameCamera.AvatarSetVisible(false);

        MainGameCamera.SetAvatarAtCamera(false);

        UIManager.TitleGroupSetText("   Conquest"," Achievements");

        UIManager.TitleSetOptionsResourcesEnabled(false,true);

        // Without the details container, the rows, the first selection and the overall percentage
        // are all skipped.
        Transform details_transform = (room_object!=null ? room_object.transform.FindChild("CreatureBar/Background/TempScrollView/Details") : null);
        
        if (details_transform==null)
        {
            return;
        }

        int achievement_max = 0;

        int achievement_total = 0;

        // Numbers the UI rows Creature1, Creature2, and so on; it only advances for types that get
        // a row.
        int count = 1;

        // i = 0 maps to None and is skipped, so the loop covers indices 1 to Count-1, which is
        // every value after None.
        for (int i=0;i<(int)GameManager.eCreatureType.Count;++i)
        {
            GameManager.eCreatureType type = GetCreatureTypeByIndex(i);

            if (type==GameManager.eCreatureType.None)
            {
                continue;
            }

            // Spider is shown unlocked even with zero kills.
            bool always_unlocked = (type == GameManager.eCreatureType.Spider);

            Transform creature = details_transform.FindChild(string.Format("Creature{0}",count));
            
            if (creature==null)
            {
                // Stops at the first missing row; types beyond the available rows are left out of
                // the overall totals.
                break;
            }

            // Unregistered types get a non-boss default profile with the enum name and no strategy
            // text.
            CreatureProfile profile=(mCreatureDictionary.ContainsKey(type) ? mCreatureDictionary[type] : new CreatureProfile(type,-1,string.Empty,"These creatures must be eliminated.",string.Empty));

            Transform name_shadow=creature.FindChild("Text Shadow");

            name_shadow.GetComponent<Text>().text=profile.mDisplayName;

            Transform name=creature.FindChild("Text");

            name.GetComponent<Text>().text=profile.mDisplayName;
            
            int kill_count=ProfileManager.PlayerProfile.GetKillCount(type);

            Transform image=creature.FindChild("Image");

            // Each listed creature, locked or not, counts three possible stars toward the maximum.
            achievement_max += 3;

            // Locked when there are no kills, the type is not Spider and the debug unlock flag is
            // off.
            if (kill_count==0 && !always_unlocked && !SplashObject.mDebugCreaturesUnlocked)
            {
                Transform upgrade_level=creature.FindChild("UpgradeLevel");

                upgrade_level.gameObject.SetActive(false);

                image.GetComponent<Image>().sprite=CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Locked);
            }
            else
            {
                Transform upgrade_level=creature.FindChild("UpgradeLevel");

                upgrade_level.gameObject.SetActive(true);

                Transform kill_count_text=upgrade_level.FindChild("KillCount");

                kill_count_text.GetComponent<Text>().text=kill_count.ToString();

                int achievement=-1;

                int count_next=-1;

                int reward;

                float t = CalculateAchievmemtProgress(type,kill_count,out count_next,out achievement,out reward);

                Transform slider=upgrade_level.FindChild("Slider");

                // Maps progress 0..1 onto slider values 0.5..1, so an unlocked bar always shows at
                // least half full.
                slider.GetComponent<Slider>().value=0.5f+(0.5f*t);

                // Level -1 shows the locked sprite; levels 0 to 3 show the matching star sprite.
                CacheManager.eSpriteID sprite_id=(achievement<0 ?CacheManager.eSpriteID.Menu_Locked : achievement==0 ? CacheManager.eSpriteID.Menu_Stars0 : achievement==1 ? CacheManager.eSpriteID.Menu_Stars1 :
                    achievement==2 ? CacheManager.eSpriteID.Menu_Stars2 : CacheManager.eSpriteID.Menu_Stars3);

                image.GetComponent<Image>().sprite=CacheManager.GetSprite(sprite_id);

                // Negative levels (zero stored kills) add nothing to the star total.
                achievement_total+=Mathf.Max(0,achievement);
            }

            ++count;
        }

        // Clearing the type lets the following call select row 1 even if that type was previewed
        // before.
        mCreatureType=GameManager.eCreatureType.None;

        NotifySelectCreature(1);

        // Example: four rows give a maximum of 12; with 3 stars earned, 0.25 becomes "25.0%".
        float achievements=(float)achievement_total/(float)achievement_max;

        string level_text = string.Format("{0:f1}%",achievements*100);

        Transform achievement_level_group = room_object.transform.FindChild("AchievementLevelGroup");

        if (achievement_level_group!=null)
        {
            Transform level_shadow=achievement_level_group.FindChild("Level Shadow");

            level_shadow.GetComponent<Text>().text=level_text;

            Transform level=achievement_level_group.FindChild("Level");

            level.GetComponent<Text>().text=level_text;

            Slider slider=achievement_level_group.GetComponent<Slider>();

            // Maps the overall fraction 0..1 onto slider values 0.12..1.
            slider.value=0.12f+(achievements*0.88f);
        }
    }

    /// <summary>
    /// Hides the content and removes the preview, destroying both the scene object and its owning
    /// GameObject.
    /// </summary>
    public static void Shutdown()
    {   
        GameObject creature_group = GameObject.Find("ConquestGroup");
    
        GameObject room_object = (creature_group!=null ? creature_group.transform.FindChild("ConquestContent").gameObject : null);

        if (room_object!=null)
        {
            room_object.SetActive(false);
        }

        if (mConquestRoomCreature!=null)
        {
            mConquestRoomCreature.Destroy();
            
            GameObject.Destroy(mConquestRoomCreature.mOwner);

            mConquestRoomCreature=null;
        }
    }
    
    /// <summary>
    /// Selects the creature in UI row creature_index, fills the detail panel and spawns its
    /// preview.
    /// </summary>
    public static void NotifySelectCreature(int creature_index)
    {
        GameManager.eCreatureType type = GetCreatureTypeByIndex(creature_index);

        // Reselecting the current type is ignored unless the debug unlock flag is set.
        if (type==GameManager.eCreatureType.None || (type==mCreatureType && !SplashObject.mDebugCreaturesUnlocked))
        {
            return;
        }

        int kill_count = ProfileManager.PlayerProfile.GetKillCount(type);

        // Locked creatures cannot be selected; the same rule as the locked rows in Initialize.
        if (kill_count==0 && type!=GameManager.eCreatureType.Spider && !SplashObject.mDebugCreaturesUnlocked)
        {
            return;
        }

        // In debug mode, reselecting the previewed type adds 9 kills; kill_count was read earlier,
        // so this refresh still shows the old count.
        if (type == mCreatureType && SplashObject.mDebugCreaturesUnlocked)
        {
            ProfileManager.PlayerProfile.AddKillCount(type,9);
        }

        int achievement=-1;

        int count_next=-1;
        
        int reward;

        // Only the target count, level and reward are used here; the returned progress fraction is
        // discarded.
        ConquestRoomObject.CalculateAchievmemtProgress(type,kill_count,out count_next,out achievement,out reward);
        
        GameObject creature_group = GameObject.Find("ConquestGroup");

        Transform content_transform = (creature_group!=null ? creature_group.transform.FindChild("ConquestContent/Panel/SelectedCreature") : null);
        
        if (content_transform==null)
        {
            return;
        }

        CreatureProfile profile=(mCreatureDictionary.ContainsKey(type) ? mCreatureDictionary[type] : new CreatureProfile(type,-1,string.Empty,"These creatures must be eliminated.",string.Empty));

        Transform title = content_transform.FindChild("Title");

        title.GetComponent<Text>().text=profile.mDisplayName;

        CacheManager.eSpriteID sprite_id=(achievement<0 ?CacheManager.eSpriteID.Menu_Locked : achievement==0 ? CacheManager.eSpriteID.Menu_Stars0 : achievement==1 ? CacheManager.eSpriteID.Menu_Stars1 :
                                          achievement==2 ? CacheManager.eSpriteID.Menu_Stars2 : CacheManager.eSpriteID.Menu_Stars3);
        
        Transform image = content_transform.FindChild("Image");

        image.GetComponent<Image>().sprite=CacheManager.GetSprite(sprite_id);
        
        Transform description = content_transform.FindChild("Description");

        description.GetComponent<Text>().text=profile.mDescription;
        
        // All three detail rows are hidden first, then filled in order: survival score if any,
        // achievement, then strategy if any; without a survival score the later rows move up by
        // one.
        Transform details1=creature_group.transform.FindChild("ConquestContent/Panel/TempScrollView/Details/Details1");

        details1.gameObject.SetActive(false);

        Transform details2=creature_group.transform.FindChild("ConquestContent/Panel/TempScrollView/Details/Details2");

        details2.gameObject.SetActive(false);

        Transform details3=creature_group.transform.FindChild("ConquestContent/Panel/TempScrollView/Details/Details3");

        details3.gameObject.SetActive(false);

        Transform details_transform = details1;

        int survival_score = ProfileManager.PlayerProfile.GetSurvivalScore(type);

        if (survival_score>0)
        {
            details_transform.gameObject.SetActive(true);       

            Transform details_image = details_transform.FindChild("Image");
            
            details_image.GetComponent<Image>().sprite=CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Check);
            
            Transform details_title = details_transform.FindChild("Title");

            details_title.GetComponent<Text>().text="Survival Score";

            Transform details_description = details_transform.FindChild("Description");

            details_description.GetComponent<Text>().text=string.Format("{0} is your highest survival score.",survival_score);

            details_transform = details2;
        }

        details_transform.gameObject.SetActive(true);       

        Transform details_title1 = details_transform.FindChild("Title");

        details_title1.GetComponent<Text>().text="Achievement";

        Transform details_description1 = details_transform.FindChild("Description");

        string creature_name = GetCreatureDisplayName(type,true);

        // Fills in the next target count, the plural name and the crystal reward from
        // CalculateAchievmemtProgress.
        details_description1.GetComponent<Text>().text=string.Format("Eliminate {0} {1} and receive {2} crystals!",count_next,creature_name,reward);

        Transform details_image1 = details_transform.FindChild("Image");

        details_image1.GetComponent<Image>().sprite=CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Star);
        
        // The strategy entry goes in the row after the achievement row.
        if (details_transform==details1)
        {
            details_transform=details2;
        }
        else
        {
            details_transform=details3;
        }

        // Fallback profiles have an empty strategy, so this row stays hidden for them.
        if (profile.mStrategy!=String.Empty)
        {
            details_transform.gameObject.SetActive(true);       
            
            Transform details_title2 = details_transform.FindChild("Title");

            details_title2.GetComponent<Text>().text="Strategy";

            Transform details_description2 = details_transform.FindChild("Description");

            details_description2.GetComponent<Text>().text=profile.mStrategy;

            details_image1 = details_transform.FindChild("Image");

            details_image1.GetComponent<Image>().sprite=CacheManager.GetSprite(CacheManager.eSpriteID.Menu_Exclamation);
        }

        // The previous preview is destroyed before any new one is spawned.
        if (mConquestRoomCreature!=null)
        {
            GameManager.Instance.DestroyObject(mConquestRoomCreature);

            mConquestRoomCreature=null;
        }

        Camera camera = GameManager.Instance.GetActiveCamera();

        Ray ray = camera.ScreenPointToRay(InputManager.ScreenVector3(0.25f,0.25f));    
        
        // A non-zero stored briefing position is used directly; only a zero position triggers a
        // raycast of up to 100 units through the screen point built from (0.25, 0.25). If both
        // give zero, no preview is spawned.
        Vector3 contact_point = BriefingRoomObject.mCreaturePosition;

        RaycastHit raycast;

        if (contact_point==Vector3.zero && Physics.Raycast(ray,out raycast,100))
        {
            contact_point=raycast.point;
        }

        if (contact_point!=Vector3.zero)
        {
            // Direction from the spawn point to the camera, so the creature faces the viewer.
            Vector3 move_dir=(camera.transform.position-contact_point).normalized;

            // Picks one of three elements at random. Values 0-32 give Lightning, 33-65 Fire, and
            // 66-99 Ice.
            int rand_num = UnityEngine.Random.Range(0,100);

            GameManager.eElementType element_type=(rand_num<33 ? GameManager.eElementType.Lightning : rand_num<66 ? GameManager.eElementType.Fire : GameManager.eElementType.Ice);

            // Loads the creature for this type and element before it is created.
            GameManager.LoadPriorityCreature(type,element_type,true);

            mConquestRoomCreature=GameManager.Instance.CreateCreature(type,element_type,contact_point,Quaternion.LookRotation(move_dir,Vector3.up),1.0f,0.0f);

            if (mConquestRoomCreature!=null)
            {
                // The type is stored only after a successful spawn, so a failed spawn does not
                // block selecting the same type again.
                mCreatureType=type;
                mElementType=element_type;
                
                ((GameObjectCreature)mConquestRoomCreature).InitializePhysicalScale(BriefingRoomObject.mCreatureScale/MainGameCamera.AvatarGetScale());

                // The creature's own direction adjustment is applied before building the facing
                // rotation.
                Vector3 applied_move_dir=((GameObjectCreature)mConquestRoomCreature).ApplyMoveDirAdjust(move_dir);

                Quaternion target_rotation = Quaternion.LookRotation(applied_move_dir,Vector3.up);

                // A 360-degree step allows any turn, so the rotation is applied in one step.
                mConquestRoomCreature.mOwner.transform.rotation=Quaternion.RotateTowards(mConquestRoomCreature.mOwner.transform.rotation,target_rotation,360);

                ((GameObjectCreature)mConquestRoomCreature).SetBriefingRoomState(BriefingRoomObject.eCreatureState.Briefing,contact_point);
            }
        } 
    }

    /// <summary>
    /// Re-aims the static preview at the camera every physics step, using the same adjustment as at
    /// spawn.
    /// </summary>
    public void FixedUpdate()
    {
        if (mConquestRoomCreature!=null)
        {   
            Camera camera = GameManager.Instance.GetActiveCamera();
            
            Vector3 face_dir=(camera.transform.position-mConquestRoomCreature.mOwner.transform.position).normalized;

            Vector3 applied_move_dir=((GameObjectCreature)mConquestRoomCreature).ApplyMoveDirAdjust(face_dir);

            Quaternion target_rotation = Quaternion.LookRotation(applied_move_dir,Vector3.up);

            mConquestRoomCreature.mOwner.transform.rotation=Quaternion.RotateTowards(mConquestRoomCreature.mOwner.transform.rotation,target_rotation,360);
        }
    }
}
