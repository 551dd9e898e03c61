using System.Collections.Generic;
using System.IO;
using CL15;
using Dd_LIB;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CL15.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does, without a window, and drives it frame by frame
    /// with a simulated mouse and keyboard.
    /// </summary>
    public class GameHarness
    {
        public const float Dt = 1f / 60f;
        public int MouseX;
        public int MouseY;

        /// <summary>The program runs from the repository root (it reads data/).</summary>
        public static void ToRepositoryRoot()
        {
            string dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "CL15.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Directory.SetCurrentDirectory(dir);
        }

        public GameHarness(string data = "data/cbd")
        {
            ToRepositoryRoot();
            TaskManager.Clear();
            GameG_CL15.CurSyahon = -1;
            CL16G.IsDebug = false;
            CL16G.Init(CL16G.GMODE.WINDOW);
            CL15D.Init(data, CL16G.IsDebug);
            Debug.Init();
            G_Data.MainData = new DdMain(new InitTask(), "ほたるびのマホウ", CL16G.WindowWidth, CL16G.WindowHeight,
                new List<string>(), new List<int>(), Color.White, DdMain.STATUS_PROGRAM.NORMAL);
            Frame();
        }

        /// <summary>Runs n frames with the buttons as given.</summary>
        public void Frame(int n = 1, bool left = false, bool right = false, params Keys[] keys)
        {
            for (int i = 0; i < n; i++)
            {
                GV.P_Input.Update(new MouseState(MouseX, MouseY, 0,
                    left ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                    right ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released),
                    new KeyboardState(keys));
                GV.P_Timer.Update(Dt);
                TaskManager.Update();
            }
        }

        public void MoveTo(int x, int y)
        {
            MouseX = x;
            MouseY = y;
            Frame();
        }

        /// <summary>Moves to (x,y), presses and releases the left button.</summary>
        public void Click(int x, int y)
        {
            MoveTo(x, y);
            Frame(1, true);
            Frame();
        }

        public void RightClick(int x, int y)
        {
            MoveTo(x, y);
            Frame(1, false, true);
            Frame();
        }

        /// <summary>Reads a field of the game's objects, private ones too.</summary>
        public static T Field<T>(object o, string name)
        {
            System.Type t = o as System.Type ?? o.GetType();
            System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
            return (T)f.GetValue(o is System.Type ? null : o);
        }

        /// <summary>The strategy map task's current mode.</summary>
        public static SLG_MainTask.MODE SlgMode
        {
            get { return Field<SLG_MainTask.MODE>(CL16G.SLG_Main_Ref, "CurMode"); }
        }

        /// <summary>Runs frames until the condition holds; fails after the given seconds of game time.</summary>
        public void RunUntil(System.Func<bool> cond, float seconds = 120)
        {
            for (int i = 0; i < seconds / Dt; i++)
            {
                if (cond())
                {
                    return;
                }
                Frame();
            }
            Assert.True(cond(), "condition not reached");
        }
    }
}
