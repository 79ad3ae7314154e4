/*
 * Checks the event bus, the scheduler and the frame-rate monitor against the engine's frame loop,
 * publishing events and running frames directly without booting the game.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class FrameworkTests : EngineTest
	{
		[Fact]
		public void RunReadyPublishedByTheRunReachesTheObjectEnablerListeningForLevelStarted()
		{
			ObjectEnabler enabler = Object.Instantiate(Resources.Load<ObjectEnabler>("Tests/ObjectEnabler"));
			GameObject gate = enabler.transform.Find("Gate").gameObject;
			Assert.False(gate.activeSelf);

			// Publishing RunReady is expected both to activate the gate and to disable the
			// enabler.
			EventBus.Publish(GameEvent.RunReady);

			Assert.True(gate.activeSelf);
			Assert.False(enabler.enabled);
		}

		[Fact]
		public void EventBusRunsEachListenerOnceAndSurvivesChangesDuringDispatch()
		{
			List<string> heard = new List<string>();
			UnityEngine.Events.UnityAction late = () => heard.Add("late");
			UnityEngine.Events.UnityAction once = () => heard.Add("once");
			UnityEngine.Events.UnityAction remover = null;
			remover = () =>
			{
				heard.Add("remover");
				EventBus.RemoveListener(CheatEventId.GameEntered, remover);
				EventBus.AddListener(CheatEventId.GameEntered, late);
			};
			// Listeners go in under StartRun but fire on GameEntered, so the expected list treats
			// both ids as one list. Trace: first publish runs once (added twice, heard once) and
			// remover, which swaps itself for late without late running yet; second gives once and
			// late; with once removed, third gives late; None adds nothing.
			EventBus.AddListener(CheatEventId.StartRun, once);
			EventBus.AddListener(CheatEventId.StartRun, once);
			EventBus.AddListener(CheatEventId.StartRun, remover);

			EventBus.Publish(CheatEventId.GameEntered);
			EventBus.Publish(CheatEventId.GameEntered);
			EventBus.RemoveListener(CheatEventId.StartRun, once);
			EventBus.Publish(CheatEventId.GameEntered);
			EventBus.Publish(GameEvent.None);

			Assert.Equal(new[] { "once", "remover", "once", "late", "late" }, heard);
		}

		[Fact]
		public void SchedulerDelayedCallsAndStopwatchFollowTheFrameLoop()
		{
			List<string> calls = new List<string>();
			Scheduler.DelayedCall(() => calls.Add("half a second"), 0.5f);
			Scheduler.DoActionNextFrame(() => calls.Add("next frame"));
			Scheduler.Start();

			// The next-frame call runs on the first frame and the half-second call only on the
			// thirtieth, which fits frames of 1/60 s.
			Engine.Frame();
			Assert.Equal(new[] { "next frame" }, calls);
			Engine.RunFrames(28);
			Assert.Single(calls);
			Engine.Frame();
			Assert.Equal("half a second", calls[1]);
			Assert.Equal(0.5f, Scheduler.GetElapsed(), 3);

			// While paused, elapsed and total time stay at 0.5, yet the 0.1 s call still runs;
			// after Resume another 0.5 s brings elapsed to 1.
			Scheduler.Pause();
			Scheduler.DelayedCall(() => calls.Add("while paused"), 0.1f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(0.5f, Scheduler.GetElapsed(), 3);
			Assert.Equal(0.5f, Scheduler.GetTime(), 3);
			Assert.Equal("while paused", calls[2]);

			Scheduler.Resume();
			Engine.RunSeconds(0.5f);
			Assert.Equal(1f, Scheduler.GetElapsed(), 3);
		}

		[Fact]
		public void FrameRateMonitorAveragesTheUnscaledFrameTime()
		{
			FrameRateMonitor monitor = new GameObject("Fps").AddComponent<FrameRateMonitor>();
			// With the time scale at zero only unscaled time advances, and 301 frames are expected
			// to average 60 fps.
			Time.timeScale = 0f;

			Engine.RunFrames(301);

			Assert.Equal(60, monitor.CurrentFps);
		}
	}
}
