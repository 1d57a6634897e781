/*
 * Uses the AchievementsManager behaviour unchanged, adding no overrides.
 */
using UnityEngine;

public class VROnlineAchievementManager : AchievementsManager
{
}
