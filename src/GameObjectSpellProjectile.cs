/*
 * Holds the spell type, the player-spell flag and an audio request id shared by every spell
 * projectile. Its collision applies the spell's buffs at the current position and always reports a
 * hit.
 */
using UnityEngine;

public class GameObjectSpellProjectile : SceneObject
{
    public ProjectileManager.eProjectileType mSpellType;
    public bool mIsPlayerSpell;
    public int mAudioRequestID;

    //====================
    public GameObjectSpellProjectile(GameObject owner, ProjectileManager.eProjectileType spell_type, GameManager.eElementType element_type)
        : base(owner, element_type)
    {
        mSpellType = spell_type;
        // The audio request id starts at -1.
        mAudioRequestID = -1;
    }
    //====================
    public override bool OnCollision(SceneObject obj)
    {
        // Buffs are applied at the projectile's last reported position, not the hit object's.
        ProjectileManager.ApplySpellCollisionBuffs(obj, mPosition, mSpellType, mElementType);
        return true;
    }
}
