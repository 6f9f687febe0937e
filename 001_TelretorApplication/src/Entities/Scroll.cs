using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Reports the start and the end of a drag of the ScrollRect beside it, so the store can turn
    /// the drag into a page swipe.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class Scroll : Node, IBeginDragHandler, IEndDragHandler
    {
        public event Action OnDragBegan;
        public event Action OnDragEnded;

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnDragBegan?.Invoke();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragEnded?.Invoke();
        }
    }
}
