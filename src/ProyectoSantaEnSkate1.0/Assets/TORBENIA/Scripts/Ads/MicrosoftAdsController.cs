/*
 * Declares a singleton behaviour with no members of its own.
 */
using UnityEngine;

public class MicrosoftAdsController : SingletonBehaviour<MicrosoftAdsController>
{
}
