using UnityEngine;

// Slot type of CharacterManager.CharacterUpgrades; the files use no member of it.
public class Upgrades : MonoBehaviour
{
}
