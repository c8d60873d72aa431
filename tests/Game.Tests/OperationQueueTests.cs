/*
 * Checks how MachineOperationQueue treats the Skippable and SkipBlock flags. A one-step
 * SimpleTransition stands at the head of the queue and is advanced by stepping UnityLoop in fixed
 * frames. Transition builds that transition on a freshly reset loop. Run steps frames of
 * Scene.FRAME until the given seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OperationQueueTests
    {
        private static SimpleTransition Transition(float seconds)
        {
            // The loop is reset before the transition is created, so the new object is the one the
            // frames advance.
            UnityLoop.Reset();
            SimpleTransition transition = new GameObject("Transition").AddComponent<SimpleTransition>();
            transition.Steps.Add(new SimpleTransition.TransitionStep() { DurationSeconds = seconds });
            return transition;
        }

        /// <summary>
        /// Steps whole frames, so the time run is the given seconds rounded up to frames.
        /// </summary>
        private static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Scene.FRAME)
            {
                UnityLoop.Step(Scene.FRAME);
            }
        }

        [Fact]
        public void NonSkippableOperationIsNotSkipped()
        {
            SimpleTransition transition = Transition(1f);
            MachineOperationQueue queue = new MachineOperationQueue();
            List<string> ran = new List<string>();
            queue.Enqueue(new ShowTransitionOperation(transition));
            queue.Enqueue(new LambdaOperation(() => ran.Add("after")) { Skippable = true });

            Run(0.1f);
            // The transition is not skippable, so Skip returns false and nothing is cut short.
            Assert.False(queue.Skip());
            // At about 0.6 s into a 1 s step the transition still plays, and the lambda behind it
            // has not run.
            Run(0.5f);
            Assert.True(transition.IsPlaying);
            Assert.Empty(ran);

            // By about 1.6 s the transition has ended, the lambda has run once and the queue is
            // empty.
            Run(1f);
            Assert.Equal(new[] { "after" }, ran);
            Assert.False(queue.IsRunning);
        }

        [Fact]
        public void SkipBlockStopsASkipFromReachingTheOperationsAfterIt()
        {
            SimpleTransition transition = Transition(1f);
            MachineOperationQueue queue = new MachineOperationQueue();
            List<string> ran = new List<string>();
            queue.Enqueue(new ShowTransitionOperation(transition) { Skippable = true });
            queue.Enqueue(new LambdaOperation(() => ran.Add("skipped")) { Skippable = true });
            queue.Enqueue(new LambdaOperation(() => ran.Add("block")) { Skippable = true, SkipBlock = true });
            queue.Enqueue(new LambdaOperation(() => ran.Add("after")) { Skippable = true });

            Run(0.1f);
            // Skip at 0.1 s ends the transition and the "skipped" lambda. It also takes the
            // SkipBlock operation, which never adds "block", but goes no further, so "after" still
            // runs.
            Assert.True(queue.Skip());
            Run(0.1f);

            Assert.Equal(new[] { "after" }, ran);
            Assert.False(queue.IsRunning);
        }
    }
}
