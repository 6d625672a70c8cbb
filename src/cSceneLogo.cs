/*
 * Logo scene that ensures the Facebook SDK is initialized and reports app activation, then fires
 * the "TRANSITION" state-machine event. Each URL button handler writes a server and resource URL
 * pair into CVal before firing the same event. The login handler loads the Title scene.
 */
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// ロゴシーン
/// </summary>
[DisallowMultipleComponent]
public class cSceneLogo : cScene
{
    protected override void Start()
    {
        // ActivateApp needs an initialized SDK, so it otherwise runs inside the Init callback.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }

        // Fires immediately, without waiting for Init to finish.
        TransitionFSM("TRANSITION");
    }

	//-----------------------
	/**
	 * titleシーンに移動
	 */
	public void OnChangeScene_Login()
    {
        cSystem.SceneCtrl.LoadScene("Title",true, true, false);
    }

    /// URLリスナーとURL定義
    public void OnUrlButton_dev()
    {
        CVal.URL = CVal.URL_DEV;
		CVal.URL_RESOURCE = CVal.URL_DEV_RESOURCE;

		TransitionFSM("TRANSITION");
	}
	public void OnUrlButton_stg()
    {
		CVal.URL = CVal.URL_STG;
		CVal.URL_RESOURCE = CVal.URL_STG_RESOURCE;

		TransitionFSM("TRANSITION");
    }

    public void OnUrlButton_ikeda()
    {
		// Pairs this server with the dev resource URL.
		CVal.URL = CVal.URL_RALTETOR;
		CVal.URL_RESOURCE = CVal.URL_DEV_RESOURCE;

		TransitionFSM("TRANSITION");
	}

	public void OnUrlButton_ooi()
	{
		// Pairs this server with the staging resource URL.
		CVal.URL = CVal.URL_RALTARA;
		CVal.URL_RESOURCE = CVal.URL_STG_RESOURCE;

		TransitionFSM("TRANSITION");
	}

	//-----------------------
}
