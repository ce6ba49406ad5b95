// Stand-in for the Unity engine: the UI components the scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Only so that the scripts' using compiles.</summary>
    public interface ISocialPlatform { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>Only so that the scripts' using compiles.</summary>
    public class Leaderboard { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        /// <summary>The listeners a scene wires; a clone's listeners point at the clone.</summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }

            internal ButtonClickedEvent CloneFor(Dictionary<Object, Object> map)
            {
                ButtonClickedEvent copy = new ButtonClickedEvent();
                foreach (Action call in listeners)
                {
                    // All listeners are carried over to the clone in this stub, including ones
                    // added at run time with AddListener, unlike Unity, where Instantiate copies
                    // only the persistent listeners serialized with the event.
                    copy.listeners.Add(call.Target is Object target && map.TryGetValue(target, out Object mapped)
                        ? (Action)Delegate.CreateDelegate(typeof(Action), mapped, call.Method)
                        : call);
                }
                return copy;
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount { get { return vertices.Count; } }

        public void AddVert(UIVertex v) { vertices.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
