// Stand-in for Unity's legacy Animation, AnimationClip, AnimationState and Animator: keeps clips and settings, animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class AnimationState { }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip _clip;
        [SerializeField] List<AnimationClip> _clips = new List<AnimationClip>();
        [SerializeField] List<string> _names = new List<string>();

        public AnimationClip clip { get => _clip; set => _clip = value; }
        public void AddClip(AnimationClip clip, string newName)
        {
            int i = _names.IndexOf(newName);
            if (i >= 0) _clips[i] = clip;
            else { _names.Add(newName); _clips.Add(clip); }
        }
        public AnimationClip GetClip(string name)
        {
            int i = _names.IndexOf(name);
            return i >= 0 ? _clips[i] : null;
        }
        public AnimationState this[string name]
        {
            // A known name gives a new, empty AnimationState on each call, where Unity returns the
            // same state it keeps for that clip.
            get { int i = _names.IndexOf(name); return i >= 0 ? new AnimationState() : null; }
        }
        // Plays the default clip (nothing moves); false when there is none.
        public bool Play() => _clip;
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float _speed = 1f;
        public float speed { get => _speed; set => _speed = value; }
    }
}
