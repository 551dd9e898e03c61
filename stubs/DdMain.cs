// 制作者のサポートライブラリ (Dd_LIB) の代わり: メインドライバー DdMain とタスク管理。
// DdMain はウィンドウ無しでも作れる (テスト用)。Run() で内側の MonoGame Game を作り、
// data/tex/ の共有テクスチャを読み、毎フレーム 入力・タイマー・音楽を更新してから
// 登録タスクの MainFunc[FuncNumber]() を登録順に1回ずつ呼ぶ (その間だけ SpriteBatch が有効)。
// GV (グローバルサービス)、G_Data、DdTimer、Task、taskMainFunc、TaskManager もここ。
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dd_LIB
{
    /// <summary>
    /// タスクの1フレーム分の関数
    /// </summary>
    public delegate void taskMainFunc();

    /// <summary>
    /// タスク。TaskManager が毎フレーム MainFunc[FuncNumber]() を呼ぶ
    /// </summary>
    public class Task
    {
        public taskMainFunc[] MainFunc;
        public int FuncNumber;

        public virtual void End()
        {
        }
    }

    /// <summary>
    /// 登録されたタスクを登録順に動かす
    /// </summary>
    public static class TaskManager
    {
        static List<Task> Tasks = new List<Task>();

        public static void AddTask(Task t)
        {
            Tasks.Add(t);
        }

        /// <summary>
        /// タスクを一覧から外す (End は呼ばない)
        /// </summary>
        public static void TargetKill(Task t)
        {
            Tasks.Remove(t);
        }

        /// <summary>
        /// 一覧の写しの上で各タスクを1回ずつ動かす。途中で外されたタスクは動かさない
        /// </summary>
        public static void Update()
        {
            Task[] list = Tasks.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                if (Tasks.Contains(list[i]) == false)
                {
                    continue;
                }
                list[i].MainFunc[list[i].FuncNumber]();
            }
        }

        public static void Clear()
        {
            Tasks.Clear();
        }
    }

    /// <summary>
    /// フレーム時間
    /// </summary>
    public class DdTimer
    {
        float DeltaTime = 0;

        /// <summary>
        /// 前のフレームからの経過秒
        /// </summary>
        public float GetDeltaTime()
        {
            return DeltaTime;
        }

        public void Update(float seconds)
        {
            DeltaTime = seconds;
        }
    }

    /// <summary>
    /// グローバルデータ
    /// </summary>
    public static class G_Data
    {
        public static DdDataSet DataSet;
        public static DdMain MainData;
    }

    /// <summary>
    /// グローバルサービス
    /// </summary>
    public static class GV
    {
        public static DdTimer P_Timer = new DdTimer();
        public static DdInput P_Input = new DdInput();
        public static Dd_LIB.System_Music.DdMusic P_Music = new Dd_LIB.System_Music.DdMusic();
        public static DdMain G_Main
        {
            get { return G_Data.MainData; }
        }
    }

    /// <summary>
    /// メインドライバー
    /// </summary>
    public class DdMain : IDisposable
    {
        public enum STATUS_PROGRAM
        {
            NORMAL,
            DEBUG,
            END
        }

        public STATUS_PROGRAM ProgStatus;
        /// <summary>
        /// true にするとゲームループを抜ける
        /// </summary>
        public bool IsEnd = false;

        STATUS_PROGRAM Mode;
        string Title;
        int Width;
        int Height;
        List<string> TexFiles;
        List<int> TexSizes;
        Color ClearColor;
        MainGame Game;

        public DdMain(Task initTask, string title, int w, int h, List<string> files, List<int> sizes, Color clear, STATUS_PROGRAM mode)
        {
            Title = title;
            Width = w;
            Height = h;
            TexFiles = files;
            TexSizes = sizes;
            ClearColor = clear;
            Mode = mode;
            ProgStatus = mode;
            TaskManager.AddTask(initTask);
        }

        public bool IsDebug()
        {
            return Mode == STATUS_PROGRAM.DEBUG;
        }

        /// <summary>
        /// ウィンドウを開いてゲームループを回す。IsEnd かウィンドウを閉じると戻る
        /// </summary>
        public void Run()
        {
            Game = new MainGame(this);
            Game.Run();
        }

        /// <summary>
        /// 終了処理。共有テクスチャを開放する
        /// </summary>
        public void End()
        {
            ProgStatus = STATUS_PROGRAM.END;
            GV.P_Music.Stop();
            Tex2D.ReleaseSharedTextures();
        }

        public void Dispose()
        {
            if (Game != null)
            {
                Game.Dispose();
                Game = null;
            }
        }

        /// <summary>
        /// 内側の MonoGame Game
        /// </summary>
        class MainGame : Game
        {
            DdMain Owner;
            GraphicsDeviceManager Graphics;
            SpriteBatch Batch;

            public MainGame(DdMain owner)
            {
                Owner = owner;
                Graphics = new GraphicsDeviceManager(this);
                Graphics.PreferredBackBufferWidth = owner.Width;
                Graphics.PreferredBackBufferHeight = owner.Height;
                IsMouseVisible = true;
                IsFixedTimeStep = true;
            }

            protected override void Initialize()
            {
                Window.Title = Owner.Title;
                base.Initialize();
            }

            protected override void LoadContent()
            {
                Batch = new SpriteBatch(GraphicsDevice);
                Tex2D.Device = GraphicsDevice;
                Texture2D[] list = new Texture2D[Owner.TexFiles.Count];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = Texture2D.FromFile(GraphicsDevice, "data/tex/" + Owner.TexFiles[i], DefaultColorProcessors.PremultiplyAlpha);
                }
                Tex2D.SetSharedTextures(list, Owner.TexSizes.ToArray());
            }

            protected override void Draw(GameTime gameTime)
            {
                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                GV.P_Input.Update(Mouse.GetState(), Keyboard.GetState());
                GV.P_Timer.Update(dt);
                GV.P_Music.Update(dt);

                GraphicsDevice.Clear(Owner.ClearColor);
                Batch.Begin();
                Tex2D.Batch = Batch;
                TaskManager.Update();
                Tex2D.Batch = null;
                Batch.End();

                base.Draw(gameTime);
                if (Owner.IsEnd)
                {
                    Exit();
                }
            }
        }
    }
}
