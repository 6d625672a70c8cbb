/*
 * Fades a scroll bar in and out. EnableScrollBar starts a fade-in and resets a counter. Each
 * Update call moves the alpha of every Graphic under scrollBar by 0.2 toward 1 or 0, keeping their
 * RGB. The bar fades out again once the counter passes 30 calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールビューの処理
/// </summary>
public class cScrollView : cActor
{
	[SerializeField]
	/// <summary>
	/// スクロールバー
	/// </summary>
	GameObject scrollBar;

	/// <summary>
	/// スクロール中の判定
	/// </summary>
	bool scrollBarEnabled;

	/// <summary>
	/// スクロールバーを表示してカウントする数
	/// </summary>
	int fade_count;

	/// <summary>
	/// アルファ値
	/// </summary>
	float alpha;

	/// <summary>
	/// アルファ値のON/OFF
	/// </summary>
	bool alpha_flag;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// alpha is still at its default of 0 here, so every graphic starts fully transparent.
		Graphic[] list = scrollBar.GetComponentsInChildren<Graphic>();
		foreach (Graphic graphic in list)
		{
			graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update()
	{
		// Runs on every call, even when nothing changes. From 1.0, about five steps of 0.2 reach
		// 0, where the clamp holds it.
		if (alpha_flag == false)
		{
			alpha -= 0.2f;
			if (alpha < 0.0f)
			{
				alpha = 0.0f;
			}

			Graphic[] list = scrollBar.GetComponentsInChildren<Graphic>();
			foreach (Graphic graphic in list)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
			}
		}
		else
		{
			alpha += 0.2f;
			if (alpha > 1.0f)
			{
				alpha = 1.0f;
			}

			Graphic[] list = scrollBar.GetComponentsInChildren<Graphic>();
			foreach (Graphic graphic in list)
			{
				graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
			}
		}

		// fade_count counts calls since EnableScrollBar, so the 31st call exceeds 30 and starts
		// the fade-out.
		if (scrollBarEnabled)
		{
			fade_count++;
			if (fade_count > 30)
			{
				DisableScrollBar();
			}
		}
	}

	/// <summary>
	/// スクロールバーを表示する
	/// </summary>
	public void EnableScrollBar()
	{
		// A repeat call while shown does nothing, so it does not restart the 30-call timer.
		if (scrollBarEnabled == false)
		{
			scrollBarEnabled = true;
			alpha_flag = true;
			fade_count = 0;
		}
	}

	/// <summary>
	/// スクロールバーを隠す
	/// </summary>
	void DisableScrollBar()
	{
		alpha_flag = false;
		scrollBarEnabled = false;
	}
}
