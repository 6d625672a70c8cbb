/*
 * Sweeps a light across the roulette arrow by sliding its material's texture offset horizontally
 * and wrapping it.
 */
using UnityEngine;

/// <summary>
/// ルーレット矢印の光アニメーション.
/// </summary>
[AddComponentMenu("Unsettings/cRouletteArrow")]
public class cRouletteArrow : cMonoBehaviourEx
{
	/// <summary> 光アニメーション用のマテリアル </summary>
	[SerializeField]
	private Material lightMaterial;

	private float m_OffsetX;
	
	private void Start()
    {
		if(lightMaterial != null)
		{
			// Tile size
			lightMaterial.mainTextureScale = new Vector2(0.5f, 0.2f);
			
			// Light effect
			lightMaterial.mainTextureOffset = new Vector2(0.05f, 0.025f);
		}
	}
	
	private void FixedUpdate()
	{
		if(lightMaterial != null)
		{
			// Advances 0.5 offset units per second; wrapping at 0.225 repeats the sweep every 0.45
			// seconds.
			m_OffsetX += Time.fixedDeltaTime / 2.0f;
		    if( m_OffsetX > 0.225f)
			{
				m_OffsetX -= 0.225f;
			}
			
			// Light effect
			lightMaterial.mainTextureOffset = new Vector2(m_OffsetX, 0.025f);
		}
	}
}
