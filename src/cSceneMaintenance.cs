/// <summary>
/// Maintenance scene: OnInitialize shows cSystem.MaintenanceText in the optional body text, then
/// fires the FSM's TRANSITION event. The other handlers quit the app, reload the Logo scene or open
/// the official web page.
/// </summary>
[UnityEngine.DisallowMultipleComponent]
[UnityEngine.AddComponentMenu( "Scripts/Scene/Scene Maintenance" )]
public class cSceneMaintenance : cScene {

	[UnityEngine.HeaderAttribute( "固有" )]

	[UnityEngine.SerializeField][UnityEngine.TooltipAttribute( "メンテナンス本文表示先" )]
	private cText m_Body = null;

	#region PlayMaker関数

	void OnInitialize() {
		if( this.m_Body ) {
			this.m_Body.SetMessage( cSystem.MaintenanceText );
		}

		this.TransitionFSM("TRANSITION");
	}

	void OnQuit() {
		UnityEngine.Application.Quit();
	}

	void OnToLogo() {
		cSystem.SceneCtrl.LoadLevel("Logo", true );
	}

	void OnOfficialPage() {
		UnityEngine.Application.OpenURL( CVal.WEB_OFFICIAL );
	}
	#endregion
}
