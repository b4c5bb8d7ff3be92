/*
 * Hovering selects this control through the EventSystem unless a selection is already in progress;
 * on deselect, a simulated pointer exit clears its hover highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.Selectable))]

public class HighlightFix : MonoBehaviour, IPointerEnterHandler, IDeselectHandler
{
  public void OnPointerEnter(PointerEventData eventData)
  {
    if (!EventSystem.current.alreadySelecting)
    {
      EventSystem.current.SetSelectedGameObject(this.gameObject);
    }
  }

  public void OnDeselect(BaseEventData eventData)
  {
    GetComponent<UnityEngine.UI.Selectable>().OnPointerExit(null);
  }
}
