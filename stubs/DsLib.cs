// 制作者のサポートライブラリ (Dd_LIB_SECOND) の代わり: 数字描画 DsSuuji、スクロールするタイル地図 DsMap、
// 戦闘エフェクトのアニメーション DsEffectGra。画像は初めて描くときに読む (ウィンドウ無しでも作れる)。
using Dd_LIB;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dd_LIB_SECOND
{
    /// <summary>
    /// 0～9 の10フレームの Tex2D で数字を描く。Tex2D は引き取って End で開放する
    /// </summary>
    public class DsSuuji
    {
        Tex2D NumTex;
        int Pitch;

        public DsSuuji(Tex2D numTex, int pitch)
        {
            NumTex = numTex;
            Pitch = pitch;
        }

        /// <summary>
        /// value を (x,y) から左から右へ Pitch ピクセルおきに描く。keta は最小の桁数 (足りなければ0で埋める)
        /// </summary>
        public void Draw(int x, int y, int value, int alpha, int keta)
        {
            string s = value.ToString().PadLeft(keta, '0');
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] < '0' || s[i] > '9')
                {
                    continue;
                }
                NumTex.ChangeUseVertexNum(s[i] - '0');
                NumTex.Draw(x + Pitch * i, y, alpha);
            }
        }

        public void End()
        {
            DdFunc.End(NumTex);
        }
    }

    /// <summary>
    /// folder/prefixX{i}prefixY{j}.png のタイルを並べた地図
    /// </summary>
    public class DsMap
    {
        public Point MoveLimit_Min;
        public Point MoveLimit_Max;

        string Folder;
        string PrefixX;
        string PrefixY;
        int TileSize;
        int TilesX;
        int TilesY;
        Texture2D[,] Tiles;

        public DsMap(string folder, string prefixX, string prefixY, int tileSize, int tilesX, int tilesY)
        {
            Folder = folder;
            PrefixX = prefixX;
            PrefixY = prefixY;
            TileSize = tileSize;
            TilesX = tilesX;
            TilesY = tilesY;
        }

        /// <summary>
        /// スクロール位置 (カメラ位置) の範囲。ずらし量は -位置 なので -max ～ -min になる
        /// </summary>
        public void SetCursolMoveLimit(int minX, int minY, int maxX, int maxY)
        {
            MoveLimit_Min = new Point(minX, minY);
            MoveLimit_Max = new Point(maxX, maxY);
        }

        /// <summary>
        /// ドラッグ中はマウスの移動量だけずらし量を動かし、-MoveLimit_Max ～ -MoveLimit_Min に収める
        /// </summary>
        public void MapMoveCalc(ref int moveX, ref int moveY, bool dragging)
        {
            if (dragging == false)
            {
                return;
            }
            Point d = GV.P_Input.GetCurMove();
            moveX = MathHelper.Clamp(moveX + d.X, -MoveLimit_Max.X, -MoveLimit_Min.X);
            moveY = MathHelper.Clamp(moveY + d.Y, -MoveLimit_Max.Y, -MoveLimit_Min.Y);
        }

        /// <summary>
        /// 画面に入るタイルを (moveX,moveY) ずらして描く
        /// </summary>
        public void Draw(int moveX, int moveY)
        {
            if (Tex2D.Batch == null)
            {
                return;
            }
            if (Tiles == null)
            {
                Tiles = new Texture2D[TilesX, TilesY];
                for (int i = 0; i < TilesX; i++)
                {
                    for (int j = 0; j < TilesY; j++)
                    {
                        Tiles[i, j] = Texture2D.FromFile(Tex2D.Device, Folder + "/" + PrefixX + i + PrefixY + j + ".png", DefaultColorProcessors.PremultiplyAlpha);
                    }
                }
            }
            Rectangle screen = Tex2D.Batch.GraphicsDevice.Viewport.Bounds;
            for (int i = 0; i < TilesX; i++)
            {
                for (int j = 0; j < TilesY; j++)
                {
                    Rectangle dst = new Rectangle(i * TileSize + moveX, j * TileSize + moveY, TileSize, TileSize);
                    if (dst.Intersects(screen))
                    {
                        Tex2D.Batch.Draw(Tiles[i, j], dst, Color.White);
                    }
                }
            }
        }

        public void End()
        {
            if (Tiles == null)
            {
                return;
            }
            foreach (Texture2D t in Tiles)
            {
                t.Dispose();
            }
            Tiles = null;
        }
    }

    /// <summary>
    /// prefix.png (高さ = 1コマの大きさの正方形コマを横に並べた帯) のアニメーション
    /// </summary>
    public class DsEffectGra
    {
        //1コマを見せるフレーム数
        const int FRAME_PER_KOMA = 4;

        string FilePath;
        Texture2D Tex;

        public DsEffectGra(string prefix)
        {
            FilePath = prefix + ".png";
        }

        /// <summary>
        /// frame (1から数える) のコマを (x,y) 左上に原寸で描く。最後のコマを見せ終えたら true
        /// </summary>
        public bool Draw(int x, int y, int frame)
        {
            if (Tex2D.Batch == null)
            {
                return frame >= 4 * FRAME_PER_KOMA;
            }
            if (Tex == null)
            {
                Tex = Texture2D.FromFile(Tex2D.Device, FilePath, DefaultColorProcessors.PremultiplyAlpha);
            }
            int size = Tex.Height;
            int koma_num = Tex.Width / size;
            int koma = (frame - 1) / FRAME_PER_KOMA;
            if (koma >= koma_num)
            {
                return true;
            }
            Tex2D.Batch.Draw(Tex, new Rectangle(x, y, size, size), new Rectangle(koma * size, 0, size, size), Color.White);
            return koma == koma_num - 1 && frame % FRAME_PER_KOMA == 0;
        }

        public void End()
        {
            if (Tex != null)
            {
                Tex.Dispose();
                Tex = null;
            }
        }
    }
}
