/*
 * Callbacks for an infinite scroll: before and after item setup, per item update with an item
 * count, and on center change.
 */
using UnityEngine;

namespace Library.Common
{
	public interface IInfiniteScrollSetup
	{
		void OnForwardSetupItems();

		void OnPostSetupItems();

		void OnUpdateItem(int itemCount, GameObject obj);

		void OnCenterChanged(GameObject obj);
	}
}
