/*
 * Runs the coffee-break screen of the game and gives it typed access to the loaded data tables.
 * CL15D wraps G_Data.DataSet: Init loads the data file, and the Get helpers read one cell as text
 * and parse it, addressed by a FORMAT block, a line, a field and an entry index. CoffeeBreakTask
 * is driven through MainFunc slots chosen by FuncNumber. MoveToCoffee picks the next coffee phase,
 * resets per-game state and builds the choice parameters; MainCoffee_1 then fades in, handles
 * location clicks and fades out to the play window, while Event_2 fades an event in and back out.
 * EveParamList holds the live choices and EveParamList_OnlyForDataLoad a mirror that Save and Load
 * carry across, so SetEventParam without a reset can rebuild the same choices.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dd_LIB;

namespace CL15
{
    /// <summary>
    /// Static, so every caller shares the one data set in G_Data and the one editor window.
    /// </summary>
    public static class CL15D
    {
        /// <summary>
        /// Created only when Init runs with isdebug set and stays null otherwise, so nothing may
        /// use it outside debug runs.
        /// </summary>
        public static Dd_EDIT.GridEditorForm Editor;

        /// <summary>
        /// The editor is shown before the data set exists but filled only after Load, because
        /// SetDataFromGData reads G_Data.DataSet, which is created and loaded in between; calling
        /// Init again replaces the data set.
        /// </summary>
        public static void Init(string data_path,
            bool isdebug)
        {
            if (isdebug == true)
            {
                Editor = new Dd_EDIT.GridEditorForm();
                Editor.Show();
            }

            // Replacing DataSet drops any earlier data, and every later CL15D call reads from the
            // newly loaded file.
            G_Data.DataSet = new DdDataSet();
            G_Data.DataSet.Load(data_path);

            if (isdebug == true)
            {
                Editor.SetDataFromGData();
                Editor.SetFileNameToTitle();
            }
        }
        /// <summary>
        /// fpart is unboxed with (int), so it must be a boxed int or an enum whose underlying type
        /// is int, such as DLOCATION.POSI_X; any other type throws InvalidCastException. int.Parse
        /// throws FormatException if the cell text is not a whole number.
        /// </summary>
        public static int GetInt(FORMAT format,
            int lnum,
            object fpart,
            int snum)
        {
            return int.Parse(G_Data.DataSet.GetData_S((int)format,
                lnum,
                (int)fpart,
                snum));
        }
        /// <summary>
        /// float.Parse uses the current culture, so a cell such as 1.5 parses differently where the
        /// decimal separator is a comma.
        /// </summary>
        public static float GetFloat(FORMAT format,
        int lnum,
        object fpart,
        int snum)
        {
            return float.Parse(G_Data.DataSet.GetData_S((int)format,
                lnum,
                (int)fpart,
                snum));
        }
        /// <summary>
        /// Returns the raw cell text; SetEventParam compares it with "-1" to detect an empty title
        /// slot.
        /// </summary>
        public static string GetString(FORMAT format,
        int lnum,
        object fpart,
        int snum)
        {
            return G_Data.DataSet.GetData_S((int)format,
                lnum,
                (int)fpart,
                snum);
        }
        /// <summary>
        /// Counts the entries on line lnum of the block, passing 0 as the third argument;
        /// MainBackDraw and SetEventParam use it as the loop bound for entry indices.
        /// </summary>
        public static int GetDataNum(FORMAT format,
            int lnum)
        {
            return G_Data.DataSet.GetData_S_Num((int)format,
                lnum,
                0);
        }
        /// <summary>
        /// Linear scan that returns the first entry index whose field equals search_text by ordinal
        /// string equality, or -1 if none matches. If entries 0 to 4 hold A, B, C, B, D, searching
        /// for B returns 1.
        /// </summary>
        public static int SearchData(FORMAT format,
            int lnum,
            object part,
            string search_text)
        {
            int snum = -1;
            int max = G_Data.DataSet.GetData_S_Num((int)format,
                lnum,
                0);

            for (int r = 0; r < max; r++)
            {
                if (G_Data.DataSet.GetData_S((int)format,
                    lnum,
                    (int)part,
                    r) == search_text)
                {
                    snum = r;
                    break;
                }
            }

            return snum;
        }

        /// <summary>
        /// Each member's numeric value is what the data set receives, MAP as 0 through NAISEI as 8,
        /// so inserting or reordering members would make every call read a different block.
        /// </summary>
        public enum FORMAT
        {
            MAP,
            SEIRYOKU,
            UNIT,
            ITEM,

            EVENT,
            LOCATION,
            MAPINFO,
            TREASURE,
            NAISEI,
        }
    }
    //----------------------------------------------------------------
    public class CoffeeBreakTask : Dd_LIB.Task
    {
        //ゲーム開始したときに、どの組み合わせがあるか決まっているのは前提
        //そして、その組み合わせの順番で進行することも前提
        //カフェブレイクの箇所でスラが減りゲームオーバーになることが提示されているため、
        //そこに気持ち的に誘導されるのではないか
        public Mode CurMode;
        /// <summary>
        /// Index of the coffee phase currently shown, used as the line of the EVENT block; it stays
        /// -1 until CalcNextEventNum or Load sets it.
        /// </summary>
        public int TargetCoffeeNum = -1;
        /// <summary>
        /// One state per coffee phase, sized to CL15C.MAX_COFFEE_BREAK_PHASENUM by the constructor;
        /// 0 marks a phase not yet picked in the current cycle, and CalcNextEventNum sets 1 on the
        /// phase it picks.
        /// </summary>
        public List<int> IsAreadyCoffeeNum;
        /// <summary>
        /// Overlay drawn last in every coffee frame with FadeinoutAlpha as its alpha; this is how
        /// the fade in and fade out appear.
        /// </summary>
        public Tex2D FadeinoutTex;
        /// <summary>
        /// Three horizontal background strips, drawn in array order by MainBackDraw.
        /// </summary>
        public Tex2D[] BackTex;
        /// <summary>
        /// Marker drawn at every location: sub-image 1 for the location under the cursor and 0 for
        /// the rest.
        /// </summary>
        public Tex2D EventPointTex;
        /// <summary>
        /// One name plate per location index, 14 in all, selected with the location number itself.
        /// </summary>
        public Tex2D LocationNameTex;
        public Tex2D LocationNameBackTex;
        public Tex2D LocationInfoBackTex;
        /// <summary>
        /// Ten title icons whose index is the number GetMakousyouNum returns.
        /// </summary>
        public Tex2D MakousyouMark;
        public DdOrgTextDraw StatusText;
        /// <summary>
        /// Kept as a float in the range 0 to 255; it starts at 255 so the screen opens fully
        /// covered.
        /// </summary>
        float FadeinoutAlpha = 255;

        public List<List<EventParam>> EveParamList;//コーヒーでの状態保存用リスト　ターン毎に減少
        public List<List<EventParam>> EveParamList_OnlyForDataLoad;//データのロードが発生したときに遷移する用のリスト　データのロードが発生しなかった場合かコーヒーブレイク内の行動ではターンは減少しない

        /// <summary>
        /// The first three Mode values serve as slot indices, so FuncNumber 0, 1 and 2 run Wait_0,
        /// MainCoffee_1 and Event_2; the other Mode members are states inside those functions, not
        /// slots.
        /// </summary>
        public CoffeeBreakTask()
        {
            MainFunc = new taskMainFunc[3];
            MainFunc[(int)Mode.FADEIN] = Wait_0;
            MainFunc[(int)Mode.COFFEE_MAIN] = MainCoffee_1;
            MainFunc[(int)Mode.MOVETO_EVENT] = Event_2;
            //-------------------
            FadeinoutTex = new Tex2D(16, 1, 0, 0, 1024, 1024);
            FadeinoutTex.SetTexUV(0,
                0,
                0,
                1024,
                1024);
            //-------------------
            BackTex = new Tex2D[3];
            // The strips are read from rows y 0, 512 and 640 with heights 512, 128 and 32, so the
            // last one ends at y 672, the row the event markers use next.
            BackTex[0] = new Tex2D(3, 1, 0, 0, 1024, 512);
            BackTex[0].SetTexUV(0, 0, 0, 1024, 512);
            BackTex[1] = new Tex2D(3, 1, 0, 512, 1024, 128);
            BackTex[1].SetTexUV(0, 0, 512, 1024, 128);
            BackTex[2] = new Tex2D(3, 1, 0, 640, 1024, 32);
            BackTex[2].SetTexUV(0, 0, 640, 1024, 32);
            //--------------
            EventPointTex = new Tex2D(3, 3, 0, 0, 32, 32);
            // Three 32 by 32 marker images side by side on the y 672 row, at x 0, 32 and 64.
            for (int r = 0; r < 3; r++)
            {
                EventPointTex.SetTexUV(r,
                    32 * r,
                    672,
                    32,
                    32);
            }
            //----------------
            LocationNameTex = new Tex2D(3, 14, 0, 0, 128, 32);
            // Names 0 to 6 sit on the y 672 row starting at x 128, after the markers; for r = 6
            // the x is 128 + 768 = 896, which ends at 1024. Names 7 to 13 fill the next row at y
            // 704, starting from x 0.
            for (int r = 0; r < 7; r++)
            {
                LocationNameTex.SetTexUV(r,
                    128 + 128 * r,
                    672,
                    128,
                    32);
            }
            for (int r = 7; r < 14; r++)
            {
                LocationNameTex.SetTexUV(r,
                    128 * (r - 7),
                    704,
                    128,
                    32);
            }
            // The name backing is at y 736; the two info panels at x 256 and 512 on the same row
            // are 128 high and end at y 864, where the ten 64-wide title icons start, covering x 0
            // to 640.
            LocationNameBackTex = new Tex2D(3, 1, 0, 0, 256, 32);
            LocationNameBackTex.SetTexUV(0, 0, 736, 256, 32);
            LocationInfoBackTex = new Tex2D(3, 2, 0, 0, 256, 128);
            for (int r = 0; r < 2; r++)
            {
                LocationInfoBackTex.SetTexUV(r,
                    256 + 256 * r,
                    736,
                    256,
                    128);
            }
            MakousyouMark = new Tex2D(3, 10, 0, 0, 64, 64);
            for (int r = 0; r < 10; r++)
            {
                MakousyouMark.SetTexUV(r,
                    64 * r,
                    864,
                    64,
                    64);
            }
            // Filled with zeros so every phase starts unpicked, and so Load can assign by index,
            // since Load writes into existing slots rather than adding new ones.
            IsAreadyCoffeeNum = new List<int>();
            for (int r = 0; r < CL15C.MAX_COFFEE_BREAK_PHASENUM; r++)
            {
                IsAreadyCoffeeNum.Add(0);
            }


            StatusText = new DdOrgTextDraw(CL16G.FontData,
               725,
               18 - 0,
               new Color(86, 64, 37),
               100);
        }


        /// <summary>
        /// Writes in the fixed order Load reads: the marker, the phase states with their count, the
        /// choice-occurrence table from GameG_CL15 (a count of 0 when it is null), a second marker,
        /// then the choice parameters with their row and column counts. Adding or moving a field
        /// here needs the same change in Load, or every later read is shifted.
        /// </summary>
        public void Save(DdSW sw)
        {
            sw.Write("EveIsAlready");
            sw.Write(IsAreadyCoffeeNum.Count.ToString());
            for (int r = 0; r < IsAreadyCoffeeNum.Count; r++)
            {
                sw.Write(IsAreadyCoffeeNum[r]);
            }
            if (GameG_CL15.IsAreadyChoise_Event == null)
            {
                sw.Write(0);
            }
            else
            {
                sw.Write(GameG_CL15.IsAreadyChoise_Event.Count);
                for (int r = 0; r < GameG_CL15.IsAreadyChoise_Event.Count; r++)
                {
                    sw.Write(GameG_CL15.IsAreadyChoise_Event[r].Count);
                    for (int a = 0; a < GameG_CL15.IsAreadyChoise_Event[r].Count; a++)
                    {
                        sw.Write(GameG_CL15.IsAreadyChoise_Event[r][a]);
                    }
                }

            }
            sw.Write("EveParam");
            // An absent or empty list is stored as a single row count of 0, with no
            // TargetCoffeeNum after it.
            if (EveParamList != null && EveParamList.Count != 0)
            {
                sw.Write(EveParamList.Count);
                for (int r = 0; r < EveParamList.Count; r++)
                {
                    sw.Write(EveParamList[r].Count);
                    for (int b = 0; b < EveParamList[r].Count; b++)
                    {
                        // Each EventParam writes its own fields, so EventParam.Save and
                        // EventParam.Load must stay in step with each other.
                        EveParamList[r][b].Save(sw);
                    }
                }
                // TargetCoffeeNum is written only after a non-empty parameter block, as Load reads
                // it only when the stored row count is not zero.
                sw.Write(TargetCoffeeNum.ToString());
            }
            else
            {
                sw.Write("0");
            }
        }
        /// <summary>
        /// Mirrors Save. A missing marker only shows a message box, and reading continues from the
        /// current position. The choice parameters go into EveParamList_OnlyForDataLoad, not the
        /// live list; MoveToCoffee with isflag_reset false later copies them into EveParamList.
        /// </summary>
        public void Load(DdSR sr)
        {
            if (sr.ReadString(1) != "EveIsAlready")
            {
                Dd_LIB.MsgBox.Show("EveIsAlready命令が見つかりません");
            }
            int r, rmax;
            // Slots are assigned by index, so the stored count must not exceed the list size set
            // in the constructor, or the assignment throws ArgumentOutOfRangeException; slots
            // beyond the stored count keep their current values.
            rmax = sr.ReadInt(1);
            for (r = 0; r < rmax; r++)
            {
                IsAreadyCoffeeNum[r] = sr.ReadInt(1);//1起こった、2起こらなかった、0はまだ起こってない
            }

            if (GameG_CL15.IsAreadyChoise_Event != null)
            {
                GameG_CL15.IsAreadyChoise_Event.Clear();
            }
            // The table is replaced rather than refilled, so its shape comes entirely from the
            // stream.
            GameG_CL15.IsAreadyChoise_Event = new List<List<int>>();
            rmax = sr.ReadInt(1);
            for (r = 0; r < rmax; r++)
            {
                GameG_CL15.IsAreadyChoise_Event.Add(new List<int>());

                int rmax2 = sr.ReadInt(1);
                for (int a = 0; a < rmax2; a++)
                {
                    GameG_CL15.IsAreadyChoise_Event[r].Add(sr.ReadInt(1));//1起こった、2起こらなかった、0はまだ起こってない
                }
            }

            if (sr.ReadString(1) != "EveParam")
            {
                Dd_LIB.MsgBox.Show("EveIsAlready命令が見つかりません");
            }
            if (EveParamList_OnlyForDataLoad != null)
            {
                EveParamList_OnlyForDataLoad.Clear();
            }
            EveParamList_OnlyForDataLoad = new List<List<EventParam>>();
            rmax = sr.ReadInt(1);
            EveParamList_OnlyForDataLoad = new List<List<EventParam>>();
            for (r = 0; r < rmax; r++)
            {
                EveParamList_OnlyForDataLoad.Add(new List<EventParam>());
                int rmax2 = sr.ReadInt(1);
                for (int a = 0; a < rmax2; a++)
                {
                    // Each parameter is built with its row and column indices and then reads its
                    // own fields.
                    EveParamList_OnlyForDataLoad[r].Add(new EventParam(r, a));
                    EveParamList_OnlyForDataLoad[r][a].Load(sr);
                }
            }
            // With zero rows, TargetCoffeeNum keeps whatever value it already had.
            if (rmax != 0)
            {
                TargetCoffeeNum = sr.ReadInt(1);
            }
        }

        //allが0になったら残りを再度設定する(終わり間際はほとんど終わってそうと思ってもらう)//一度起こったら次は起こすようにしているがそれを「何かのイベントで改善した」ように見せている
        //--------------------------------------------------------------------
        public void CalcNextEventNum()
        {
            // Collects the indices of phases still marked 0 and picks one at random, so each phase
            // is shown once per cycle; for states [1,0,0] the candidates are 1 and 2.
            List<int> nobishiro = new List<int>();
            for (int r = 0; r < IsAreadyCoffeeNum.Count; r++)
            {
                if (IsAreadyCoffeeNum[r] == 0)
                {
                    nobishiro.Add(r);
                }
            }
            // The random result is used as an index into the candidate list, so at least one phase
            // must be 0; with none, indexing the empty list throws.
            TargetCoffeeNum = nobishiro[Dd_LIB.DdFunc.GetRandomNum(0, nobishiro.Count)];
            IsAreadyCoffeeNum[TargetCoffeeNum] = 1;

            //以下allを0にする
            if (nobishiro.Count == 1)
            {
                // When the pick took the last remaining 0, every state is cleared, including the
                // one just set to 1, so the next call draws from all phases again. For [1,0,1] the
                // pick is 1, and the list then becomes [0,0,0].
                for (int r = 0; r < IsAreadyCoffeeNum.Count; r++)
                {
                    IsAreadyCoffeeNum[r] = 0;
                }
            }

        }

        /// <summary>
        /// Slot 0 does nothing. FADEOUT sets FuncNumber 0 when it hands control to the play window,
        /// so this task idles until MoveToCoffee selects slot 1 again.
        /// </summary>
        public void Wait_0()
        {
        }
        //-------------------------------------------------
        public void MainCoffee_1()
        {
            int r;
            // Both values are recomputed every frame and passed to MainBackDraw; a click found
            // here takes effect there, in DrawLocationInfo, which starts the event.
            int cursel_loc = -1;
            bool iscrick_loc = false;//ダブりクリックはしない前提で
            bool isdraw_playtex = false;
            switch (CurMode)
            {
                case Mode.FADEIN:
                    //------------------------------------
                    isdraw_playtex = true;

                    // The step is 500 per second, truncated to a whole number each frame. At about
                    // 0.0167 s per frame it is 8, so 255 reaches 0 in about 32 frames; a frame
                    // shorter than 0.002 s gives a step of 0.
                    FadeinoutAlpha = FadeinoutAlpha - (int)((Dd_LIB.GV.P_Timer.GetDeltaTime() * 500));
                    if (FadeinoutAlpha < 0)
                    {
                        FadeinoutAlpha = 0;
                        CurMode = Mode.COFFEE_MAIN;
                    }
                    break;
                case Mode.COFFEE_MAIN:
                    // Every location is tested, and the last one hit wins; the location count is
                    // read again from the data set on each loop test.
                    for (r = 0; r < CL15D.GetDataNum(CL15D.FORMAT.LOCATION,
                        0); r++)
                    {
                        int rcres = CheckLocationCursol(r,
                            Dd_LIB.GV.P_Input.GetCurPoint());
                        if (rcres == 0 || rcres == 1)
                        {
                            cursel_loc = r;
                        }
                        // A click plays the select sound here whether or not the location has an
                        // event entry in the current phase.
                        if (rcres == 1)
                        {
                            iscrick_loc = true;
                            CL16G.Sound.Play_CofeeSound(CL15SoundControler.COFFEE_SOUND.SELECT_POINT);
                        }
                    }
                    // Any button order other than NO starts the fade-out; the order itself is not
                    // inspected here.
                    if (CL16G.MI.B_Order != MainInterface.BUTTON_ORDER.NO)
                    {
                        CurMode = Mode.FADEOUT;
                    }
                    break;
                case Mode.FADEOUT:
                    //------------------------------------
                    isdraw_playtex = true;

                    FadeinoutAlpha = FadeinoutAlpha + (int)((Dd_LIB.GV.P_Timer.GetDeltaTime() * 500));
                    if (FadeinoutAlpha > 255)
                    {
                        FadeinoutAlpha = 255;
                        // Slot 0 is the empty Wait_0, so this task stops updating and drawing once
                        // the play window takes over.
                        FuncNumber = 0;
                        CL16G.MI.MoveToOtherMode(Modes_CL15.PLAYWINDOW);
                    }
                    break;
            }
            // Drawing runs in every state. During fades, isdraw_playtex asks the interface to draw
            // its play texture, and the overlay drawn last covers or reveals everything under it.
            MainBackDraw(cursel_loc,
                iscrick_loc);

            CL16G.MI.Draw_CoffeeBreak(isdraw_playtex);
            DrawStatus();

            FadeinoutTex.Draw((int)FadeinoutAlpha);
        }

        //---------------------------------------------------
        public void Event_2()
        {
            switch (CurMode)
            {
                case Mode.MOVETO_EVENT:
                    // Here the delta is added without an int cast, so the event fade moves at 500
                    // per second with no truncation step.
                    CL16G.Eve_Cont.EveAlpha += Dd_LIB.GV.P_Timer.GetDeltaTime() * 500;
                    if (CL16G.Eve_Cont.EveAlpha > 255)
                    {
                        CL16G.Eve_Cont.EveAlpha = 255;
                        CurMode = Mode.EVENT;
                    }
                    break;
                case Mode.EVENT:
                    //-----------------
                    if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.RIGHT_CLICK) == Dd_LIB.BUTTONSTATUS.TRIG)
                    {
                        CL16G.Sound.Play_CofeeSound(CL15SoundControler.COFFEE_SOUND.SELECT_POINT);
                        // A right click closes an open info panel (status 1); only when the
                        // interface reports -1 does it start returning to the coffee screen. Any
                        // other status only plays the sound.
                        if (CL16G.MI.GetInfoWakuStatus() == -1)
                        {
                            CurMode = Mode.RETURNTO_COFFEE;
                        }
                        else if (CL16G.MI.GetInfoWakuStatus() == 1)
                        {
                            CL16G.MI.CloseInfoWaku();
                        }
                    }
                    // A left click only closes an open info panel; it never leaves the event.
                    if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.LEFT_CLICK) == Dd_LIB.BUTTONSTATUS.TRIG)
                    {
                        //PLAYWINDOWに移行→情報枠解除という流れに見えてしまうが、まあ大丈夫でしょう
                        if (CL16G.MI.GetInfoWakuStatus() == 1)
                        {
                            CL16G.MI.CloseInfoWaku();
                        }
                    }
                    break;

                case Mode.RETURNTO_COFFEE:
                    CL16G.Eve_Cont.EveAlpha -= Dd_LIB.GV.P_Timer.GetDeltaTime() * 500;
                    if (CL16G.Eve_Cont.EveAlpha < 0)
                    {
                        // Control goes back to slot 1 in COFFEE_MAIN, skipping FADEIN, because the
                        // coffee map stayed drawn under the event.
                        FuncNumber = 1;
                        CL16G.Eve_Cont.EveAlpha = 0;
                        CurMode = Mode.COFFEE_MAIN;
                    }
                    break;
            }
            //---------
            MainBackDraw(-1,
                false);


            // The event is drawn with its own alpha, so the coffee map under it shows through
            // during both fades.
            CL16G.Eve_Cont.Draw((int)CL16G.Eve_Cont.EveAlpha);

            CL16G.MI.Draw_Event();
            DrawStatus();
        }
        //------------------------------------
        public void DrawStatus()
        {
            // count is the total number of characters in both numbers, including any minus sign,
            // and shifts the text left 6 pixels per character so its right end stays in about the
            // same place. With 120 and 45, count is 5 and x is 768 - 30 = 738.
            int count = GameG_CL15.CurMaryoku.ToString().Length +
                GameG_CL15.Seishin.ToString().Length;

            string text = "魔力値:" + GameG_CL15.CurMaryoku.ToString() +
                "｜精神値:" + GameG_CL15.Seishin.ToString();

            StatusText.Draw(text,
                768 - 6 * count,
                18);
        }

        public void MainBackDraw(int cursel_loc,
            bool iscrick_loc)
        {
            // Draws the map layer shared by both screens: the background strips, one marker per
            // location, then an info panel for each entry of the current phase.
            int r;
            //---------
            for (r = 0; r < BackTex.Length; r++)
            {
                BackTex[r].Draw();
            }

            //----------
            int max = CL15D.GetDataNum(CL15D.FORMAT.LOCATION,
                0);
            for (r = 0; r < max; r++)
            {
                int posix = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_X,
                r);
                int posiy = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_Y,
                r);
                // Only the hovered location uses the highlighted marker; sub-image 2 is never
                // selected here.
                if (r == cursel_loc)
                {
                    EventPointTex.ChangeUseVertexNum(1);
                }
                else
                {
                    EventPointTex.ChangeUseVertexNum(0);
                }
                EventPointTex.Draw(posix, posiy);
            }
            //------------------

            int max2;
            //---------------------
            max2 = CL15D.GetDataNum(CL15D.FORMAT.EVENT,
                TargetCoffeeNum);
            for (r = 0; r < max2; r++)
            {
                DrawLocationInfo(TargetCoffeeNum,
                    r,
                    cursel_loc,
                    iscrick_loc);
            }
        }
        //--------------
        public void DrawLocationInfo(int eve_num,
            int snum,
            int cursel_loc,
            bool iscrick)
        {
            // Each event entry names its location as text; the name is matched against the
            // LOCATION block to get the index used for position, name plate and hit test.
            string locatioinName = CL15D.GetString(CL15D.FORMAT.EVENT,
                eve_num,
                DEVENT.LOCATION,
                snum);
            int target_locationNum = -1;//locationが入る
            for (int r = 0; r < CL15D.GetDataNum(CL15D.FORMAT.LOCATION,
               0); r++)
            {

                if (CL15D.GetString(CL15D.FORMAT.LOCATION,
                    0,
                    DLOCATION.NAME,
                    r) == locatioinName)
                {
                    target_locationNum = r;
                    break;
                }
            }


            int posix = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_X,
                target_locationNum);
            int posiy = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_Y,
                target_locationNum);

            int is_leftdown = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.IS_LEFTDOWN,
                target_locationNum);
            // Locations flagged 1 have their panel moved 176 left and 95 down. For a location at
            // (400, 300) the base becomes (224, 395), the name backing goes to (253, 311) and the
            // first title icon to (253, 342).
            if (is_leftdown == 1)
            {
                posix = posix - 176;
                posiy = posiy + 95;
            }
            //---------------
            if (is_leftdown == -1)
            {
                // The value -1 selects panel 0 at offset (+12, -70); any other value, including 1
                // after the shift above, selects panel 1 at (+20, -82).
                LocationInfoBackTex.ChangeUseVertexNum(0);
                LocationInfoBackTex.Draw(posix + 12,
                posiy - 70);
            }
            else
            {
                LocationInfoBackTex.ChangeUseVertexNum(1);
                LocationInfoBackTex.Draw(posix + 12 + 8,
                posiy - 70 - 12);
            }
            //---------------
            LocationNameBackTex.Draw(posix + 29,
                posiy - 84);
            // The plate is chosen by location index, and only indices 0 to 13 have a plate set up
            // in the constructor.
            LocationNameTex.ChangeUseVertexNum(target_locationNum);
            LocationNameTex.Draw(posix + 38,
                posiy - 84);
            //-------------
            string makousyou;
            int makousyou_num;
            makousyou = CL15D.GetString(CL15D.FORMAT.EVENT,
                eve_num,
                DEVENT.MAKOUSYOU1,
                snum);
            makousyou_num = GetMakousyouNum(makousyou);
            // -1 means the text matched none of the ten names, as with the "-1" placeholder, so no
            // icon is drawn; the second icon sits 41 pixels to the right of the first.
            if (makousyou_num != -1)
            {
                MakousyouMark.ChangeUseVertexNum(makousyou_num);
                MakousyouMark.Draw(posix + 29,
                           posiy - 53);
            }
            makousyou = CL15D.GetString(CL15D.FORMAT.EVENT,
                eve_num,
                DEVENT.MAKOUSYOU2,
                snum);
            makousyou_num = GetMakousyouNum(makousyou);
            if (makousyou_num != -1)
            {
                MakousyouMark.ChangeUseVertexNum(makousyou_num);
                MakousyouMark.Draw(posix + 29 + 41,
                           posiy - 53);
            }

            //-----------
            if (iscrick == true &&
                cursel_loc == target_locationNum)
            {

                // A click on this entry's location switches to slot 2 and fades the event in, and
                // the speaker names are mapped through the same table as the title icons.
                // EveParamList must already hold a row for snum, and SetEventParam builds one for
                // every entry of the phase.
                FuncNumber = 2;
                CurMode = Mode.MOVETO_EVENT;
                int hona_nnum = GetMakousyouNum(CL15D.GetString(CL15D.FORMAT.EVENT,
                eve_num,
                DEVENT.SAY_MA1_NAME,
                snum));
                int kyou_nnum = GetMakousyouNum(CL15D.GetString(CL15D.FORMAT.EVENT,
                eve_num,
                DEVENT.SAY_MA2_NAME,
                snum));
                CL16G.Eve_Cont.Init(TargetCoffeeNum,
                    snum,
                    hona_nnum,
                    kyou_nnum,
                    EveParamList[snum]);
            }
        }
        public int CheckLocationCursol(int location,
            Point cur)
        {
            // Returns -1 when the cursor is outside, 0 when it is over the 20 by 20 box at the
            // location's position, and 1 when it is over the box and the left button was just
            // pressed. The bounds are exclusive: for a location at x 100, only X from 101 to 119
            // counts.
            int res = -1;
            int posix = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_X,
                location);
            int posiy = CL15D.GetInt(CL15D.FORMAT.LOCATION,
                0,
                DLOCATION.POSI_Y,
                location);

            if (posix < cur.X && cur.X < posix + 20 &&
                posiy < cur.Y && cur.Y < posiy + 20)
            {
                res = 0;
                if (Dd_LIB.GV.P_Input.GetButtonData(Dd_LIB.BUTTONDATA.LEFT_CLICK) == Dd_LIB.BUTTONSTATUS.TRIG)
                {
                    res = 1;
                }
            }

            return res;
        }
        //--------------
        public int GetMakousyouNum(string name)
        {
            // Maps each of ten names to the icon index 0 to 9 used by MakousyouMark; any other
            // text, including null, gives -1.
            int res = -1;

            switch (name)
            {
                //パンケーキ！
                case "シェード":
                    res = 0;
                    break;
                //不運の魔法少女
                case "リーブル":
                    res = 1;
                    break;
                //ファンタジア
                case "ニーサ":
                    res = 2;
                    break;
                //星虹
                case "シエル":
                    res = 3;
                    break;
                //洋菓子
                case "レスティ":
                    res = 4;
                    break;
                //美女と野獣
                case "リューク":
                    res = 5;
                    break;
                //王者の風格
                case "レオン":
                    res = 6;
                    break;
                //魔導を志す者
                case "ロイド":
                    res = 7;
                    break;
                //盤石の影
                case "マロン":
                    res = 8;
                    break;
                //貴婦人
                case "リシュー":
                    res = 9;
                    break;
            }

            return res;
        }
        //--------------------------------
        //-----------------------------------
        public void MoveToCoffee(bool isflag_reset)
        {
            // Slot 1 in FADEIN with alpha 255 starts the coffee screen fully covered, then fades
            // it in.
            FuncNumber = 1;
            CurMode = Mode.FADEIN;
            FadeinoutAlpha = 255;
            // With isflag_reset true a new phase is chosen. With false, the TargetCoffeeNum from
            // Load is kept, and SetEventParam uses it to rebuild the saved choices.
            if (isflag_reset == true)
            {
                CalcNextEventNum();
            }
            //カフェブレイク用の初期化を行う
            //::::まずはゲーム用で起こった変動を崩す
            GameG_CL15.CurSyahon = -1;//プレイヤーが操作するシャホンの配置番号
            GameG_CL15.CurTurn = 0;//ゲーム開始からの経過
            GameG_CL15.Makousyou_AreadySet = 0;//セットした称号数
            GameG_CL15.Gekiha_Seiryoku = 0;//撃破した精霊数
            GameG_CL15.Gekiha_Unit = 0;//撃破したユニット数
            GameG_CL15.Gekiha_Kuroikiri = 0;//撃破した黒い霧数
            for (int r = 0; r < GameG_CL15.Makousyou_SetStatus.Count; r++)
            {
                GameG_CL15.Makousyou_SetStatus[r] = 0;
            }
            //スラ関係を初期化
            for (int r = 0; r < GameG_CL15.UnitList.Length; r++)
            {
                // Only units whose base type in the UNIT block is 2 get CurSeishinDst reset to 1.
                if (CL15D.GetInt(CL15D.FORMAT.UNIT,
                    0,
                    DUNIT.TYPE,
                    GameG_CL15.UnitList[r].BaseUnitNum) == 2) //S＝スラ
                {
                    GameG_CL15.UnitList[r].CurSeishinDst = 1;
                }
            }
            //::::変動を崩し終えたらイベント量を設定する
            SetEventParam(TargetCoffeeNum,
                isflag_reset);

            CL16G.Music.Play(CL15MusicContoroler.MUSIC_TYPE.COFFEE,
                true);

        }
        //選択肢内容のセット
        public void SetEventParam(int eve_num,
            bool isflag_reset)
        {
            // Builds rmax rows of three choices for the phase: rows are the phase's event entries
            // and columns the three decision slots. A reset creates fresh choices and mirrors each
            // one into EveParamList_OnlyForDataLoad. Without a reset the mirror is copied back
            // instead, so a list loaded from a save must have the same shape.
            int rmax, r, a;

            // Old parameters are ended before they are dropped, so whatever they hold is released.
            if (EveParamList != null)
            {
                for (int t = 0; t < EveParamList.Count; t++)
                {
                    for (int tt = 0; tt < EveParamList[t].Count; tt++)
                    {
                        EveParamList[t][tt].End();
                    }
                }
            }
            EveParamList = new List<List<EventParam>>();

            if (isflag_reset == true)
            {
                if (EveParamList_OnlyForDataLoad != null)
                {
                    for (int t = 0; t < EveParamList_OnlyForDataLoad.Count; t++)
                    {
                        for (int tt = 0; tt < EveParamList_OnlyForDataLoad[t].Count; tt++)
                        {
                            EveParamList_OnlyForDataLoad[t][tt].End();
                        }
                    }
                }
                EveParamList_OnlyForDataLoad = new List<List<EventParam>>();
            }

            rmax = CL15D.GetDataNum(CL15D.FORMAT.EVENT,
            eve_num);
            for (r = 0; r < rmax; r++)
            {//[r][a]はr個目のデータの何番目の決定項目かをあらわしてる
                EveParamList.Add(new List<EventParam>());
                for (a = 0; a < 3; a++)
                {
                    EveParamList[r].Add(new EventParam(r, a));
                }
            }
            if (isflag_reset == true)
            {
                for (r = 0; r < rmax; r++)
                {
                    EveParamList_OnlyForDataLoad.Add(new List<EventParam>());
                    for (a = 0; a < 3; a++)
                    {
                        EveParamList_OnlyForDataLoad[r].Add(new EventParam(r, a));//index,決定項目
                    }
                }
            }

            //一度起こったイベントは起こらない設定に
            //一度起こったイベントでは、同一イベントでも起こり得る
            if (isflag_reset == true)
            {
                // The occurrence table is rebuilt as rmax by 3 zeros only on a reset; after a load
                // it keeps the values read from the save.
                if (GameG_CL15.IsAreadyChoise_Event != null)
                {
                    GameG_CL15.IsAreadyChoise_Event.Clear();
                }
                GameG_CL15.IsAreadyChoise_Event = new List<List<int>>();
                for (r = 0; r < rmax; r++)
                {
                    GameG_CL15.IsAreadyChoise_Event.Add(new List<int>());
                    for (a = 0; a < 3; a++)
                    {
                        GameG_CL15.IsAreadyChoise_Event[r].Add(0);
                    }
                }
            }


            int param_item_number = -1;
            //-------------------------------------
            //ロケーションナンバーを先にセットしておきアイテム取得できるロケーションの選択肢自動生成に備える
            for (a = 0; a < 3; a++)
            {
                // Location numbers and titles are filled for every row of column a before any
                // choice is generated, so the item check below can read LocationNum.
                for (r = 0; r < rmax; r++)
                {
                    string locatioinName = CL15D.GetString(CL15D.FORMAT.EVENT,
                                eve_num,
                                DEVENT.LOCATION,
                                r);
                    //------
                    EveParamList[r][a].LocationNum = CL15D.SearchData(CL15D.FORMAT.LOCATION,
                    0,
                    DLOCATION.NAME,
                    locatioinName);
                    //-------------
                    //そして称号も先にやっておく称号は手動設定できる
                    for (int rr = 0; rr < 2; rr++)
                    {
                        // MAKOUSYOU1 + rr reads MAKOUSYOU1 and the DEVENT member right after it. A
                        // "-1" cell ends the list, so a row may have zero, one or two titles, and
                        // a name outside the table is added as -1.
                        string makousyou = CL15D.GetString(CL15D.FORMAT.EVENT,
                            eve_num,
                            DEVENT.MAKOUSYOU1 + rr,
                            r);
                        if (makousyou == "-1")
                        {
                            break;
                        }
                        int makousyou_num = GetMakousyouNum(makousyou);
                        EveParamList[r][a].Makousyou.Add(makousyou_num);
                    }
                }

                // Rows with titles get ordinary choices, while a row with no titles whose location
                // has GET_ITEM 1 gets item choices instead. If several rows qualify,
                // param_item_number ends on the last one; rows that match neither keep their
                // default parameters.
                for (int rr = 0; rr < EveParamList.Count; rr++)
                {
                    if (isflag_reset == true)
                    {
                        if (EveParamList[rr][a].Makousyou.Count != 0)
                        {
                            EveParamList[rr][a].SetChoiseParam();
                            EveParamList_OnlyForDataLoad[rr][a].CopyParam(EveParamList[rr][a]);
                        }
                        //取得アイテム量上昇の前半　一つ目の文章LocationにDataLoadを設定
                        else if (CL15D.GetInt(CL15D.FORMAT.LOCATION,
                            0,
                            DLOCATION.GET_ITEM,
                            EveParamList[rr][a].LocationNum) == 1)
                        {
                            param_item_number = rr;
                            EveParamList[rr][a].SetChoiseParam_Item();
                            EveParamList_OnlyForDataLoad[rr][a].CopyParam(EveParamList[rr][a]);
                        }

                    }
                    else
                    {
                        // Without a reset, the mirror (filled by Load or by an earlier reset) is
                        // copied into the live list, so the choices shown after loading match
                        // those that were saved.
                        EveParamList[rr][a].CopyParam(EveParamList_OnlyForDataLoad[rr][a]);
                    }
                }
            }
            //-------
            if (isflag_reset == true &&
                param_item_number != -1)
            {
                //選択肢の個数のみループして個数は1～3しかないので十分
                for (int ee = 0; ee < 3; ee++)
                {
                    // The item row is then overwritten choice by choice. Choice 0 first looks for
                    // the first entry of CanSelectSyahon equal to 0; if one exists, it offers that
                    // index with Dst_Seishin of twice the index, or 70 for index 4, so index 3
                    // gives 6.
                    int is_zero_syahon = -1;//0は-1、成功番号は代入
                    if (ee == 0)
                    {
                        for (int er = 0; er < GameG_CL15.CanSelectSyahon.Length; er++)
                        {
                            if (GameG_CL15.CanSelectSyahon[er] == 0)
                            {
                                is_zero_syahon = er;
                                break;
                            }
                        }
                        if (is_zero_syahon != -1)
                        {
                            EveParamList[param_item_number][0].UpParam[0] = 1;
                            EveParamList[param_item_number][0].Target[0] = is_zero_syahon;
                            EveParamList[param_item_number][0].UpRate[0] = 1;
                            EveParamList[param_item_number][ee].Dst_Maryoku = 0;
                            if (is_zero_syahon != 4)
                            {
                                EveParamList[param_item_number][ee].Dst_Seishin = is_zero_syahon * 2;
                            }
                            else
                            {
                                EveParamList[param_item_number][ee].Dst_Seishin = 70;
                            }
                            // continue skips the item pick for choice 0 once such an entry was
                            // found.
                            continue;
                        }
                    }

                    // Candidates are items bought fewer than CL15C.ITEM_BUY_MAX times whose index
                    // is not already Target[0] of an earlier choice in this row, so two item
                    // choices in the row never share an item.
                    List<int> nbishiro = new List<int>();
                    for (int er = 0; er < GameG_CL15.ItemList.Length; er++)
                    {
                        if (GameG_CL15.ItemList[er].ShopBuyNum < CL15C.ITEM_BUY_MAX)//すべてのアイテム購入回数がもし3を超ててしまい、nbischoに登録できるアイテムがなくなったときのためのif文
                        {
                            bool is_overlapping = false;
                            for (int oo = 0; oo < ee; oo++)
                            {
                                if (EveParamList[param_item_number][oo].Target[0] == er)
                                {
                                    is_overlapping = true;
                                }
                            }
                            if (is_overlapping == false)
                            {
                                nbishiro.Add(er);
                            }
                        }

                    }
                    //--------   
                    int target_item = -1;
                    if (nbishiro.Count != 0)
                    {
                        target_item = nbishiro[Dd_LIB.DdFunc.GetRandomNum(0,
                            nbishiro.Count)];
                        EveParamList[param_item_number][ee].UpParam[0] = 2;
                        EveParamList[param_item_number][ee].Target[0] = target_item;
                        EveParamList[param_item_number][ee].UpRate[0] = 1;
                        EveParamList[param_item_number][ee].Dst_Maryoku = 0;
                        // Dst_Seishin grows by 5 per purchase, so an item bought twice gives 20 +
                        // 10 = 30.
                        EveParamList[param_item_number][ee].Dst_Seishin = 20 + GameG_CL15.ItemList[target_item].ShopBuyNum * 5;
                    }
                    else
                    {
                        // With no candidate left, the choice is marked empty with -1 in UpParam
                        // and Target.
                        EveParamList[param_item_number][ee].UpParam[0] = -1;
                        EveParamList[param_item_number][ee].Target[0] = -1;
                    }
                }
                //--------
                for (int tt = 0; tt < 3; tt++)
                {
                    // The finished item row is mirrored, so a save made after this point also
                    // stores the overrides.
                    EveParamList_OnlyForDataLoad[param_item_number][tt].CopyParam(EveParamList[param_item_number][tt]);
                }
            }
        }

        //--------------------
        public override void End()
        {
            // Releases every texture and the text drawer before base.End runs.
            Dd_LIB.DdFunc.End(StatusText);
            Dd_LIB.DdFunc.End(FadeinoutTex);
            Dd_LIB.DdFunc.End(BackTex);
            Dd_LIB.DdFunc.End(EventPointTex);
            Dd_LIB.DdFunc.End(LocationNameTex);
            Dd_LIB.DdFunc.End(LocationNameBackTex);
            Dd_LIB.DdFunc.End(LocationInfoBackTex);
            Dd_LIB.DdFunc.End(MakousyouMark);
            base.End();
        }
        /// <summary>
        /// FADEIN, COFFEE_MAIN and MOVETO_EVENT double as MainFunc slot indices 0, 1 and 2, so
        /// their order must stay fixed; CurMode holds one of these six states within whichever slot
        /// is running.
        /// </summary>
        public enum Mode
        {
            FADEIN,
            COFFEE_MAIN,
            MOVETO_EVENT,
            EVENT,
            RETURNTO_COFFEE,
            FADEOUT,
        }
    }
}
