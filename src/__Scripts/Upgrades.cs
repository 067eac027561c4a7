using UnityEngine;

// Slot type of CharacterManager.CharacterUpgrades; the game uses no member of it.
public class Upgrades : MonoBehaviour
{
}
