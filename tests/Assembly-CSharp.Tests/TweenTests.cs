using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI tweens (cUiTweener and its kinds): their values over time.</summary>
public class TweenTests
{
    // cUiTweener steps by cRealTime, the unscaled time that each frame advances (Frames.Step).

    [Fact]
    public void CameraZoomEasesTheFieldOfViewToItsTargetAndStops()
    {
        Frames.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.fieldOfView = 60f;
        cTweenFOV tween = cTweenFOV.Begin(camera.gameObject, 0.6f, 30f);     // as cCameraMain zooms
        int finished = 0;
        tween.AddOnFinished(() => finished++);
        var seen = new List<float>();
        Assert.True(Frames.RunUntil(() => { seen.Add(camera.fieldOfView); return !tween.enabled; }));
        Assert.Equal(30f, camera.fieldOfView);
        Assert.Equal(1, finished);
        Assert.Contains(seen, v => v > 35f && v < 55f);                      // it passed through the middle
        Assert.Equal(seen.OrderByDescending(v => v), seen);                  // and never turned back
    }

    [Fact]
    public void LoopingPositionTweenWrapsBackToItsStart()
    {
        Frames.Reset();
        var go = new GameObject("Mascot");
        cTweenPosition tween = cTweenPosition.Begin(go, 0.25f, Vector3.zero, new Vector3(0f, 10f, 0f), iTween.LoopType.loop);
        float top = 0f;
        bool wrapped = false;
        Assert.True(Frames.RunUntil(() =>
        {
            float y = go.transform.localPosition.y;
            Assert.InRange(y, 0f, 10f);
            wrapped |= top > 6f && y < top - 5f;
            top = Mathf.Max(top, y);
            return wrapped;
        }));
        Assert.True(tween.enabled);
    }

    [Fact]
    public void UvAnimationStepsThroughTheSheetRowByRow()
    {
        Frames.Reset();
        var go = new GameObject("Sheet");
        var image = go.AddComponent<RawImage>();
        var tween = go.AddComponent<cTweenAnimeUV>();
        // A sheet of 4 columns and 2 rows, as the scene sets it.
        Game.Set(tween, "m_Partition", new Library.Common.Point(4, 2));
        var cells = new List<Rect>();
        foreach (float factor in new[] { 0f, 0.3f, 0.55f, 1f })        // cells 0, 2 (row 0), 4, 7 (row 1)
        {
            tween.Animation(factor, false);
            cells.Add(image.uvRect);
        }
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.75f }, cells.Select(r => r.x));
        Assert.Equal(cells[0].y, cells[1].y);
        Assert.Equal(cells[2].y, cells[3].y);
        Assert.Equal(0.5f, Mathf.Abs(cells[0].y - cells[2].y));
        Assert.Equal(new[] { 0.25f, 0.5f }, new[] { cells[3].width, cells[3].height });
    }

    // The same sheet on a 3D model (a MeshRenderer): cell 6 is column 2, row 1.
    [Fact]
    public void UvAnimationOnAMeshShowsTheCellsRow()
    {
        Frames.Reset();
        var go = new GameObject("Sheet");
        var mesh = go.AddComponent<MeshRenderer>();
        var tween = go.AddComponent<cTweenAnimeUV>();
        Game.Set(tween, "m_Partition", new Library.Common.Point(4, 2));
        tween.Animation(0.8f, false);
        Assert.Equal(new Vector2(0.5f, 0.5f), mesh.material.mainTextureOffset);
    }

    // The cell shown on a RawImage reads back as the cell that was set: cell 6 is column 2, row 1.
    [Fact]
    public void UvCellSetOnARawImageReadsBack()
    {
        var go = new GameObject("Sheet");
        go.AddComponent<RawImage>();
        var tween = go.AddComponent<cTweenAnimeUV>();
        Game.Set(tween, "m_Partition", new Library.Common.Point(4, 2));
        tween.value = 6;
        Assert.Equal(6, tween.value);
    }

    // Begin with no time shows the key asked for at once: cell 5 is column 1, row 1.
    [Fact]
    public void UvBeginShowsTheGivenCell()
    {
        Frames.Reset();
        var go = new GameObject("Sheet");
        var image = go.AddComponent<RawImage>();
        Game.Set(go.AddComponent<cTweenAnimeUV>(), "m_Partition", new Library.Common.Point(4, 2));
        cTweenAnimeUV.Begin(go, 0f, 5);
        Assert.Equal(new Vector2(0.25f, 0.5f), image.uvRect.position);
    }
    [Fact]
    public void PlayTweenActionSendsItsEventWhenTheLongestTweenOfTheGroupEndsEachTime()
    {
        Frames.Reset();
        var go = new GameObject("Popup");
        cTweenPosition.Begin(go, 0.25f, Vector3.zero, Vector3.one);
        cUiTweener longest = cUiTweener.Begin<cTweenScale>(go, 0.6f);
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Open", new HutongGames.PlayMaker.Actions.DORRELOR_PlayTween { targetObject = new HutongGames.PlayMaker.FsmGameObject { Value = go },
            includeChild = false, tweenGroup = 0, direction = Library.Common.cnxDefine.eDirection.Forward,
            playCheck = HutongGames.PlayMaker.Actions.DORRELOR_PlayTween.eResetOnPlay.Restart,
            disableWhenFinished = Library.Common.cnxDefine.eDisableCondition.DoNotDisable,
            sendEvent = HutongGames.PlayMaker.FsmEvent.GetFsmEvent("OPENED"),
            eventTiming = HutongGames.PlayMaker.Actions.DORRELOR_PlayTween.eEventTiming.TweenFinished }).AddTransition("OPENED", "Opened");
        fsm.Fsm.AddState("Opened").AddTransition("AGAIN", "Open");
        for (int play = 0; play < 2; play++)                                // the popup opened a second time
        {
            Assert.True(Frames.RunUntil(() => fsm.ActiveStateName == "Opened"));
            Assert.False(longest.enabled, "play " + (play + 1));
            fsm.SendEvent("AGAIN");
            Assert.True(longest.enabled);
        }
    }

    // A story character fades away, then back into view: each fade reports its end, and the second one starts where the
    // first ended.
    [Fact]
    public void CharacterFadeReportsEachEndAndFadesBackIn()
    {
        Frames.Reset();
        var go = new GameObject("Chara");
        var image = go.AddComponent<Image>();
        var fade = go.AddComponent<cCharaFade>();
        fade.FadeColor = Color.white;
        fade._fTime = 0.2f;
        fade.FadeIn();
        Assert.True(Frames.RunUntil(() => fade.IsFadeInFinish));
        Assert.Equal(0f, image.color.a);
        fade.FadeOut();
        Assert.True(Frames.RunUntil(() => fade.IsFadeOutFinish));
        Assert.Equal(1f, image.color.a);
    }
}
