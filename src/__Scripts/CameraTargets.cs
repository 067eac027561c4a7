using UnityEngine;

// Slot type of CharacterManager.Cameras; the files use no member of it.
public class CameraTargets : MonoBehaviour
{
}
