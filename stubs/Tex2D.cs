// 制作者のサポートライブラリ (Dd_LIB) の代わり: 2D 描画 (Tex2D, DdButton, DdOrgTextDraw, DdFontData) と DdFunc。
// 共有テクスチャ表 (番号 → Texture2D と一覧上のピクセルサイズ) は DdMain.Run が data/tex/ から埋める。
// 描画は今の SpriteBatch (タスク実行中だけ有る) に対して行い、無ければ何もしない。
// なのでウィンドウ無し (テスト) でも全部作って呼べる。
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dd_LIB
{
    /// <summary>
    /// テクスチャの矩形 (フレーム) を画面の矩形に引き伸ばして描く
    /// </summary>
    public class Tex2D
    {
        //共有テクスチャと一覧上のサイズ
        static Texture2D[] SharedTex = new Texture2D[0];
        static int[] SharedSize = new int[0];
        //今の描画先 (タスク実行中だけ)
        internal static SpriteBatch Batch;
        internal static GraphicsDevice Device;

        int TexIndex = -1;
        string FilePath;
        int FileTexW;
        int FileTexH;
        Texture2D OwnTex;

        Rectangle[] UV;
        int CurFrame = 0;
        int X;
        int Y;
        int W;
        int H;
        Color TexColor = Color.White;

        /// <summary>
        /// 共有テクスチャ texIndex を使う
        /// </summary>
        public Tex2D(int texIndex, int frames, int x, int y, int w, int h)
        {
            TexIndex = texIndex;
            Init(frames, x, y, w, h);
        }

        /// <summary>
        /// 画像ファイル path (texW×texH) を使う。初めて描くときに読む
        /// </summary>
        public Tex2D(int frames, string path, int texW, int texH, int x, int y, int w, int h)
        {
            FilePath = path;
            FileTexW = texW;
            FileTexH = texH;
            Init(frames, x, y, w, h);
        }

        void Init(int frames, int x, int y, int w, int h)
        {
            UV = new Rectangle[frames];
            for (int i = 0; i < frames; i++)
            {
                UV[i] = new Rectangle(0, 0, w, h);
            }
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        public void SetTexUV(int frame, int u, int v, int uw, int vh)
        {
            UV[frame] = new Rectangle(u, v, uw, vh);
        }

        /// <summary>
        /// 次から描くフレームを選ぶ (次に変えるまでそのまま)
        /// </summary>
        public void ChangeUseVertexNum(int frame)
        {
            CurFrame = frame;
        }

        public void SetTexColor(int r, int g, int b)
        {
            TexColor = new Color(r, g, b);
        }

        public void Draw()
        {
            Draw(X, Y, 255);
        }

        public void Draw(int alpha)
        {
            Draw(X, Y, alpha);
        }

        public void Draw(int x, int y)
        {
            Draw(x, y, 255);
        }

        public void Draw(int x, int y, int alpha)
        {
            if (Batch == null)
            {
                return;
            }
            Rectangle dst = new Rectangle(x, y, W, H);
            if (FilePath == null)
            {
                DrawShared(TexIndex, UV[CurFrame], dst, TexColor, alpha);
                return;
            }
            if (OwnTex == null)
            {
                OwnTex = Texture2D.FromFile(Device, FilePath, DefaultColorProcessors.PremultiplyAlpha);
            }
            DrawTexture(OwnTex, FileTexW, FileTexH, UV[CurFrame], dst, TexColor, alpha);
        }

        /// <summary>
        /// 自分で読んだ画像を開放する
        /// </summary>
        internal void End()
        {
            if (OwnTex != null)
            {
                OwnTex.Dispose();
                OwnTex = null;
            }
        }

        internal static void SetSharedTextures(Texture2D[] list, int[] sizes)
        {
            SharedTex = list;
            SharedSize = sizes;
        }

        internal static void ReleaseSharedTextures()
        {
            for (int i = 0; i < SharedTex.Length; i++)
            {
                if (SharedTex[i] != null)
                {
                    SharedTex[i].Dispose();
                }
            }
            SharedTex = new Texture2D[0];
            SharedSize = new int[0];
        }

        /// <summary>
        /// 一覧上のサイズ (読めていなければ 1024)
        /// </summary>
        internal static int GetSharedSize(int texIndex)
        {
            if (texIndex < SharedSize.Length)
            {
                return SharedSize[texIndex];
            }
            return 1024;
        }

        /// <summary>
        /// 共有テクスチャの src (一覧上のピクセル) を dst に描く。alpha は 0～255
        /// </summary>
        internal static void DrawShared(int texIndex, Rectangle src, Rectangle dst, Color color, float alpha)
        {
            if (Batch == null || texIndex >= SharedTex.Length)
            {
                return;
            }
            DrawTexture(SharedTex[texIndex], SharedSize[texIndex], SharedSize[texIndex], src, dst, color, alpha);
        }

        static void DrawTexture(Texture2D tex, int texW, int texH, Rectangle src, Rectangle dst, Color color, float alpha)
        {
            //実際の画像サイズが一覧と違えば UV を合わせる
            if (tex.Width != texW || tex.Height != texH)
            {
                float sx = tex.Width / (float)texW;
                float sy = tex.Height / (float)texH;
                src = new Rectangle((int)(src.X * sx), (int)(src.Y * sy), (int)(src.Width * sx), (int)(src.Height * sy));
            }
            //SpriteBatch の既定のブレンドは乗算済みアルファなので色ごと掛ける
            float a = MathHelper.Clamp(alpha, 0, 255) / 255.0f;
            Batch.Draw(tex, dst, src, color * a);
        }
    }

    /// <summary>
    /// マウスで押せるボタン
    /// </summary>
    public class DdButton
    {
        /// <summary>
        /// 5つの状態に呼び名が3組ある
        /// </summary>
        public enum ButtonStatus
        {
            //通常
            OFF_STATUS = 0,
            NORMAL = 0,
            NONF = 0,
            //マウスが乗っている
            MOUSEON_STATUS = 1,
            SELECTED = 1,
            O_MOVER = 1,
            //このフレームで押された
            PUSH_STATUS = 2,
            CLICKED = 2,
            O_CLICK = 2,
            GIVEN = 2,
            //選択中 (固定、入力で変わらない)
            SELECT_STATUS = 3,
            O_CLICKED = 3,
            //押せない (固定、入力で変わらない)
            CANNOT_STATUS = 4,
            CANT = 4
        }

        Tex2D Tex;
        int X;
        int Y;
        int CellW;
        int CellH;
        int HitW;
        int HitH;
        Sound ClickSound;
        ButtonStatus Status = ButtonStatus.OFF_STATUS;

        /// <summary>
        /// (x,y) 左上、cellW×cellH が状態1つの絵と描く大きさ、hitW×hitH が左上からの当たり判定
        /// </summary>
        public DdButton(int texIndex, int x, int y, int cellW, int cellH, int hitW, int hitH, Sound clickSound)
        {
            Tex = new Tex2D(texIndex, 5, x, y, cellW, cellH);
            X = x;
            Y = y;
            CellW = cellW;
            CellH = cellH;
            HitW = hitW;
            HitH = hitH;
            ClickSound = clickSound;
        }

        /// <summary>
        /// 状態の絵の左上 (ピクセル)
        /// </summary>
        public void SetTexUV(ButtonStatus status, int u, int v)
        {
            Tex.SetTexUV((int)status, u, v, CellW, CellH);
        }

        public void ChangePosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void SetButtonStatus(ButtonStatus status)
        {
            Status = status;
        }

        public ButtonStatus GetButtonStatus()
        {
            return Status;
        }

        /// <summary>
        /// 入力を見ずに今の状態を描く
        /// </summary>
        public void OnlyDraw()
        {
            Draw(255);
        }

        public ButtonStatus GetButtonStatusAndDraw()
        {
            return GetButtonStatusAndDraw(255);
        }

        /// <summary>
        /// マウスで状態を更新し (SELECT/CANNOT は固定)、描いて状態を返す。
        /// 当たり判定の中で左ボタンを押したフレームだけ PUSH
        /// </summary>
        public ButtonStatus GetButtonStatusAndDraw(float alpha)
        {
            if (Status != ButtonStatus.SELECT_STATUS && Status != ButtonStatus.CANNOT_STATUS)
            {
                Point p = GV.P_Input.GetCurPoint();
                if (p.X >= X && p.X < X + HitW && p.Y >= Y && p.Y < Y + HitH)
                {
                    if (GV.P_Input.GetButtonData(BUTTONDATA.LEFT) == BUTTONSTATUS.NOW_PRESS)
                    {
                        Status = ButtonStatus.PUSH_STATUS;
                        if (ClickSound != null)
                        {
                            ClickSound.Play();
                        }
                    }
                    else
                    {
                        Status = ButtonStatus.MOUSEON_STATUS;
                    }
                }
                else
                {
                    Status = ButtonStatus.OFF_STATUS;
                }
            }
            Draw(alpha);
            return Status;
        }

        void Draw(float alpha)
        {
            Tex.ChangeUseVertexNum((int)Status);
            Tex.Draw(X, Y, (int)alpha);
        }

        internal void End()
        {
            Tex.End();
        }
    }

    /// <summary>
    /// ビットマップフォント。2枚のシートを cellSize ピクセルの升目に分け、文字コード順に並べたもの
    /// </summary>
    public class DdFontData
    {
        internal int TexIndex0;
        internal int TexIndex1;
        internal int CellSize;

        public DdFontData(int texIndex0, int texIndex1, int cellSize)
        {
            TexIndex0 = texIndex0;
            TexIndex1 = texIndex1;
            CellSize = cellSize;
        }

        /// <summary>
        /// 文字の升目: 通し番号 = 文字コード (2枚分の升目数で折り返す)、1枚目から左上→右下の順
        /// </summary>
        internal void GetCell(char c, out int texIndex, out Rectangle src)
        {
            int per_row = Tex2D.GetSharedSize(TexIndex0) / CellSize;
            int cells = per_row * per_row;
            int idx = c % (cells * 2);
            texIndex = TexIndex0;
            if (idx >= cells)
            {
                texIndex = TexIndex1;
                idx -= cells;
            }
            src = new Rectangle((idx % per_row) * CellSize, (idx / per_row) * CellSize, CellSize, CellSize);
        }
    }

    /// <summary>
    /// ビットマップフォントの文字列描画。1文字 = フォントの升目1つ。
    /// 画面では全角 16×16、半角 8×16、行の間隔 20 ピクセル。'\n' で改行、空白は何も描かない
    /// </summary>
    public class DdOrgTextDraw
    {
        const int CHAR_W = 16;
        const int CHAR_H = 16;
        const int LINE_H = 20;

        public int X;
        public int Y;
        public string Message = "";
        DdFontData Font;
        Color TextColor;

        public DdOrgTextDraw(DdFontData font, int x, int y, Color color, int maxChars)
        {
            Font = font;
            X = x;
            Y = y;
            TextColor = color;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void Draw()
        {
            Draw(Message, X, Y, 255);
        }

        public void Draw(string text, int x, int y)
        {
            Draw(text, x, y, 255);
        }

        public void Draw(string text, int x, int y, float alpha)
        {
            if (Tex2D.Batch == null)
            {
                return;
            }
            int cx = x;
            int cy = y;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\n')
                {
                    cx = x;
                    cy += LINE_H;
                    continue;
                }
                //半角は幅半分
                int w = CHAR_W;
                if (c < 0x100 || (c >= 0xFF61 && c <= 0xFF9F))
                {
                    w = CHAR_W / 2;
                }
                if (c != ' ' && c != '　' && c != '\r')
                {
                    int tex;
                    Rectangle src;
                    Font.GetCell(c, out tex, out src);
                    Tex2D.DrawShared(tex, src, new Rectangle(cx, cy, w, CHAR_H), TextColor, alpha);
                }
                cx += w;
            }
        }
    }

    /// <summary>
    /// 便利関数
    /// </summary>
    public static class DdFunc
    {
        static Random Rand = new Random();

        public static void End(Tex2D tex)
        {
            if (tex != null)
            {
                tex.End();
            }
        }

        public static void End(Tex2D[] tex)
        {
            if (tex == null)
            {
                return;
            }
            for (int i = 0; i < tex.Length; i++)
            {
                End(tex[i]);
            }
        }

        public static void End(DdButton button)
        {
            if (button != null)
            {
                button.End();
            }
        }

        public static void End(DdButton[] button)
        {
            if (button == null)
            {
                return;
            }
            for (int i = 0; i < button.Length; i++)
            {
                End(button[i]);
            }
        }

        public static void End(DdOrgTextDraw text)
        {
        }

        /// <summary>
        /// min 以上 max 未満の乱数
        /// </summary>
        public static int GetRandomNum(int min, int max)
        {
            return Rand.Next(min, max);
        }

        /// <summary>
        /// percent % の確率で true
        /// </summary>
        public static bool GetRandomTrue(int percent)
        {
            return Rand.Next(100) < percent;
        }

        /// <summary>
        /// 10進の桁数 (0 は1桁、負は符号を除く)
        /// </summary>
        public static int CalcDidits(int value)
        {
            return Math.Abs((long)value).ToString().Length;
        }
    }
}
