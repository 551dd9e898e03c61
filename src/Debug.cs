/*
 * Keeps one shared red text drawer for on-screen debug messages: Init creates it from the shared
 * font, SetMessage stores text, DrawDebugMessage renders it and End releases it. Setting and
 * drawing do nothing once the program status is END, and nothing is drawn while the message is
 * empty.
 */
using Dd_LIB;
using static Dd_LIB.GV;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CL15
{
    public class Debug
    {
        static DdOrgTextDraw DebugText;
        public static void Init()
        {
            DebugText = new DdOrgTextDraw(CL16G.FontData, 0, 0, Color.Red, 100);
        }
            
        public static void SetMessage(string mes)
        {
            if (G_Main.ProgStatus == DdMain.STATUS_PROGRAM.END)
            {
                return;
            }
            DebugText.SetMessage(mes);
        }

        public static void DrawDebugMessage()
        {
            if (G_Main.ProgStatus == DdMain.STATUS_PROGRAM.END)
            {
                return;
            }
            if (DebugText.Message != "")
            {
                DebugText.Draw();
            }
        }

        public static void DrawDebugMessage(int x, int y)
        {
            // The new position stays set, so later calls of the parameterless overload draw here
            // too.
            DebugText.X = x;
            DebugText.Y = y;
            DrawDebugMessage();
        }

        public static void End()
        {
            DdFunc.End(DebugText);
        }
    }
}
