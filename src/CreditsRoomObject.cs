/*
 * Shows or hides the credits content; Initialize also puts the avatar in an idle state and starts
 * a five-second timer. FixedUpdate counts the shared static timer down and requests the Macarena
 * avatar animation once when it expires.
 */
using UnityEngine;

public class CreditsRoomObject:MonoBehaviour
{
    public static float mAnimationTimer;
    
    public static void Initialize()
    {   
        GameObject credits_group = GameObject.Find("CreditsGroup");
        
        GameObject room_object = (credits_group!=null ? credits_group.transform.FindChild("CreditsContent").gameObject : null);

        if (room_object!=null)
        {
            room_object.SetActive(true);
        }
        
        MainGameCamera.AvatarRequestIdle(false,true);

        mAnimationTimer=5.0f;
    }

    public static void Shutdown()
    {   
        GameObject credits_group = GameObject.Find("CreditsGroup");
    
        GameObject room_object = (credits_group!=null ? credits_group.transform.FindChild("CreditsContent").gameObject : null);

        if (room_object!=null)
        {
            room_object.SetActive(false);
        }
    }

    public void FixedUpdate()
    {
        // Captured before decrementing, so the animation fires only on the step that crosses zero;
        // the timer keeps going negative afterwards.
        bool wave = (mAnimationTimer>0);

        mAnimationTimer-=Time.deltaTime;

        if (mAnimationTimer<=0 && wave)
        {
            MainGameCamera.AvatarRequestAnim(MainGameCamera.eAvatarAnim.Macarena,true,0);
        }
    }
}
