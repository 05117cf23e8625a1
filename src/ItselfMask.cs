using UnityEngine;
/// <summary>
/// 每个场景的PanelMask都能调用这个类相应的方法以 挡住自己 本类属于私有，不要动
/// </summary>
public class ItselfMask : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
