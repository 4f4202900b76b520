/*
 * Exercises the game's input and effect components one at a time inside a booted main scene. These
 * are drag signals and touch gating, buttons, drag and scroll buttons, the stirring progress bar,
 * frame animation, guide hints, switches, self-destroying effects, UV scrolling and a key-driven
 * animation test. Most tests build a bare GameObject or UI object and set private fields with
 * Player.SetField. They then drive the mouse or pointer and step time to check positions, colours,
 * callbacks and TouchEnable. Objects that need their fields when they start are kept inactive
 * until the fields are set, and Scenes.PutBakeryKits runs before the bar or guide is created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class InputControlsTests
    {
        /// <summary>A step control that only records the drags it hears.</summary>
        class DragProbe : CCDragGameView
        {
            /// <summary>
            /// Phases the probe received, in the order they arrived.
            /// </summary>
            public readonly List<ContinuousGesturePhase> Phases = new List<ContinuousGesturePhase>();
            protected override void OnDrag(DragGesture pDragGesture) { Phases.Add(pDragGesture.Phase); }
        }

        static T UIObject<T>(string name) where T : Component
        {
            // The RectTransform is given at creation so the object is laid out as UI.
            var go = new GameObject(name, typeof(RectTransform));
            // Passing false for worldPositionStays keeps the new object's local layout under the
            // UI canvas.
            go.transform.SetParent(TallenorMainController.Canvas_UI.transform, false);
            return go.AddComponent<T>();
        }

        static Animation Clips(GameObject go, params (string name, float length)[] clips)
        {
            var anim = go.AddComponent<Animation>();
            // Each clip gets the given name and length and is registered under that name.
            foreach (var c in clips) anim.AddClip(new AnimationClip { name = c.name, length = c.length }, c.name);
            return anim;
        }

        static void Swipe(params Vector2[] path)
        {
            // Presses at the first point, moves through the rest one frame apart, and releases,
            // stepping a frame after the press and after the release.
            InputState.MoveMouse(path[0]);
            InputState.PressMouse();
            Player.Step(1);
            for (int i = 1; i < path.Length; i++) { InputState.MoveMouse(path[i]); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        (DragProbe probe, List<string> heard) ListenToFingers()
        {
            // The probe is a step control that hears drags alongside the signal listeners added
            // below.
            var probe = new GameObject("Step").AddComponent<DragProbe>();
            var heard = new List<string>();
            TallenorRoot.GetInstance<DownEventSignal>().AddListener(e => heard.Add("down"));
            TallenorRoot.GetInstance<UpEventSignal>().AddListener(e => heard.Add("up"));
            // Signals are recorded as strings in the order heard: down, each drag phase by its
            // name, and up.
            TallenorRoot.GetInstance<DragGestureSignal>().AddListener(g => heard.Add(g.Phase.ToString()));
            return (probe, heard);
        }

        [Fact]
        public void Drag_ReachesAListeningStep_AndNothingWhileTouchIsOff()
        {
            GameWorld.BootMain();
            var (probe, heard) = ListenToFingers();

            Swipe(new Vector2(100, 100), new Vector2(150, 100), new Vector2(200, 100));
            // Three points give a started, an updated and an ended drag between the down and up
            // signals.
            Assert.Equal(new[] { "down", "Started", "Updated", "Ended", "up" }, heard);
            Assert.Equal(new[] { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended }, probe.Phases);

            heard.Clear();
            TallenorMainController.Instance.TouchEnable = false;
            Swipe(new Vector2(100, 100), new Vector2(150, 100), new Vector2(200, 100));
            // With touch off, the same swipe raises no signal at all.
            Assert.Empty(heard);
        }

        [Fact]
        public void FingerControl_ForceEnable_HandsEventsOnWhileTouchIsOff()
        {
            GameWorld.BootMain();
            var (probe, heard) = ListenToFingers();
            TallenorMainController.Instance.TouchEnable = false;
            // ForceEnable lets fingers through although TouchEnable is false. A two-point path has
            // no Updated phase.
            TallenorMainController.FingerControl.ForceEnable = true;

            Swipe(new Vector2(100, 100), new Vector2(100, 160));
            Assert.Equal(new[] { "down", "Started", "Ended", "up" }, heard);

            Object.Destroy(probe.gameObject);
            Player.Step(1);
            Swipe(new Vector2(100, 100), new Vector2(100, 160));
            // After its object is destroyed, the probe gains no more phases and keeps only the
            // Started and Ended from before.
            Assert.Equal(2, probe.Phases.Count);
        }

        [Fact]
        public void CCButton_PressScalesAndReports_ClickReports_DisabledDoesNothing()
        {
            GameWorld.BootMain();
            var button = UIObject<CCButton>("Manual");
            var pressed = new List<bool>();
            int clicks = 0;
            button.onPress += (b, p) => pressed.Add(p);
            button.onClick += b => clicks++;

            Pointer.Down(button.gameObject, new Vector2(10, 10));
            // Pressing scales the button to 1.1, and release brings it back to 1.
            Assert.Equal(1.1f, button.transform.localScale.x, 3);
            Pointer.Up(new Vector2(10, 10));
            Assert.Equal(1f, button.transform.localScale.x, 3);
            // onPress reports true on press and false on release, and one down and up makes one
            // click.
            Assert.Equal(new[] { true, false }, pressed);
            Assert.Equal(1, clicks);

            button.SetEnable(false);
            Pointer.Click(button.gameObject, new Vector2(10, 10));
            // A disabled button gives neither a click nor a press report.
            Assert.Equal(1, clicks);
            Assert.Equal(2, pressed.Count);
        }

        [Fact]
        public void CCDragButton_FollowsTheFingerWithTouchOff_AndGlidesBack()
        {
            GameWorld.BootMain();
            var button = UIObject<CCDragButton>("Stirrer");
            button.transform.localPosition = new Vector3(100, 100, 0);
            Player.Step(1);

            Pointer.Down(button.gameObject, new Vector2(100, 100));
            Pointer.Drag(new Vector2(200, 150));
            Pointer.Drag(new Vector2(400, 250));
            // The button follows the finger to the last drag point, and touch is off while it is
            // dragged.
            Assert.Equal(new Vector3(400, 250, 0), button.transform.position);
            Assert.False(TallenorMainController.Instance.TouchEnable);

            Pointer.Up(new Vector2(400, 250));
            // Twelve seconds is enough for the glide back to end at the starting local position,
            // after which touch is on again.
            Player.StepSeconds(12f);
            Assert.Equal(new Vector3(100, 100, 0), button.transform.localPosition);
            Assert.True(TallenorMainController.Instance.TouchEnable);
        }

        [Fact]
        public void CCDragButton_HiddenWhileGlidingBack_GivesTouchBack_AndPressesAgain()
        {
            GameWorld.BootMain();
            var button = UIObject<CCDragButton>("Stirrer");
            button.transform.localPosition = new Vector3(100, 100, 0);
            int presses = 0;
            button.onPress += (b, press) => { if (press) presses++; };
            Player.Step(1);

            Pointer.Down(button.gameObject, new Vector2(100, 100));
            Pointer.Drag(new Vector2(400, 250));
            Pointer.Up(new Vector2(400, 250));
            Player.Step(2);
            // Hiding the button two frames into its glide back still turns touch back on.
            button.gameObject.SetActive(false);
            Assert.True(TallenorMainController.Instance.TouchEnable);

            button.gameObject.SetActive(true);
            Pointer.Down(button.gameObject, new Vector2(100, 100));
            // Once shown again, the button can be pressed, making the second press.
            Assert.Equal(2, presses);
        }

        static (ScrollRect strip, TallenorScrollDragButton button) Strip()
        {
            var strip = UIObject<ScrollRect>("Strip");
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(strip.transform, false);
            strip.content = (RectTransform)content.transform;
            // Only horizontal scrolling is allowed, and the item sits 50 to the right inside the
            // content.
            strip.vertical = false;
            var item = new GameObject("Item", typeof(RectTransform));
            item.transform.SetParent(content.transform, false);
            item.transform.localPosition = new Vector3(50, 0, 0);
            return (strip, item.AddComponent<TallenorScrollDragButton>());
        }

        [Fact]
        public void ScrollDragButton_PulledAcrossLeavesTheStrip_AlongScrollsIt()
        {
            GameWorld.BootMain();
            var (strip, button) = Strip();
            Player.Step(1);

            Pointer.Down(button.gameObject, new Vector2(50, 0));
            // The pull goes mostly up, 40 then 300 pixels against 2 then 10 sideways. The item
            // therefore leaves the strip and follows the finger while touch is off.
            Pointer.Drag(new Vector2(52, 40));
            Pointer.Drag(new Vector2(60, 300));
            Assert.Equal(new Vector3(60, 300, 0), button.transform.position);
            Assert.False(TallenorMainController.Instance.TouchEnable);
            Pointer.Up(new Vector2(60, 300));
            Player.StepSeconds(12f);
            Assert.Equal(new Vector3(50, 0, 0), button.transform.localPosition);
            Assert.True(TallenorMainController.Instance.TouchEnable);

            // A 100-pixel leftward drag along the strip leaves the item in place and scrolls the
            // content to -100.
            Pointer.DragFromTo(button.gameObject, new Vector2(50, 0), new Vector2(-50, 5));
            Assert.Equal(new Vector3(50, 0, 0), button.transform.localPosition);
            Assert.Equal(-100f, strip.content.anchoredPosition.x, 3);
        }

        static CakeStirrerProcess MakeBar()
        {
            // The bakery kits are put in place before the bar is created.
            Scenes.PutBakeryKits();
            return CakeStirrerProcess.Create();
        }

        [Fact]
        public void ProgressBar_SlidesIn_FillsByAddPersent_AndReportsFinishedOnce()
        {
            GameWorld.BootMain();
            CakeStirrerProcess bar = MakeBar();
            var mask = (RectTransform)bar.transform.Find("m_ProcessMask");
            int finished = 0;
            bar.onFinished += () => finished++;
            // The bar starts at y 450 and slides in to 320 within 0.6 seconds.
            Assert.Equal(450f, bar.transform.localPosition.y, 3);
            Player.StepSeconds(0.6f);
            Assert.Equal(320f, bar.transform.localPosition.y, 3);

            bar.AddPersent(0.5f);
            // Adding 0.5 makes the mask 250 wide. Adding 0.7 and 0.3 more, 1.5 in all, stops the
            // width at 488 and reports finished only once.
            Assert.Equal(250f, mask.rect.width, 3);
            bar.AddPersent(0.7f);
            bar.AddPersent(0.3f);
            Assert.Equal(488f, mask.rect.width, 3);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void ProgressBar_SetPercentReportsEachFullCall_HideRemovesIt()
        {
            GameWorld.BootMain();
            CakeStirrerProcess bar = MakeBar();
            var scores = new List<float>();
            int finished = 0;
            bar.onFinished += () => finished++;
            bar.onScoreChanged += scores.Add;
            bar.SetPercent(0.25f);
            bar.SetPercent(1.5f);
            bar.SetPercent(1f);
            // 1.5 is reported as 1. Each call that reaches full, the 1.5 and the 1, reports
            // finished, so there are two finishes.
            Assert.Equal(new[] { 0.25f, 1f, 1f }, scores);
            Assert.Equal(2, finished);

            bar.Hide();
            Player.StepSeconds(0.6f);
            // Hide removes the bar within 0.6 seconds.
            Assert.True(bar == null);
        }

        [Fact]
        public void FrameAnimation_StepsTheClipAFrameACall_AndReportsFinished()
        {
            GameWorld.BootMain();
            var go = new GameObject("Sieve");
            Animation anim = Clips(go, ("shake", 2f));
            var frames = go.AddComponent<CCFrameAniamtion>();
            // The shake clip is two seconds long and is stepped with 0.5.
            frames.Init("shake", 0.5f);
            int finished = 0;
            frames.onFinished += () => finished++;

            for (int i = 0; i < 15; i++) frames.PlayByFrame();
            // Fifteen calls bring the animation halfway, with the clip sampled at 28/30 seconds.
            Assert.Equal(0.5f, frames.GetPercent(), 3);
            Assert.Equal(28f / 30f, anim.GetClip("shake").LastSampledTime, 3);
            for (int i = 0; i < 16; i++) frames.PlayByFrame();
            // Sixteen more calls, 31 in all, report finished once.
            Assert.Equal(1, finished);
            frames.PlayByFrame();
            Assert.Equal(1, finished);
            // One call past the end reports nothing more and restarts the count at 2/30.
            Assert.Equal(2f / 30f, frames.GetPercent(), 3);
        }

        static CakeGuide MakeGuide()
        {
            Scenes.PutBakeryKits();
            return CakeGuide.Create();
        }

        [Fact]
        public void CakeGuide_DragArrowSlidesDown_AndStops()
        {
            GameWorld.BootMain();
            CakeGuide guide = MakeGuide();
            Transform arrow = guide.transform.Find("m_DragGuide");
            // The arrow starts at (300, 300) pointing down. After 0.4 seconds it has moved down by
            // between 0.5 and 1.5, while x stays at 300.
            guide.ShowDragGuide(new Vector3(300, 300, 0), GuideArrowType.Down);
            Player.StepSeconds(0.4f);
            Assert.True(arrow.gameObject.activeSelf);
            Assert.True(guide.InGuide);
            Assert.InRange(arrow.position.y, 298.5f, 299.5f);
            Assert.Equal(300f, arrow.position.x, 2);

            guide.Stop();
            Assert.False(arrow.gameObject.activeSelf);
            // Stop hides the arrow and ends the guide.
            Assert.False(guide.InGuide);
        }

        [Fact]
        public void CakeGuide_RotateHintDimsWhilePressed_AndComesBackAfterFiveIdleSeconds()
        {
            GameWorld.BootMain();
            CakeGuide guide = MakeGuide();
            Image rotate = guide.transform.Find("m_RotateGuide").GetComponent<Image>();
            guide.ShowRotateGuide(new Vector3(200, 200, 0));
            // With looping on, the rotate hint blinks, so its alpha has dropped below 1 after 0.7
            // seconds.
            guide.SetLoopEnable(true);
            Player.StepSeconds(0.7f);
            Assert.True(rotate.color.a < 1f);

            guide.SetDragPress(true);
            Player.StepSeconds(1f);
            // While the drag is pressed, the hint holds at half alpha.
            Assert.Equal(0.5f, rotate.color.a, 3);

            guide.SetDragPress(false);
            guide.Stop();
            Player.StepSeconds(4.5f);
            // After release and Stop, the hint is hidden at 4.5 seconds. By 5.5 seconds it is back
            // and the guide is running again.
            Assert.False(rotate.gameObject.activeSelf);
            Player.StepSeconds(1f);
            Assert.True(rotate.gameObject.activeSelf);
            Assert.True(guide.InGuide);
        }

        [Fact]
        public void CakeGuide_ShakeHintBlinks_AndStopsAfterTwentyOneFrames()
        {
            GameWorld.BootMain();
            CakeGuide guide = MakeGuide();
            Image shake = guide.transform.Find("m_ShakeGuide").GetComponent<Image>();
            guide.ShowShakeDragGuide(new Vector3(100, 100, 0), Vector3.right, Vector3.up);
            Assert.True(shake.gameObject.activeSelf);
            Player.StepSeconds(0.7f);
            Assert.True(shake.color.a < 1f);

            // Twenty guide frames keep the shake hint running; the twenty-first ends it and hides
            // the image.
            for (int i = 0; i < 20; i++) guide.AddGuideFrame();
            Assert.True(guide.InGuide);
            guide.AddGuideFrame();
            Assert.False(guide.InGuide);
            Assert.False(shake.gameObject.activeSelf);
        }

        [Fact]
        public void CakeGuide_DragArrowBetweenTwoPoints_SlidesFromTheStartTowardTheEnd()
        {
            GameWorld.BootMain();
            CakeGuide guide = MakeGuide();
            Transform arrow = guide.transform.Find("m_DragGuide");
            // Given two points, the arrow starts at the first and moves toward the second, 0.5 to
            // 1.5 down after 0.4 seconds.
            guide.ShowDragGuide(new Vector3(300, 300, 0), new Vector3(300, 100, 0));
            Player.StepSeconds(0.4f);
            Assert.InRange(arrow.position.y, 298.5f, 299.5f);
            Assert.Equal(300f, arrow.position.x, 2);
        }

        [Fact]
        public void CakeGuide_RotateHintsAfterADragArrowOrAgain_StopTheEarlierLoops_AndBlinkTheirOwnImage()
        {
            GameWorld.BootMain();
            CakeGuide guide = MakeGuide();
            Image rotate = guide.transform.Find("m_RotateGuide").GetComponent<Image>();
            guide.ShowDragGuide(new Vector3(300, 300, 0), GuideArrowType.Down);
            Player.StepSeconds(0.2f);
            Vector3 at = rotate.transform.position;
            // ShowRotateGuide without a position leaves the rotate image where it was, even 1.5
            // seconds later.
            guide.ShowRotateGuide();
            Player.StepSeconds(1.5f);
            Assert.Equal(at, rotate.transform.position);

            guide.ShowRotateGuide(new Vector3(200, 200, 0));
            Player.StepSeconds(0.7f);
            guide.SetDragPress(true);
            Player.StepSeconds(1f);
            // The positioned rotate hint dims to half alpha while pressed, as in the earlier test.
            Assert.Equal(0.5f, rotate.color.a, 3);

            Image lay = guide.transform.Find("m_LayRotateGuide").GetComponent<Image>();
            guide.ShowLayRotateGuide(new Vector3(150, 150, 0));
            Assert.True(lay.gameObject.activeSelf);
            Player.StepSeconds(0.7f);
            Assert.True(lay.color.a < 1f);
            // The lay rotate hint shows and blinks on its own image, while the rotate image stays
            // at half alpha.
            Assert.Equal(0.5f, rotate.color.a, 3);
        }

        [Fact]
        public void CakeRotateGuide_SlidesItsFingerFromStartToEnd()
        {
            GameWorld.BootMain();
            var root = new GameObject("CakeRotateGuide");
            // The root stays inactive while the private fields are set, so the guide only starts
            // once they are in place.
            root.SetActive(false);
            var rotateGuide = root.AddComponent<CakeRotateGuide>();
            var hand = new GameObject("Hand").AddComponent<CCGuideManager>();
            hand.transform.SetParent(root.transform, false);
            var start = new GameObject("Start").transform;
            var end = new GameObject("End").transform;
            end.position = new Vector3(10, 0, 0);
            Player.SetField(rotateGuide, "startPos", start);
            Player.SetField(rotateGuide, "endPos", end);
            // Each of the three times is one second. The finger is hidden at 0.9 seconds, shown at
            // 1.5 seconds between x 3 and 7 on its way from 0 to 10, and hidden again at 3
            // seconds.
            Player.SetField(rotateGuide, "time_01", 1f);
            Player.SetField(rotateGuide, "time_02", 1f);
            Player.SetField(rotateGuide, "time_03", 1f);
            root.SetActive(true);

            Transform finger = hand.transform.Find("Finger");
            Player.StepSeconds(0.9f);
            Assert.False(finger.gameObject.activeSelf);
            Player.StepSeconds(0.6f);
            Assert.True(finger.gameObject.activeSelf);
            Assert.InRange(finger.position.x, 3f, 7f);
            Player.StepSeconds(1.5f);
            Assert.False(finger.gameObject.activeSelf);
        }

        [Fact]
        public void SceneGuide_TapAreaRunsItsCallback_AndANewGuideFollowsADestroyedOne()
        {
            GameWorld.BootMain();
            CCGuideManager guide = Game.GameGenericSceneBase.Guide;
            // The scene guide lives under the UI canvas.
            Assert.Same(TallenorMainController.Canvas_UI.transform, guide.transform.parent);
            int taps = 0;
            guide.ShowTouch(new Vector3(300, 200, 0), () => { taps++; guide.Hide(); });
            Transform touch = guide.transform.Find("Touch");
            Assert.True(guide.transform.Find("HandClick").gameObject.activeSelf);

            // Tapping the hand image does not run the callback. Only the Touch area does, once,
            // and the callback's Hide then hides that area.
            Pointer.Click(guide.transform.Find("HandClick").gameObject);
            Assert.Equal(0, taps);
            Pointer.Click(touch.gameObject);
            Assert.Equal(1, taps);
            Assert.False(touch.gameObject.activeSelf);

            Object.Destroy(guide.gameObject);
            Player.Step(1);
            // After the guide is destroyed, reading Guide again gives a different, live guide.
            CCGuideManager next = Game.GameGenericSceneBase.Guide;
            Assert.True(next != null && next != guide);
            next.ShowFinger(Vector3.zero, new Vector3(100, 0, 0));
            Player.StepSeconds(3.1f);
            // The finger shows within 3.1 seconds of ShowFinger, and HideFinger hides it at once.
            Assert.True(next.transform.Find("Finger").gameObject.activeSelf);
            next.HideFinger();
            Assert.False(next.transform.Find("Finger").gameObject.activeSelf);
        }

        [Fact]
        public void StoveSwitch_PlaysItsClip_AndFadesTheLightInAndOut()
        {
            GameWorld.BootMain();
            var go = new GameObject("StoveSwitch");
            var control = go.AddComponent<GameSwitchControl>();
            Animation anim = Clips(go, ("on", 0.5f), ("off", 0.5f));
            var light = new GameObject("Light").AddComponent<MeshRenderer>();
            light.material = new Material((Shader)null);
            // The tint starts fully transparent.
            light.material.SetColor("_TintColor", new Color(1f, 0.5f, 0f, 0f));
            Player.SetField(control, "m_Switch", anim);
            Player.SetField(control, "m_LightRenderer", light);

            control.SetState(true);
            Assert.True(anim.IsPlaying("on"));
            Player.StepSeconds(1.1f);
            // Turning on plays the on clip and, within 1.1 seconds, fades the light's tint alpha
            // to 1 while keeping its colour.
            Assert.Equal(new Color(1f, 0.5f, 0f, 1f), light.material.GetColor("_TintColor"));

            control.SetState(false);
            Assert.True(anim.IsPlaying("off"));
            Player.StepSeconds(1.1f);
            // Turning off plays the off clip and fades the alpha back to 0.
            Assert.Equal(0f, light.material.GetColor("_TintColor").a, 3);
        }

        [Fact]
        public void MixerSwitch_TurnsOnAndOffAfterItsClip_AndRunsItsCallbacks()
        {
            GameWorld.BootMain();
            var go = new GameObject("MixerSwitch");
            // The object stays inactive until the renderer and textures are set.
            go.SetActive(false);
            Clips(go, ("on", 0.5f), ("off", 0.5f));
            var control = go.AddComponent<GameCakeSwitchControl>();
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.material = new Material((Shader)null);
            Texture on = new Texture2D(1, 1), off = new Texture2D(1, 1);
            Player.SetField(control, "m_MeshRender", renderer);
            Player.SetField(control, "m_Texture_On", on);
            Player.SetField(control, "m_Texture_Off", off);
            go.SetActive(true);
            var calls = new List<string>();

            // Asking for off while already off runs no callback.
            control.PlayOff(() => calls.Add("off while off"));
            control.PlayOn(() => calls.Add("on"));
            Player.StepSeconds(0.3f);
            Assert.Empty(calls);
            Player.StepSeconds(0.3f);
            // The on callback runs only after the 0.5-second clip, not at 0.3 seconds, and the on
            // texture is then shown.
            Assert.Equal(new[] { "on" }, calls);
            Assert.Same(on, renderer.material.GetTexture("_MainTex"));

            control.PlayOn(() => calls.Add("on again"));
            control.PlayOff(() => calls.Add("off"));
            Player.StepSeconds(0.6f);
            // A second on request while on is skipped. The off request runs its callback and shows
            // the off texture.
            Assert.Equal(new[] { "on", "off" }, calls);
            Assert.Same(off, renderer.material.GetTexture("_MainTex"));
        }

        [Fact]
        public void MixerSwitch_AskedTheOtherWayWhileItsClipPlays_TheLastRequestWins()
        {
            GameWorld.BootMain();
            Scenes.PutBakeryKits();
            // The switch comes from the bakery prefab, with its own clips and fields.
            var control = Object.Instantiate(Resources.Load<GameObject>("cake_juice_electric").transform.Find("Switch").gameObject).GetComponent<GameCakeSwitchControl>();
            var calls = new List<string>();
            control.PlayOn(() => calls.Add("on"));
            Player.StepSeconds(0.1f);
            control.PlayOff(() => calls.Add("off"));
            Player.StepSeconds(0.1f);
            control.PlayOn(() => calls.Add("on again"));
            Player.StepSeconds(0.3f);
            // Requests come at 0, 0.1 and 0.2 seconds, and only the last one's callback runs.
            Assert.Equal(new[] { "on again" }, calls);
        }

        [Fact]
        public void Effects_DestroyThemselves_WhenTheirTimeOrParticlesAreOver()
        {
            GameWorld.BootMain();
            var timed = new GameObject("Smoke").AddComponent<AutoDelayDestory>();
            var burst = new GameObject("Burst");
            var particles = burst.AddComponent<ParticleSystem>();
            var main = particles.main;
            main.loop = false;
            main.duration = 2f;
            burst.AddComponent<ParticleAutoDestory>();

            Player.StepSeconds(0.9f);
            Assert.True(timed != null);
            Player.StepSeconds(0.3f);
            // The timed effect is gone between 0.9 and 1.2 seconds.
            Assert.True(timed == null);
            Assert.True(burst != null);
            Player.StepSeconds(1.1f);
            // The two-second, non-looping burst is gone between 1.2 and 2.3 seconds.
            Assert.True(burst == null);
        }

        [Fact]
        public void UVAnimation_ScrollsTheTextureWhileShown()
        {
            GameWorld.BootMain();
            var go = new GameObject("Milk");
            go.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            var uv = go.AddComponent<GameUVAnimation>();
            Player.SetField(uv, "m_EndValue", 1f);
            Player.SetField(uv, "m_Time", 1f);
            Player.Step(1);
            Material mat = go.GetComponent<Renderer>().material;

            uv.StartShow();
            Player.StepSeconds(0.5f);
            // With end value 1 over one second, the offset is near 0.5 halfway and near 0 again
            // after 1.1 seconds.
            Assert.InRange(mat.GetTextureOffset("_MainTex").x, 0.4f, 0.6f);
            Player.StepSeconds(0.6f);
            Assert.InRange(mat.GetTextureOffset("_MainTex").x, 0f, 0.2f);
            uv.EndShow();
            Player.StepSeconds(1.5f);
            float stopped = mat.GetTextureOffset("_MainTex").x;
            Player.StepSeconds(0.5f);
            // Some time after EndShow, the offset no longer changes.
            Assert.Equal(stopped, mat.GetTextureOffset("_MainTex").x);
        }

        [Fact]
        public void AnimationTest_KeyPReplaysItsClip()
        {
            GameWorld.BootMain();
            var go = new GameObject("Model");
            go.SetActive(false);
            Animation anim = Clips(go, ("idle", 1f));
            Player.SetField(go.AddComponent<CCAnimationTest>(), "m_AniName", "idle");
            go.SetActive(true);
            Player.Step(2);
            // The clip does not play on its own at start.
            Assert.False(anim.IsPlaying("idle"));

            InputState.PressKey(KeyCode.P);
            Player.Step(1);
            InputState.ReleaseKey(KeyCode.P);
            Assert.True(anim.IsPlaying("idle"));
            // Pressing P plays the named clip once.
            Assert.Equal(WrapMode.Once, anim.wrapMode);
        }
    }
}
