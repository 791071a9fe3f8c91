// Stand-in for the Unity engine's animation, audio, sprites and gizmos, its UI Slider, TextMeshPro's
// text and the two DOTween tweens the scripts use. Nothing is drawn or heard: each keeps the state
// a player would see, and the Animator plays the host's placeholder clips with their events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine {
    public sealed class AnimationEvent {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public sealed class AnimationClip : Object {
        public float length = 1;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // Plays its first clip from the start; a trigger or state of a clip's name plays that clip. A
    // clip that ends without looping goes back to the first. Events call a method by name on the
    // scripts of this object when the clip's time passes them.
    public sealed class Animator : Behaviour {
        public AnimationClip[] clips = new AnimationClip[0];
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;
        private AnimationClip clip;
        private float time;

        public void SetTrigger(string name) {
            parameters[name] = true;
            Play(name);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void Play(string stateName) {
            AnimationClip next = clips.FirstOrDefault(c => c.name == stateName);
            if (next == null) return;
            clip = next;
            state = stateName;
            time = 0;
        }

        internal override void Cloned() {
            parameters = new Dictionary<string, object>();
            clip = null;
        }

        internal void Step(float dt) {
            if (clip == null && clips.Length > 0) Play(clips[0].name);
            if (clip == null) return;
            AnimationClip playing = clip;
            float from = time;
            time += dt;
            foreach (AnimationEvent e in playing.events.Where(e => e.time > from && e.time <= time)) {
                foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(m, e.functionName, e.intParameter);
            }
            if (clip != playing || time < playing.length) return;
            if (playing.loop) time -= playing.length;
            else Play(clips[0].name);
        }
    }

    public sealed class AudioResource : Object { }

    public sealed class AudioSource : Behaviour {
        public float pitch = 1, volume = 1;
        public AudioResource resource;
        public bool isPlaying { get; private set; }
        public bool paused { get; private set; }
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) Play(); }
    }

    public sealed class Sprite : Object { }

    public sealed class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    public static class Gizmos {
        // Gizmos are drawn by the editor only; at run time nothing is drawn.
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.UI {
    public sealed class Slider : Behaviour {
        private float current;
        public float maxValue = 1;
        public float value { get => current; set => current = Mathf.Clamp(value, 0, maxValue); }
    }
}

namespace TMPro {
    public class TMP_Text : Behaviour {
        public string text;
    }

    public sealed class TextMeshProUGUI : TMP_Text { }
}

namespace DG.Tweening {
    // The value moves from where it is to the end value, evenly over the seconds given, on scaled
    // time.
    public static class ShortcutExtensions {
        public static void DOFade(this CanvasGroup target, float endValue, float duration) {
            float from = target.alpha;
            Engine.Tween(target, duration, t => target.alpha = from + (endValue - from) * t);
        }

        public static void DOLocalMoveY(this Transform target, float endValue, float duration) {
            float from = target.localPosition.y;
            Engine.Tween(target, duration, t => target.localPosition.y = from + (endValue - from) * t);
        }
    }
}
