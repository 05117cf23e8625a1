/*
 * Static helpers that compare the screen aspect with 960×640 or 640×960 references and return
 * per-axis scale factors. getTreasurePos uses them to map a point in a 6×9 layout onto the current
 * screen.
 */
using UnityEngine;

public class UIadaptation {

    public UIadaptation() { }

    /*
     * 获得 X/Y 的比值
     * 根据参考移植比例代入计算
     */
    static public Vector2 getXY() {
        float tw = 960;
        float th = 640;

		float ts = th*Screen.width;
		float cs = tw*Screen.height;
		
		Vector2 xy;
		if (ts == cs) {
			return new Vector2 (1, 1);
		} else if (ts >= cs) {
			xy.x = 1;	//width
			xy.y = cs / ts;	//height
			return xy;
		} else {
			xy.y = 1;
			xy.x = ts / cs;
			return xy;
		}
    }

    /// <summary>
    /// Returns the smaller product over the larger, so the result never exceeds 1.
    /// </summary>
    static public float getOnly() {
        float tw = 960;
        float th = 640;

        float ts = th * Screen.width;
        float cs = tw * Screen.height;

        if (ts >= cs) {
            return cs / ts;
        } else {
            return ts / cs;
        }
    }

    /// <summary>
    /// The taller case keeps y at 1: a 640×1136 screen gives x = 640 / 757.3 ≈ 0.845.
    /// </summary>
    static public Vector2 getDotXY() {
        float ts_w = 640;
        float ts_h = 960;
        float screenRatio = 0;
        float targetRatio = 0;

        screenRatio = (float)Screen.height / (float)Screen.width;
        targetRatio = ts_h / ts_w;

        Vector2 xy;
        if (screenRatio >= targetRatio) {
            xy.y = 1;
            xy.x = Screen.width / (ts_w * (Screen.height / ts_h));
        } else {
            xy.x = 1;
            xy.y = Screen.height / (ts_h * (Screen.width / ts_w));
        }

        return xy;
    }

    /// <summary>
    /// The z input is ignored. x grows from the scaled left edge and y shrinks from the scaled top
    /// edge.
    /// </summary>
    static public Vector2 getTreasurePos(Vector3 v3) {
        float cW = 6;	// config - width
        float cH = 9;	// config - height
        Vector3 retV3 = Vector3.zero;
        retV3.x = (-cW / 2) * getDotXY().x + (v3.x + cW / 2) * getDotScale().x;
        retV3.y = ((cH / 2) * getXY().y) - (cH / 2 - v3.y) * getDotScale().y;
        return retV3;
    }

    /// <summary>
    /// These pixel widths are reserved in getDotScale; they are public and mutable, so changes
    /// affect later calls.
    /// </summary>
    static public float waveW = 134;  //wavesR + 10
	
	static public float adW = 90;

	/// <summary>
	/// Same comparison as getDotXY, but it discounts waveW (scaled by getXY().x) on the width side
	/// or adW on the height side.
	/// </summary>
	static public Vector2 getDotScale() {
        float ts_w = 640;
        float ts_h = 960;

        float screenRatio = 0;
        float targetRatio = 0;

        screenRatio = (float)Screen.height / (float)Screen.width;
        targetRatio = ts_h / ts_w;

        Vector2 xy;
        
        
        if(screenRatio >= targetRatio){
            xy.y = 1;
            xy.x = (Screen.width - waveW*getXY().x)/(ts_w * (Screen.height / ts_h) - waveW*getXY().x);
        } else {
            xy.x = 1;
			
			//广告逻辑
			xy.y = (Screen.height - adW)/(ts_h * (Screen.width / ts_w) - adW);
        }
        return xy;
    }
}
