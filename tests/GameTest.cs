/*
 * Base fixture for every test class: the constructor makes a unique temp folder, routes engine
 * output into Said and boots the game on that folder, and Dispose unhooks the output and deletes
 * the folder. Parallel runs are disabled for the assembly because Engine.Output and Commands are
 * shared statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts the game afresh (main menu) with its own data folder, and drives it with host commands.
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Said = new List<string>();

        protected GameTest()
        {
            Directory.CreateDirectory(Dir);
            Engine.Output = Said.Add;
            Game.Boot(Dir);
        }

        protected void Run(params string[] commands)
        {
            foreach (string c in commands) Commands.Run(c);
        }

        protected void Restart()
        {
            // Reuses Dir, so stats stored before the call survive the reboot.
            Game.Boot(Dir);
        }

        protected static T Find<T>(string name) where T : Component
        {
            return Commands.Obj(name).GetComponent<T>();
        }

        public void Dispose()
        {
            Engine.Output = null;
            Directory.Delete(Dir, true);
        }
    }
}
