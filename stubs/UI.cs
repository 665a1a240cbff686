// Stand-in for the Unity engine (not Unity itself): UI components, UnityEvent, the EventSystem,
// scene loading and WWW. Nothing is drawn; a click is the host's to give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>Listeners set up in the scene: they are cloned with the object, bound to the clone's components.</summary>
        protected List<Delegate> persistent = new List<Delegate>();
        protected List<Delegate> runtime = new List<Delegate>();

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => d.Target is Object t && map.TryGetValue(t, out Object n)
                ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        /// <summary>The host: a listener wired as in the editor.</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction call in persistent.Concat(runtime).ToList()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void OnEnable() { current = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : EventSystems.UIBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine
{
    /// <summary>Fetches a file:// or http:// address when made; yield it in a coroutine until isDone.</summary>
    public class WWW : CustomYieldInstruction
    {
        public readonly string url, error;
        public readonly byte[] bytes;
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
                else using (var client = new System.Net.Http.HttpClient()) bytes = client.GetByteArrayAsync(uri).Result;
            }
            catch (Exception ex)
            {
                error = (ex.InnerException ?? ex).Message;
            }
        }

        /// <summary>The PNG's size from its header; null when the bytes are no PNG.</summary>
        public Texture2D texture
        {
            get
            {
                if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
                Func<int, int> be = i => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
                return new Texture2D(be(16), be(20));
            }
        }
    }
}
