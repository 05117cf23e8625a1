/// <summary>
/// Singleton that staggers button animations: getTime returns initTime plus (currentNum − 1) × 0.1,
/// so item 3 starting at 0.5 gets 0.7.
/// </summary>
public class ButtonAnimationSys {
    public ButtonAnimationSys() { }

    private float animationDistance = 0.1f;	// 动画每个间隔时间
    private static ButtonAnimationSys ba = new ButtonAnimationSys();

    public static ButtonAnimationSys getInstance() {
        return ba;
    }

    // 动画间隔时间
    public float AnimationDistance {
        get { return animationDistance; }
    }

    // 根据初始时间、当前数目 获得当前动画时间
    public float getTime(float initTime = 0, float currentNum = 0) {
        return initTime + (currentNum - 1) * AnimationDistance;
    }

}
