// Stand-in for Unity's built-in components: audio, animation, renderers, sprites and canvas groups.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>The clip of the last PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop here; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { lastOneShot = shot; }
    }

    /// <summary>Legacy animation: records the name of the last clip played.</summary>
    public class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }

        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Always throws here; in Unity it throws only for a texture that is not readable.
        /// </summary>
        public Color GetPixel(int x, int y) { throw new UnityException(); }
    }

    public class Sprite : Object
    {
        public Rect textureRect;
        public Vector4 border;
        public Texture2D texture;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - rect.anchoredPosition;
            return true;
        }
    }
}
