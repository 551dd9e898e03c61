using Dd_LIB;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace CL15
{
#if WINDOWS || XBOX
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            InitTask initTask = new InitTask();
            List<string> filenames = new List<string>
            {
                "cr0_opening.png",
                "cr1_saveload.png",
                "cr2_MainInterface.png",
                "cr3_Coffee.png",
                "cr4_Event.png",
                "cr5_chara.png",
                "cr6_Font0.png",
                "cr7_Font1.png",
                "cr8_Interface.png",
                "cr9_EventMessage.png",
                "cr10_Status.png",
                "cr11_PFont0.png",
                "cr12_PFont1.png",
                "cr13_LastInfo.png",
                "cr14_LastInfo2.png",
                "cr15_SLG.png",
                "cr16_White.png",
                "cr17_SLG_InfoWindow.png",
                "cr18_PFont_Small.png",
                "cr19_Font_Small.png"
            };

            //テクスチャサイズ
            List<int> texSize = new List<int>()
            {
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,
                1024,

                1024,
                1024,
                1024,
                256,
                256
            };

            CL16G.IsDebug = false;
            CL16G.Init(CL16G.GMODE.WINDOW);

            //DataBase初期化
            CL15D.Init("data/cbd", CL16G.IsDebug);

            Debug.Init();

            //メインドライバーにてゲームを開始
            using (DdMain game = new DdMain(initTask, "ほたるびのマホウ", CL16G.WindowWidth, CL16G.WindowHeight, filenames, texSize, Color.White, DdMain.STATUS_PROGRAM.NORMAL))
            {
                //メインドライバーの登録
                G_Data.MainData = game;

                //メインドライバー開始処理
                game.Run();

                //各グローバルデータ開放
                Debug.End();
                CL16G.End();
                GameG_CL15.End();

                //ゲーム終了処理
                game.End();
            }

        }
    }
#endif
}
