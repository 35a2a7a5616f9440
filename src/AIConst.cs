/*
 * Shared AI distance constants: character radii, attack reach and arrival tolerance.
 */
using UnityEngine;

internal static class AICONST
{
	public const float PC_RADIUS = 0.5f;
	public const float NPC_RADIUS = 0.65f;
	public const float NPC_ATTACK_RADIUS = 1.5f;

	public const float ARRIVAL_THRESOULD = 0.2f;
}
