// 制作者のサポートライブラリ (Dd_LIB) の代わり: 入力 DdInput と論理ボタンの列挙。
// 論理ボタンは左クリック・右クリックのどちらかに割り当てる (同じボタンに多くの名前がある)。
// 状態は 押した瞬間 / 押し続け / 離した瞬間 / 押していない の4つで、これも名前が多い。
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Dd_LIB
{
    /// <summary>
    /// 論理ボタン。LEFT 系は左ボタン、RIGHT 系と B は右ボタン
    /// </summary>
    public enum BUTTONDATA
    {
        //左ボタン
        L,
        LEFT,
        LEFT_CLICK,
        MOUSE_LEFT_CLICK,
        FIRE1,
        OK,
        S_5_L_1,    //オープニングの早送り (押し続け)
        //右ボタン
        RIGHT_CLICK,
        MOUSE_RIGHT_CLICK,
        B           //キャンセル
    }

    /// <summary>
    /// ボタンの状態
    /// </summary>
    public enum BUTTONSTATUS
    {
        //押していない
        NONE = 0,
        //押し続け (押した次のフレームから)
        PRESS = 1,
        NOW_ON = 1,
        //押した瞬間
        NOW_PRESS = 2,
        CLICK_FIRST_FRAME = 2,
        TRIG = 2,
        PUSH = 2,
        CLICK_NOW = 2,
        PRESSED = 2,
        //離した瞬間
        NOW_RELEASE = 3,
        ON = 3
    }

    public enum KEYBOARDDATA
    {
        C
    }

    /// <summary>
    /// マウスとキーボードの今と前のフレームの状態
    /// </summary>
    public class DdInput
    {
        MouseState CurMouse;
        MouseState PrevMouse;
        KeyboardState CurKeys;
        KeyboardState PrevKeys;

        /// <summary>
        /// 今の状態を前に回し、新しい状態を入れる (毎フレーム1回)
        /// </summary>
        public void Update(MouseState mouse, KeyboardState keys)
        {
            PrevMouse = CurMouse;
            PrevKeys = CurKeys;
            CurMouse = mouse;
            CurKeys = keys;
        }

        public BUTTONSTATUS GetButtonData(BUTTONDATA button)
        {
            if (button >= BUTTONDATA.RIGHT_CLICK)
            {
                return GetStatus(CurMouse.RightButton == ButtonState.Pressed, PrevMouse.RightButton == ButtonState.Pressed);
            }
            return GetStatus(CurMouse.LeftButton == ButtonState.Pressed, PrevMouse.LeftButton == ButtonState.Pressed);
        }

        /// <summary>
        /// キーの状態。flag は使わない
        /// </summary>
        public BUTTONSTATUS GetKeybordData(KEYBOARDDATA key, bool flag)
        {
            return GetStatus(CurKeys.IsKeyDown(Keys.C), PrevKeys.IsKeyDown(Keys.C));
        }

        /// <summary>
        /// マウスカーソルの位置 (ウィンドウのピクセル)
        /// </summary>
        public Point GetCurPoint()
        {
            return CurMouse.Position;
        }

        /// <summary>
        /// 前のフレームからのカーソルの移動量 (DsMap 用)
        /// </summary>
        internal Point GetCurMove()
        {
            return CurMouse.Position - PrevMouse.Position;
        }

        static BUTTONSTATUS GetStatus(bool cur, bool prev)
        {
            if (cur && !prev) return BUTTONSTATUS.NOW_PRESS;
            if (cur) return BUTTONSTATUS.PRESS;
            if (prev) return BUTTONSTATUS.NOW_RELEASE;
            return BUTTONSTATUS.NONE;
        }
    }
}
