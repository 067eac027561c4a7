using UnityEngine;

// Slot type of CharacterManager.Cameras; the game uses no member of it.
public class CameraTargets : MonoBehaviour
{
}
