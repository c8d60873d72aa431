/*
 * Lists the sprites for one mastery level, which MachineMasteryUIWidget shows or hides by
 * LevelName.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasteryLevelIconContainer : MonoBehaviour
{
	// Unity Members
	public List<tk2dSprite> Icons;

	public string LevelName;
}
