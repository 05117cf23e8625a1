/*
 * Holds public static fields that any script can read or write, so their values last for the whole
 * run instead of one scene or object. They carry a scene name, picture paths and numbers, saved
 * paint textures and sprites, three texture lists, and saved scroll and button values. There is no
 * logic or checking here.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class Exchange
{
    public static string SceneName = string.Empty;

    public static GameObject visibleGO;

    public static bool isShowProductIcon = false;

    public static bool isPlayMovie = false;

    public static GameObject home;

    /// <summary>
    /// The default path holds the same "01" as colorGameNum's default, but nothing here keeps the
    /// two in step when one changes.
    /// </summary>
    public static string colorGamePicPath = "colorGame/01/";

    public static string paintGamePicPath = "paintGame/";

    public static string paintGameNum = "25";

    public static string colorGameNum = "01";

    public static bool paintGameLineShowLine = true;

    public static Texture2D paintFreeSave = null;

    public static Texture2D paintFreeSaveBG = null;

    public static Texture2D paintFreeSaveKuang = null;

    public static Sprite paintFreeSaveSP = null;

    public static Sprite paintFreeSaveBGSP = null;

    public static Sprite paintFreeSaveKuangSP = null;

    public static Sprite paintLineSaveWhiteSP = null;

    public static Sprite paintLineSaveSP = null;

    public static Sprite paintLineSaveNormalSP = null;

    public static Sprite paintLineSaveNormalLineSP = null;

    /// <summary>
    /// These lists start empty rather than null, and keep their items across scenes until some
    /// caller clears them.
    /// </summary>
    public static List<Texture2D> lines = new List<Texture2D>();

    public static List<Texture2D> normals = new List<Texture2D>();

    public static List<Texture2D> dots = new List<Texture2D>();

    public static float selectContentPosY = 0;

    public static float selectContentPosYNew = 0;

    public static Vector3 selectColorButtonPos = Vector3.zero;

    public static float selectColorButtonScale = 0f;

    public static float selectColorButtonRatate = 0f;

    public static int isFromColorGame = 0;

    public static string selectColorTorSfromWhere = "home";

    public static string selectPaintFromWhere = "home";

    public static string all2ToB = string.Empty;

    /// <summary>
    /// check and both asset bundles stay null until something assigns them.
    /// </summary>
    public static JsonData[] check;

    public static AssetBundle allBundle24;

    public static AssetBundle allBundle48;

    //涂色游戏选中后变大的上色按钮
    public static GameObject selectColorButton;

    public static float selectPaintMapContentY = 0;

    public static float selectColorContentY1 = 0;//主界面中列表滚动的位置

    public static float selectColorContentY2 = 0;//主界面中列表滚动的位置
}
