/*
 * Item tag codes, each set explicitly: DEFAULT is 0, WALL and AREA are 1 and 2, Pillar and
 * STANDPIPE are 11 and 12, and the rest are six-digit codes whose leading digits group them, such
 * as 1001xx to 1003xx, 3001xx to 3003xx, 4001xx to 4005xx and 5001xx to 5003xx.
 */
namespace WiringAlgo_2_0.Import.FromServer
{
    public enum Tag
    {
        DEFAULT = 0,
        WALL = 1,
        AREA = 2,
        BRIDGE = 100300,

        Pillar = 11,
        STANDPIPE = 12,

        DOOR = 100100,
        WINDOW = 100200,

        RE_SHUI_GONGSHUIKOU = 300100,
        LENG_SHUI_GONGSHUIKOU = 300101,
        QIANZHIGUOLVQI_YOU = 300300,
        QIANZHIGUOLVQI_ZUO = 300301,

        LENG_SHUI_XIAOHAOKOU = 300200,
        RE_SHUI_XIAOHAOKOU = 300201,
        LENG_RE_SHUI_XIAOHAOKOU = 300202,


        ONE_LIAN_SWITCH = 400401,
        TWO_LIAN_SWITCH = 400402,
        THREE_LIAN_SWITCH = 400403,
        FOUR_LIAN_SWITCH = 400404,
        FIVE_KONGDAIKAI_SOCKET = 400202,
        FIVE_KONGUSB_SOCKET = 400204,
        FIVE_KONG_SOCKET = 400203,
        DICHA_SOCKET = 400200,
        THREE_KONG_SOCKET = 400201,
        THREE_KONGKAI_SOCKET = 400205,
        SEVNE_KONG_SOCKET = 400206,

        XIDING_LIGHT = 400300,
        DIAO_LIGHT = 400301,
        BI_LIGHT = 400302,
        TONG_LIGHT = 400303,
        /// <summary>
        /// A valid C# identifier in non-Latin script; code must refer to it by this exact name.
        /// </summary>
        断路器 = 400500,

        SHUANGPAI_QIANGDIANXIANG = 400100,

        CALL_PANEL = 500300,//可视对讲面板
        TV_PANEL = 500302,//TV插座
        NETWORK_PANEL = 500301,
        NETWORK_CALL_PANEL = 500303,
        NETWORK_TV_PANEL = 500305,
        NETWORK_NETWORK_PANEL = 500304,
        WEAK_DIANXIANG = 500100,

    }
}
