/*
 * Loads sixteen effect sounds in Init, plays them through four selector methods keyed either by a
 * battle unit number or by one of three enums, and releases them all in End. Init must run before
 * End and before any Play_ call that reaches a sound, because those calls use the fields Init
 * assigns. Some selectors share a sound: SLG MOVE reuses the unit-set effect, and the coffee
 * SELECT_CHOISE reuses the SLG level-up effect. Battle sounds are picked first by fixed unit
 * numbers, and otherwise by the battle type text read from the CL15D unit table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;
using Dd_LIB;

namespace CL15
{
    //音管理クラス
    public class CL15SoundControler
    {
        /// <summary>
        /// Selects a sound for Play_CofeeSound; its two values map to two different Sound fields,
        /// one of them borrowed from the SLG set.
        /// </summary>
        public enum COFFEE_SOUND
        {
            SELECT_POINT,
            SELECT_CHOISE
        }
        public enum SLG_SOUND
        {
            UNIT_SET,
            MOVE,
            POINT_ATTACK,
            POINT_CLEAR,
            LEVEL_UP,
            PLAYER_TURN,
            SYAHON_END
        }

        /// <summary>
        /// Selects a sound for Play_SystemSound; each of its three values has its own field.
        /// </summary>
        public enum SYSTEM_SOUND
        {
            SYSTEM_CLICK,
            INTERFACE_CLICK,
            CANCEL
        }
        //戦闘御効果音
        public Sound Battle_Cut;
        public Sound Battle_Arrow;
        public Sound Battle_Masic;
        public Sound Battle_Explosion;
        public Sound Battle_Shoot;
        public Sound Battle_Beam;

        //シミュレーション中の効果音
        public Sound SLG_UnitSet;
        public Sound SLG_PointAttack;
        public Sound SLG_PointClear;
        public Sound SLG_LvUp;
        public Sound SLG_PlayerTurn;
        public Sound SLG_SyahonEnd;

        //効果音
        public Sound Coffee_PointSelect;

        //システム効果音（クリック音など）
        public Sound System_Click;
        public Sound System_InterfaceClick;
        public Sound System_Cancel;


        /////////////////////////////////////
        ///  init関数　音データのロード  ///
        /////////////////////////////////////
        public void Init()
        {
            // Every sound is created with CTaskStatus.ON and a float argument of 0.5, except
            // System_Cancel, which gets 0.3.
            Battle_Cut = new Sound("data/sound/b/cutting_with_a_katana1.wav", 0.5f, CTaskStatus.ON);
            Battle_Arrow = new Sound("data/sound/b/swish1.wav", 0.5f, CTaskStatus.ON);
            Battle_Masic = new Sound("data/sound/b/magic1.wav", 0.5f, CTaskStatus.ON);
            Battle_Explosion = new Sound("data/sound/b/small_explosion1.wav", 0.5f, CTaskStatus.ON);
            Battle_Shoot = new Sound("data/sound/b/launcher1.wav", 0.5f, CTaskStatus.ON);
            Battle_Beam = new Sound("data/sound/b/magic4.wav", 0.5f, CTaskStatus.ON);
            
            SLG_PointAttack = new Sound("data/sound/cursor1.wav", 0.5f, CTaskStatus.ON);
            SLG_UnitSet= new Sound("data/sound/se_maoudamashii_se_switch02.wav", 0.5f, CTaskStatus.ON);
            SLG_PointClear = new Sound("data/sound/button16.wav", 0.5f, CTaskStatus.ON);
            SLG_LvUp = new Sound("data/sound/decision5.wav", 0.5f, CTaskStatus.ON);
            SLG_PlayerTurn = new Sound("data/sound/se_maoudamashii_system46.wav", 0.5f, CTaskStatus.ON);
            SLG_SyahonEnd = new Sound("data/sound/se_maoudamashii_onepoint16.wav", 0.5f, CTaskStatus.ON);

            Coffee_PointSelect = new Sound("data/sound/page09.wav", 0.5f, CTaskStatus.ON);

            System_Click = new Sound("data/sound/se_maoudamashii_system48.wav", 0.5f, CTaskStatus.ON);
            System_InterfaceClick = new Sound("data/sound/switch1.wav", 0.5f, CTaskStatus.ON);
            System_Cancel = new Sound("data/sound/se_maoudamashii_system42.wav", 0.3f, CTaskStatus.ON);

        }

        /////////////////////////////////////
        ///  戦闘シーン中での効果音の設定  ///
        /////////////////////////////////////
        public void Play_BattleAttack(int unit_snum)
        {
            // Unit numbers 9 and 19 play the shoot sound, 10 and 12 the explosion, and 32 the
            // beam, whatever their battle type in the database. Every other number falls to the
            // default branch.
            switch (unit_snum)
            {
                case 9:
                    Battle_Shoot.Play();
                    break;
                case 10:
                    Battle_Explosion.Play();
                    break;
                case 12:
                    Battle_Explosion.Play();
                    break;
                case 19:
                    Battle_Shoot.Play();
                    break;
                case 32:
                    Battle_Beam.Play();
                    break;
                default:
                    // Reads the BATTLE_TYPE column of unit record unit_snum from the CL15D unit
                    // table as text.
                    string battle_type = CL15D.GetString(CL15D.FORMAT.UNIT, 0, DUNIT.BATTLE_TYPE, unit_snum);
                    // Only the three listed labels have a sound. Any other text matches no case
                    // and plays nothing, with no error.
                    switch (battle_type)
                    {
                        case "直接":
                            Battle_Cut.Play();
                            break;
                        case "間接":
                            Battle_Arrow.Play();
                            break;
                        case "魔術":
                            Battle_Masic.Play();
                            break;
                    }
                    break;

            }
            
        }
        /////////////////////////////////////
        /// 　ＳＬＧ中の効果音設定  　　　 ///
        /////////////////////////////////////
        public void Play_SLGSound(SLG_SOUND type)
        {
            // Each value plays one sound. An enum value with no case here plays nothing.
            switch (type)
            {
                case SLG_SOUND.POINT_ATTACK:
                    SLG_PointAttack.Play();
                    break;
                case SLG_SOUND.POINT_CLEAR:
                    SLG_PointClear.Play();
                    break;
                case SLG_SOUND.UNIT_SET:
                    SLG_UnitSet.Play();
                    break;
                case SLG_SOUND.LEVEL_UP:
                    SLG_LvUp.Play();
                    break;
                // MOVE plays the same effect as UNIT_SET; there is no separate move sound field.
                case SLG_SOUND.MOVE:
                    SLG_UnitSet.Play();
                    break;
                case SLG_SOUND.PLAYER_TURN:
                    SLG_PlayerTurn.Play();
                    break;
                case SLG_SOUND.SYAHON_END:
                    SLG_SyahonEnd.Play();
                    break;
            }
        }

        /////////////////////////////////////
        /// 　喫茶店パート効果音設定  　　 ///
        /////////////////////////////////////
        public void Play_CofeeSound(COFFEE_SOUND type)
        {
            switch (type)
            {
                case COFFEE_SOUND.SELECT_POINT:
                    Coffee_PointSelect.Play();
                    break;
                // SELECT_CHOISE plays the SLG level-up effect, so a change to SLG_LvUp changes
                // this sound too.
                case COFFEE_SOUND.SELECT_CHOISE:
                    SLG_LvUp.Play();
                    break;
            }
        }

        /////////////////////////////////////
        /// 　システム音設定  　　　　　　 ///
        /////////////////////////////////////
        public void Play_SystemSound(SYSTEM_SOUND type)
        {
            switch (type)
            {
                case SYSTEM_SOUND.INTERFACE_CLICK:
                    System_InterfaceClick.Play();
                    break;
                case SYSTEM_SOUND.SYSTEM_CLICK:
                    System_Click.Play();
                    break;
                case SYSTEM_SOUND.CANCEL:
                    System_Cancel.Play();
                    break;


            }

        }

        ///////////////////////////////////
        ///  終了作業　音データの開放   ///
        ///////////////////////////////////
        public void End()
        {
            // Ends each of the sixteen sounds Init created. Every field is used directly, so if
            // Init has not run, a NullReferenceException stops the release at the first field.
            Battle_Cut.End();
            Battle_Arrow.End();
            Battle_Masic.End();
            Battle_Explosion.End();
            Battle_Shoot.End();
            Battle_Beam.End();

            SLG_UnitSet.End();
            SLG_PointAttack.End();
            SLG_PointClear.End();
            SLG_LvUp.End();
            SLG_PlayerTurn.End();
            SLG_SyahonEnd.End();

            Coffee_PointSelect.End();

            System_Click.End();
            System_InterfaceClick.End();
            System_Cancel.End();
            


        }
    }
}
