using System.Threading;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class MainThreadQueueTests
    {
        private readonly GameFixture game;

        public MainThreadQueueTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Work that another thread hands to the main thread while the main thread runs the queued
        /// work (so the queue stays locked for a while) is kept and runs on a later frame.
        /// </summary>
        [Fact]
        public void WorkHandedOverWhileTheQueueRunsIsKept()
        {
            game.StartGame();
            try
            {
                ManualResetEvent firstRunning = new ManualResetEvent(false);
                bool secondRan = false;
                Thread handing = new Thread(() =>
                {
                    Game.Instance.InvokeGeneral(GeneralParameterlessQueueItem.Create(delegate { firstRunning.Set(); Thread.Sleep(200); }));
                    firstRunning.WaitOne();
                    Game.Instance.InvokeGeneral(GeneralParameterlessQueueItem.Create(delegate { secondRan = true; }));
                });
                handing.Start();
                for (int frame = 0; !secondRan; frame++)
                {
                    Assert.True(frame < 60 * 5, "the work handed over while the queue ran was dropped");
                    game.Frame();
                }
                handing.Join();
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
