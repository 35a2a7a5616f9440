/*
 * Names the press and release events for the move, attack and skill inputs.
 */
using UnityEngine;


using Assets.Script.MiscFramework.Core.JSON;

namespace CALRERO
{
public enum USER_INPUT 
{
	MOVE_DOWN,
	MOVE_UP,
	ATTACK_DOWN,
	ATTACK_UP,
	SKILL_DOWN,
	SKILL_UP 
}
}
