using UnityEngine;

/// <summary>
/// 提前加载部分GameObject  （为了自清理）
/// </summary>
public class PreLoad : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Keeps this object alive across scene loads, like the other preloaded objects.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
