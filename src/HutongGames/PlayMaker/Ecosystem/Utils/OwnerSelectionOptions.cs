/*
 * Selects a target: the owner itself, or a GameObject given explicitly.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Ecosystem.Utils
{
	public enum OwnerSelectionOptions
	{
		Owner,
		SpecifyGameObject
	}
}
