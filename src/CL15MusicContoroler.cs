/*
 * Maps each MUSIC_TYPE to an mp3 file name, keeps it in CurDataPath, and hands it to the shared
 * GV.P_Music player. The player call is skipped when the player already reports that file as
 * current.
 */
using Dd_LIB;
using Dd_LIB.System_Music;

using Dd_LIB.System_GameTask;
using Dd_LIB.System_Scene_2D;


namespace CL15
{
	public class CL15MusicContoroler
	{
		public enum MUSIC_TYPE
        {
			TITLE,
			OPENING,
			COFFEE,
			ENDING,
			SLG_0,
			SLG_1,
			SLG_2,
			SLG_3,
			SLG_4,
		}

		public CL15MusicContoroler()
        {
        }

		public string CurDataPath = "";

		public void Play(MUSIC_TYPE type, bool isfadein)
        {
			switch (type)
			{
				case MUSIC_TYPE.TITLE:
					CurDataPath = "h6.mp3";
					break;
				case MUSIC_TYPE.OPENING:
					CurDataPath = "h6.mp3";
					break;
				case MUSIC_TYPE.COFFEE:
					CurDataPath = "tw078.mp3";
					break;
				case MUSIC_TYPE.ENDING:
					CurDataPath = "n33.mp3";
					break;
				case MUSIC_TYPE.SLG_0:
					CurDataPath = "in_scenery_of_early_summer.mp3";
					break;
				case MUSIC_TYPE.SLG_1:
					CurDataPath = "summer_in_the_island.mp3";
					break;
				case MUSIC_TYPE.SLG_2:
					CurDataPath = "tomorrow.mp3";
					break;
				case MUSIC_TYPE.SLG_3:
					CurDataPath = "evening.mp3";
					break;
				case MUSIC_TYPE.SLG_4:
					CurDataPath = "pureness.mp3";
					break;
			}

			// TITLE and OPENING resolve to the same file, so going from one to the other leaves
			// the running track alone instead of restarting it. A type outside the switch keeps
			// the previous CurDataPath and so never restarts playback.
			if (GV.P_Music.CurFilePath != CurDataPath)
			{
				GV.P_Music.SetDataAndPlay(CurDataPath, isfadein);
			}
		}

		public void End()
		{
		}
	}

}//namespace
