// 制作者のサポートライブラリ (Dd_LIB.System_Music) の代わり: BGM の再生 DdMusic (GV.P_Music)。
// data/music/ の mp3 を NuGet の NLayer で少しずつデコードし、MonoGame の DynamicSoundEffectInstance
// (16bit PCM、ファイルのサンプルレートとチャンネル数) でループ再生する。フェードインあり。
// ゲームループが毎フレーム Update を呼び、そこでバッファを足してフェードを進める。
// 音声デバイスが無い (NoAudioHardwareException) ときは鳴らさずに CurFilePath だけ覚える。
using System;
using Microsoft.Xna.Framework.Audio;
using NLayer;

namespace Dd_LIB.System_Music
{
    public class DdMusic
    {
        /// <summary>
        /// 音楽フォルダ
        /// </summary>
        private const string Folder = "data/music/";
        /// <summary>
        /// フェードインにかける秒数
        /// </summary>
        private const float FadeTime = 1.5f;
        /// <summary>
        /// 1バッファのサンプル数 (1チャンネルあたり)
        /// </summary>
        private const int ChunkFrames = 4096;
        /// <summary>
        /// 先に積んでおくバッファ数
        /// </summary>
        private const int QueueCount = 3;

        /// <summary>
        /// 最後に SetDataAndPlay に渡したファイル名 (フォルダ無し)
        /// </summary>
        public string CurFilePath = "";

        private MpegFile Mpeg;
        private DynamicSoundEffectInstance Instance;
        private float[] Samples;
        private byte[] Pcm;
        private bool IsFade;
        private float FadeTimer;

        /// <summary>
        /// data/music/file を読み込んでループ再生します
        /// </summary>
        public void SetDataAndPlay(string file, bool fadein)
        {
            Stop();
            CurFilePath = file;
            Mpeg = new MpegFile(Folder + file);
            try
            {
                Instance = new DynamicSoundEffectInstance(Mpeg.SampleRate,
                    Mpeg.Channels == 1 ? AudioChannels.Mono : AudioChannels.Stereo);
            }
            catch (NoAudioHardwareException e)
            {
                Sound.ReportNoAudio(e);
                Mpeg.Dispose();
                Mpeg = null;
                return;
            }
            Samples = new float[ChunkFrames * Mpeg.Channels];
            Pcm = new byte[Samples.Length * 2];
            IsFade = fadein;
            FadeTimer = 0.0f;
            Instance.Volume = fadein ? 0.0f : 1.0f;
            Fill();
            Instance.Play();
        }

        /// <summary>
        /// 毎フレーム呼ぶ: フェードを進め、足りないバッファを足します
        /// </summary>
        public void Update(float seconds)
        {
            if (Instance == null)
            {
                return;
            }
            if (IsFade)
            {
                FadeTimer += seconds;
                if (FadeTimer >= FadeTime)
                {
                    IsFade = false;
                    Instance.Volume = 1.0f;
                }
                else
                {
                    Instance.Volume = FadeTimer / FadeTime;
                }
            }
            Fill();
        }

        public void Stop()
        {
            if (Instance != null)
            {
                Instance.Stop();
                Instance.Dispose();
                Instance = null;
            }
            if (Mpeg != null)
            {
                Mpeg.Dispose();
                Mpeg = null;
            }
            CurFilePath = "";
        }

        /// <summary>
        /// 積んであるバッファが QueueCount になるまでデコードして足します
        /// </summary>
        private void Fill()
        {
            while (Instance.PendingBufferCount < QueueCount)
            {
                int count = Decode();
                if (count == 0)
                {
                    return; //音が1サンプルも無いファイル
                }
                for (int i = 0; i < count; i++)
                {
                    float f = Math.Clamp(Samples[i], -1.0f, 1.0f);
                    short s = (short)(f * short.MaxValue);
                    Pcm[i * 2] = (byte)s;
                    Pcm[i * 2 + 1] = (byte)(s >> 8);
                }
                Instance.SubmitBuffer(Pcm, 0, count * 2);
            }
        }

        /// <summary>
        /// Samples をデコードで埋めます。最後まで来たら先頭に戻ってループ。埋めた数を返す
        /// </summary>
        private int Decode()
        {
            int count = 0;
            bool rewound = false;
            while (count < Samples.Length)
            {
                int read = Mpeg.ReadSamples(Samples, count, Samples.Length - count);
                if (read > 0)
                {
                    count += read;
                    rewound = false;
                }
                else if (rewound)
                {
                    break;
                }
                else
                {
                    Mpeg.Position = 0;
                    rewound = true;
                }
            }
            // チャンネル数の倍数にそろえる
            return count - count % Mpeg.Channels;
        }
    }
}
