// Stand-in for 2D Toolkit's sprite animator: a clip plays once over the length the scene gives,
// or loops; AnimationCompleted is called when a clip that plays once ends. Clips run at 30 frames a
// second.
using System.Linq;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
    public string name;
    public float length;
    public bool loop;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>The clips the scene gives; the first is the default clip.</summary>
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    float clipTime;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }
    public bool Playing { get; private set; }

    public void Play() { Play(clips.FirstOrDefault()); }
    public void Play(string name) { Play(clips.FirstOrDefault(c => c.name == name)); }
    void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        CurrentClip = clip;
        clipTime = 0f;
        Playing = true;
    }

    /// <summary>Plays the current clip (the default one if none has played) from the given frame.</summary>
    public void PlayFromFrame(int frame) { PlayFromFrame(CurrentClip ?? clips.FirstOrDefault(), frame); }
    public void PlayFromFrame(string name, int frame) { PlayFromFrame(clips.FirstOrDefault(c => c.name == name), frame); }
    void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        Play(clip);
        SetFrame(frame);
    }

    public void SetFrame(int frame) { clipTime = frame / 30f; }
    public void Pause() { Playing = false; }

    public void Stop() { Playing = false; }

    void Update()
    {
        if (!Playing || CurrentClip.loop) return;
        clipTime += Time.deltaTime;
        if (clipTime < CurrentClip.length - 0.0001f) return;
        Playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, CurrentClip);
    }
}
