// Stand-in for the Unity engine's UI and event-system parts and for its standard image effect
// Vortex: the values they hold and how pointer events reach them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public Action onClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && eventData.button == PointerEventData.InputButton.Left)
                onClick?.Invoke();
        }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue, maxValue = 1;
        public Action<float> onValueChanged;

        public float value
        {
            get => current;
            set
            {
                float next = Math.Clamp(value, minValue, maxValue);
                if (next == current)
                    return;
                current = next;
                onValueChanged?.Invoke(next);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        // Nothing reaches an inactive object or one under a CanvasGroup that blocks no raycasts.
        // Enter and exit reach the target and every parent; other events reach the nearest of them
        // that handles them. Only enabled behaviours handle events.
        public static void Execute<T>(GameObject target, Action<T> handle, bool toAll = false)
        {
            var chain = new List<GameObject>();
            for (var t = target.transform; t != null; t = t.parent)
                chain.Add(t.gameObject);
            if (chain.Any(o => !o.activeSelf || o.GetComponents<CanvasGroup>().Any(g => !g.blocksRaycasts)))
                return;
            foreach (var o in chain)
            {
                var handlers = o.GetComponents<T>().Where(h => (h as Behaviour)?.enabled != false).ToList();
                handlers.ForEach(handle);
                if (handlers.Count > 0 && !toAll)
                    return;
            }
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Vortex : MonoBehaviour
    {
        public float angle;
        public Vector2 center = new Vector2(0.5f, 0.5f);
    }
}
