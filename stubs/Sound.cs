// 制作者のサポートライブラリ (Dd_LIB) の代わり: 効果音 Sound。
// wav を MonoGame の SoundEffect で鳴らす。ファイルは最初の Play で読むので、
// ウィンドウや音声デバイスが無くても作れる。音声デバイスが無い (NoAudioHardwareException) ときだけ
// 標準エラーに一度書いて黙って鳴らさない (ALSOFT_DRIVERS=null なら OpenAL の null 出力で普通に動く)。
using System;
using Microsoft.Xna.Framework.Audio;

namespace Dd_LIB
{
    public enum CTaskStatus
    {
        ON,
        OFF,
    }

    public class Sound
    {
        private string Path;
        private float Volume;
        private CTaskStatus Status;
        private SoundEffect Effect;
        /// <summary>
        /// 音声デバイスが無くて鳴らせない
        /// </summary>
        private bool NoAudio;

        /// <summary>
        /// 音声デバイスが無いことを報告済み (Sound と DdMusic で共有)
        /// </summary>
        private static bool NoAudioReported;

        public Sound(string wavPath, float volume, CTaskStatus status)
        {
            Path = wavPath;
            Volume = volume;
            Status = status;
        }

        /// <summary>
        /// 1回鳴らします (鳴らしっぱなし)
        /// </summary>
        public void Play()
        {
            if (Status != CTaskStatus.ON || NoAudio)
            {
                return;
            }
            try
            {
                if (Effect == null)
                {
                    Effect = SoundEffect.FromFile(Path);
                }
                Effect.Play(Volume, 0.0f, 0.0f);
            }
            catch (NoAudioHardwareException e)
            {
                NoAudio = true;
                ReportNoAudio(e);
            }
        }

        public void End()
        {
            if (Effect != null)
            {
                Effect.Dispose();
                Effect = null;
            }
        }

        /// <summary>
        /// 音声デバイスが無いことを一度だけ標準エラーに書きます
        /// </summary>
        internal static void ReportNoAudio(NoAudioHardwareException e)
        {
            if (NoAudioReported == false)
            {
                NoAudioReported = true;
                Console.Error.WriteLine("音声デバイスがありません。音は鳴りません: " + e.Message);
            }
        }
    }
}
