/*
 * Draws the interface at the bottom of the screen for faction choice, the strategy map and the
 * cafe, and reads the mouse on those screens. It is not a task: the owning task calls one Draw_
 * method per frame. Button presses are left in B_Order for the caller to act on and reset to NO.
 * The clicked entry of the map's list is returned from Draw_SLG. CurMove and BarMove slide the
 * faction bar in and out. Every Draw_ method calls DrawInfoWaku, which fades the message box in
 * and out over the rest. The InitSetFor methods and MoveToOtherMode clear the order and the box
 * when a screen starts.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// 画面の切り替え先
    /// </summary>
    public enum Modes_CL15
    {
        /// <summary>
        /// The only value, handled in MoveToOtherMode.
        /// </summary>
        PLAYWINDOW,
    }

    /// <summary>
    /// 画面下部のインターフェース（ボタン、ユニットリスト、情報枠）。
    /// タスクではなく、各タスクが毎フレームDraw_～を呼ぶ。命令はB_Orderに入れ、受け取った側がNOに戻す。
    /// 絵はcr2_MainInterface.png（y600より上。下はSLG_InfoWindowが使う）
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

        /// <summary>
        /// バーの動き
        /// </summary>
        enum MOVE
        {
            NO,
            IN,         //下から出てくる
            OUT,        //下へ隠れる（隠れたまま）
            OUT_IN,     //一度隠れてまた出てくる（勢力を選んだとき）
        }

        /// <summary>
        /// SetOrder writes only orders other than NO, so a press stays here across frames until the
        /// reader clears it or a screen reset does.
        /// </summary>
        public BUTTON_ORDER B_Order = BUTTON_ORDER.NO;

        //SLGのパネル（リスト＋ボタン）は画面下96ドット、勢力選択のバーは下32ドット
        const int PANEL_Y = 672;
        const int LIST_Y = 676;
        const int BUTTON_Y = 741;
        const int BAR_H = 32;
        /// <summary>
        /// Pixels per unit of GetDeltaTime, so the 32-pixel bar needs 32/400 = 0.08 units to move
        /// fully.
        /// </summary>
        const float MOVE_SPEED = 400;

        MOVE CurMove = MOVE.NO;
        /// <summary>
        /// Added to the bar's y, so BAR_H means fully hidden below the screen's edge.
        /// </summary>
        float BarMove = 0;      //下へずれている量。0で出きっている

        Tex2D SLGBackTex;
        Tex2D SeiryokuBackTex;
        Tex2D CoffeeBackTex;
        Tex2D InfoWakuTex;
        DdButton[] SLGButton;
        DdButton[] SeiryokuButton;
        DdButton CoffeeButton;
        DdOrgTextDraw BlackPopText;
        DdOrgTextDraw BlackText;

        /// <summary>
        /// Button i issues order i. The label arrays passed to DrawButtons must list their names in
        /// this same order.
        /// </summary>
        BUTTON_ORDER[] SLGOrder = { BUTTON_ORDER.STATUS, BUTTON_ORDER.UNIT, BUTTON_ORDER.TURNEND, BUTTON_ORDER.TITLE, BUTTON_ORDER.SAVE, BUTTON_ORDER.LOAD };
        BUTTON_ORDER[] SeiryokuOrder = { BUTTON_ORDER.STATUS, BUTTON_ORDER.SELECT_SYAHON };

        //情報枠 -1:なし 0:出現中 1:表示中 2:消える途中
        int InfoWakuStatus = -1;
        float InfoWakuAlpha = 0;
        string InfoWakuMessage = "";

        public MainInterface()
        {
            // All panels come from one texture in stacked bands: the map panel at y 0 to 96, the
            // faction bar at 96 to 128, the cafe panel at 128 to 224, the buttons at 224 to 248
            // and the message box at 256 to 416.
            SLGBackTex = new Tex2D(2, 1, 0, 0, 1024, 96);
            SLGBackTex.SetTexUV(0, 0, 0, 1024, 96);
            SeiryokuBackTex = new Tex2D(2, 1, 0, 0, 1024, BAR_H);
            SeiryokuBackTex.SetTexUV(0, 0, 96, 1024, BAR_H);
            CoffeeBackTex = new Tex2D(2, 1, 0, 0, 1024, 96);
            CoffeeBackTex.SetTexUV(0, 0, 128, 1024, 96);
            InfoWakuTex = new Tex2D(2, 1, 0, 0, 512, 160);
            InfoWakuTex.SetTexUV(0, 0, 256, 512, 160);

            SLGButton = new DdButton[SLGOrder.Length];
            for (int i = 0; i < SLGButton.Length; i++)
            {
                SLGButton[i] = NewButton();
            }
            SeiryokuButton = new DdButton[SeiryokuOrder.Length];
            for (int i = 0; i < SeiryokuButton.Length; i++)
            {
                SeiryokuButton[i] = NewButton();
            }
            CoffeeButton = NewButton();

            BlackPopText = new DdOrgTextDraw(CL16G.PFontData, 0, 0, Color.Black, 40);
            BlackText = new DdOrgTextDraw(CL16G.FontData, 0, 0, Color.Black, 120);
        }

        /// <summary>
        /// ボタン1つ（96×24、5状態を横に並べたもの）
        /// </summary>
        DdButton NewButton()
        {
            // Created at (0,0). DrawButtons and Draw_CoffeeBreak move each button into place every
            // frame with ChangePosition.
            DdButton b = new DdButton(2, 0, 0, 96, 24, 96, 24, null);
            b.SetTexUV(DdButton.ButtonStatus.OFF_STATUS, 0, 224);
            b.SetTexUV(DdButton.ButtonStatus.MOUSEON_STATUS, 96, 224);
            b.SetTexUV(DdButton.ButtonStatus.PUSH_STATUS, 192, 224);
            b.SetTexUV(DdButton.ButtonStatus.SELECT_STATUS, 288, 224);
            b.SetTexUV(DdButton.ButtonStatus.CANNOT_STATUS, 384, 224);
            return b;
        }

        /// <summary>
        /// 勢力選択用にする。true:バーが下から出てくる（出きるまでIsCanInputはfalse）、false:待たずにそのまま
        /// </summary>
        public void InitSetForSeiryokuChoise(bool isfirst)
        {
            B_Order = BUTTON_ORDER.NO;
            InfoWakuStatus = -1;
            if (isfirst)
            {
                // The bar starts fully hidden and rises, so IsCanInput stays false until CalcMove
                // brings BarMove to 0.
                BarMove = BAR_H;
                CurMove = MOVE.IN;
            }
            else
            {
                BarMove = 0;
                CurMove = MOVE.NO;
            }
        }

        public bool IsCanInput()
        {
            // CalcMove sets BarMove to exactly 0 when a rise ends, so this float comparison holds.
            // A bar left hidden by OUT has BarMove equal to BAR_H and never allows input.
            return CurMove == MOVE.NO && BarMove == 0;
        }

        public bool IsMove()
        {
            return CurMove != MOVE.NO;
        }

        /// <summary>
        /// 勢力選択のバー。start_moveはそのフレームだけtrue：to_syahonなら隠れる、でなければ一度隠れて出直す
        /// </summary>
        public void Draw_SeiryokuChoise(bool isonlydraw, bool start_move, int player_seiryoku, bool to_syahon)
        {
            if (start_move)
            {
                // start_move only starts the motion. CalcMove below is what advances it on this
                // frame and every later one.
                CurMove = to_syahon ? MOVE.OUT : MOVE.OUT_IN;
            }
            CalcMove(BAR_H);

            // Example: BarMove 16 gives y = 768 - 32 + 16 = 752, with the bar half hidden.
            int y = CL16G.WindowHeight - BAR_H + (int)BarMove;
            SeiryokuBackTex.Draw(0, y);
            string mes = "勢力を選んでください";
            // -1 means no faction has been picked yet.
            if (player_seiryoku != -1)
            {
                mes = "勢力：" + GameG_CL15.SeiryokuList[player_seiryoku].Name;
            }
            BlackPopText.Draw(mes, 16, y + 8);

            // Buttons sit at x 812 and 912. While the bar moves they are drawn but no press is
            // returned.
            BUTTON_ORDER order = DrawButtons(SeiryokuButton, SeiryokuOrder, new string[] { "ステータス", "写本選択" }, 812, y + 4, isonlydraw || CurMove != MOVE.NO);
            SetOrder(order);
            DrawInfoWaku();
        }

        /// <summary>
        /// 戦略マップ用にする（ボタン、リスト、情報枠を閉じる）
        /// </summary>
        public void InitSetForSLG()
        {
            B_Order = BUTTON_ORDER.NO;
            InfoWakuStatus = -1;
            BarMove = 0;
            CurMove = MOVE.NO;
        }

        /// <summary>
        /// 戦略マップのパネル。クリックされたリストの番号を返す：0～9がユニット、10+kが内政k、なしは-1。
        /// 空きと払えないものは返さない。魔光将（タワー）はここでカーソルに持たせる（戻り値は-1）
        /// </summary>
        public int Draw_SLG(bool isonlydraw, int cur_seiryoku, List<SeiryokuParam> slist, int cursol_listnum, int money)
        {
            int ret = -1;
            int player = GameG_CL15.PlayerSeiryoku;
            // The lists always show the player's faction. cur_seiryoku is used only for the "whose
            // turn" label.
            SeiryokuParam my = slist[player];
            CursolUnitController cont = CL16G.SLG_Main_Ref.CurUnitCont;
            Point cur = GV.P_Input.GetCurPoint();
            // Read once per frame and shared by all three lists. isonlydraw turns off list clicks.
            bool is_click = !isonlydraw && GV.P_Input.GetButtonData(BUTTONDATA.LEFT) == BUTTONSTATUS.NOW_PRESS;

            SLGBackTex.Draw(0, PANEL_Y);

            //ユニット（資金）
            for (int i = 0; i < my.UnitList.Count && i < 10; i++)
            {
                int unit = my.UnitList[i].CurUnitNum;
                if (unit == CL15C.NOUNIT)
                {
                    continue;
                }
                int x = 8 + 41 * i;
                bool iscan = my.UnitList[i].CurDst <= money;
                DrawListUnit(unit, cursol_listnum == i, iscan, x, my.UnitList[i].GetKoyouHP(player, player, GameG_CL15.UnitList), my.UnitList[i].CurDst);
                // A click counts only on an affordable entry for which GetCursolStatus returns 0.
                // If several entries match, the last one wins.
                if (is_click && iscan && CL16G.UMark.GetCursolStatus(cur.X, cur.Y, x, LIST_Y) == 0)
                {
                    ret = i;
                }
            }
            //内政（資材）
            bool is_naisei = cont.GetUnitTypeOfCurSelected() == CursolUnitController.UNIT_TYPE.NAISEI || cont.GetUnitTypeOfCurSelected() == CursolUnitController.UNIT_TYPE.NAISEI_UNIT;
            for (int k = 0; k < my.NaiseiList.Count && k < 5; k++)
            {
                int x = 430 + 41 * k;
                bool iscan = my.NaiseiList[k].CurDst <= my.Shizai;
                UnitMark.WAKU_TYPE waku = UnitMark.WAKU_TYPE.TWO_BLACK;
                if (is_naisei && cursol_listnum == 10 + k)
                {
                    waku = UnitMark.WAKU_TYPE.TWO_RED;
                }
                CL16G.UMark.DrawNaisei(my.NaiseiList[k].Type, waku, x, LIST_Y, 255);
                if (!iscan)
                {
                    CL16G.UMark.DrawFront(x + 1, LIST_Y + 1, UnitMark.FRONT_TEX.BLACK, 255);
                }
                BlackPopText.Draw(my.NaiseiList[k].CurDst.ToString(), x + 3, LIST_Y + 2);
                if (is_click && iscan && CL16G.UMark.GetCursolStatus(cur.X, cur.Y, x, LIST_Y) == 0)
                {
                    ret = 10 + k;
                }
            }
            //魔光将（精神値）。持っている（Lv1以上）ものだけ。新しく置けるのは1ターンに1体
            int m_x = 660;
            for (int u = CL15C.UNIT_MAKOUSYOU_START; u <= CL15C.UNIT_MAKOUSYOU_END && m_x <= CL16G.WindowWidth - 64; u++)
            {
                UnitParam mu = GameG_CL15.UnitList[u];
                // Entries with Lv 0 or less, or whose DUNIT.TYPE column is not 2, take no place in
                // the list.
                if (mu.Lv <= 0 || CL15D.GetInt(CL15D.FORMAT.UNIT, 0, DUNIT.TYPE, u) != 2)
                {
                    continue;
                }
                bool iscan = mu.CurSeishinDst <= GameG_CL15.Seishin && CL16G.MapPoCont.CheckCanSelectMakousyouForList(u);
                bool issel = cont.GetUnitTypeOfCurSelected() == CursolUnitController.UNIT_TYPE.MAKOUSYOU && cursol_listnum == u - CL15C.UNIT_MAKOUSYOU_START + 10;
                DrawListUnit(u, issel, iscan, m_x, mu.GetKoyouHP(player, player, GameG_CL15.UnitList), mu.CurSeishinDst);
                // These entries are not returned. They are put straight onto the cursor, with a
                // new list holding the same UnitParam objects as UnitList. This happens only while
                // the cursor controller is in TYPE.NO mode.
                if (is_click && iscan && cont.GetCurMode() == CursolUnitController.TYPE.NO && CL16G.UMark.GetCursolStatus(cur.X, cur.Y, m_x, LIST_Y) == 0)
                {
                    cont.SetData(CursolUnitController.UNIT_TYPE.MAKOUSYOU, new List<UnitParam>(GameG_CL15.UnitList), u);
                    if (GameG_CL15.CurHyouji == 1)
                    {
                        GameG_CL15.TempHyouji = 0;
                    }
                    CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
                }
                m_x += 41;
            }
            // One click sound for a list pick. The entries handled above play their own sound.
            if (ret != -1)
            {
                CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
            }

            //誰のターンか、手持ち
            if (cur_seiryoku >= 0 && cur_seiryoku < slist.Count)
            {
                BlackPopText.Draw(slist[cur_seiryoku].Name + "のターン", 8, BUTTON_Y + 4);
            }
            BlackText.Draw("ターン" + GameG_CL15.CurTurn + " 資金" + money + " 資材" + my.Shizai + " 精神" + GameG_CL15.Seishin, 200, BUTTON_Y + 4);

            string unit_name = "内政表示";
            // The label names the view that CurHyouji is showing: 0 reads "内政表示" and 1 reads
            // "ユニット表示".
            if (GameG_CL15.CurHyouji == 1)
            {
                unit_name = "ユニット表示";
            }
            // Six buttons at 420 + 100i, the last ending at 1016.
            BUTTON_ORDER order = DrawButtons(SLGButton, SLGOrder, new string[] { "ステータス", unit_name, "ターン終了", "タイトル", "セーブ", "ロード" }, 420, BUTTON_Y, isonlydraw);
            if (order == BUTTON_ORDER.UNIT)
            {
                //ユニット表示と内政表示を切り替える
                GameG_CL15.CurHyouji = 1 - GameG_CL15.CurHyouji;
            }
            SetOrder(order);
            DrawInfoWaku();
            return ret;
        }

        /// <summary>
        /// リストのユニット1つ。選択中は赤枠、払えないものは暗く、左上に値段
        /// </summary>
        void DrawListUnit(int unit, bool issel, bool iscan, int x, int hp, int dst)
        {
            UnitMark.WAKU_TYPE waku = UnitMark.WAKU_TYPE.TWO_BLACK;
            if (issel)
            {
                waku = UnitMark.WAKU_TYPE.TWO_RED;
            }
            UnitMark.FRONT_TEX ft = UnitMark.FRONT_TEX.NO;
            if (!iscan)
            {
                ft = UnitMark.FRONT_TEX.BLACK;
            }
            CL16G.UMark.Draw(unit, waku, x, LIST_Y, hp, 255, ft);
            BlackPopText.Draw(dst.ToString(), x + 3, LIST_Y + 2);
        }

        /// <summary>
        /// ボタンを横に並べて描き、押されたボタンの命令を返す（isonlydrawなら常にNO）
        /// </summary>
        BUTTON_ORDER DrawButtons(DdButton[] buttons, BUTTON_ORDER[] orders, string[] names, int x, int y, bool isonlydraw)
        {
            BUTTON_ORDER ret = BUTTON_ORDER.NO;
            for (int i = 0; i < buttons.Length; i++)
            {
                // GetButtonStatusAndDraw runs even when isonlydraw is set, so hover and press
                // looks still appear. Only the returned order is suppressed, and the last pushed
                // button wins.
                buttons[i].ChangePosition(x + 100 * i, y);
                if (buttons[i].GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_STATUS && !isonlydraw)
                {
                    ret = orders[i];
                }
                // The label starts 48 - 8n into the 96-wide button for n characters. For example,
                // "セーブ" starts at 24 and is centred when each character is 16 pixels wide.
                BlackPopText.Draw(names[i], x + 100 * i + 48 - names[i].Length * 8, y + 4);
            }
            return ret;
        }

        void SetOrder(BUTTON_ORDER order)
        {
            if (order != BUTTON_ORDER.NO)
            {
                B_Order = order;
                CL16G.Sound.Play_SystemSound(CL15SoundControler.SYSTEM_SOUND.INTERFACE_CLICK);
            }
        }

        /// <summary>
        /// バーの出入り。hはバーの高さ
        /// </summary>
        void CalcMove(int h)
        {
            // OUT stops with the bar hidden and CurMove NO. OUT_IN turns into IN at the bottom and
            // rises on the following frames.
            float d = GV.P_Timer.GetDeltaTime() * MOVE_SPEED;
            switch (CurMove)
            {
                case MOVE.IN:
                    BarMove -= d;
                    if (BarMove <= 0)
                    {
                        BarMove = 0;
                        CurMove = MOVE.NO;
                    }
                    break;
                case MOVE.OUT:
                case MOVE.OUT_IN:
                    BarMove += d;
                    if (BarMove >= h)
                    {
                        BarMove = h;
                        //隠れきったら、OUT_INはまた出てくる
                        CurMove = (CurMove == MOVE.OUT_IN) ? MOVE.IN : MOVE.NO;
                    }
                    break;
            }
        }

        /// <summary>
        /// 情報枠を開く。'\n'で改行。is_soundならジングルを鳴らす（アイテム入手）
        /// </summary>
        public void SetInfoWakuMessage(string message, bool is_sound)
        {
            // Calling this while the box is open restarts its fade-in from alpha 0 with the new
            // text.
            InfoWakuMessage = message;
            InfoWakuStatus = 0;
            InfoWakuAlpha = 0;
            if (is_sound)
            {
                CL16G.Sound.Play_SLGSound(CL15SoundControler.SLG_SOUND.LEVEL_UP);
            }
        }

        /// <summary>
        /// -1:なし 0:出現中 1:表示中（閉じられる） 2:消える途中
        /// </summary>
        public int GetInfoWakuStatus()
        {
            return InfoWakuStatus;
        }

        public void CloseInfoWaku()
        {
            // A box that is closed (-1) or already fading out (2) is left as it is.
            if (InfoWakuStatus == 0 || InfoWakuStatus == 1)
            {
                InfoWakuStatus = 2;
            }
        }

        /// <summary>
        /// 情報枠の出入りと描画。すべてのDraw_～から呼ぶ
        /// </summary>
        void DrawInfoWaku()
        {
            // At 800 per unit of delta time, a full fade from 0 to 255 takes about 0.32 units.
            // State 1 skips the switch and draws at 255.
            float d = GV.P_Timer.GetDeltaTime() * 800;
            switch (InfoWakuStatus)
            {
                case -1:
                    return;
                case 0:
                    InfoWakuAlpha += d;
                    if (InfoWakuAlpha >= 255)
                    {
                        InfoWakuAlpha = 255;
                        InfoWakuStatus = 1;
                    }
                    break;
                case 2:
                    InfoWakuAlpha -= d;
                    if (InfoWakuAlpha <= 0)
                    {
                        InfoWakuAlpha = 0;
                        InfoWakuStatus = -1;
                    }
                    break;
            }
            // The 512-wide box is centred on the 1024-wide screen (256 + 512/2 = 512), with its
            // text inset 20 pixels.
            InfoWakuTex.Draw(256, 280, (int)InfoWakuAlpha);
            BlackPopText.Draw(InfoWakuMessage, 276, 300, InfoWakuAlpha);
        }

        /// <summary>
        /// カフェのパネル。ボタンで写本（遊ぶ画面）へ
        /// </summary>
        public void Draw_CoffeeBreak(bool isonlydraw)
        {
            CoffeeBackTex.Draw(0, PANEL_Y);
            BlackPopText.Draw("行きたい場所をクリックしてください", 16, LIST_Y + 8);
            // The button spans 912 to 1008. Its label at 936 is the same 48 - 8*3 = 24 offset that
            // DrawButtons would use.
            CoffeeButton.ChangePosition(912, BUTTON_Y);
            if (CoffeeButton.GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_STATUS && !isonlydraw)
            {
                SetOrder(BUTTON_ORDER.SELECT_SYAHON);
            }
            BlackPopText.Draw("写本へ", 936, BUTTON_Y + 4);
            DrawInfoWaku();
        }

        /// <summary>
        /// カフェのイベント中。情報枠で結果を見せる
        /// </summary>
        public void Draw_Event()
        {
            CoffeeBackTex.Draw(0, PANEL_Y);
            BlackPopText.Draw("右クリックで戻る", 16, LIST_Y + 8);
            DrawInfoWaku();
        }

        /// <summary>
        /// カフェが白くなりきったところで呼ばれる。次の画面（写本選択）を始める
        /// </summary>
        public void MoveToOtherMode(Modes_CL15 mode)
        {
            B_Order = BUTTON_ORDER.NO;
            InfoWakuStatus = -1;
            switch (mode)
            {
                case Modes_CL15.PLAYWINDOW:
                    //次の写本：選べるようになった最後のもの
                    int next = System.Array.LastIndexOf(GameG_CL15.CanSelectSyahon, 1);
                    CL16G.SLG_Main_Ref.MoveToSLG(SLG_MainTask.MODE_MOVE_TO_SLG.SELECT_SYAHON, next, true, false);
                    break;
            }
        }

        public void End()
        {
            DdFunc.End(SLGBackTex);
            DdFunc.End(SeiryokuBackTex);
            DdFunc.End(CoffeeBackTex);
            DdFunc.End(InfoWakuTex);
            DdFunc.End(SLGButton);
            DdFunc.End(SeiryokuButton);
            DdFunc.End(CoffeeButton);
            DdFunc.End(BlackPopText);
            DdFunc.End(BlackText);
        }
    }
}
