/*
 * Declares enumerations whose members select fields of the game's data tables, plus a few game
 * settings. The drawing code reads map coordinates by passing DMAP.POSI_X or DMAP.POSI_Y to
 * CL15D.GetInt along with a table format, a syahon number and a point index. Every member's value
 * comes from its position, so reordering members changes the values handed to such lookups.
 */
using Dd_LIB;
using Dd_LIB_SECOND;

namespace CL15
{
    public enum GAMEMODE
    {
        TOP, TURN_50, TURN_100, TURN_150, ALL,

    }

    /// <summary>
    /// Values count up from zero in declaration order: NOUSE is 0, POSI_X is 1, POSI_Y is 2, and
    /// LINK_0 through LINK_3 are 3 to 6. Inserting a member therefore changes the value of every
    /// later member passed to CL15D.GetInt.
    /// </summary>
    public enum DMAP
    {
        NOUSE,//末尾用
        POSI_X,
        POSI_Y,
        LINK_0,
        LINK_1,
        LINK_2,
        LINK_3,
        SEIRYOKU_INIT,
        SEA,
        AREA,
        BOSS_NO,
        BOSS_HP,
        HATTEN,
        KAIHATSU,
        INIT_UNIT1_TYPE,
        INIT_UNIT1_HP,
        INIT_UNIT2_TYPE,
        INIT_UNIT2_HP,
    }

    public enum DMAPINFO
    {
        NAME,
        TEXNUM_X,
        TEXNUM_Y,
        POSI_X_INIT,
        POSI_Y_INIT,
        POSI_X_MIN,
        POSI_Y_MIN,
        POSI_X_MAX,
        POSI_Y_MAX,
        COMMENT,
        LV_MAIN,
        LV_TIHOU,
        MAX_TURN,
        MARYOKU_BONUS,
        EXP_BONUS,
        KUROIKIRI_HASSEI_RATE,
        KUROIKIRI_MAXNUM,
        KUROIKIRI_HP,
    }

    public enum DUNIT
    {
        NAME,
        TYPE,
        BATTLE_TYPE,
        ATTACK,
        COUNTER,
        DIFFENCE,
        ATTACK_HANI,
        SKILL,
        SKILL_RATE,
        STATUS_CHANGE,
        STATUS_CHANGE_RATE,
        HEAL,
        HEAL_POWER,
        POINT_ATTACK,
        COUNTER_STRONG,
        RENKEI,
        TYOUTYAKU,
        BOUEI,
        COMMENT,
    }

    /// <summary>
    /// The ten type members run from 2 to 11 and the ten HP members from 12 to 21, so UNITn_HP
    /// always lies ten above UNITn_TYPE. Adding a member inside either block breaks that pairing.
    /// </summary>
    public enum DSEIRYOKU
    {
        NAME,
        TYPE,
        UNIT0_TYPE,
        UNIT1_TYPE,
        UNIT2_TYPE,
        UNIT3_TYPE,
        UNIT4_TYPE,
        UNIT5_TYPE,
        UNIT6_TYPE,
        UNIT7_TYPE,
        UNIT8_TYPE,
        UNIT9_TYPE,
        UNIT0_HP,
        UNIT1_HP,
        UNIT2_HP,
        UNIT3_HP,
        UNIT4_HP,
        UNIT5_HP,
        UNIT6_HP,
        UNIT7_HP,
        UNIT8_HP,
        UNIT9_HP,
        UNIT_BONUS,
        MARYOKU_BONUS,
        COMMENT,
        INIT_MONEY,
        INIT_SELECTABLE,
        NAISEI1,
        NAISEI2,
        NAISEI3,
        NAISEI4,
        NAISEI5,
        NAISEI6,
        NAISEI7,
        NAISEI8,
        NAISEI9,
        NAISEI10,
    }

    public enum DLOCATION
    {
        NAME,
        POSI_X,
        POSI_Y,
        IS_LEFTDOWN,
        GET_ITEM,
    }

    public enum DNAISEI
    {
        NANE,
        TARGET,
        DsT,
    }

    public enum DITEM
    {
        NAME,
        EFFECT,
        COMMENT,
    }

    public enum DTREASURE
    {
        SYAHON,
        AREA_NUM,
        POSI_X,
        POSI_Y,
        ITEM_NUM,
    }

    public enum DEVENT
    {
        CANCHOISE,
        LOCATION,
        MAKOUSYOU1, MAKOUSYOU2, SAY_MA1_NAME, SAY_MA1_GRA, SAY_MA1_COMMENT,
        SAY_MA2_NAME, SAY_MA2_GRA, SAY_MA2_COMMENT,



    }

}
