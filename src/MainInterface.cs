using System.Collections.Generic;
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// 画面の切り替え先
    /// </summary>
    public enum Modes_CL15
    {
        PLAYWINDOW,
    }

    /// <summary>
    /// 画面下部のインターフェース（ボタン、ユニットリスト、情報枠）
    /// </summary>
    public class MainInterface
    {
        public enum BUTTON_ORDER
        {
            NO,
            STATUS,
            SELECT_SYAHON,
            UNIT,
            TURNEND,
            TITLE,
            SAVE,
            LOAD,
        }

        public BUTTON_ORDER B_Order = BUTTON_ORDER.NO;

        public MainInterface()
        {
        }

        public void InitSetForSeiryokuChoise(bool isfirst)
        {
            B_Order = BUTTON_ORDER.NO;
        }

        public bool IsCanInput()
        {
            return true;
        }

        public bool IsMove()
        {
            return false;
        }

        public void Draw_SeiryokuChoise(bool isonlydraw, bool start_move, int player_seiryoku, bool to_syahon)
        {
        }

        public void InitSetForSLG()
        {
            B_Order = BUTTON_ORDER.NO;
        }

        public int Draw_SLG(bool isonlydraw, int cur_seiryoku, List<SeiryokuParam> slist, int cursol_listnum, int money)
        {
            return -1;
        }

        public void SetInfoWakuMessage(string message, bool flag)
        {
        }

        public int GetInfoWakuStatus()
        {
            return -1;
        }

        public void CloseInfoWaku()
        {
        }

        public void Draw_CoffeeBreak(bool isonlydraw)
        {
        }

        public void Draw_Event()
        {
        }

        public void MoveToOtherMode(Modes_CL15 mode)
        {
            B_Order = BUTTON_ORDER.NO;
        }

        public void End()
        {
        }
    }
}
