/*
 * Creates a Base object from an RTTI value and destroys one passed by reference.
 */
using UnityEngine;

namespace Library.DesignPattern
{
	internal interface IFactory<Base, RTTI>
	{
		Base Create(RTTI rtti);

		void Destroy(ref Base obj);
	}
}
