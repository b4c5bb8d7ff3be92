// Stand-in for TextMesh Pro, Unity UI and the event system: they keep what they are given.
namespace TMPro
{
    using UnityEngine;

    /// <summary>
    /// Imitates TextMesh Pro, Unity UI images and selection, keeping given values and tracking the
    /// selected object for deselect callbacks.
    /// </summary>
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        // Lit while the event system holds it selected, until the pointer leaves
        public bool highlighted;

        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public void OnPointerExit(PointerEventData eventData) => highlighted = false;
    }

    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        /// <summary>
        /// Found by search on every read in this stub.
        /// </summary>
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public bool alreadySelecting { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        // Tells the object it leaves through IDeselectHandler
        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting || selected == currentSelectedGameObject)
                return;
            alreadySelecting = true;
            GameObject left = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (left)
                foreach (IDeselectHandler handler in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<IDeselectHandler>(left.components)))
                    handler.OnDeselect(new BaseEventData());
            if (selected && selected.GetComponent<UI.Selectable>() is UI.Selectable s)
                s.highlighted = true;
            alreadySelecting = false;
        }
    }
}
