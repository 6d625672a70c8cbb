/*
 * Sets the "_MainTex" texture once when the state is entered, then finishes. Material and texture
 * entries are paired by index. An assigned material is changed directly, and an empty one falls
 * back to the first material of the Renderer on the owner.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DORRELOR Unique")]
	[Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
	public class SELNORIA_ChangeMaterialTextures : ComponentAction<Renderer>
	{
		[CompoundArray("Object Count", "material", "texture")]
		public FsmMaterial[] material;
		public FsmTexture[] texture;
		
		public override void Reset()
		{
			material = null;
			texture = null;
		}
		
		public override void OnEnter()
		{
			DoSetMaterialTexture();
			Finish();			
		}
		
					
		void DoSetMaterialTexture()
		{
			for( int i=0; i<material.Length; ++i){
				string key = "_MainTex";
				if (material[i].Value != null)
				{
					material[i].Value.SetTexture(key, texture[i].Value);
					continue;
				}
				
				// On failure only this index is skipped, and later pairs still run.
				if (!UpdateCache(Owner) || renderer.material == null)
				{
					LogError("Missing Material!");
					continue;
				}
				
				// The materials array is read, its first entry is changed, and the array is
				// assigned back to the renderer.
				var mats = renderer.materials;
				mats[0].SetTexture(key, texture[i].Value);
				renderer.materials = mats;
			}
		}
	}
}
