// Stand-in for the MouseLook script (standard assets) on the debug camera rig, written from its
// caller MainGameCamera.ToggleDebugCameraMovement, which only toggles its enabled flag. It
// renders nothing and turns nothing here.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
}
