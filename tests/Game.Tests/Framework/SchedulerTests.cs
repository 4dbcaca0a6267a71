using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class SchedulerTests
    {
        static List<string> log = new List<string>();

        static IEnumerator Logged(string name, IEnumerator wait)
        {
            yield return wait;
            log.Add(name);
        }

        static IEnumerator Until(Func<bool> condition)
        {
            yield return Wait.UntilTrue(condition);
            log.Add("until");
        }

        [Fact]
        public void Scheduler_runs_Wait_routines_to_their_end_on_game_time_and_stops_one_on_request()
        {
            GameScene.Start();
            log.Clear();
            Scheduler scheduler = ServiceLocator.Find<Scheduler>();
            bool released = false;
            IEnumerator stopped = Logged("stopped", Wait.Seconds(1));
            scheduler.StartRoutine(Logged("seconds", Wait.Seconds(2)));
            scheduler.StartRoutine(Logged("frames", Wait.Frames(3)));
            scheduler.StartRoutine(Until(() => released));
            scheduler.StartRoutine(stopped);
            scheduler.StopRoutine(stopped);

            GameScene.Frames(3);
            Assert.Equal(new[] { "frames" }, log);
            released = true;
            GameScene.Frames(1);
            Assert.Equal(new[] { "frames", "until" }, log);
            GameScene.Frames(60);
            Assert.Equal(new[] { "frames", "until", "seconds" }, log);
            Assert.True(Time.time >= 2f);
        }

        static IEnumerator<IYieldStatement> Download(string url, List<string> texts)
        {
            yield return CoYield.NextFrame();
            WWW www = new WWW(url);
            yield return CoYield.On(www);
            texts.Add(www.text);
        }

        static IEnumerator<IYieldStatement> Outer(IScheduler scheduler, string url, List<string> texts)
        {
            yield return scheduler.StartCoroutine(Download(url, texts));
            texts.Add("outer done");
        }

        [Fact]
        public void IScheduler_runs_a_routine_of_yield_statements_that_another_one_waits_for()
        {
            GameScene.Start();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "island data");
            IScheduler scheduler = ServiceLocator.Find<IScheduler>();
            List<string> texts = new List<string>();

            ICoroutine outer = scheduler.StartCoroutine(Outer(scheduler, new Uri(file).AbsoluteUri, texts));
            for (int i = 0; i < 200 && outer.IsRunning; i++)
            {
                GameScene.Frames(1);
                System.Threading.Thread.Sleep(5);
            }

            Assert.Equal(new[] { "island data", "outer done" }, texts);
        }

        static IEnumerator Yields(object value)
        {
            yield return null;
            yield return value;
            throw new InvalidOperationException("never reached");
        }

        static IEnumerator Throws()
        {
            yield return null;
            throw new InvalidOperationException("broken routine");
        }

        [Fact]
        public void UnityCoroutineTask_returns_the_int_its_routine_yields_and_rethrows_its_exception()
        {
            GameScene.Start();
            MonoBehaviour runner = ServiceLocator.Find<Scheduler>();
            UnityCoroutineTask<int> task = new UnityCoroutineTask<int>(Yields(42), runner);
            UnityCoroutineTask<int> failing = new UnityCoroutineTask<int>(Throws(), runner);
            Assert.False(task.IsDone);

            GameScene.Frames(2);

            Assert.True(task.IsDone);
            Assert.Equal(42, task.Value);
            Assert.True(failing.IsDone);
            Assert.Throws<InvalidOperationException>(() => failing.Value);
            Assert.Throws<InvalidOperationException>(() => failing.CheckForException());
        }

        [Fact]
        public void A_clock_timer_fires_again_every_interval_until_cancelled()
        {
            GameScene.Start();
            int calls = 0;
            IXBERO.Core.Timer timer = TimerManager.Instance.CreateClockTimer(DateTime.UtcNow, TimeSpan.FromMilliseconds(20), () => calls++);
            for (int i = 0; i < 3; i++)
            {
                GameScene.Frames(1);
                System.Threading.Thread.Sleep(30);
            }
            Assert.Equal(3, calls);

            timer.Cancel();
            System.Threading.Thread.Sleep(30);
            GameScene.Frames(1);
            Assert.Equal(3, calls);
        }
    }
}
