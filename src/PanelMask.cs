/*
 * Singleton that looks up the object tagged "masker" once, when its static instance is built, and
 * shows or hides it by switching its MeshRenderer; both calls do nothing if no such object was
 * found.
 */
using UnityEngine;

/// <summary>
/// 供Panel调用的面板
/// </summary>
public class PanelMask
{
    private GameObject masker;

    private static PanelMask pm = new PanelMask();

    private PanelMask()
    {
        masker = GameObject.FindGameObjectWithTag("masker");
    }

    public static PanelMask getInstance()
    {
        return pm;
    }

    public void maskAll()
    {
        if (masker != null)
        {
            masker.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    public void unMaskAll()
    {
        if (masker != null)
        {
            masker.GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
